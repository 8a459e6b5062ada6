/*
 * Each test creates a fresh area-planning database under its own data source name. It prepares a
 * host run folder holding the test drawing, with any extra entity records appended, and the
 * regulation menu. It then runs a script of inputs that ends in one command and queries the
 * database to check what was stored. ApDb holds the shared steps: Create loads the schema scripts
 * and any extra SQL, Exec and Rows open a connection of their own per call, Folder prepares the
 * run, and Logon and Script assemble the script in order. Each test uses one data source name for
 * Create, its script's connection setting and its queries.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using FinnishValuePack.Tests.AcadHost;
using FinnishValuePack.Tests.Database;
using Npgsql;
using Xunit;

namespace FinnishValuePack.Tests.AreaPlanning
{
    /// <summary>The area-planning database (db/areaplanning.sql) of a test: its user and the queries that check it.</summary>
    static class ApDb
    {
        public const string Password = "<password>"; // the password the batch commands' code names

        /// <summary>
        /// Holds the drawings, the regulation menu file and the extra SQL that the tests read,
        /// under the repository root that TestDatabase finds.
        /// </summary>
        public static string DataDir => Path.Combine(TestDatabase.RepoRoot, "tests", "FinnishValuePack.Tests", "AreaPlanning", "Data");

        /// <summary>
        /// Loads regulations.sql and then areaplanning.sql for the user. It then runs any extra
        /// SQL, such as inserted rows, as that same user. The default empty string adds nothing.
        /// </summary>
        public static void Create(string dataSource, string user, string sql = "")
        {
            TestDatabase.Create(dataSource, user, Password, "regulations.sql", "areaplanning.sql");
            if (sql != "") Exec(dataSource, user, sql);
        }

        public static void Exec(string dataSource, string user, string sql)
        {
            // The whole string goes as one command, so several statements separated by semicolons,
            // as TwoPlans builds them, run in a single call. The connection is closed when the
            // call ends.
            using (var conn = Open(dataSource, user))
            using (var cmd = new NpgsqlCommand(sql, conn)) cmd.ExecuteNonQuery();
        }

        /// <summary>The rows of a query, each its columns joined by |.</summary>
        public static List<string> Rows(string dataSource, string user, string sql)
        {
            var rows = new List<string>();
            using (var conn = Open(dataSource, user))
            using (var cmd = new NpgsqlCommand(sql, conn))
            using (var r = cmd.ExecuteReader())
                while (r.Read()) rows.Add(string.Join("|", Enumerable.Range(0, r.FieldCount).Select(i => System.Convert.ToString(r.GetValue(i), System.Globalization.CultureInfo.InvariantCulture))));
            return rows;
        }

        static NpgsqlConnection Open(string dataSource, string user)
        {
            // Pooling is off, so each connection is new and is closed on Dispose. The search path
            // looks up unqualified table names in the user's own schema first and then in public.
            // The database name is fvp_ plus the lowercased data source: AP_LEGEND gives
            // fvp_ap_legend, the name the legend test sets in its environment.
            var conn = new NpgsqlConnection("Host=localhost;Pooling=false;Username=" + user + ";Password=" + Password + ";SearchPath=" + user +
                                            ",public;Database=fvp_" + dataSource.ToLowerInvariant());
            conn.Open();
            return conn;
        }

        /// <summary>A run in a folder with the drawing and the regulation menu the publishing reads its descriptions from.</summary>
        public static HostRun Folder(string drawing, string extra = "")
        {
            var run = new HostRun();
            // The extra text is appended to the drawing file's contents, so a test adds its own
            // entity records after those already there.
            run.File(drawing, File.ReadAllText(Path.Combine(DataDir, drawing)) + extra);
            // File.Copy does not create folders, so the menus folder under the run's own .config
            // directory is made first.
            string menus = Path.Combine(run.Dir, ".config", "Brimeto", "Beldalio", "21.00", "menus");
            Directory.CreateDirectory(menus);
            File.Copy(Path.Combine(DataDir, "milerex_ap_regulations.mn6"), Path.Combine(menus, "milerex_ap_regulations.mn6"));
            return run;
        }

        /// <summary>
        /// Three script lines that fill the user and password fields of the logon dialog and press
        /// its OK button, with the password the databases are created with.
        /// </summary>
        public static string[] Logon(string user) => new[] { "field textBoxUser " + user, "field textBoxPass " + Password, "click buttonOk" };

        /// <summary>
        /// Flattens the parts in the order given, so the inputs stay before the command line that
        /// each test puts last.
        /// </summary>
        public static string[] Script(params string[][] parts) => parts.SelectMany(p => p).ToArray();
    }

    /// <summary>Publishing and saving plans (005/006) into the area-planning database through the host runner.</summary>
    public class PlanDatabaseTests
    {
        /// <summary>
        /// Every test uses this one user; the database name differs per test, which keeps their
        /// rows apart.
        /// </summary>
        const string User = "appub";

        /// <summary>
        /// Runs one COUNT query per table and joins the results as TABLE=n with spaces, in the
        /// order given. For example, Count(ds, "NPAPLINEP", "NPAPTEXTP") gives text such as
        /// NPAPLINEP=8 NPAPTEXTP=7.
        /// </summary>
        static string Count(string ds, params string[] tables) =>
            string.Join(" ", tables.Select(t => t + "=" + ApDb.Rows(ds, User, "SELECT COUNT(*) FROM " + t)[0]));

        /// <summary>
        /// The fourteen object tables a publish fills. NPAPPLANP is not among them, so an all-zero
        /// count says no objects were stored, while the plan row is checked on its own.
        /// </summary>
        static readonly string[] ObjectTables = { "NPAPBORDERP", "NPAPBOUNDARYP", "NPAPCROSSLINE", "NPAPDECOLINE", "NPAPDECOPG", "NPAPGLINEP",
            "NPAPHATCHP", "NPAPHATCHPG", "NPAPLINEP", "NPAPSYMBOLLINE", "NPAPSYMBOLP", "NPAPSYMBOLPG", "NPAPTEXTP", "NPAPUSAGEP" };

        /// <summary>
        /// Inputs in order: culture, connection setting, drawing, logon, then the dialog and prompt
        /// answers. The last answer picks the objects: all by default, or the handle of a test's
        /// added entity, such as 203 or 300, so only that entity is published.
        /// </summary>
        static string[] Publish(string ds, string objects = "all") => ApDb.Script(new[] { "culture fi-FI", "registry DbConnectString " + ds, "open kaava.dwg" },
            ApDb.Logon(User), new[] { "answer 140", "click buttonOk", "answer 100", "answer " + objects });

        [Fact]
        public void APublishedPlanHasItsInfoAreaAndObjectsWithTheRegulationDescriptions()
        {
            ApDb.Create("AP_PUB", User);
            var run = ApDb.Folder("kaava.dwg").Run(ApDb.Script(Publish("AP_PUB"), new[] { "command MILEREXApPublishPlan" }));
            // The output is the assertion message, so a failing exit shows what the run printed.
            Assert.True(run.ExitCode == 0, run.Output);
            Assert.Contains("[dialogi Asemakaavan yleistiedot]", run.Output);
            Assert.Equal(new[] { "9100001|091-AK-123|1|Keskusta|Kortteli 12|suomi|Kaavoittaja|91|2024-01-15|kaavaehdotus|asemakaava|" +
                                 "31.3.2000 Ympäristöministeriön asetus MRL:n mukaisista kaavamerkinnöistä|POINT(390 310)|POLYGON((0 0,500 0,500 400,0 400,0 0))" },
                ApDb.Rows("AP_PUB", User, "SELECT PLANID, PLANCODE, PLANVERSION, PLANNAME, PLANDESC, PLANLANG, PLANCREATOR, COMMUNENUMBER, " +
                    "to_char(PLANPROPOSED, 'YYYY-MM-DD'), PLANPHASE, PLANTYPE, REGCOLLECTION, ST_AsText(INFOPOSITION), ST_AsText(ST_CurveToLine(PLANBOUNDARY)) FROM NPAPPLANP"));
            // Every object table is counted, NPAPGLINEP with zero included, so an object landing
            // in a wrong table changes this string.
            Assert.Equal("NPAPBORDERP=2 NPAPBOUNDARYP=2 NPAPCROSSLINE=1 NPAPDECOLINE=2 NPAPDECOPG=1 NPAPGLINEP=0 NPAPHATCHP=5 NPAPHATCHPG=1 NPAPLINEP=3 " +
                         "NPAPSYMBOLLINE=1 NPAPSYMBOLP=1 NPAPSYMBOLPG=1 NPAPTEXTP=3 NPAPUSAGEP=1", Count("AP_PUB", ObjectTables));
            // For the VL area the query returns the ring count instead of the geometry: interior
            // rings plus one, made text by || ''. A value of 2 means an outer ring with one hole.
            // The AK area keeps its arc as a CIRCULARSTRING inside the CURVEPOLYGON.
            Assert.Equal(new[] { "9100001_0|BP_AK|AK|CURVEPOLYGON(COMPOUNDCURVE((10 10,240 10),CIRCULARSTRING(240 10,258 100,240 190),(240 190,10 190),(10 190,10 10)))",
                                 "9100001_1|BP_VL|VL|2" },
                ApDb.Rows("AP_PUB", User, "SELECT BOUNDARYPID, REGCODE, USAGETEXT, CASE WHEN USAGETEXT = 'VL' THEN ST_NumInteriorRings(ST_CurveToLine(PGGEOMETRY)) + 1 || '' " +
                    "ELSE ST_AsText(PGGEOMETRY) END FROM NPAPBOUNDARYP ORDER BY 1"));
            // The 840 border is kept as a COMPOUNDCURVE of its two segments, while 890 is a plain
            // LINESTRING; ORDER BY 1 sorts by border type.
            Assert.Equal(new[] { "840|Korttelin raja|COMPOUNDCURVE((250 0,250 200),(250 200,500 200))", "890|Tontin raja|LINESTRING(120 20,120 80)" },
                ApDb.Rows("AP_PUB", User, "SELECT BORDERTYPE, BORDERNAME, ST_AsText(BORDERGEOMETRY) FROM NPAPBORDERP ORDER BY 1"));
            // The size comes back with six decimals because the stored numeric keeps its scale
            // when converted to text.
            Assert.Equal(new[] { "A_001|Asuinkerrostalojen korttelialue.|AK|7.000000|POINT(100 100)" },
                ApDb.Rows("AP_PUB", User, "SELECT REGCODE, REGNAME, USAGETEXT, USAGETEXTSIZE, ST_AsText(USAGEPT) FROM NPAPUSAGEP"));
            // The \\n in the C# literal is a backslash and an n, so the stored description holds
            // those two characters and not a line break.
            Assert.Equal(new[] { "A_150|Tehokkuusluku eli kerrosalan suhde tontin\\npinta-alaan.|e=0.5|3.500000|30.000000|Left|Top|Standard|POINT(150 150)",
                                 "A_170|Maanalaista johtoa varten varattu alueen osa.|z|3.500000|0.000000|Left|Halfline|Standard|POINT(300 222)",
                                 "A_300|Säilytettävä puu.|P1|2.800000|0.000000|Left|Halfline|Standard|POINT(103 300)" },
                ApDb.Rows("AP_PUB", User, "SELECT REGCODE, REGNAME, TEXT, TEXTSIZE, TEXTANGLE, TEXTHORJUST, TEXTVERJUST, TEXTSTYLE, ST_AsText(TEXTPT) FROM NPAPTEXTP ORDER BY 1"));
            // the symbol with a figure comes apart into its circle and its fill; the one with only a number stays a symbol
            Assert.Equal(new[] { "A_300|CIRCULARSTRING(98 300,100 302,102 300,100 298,98 300)", "A_300|POLYGON((99.5 299.5,100.5 299.5,100.5 300.5,99.5 300.5,99.5 299.5))",
                                 "A_310|12|90.000001|2.000000|POINT(200 300)" },
                ApDb.Rows("AP_PUB", User, "SELECT REGCODE, ST_AsText(LINEGEOMETRY) FROM NPAPSYMBOLLINE UNION ALL SELECT REGCODE, ST_AsText(ST_CurveToLine(PGGEOMETRY)) FROM NPAPSYMBOLPG " +
                    "UNION ALL SELECT REGCODE, SYMBOLTEXT || '|' || SYMBOLANGLE || '|' || SYMBOLSCALE || '|' || ST_AsText(SYMBOLPT) FROM NPAPSYMBOLP"));
        }

        [Fact]
        public void AScaledRotatedSymbolComesApartAtItsDrawnSizeAndAngle()
        {
            ApDb.Create("AP_SYMSCALE", User);
            // Block merkki has a radius-3 circle, a quarter arc from 0 to π/2 and a line from the
            // origin to (3,0). It is inserted at (100,320), turned 0.25 radians and scaled 1.5,
            // and only handle 203 is published.
            var run = ApDb.Folder("kaava.dwg", "BlockTableRecord Name=\"merkki\"\n  Circle Handle=200 Center=0,0,0 Radius=3 Layer=\"0\"\n" +
                "  Arc Handle=201 Center=0,0,0 Radius=3 StartAngle=0 EndAngle=1.5707963267948966 Layer=\"0\"\n  Line Handle=202 StartPoint=0,0,0 EndPoint=3,0,0 Layer=\"0\"\n" +
                "BlockTableRecord Name=\"*Model_Space\"\n  BlockReference Handle=203 Position=100,320,0 Rotation=0.25 ScaleFactors=1.5,1.5,1.5 Layer=\"K01301T__A_300\" Block=\"merkki\"\n")
                .Run(ApDb.Script(Publish("AP_SYMSCALE", "203"), new[] { "command MILEREXApPublishPlan" }));
            Assert.True(run.ExitCode == 0, run.Output);
            // The line's end is (100 + 4.5·cos 0.25, 320 + 4.5·sin 0.25) = (104.36, 321.113),
            // which is also where the arc starts; the circle keeps radius 4.5 around (100,320).
            // ST_AsText rounds to three decimals, and ORDER BY sorts the text, so
            // CIRCULARSTRING(104... comes before CIRCULARSTRING(95....
            Assert.Equal(new[] { "CIRCULARSTRING(104.36 321.113,102.296 323.87,98.887 324.36)", "CIRCULARSTRING(95.5 320,100 324.5,104.5 320,100 315.5,95.5 320)",
                                 "LINESTRING(100 320,104.36 321.113)" }, ApDb.Rows("AP_SYMSCALE", User, "SELECT ST_AsText(LINEGEOMETRY, 3) FROM NPAPSYMBOLLINE ORDER BY 1"));
        }

        [Fact]
        public void AnObjectTheDatabaseRefusesLeavesNoObjectsAndThePlanIsReportedUnsaved()
        {
            ApDb.Create("AP_FAIL", User);
            // The added text is e=0.5 repeated 50 times, 300 characters on the A_150 text layer,
            // more than its column takes. The two click OK inputs are for the two dialogs asserted
            // below.
            var run = ApDb.Folder("kaava.dwg", "BlockTableRecord Name=\"*Model_Space\"\n  DBText Handle=300 Position=20,150,0 TextString=\"" +
                string.Concat(Enumerable.Repeat("e=0.5 ", 50)) + "\" Height=2.5 Layer=\"K01201T__A_150\"\n")
                .Run(ApDb.Script(Publish("AP_FAIL"), new[] { "click OK", "click OK", "command MILEREXApPublishPlan" }));
            Assert.True(run.ExitCode == 0, run.Output);
            Assert.Contains("[dialogi Tietokantatalletus epäonnistui.] System.Data.OracleClient.OracleException (0x00003263): ORA-12899", run.Output);
            Assert.Contains("[dialogi Kaavan julkaisu] Kaavaa ei talletettu.", run.Output);
            // The plan row stays although the publish failed, while no object row is left in any
            // object table.
            Assert.Single(ApDb.Rows("AP_FAIL", User, "SELECT PLANID FROM NPAPPLANP"));
            Assert.Equal(string.Join(" ", ObjectTables.Select(t => t + "=0")), Count("AP_FAIL", ObjectTables));
        }
        [Fact]
        public void AVidPlanTakesItsRegulationCodesFromXDataAndItsAreasAndBordersFromTheGisLayers()
        {
            ApDb.Create("AP_VID", User);
            // Another command reads the same drawing; the echoed prompt shows that the answer all
            // was taken for the object selection.
            var run = ApDb.Folder("kaava.dwg").Run(ApDb.Script(Publish("AP_VID"), new[] { "command MILEREXApPublishVidPlan" }));
            Assert.True(run.ExitCode == 0, run.Output);
            Assert.Contains("Valitse kaavakohteet : \nValitse kohteet: all", run.Output);
            // Sorting descending puts A_001 before the single space that marks the area without a
            // regulation code; only the coded area's geometry is compared.
            Assert.Equal(new[] { "A_001|AK|POLYGON((20 20,100 20,100 80,20 80,20 20))", " |P_VL|" },
                ApDb.Rows("AP_VID", User, "SELECT REGCODE, USAGETEXT, CASE WHEN REGCODE = 'A_001' THEN ST_AsText(ST_CurveToLine(PGGEOMETRY)) ELSE '' END FROM NPAPBOUNDARYP ORDER BY 1 DESC"));
            Assert.Equal(new[] { "890|Tontin raja" }, ApDb.Rows("AP_VID", User, "SELECT BORDERTYPE, BORDERNAME FROM NPAPBORDERP"));
            // Rows whose code is a single space are left out, so only the one coded text is
            // compared.
            Assert.Equal(new[] { "A_150|e=0.5" }, ApDb.Rows("AP_VID", User, "SELECT REGCODE, TEXT FROM NPAPTEXTP WHERE REGCODE <> ' '"));
            Assert.Equal("NPAPLINEP=8 NPAPTEXTP=7", Count("AP_VID", "NPAPLINEP", "NPAPTEXTP")); // the legend's too: every K0 layer
        }

        [Fact]
        public void TheBatchVidPlanFindsItsInfoBlockAndBorderItself()
        {
            ApDb.Create("AP_VIDB", User);
            // The dash form of the command gets only the logon and no prompt answers. It must find
            // the info block and the boundary by itself, print no selection prompt and the message
            // asserted below, and still store the 500 by 400 boundary.
            var run = ApDb.Folder("kaava.dwg").Run(ApDb.Script(new[] { "culture fi-FI", "registry DbConnectString AP_VIDB", "open kaava.dwg" },
                ApDb.Logon(User), new[] { "command -MILEREXApPublishVidPlan" }));
            Assert.True(run.ExitCode == 0, run.Output);
            Assert.Contains("Kuvassa useampi kuin yksi kaava-alueen raja.", run.Output);
            Assert.DoesNotContain("Valitse", run.Output);
            Assert.Equal(new[] { "9100001|POLYGON((0 0,500 0,500 400,0 400,0 0))" },
                ApDb.Rows("AP_VIDB", User, "SELECT PLANID, ST_AsText(ST_CurveToLine(PLANBOUNDARY)) FROM NPAPPLANP"));
            Assert.Equal("NPAPBOUNDARYP=2 NPAPTEXTP=7", Count("AP_VIDB", "NPAPBOUNDARYP", "NPAPTEXTP"));
        }

        [Fact]
        public void PlanInfoIsCheckedBeforeItIsPublishedAndReplacesTheEarlierVersionWhenAsked()
        {
            ApDb.Create("AP_INFO", User);
            // Three sessions in one script. The first clears the creator field, so the save is
            // refused. The second fills it and saves. The third changes the name and answers Yes
            // when asked to replace the version already stored.
            var run = ApDb.Folder("kaava.dwg").Run(ApDb.Script(new[] { "culture fi-FI", "registry DbConnectString AP_INFO", "open kaava.dwg" },
                ApDb.Logon(User), new[] { "answer 140", "field textBoxLaatija", "click buttonOk", "answer 100", "click OK", "command MILEREXApPublishPlanInfo" },
                ApDb.Logon(User), new[] { "answer 140", "field textBoxLaatija Kaavoittaja", "click buttonOk", "answer 100", "command MILEREXApPublishPlanInfo" },
                ApDb.Logon(User), new[] { "answer 140", "field textBoxKaavanimi1 Keskusta 2", "click buttonOk", "answer 100", "click Yes", "command MILEREXApPublishPlanInfo" }));
            Assert.True(run.ExitCode == 0, run.Output);
            Assert.Contains("Kaavan laatija pakollinen.\n[dialogi Yleistietojen talletus] Kaavan yleistietoja ei talletettu.", run.Output);
            Assert.Contains("[dialogi Kaavan korvaaminen] Tämä kaavaversio on jo tietokannassa. Korvataanko ?", run.Output);
            // Only one plan row is left, with the third session's name and the second session's
            // creator, so the replace overwrote the row instead of adding one.
            Assert.Equal(new[] { "9100001|Keskusta 2|Kaavoittaja|POLYGON((0 0,500 0,500 400,0 400,0 0))" },
                ApDb.Rows("AP_INFO", User, "SELECT PLANID, PLANNAME, PLANCREATOR, ST_AsText(ST_CurveToLine(PLANBOUNDARY)) FROM NPAPPLANP"));
            // Publishing the plan info alone stores no objects.
            Assert.Equal(string.Join(" ", ObjectTables.Select(t => t + "=0")), Count("AP_INFO", ObjectTables));
        }

        [Fact]
        public void ABorderOfHundredsOfPointsGoesThroughTheUpdateGeometryProcedure()
        {
            ApDb.Create("AP_LONG", User);
            // A closed polyline of 300 vertices on a circle of radius 300 around (250,200). The
            // vertices are written with three decimals in the invariant culture, so the drawing
            // always gets a dot.
            var border = new StringBuilder("BlockTableRecord Name=\"*Model_Space\"\n  Polyline Handle=300 Closed=1 Layer=\"K00260T__BL820\"\n");
            for (int i = 0; i < 300; i++)
                border.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "    V {0:F3},{1:F3} 0\n",
                    250 + 300 * System.Math.Cos(2 * System.Math.PI * i / 300), 200 + 300 * System.Math.Sin(2 * System.Math.PI * i / 300));
            var run = ApDb.Folder("kaava.dwg", border.ToString()).Run(ApDb.Script(new[] { "culture fi-FI", "registry DbConnectString AP_LONG", "open kaava.dwg" },
                ApDb.Logon(User), new[] { "answer 140", "click buttonOk", "answer 300", "command MILEREXApPublishPlanInfo" }));
            Assert.True(run.ExitCode == 0, run.Output);
            // ST_NPoints gives 301 because the closed ring repeats its first point. The area of a
            // regular 300-gon of radius 300 is 150·300²·sin(2π/300) ≈ 282722.6, rounded to 282723.
            Assert.Equal(new[] { "301|282723" }, ApDb.Rows("AP_LONG", User, "SELECT ST_NPoints(ST_CurveToLine(PLANBOUNDARY)), round(ST_Area(PLANBOUNDARY)) FROM NPAPPLANP"));
        }

        [Fact]
        public void AClosedLineOfHundredsOfPointsKeepsItsClosingSegmentWhenItIsSplit()
        {
            ApDb.Create("AP_SPLIT", User);
            // A closed polyline of 300 vertices on a circle of radius 50 around (250,300), on a
            // regulation line layer; only handle 300 is published.
            var line = new StringBuilder("BlockTableRecord Name=\"*Model_Space\"\n  Polyline Handle=300 Closed=1 Layer=\"K01102T__A_120\"\n");
            for (int i = 0; i < 300; i++)
                line.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "    V {0:F3},{1:F3} 0\n",
                    250 + 50 * System.Math.Cos(2 * System.Math.PI * i / 300), 300 + 50 * System.Math.Sin(2 * System.Math.PI * i / 300));
            var run = ApDb.Folder("kaava.dwg", line.ToString()).Run(ApDb.Script(Publish("AP_SPLIT", "300"), new[] { "command MILEREXApPublishPlan" }));
            Assert.True(run.ExitCode == 0, run.Output);
            // The line comes back as two rows whose lengths add up to the whole 300-gon perimeter,
            // 300·100·sin(π/300) ≈ 314.15, shown as 314.2. Without the closing segment of about
            // 1.05, the sum would be about 313.1.
            Assert.Equal(new[] { "2|314.2" }, ApDb.Rows("AP_SPLIT", User, "SELECT COUNT(*), round(SUM(ST_Length(LINEGEOMETRY))::numeric, 1) FROM NPAPLINEP"));
        }

        [Fact]
        public void AClosedLineOfTwoArcsIsSavedAsOneCurve()
        {
            ApDb.Create("AP_CIRCLE", User);
            // Two vertices, each with bulge 1, make two half circles between (230,300) and
            // (270,300): a full circle of radius 20.
            var run = ApDb.Folder("kaava.dwg", "BlockTableRecord Name=\"*Model_Space\"\n  Polyline Handle=300 Closed=1 Layer=\"K01102T__A_120\"\n    V 230,300 1\n    V 270,300 1\n")
                .Run(ApDb.Script(Publish("AP_CIRCLE", "300"), new[] { "command MILEREXApPublishPlan" }));
            Assert.True(run.ExitCode == 0, run.Output);
            // The length is taken along the curve, 2π·20 ≈ 125.66, shown as 125.7.
            Assert.Equal(new[] { "125.7" }, ApDb.Rows("AP_CIRCLE", User, "SELECT round(ST_Length(LINEGEOMETRY)::numeric, 1) FROM NPAPLINEP"));
        }

        [Fact]
        public void ASolidOfFourCornersIsSavedWithAllFour()
        {
            ApDb.Create("AP_SOLID", User);
            // The solid's corners are listed with the third and fourth in crossed order, (180,270)
            // before (190,270).
            var run = ApDb.Folder("kaava.dwg", "BlockTableRecord Name=\"*Model_Space\"\n  Solid Handle=300 P0=180,260,0 P1=190,260,0 P2=180,270,0 P3=190,270,0 Layer=\"K01503T__A_520\"\n")
                .Run(ApDb.Script(Publish("AP_SOLID", "300"), new[] { "command MILEREXApPublishPlan" }));
            Assert.True(run.ExitCode == 0, run.Output);
            // The stored ring runs P0, P1, P3, P2 and closes on P0, so it goes round the square
            // without crossing itself.
            Assert.Equal(new[] { "POLYGON((180 260,190 260,190 270,180 270,180 260))" }, ApDb.Rows("AP_SOLID", User, "SELECT ST_AsText(PGGEOMETRY) FROM NPAPDECOPG"));
        }

        [Fact]
        public void ALineOnALayerOfTenCharactersIsPublished()
        {
            ApDb.Create("AP_LAYER10", User);
            // The layer name is ten characters and ends at A with no regulation number after it,
            // unlike K01102T__A_120. The layer record comes before the model space entries.
            var run = ApDb.Folder("kaava.dwg", "LayerTableRecord Name=\"K01102T__A\"\nBlockTableRecord Name=\"*Model_Space\"\n  Polyline Handle=300 Layer=\"K01102T__A\"\n" +
                "    V 20,300 0\n    V 80,300 0\n").Run(ApDb.Script(Publish("AP_LAYER10", "300"), new[] { "command MILEREXApPublishPlan" }));
            Assert.True(run.ExitCode == 0, run.Output);
            Assert.Equal(new[] { "LINESTRING(20 300,80 300)" }, ApDb.Rows("AP_LAYER10", User, "SELECT ST_AsText(LINEGEOMETRY) FROM NPAPLINEP"));
        }
        [Fact]
        public void EveryClosedBorderWithOneInfoBlockInsideIsPublished()
        {
            ApDb.Create("AP_AREAS", User);
            // Both answers are all. The output must name the border at (600,0) that has no info
            // block inside, and only the one plan is stored.
            var run = ApDb.Folder("kaava.dwg").Run(ApDb.Script(new[] { "culture fi-FI", "registry DbConnectString AP_AREAS", "open kaava.dwg" },
                ApDb.Logon(User), new[] { "answer all", "answer all", "command MILEREXApPublishPlanAreas" }));
            Assert.True(run.ExitCode == 0, run.Output);
            Assert.Contains("Kaava-alueen sisältä ei löytynyt infoblokkia, ei talleteta : (600,0)", run.Output);
            Assert.Equal(new[] { "9100001|091-AK-123|POLYGON((0 0,500 0,500 400,0 400,0 0))" },
                ApDb.Rows("AP_AREAS", User, "SELECT PLANID, PLANCODE, ST_AsText(ST_CurveToLine(PLANBOUNDARY)) FROM NPAPPLANP"));
        }

        [Fact]
        public void TheLegendGoesToTheLegendTablesRelativeToItsTopLeftCorner()
        {
            ApDb.Create("AP_LEGEND", User);
            var run = ApDb.Folder("kaava.dwg");
            run.Env["FVP_ORACLE_DATASOURCES"] = "devorac=fvp_ap_legend"; // the database the command's code names
            // This run has no connection setting and no logon. The database is reached through the
            // environment entry above, whose value must equal the name Open builds for AP_LEGEND.
            run.Run("culture fi-FI", "open kaava.dwg", "answer 140", "click buttonOk", "answer 100", "answer 120 121 122 123 125", "command MILEREXApPublishPlanLegend");
            Assert.True(run.ExitCode == 0, run.Output);
            // Coordinates are relative to the legend's top-left corner, so y runs negative below
            // it. ST_CurveToLine with one segment per quarter circle turns the symbol's circle
            // into the five-point LINESTRING shown.
            Assert.Equal(new[] { "9100001_0|S_A_001||LINESTRING(0 -10,20 -10,20 0,0 0,0 -10)", "9100001_1|S_A_001|AK|POINT(25 -8)",
                                 "9100001_2|S_A_300|Säilytettävä puu.|POINT(25 -22)", "9100001_3|S_A_300||LINESTRING(3 -20,5 -18,7 -20,5 -22,3 -20)",
                                 "9100001_4|S_A_300||POLYGON((4.5 -20.5,5.5 -20.5,5.5 -19.5,4.5 -19.5,4.5 -20.5))" },
                ApDb.Rows("AP_LEGEND", User, "SELECT LEGENDPID, REGCODE, TEXT, ST_AsText(ST_CurveToLine(GEOMETRY, 1, 0, 0)) FROM NPAPLEGENDP ORDER BY 1"));
            // The description is written as two text rows split at the word break, the second
            // 3.333333 lower than the first.
            Assert.Equal(new[] { "1|Asuinkerrostalojen|2.800000|POINT(50 -2)", "2|korttelialue.|2.800000|POINT(50 -5.333333)" },
                ApDb.Rows("AP_LEGEND", User, "SELECT ROWNR, TEXT, TEXTSIZE, ST_AsText(TEXTPT) FROM NPAPLEGENDTP ORDER BY 1"));
        }

        [Fact]
        public void ASavedDesignKeepsItsPlanInfoAsIndicesAndItsGuideLineWithTheNearestText()
        {
            // Besides the schema, the database gets the rows of maaraykset.sql and the settings
            // and description of A_170, so the saved design can take A_170's text z.
            ApDb.Create("AP_DESIGN", User, File.ReadAllText(Path.Combine(ApDb.DataDir, "maaraykset.sql")) +
                "INSERT INTO NPAPREGSETTINGS VALUES (1, 'A_170', '1102', 4, 2.5, 0, 0, 0, 'z', '0', '0');" +
                "INSERT INTO NPAPREGDESC VALUES (1, 'A_170', 'FIN', 1, 'Maanalaista johtoa varten varattu alueen osa.');");
            var run = ApDb.Folder("kaava.dwg").Run(ApDb.Script(new[] { "culture fi-FI", "registry DbConnectString AP_DESIGN", "open kaava.dwg" },
                ApDb.Logon(User), new[] { "click buttonOk", "command MILEREXApSavePlanDesign" })); // a fresh session: the default library 1
            Assert.True(run.ExitCode == 0, run.Output);
            Assert.Contains("Suunnitelma talletettu.", run.Output);
            Assert.Contains("\nAsemakaavamääräykset ", File.ReadAllText(Path.Combine(run.Dir, ".config", "Brimeto", "Beldalio", "21.00", "menus", "milerex_ap_regulations.mn6"),
                Encoding.GetEncoding(1252))); // the menu fetched anew
            // The saved design stores its phase, type and regulation collection as ids, where the
            // published plan holds texts.
            Assert.Equal(new[] { "9100001|fi-FI|2024-01-15|1|0|0" },
                ApDb.Rows("AP_DESIGN", User, "SELECT PLANID, PLANLANG, to_char(PLANPROPOSED, 'YYYY-MM-DD'), PLANPHASEID, PLANTYPEID, REGCOLLECTIONID FROM NPAPPLAN"));
            // the guide line takes the text of its regulation nearest to it; the regulation line of the same code is left out
            Assert.Equal(new[] { "0|A_120|||LINESTRING(10 200,240 200)", "1|A_170|z|POINT(300 212)|LINESTRING(260 210,490 210)" },
                ApDb.Rows("AP_DESIGN", User, "SELECT LINEID, REGCODE, LINETEXT, ST_AsText(LINETEXTPT), ST_AsText(LINEGEOMETRY) FROM NPAPLINE ORDER BY 1"));
            // Borders in the saved design are numbered from 0, and type 820 appears twice.
            Assert.Equal(new[] { "0|820", "1|840", "2|820", "3|890" }, ApDb.Rows("AP_DESIGN", User, "SELECT BORDERID, BORDERTYPE FROM NPAPBORDER ORDER BY 1"));
            // The second symbol's angle is stored in radians, 1.570796 being a quarter turn.
            Assert.Equal(new[] { "A_300|P1|0.000000", "A_310|12|1.570796" }, ApDb.Rows("AP_DESIGN", User, "SELECT REGCODE, SYMBOLTEXT, SYMBOLANGLE FROM NPAPSYMBOL ORDER BY 1"));
        }

        /// <summary>
        /// {0} picks the table set. "P" gives NPAPPLANP, NPAPLINEP and column LINEPID for published
        /// plans; "" gives NPAPPLAN, NPAPLINE and LINEID for saved designs. {1} and {2} are each
        /// plan's line id: quoted text for the published tables and plain numbers for the saved
        /// ones.
        /// </summary>
        const string TwoPlans = "INSERT INTO NPAPPLAN{0} (PLANID, PLANCODE, PLANVERSION, PLANNAME, PLANDESC) VALUES " +
            "(9100001, '091-AK-1', '1', 'Keskusta', NULL), (9100002, '091-AK-2', '3', 'Satama', 'Laituri');" +
            "INSERT INTO NPAPLINE{0} (PLANID, LINE{0}ID) VALUES (9100001, {1}), (9100002, {2});";

        [Fact]
        public void APublishedPlanIsDeletedFromTheListWithItsObjects()
        {
            ApDb.Create("AP_MANAGE", User, string.Format(TwoPlans, "P", "'9100001_0'", "'9100002_0'"));
            // This run opens no drawing. The list is shown before and after the delete, and the
            // second plan's entry is picked by its list text.
            var run = new HostRun().Run(ApDb.Script(new[] { "registry DbConnectString AP_MANAGE" }, ApDb.Logon(User),
                new[] { "show listBoxPlans", "field listBoxPlans 091-AK-2, versio 3 : Satama, Laituri", "click buttonDelete", "click Yes",
                        "show listBoxPlans", "click buttonClose", "command MILEREXApManagePublishedPlans" }));
            Assert.True(run.ExitCode == 0, run.Output);
            Assert.Contains("[listBoxPlans] 091-AK-1, versio 1 : Keskusta\n091-AK-2, versio 3 : Satama, Laituri\n", run.Output);
            Assert.Contains("Poistetaanko valitut kaavat (1 kpl) tietokannasta?\n\n[dialogi Julkaistut kaavat]\n[listBoxPlans] 091-AK-1, versio 1 : Keskusta\n", run.Output);
            // The cross join gives a single row only when one plan and one line are left, both of
            // plan 9100001, so the deleted plan's line went with it.
            Assert.Equal(new[] { "9100001|9100001" }, ApDb.Rows("AP_MANAGE", User, "SELECT P.PLANID, L.PLANID FROM NPAPPLANP P, NPAPLINEP L"));
        }

        [Fact]
        public void ASavedDesignIsDeletedFromTheListWithItsObjects()
        {
            ApDb.Create("AP_MANSAVED", User, string.Format(TwoPlans, "", "0", "0"));
            // Here the first plan is deleted and the second is the one left.
            var run = new HostRun().Run(ApDb.Script(new[] { "registry DbConnectString AP_MANSAVED" }, ApDb.Logon(User),
                new[] { "field listBoxPlans 091-AK-1, versio 1 : Keskusta", "click buttonDelete", "click Yes", "click buttonClose", "command MILEREXApManageSavedPlans" }));
            Assert.True(run.ExitCode == 0, run.Output);
            Assert.Contains("[dialogi Talletetut kaavasuunnitelmat]", run.Output);
            Assert.Equal(new[] { "9100002|9100002" }, ApDb.Rows("AP_MANSAVED", User, "SELECT P.PLANID, L.PLANID FROM NPAPPLAN P, NPAPLINE L"));
        }
    }
}
