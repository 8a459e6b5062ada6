/*
 * Runs the general plan's KuntaGML import and export commands through the scripted host and checks
 * what they print and write. Each test builds a HostRun with a regulation menu, queues answers,
 * field values and clicks before each command, and then reads the saved drawing dump or the
 * written GML as text. The tests check the imported geometry, layers and attributes, a round trip
 * from drawing to GML and back, and the reported failures.
 */
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using FinnishValuePack.Tests.AcadHost;
using FinnishValuePack.Tests.Database;
using Xunit;

namespace FinnishValuePack.Tests.AreaPlanning
{
    /// <summary>The general plan's KuntaGML import and export of 005/007 through the host runner.</summary>
    public class GeneralPlanKuntaGmlTests
    {
        /// <summary>
        /// The sample plan file is found from the repository root, so the tests do not depend on
        /// the working directory.
        /// </summary>
        static readonly string Gml = Path.Combine(TestDatabase.RepoRoot, "tests", "FinnishValuePack.Tests", "AreaPlanning", "Data", "yleiskaava.gml");

        /// <summary>A run with the general plan's regulation menu as 008 writes it (cp1252): a usage area, a symbol regulation, an area regulation.</summary>
        static HostRun NewRun()
        {
            var run = new HostRun();
            // The menu goes under the run's own directory, so each run gets a fresh copy that
            // other tests cannot see.
            string menus = Path.Combine(run.Dir, ".config", "Brimeto", "Beldalio", "21.00", "menus");
            Directory.CreateDirectory(menus);
            // The menu's codes decide the layers the import uses: "Y_sl" with "K00166" gives the
            // layer K00166T__Y_sl, and "Y_sm" with "K01301" gives K01301T__Y_sm, as the first test
            // checks.
            File.WriteAllText(Path.Combine(menus, "milerex_gp_regulations.mn6"), "|windowTitle=Yleiskaavamääräykset\r\n" +
                "Käyttötarkoitukset\\(A) Asuntoalue.|icon=0|mode=|command=(MILEREXGpGetRegulationSettings \"Y_A\" \"K00214\" 0 5 \"A\" 0 0 0 \"A\") MILEREXGpDrawRegulation|tooltip=Asuntoalue.\r\n" +
                "Määräykset\\(sm ) Muinaismuistokohde.|icon=0|mode=|command=(MILEREXGpGetRegulationSettings \"Y_sm\" \"K01301\" 1 10 \"\" 0 0 0 \"\") MILEREXGpDrawRegulation|tooltip=Muinaismuistokohde.\r\n" +
                "Määräykset\\(sl SL) Luonnonsuojelualue.|icon=0|mode=|command=(MILEREXGpGetRegulationSettings \"Y_sl\" \"K00166\" 4 10 \"SL\" 0 0 0 \"SL\") MILEREXGpDrawRegulation|tooltip=Luonnonsuojelualue.\r\n",
                Encoding.GetEncoding(1252));
            return run;
        }

        /// <summary>
        /// The answer, the field value and the OK click are queued before the command that asks for
        /// them, and the save comes after it; the value 092 comes back in the info dialog that the
        /// first test checks.
        /// </summary>
        static string[] Import(string file, string save) =>
            new[] { "answer " + file, "field textBoxkuntakoodi 092", "click buttonOk", "command MILEREXGeneralPlanKuntaGmlImport", "save " + save };

        [Fact]
        public void AGeneralPlanFileIsDrawnOnItsLayersWithThePlanBorderAndInfoBlock()
        {
            // A VIEWCTR query is added after the import so the output shows the view centre after
            // the zoom.
            var run = NewRun().Run(Import(Gml, "tuotu.dwg").Concat(new[] { "lisp (getvar \"VIEWCTR\")" }).ToArray());
            Assert.True(run.ExitCode == 0, run.Output);
            Assert.Contains("[dialogi Toimituksen tiedot]\n\naineistonlahettaja : Esimerkkikunta, kaavoitus\ntoimitusPvm : 2023-06-01\nkuntakoodi : 092\n", run.Output);
            Assert.Contains("Luettiin tiedostosta 9 kohdetta.", run.Output);
            // The centre x 386000 is the midpoint of the plan border, which runs from 385000 to
            // 387000.
            Assert.Contains("(386000.0 6672725.0 0.0)", run.Output); // zoomed to what was drawn
            // Handles are removed so the checks do not depend on the numbers the host gives to
            // objects.
            string dwg = Regex.Replace(run.Read("tuotu.dwg"), "Handle=\\w+ ", "");
            Assert.Contains("Polyline Elevation=0 Closed=1 Layer=\"K00260T__BL820\" Color=256 Visible=1\n    V 385000,6672000 0\n    V 387000,6672000 0\n    V 387000,6673500 0\n    V 385000,6673500 0\n", dwg);
            Assert.Contains("BlockReference Position=387000,6673500,0 Rotation=0 ScaleFactors=10,10,10 Normal=0,0,1 Layer=\"K00211TGL\" Color=256 Visible=1 Block=\"apinfo\"", dwg);
            Assert.Matches("AttributeReference Tag=\"kaavatunnus\" .*TextString=\"091-YK-7\"", dwg);
            Assert.Matches("AttributeReference Tag=\"hyvaksymispvm\" .*TextString=\"2023-05-15\"", dwg);
            // usage areas: the border, the text inside (not in the hole), the arc of a PolygonPatch ring
            Assert.Contains("DBText Position=385100,6672100.5,0 AlignmentPoint=385100,6672100.5,0 TextString=\"A\" Height=35 ", dwg);
            // The third value on the vertex at 386800,6672900 is the arc segment. The arc runs to
            // 386000,6672900, an 800-unit chord, and its middle point 386400,6673300 lies 400
            // above the chord, which makes a half circle; the export test expects that same arc
            // back.
            Assert.Contains("Layer=\"K00162T__BL840\" Color=256 Visible=1\n    V 386000,6672100 0\n    V 386800,6672100 0\n    V 386800,6672900 0.99999999999999989\n    V 386000,6672900 0\n", dwg);
            Assert.Contains("TextString=\"MT\" Height=35 Rotation=0 WidthFactor=1 HorizontalMode=TextMid VerticalMode=TextVerticalMid Layer=\"K00214T__Y_M\"", dwg);
            // regulations: the library's layer, a text beside the line's first segment, a guide line, a symbol, a point text
            Assert.Contains("Polyline Elevation=0 Closed=1 Layer=\"K00166T__Y_sl\"", dwg);
            Assert.Contains("DBText Position=385475,6672995,0 AlignmentPoint=385475,6672995,0 TextString=\"ul\" Height=25 ", dwg);
            // The guide line keeps the arc segment from 385600 to 385800 between its straight
            // parts.
            Assert.Contains("Layer=\"K00299TGLY_z\" Color=256 Visible=1\n    V 385050,6672050 0\n    V 385600,6672050 0.99999999999999989\n    V 385800,6672050 0\n    V 386950,6672050 0\n", dwg);
            Assert.Contains("TextString=\"z\" Height=25 Rotation=0 WidthFactor=1 HorizontalMode=TextMid VerticalMode=TextVerticalMid Layer=\"K00299T__Y_z\"", dwg);
            Assert.Contains("BlockReference Position=386200,6673200,0 Rotation=0 ScaleFactors=1,1,1 Normal=0,0,1 Layer=\"K01301T__Y_sm\" Color=256 Visible=1 Block=\"1301\"", dwg);
            Assert.Contains("DBText Position=385300,6672300,0 AlignmentPoint=385300,6672300,0 TextString=\"sr\" Height=25 ", dwg);
            Assert.Contains("Layer=\"K00299T__Y_ul\" Color=256 Visible=1\n    V 386100,6672200 0\n    V 386700,6672200 0\n", dwg); // a posList with no srsDimension
        }

        [Fact]
        public void TheDrawnPlanIsWrittenBackAsKuntaGmlByDialogAndInBatch()
        {
            var run = NewRun().Run(Import(Gml, "tuotu.dwg"));
            Assert.True(run.ExitCode == 0, run.Output);
            // a point marking drawn by hand: a left-aligned text
            run.File("kaava.dwg", run.Read("tuotu.dwg").Replace("Name=\"*Model_Space\" Origin=0,0,0\n",
                "Name=\"*Model_Space\" Origin=0,0,0\n  DBText Handle=900 Position=386500,6673300,0 TextString=\"sr\" Height=25 Layer=\"K00299T__Y_sr\"\n"));
            // The same drawing is exported twice: once by dialog to vienti.gml, and once in batch
            // form after FILEDIA 0 with the dash-prefixed command. Then a new drawing imports
            // vienti.gml and is saved for comparison.
            run.Run("open kaava.dwg", "answer vienti.gml", "command MILEREXGeneralPlanKuntaGmlExport", "setvar FILEDIA 0", "command -MILEREXGeneralPlanKuntaGmlExport",
                "new", "answer vienti.gml", "command MILEREXGeneralPlanKuntaGmlImport", "save uudelleen.dwg");
            Assert.True(run.ExitCode == 0, run.Output);
            Assert.Contains("Kirjoitettiin tiedosto vienti.gml", run.Output);
            Assert.Contains("Tiedosto kirjoitettu.", run.Output);
            string gml = run.Read("vienti.gml");
            // Equal content shows that the batch export writes the same GML to its default file
            // name.
            Assert.Equal(gml, run.Read("YleiskaavaKuntaGMLExport.gml")); // the batch form: the default file, no prompts
            // Ten ids are the nine imported features plus the text drawn by hand, which matches
            // the ten features read back below.
            Assert.Equal(10, Regex.Matches(gml, " gml:id=").Count);
            Assert.Contains("<ykaava:kaavatunnusYleinen>091-YK-7</ykaava:kaavatunnusYleinen>", gml);
            Assert.Contains("<ykaava:vireilletuloPvm>2021-03-01</ykaava:vireilletuloPvm>", gml);
            Assert.Matches("<ykaava:merkintaaKoskevaMaarays>Asuntoalue.</ykaava:merkintaaKoskevaMaarays>\\s*<ykaava:kaavamerkinta>A</ykaava:kaavamerkinta>", gml);
            Assert.Contains("<ykaava:kayttotarkoitus>Maa- ja metsätalousvaltainen alue (M)</ykaava:kayttotarkoitus>", gml);
            // The closing straight segment after the arc proves that the ring ends where it began,
            // at 386000 6672100.
            Assert.Matches("<gml:Arc>\\s*<gml:pos>386800.000 6672900.000</gml:pos>\\s*<gml:pos>386400.000 6673300.000</gml:pos>\\s*<gml:pos>386000.000 6672900.000</gml:pos>\\s*</gml:Arc>" +
                           "\\s*<gml:LineStringSegment>\\s*<gml:pos>386000.000 6672900.000</gml:pos>\\s*<gml:pos>386000.000 6672100.000</gml:pos>", gml); // the ring closes
            Assert.Matches("<ykaava:kaavamerkinta>z</ykaava:kaavamerkinta>\\s*<ykaava:sijainti>\\s*<gml:Curve srsDimension=\"2\">", gml);
            Assert.Matches("<gml:Point srsDimension=\"2\">\\s*<gml:pos>386500.000 6673300.000</gml:pos>", gml);
            // The symbol block is written as a point at its insertion position; its vaikutusalue
            // is NaN.
            Assert.Matches("<gml:Point srsDimension=\"2\">\\s*<gml:pos>386200.000 6673200.000</gml:pos>\\s*</gml:Point>\\s*</ykaava:sijainti>\\s*<ykaava:vaikutusalue>NaN</ykaava:vaikutusalue>\\s*<ykaava:merkinta>Muinaismuistokohde</ykaava:merkinta>", gml);
            // read back: the same lines and areas as the first import (the file holds them in another order)
            Assert.Contains("Luettiin tiedostosta 10 kohdetta.", run.Output);
            // Shapes collects each polyline dump with its vertex lines and sorts them, so the
            // comparison ignores the order of objects in the re-imported file.
            string Shapes(string dwg) => string.Join("\n", Regex.Matches(Regex.Replace(run.Read(dwg), "Handle=\\w+ ", ""), "  Polyline .*\n(    V .*\n)+").Cast<Match>().Select(m => m.Value).OrderBy(m => m));
            Assert.Equal(Shapes("tuotu.dwg"), Shapes("uudelleen.dwg"));
        }

        [Fact]
        public void AFileOfAnotherKindAnEmptyDrawingOrAMissingInstallationIsReported()
        {
            var run = NewRun();
            // The drawing file holds a dump header but no GML, so reading it as KuntaGML fails.
            run.File("kaava.dwg", "ACSTANDIN-DWG 1\n");
            // Each click OK closes the error dialog of the command before it. The export runs in
            // the empty drawing, which has no plan info block, and the registry RootDirectory step
            // comes before the last import, which reports the missing installation.
            run.Run("answer kaava.dwg", "click OK", "command MILEREXGeneralPlanKuntaGmlImport", "click OK", "command MILEREXGeneralPlanKuntaGmlExport",
                "registry RootDirectory", "click OK", "command MILEREXGeneralPlanKuntaGmlImport");
            Assert.True(run.ExitCode == 0, run.Output);
            Assert.Contains("Tiedoston kaava.dwg luku ei onnistunut : ", run.Output);
            Assert.Contains("[dialogi Virhe] KuntaGML-tiedoston luku ei onnistunut.", run.Output);
            Assert.Contains("Kaavan infosymbolia ei löytynyt.\n[dialogi Virhe] KuntaGML-tiedoston kirjoitus ei onnistunut.", run.Output);
            Assert.Contains("ValuePack-asennusta ei lötynyt.", run.Output);
            // Exactly three error dialogs appear in the whole output, so no failure raises a
            // second one.
            Assert.Equal(3, Regex.Matches(run.Output, "\\[dialogi Virhe\\]").Count);
        }
    }
}
