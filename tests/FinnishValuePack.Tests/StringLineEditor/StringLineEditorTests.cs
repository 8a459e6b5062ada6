/*
 * Drives the road tool commands end to end through a scripted host run. Each test writes input
 * files, either LandXML built from the helpers below or drawings in a line-based text form. It
 * then runs a script of answers, form fields, clicks and commands, and checks the printed
 * messages, the drawing dump or the files written by export, merge and split. Answers and field
 * values are listed ahead of the command that asks for them, so their order must follow the order
 * of the prompts. Points go in as "N E Z" and are dumped as E,N,Z, so 120 0 11 becomes
 * Position=0,120,11.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using FinnishValuePack.Tests.AcadHost;
using Xunit;

namespace FinnishValuePack.Tests.StringLineEditor
{
    public class StringLineEditorTests
    {
        /// <summary>
        /// Every element read back from a written file is looked up in this namespace; it equals
        /// the xmlns that Im writes, so a file in another namespace would make the Element calls
        /// return null.
        /// </summary>
        static readonly XNamespace Lx = "http://www.landxml.org/schema/LandXML-1.2";

        /// <summary>
        /// Wraps body in a LandXML 1.2 root with metric units; body is pasted in unescaped, so it
        /// must already be well-formed XML in the default namespace.
        /// </summary>
        static string Im(string body) => "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<LandXML xmlns=\"http://www.landxml.org/schema/LandXML-1.2\" version=\"1.2\">\n<Units><Metric linearUnit=\"meter\"/></Units>\n" + body + "\n</LandXML>";
        /// <summary>
        /// The code given here shows up in the layer names the tests expect, e.g. code 122 on the
        /// breakline named -3.5 gives layer T00122_-3.5.
        /// </summary>
        static string Coding(string code) => "<Feature code=\"IM_coding\"><Property label=\"infraCoding\" value=\"" + code + "\"/></Feature>";
        /// <summary>
        /// pts is inserted as is; each three numbers make one N E Z point.
        /// </summary>
        static string Breakline(string name, string code, string pts) => "<Breakline name=\"" + name + "\">" + Coding(code) + "<PntList3D>" + pts + "</PntList3D></Breakline>";

        // Two surfaces (the second with a duplicate point and a degenerate triangle), two break lines; coordinates are "N E Z".
        static readonly string Road = Im("<Surfaces name=\"Tie\"><Surface name=\"Pinta1\"><SourceData><Breaklines>" +
            Breakline("-3.5", "122", "100 0 10 110 0 10.5 120 0 11") + Breakline("0", "101", "100 3.5 10.1 110 3.5 10.6 120 3.5 11.1") +
            "</Breaklines></SourceData><Definition surfType=\"TIN\"><Pnts><P id=\"1\">100 0 10</P><P id=\"2\">110 0 10.5</P><P id=\"3\">100 10 10.2</P><P id=\"4\">110 10 10.7</P></Pnts>" +
            "<Faces><F>1 2 3</F><F>2 4 3</F></Faces></Definition>" + Coding("201100") + "</Surface>" +
            "<Surface name=\"Pinta2\"><Definition surfType=\"TIN\"><Pnts><P id=\"1\">100 0 9</P><P id=\"2\">110 0 9.5</P><P id=\"3\">100 10 9.2</P><P id=\"4\">100.0004 10.0003 9.2</P></Pnts>" +
            "<Faces><F>1 2 3</F><F>1 1 3</F></Faces></Definition></Surface></Surfaces>" +
            "<PlanFeatures name=\"Varusteet\"><PlanFeature name=\"rsp-1\"><Location>105 1 10.25</Location>" + Coding("322100") + "</PlanFeature>" +
            "<PlanFeature name=\"kaide-1\"><CoordGeom><IrregularLine><PntList3D>100 -1 10 120 -1 11</PntList3D></IrregularLine></CoordGeom>" + Coding("3231") +
            "<Feature code=\"IM_railing\"><Property label=\"railingType\" value=\"puu\"/></Feature></PlanFeature>" +
            "<PlanFeature name=\"aita-1\"><CoordGeom><IrregularLine><PntList3D>100 20 0 120 20 0</PntList3D></IrregularLine></CoordGeom>" + Coding("9999") + "</PlanFeature></PlanFeatures>");

        /// <summary>
        /// A nonzero exit code fails the test with the whole host output as its message, so the
        /// messages of a failing command appear in the report.
        /// </summary>
        static HostRun RunOnRoad(params string[] script)
        {
            var run = new HostRun();
            run.File("tie.xml", Road);
            run.Run(script);
            Assert.True(run.ExitCode == 0, run.Output);
            return run;
        }

        [Fact]
        public void ImportStringsDrawsBreaklinesAsPolylinesAndRefusesAFileOfAnotherKind()
        {
            var run = new HostRun();
            run.File("muu.xml", "<?xml version=\"1.0\"?><root xmlns=\"urn:muu\"><a/></root>");
            run.File("tie.xml", Road);
            // Both imports run in one script: the first file has a foreign root namespace and is
            // refused, and the second import still proceeds afterwards.
            run.Run("answer muu.xml", "command MILEREXImportStrings", "answer tie.xml", "command MILEREXImportStrings", "dump");
            Assert.Contains("Tiedosto ei ollut InfraModel- tai LandXML-siirtotiedosto.", run.Output);
            Assert.Contains("2 taiteviivaa piirrettiin kuvaan.", run.Output);
            // The last point of the line named -3.5, 120 0 11 in N E Z, is dumped as 0,120,11 on a
            // layer made of code 122 padded to five digits and the line name.
            Assert.Contains("PolylineVertex3d Handle=17 Position=0,120,11 Layer=\"T00122_-3.5\"", run.Output);
            Assert.Contains("Polyline3d Handle=19 Closed=0 Layer=\"T00101_0\"", run.Output);
        }

        [Fact]
        public void ImportPlanFeaturesInsertsSymbolsWithHeightAndDrawsLinesWithInfraModelData()
        {
            // Road has three plan features; code 9999 of aita-1 is reported as unknown, yet the
            // message still counts three drawn items.
            var run = RunOnRoad("answer tie.xml", "command MILEREXImportPlanFeatures", "dump");
            Assert.Contains("Tuntemattomat InfraCoding-koodit : 9999", run.Output);
            Assert.Contains("3 väylävarustetta piirrettiin kuvaan.", run.Output);
            // The point feature rsp-1 at 105 1 10.25 becomes a block reference at 1,105,10.25
            // whose KORKO attribute holds its Z as text.
            Assert.Matches("BlockReference .*Position=1,105,10.25 .*Layer=\"M11101\".*Block=\"1101\"\n    AttributeReference .*Tag=\"KORKO\".*TextString=\"10.25\"", run.Output);
            // The railing keeps its InfraModel data as XData under MILEREXInfraModelInfo: the
            // feature code first, then the coding.
            Assert.Matches("Polyline3d .*Layer=\"M12100\".*\n    XData 1001 \"MILEREXInfraModelInfo\"\n    XData 1000 \"IM_railing\"\n    XData 1000 \"3231\"", run.Output);
            // Only the presence of a plain Polyline and of layer M00000 is checked here, not that
            // they belong to the same entity.
            Assert.Contains("Polyline Handle=", run.Output);
            Assert.Contains("Layer=\"M00000\"", run.Output);
        }

        [Fact]
        public void ImportSurfaceDrawsEachSurfaceAsFacesAndSkipsBadTriangles()
        {
            // Pinta2 lists face 1 1 3, which repeats point 1 and has no area; it is the one
            // triangle rejected, while Pinta1 keeps both faces and all four points.
            var run = RunOnRoad("answer tie.xml", "command MILEREXImportSurface", "dump");
            Assert.Contains("Hylättiin 1 virheellistä kolmiota.", run.Output);
            Assert.Contains("2 kolmiota ja 4 pistettä piirrettiin kuvaan pinnasta 'Pinta1'.", run.Output);
            // These are the points of face 2 4 3 of Pinta1: 110 0 10.5 and 110 10 10.7 in N E Z
            // appear as 0,110,10.5 and 10,110,10.7.
            Assert.Contains("Layer=\"T201100_Pinta1\" Color=256 Visible=1 P0=0,110,10.5 E0=1 P1=10,110,10.7", run.Output);
            Assert.Contains("Name=\"T11_Pinta2\" Color=253", run.Output);
            // The plain import makes no closeness check, so the near-duplicate point of Pinta2
            // must not be reported.
            Assert.DoesNotContain("Dulikaattipiste", run.Output);
        }

        [Fact]
        public void ImportSurfaceWithCheckReportsPointsCloserThanTheTolerance()
        {
            // Answer 0.001 is queued before the checking command; points 3 and 4 of Pinta2 differ
            // by 0.0004 in N and 0.0003 in E, about 0.0005 apart, which is below that value.
            var run = RunOnRoad("answer tie.xml", "answer 0.001", "command MILEREXImportSurfaceWithCheck");
            Assert.Contains("Dulikaattipiste pintamallissa : 10.0003,100.0004,9.2 -- 10,100,9.2", run.Output);
            // With the degenerate face dropped, Pinta2 draws one triangle, while all four points
            // are still counted.
            Assert.Contains("1 kolmiota ja 4 pistettä piirrettiin kuvaan pinnasta 'Pinta2'.", run.Output);
        }

        [Fact]
        public void StringsCleanupRemovesTheSameLineAndSplitsALineWhereItRunsOnAnother()
        {
            var run = new HostRun();
            run.File("viivat.xml", Im("<Surfaces name=\"Tie\"><Surface name=\"P\"><SourceData><Breaklines>" +
                Breakline("0", "101", "0 0 10 10 0 10 20 0 10") + Breakline("3.5", "127", "0 3.5 10 10 3.5 10 20 3.5 10") +
                Breakline("3.5_1", "127", "0 3.5 10 10 3.5 10 20 3.5 10") + Breakline("6", "127", "0 6 10 10 6 10 20 7 10 30 7 10") +
                Breakline("8", "127", "0 8 10 22 7 10 28 7 10 40 8 10 50 8 10") + "</Breaklines></SourceData></Surface></Surfaces>"));
            run.Run("answer viivat.xml", "command MILEREXImportStrings", "answer all", "field textBoxAccuracy 0.01", "click buttonOk", "command MILEREXStringsCleanup", "dump");
            Assert.True(run.ExitCode == 0, run.Output);
            Assert.Contains("Poistettiin 1 toisen kanssa samanlaista viivaa.", run.Output);
            // Of the identical pair, the copy named 3.5_1 is the one expected to be gone.
            Assert.DoesNotContain("T00127_3.5_1\" Color=256", run.Output);
            // The line named 8 is cut where it meets the line named 6: the first piece ends at
            // 7,22,10 and a new polyline starts at 7,28,10, so the shared stretch from N 22 to N
            // 28 is dropped.
            Assert.Matches("Layer=\"T00127_8\".*\n.*Position=8,0,10 .*\n.*Position=7,22,10 .*\n  Polyline3d .*\n.*Position=7,28,10 ", run.Output);
        }

        [Fact]
        public void StringsCleanupSplitsALineWhereItRunsOnTheMiddleOfALongSegmentOfAnother()
        {
            var run = new HostRun();
            // The last segment of the line named 6 runs from N 10 E 6 to N 30 E 16, gaining half a
            // metre of E per metre of N; at N 20 it is at E 11 and at N 24 at E 13, exactly the
            // two inner vertices of the line named 8.
            run.File("viivat.xml", Im("<Surfaces name=\"Tie\"><Surface name=\"P\"><SourceData><Breaklines>" +
                Breakline("6", "127", "0 6 10 10 6 10 30 16 10") + Breakline("8", "127", "0 8 10 20 11 10 24 13 10 40 14 10") +
                "</Breaklines></SourceData></Surface></Surfaces>"));
            run.Run("answer viivat.xml", "command MILEREXImportStrings", "answer all", "field textBoxAccuracy 0.01", "click buttonOk", "command MILEREXStringsCleanup", "dump");
            Assert.True(run.ExitCode == 0, run.Output);
            // The one added line is the second piece of the line named 8; the other counts are
            // pinned as the message prints them.
            Assert.Contains("Pituustaitteiden siivouksessa poistettu 0 viivaa, lisätty 1 viivaa, poistettu 2 pistettä 1 viivasta.", run.Output);
            // The split falls on the stretch shared with the middle of that long segment: the
            // first part ends at 11,20,10 and the next starts at 13,24,10.
            Assert.Matches("Layer=\"T00127_8\".*\n.*Position=8,0,10 .*\n.*Position=11,20,10 .*\n  Polyline3d .*\n.*Position=13,24,10 ", run.Output);
        }

        [Fact]
        public void StringsCleanupReadsALineOnALayerWithTheCodeOnly()
        {
            var run = new HostRun();
            // Two polylines with the same vertices, one on a layer with code and name, the other
            // on a layer carrying only the code T00127.
            run.File("sl.dwg", "ACSTANDIN-DWG 1\nLayerTableRecord Name=\"T00127\"\nLayerTableRecord Name=\"T00127_3.5\"\nBlockTableRecord Name=\"*Model_Space\"\n" +
                "  Polyline3d Layer=\"T00127_3.5\"\n    PolylineVertex3d Position=3.5,0,10\n    PolylineVertex3d Position=3.5,10,10\n" +
                "  Polyline3d Layer=\"T00127\"\n    PolylineVertex3d Position=3.5,0,10\n    PolylineVertex3d Position=3.5,10,10\n");
            run.Run("open sl.dwg", "answer all", "field textBoxAccuracy 0.01", "click buttonOk", "command MILEREXStringsCleanup");
            Assert.True(run.ExitCode == 0, run.Output);
            // The two still count as the same line, although one layer has no name part.
            Assert.Contains("Poistettiin 1 toisen kanssa samanlaista viivaa.", run.Output);
        }

        [Fact]
        public void EditInfraModelTurnsARailingIntoAFenceWithTheValuesGiven()
        {
            // The railing kaide-1 from the import is turned into a fence: answers 1A and K come
            // first, then the dialog gets coding 3232 and the value verkkoaita.
            var run = RunOnRoad("answer tie.xml", "command MILEREXImportPlanFeatures",
                "answer 1A", "answer K", "field textBoxInfraCode 3232", "field textBoxValue1 verkkoaita", "click buttonOk", "command MILEREXEditInfraModelFence", "dump");
            Assert.Contains("Kohde on kaide-tyyppinen. Muutetaanko aita-tyyppiseksi", run.Output);
            // After the change, the XData holds IM_fence, the new coding, a label pair with an
            // empty value, and fenceType with the value entered.
            Assert.Matches("XData 1000 \"IM_fence\"\n    XData 1000 \"3232\"\n    XData 1000 \"label\"\n    XData 1000 \"\"\n    XData 1000 \"fenceType\"\n    XData 1000 \"verkkoaita\"", run.Output);
        }

        [Fact]
        public void ExtendLinesToSurfaceMovesEndsOntoTheFaces()
        {
            var run = new HostRun();
            // Both faces lie on the plane Z = 10 + 0.1 X over the square with X and Y from 0 to
            // 10, so the ground under X 2 is at 10.2.
            run.File("ext.dwg", "ACSTANDIN-DWG 1\nBlockTableRecord Name=\"*Model_Space\"\n" +
                "  Face Handle=100 P0=0,0,10 P1=10,0,11 P2=0,10,10 P3=0,10,10\n  Face Handle=101 P0=10,0,11 P1=10,10,11 P2=0,10,10 P3=0,10,10\n" +
                "  Polyline3d Handle=200\n    PolylineVertex3d Handle=201 Position=2,2,15\n    PolylineVertex3d Handle=202 Position=2,2,13\n" +
                "  Line Handle=300 StartPoint=3,3,12 EndPoint=4,4,14\n  Line Handle=310 StartPoint=20,20,12 EndPoint=20,20,14\n");
            run.Run("open ext.dwg", "answer all", "answer all", "command MILEREXExtendLinesToSurface", "dump");
            Assert.True(run.ExitCode == 0, run.Output);
            Assert.Contains("Katkaistiin 0 viivaa, jatkettiin 2 viivaa.", run.Output);
            // The vertical polyline at 2,2 is lengthened from Z 13 down to the surface at 10.2.
            Assert.Contains("Handle=202 Position=2,2,10.2 ", run.Output);
            Assert.Contains("Line Handle=300 StartPoint=2.10526315789473", run.Output);
            Assert.Contains("Line Handle=310 StartPoint=20,20,12 ", run.Output);
        }

        [Fact]
        public void ExtendLinesToSurfaceTrimsALineThatCrossesALaterFaceThoughItsExtensionMeetsAnEarlierOne()
        {
            var run = new HostRun();
            run.File("ext.dwg", "ACSTANDIN-DWG 1\nBlockTableRecord Name=\"*Model_Space\"\n" +
                "  Face Handle=100 P0=0,0,10 P1=0,10,10 P2=-10,0,30 P3=-10,0,30\n  Face Handle=101 P0=0,0,10 P1=10,0,11 P2=0,10,10 P3=0,10,10\n" +
                "  Line Handle=300 StartPoint=2,2,12 EndPoint=6,2,9\n");
            run.Run("open ext.dwg", "answer all", "answer all", "command MILEREXExtendLinesToSurface", "dump");
            Assert.True(run.ExitCode == 0, run.Output);
            // Extended backwards, the line would meet face 100 at X -2.8, Z 15.6, but the line
            // itself crosses face 101 where 12 - 3t = 10.2 + 0.4t, t = 9/17, and it is cut there.
            Assert.Contains("Katkaistiin 1 viivaa, jatkettiin 0 viivaa.", run.Output);
            // The cut end is X = 2 + 36/17 = 4.1176... and Z = 12 - 27/17 = 10.4117...
            Assert.Contains("Line Handle=300 StartPoint=2,2,12 EndPoint=4.117647058823529,2,10.4117647058", run.Output);
        }

        [Fact]
        public void ExtendLinesToSurfaceLeavesALineJustOutsideTheFaces()
        {
            var run = new HostRun();
            // The only face is the triangle 10,0 10,10 0,10; the line at Y 10.5 lies half a metre
            // beyond its edge at Y 10.
            run.File("ext.dwg", "ACSTANDIN-DWG 1\nBlockTableRecord Name=\"*Model_Space\"\n" +
                "  Face Handle=100 P0=10,0,11 P1=10,10,11 P2=0,10,10 P3=0,10,10\n" +
                "  Line Handle=300 StartPoint=9.8,10.5,12 EndPoint=9.8,10.5,14\n");
            run.Run("open ext.dwg", "answer all", "answer all", "command MILEREXExtendLinesToSurface", "dump");
            Assert.True(run.ExitCode == 0, run.Output);
            Assert.Contains("Katkaistiin 0 viivaa, jatkettiin 0 viivaa.", run.Output);
            // A line that misses the faces keeps its coordinates unchanged.
            Assert.Contains("Line Handle=300 StartPoint=9.8,10.5,12 EndPoint=9.8,10.5,14", run.Output);
        }

        /// <summary>
        /// Builds cross sections on layer M10090_P, one 3D polyline per station (0, 10 and 20 when
        /// none are given). Each vertex sits at offset, station, elevation and carries PI XData of
        /// four reals: the third value of its point string, the offset, the station and 0.
        /// </summary>
        static string CrossSections(int[] stations = null, int[] midAt = null)
        {
            var text = "ACSTANDIN-DWG 1\nRegAppTableRecord Name=\"PI\"\nLayerTableRecord Name=\"M10090_P\"\nBlockTableRecord Name=\"*Model_Space\"\n";
            foreach (var st in stations ?? new[] { 0, 10, 20 })
            {
                text += "  Polyline3d Layer=\"M10090_P\"\n";
                // Stations in midAt (10 by default) get an extra vertex at offset 1.75, elevation
                // 10.1, exactly on the line from 0,10.2 to 3.5,10, since 10.2 - 0.2 × 0.5 = 10.1.
                var pts = (midAt ?? new[] { 10 }).Contains(st) ? new[] { "-5 9.5 10", "-3.5 10 9", "0 10.2 9", "1.75 10.1 9", "3.5 10 9", "5 9.5 10" } : new[] { "-5 9.5 10", "-3.5 10 9", "0 10.2 9", "3.5 10 9", "5 9.5 10" };
                foreach (var p in pts.Select(p => p.Split(' ')))
                    text += "    PolylineVertex3d Position=" + p[0] + "," + st + "," + p[1] + "\n      XData 1001 \"PI\"\n      XData 1040 " + p[2] +
                            "\n      XData 1040 " + p[0] + "\n      XData 1040 " + st + "\n      XData 1040 0\n";
            }
            return text;
        }

        [Fact]
        public void CrossSectionCleanupRemovesAVertexOnTheLineOfItsNeighbours()
        {
            var run = new HostRun();
            run.File("xs.dwg", CrossSections());
            // Only the 1.75 vertex of station 10 lies on the line of its neighbours, hence one
            // point removed from one line.
            run.Run("open xs.dwg", "answer all", "answer", "answer", "command MILEREXCrossSectionCleanup", "dump");
            Assert.True(run.ExitCode == 0, run.Output);
            Assert.Contains("Poistettu 1 taitepistettä 1 viivasta.", run.Output);
            Assert.DoesNotContain("Position=1.75,10,10.1", run.Output);
        }

        [Fact]
        public void CrossSectionCleanupUnderFinnishSettingsTakesTheDefaultTolerance()
        {
            var run = new HostRun();
            run.File("xs.dwg", CrossSections());
            // The same drawing and answers are used with culture fi-FI set first, and the same
            // count is expected.
            run.Run("culture fi-FI", "open xs.dwg", "answer all", "answer", "answer", "command MILEREXCrossSectionCleanup", "dump");
            Assert.True(run.ExitCode == 0, run.Output);
            Assert.Contains("Poistettu 1 taitepistettä 1 viivasta.", run.Output);
        }

        [Fact]
        public void CrossSectionCleanupWithASingleRoadPointRemovesTheVertexOnTheLineOfItsNeighbours()
        {
            var text = "ACSTANDIN-DWG 1\nRegAppTableRecord Name=\"PI\"\nLayerTableRecord Name=\"M10090_P\"\nBlockTableRecord Name=\"*Model_Space\"\n  Polyline3d Layer=\"M10090_P\"\n";
            // Only the vertex at offset 0 has a nonzero third value. The vertex at 3.5, 10.05 lies
            // on the line from 2,10.2 to 5,9.9, since 10.2 - 0.3 × 1.5/3 = 10.05.
            foreach (var p in new[] { "-5 9.5 0", "-3.5 10 0", "0 10.2 9", "2 10.2 0", "3.5 10.05 0", "5 9.9 0" }.Select(p => p.Split(' ')))
                text += "    PolylineVertex3d Position=" + p[0] + ",0," + p[1] + "\n      XData 1001 \"PI\"\n      XData 1040 " + p[2] +
                        "\n      XData 1040 " + p[0] + "\n      XData 1040 0\n      XData 1040 0\n";
            var run = new HostRun();
            run.File("xs.dwg", text);
            run.Run("open xs.dwg", "answer all", "answer", "answer", "command MILEREXCrossSectionCleanup", "dump");
            Assert.True(run.ExitCode == 0, run.Output);
            Assert.Contains("Poistettu 1 taitepistettä 1 viivasta.", run.Output);
            // The vertex at 2, which is off the line of its neighbours, is kept.
            Assert.Contains("Position=2,0,10.2 ", run.Output);
            Assert.DoesNotContain("Position=3.5,0,10.05 ", run.Output);
        }

        [Fact]
        public void CombineCrossSectionsJoinsThePointsOfTheSectionsIntoStringLines()
        {
            var run = new HostRun();
            run.File("xs.dwg", CrossSections());
            run.Run("culture fi-FI", "open xs.dwg", "answer all", "answer K", // line names in invariant numbers under Finnish settings too
                    "command MILEREXCombineCrossSections", "dump");
            Assert.True(run.ExitCode == 0, run.Output);
            // Each string is named by its offset with two decimals and joins the vertices with
            // that offset at stations 0, 10 and 20, in order.
            Assert.Matches("Layer=\"T00127_-5.00\".*\n.*Position=-5,0,9.5 .*\n.*Position=-5,10,9.5 .*\n.*Position=-5,20,9.5 ", run.Output);
            Assert.Matches("Layer=\"T00127_3.50\".*\n.*Position=3.5,0,10 .*\n.*Position=3.5,10,10 .*\n.*Position=3.5,20,10 ", run.Output);
            // The 1.75 point exists at station 10 only and gives no string here.
            Assert.DoesNotContain("Layer=\"T00127_1.75\"", run.Output);
        }

        [Fact]
        public void CombineCrossSectionsWithoutConnectingEndsTheStringsWhereThePointCountChangesAndStartsNewOnes()
        {
            var run = new HostRun();
            // Stations run from 0 to 30, with the 1.75 vertex at 20 and 30 only, so the point
            // count grows from five to six at station 20.
            run.File("xs.dwg", CrossSections(new[] { 0, 10, 20, 30 }, new[] { 20, 30 }));
            run.Run("open xs.dwg", "answer all", "answer E", "command MILEREXCombineCrossSections", "dump");
            Assert.True(run.ExitCode == 0, run.Output);
            // the 1.75 point comes at station 20: the strings so far end at 10 and new ones start at 20
            Assert.Matches("Layer=\"T00127_3.50\".*\n.*Position=3.5,0,10 .*\n.*Position=3.5,10,10 .*\n  Polyline3d", run.Output);
            Assert.Matches("Layer=\"T00127_3.50\".*\n.*Position=3.5,20,10 .*\n.*Position=3.5,30,10 ", run.Output);
            // The new 1.75 string covers just the two stations that have the point.
            Assert.Matches("Layer=\"T00127_1.75\".*\n.*Position=1.75,20,10.1 .*\n.*Position=1.75,30,10.1 ", run.Output);
        }

        [Fact]
        public void ExportStringsWritesANewFileWithSurfaceLinesAndPlanFeaturesInInvariantNumbersUnderFinnishSettings()
        {
            // Imports strings, surfaces and plan features under fi-FI, then fills the export
            // dialog for a new file written as alignments.
            var run = RunOnRoad("culture fi-FI", "answer tie.xml", "command MILEREXImportStrings", "answer tie.xml", "command MILEREXImportSurface",
                "answer tie.xml", "command MILEREXImportPlanFeatures",
                "field checkBoxNewFile 1", "field radioButtonAsAlignment 1", "field textBoxSurfaceName Pinta", "field textBoxSurfaceCode 201100",
                "field textBoxProjectName Testi", "field textBoxPlanFeaturesName Varusteet", "click buttonOk",
                "answer uusi.xml", "answer 19 14", "answer all", "answer 26", "command MILEREXExportStrings"); // lines chosen right to left
            Assert.Contains("2 taiteviivaa, 1 väylävarustetta, 2 kolmiota ja 4 pistettä kirjoitettu tiedostoon uusi.xml.", run.Output);
            var x = XDocument.Load(Path.Combine(run.Dir, "uusi.xml")).Root;
            Assert.Equal("Testi", (string)x.Element(Lx + "Project").Attribute("name"));
            // Only two faces are written, in the order 2 4 3 then 1 2 3.
            Assert.Equal(new[] { "2 4 3", "1 2 3" }, x.Descendants(Lx + "F").Select(f => f.Value));
            // The points of the line named 0 come back in N E Z order with six decimals and a
            // decimal point, even under Finnish settings.
            Assert.Equal("100.000000 3.500000 10.100000 110.000000 3.500000 10.600000 120.000000 3.500000 11.100000",
                x.Element(Lx + "Alignments").Element(Lx + "Alignment").Descendants(Lx + "PntList3D").Single().Value);
            var layers = x.Element(Lx + "Alignments").Elements(Lx + "Feature").Single();
            Assert.Equal("IM_stringlineLayers", (string)layers.Attribute("code"));
            // The IM_stringlineLayers feature lists the names of both written lines, -3.5 and then
            // 0.
            Assert.Equal("-3.5,0", layers.Descendants(Lx + "Property").Single(p => (string)p.Attribute("label") == "alignments").Attribute("value").Value);
            // The plan feature location is written in N E Z with three decimals.
            Assert.Equal("105.000 1.000 10.250", x.Element(Lx + "PlanFeatures").Element(Lx + "PlanFeature").Element(Lx + "Location").Value);
        }

        [Fact]
        public void ExportStringsIntoAnExistingFileWritesItBesideAsUnderscoreU()
        {
            // Exports into tie.xml itself as source data, with surface erasing and
            // duplicate-triangle removal turned off.
            var run = RunOnRoad("answer tie.xml", "command MILEREXImportStrings",
                "field checkBoxNewFile 0", "field radioButtonAsSourceData 1", "field checkBoxEraseSurfaces 0", "field checkBoxRemoveDuplicateTriangles 0",
                "field textBoxPlanFeaturesName", "field textBoxRoadwayName", "click buttonOk",
                "answer tie.xml", "answer 14", "answer", "command MILEREXExportStrings");
            // The input file stays exactly as built, and the result goes beside it to tie_u.xml.
            Assert.Equal(Road, run.Read("tie.xml"));
            var x = XDocument.Load(Path.Combine(run.Dir, "tie_u.xml")).Root;
            Assert.Equal(new[] { "-3.5" }, x.Descendants(Lx + "Breakline").Select(b => (string)b.Attribute("name")));
            // Both surface definitions are kept, since the erase box was cleared.
            Assert.Equal(2, x.Descendants(Lx + "Definition").Count());
        }

        [Fact]
        public void ExportStringsAsAlignmentsIntoAnExistingFileReplacesAnAlignmentOfTwoIrregularLines()
        {
            var run = new HostRun();
            // The existing alignment vanha is made of two irregular lines that meet at 110 1 10.
            run.File("a.xml", Im("<Alignments name=\"Tie\"><Alignment name=\"vanha\"><CoordGeom><IrregularLine><PntList3D>100 1 10 110 1 10</PntList3D></IrregularLine>" +
                "<IrregularLine><PntList3D>110 1 10 120 1 10</PntList3D></IrregularLine></CoordGeom></Alignment></Alignments>" +
                "<Surfaces name=\"Tie\"><Surface name=\"Pinta1\"><SourceData><Breaklines>" + Breakline("-3.5", "122", "100 0 10 110 0 10.5 120 0 11") +
                "</Breaklines></SourceData></Surface></Surfaces>"));
            run.Run("answer a.xml", "command MILEREXImportStrings",
                "field checkBoxNewFile 0", "field radioButtonAsAlignment 1", "field textBoxPlanFeaturesName", "field textBoxRoadwayName", "click buttonOk",
                "answer a.xml", "answer all", "answer", "command MILEREXExportStrings");
            Assert.True(run.ExitCode == 0, run.Output);
            var x = XDocument.Load(Path.Combine(run.Dir, "a_u.xml")).Root;
            // The old alignment is gone, and only the exported line -3.5 is left.
            Assert.Equal(new[] { "-3.5" }, x.Element(Lx + "Alignments").Elements(Lx + "Alignment").Select(a => (string)a.Attribute("name")));
        }

        [Fact]
        public void MergeFilesAddsTheOtherFilesElementsAndSplitFilesWritesEachSurfaceAlone()
        {
            var run = new HostRun();
            run.File("a.xml", Road);
            run.File("b.xml", Im("<Surfaces name=\"B\"><Surface name=\"Pinta3\"/></Surfaces><PlanFeatures name=\"V\"><PlanFeature name=\"x\"/></PlanFeatures>"));
            run.Run("answer a.xml", "answer b.xml", "command MILEREXMergeFiles", "answer a.xml", "command MILEREXSplitFiles");
            Assert.True(run.ExitCode == 0, run.Output);
            var x = XDocument.Load(Path.Combine(run.Dir, "a_u.xml")).Root;
            // Elements of b.xml are appended after those of a.xml, and each keeps its order.
            Assert.Equal(new[] { "Pinta1", "Pinta2", "Pinta3" }, x.Element(Lx + "Surfaces").Elements().Select(s => (string)s.Attribute("name")));
            Assert.Equal(new[] { "rsp-1", "kaide-1", "aita-1", "x" }, x.Element(Lx + "PlanFeatures").Elements().Select(s => (string)s.Attribute("name")));
            // The split file is named from the Surfaces name Tie plus the surface name, and it
            // holds only Units and that one surface.
            var p2 = XDocument.Load(Path.Combine(run.Dir, "TiePinta2.xml")).Root;
            Assert.Equal(new[] { "Units", "Surfaces" }, p2.Elements().Select(e => e.Name.LocalName));
            Assert.Equal("Pinta2", (string)p2.Element(Lx + "Surfaces").Element(Lx + "Surface").Attribute("name"));
        }
    }
}
