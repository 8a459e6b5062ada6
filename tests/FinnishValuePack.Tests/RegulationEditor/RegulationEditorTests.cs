/*
 * The tests run the regulation editor's mainForm inside the test process against a freshly created
 * REGDB database and check the tables through System.Data.OracleClient. Each test first calls
 * RunElsewhere: outside the program folder it hands the test to ProgramFolder.Run and returns
 * true, so the body runs only inside that folder. Start creates and shows the form, Get reads its
 * private controls by reflection, and Click presses menu items. DialogDriver supplies the password
 * and file names and collects the messages shown, and Dispose undoes the constructor's set-up.
 */
using System;
using System.Collections.Generic;
using System.Data.OracleClient;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using FinnishValuePack.Tests.Database;
using RegulationEditor;
using Xunit;

namespace FinnishValuePack.Tests.RegulationEditor
{
    /// <summary>
    /// The jobs of RegulationEditor.exe, run through its main form as its menus do, on a fresh database. Each test
    /// runs in a process started from the program's folder, where the program reads its data files.
    /// </summary>
    public class RegulationEditorTests : IDisposable
    {
        /// <summary>
        /// Answers the form's dialogs. The tests set Password and FileName before the step that
        /// asks, and read Messages afterwards.
        /// </summary>
        private readonly DialogDriver dialogs;
        private readonly string dir;
        /// <summary>
        /// Null until Start runs, which is why Dispose uses ?.
        /// </summary>
        private mainForm form;

        public RegulationEditorTests()
        {
            // Outside the program folder nothing is set up and these fields stay null; Dispose
            // checks the same flag before touching them.
            if (!ProgramFolder.InIt) return;
            TestDatabase.Create("REGDB", "fvp_reg", "Salasana1", "regulations.sql");
            dialogs = new DialogDriver();
            // A temporary folder of its own for each test, named by a new Guid. It holds exported
            // and imported files and the logs and backups written beside them.
            dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "regedit-" + Guid.NewGuid())).FullName;
        }

        public void Dispose()
        {
            if (!ProgramFolder.InIt) return;
            form?.Dispose();
            // oConnection is static on mainForm, so it outlives the form and is closed here
            // separately.
            mainForm.oConnection?.Close();
            dialogs.Dispose();
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// CallerMemberName fills in the calling test's name. True means the test was run elsewhere
        /// and the caller must return at once.
        /// </summary>
        private bool RunElsewhere([CallerMemberName] string test = null)
        {
            if (!ProgramFolder.InIt) ProgramFolder.Run(GetType(), test);
            return !ProgramFolder.InIt;
        }

        private void Start()
        {
            form = new mainForm();
            form.Show();
        }

        /// <summary>
        /// Reads a private instance field of the form by name. With a wrong name, GetField returns
        /// null and the call throws.
        /// </summary>
        private T Get<T>(string field) =>
            (T)typeof(mainForm).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);

        private void Click(string menuItem) => Get<MenuItem>(menuItem).PerformClick();

        private void Select(string code)
        {
            TreeView tree = Get<TreeView>("tvRegulations");
            // Looks only at the second level of the tree, the regulations under each top node,
            // reading each node's Tag as a Regulation. First throws if no regulation has that
            // code.
            tree.SelectedNode = tree.Nodes.Cast<TreeNode>().SelectMany(n => n.Nodes.Cast<TreeNode>())
                .First(n => ((Regulation)n.Tag).Koodi == code);
        }

        private static List<string> Rows(string sql)
        {
            using (OracleConnection conn = new OracleConnection("User Id=fvp_reg;Password=Salasana1;Data Source=REGDB"))
            {
                conn.Open();
                List<string> rows = new List<string>();
                using (OracleDataReader reader = new OracleCommand(sql, conn).ExecuteReader())
                    while (reader.Read())
                        rows.Add(string.Join("|", Enumerable.Range(0, reader.FieldCount).Select(i => reader[i].ToString())));
                return rows;
            }
        }

        /// <summary>
        /// Inserts a regulation straight through SavingDatabase, outside the form, so it is in the
        /// database before Start loads the tree. It writes one FIN and one SWE text row.
        /// </summary>
        private static void AddRegulation(string code)
        {
            using (OracleConnection conn = new OracleConnection("User Id=fvp_reg;Password=Salasana1;Data Source=REGDB"))
            {
                conn.Open();
                new SavingDatabase().NewRegulation(new Regulation("Oma teksti.", "", code, "Egen text.", "1201 2 2.5 0.0 99 0", "",
                    false, false, false, "", false, "", "", "0", ""), conn);
            }
        }

        [Fact]
        public void LogonRefusesAWrongPasswordAndThenOpensTheRegulationTree()
        {
            if (RunElsewhere()) return;
            dialogs.Password = "vaara";
            new mainForm().Show();
            Assert.StartsWith("ORA-01017", dialogs.Messages.Single());

            // With the right password a new form opens; its title names the user and data source,
            // and the regulations are loaded.
            dialogs.Password = "Salasana1";
            Start();
            Assert.Equal("Beldalio kaavamääräystietokanta <fvp_reg@REGDB>", form.Text);
            Assert.Equal("20.05", mainForm.tietoKantaVersio);
            Assert.Equal(new[] { "A_001", "A_002", "A_120", "A_150" }, mainForm.regus.Select(r => r.Koodi));
        }

        [Fact]
        public void ShowsTheSelectedRegulationAndSearchesTheTree()
        {
            if (RunElsewhere()) return;
            Start();
            Select("A_150");
            Assert.Equal("150", Get<TextEdit>("txtEditKoodi").Text);
            Assert.Equal("Tehokkuusluku eli kerrosalan suhde tontin\r\npinta-alaan.", Get<MemoEdit>("memoEditSelitysFin").Text);
            Assert.Equal("Exploateringstal.", Get<MemoEdit>("memoEditSelitysSwe").Text);
            Assert.Equal("Tekstimääräys", Get<ComboBoxEdit>("cmbEditMaaraystyypit").SelectedItem);
            Assert.Equal("1201", Get<TextEdit>("txtEditTaso").Text);

            // The search matches inside the texts: kerros occurs in A_001's Asuinkerrostalojen and
            // in A_150's kerrosalan.
            form.SearchFromRegulationsTree("kerros");
            Assert.Equal(new[] { "A_001", "A_150" }, mainForm.haetutRegus.Select(r => r.Koodi));
        }

        [Fact]
        public void NewRegulationGetsAFreeCodeAndIsSavedUnlessItsLayerIsNotNumeric()
        {
            if (RunElsewhere()) return;
            Start();
            Select("A_150");
            Click("menuItemAddAddRegulation");
            // The new regulation takes the selected code with the first free suffix: 150-1 after
            // 150.
            Assert.Equal("150-1", Get<TextEdit>("txtEditKoodi").Text);
            Get<MemoEdit>("memoEditSelitysFin").Text = "Rakennusoikeus.\nToinen rivi.";   // Enter typed in Mono's text box
            Get<MemoEdit>("memoEditSelitysSwe").Text = "Byggrätt.";
            Click("menuItemEditSaveChanges");
            Assert.Equal("Tallennettu.", dialogs.Messages.Last());
            // A two-line Finnish text is stored as rows 1 and 2 in VIDKASELI, and the settings go
            // to VIDKATYPE.
            Assert.Equal(new[] { "A_150-1|FIN|1|Rakennusoikeus.", "A_150-1|FIN|2|Toinen rivi.", "A_150-1|SWE|1|Byggrätt." },
                Rows("SELECT KOODI, LANG, RIVINO, RIVI FROM VIDKASELI WHERE KOODI = 'A_150-1' ORDER BY LANG, RIVINO"));
            Assert.Equal(new[] { "1201 2 2.5 0.0 99 1|e=%s" }, Rows("SELECT KUVAUS, VIITE FROM VIDKATYPE WHERE KOODI = 'A_150-1'"));

            Select("A_150");
            Click("menuItemAddAddRegulation");
            // A layer that is not all digits makes the save refuse with a message, and nothing is
            // stored under the next free code A_150-2.
            Get<TextEdit>("txtEditTaso").Text = "12a";
            Click("menuItemEditSaveChanges");
            Assert.Contains("voi kirjoittaa vain numeroita", dialogs.Messages.Last());
            Assert.Empty(Rows("SELECT KOODI FROM VIDKATYPE WHERE KOODI = 'A_150-2'"));
        }

        [Fact]
        public void EditedRegulationIsSavedButAStandardOneIsNotEdited()
        {
            if (RunElsewhere()) return;
            AddRegulation("A_150-1");
            Start();
            Select("A_001");
            Click("menuItemEditUpdateRegulation");
            // A_001 is a standard regulation, so the update is refused with a message.
            Assert.StartsWith("Tätä määräystä ei voi muuttaa", dialogs.Messages.Last());

            Select("A_150-1");
            Click("menuItemEditUpdateRegulation");
            Get<MemoEdit>("memoEditSelitysSwe").Text = "Egen text.\nAndra raden.";
            Get<CheckEdit>("chkEditPikavalinta").Checked = true;
            Click("menuItemEditSaveChanges");
            Assert.Equal(new[] { "FIN|Oma teksti.", "SWE|Egen text.", "SWE|Andra raden." },
                Rows("SELECT LANG, RIVI FROM VIDKASELI WHERE KOODI = 'A_150-1' ORDER BY LANG, RIVINO"));
            Assert.Equal(new[] { "1" }, Rows("SELECT PIKAVALINTA FROM VIDKATYPE WHERE KOODI = 'A_150-1'"));

            // a re-save that the database refuses (a value longer than its column) keeps the text rows that were there
            using (OracleConnection conn = new OracleConnection("User Id=fvp_reg;Password=Salasana1;Data Source=REGDB"))
            {
                conn.Open();
                // Called directly, this update carries a value longer than its column, so it
                // returns false.
                Assert.False(new SavingDatabase().UpdateRegulation(new Regulation("Uusi teksti.", "arvo, joka on liian pitkä", "A_150-1", "",
                    "1201 2 2.5 0.0 99 0", "", false, false, false, "", false, "", "", "", ""), conn));
            }
            // The text rows are still those the form saved before, not the new text of the refused
            // update.
            Assert.Equal(new[] { "FIN|Oma teksti.", "SWE|Egen text.", "SWE|Andra raden." },
                Rows("SELECT LANG, RIVI FROM VIDKASELI WHERE KOODI = 'A_150-1' ORDER BY LANG, RIVINO"));
        }

        [Fact]
        public void DeleteRemovesTheRegulationButRefusesAStandardOne()
        {
            if (RunElsewhere()) return;
            AddRegulation("A_150-1");
            AddRegulation("A_150-2");
            Start();
            Select("A_001");
            Click("menuItemDeleteRemoveRegulation");
            Assert.StartsWith("Tätä määräystä ei voi muuttaa/poistaa", dialogs.Messages.Last());
            // A_001 still has its two text rows after the refused delete.
            Assert.Equal(2, Rows("SELECT KOODI FROM VIDKASELI WHERE KOODI = 'A_001'").Count);

            Select("A_150-1");
            Click("menuItemDeleteRemoveRegulation");
            // The UNION covers both tables, so an empty result means the text rows and the
            // settings row were both removed, while A_150-2 can still be found.
            Assert.Empty(Rows("SELECT KOODI FROM VIDKASELI WHERE KOODI = 'A_150-1' UNION SELECT KOODI FROM VIDKATYPE WHERE KOODI = 'A_150-1'"));
            form.SearchFromRegulationsTree("A_150-");
            Assert.Equal(new[] { "A_150-2" }, mainForm.haetutRegus.Select(r => r.Koodi));
        }

        private string Export()
        {
            // The file name is set before the click so the dialog driver gives it to the save
            // dialog. Later imports reuse the same dialogs.FileName unless a test changes it.
            dialogs.FileName = Path.Combine(dir, "vienti.xml");
            Click("menuItemToolsTransExport");
            return File.ReadAllText(dialogs.FileName);
        }

        [Fact]
        public void XmlExportWritesTheRegulationsWithVersionAndDatabaseName()
        {
            if (RunElsewhere()) return;
            Start();
            string xml = Export();
            Assert.StartsWith("<DataBaseDsExport>", xml);
            // Splitting on the opening tag and taking one off counts the elements: nine text rows
            // across the four regulations.
            Assert.Equal(9, xml.Split(new[] { "<VidkaSeli>" }, StringSplitOptions.None).Length - 1);
            Assert.Contains("<kuvaus>1201 2 2.5 0.0 99 1</kuvaus>", xml);
            Assert.Contains("<version>20.05</version>", xml);
            Assert.Contains("<name>fvp_reg@REGDB</name>", xml);
        }

        [Fact]
        public void XmlImportOfNewAndThenChangedRegulationsLogsWhatItDid()
        {
            if (RunElsewhere()) return;
            Start();
            // The export is edited to change A_120's Finnish text and to add a new regulation
            // A_160-1 before EXPORTINFO, with one text row and one settings row.
            string xml = Export().Replace("Korttelin, korttelinosan ja alueen raja.", "Korttelin ja alueen raja.")
                .Replace("<EXPORTINFO>", "<VidkaSeli><lang>FIN</lang><koodi>A_160-1</koodi><rivino>1</rivino><rivi>Uusi.</rivi></VidkaSeli>" +
                    "<VidkaType><kentta>MAARTP</kentta><koodi>A_160-1</koodi><kuvaus>1301 4 0 2.1 99 0</kuvaus></VidkaType><EXPORTINFO>");
            dialogs.FileName = Path.Combine(dir, "tuonti.xml");
            File.WriteAllText(dialogs.FileName, xml);

            // Importing only new regulations adds A_160-1 and leaves A_120's changed text
            // unapplied. The log is written as tuonti.txt next to the imported file.
            Click("menuIteToolsTransImportNew");
            Assert.Equal(new[] { "A_120|Korttelin, korttelinosan ja alueen raja.", "A_160-1|Uusi." },
                Rows("SELECT KOODI, RIVI FROM VIDKASELI WHERE KOODI IN ('A_120', 'A_160-1') AND LANG = 'FIN' ORDER BY KOODI"));
            Assert.Contains("A_160-1", File.ReadAllText(Path.Combine(dir, "tuonti.txt")));

            // Importing new and changed ones then applies A_120's change, writes the count to the
            // log and keeps the old text in a backup file in the same folder.
            Click("menuIteToolsTransImportNewAndChanged");
            Assert.Equal(new[] { "Korttelin ja alueen raja." }, Rows("SELECT RIVI FROM VIDKASELI WHERE KOODI = 'A_120' AND LANG = 'FIN'"));
            Assert.Contains("Muuttuneita määräyksiä: 1 kpl.\r\nTietokannassa päivitettiin seuraavia määräyksiä:\r\n\r\nA_120",
                File.ReadAllText(Path.Combine(dir, "tuonti.txt")));
            Assert.Contains("Korttelin, korttelinosan ja alueen raja.", File.ReadAllText(Directory.GetFiles(dir, "*-NpAp-AK-backup.xml").Single()));
        }

        [Fact]
        public void XmlImportOfChangedRegulationsDeletesTheRowsOfALanguageTheFileLacks()
        {
            if (RunElsewhere()) return;
            Start();
            // Drops the one VidkaSeli element holding A_120's Swedish text. The pattern
            // (?:(?!</VidkaSeli>).)* cannot pass a closing tag, so the match stays inside a single
            // element, and Singleline lets the dot cross line breaks.
            string xml = Regex.Replace(Export(), @"<VidkaSeli>(?:(?!</VidkaSeli>).)*Kvarters-, kvartersdels- och områdesgräns\.(?:(?!</VidkaSeli>).)*</VidkaSeli>",
                "", RegexOptions.Singleline);
            dialogs.FileName = Path.Combine(dir, "tuonti.xml");
            File.WriteAllText(dialogs.FileName, xml);
            Click("menuIteToolsTransImportNewAndChanged");
            Assert.Equal(new[] { "FIN" }, Rows("SELECT LANG FROM VIDKASELI WHERE KOODI = 'A_120'"));
            Assert.Contains("Tietokannassa päivitettiin seuraavia määräyksiä:\r\n\r\nA_120", File.ReadAllText(Path.Combine(dir, "tuonti.txt")));
        }

        [Fact]
        public void XmlImportOfAllRegulationsThatFailsLeavesTheTablesAsTheyWere()
        {
            if (RunElsewhere()) return;
            Start();
            string xml = Export();
            AddRegulation("A_150-1");
            // dialogs.FileName still points to the export, which is overwritten with a copy whose
            // Swedish A_150 text is 91 characters.
            File.WriteAllText(dialogs.FileName, xml.Replace("Exploateringstal.", new string('x', 91)));   // a row longer than the column
            Click("menuIteToolsTransImportAll");
            // The 11 rows are the nine exported ones plus the two of A_150-1 added after the
            // export, so the failed import changed nothing.
            Assert.Equal(11, Rows("SELECT KOODI FROM VIDKASELI").Count);
            Assert.Equal(new[] { "A_001", "A_002", "A_120", "A_150", "A_150-1" }, Rows("SELECT KOODI FROM VIDKATYPE ORDER BY KOODI"));
        }

        [Fact]
        public void XmlImportOfAllRegulationsReplacesTheTables()
        {
            if (RunElsewhere()) return;
            Start();
            Export();
            AddRegulation("A_150-1");
            // The unchanged export is imported over a database that also holds A_150-1. A_150-1 is
            // removed, leaving the nine exported rows, and its rows are kept in the backup file.
            Click("menuIteToolsTransImportAll");
            Assert.Equal(9, Rows("SELECT KOODI FROM VIDKASELI").Count);
            Assert.Equal(new[] { "A_001", "A_002", "A_120", "A_150" }, Rows("SELECT KOODI FROM VIDKATYPE ORDER BY KOODI"));
            Assert.Contains("A_150-1", File.ReadAllText(Directory.GetFiles(dir, "*-NpAp-AK-backup.xml").Single()));
        }

        [Fact]
        public void CsvExportListsTheRegulationsInWindows1252()
        {
            if (RunElsewhere()) return;
            Start();
            // A file name with non-ASCII letters; the file is read back in code page 1252.
            dialogs.FileName = Path.Combine(dir, "Määräysluettelo.csv");
            Click("menuItemFileExport");
            string[] lines = File.ReadAllLines(dialogs.FileName, Encoding.GetEncoding(1252));
            Assert.Equal("Määräysnumero;Karttaan tuleva teksti;Merkinnän selitys;Förklaring", lines[0]);
            // Each value is quoted and separated by semicolons, while the heading line is not
            // quoted.
            Assert.Equal("\"A_001\";\"AK\";\"Asuinkerrostalojen korttelialue.\";\"Kvartersområde för flervåningshus.\"", lines[1]);
            Assert.Equal("Kirjoitettu tiedostoon luettelo 4 määräyksestä.", dialogs.Messages.Last());
        }

        [Fact]
        public void StatusAndAboutTellTheDatabaseAndTheVersion()
        {
            if (RunElsewhere()) return;
            Start();
            Click("menuItemToolsStatus");
            Assert.Contains("Tietokanta: REGDB\nTietokannan versio: 20.05\nMääräyksiä: 4 kpl", dialogs.Messages.Last());
            Click("menuItemHelpAbout");
            Assert.Contains("Versio: 20.05", dialogs.Messages.Last());
        }
    }
}
