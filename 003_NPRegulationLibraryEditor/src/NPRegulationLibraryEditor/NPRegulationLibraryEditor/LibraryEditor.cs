/*
 * Runs the main window of a regulation library editor backed by an Oracle connection. It logs on,
 * checks the database version, loads the library's regulations into an in-memory list and draws
 * them as a tree: a library root with three group nodes. Selecting a regulation node fills the
 * detail editors, with the legend and map code lists read from the database for that regulation's
 * type. The toolbar, the menus and a context menu switch a shared static design-mode flag, which
 * decides whether the panel is editable, browsable or read-only. Saving validates the editors,
 * writes a new or changed regulation, then reloads the list and redraws the tree.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.IO;
using System.Data.OracleClient;
using System.ComponentModel;
using RegulationEditor;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors;
using System.Collections.Generic;

namespace NPRegulationLibraryEditor
{
    public class LibraryEditor : System.Windows.Forms.Form
    {
        /// <summary>
        /// Used for two things: reading the database version when a library is opened, and logging
        /// off when the connection is closed.
        /// </summary>
        RegulationEditorDatabase rdb = new RegulationEditorDatabase();
        /// <summary>
        /// Holds the logon, the current library (its name and id) and the user and database names.
        /// It also performs the regulation insert, update and delete calls.
        /// </summary>
        private Database db = new Database();
        /// <summary>
        /// Created in the constructor. It supplies the tree loading, node building, database
        /// lookups and string checks used throughout the form.
        /// </summary>
        private CommonTools comtools;
        /// <summary>
        /// Cached list of the open library's regulations. WriteGeneralRegulationsTree refills it by
        /// ref, DrawRegulationTree renders it, and a delete removes its entry directly.
        /// </summary>
        private List<Regulation> regus = new List<Regulation>();
        /// <summary>
        /// Set while a regulation is being created or edited. CheckSelected and CheckDesignmode
        /// read it to choose between the editable state and the browse states. Being static, it is
        /// shared by every instance of this form.
        /// </summary>
        private static bool designMode;
        /// <summary>
        /// Raised by ShowSelected while it moves the tree selection itself.
        /// tvRegulations_AfterSelect checks it, so that programmatic change does not load the
        /// regulation a second time.
        /// </summary>
        private static bool isSelecting;
        /// <summary>
        /// Connection returned by Database.Logon; it is null after a failed logon, because
        /// OpenDatabase stores the result before checking it.
        /// </summary>
        public OracleConnection oConnection = new OracleConnection();
        /// <summary>
        /// Built as user@database when a library is opened. It goes into the window title and is
        /// copied to tietoKanta.
        /// </summary>
        private string kannannimi = "";
        private string ikkunanimi = "";
        /// <summary>
        /// Database version as a dot-separated number string, for example 6.31. It is set in
        /// OpenLibraryEditor and mirrored into CommonTools.
        /// </summary>
        public static string tietoKantaVersio;
        public static string tietoKanta;
        /// <summary>
        /// määräyksen tuonnin päiväys/aika
        /// </summary>
        public static DateTime dataTime;
        public static int regulationsCount;
        /// <summary>
        /// valittu määräys
        /// </summary>
        private Regulation selreg;
        /// <summary>
        /// onko tehty haku?
        /// </summary>
        private bool haettu;
        /// <summary>
        /// The library root and its three group nodes are kept as fields and reused.
        /// DrawRegulationTree clears their children and adds them again on every redraw.
        /// </summary>
        TreeNode kirjasto = new TreeNode();
        TreeNode tarkoitukset = new TreeNode();
        TreeNode maaraykset = new TreeNode();
        TreeNode pikavalinnat = new TreeNode();
        /// <summary>
        /// Picture key built most recently while filling the legend or map code list: an s or k
        /// prefix, then the type, a dash and the code.
        /// </summary>
        private string image = "";
        private DevExpress.XtraEditors.SplitContainerControl splitPysty;
        private DevExpress.XtraEditors.SplitContainerControl splitVaaka;
        private DevExpress.XtraEditors.SimpleButton sBtClear;
        private DevExpress.XtraEditors.TextEdit txtEditHae;
        private System.Windows.Forms.TreeView tvRegulations;
        private DevExpress.XtraEditors.CheckEdit chkEditKatkaisu;
        private System.Windows.Forms.GroupBox groupBoxSelitys;
        private System.Windows.Forms.PictureBox picBoxSelitys;
        private DevExpress.XtraEditors.TextEdit txtEditKoodi;
        private DevExpress.XtraEditors.CheckEdit chkEditPikavalinta;
        private DevExpress.XtraEditors.MemoEdit memoEditSelitysSwe;
        private DevExpress.XtraEditors.MemoEdit memoEditSelitysFin;
        private DevExpress.XtraEditors.ComboBoxEdit cmbEditMaaraystyypit;
        private DevExpress.XtraEditors.TextEdit txtEditKorkeus;
        private DevExpress.XtraEditors.TextEdit txtEditTaso;
        private DevExpress.XtraEditors.TextEdit txtEditMuoto;
        private System.Windows.Forms.GroupBox groupBxTeksti;
        private DevExpress.XtraEditors.ComboBoxEdit cmbEditLisakoodi;
        private System.Windows.Forms.Label lblPiirto;
        private System.Windows.Forms.Label lblTaso;
        private System.Windows.Forms.Label lblKorkeus;
        private System.Windows.Forms.Label lblLisakoodi;
        private System.Windows.Forms.Label lblMuoto;
        private DevExpress.XtraEditors.ComboBoxEdit cmbEditPiirtokuvaus;
        private System.Windows.Forms.Label lblTyyppi;
        private System.Windows.Forms.Label lblSelitysR;
        private System.Windows.Forms.Label lblSelitysS;
        private System.Windows.Forms.Label lblMaaraysKoodi;
        private DevExpress.XtraEditors.SimpleButton sBtHae;
        private System.Windows.Forms.GroupBox groupBoxKartta;
        private System.Windows.Forms.PictureBox picBoxKartta;
        private System.Windows.Forms.ToolBar toolBarDatabase;
        private System.Windows.Forms.ToolBarButton toolBarButtonNewRegToggle;
        public System.Windows.Forms.ToolBarButton toolBarButtonModifyToggle;
        public System.Windows.Forms.ToolBarButton toolBarButtonDiscardChanges;
        public System.Windows.Forms.ToolBarButton toolBarButtonSaveToDataBase;
        private System.Windows.Forms.ImageList imageListMain;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem menuItemFile;
        private System.Windows.Forms.MenuItem menuItemFileConnect;
        private System.Windows.Forms.MenuItem menuItemFileCloseDb;
        private System.Windows.Forms.MenuItem menuItemFileViiva1;
        private System.Windows.Forms.MenuItem menuItemFileUpdateRegTree;
        private System.Windows.Forms.MenuItem menuItemFileViiva2;
        private System.Windows.Forms.MenuItem menuItemFileClose;
        private System.Windows.Forms.MenuItem menuItemEdit;
        private System.Windows.Forms.MenuItem menuItemEditUpdateRegulation;
        private System.Windows.Forms.MenuItem menuItemEditDiscardChanges;
        private System.Windows.Forms.MenuItem menuItemEditSaveChanges;
        private System.Windows.Forms.MenuItem menuItemShow;
        private System.Windows.Forms.MenuItem menuItemShowClearSearch;
        private System.Windows.Forms.MenuItem menuItemAdd;
        private System.Windows.Forms.MenuItem menuItem29;
        private System.Windows.Forms.MenuItem menuItemAddAddRegulation;
        private System.Windows.Forms.MenuItem menuItemDelete;
        private System.Windows.Forms.MenuItem menuItem32;
        private System.Windows.Forms.MenuItem menuItemDeleteRemoveRegulation;
        private System.Windows.Forms.MenuItem menuItemTools;
        private System.Windows.Forms.MenuItem menuItemToolsStatus;
        private System.Windows.Forms.MenuItem menuItemToolsViiva1;
        private System.Windows.Forms.MenuItem menuItemToolsTrans;
        private System.Windows.Forms.MenuItem menuItemToolsTransExport;
        private System.Windows.Forms.MenuItem menuItemToolsTransImport;
        private System.Windows.Forms.MenuItem menuItemHelp;
        private System.Windows.Forms.MenuItem menuItemHelpHelp;
        private System.Windows.Forms.MenuItem menuItemHelpAbout;
        private System.Windows.Forms.MenuItem menuItemLibrary;
        private System.Windows.Forms.MenuItem menuItem2;
        private System.Windows.Forms.MenuItem menuItemLibraryCreateNew;
        private System.Windows.Forms.MenuItem menuItemLibraryChange;
        private System.Windows.Forms.MenuItem menuItemLibraryDelete;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrippi;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemAdd;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemEdit;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemDelete;
        private System.Windows.Forms.ToolStripMenuItem toolStrippiItemAdd;
        private System.Windows.Forms.ToolStripMenuItem toolStrippiItemEdit;
        private System.Windows.Forms.ToolStripMenuItem toolStrippiItemDelete;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private ContextMenuStrip contextMenuStrip1;
        private MenuItem menuItemToolsTransImportAll;
        private MenuItem menuItemToolsTransImportNew;
        private MenuItem menuIteToolsTransImportNewAndChanged;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// InitializeCmb must follow InitializeComponent, which creates the combo it fills. The
        /// Validating handler runs the tree search when the search box loses focus, or when Enter
        /// is pressed, because the designer sets ValidateOnEnterKey.
        /// </summary>
        public LibraryEditor()
        {
            comtools = new CommonTools();
            InitializeComponent();
            InitializeCmb();
            txtEditHae.Validating += new CancelEventHandler(txtEditHae_Validating);
            tvRegulations.MouseDown += new MouseEventHandler(tvRegulations_MouseDown);
        }

        /// <summary>
        /// Returns the static user@database name set when the library was opened.
        /// </summary>
        public string TietoKanta { get { return tietoKanta; } }

        /// <summary>
        /// Exposes the cached regulation list. Assigning it replaces the reference that the next
        /// WriteGeneralRegulationsTree call refills by ref.
        /// </summary>
        public List<Regulation> Regus
        {
            get
            {
                return regus;
            }
            set
            {
                regus = value;
            }
        }

        /// <summary>
        /// Applies the full editable state when designMode is set, and the read-only state
        /// otherwise. It returns the flag so callers can branch on it.
        /// </summary>
        private bool CheckDesignmode()
        {
            if (designMode)
            {
                MakeEditable();
                return true;
            }
            else
            {
                MakeReadOnly();
                return false;
            }
        }

        /// <summary>
        /// alustetaan comboboxit
        /// </summary>
        private void InitializeCmb()
        {
            // Rebuilds the four regulation-type choices in enum order, so index 0 is always
            // Selitysosuus. ChangeCmbEditMaaraystyypit later removes the choices not allowed for
            // the current regulation.
            cmbEditMaaraystyypit.Properties.Items.Clear();
            cmbEditMaaraystyypit.Properties.Items.Insert(0, Regulation.Maaraystyyppi.Selitysosuus.ToString());
            cmbEditMaaraystyypit.Properties.Items.Insert(1, Regulation.Maaraystyyppi.Selitysosuus_ja_numero.ToString());
            cmbEditMaaraystyypit.Properties.Items.Insert(2, Regulation.Maaraystyyppi.Selitysosuus_ja_teksti.ToString());
            cmbEditMaaraystyypit.Properties.Items.Insert(3, Regulation.Maaraystyyppi.Selitysosuus_ja_symboli.ToString());
        }

        #region Databasemethods

        /// <summary>
        /// Logs on as soon as the form loads. If the logon fails, OpenDatabase closes the form.
        /// </summary>
        private void LibraryEditor_Load(object sender, EventArgs e)
        {
            XPThemeHelper.FormLoad(this);
            this.oConnection = OpenDatabase();
        }

        /// <summary>
        /// Leaves the form without a usable tree after a database is refused: the search text is
        /// cleared, and the tree refresh and clear-search menu items are disabled.
        /// </summary>
        private void OpenOldDatabase()
        {
            this.txtEditHae.Text = "";
            menuItemFileUpdateRegTree.Enabled = false;
            menuItemShowClearSearch.Enabled = false;
        }

        public OracleConnection OpenDatabase()
        {
            // Logon returns null when no connection could be made. In that case a message is
            // shown, the form is closed, null is returned and the library is never opened.
            this.oConnection = db.Logon();
            if (oConnection != null)
            {
                this.OpenLibraryEditor();
            }
            else
            {
                MessageBox.Show("Yhteyttä tietokantaan ei voitu muodostaa. Ohjelma suljetaan.", "Virhe");
                this.Close();
                return null;
            }
            return this.oConnection;
        }

        private void OpenLibraryEditor()
        {
            // The version must contain a dot to be split into a major and a minor part. Without a
            // dot, the database is refused after this block.
            string dbVersio = this.rdb.DBVersion.ToString();
            if (dbVersio.IndexOf(".") >= 0)
            {
                string[] dbVs = dbVersio.Split('.');
                // The minor part is read as hundredths, assuming ParseDouble reads both parts as
                // plain numbers. For example, 6.31 gives 6 + 31/100 = 6.31, while 6.5 gives 6 +
                // 5/100 = 6.05.
                double dVSpr = comtools.ParseDouble(dbVs[0]);
                double dVSpi = comtools.ParseDouble(dbVs[1]) / 100;
                double dVSprpi = dVSpr + dVSpi;
                // Replacing the comma keeps the stored version dot-separated, even when the
                // current culture formats 6.31 as 6,31.
                tietoKantaVersio = dVSprpi.ToString().Replace(",", ".");
                CommonTools.TietoKantaVersio = dVSprpi.ToString().Replace(",", ".");
                // Versions below 6.31 are refused. The tree is not loaded and the connect and
                // close menu items are left as they were.
                if (dVSprpi < 6.31)
                {
                    MessageBox.Show("Tietokannan versio pitää olla vähintään 6.31. Valitsemasi tietokannan versio on " + dbVersio + ", eikä ohjelma voi avata sitä.", "Tietokannan versio");
                    this.OpenOldDatabase();
                    return;
                }
                // Sets the panel state for whatever node is selected. When a library is first
                // opened nothing is selected yet, so the panel becomes read-only.
                this.CheckSelected();
                // The tree is drawn only when the regulation list could be loaded for the current
                // library id.
                if (comtools.WriteGeneralRegulationsTree(this.oConnection, db.Library.Id, ref regus))
                {
                    DrawRegulationTree(false, regus);
                }
                menuItemShowClearSearch.Enabled = true;
                menuItemFileUpdateRegTree.Enabled = true;
                kannannimi = db.UserName.ToString() + "@" + db.DatabaseName.ToString();
                ikkunanimi = ("Beldalio kaavamääräystietokanta <" + kannannimi + ">");
                tietoKanta = kannannimi;
                this.Text = ikkunanimi;
                // Connecting again stays disabled until the connection is closed through
                // menuItemFileCloseDb_Click.
                menuItemFileConnect.Enabled = false;
                menuItemFileCloseDb.Enabled = true;
                return;
            }
            // Reached only when the version has no dot. The database is refused, but the names and
            // the connect and close menu states are still set, while the window title is left
            // unchanged.
            MessageBox.Show("Tietokannan versiotietoa ei ole saatavilla, eikä tietokantaa voida avata.", "Tietokannan versio");
            this.OpenOldDatabase();
            kannannimi = db.UserName.ToString() + "@" + db.DatabaseName.ToString();
            ikkunanimi = ("Beldalio kaavamääräystietokanta <" + kannannimi + ">");
            tietoKanta = kannannimi;
            menuItemFileConnect.Enabled = false;
            menuItemFileCloseDb.Enabled = true;
        }

        /// <summary>
        /// Returns true only when the selected node carries a Regulation; the root and group nodes
        /// carry strings. For a regulation, CheckDesignmode first applies the editable or read-only
        /// state. The branch below then sets the final state: editable in design mode, the browse
        /// state otherwise. Every other case ends read-only.
        /// </summary>
        private bool CheckSelected()
        {
            if (tvRegulations.SelectedNode != null)
            {
                if (tvRegulations.SelectedNode.Tag != null)
                {
                    if (tvRegulations.SelectedNode.Tag.GetType() != typeof(string))
                    {
                        CheckDesignmode();
                        if (designMode)
                        {
                            MakeEditable();
                        }
                        else
                        {
                            MakeEnabledReadOnly();
                        }
                        return true;
                    }
                    MakeReadOnly();
                    return false;
                }
                MakeReadOnly();
                return false;
            }
            MakeReadOnly();
            return false;
        }

        /// <summary>
        /// piirretään määräysten puu
        /// </summary>
        /// <param name="haettu"></param>
        /// <param name="knots"></param>
        public void DrawRegulationTree(bool haettu, List<Regulation> knots)
        {
            // ClearSelection runs first, so the detail panel and pictures are empty before the old
            // nodes are dropped. The tree is then rebuilt from the given list: the library root
            // with the groups Käyttötarkoitukset, Määräykset and Pikavalinnat, in that order.
            this.ClearSelection();
            this.tvRegulations.Nodes.Clear();
            this.tvRegulations.Controls.Clear();
            this.kirjasto.Nodes.Clear();
            this.maaraykset.Nodes.Clear();
            this.tarkoitukset.Nodes.Clear();
            this.pikavalinnat.Nodes.Clear();
            // The root's Tag is a string, like each group's. That is how the selection code tells
            // these nodes apart from regulation nodes.
            this.kirjasto.Text = db.Library.Name;
            this.kirjasto.Tag = db.Library.Name;
            tvRegulations.Nodes.Add(kirjasto);
            tarkoitukset.Text = "Käyttötarkoitukset";
            tarkoitukset.Tag = "Käyttötarkoitukset";
            kirjasto.Nodes.Add(tarkoitukset);
            maaraykset.Text = "Määräykset";
            maaraykset.Tag = "Määräykset";
            kirjasto.Nodes.Add(maaraykset);
            pikavalinnat.Text = "Pikavalinnat";
            pikavalinnat.Tag = "Pikavalinnat";
            kirjasto.Nodes.Add(pikavalinnat);
            foreach (Regulation regulation1 in knots)
            {
                TreeNode n = new TreeNode();
                TreeNode n2 = new TreeNode();
                // A regtype of 0 places the regulation under Käyttötarkoitukset; every other type
                // goes under Määräykset. Substring(2) drops the code's first two characters for
                // the node, so a code shorter than two characters throws here.
                if (regulation1.regtype == 0)
                {
                    // Use-purpose nodes get "?" and the Viite value appended to the shortened code
                    // in the second argument. Regulation nodes below do not.
                    n = comtools.CreateNode(regulation1.finselite, regulation1.koodi.Substring(2) + "?" + regulation1.Viite, regulation1.koodi, regulation1.sweselite, regulation1);
                    tarkoitukset.Nodes.Add(n);
                    n.Parent.Tag = "Käyttötarkoitukset";
                    // käyttötarkoitusten pikavalinnat
                    if (regulation1.Pika == true)
                    {
                        // A quick-selection regulation is added a second time, as a separate node
                        // under Pikavalinnat, so it appears in two places in the tree.
                        n2 = comtools.CreateNode(regulation1.finselite, regulation1.koodi.Substring(2) + "?" + regulation1.Viite, regulation1.koodi, regulation1.sweselite, regulation1);
                        pikavalinnat.Nodes.Add(n2);
                        n2.Parent.Tag = "Pikavalinnat";
                    }
                }
                else
                {
                    n = comtools.CreateNode(regulation1.finselite, regulation1.koodi.Substring(2), regulation1.koodi, regulation1.sweselite, regulation1);
                    maaraykset.Nodes.Add(n);
                    n.Parent.Tag = "Määräykset";
                    // määräysten pikavalinnat
                    if (regulation1.Pika == true)
                    {
                        n2 = comtools.CreateNode(regulation1.finselite, regulation1.koodi.Substring(2), regulation1.koodi, regulation1.sweselite, regulation1);
                        pikavalinnat.Nodes.Add(n2);
                        n2.Parent.Tag = "Pikavalinnat";
                    }
                }
            }
            // jos haku tehty, valitaan tiedostorakenteesta ko. määräys
            if (haettu)
            {
                // After a search, the whole tree is expanded and the first regulation of the first
                // group is selected and shown. When the search found no use-purpose regulation,
                // that group is empty and nothing is selected. Without a search, the tree starts
                // collapsed.
                this.tvRegulations.ExpandAll();
                if (this.tvRegulations.Nodes.Count != 0)
                {
                    // jos uusi määräys ja puuhun ei ole lisätty vielä uutta määräystä, nyt ei lähdetä tekemään mitään
                    if (tvRegulations.Nodes[0].FirstNode.FirstNode != null)
                    {
                        this.tvRegulations.SelectedNode = tvRegulations.Nodes[0].FirstNode.FirstNode;
                        this.tvRegulations.Select();
                        ShowSelected((Regulation)tvRegulations.SelectedNode.Tag);
                    }
                }
            }
            else
            {
                this.tvRegulations.CollapseAll();
            }
        }

        /// <summary>
        /// Requires a selected type in cmbEditMaaraystyypit, because its text is read. Fields are
        /// enabled first and then narrowed by type. Selitysosuus has no level, map code or legend.
        /// Selitysosuus_ja_numero has a fixed map code and a 20-character text limit.
        /// </summary>
        private void MakeEditable()
        {
            this.EnableTrue();
            // Määräystyypin valintalaatikon ensimmäinen valinta on vakio, ja se on selitysosuus.
            // Koska silloin ei ole kyseessä kartan piirtokuva vaan pelkkä selitystexti, sitä ei voida editoida.
            if (cmbEditMaaraystyypit.SelectedItem.ToString() == Regulation.Maaraystyyppi.Selitysosuus.ToString())
            {
                this.lblTaso.Enabled = false;
                this.lblLisakoodi.Enabled = false;
                this.lblPiirto.Enabled = false;
                this.txtEditTaso.Enabled = false;
                this.cmbEditLisakoodi.Enabled = false;
                this.cmbEditPiirtokuvaus.Enabled = false;
            }
            // Määräystyypin valintalaatikon toisessa valinnassa on taustalla määräysnumero (ypkoodit.mapkoodi),
            // joten se ei ole editoitavissa eli sitä ei voi vaihtaa.
            if (cmbEditMaaraystyypit.SelectedItem.ToString() == Regulation.Maaraystyyppi.Selitysosuus_ja_numero.ToString())
            {
                this.lblLisakoodi.Enabled = false;
                this.txtEditMuoto.Properties.MaxLength = 20;
                this.cmbEditLisakoodi.Enabled = false;
            }
            // The type list is rebuilt and then trimmed, so the user can only pick the types
            // allowed for the current one. The tree is disabled, so the selection cannot change
            // while editing.
            this.InitializeCmb();
            this.ChangeCmbEditMaaraystyypit();
            this.PikaValintaTrue();
            this.KatkaisuEstoTrue();
            this.ColorsAndEditableForEditing();
            this.SearchFalse();
            this.StoppingEditToolBarButtonsTrue();
            this.MenuDesignmodeEditable();
            tvRegulations.Enabled = false;
        }

        /// <summary>
        /// State for when no regulation is selected or editing has ended. Every detail editor is
        /// disabled and read-only, search is available, save and discard are off, and the tree can
        /// be used.
        /// </summary>
        private void MakeReadOnly()
        {
            this.EnableFalse();
            this.CmbEnabledFalse();
            this.chkEditPikavalinta.Enabled = false;
            this.chkEditKatkaisu.Enabled = false;
            this.ReadOnlyTrue();
            this.SearchTrue();
            this.StoppingEditToolBarButtonsFalse();
            this.MenuDesignmodeReadonly();
            tvRegulations.Enabled = true;
        }

        /// <summary>
        /// Browse state for a selected regulation. The editors are enabled and then made read-only,
        /// with the same type-dependent disabling as in edit mode. Save and discard are off, while
        /// MenuDesignmodeReadonlySelected turns on the edit, add and delete menu items.
        /// </summary>
        private void MakeEnabledReadOnly()
        {
            this.EnableTrue();
            if (this.cmbEditMaaraystyypit.SelectedItem.ToString() == Regulation.Maaraystyyppi.Selitysosuus.ToString())
            {
                this.lblTaso.Enabled = false;
                this.lblLisakoodi.Enabled = false;
                this.lblPiirto.Enabled = false;
                this.txtEditTaso.Enabled = false;
                this.cmbEditLisakoodi.Enabled = false;
            }
            if (this.cmbEditMaaraystyypit.SelectedItem.ToString() == Regulation.Maaraystyyppi.Selitysosuus_ja_numero.ToString())
            {
                this.lblLisakoodi.Enabled = false;
                this.cmbEditLisakoodi.Enabled = false;
            }
            this.CmbEnabledTrue();
            // The legend combo stays enabled for every type except Selitysosuus.
            if (this.cmbEditMaaraystyypit.SelectedItem.ToString() == Regulation.Maaraystyyppi.Selitysosuus.ToString())
            {
                this.cmbEditPiirtokuvaus.Enabled = false;
            }
            else if (this.cmbEditMaaraystyypit.SelectedItem.ToString() != Regulation.Maaraystyyppi.Selitysosuus_ja_numero.ToString())
            {
                this.cmbEditPiirtokuvaus.Enabled = true;
            }
            else // jos numeron valitseminen mahdollista
            {
                this.cmbEditPiirtokuvaus.Enabled = true;
            }
            this.ReadOnlyTrue();
            if (this.cmbEditMaaraystyypit.SelectedItem.ToString() == Regulation.Maaraystyyppi.Selitysosuus.ToString())
            {
                this.txtEditTaso.Properties.ReadOnly = false;
                this.txtEditMuoto.Properties.ReadOnly = false;
            }
            // For Selitysosuus_ja_numero the level, height and legend stay read-only.
            if (this.cmbEditMaaraystyypit.SelectedItem.ToString() == Regulation.Maaraystyyppi.Selitysosuus_ja_numero.ToString())
            {
                this.txtEditMuoto.Properties.ReadOnly = false;
                this.txtEditTaso.Properties.ReadOnly = true;
                this.txtEditKorkeus.Properties.ReadOnly = true;
                this.cmbEditPiirtokuvaus.Properties.ReadOnly = true;
            }
            this.SearchTrue();
            this.StoppingEditToolBarButtonsFalse();
            this.chkEditPikavalinta.Enabled = false;
            this.chkEditKatkaisu.Enabled = false;
            MenuDesignmodeReadonlySelected();
            this.tvRegulations.Enabled = true;
        }

        /// <summary>
        /// valitun määräyksen tiedot
        /// </summary>
        /// <param name="selreg"></param>
        public void ShowSelected(Regulation selreg)
        {
            // Fills the detail panel from a Regulation and finishes in the browse state. After a
            // save it is called with a regulation that is not the tree's current node, so it first
            // finds the matching node and selects it under the isSelecting guard.
            bool pika = selreg.Pika;
            // haetaan määräys
            TreeNode foundNode = comtools.FindSelectedNode(selreg, this.tvRegulations, false);
            if (foundNode != null)
            {
                // Setting SelectedNode raises AfterSelect. The isSelecting flag makes that handler
                // skip, so the regulation is not loaded again. Quick-selection regulations skip
                // both reselection and expanding.
                if ((!isSelecting) && (!pika))
                {
                    isSelecting = true;
                    this.tvRegulations.SelectedNode = foundNode;
                    isSelecting = false;
                }
                if (!pika)
                {
                    // valitun määräyksen "kansiokoodilistan" avataan
                    foundNode.Parent.Expand();
                    this.tvRegulations.Select();
                }
                // Outside Käyttötarkoitukset, the node label is rebuilt as everything up to and
                // including the first ')' plus the Finnish text, so an edited text shows without a
                // redraw. If the label has no ')', IndexOf gives -1, the kept part is empty, and
                // the label becomes a space followed by the text.
                if (foundNode.Parent.Text != "Käyttötarkoitukset")
                {
                    foundNode.Text = foundNode.Text.Substring(0, foundNode.Text.IndexOf(')') + 1) + " " + selreg.finselite;
                }
            }

            //Lisäyksen/muokkauksen/poiston painikkeiden korostaminen
            this.toolBarButtonModifyToggle.Enabled = true;
            this.toolBarButtonNewRegToggle.Enabled = true;
            this.toolBarButtonModifyToggle.Pushed = false;
            this.toolBarButtonNewRegToggle.Pushed = false;

            this.memoEditSelitysFin.EditValue = comtools.parsiSeliteYK(selreg.finselite);
            this.memoEditSelitysSwe.EditValue = comtools.parsiSeliteYK(selreg.sweselite);
            // The code shown drops its first two characters, as the tree labels do.
            // cmbEditMaaraystyypit_SelectedIndexChanged compares against this shortened form.
            this.txtEditKoodi.Text = selreg.koodi.Substring(2);
            this.txtEditTaso.Text = selreg.taso;
            if (selreg.Pika)
            {
                this.chkEditPikavalinta.Checked = true;
            }
            else
            {
                this.chkEditPikavalinta.Checked = false;
            }
            if (selreg.Katkaisu)
            {
                this.chkEditKatkaisu.Checked = true;
            }
            else
            {
                this.chkEditKatkaisu.Checked = false;
            }
            this.cmbEditMaaraystyypit.SelectedItem = selreg.Tyyppi;
            this.txtEditMuoto.Text = selreg.Viite;
            // The map text comes from Viite. It falls back to Arvo when Viite is empty and Arvo
            // contains no '$'.
            if ((txtEditMuoto.Text == "") && (selreg.Arvo.IndexOf('$') < 0))
            {
                this.txtEditMuoto.Text = selreg.Arvo;
            }
            // The type shown is derived from regtype, replacing the Tyyppi string assigned just
            // above. Its numeric code drives the lookups of the map code and legend descriptions.
            string maarays = selreg.GetMaaraystyyppi(selreg.regtype.ToString());
            cmbEditMaaraystyypit.SelectedItem = maarays;
            decimal tyyppikoodi = decimal.Parse(selreg.GetMaaraystyyppiKoodi(maarays));
            string korkeus = selreg.korkeus.ToString();
            // A height of 0 leaves the field untouched, so no height is shown. The calling paths
            // clear the field before this runs.
            if (korkeus != "0")
            {
                this.txtEditKorkeus.Text = korkeus;
            }
            string mapkoodi = selreg.mapkoodi.ToString();
            // An empty map code is looked up as 0. Any other value must be a numeric string for
            // decimal.Parse.
            decimal mpKoodi = -1;
            if (mapkoodi != "")
            {
                mpKoodi = decimal.Parse(mapkoodi);
            }
            else
            {
                mpKoodi = 0;
            }
            string legend = selreg.legend.ToString();
            decimal legKoodi = -1;
            // An empty legend, or "00", counts as legend 0.
            if ((legend != "") && (legend != "00"))
            {
                legKoodi = decimal.Parse(legend);
            }
            else
            {
                legKoodi = 0;
            }
            // For every type except Selitysosuus_ja_numero, the map code combo is enabled and set
            // to the description MapDesc returns for the map code and type. For that type the map
            // code is fixed, so its label and combo are disabled.
            if (cmbEditMaaraystyypit.SelectedItem.ToString() != Regulation.Maaraystyyppi.Selitysosuus_ja_numero.ToString())
            {
                if (maarays == Regulation.Maaraystyyppi.Selitysosuus_ja_symboli.ToString()) // 4 
                {
                    this.cmbEditLisakoodi.Enabled = true;
                    this.cmbEditLisakoodi.SelectedItem = comtools.MapDesc(oConnection, mpKoodi, tyyppikoodi);
                }
                else
                {
                    this.cmbEditLisakoodi.Enabled = true;
                    this.cmbEditLisakoodi.SelectedItem = comtools.MapDesc(oConnection, mpKoodi, tyyppikoodi);
                }
            }
            else
            {
                this.lblLisakoodi.Enabled = false;
                this.cmbEditLisakoodi.Enabled = false;
            }
            // The symbol type always looks up its legend description, even for legend 0. Other
            // types look it up only when the legend text is not "0"; otherwise they clear the
            // legend combo and set piirtoKuv to "0".
            if (maarays == Regulation.Maaraystyyppi.Selitysosuus_ja_symboli.ToString()) // 4
            {
                // N/A kun 0 
                this.cmbEditPiirtokuvaus.SelectedItem = comtools.LegendDesc(oConnection, legKoodi, tyyppikoodi);
            }
            else if (legend != "0")
            {
                this.cmbEditPiirtokuvaus.SelectedItem = comtools.LegendDesc(oConnection, legKoodi, tyyppikoodi);
            }
            else
            {
                this.cmbEditPiirtokuvaus.SelectedIndex = -1;
                selreg.piirtoKuv = "0"; // valintoina tulisi olla tyhjä ensimmäisenä valintana
            }
            this.txtEditMuoto.Text = this.txtEditMuoto.Text;
            // Ends in the browse state, overriding any enabled flags set above.
            MakeEnabledReadOnly();
        }

        #endregion Databasemethods

        #region FormModifications

        /// <summary>
        /// Enables every detail label and editor except the type and legend combos, which
        /// CmbEnabledTrue handles.
        /// </summary>
        private void EnableTrue()
        {
            this.lblMaaraysKoodi.Enabled = true;
            this.lblSelitysS.Enabled = true;
            this.lblSelitysR.Enabled = true;
            this.lblTyyppi.Enabled = true;
            this.lblMuoto.Enabled = true;
            this.lblPiirto.Enabled = true;
            this.lblTaso.Enabled = true;
            this.lblKorkeus.Enabled = true;
            this.lblLisakoodi.Enabled = true;
            this.txtEditKoodi.Enabled = true;
            this.memoEditSelitysFin.Enabled = true;
            this.memoEditSelitysSwe.Enabled = true;
            this.txtEditMuoto.Enabled = true;
            this.txtEditTaso.Enabled = true;
            this.txtEditKorkeus.Enabled = true;
            this.cmbEditLisakoodi.Enabled = true;
        }

        /// <summary>
        /// Reads selreg, so a regulation must have been selected. The check box starts from its
        /// stored quick-selection value.
        /// </summary>
        private void PikaValintaTrue()
        {
            this.chkEditPikavalinta.Enabled = true;
            this.chkEditPikavalinta.Checked = selreg.Pika;
        }

        private void KatkaisuEstoTrue()
        {
            this.chkEditKatkaisu.Enabled = true;
            this.chkEditKatkaisu.Checked = selreg.Katkaisu;
        }

        /// <summary>
        /// Keeps a regulation on its own side of the type split. A Selitysosuus regulation can only
        /// stay Selitysosuus, and any other type can switch among the other three but not to
        /// Selitysosuus. Because InitializeCmb restored all four choices just before, removing
        /// items here leaves exactly the allowed ones.
        /// </summary>
        private void ChangeCmbEditMaaraystyypit()
        {
            if (cmbEditMaaraystyypit.SelectedItem.ToString() != Regulation.Maaraystyyppi.Selitysosuus.ToString())
            {
                this.CmbEnabledTrue();
                // poistetaan "Selitysosuus"
                if (cmbEditMaaraystyypit.Properties.Items.Contains(Regulation.Maaraystyyppi.Selitysosuus.ToString()))
                {
                    cmbEditMaaraystyypit.Properties.Items.Remove(Regulation.Maaraystyyppi.Selitysosuus.ToString());
                }
            }
            else // vaihdetaan "Selitysosuus" -> muutkin määräystyypit
            {
                // Only Selitysosuus stays in the list, and the level, map code and legend do not
                // apply to it.
                this.cmbEditMaaraystyypit.Enabled = true;
                this.cmbEditPiirtokuvaus.Enabled = false;
                if (cmbEditMaaraystyypit.Properties.Items.Contains(Regulation.Maaraystyyppi.Selitysosuus_ja_numero.ToString()))
                {
                    cmbEditMaaraystyypit.Properties.Items.Remove(Regulation.Maaraystyyppi.Selitysosuus_ja_numero.ToString());
                }
                if (cmbEditMaaraystyypit.Properties.Items.Contains(Regulation.Maaraystyyppi.Selitysosuus_ja_teksti.ToString()))
                {
                    cmbEditMaaraystyypit.Properties.Items.Remove(Regulation.Maaraystyyppi.Selitysosuus_ja_teksti.ToString());
                }
                if (cmbEditMaaraystyypit.Properties.Items.Contains(Regulation.Maaraystyyppi.Selitysosuus_ja_symboli.ToString()))
                {
                    cmbEditMaaraystyypit.Properties.Items.Remove(Regulation.Maaraystyyppi.Selitysosuus_ja_symboli.ToString());
                }
                this.lblTaso.Enabled = false;
                this.lblLisakoodi.Enabled = false;
                this.lblPiirto.Enabled = false;
                this.txtEditTaso.Enabled = false;
                this.cmbEditLisakoodi.Enabled = false;
            }

        }

        /// <summary>
        /// Sets the read-only flags for editing, by type. For Selitysosuus an empty height defaults
        /// to 5.0, and the map text is limited to the same 10 characters that parsiKuvausMaarays
        /// checks. The map code is editable only for the text and symbol types, and the code itself
        /// is never editable here.
        /// </summary>
        private void ColorsAndEditableForEditing()
        {
            if ((cmbEditMaaraystyypit.SelectedItem.ToString() != Regulation.Maaraystyyppi.Selitysosuus_ja_numero.ToString()) && (cmbEditMaaraystyypit.SelectedItem.ToString() != "") && (cmbEditMaaraystyypit.SelectedItem != null))
            {
                if (cmbEditMaaraystyypit.SelectedItem.ToString() == Regulation.Maaraystyyppi.Selitysosuus.ToString())
                {
                    if (this.txtEditKorkeus.Text == "")
                    {
                        this.txtEditKorkeus.Text = "5.0";
                    }
                    this.txtEditMuoto.Properties.MaxLength = 10;
                }
            }
            this.memoEditSelitysFin.Properties.ReadOnly = false;
            this.memoEditSelitysSwe.Properties.ReadOnly = false;
            this.cmbEditMaaraystyypit.Properties.ReadOnly = false;
            if (cmbEditMaaraystyypit.SelectedItem.ToString() != Regulation.Maaraystyyppi.Selitysosuus.ToString())
            {
                if (cmbEditMaaraystyypit.SelectedItem.ToString() != Regulation.Maaraystyyppi.Selitysosuus_ja_numero.ToString() && (cmbEditMaaraystyypit.SelectedItem.ToString() != "") && (cmbEditMaaraystyypit.SelectedItem != null))
                {
                    this.cmbEditLisakoodi.Properties.ReadOnly = false;
                    this.txtEditMuoto.Properties.ReadOnly = false;
                }
                else
                {
                    this.cmbEditLisakoodi.Properties.ReadOnly = true;
                    this.txtEditMuoto.Properties.ReadOnly = false;
                }
                this.txtEditTaso.Properties.ReadOnly = false;
                this.cmbEditPiirtokuvaus.Properties.ReadOnly = false;
            }
            else
            {
                this.cmbEditLisakoodi.Properties.ReadOnly = true;
                this.txtEditTaso.Properties.ReadOnly = true;
                this.cmbEditPiirtokuvaus.Properties.ReadOnly = true;
                this.txtEditMuoto.Properties.ReadOnly = false;
            }
            this.txtEditKorkeus.Properties.ReadOnly = false;
            this.txtEditKoodi.Properties.ReadOnly = true;
            this.chkEditPikavalinta.Properties.ReadOnly = false;
            this.chkEditKatkaisu.Properties.ReadOnly = false;
        }

        /// <summary>
        /// Clears and disables the search box and its buttons during editing; SearchTrue enables
        /// them again.
        /// </summary>
        private void SearchFalse()
        {
            this.txtEditHae.Text = "";
            this.txtEditHae.Enabled = false;
            this.sBtHae.Enabled = false;
            this.sBtClear.Enabled = false;
        }

        /// <summary>
        /// Edit state of the toolbar: save and discard become available, and the New and Modify
        /// toggles are locked.
        /// </summary>
        private void StoppingEditToolBarButtonsTrue()
        {
            this.toolBarButtonDiscardChanges.Enabled = true;
            this.toolBarButtonSaveToDataBase.Enabled = true;
            this.toolBarButtonNewRegToggle.Enabled = false;
            this.toolBarButtonModifyToggle.Enabled = false;
        }

        /// <summary>
        /// Menu side of the edit state: only discard and save stay on. Connect, close, refresh,
        /// clear search and the whole Tools menu are off. ToolBarButtonSaveToDataBase reads the
        /// disabled add item as the sign that editing is active.
        /// </summary>
        private void MenuDesignmodeEditable()
        {
            menuItemEditDiscardChanges.Enabled = true;
            menuItemEditSaveChanges.Enabled = true;
            menuItemEditUpdateRegulation.Enabled = false;
            menuItemAddAddRegulation.Enabled = false;
            menuItemDeleteRemoveRegulation.Enabled = false;

            menuItemFileConnect.Enabled = false;
            menuItemFileCloseDb.Enabled = false;
            menuItemFileUpdateRegTree.Enabled = false;
            menuItemShowClearSearch.Enabled = false;
            menuItemTools.Enabled = false;
        }

        /// <summary>
        /// Disables every detail label and editor except the type and legend combos, which
        /// CmbEnabledFalse handles.
        /// </summary>
        private void EnableFalse()
        {
            this.lblMaaraysKoodi.Enabled = false;
            this.lblSelitysS.Enabled = false;
            this.lblSelitysR.Enabled = false;
            this.lblTyyppi.Enabled = false;
            this.lblTaso.Enabled = false;
            this.lblKorkeus.Enabled = false;
            this.lblPiirto.Enabled = false;
            this.lblLisakoodi.Enabled = false;
            this.lblMuoto.Enabled = false;
            this.memoEditSelitysFin.Enabled = false;
            this.memoEditSelitysSwe.Enabled = false;
            this.txtEditMuoto.Enabled = false;
            this.txtEditKorkeus.Enabled = false;
            this.txtEditTaso.Enabled = false;
            this.txtEditKoodi.Enabled = false;
            this.cmbEditLisakoodi.Enabled = false;
        }

        private void CmbEnabledFalse()
        {
            this.cmbEditMaaraystyypit.Enabled = false;
            this.cmbEditPiirtokuvaus.Enabled = false;
        }

        /// <summary>
        /// Makes every detail editor read-only; callers reopen single fields afterwards.
        /// </summary>
        private void ReadOnlyTrue()
        {
            this.memoEditSelitysFin.Properties.ReadOnly = true;
            this.memoEditSelitysSwe.Properties.ReadOnly = true;
            this.cmbEditMaaraystyypit.Properties.ReadOnly = true;
            this.cmbEditPiirtokuvaus.Properties.ReadOnly = true;
            this.txtEditKorkeus.Properties.ReadOnly = true;
            this.cmbEditLisakoodi.Properties.ReadOnly = true;
            this.txtEditMuoto.Properties.ReadOnly = true;
            this.txtEditTaso.Properties.ReadOnly = true;
            this.txtEditKoodi.Properties.ReadOnly = true;
        }

        /// <summary>
        /// Enables the search box and the clear button. The hidden search button is not enabled
        /// here.
        /// </summary>
        private void SearchTrue()
        {
            this.txtEditHae.Enabled = true;
            txtEditHae.Properties.ReadOnly = false;
            this.sBtClear.Enabled = true;
        }

        private void StoppingEditToolBarButtonsFalse()
        {
            this.toolBarButtonDiscardChanges.Enabled = false;
            this.toolBarButtonSaveToDataBase.Enabled = false;
        }

        /// <summary>
        /// Menus with nothing selected: edit, save, discard, add and delete are off, while close,
        /// refresh, clear search and Tools are on.
        /// </summary>
        private void MenuDesignmodeReadonly()
        {
            menuItemEditDiscardChanges.Enabled = false;
            menuItemEditSaveChanges.Enabled = false;
            menuItemEditUpdateRegulation.Enabled = false;
            menuItemAddAddRegulation.Enabled = false;
            menuItemDeleteRemoveRegulation.Enabled = false;
            menuItemFileCloseDb.Enabled = true;
            menuItemFileUpdateRegTree.Enabled = true;
            menuItemShowClearSearch.Enabled = true;
            menuItemTools.Enabled = true;
        }

        private void CmbEnabledTrue()
        {
            this.cmbEditMaaraystyypit.Enabled = true;
            this.cmbEditPiirtokuvaus.Enabled = true;
        }

        /// <summary>
        /// Menus with a regulation selected: like MenuDesignmodeReadonly, but edit, add and delete
        /// become available.
        /// </summary>
        private void MenuDesignmodeReadonlySelected()
        {
            menuItemEditDiscardChanges.Enabled = false;
            menuItemEditSaveChanges.Enabled = false;
            menuItemEditUpdateRegulation.Enabled = true;
            menuItemAddAddRegulation.Enabled = true;
            menuItemDeleteRemoveRegulation.Enabled = true;
            menuItemFileCloseDb.Enabled = true;
            menuItemFileUpdateRegTree.Enabled = true;
            menuItemShowClearSearch.Enabled = true;
            menuItemTools.Enabled = true;
        }

        /// <summary>
        /// Empties the detail panel, drops the tree selection, and resets the toolbar and menus to
        /// the nothing-selected state. The blank picture is loaded only when images/blank.gif
        /// exists under the startup folder; otherwise the previous pictures stay.
        /// </summary>
        public void ClearSelection()
        {
            this.MenuDesignmodeReadonly();
            //Kun poistetaan valinta, poistetaan painikkeet korostamasta valintaa
            this.toolBarButtonModifyToggle.Enabled = false;
            this.toolBarButtonNewRegToggle.Enabled = false;
            this.memoEditSelitysFin.EditValue = "";
            this.memoEditSelitysSwe.EditValue = "";
            this.chkEditPikavalinta.Enabled = false;
            this.chkEditKatkaisu.Enabled = false;
            this.txtEditKoodi.Text = "";
            this.txtEditKorkeus.Text = "";
            this.txtEditMuoto.Text = "";
            this.txtEditTaso.Text = "";
            this.tvRegulations.SelectedNode = null;
            this.cmbEditMaaraystyypit.SelectedItem = "";
            this.cmbEditLisakoodi.SelectedItem = "";
            this.cmbEditPiirtokuvaus.SelectedItem = "";
            if (File.Exists(Path.Combine(Application.StartupPath, "images/blank.gif")))
            {
                this.picBoxKartta.Image = System.Drawing.Image.FromFile(Path.Combine(Application.StartupPath, "images/blank.gif"));
            }
            if (File.Exists(Path.Combine(Application.StartupPath, "images/blank.gif")))
            {
                this.picBoxSelitys.Image = System.Drawing.Image.FromFile(Path.Combine(Application.StartupPath, "images/blank.gif"));
            }
        }
        #endregion FormModifications

        #region SelectingRegulation

        /// <summary>
        /// valittu määräys treeviewstä
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tvRegulations_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Skipped while ShowSelected moves the selection itself. Otherwise the type list is
            // reset and the map text, height and level are cleared before the new node is shown.
            if (!isSelecting)
            {
                this.InitializeCmb();
                // jos ollaan määräyksissä, voidaan hakea määräyskohtaiset
                // kartan piirtokuvaukset ja kartan tunnuskoodit
                if ((this.tvRegulations.SelectedNode.Parent != null) && (this.tvRegulations.SelectedNode.Parent.Parent != null))
                {
                    // A node two levels down is a regulation, so its Tag is cast to Regulation.
                    // Its legend and map code lists are loaded for its type before the browse
                    // state reads them.
                    this.InitializeCmbPiirtoMuut((Regulation)this.tvRegulations.SelectedNode.Tag);
                    this.InitializeCmbLisakoodiMuut((Regulation)this.tvRegulations.SelectedNode.Tag);
                }
                this.txtEditMuoto.Text = "";
                this.txtEditKorkeus.Text = "";
                this.txtEditTaso.Text = "";
                // Regulation nodes get the browse state. The root and group nodes, whose Tag is a
                // string, get the read-only state.
                if (this.tvRegulations.SelectedNode.Tag != null)
                {
                    if (tvRegulations.SelectedNode.Tag.GetType() != typeof(string))
                    {
                        MakeEnabledReadOnly();
                    }
                    else
                    {
                        MakeReadOnly();
                    }
                }
                else
                {
                    this.MakeReadOnly();
                }
                this.toolBarButtonModifyToggle.Pushed = false;
                this.toolBarButtonNewRegToggle.Pushed = false;

                // The root node has no parent, so selecting it clears the panel. Group nodes pass
                // this test but are skipped by the Tag check.
                if (this.tvRegulations.SelectedNode.Parent != null)
                {
                    if (this.tvRegulations.SelectedNode.Tag != null)
                    {
                        if (tvRegulations.SelectedNode.Tag.GetType() != typeof(string))
                        {
                            // selreg is set here. The delete, update and picture handlers all work
                            // on this instance.
                            selreg = (Regulation)this.tvRegulations.SelectedNode.Tag;
                            bool p = selreg.Pika;
                            ArrayList foundSelite;
                            // Texts stored across several database rows are reloaded and joined.
                            // With a single row, the text already in the regulation is kept.
                            decimal rowCount = comtools.RowCount(oConnection, selreg.koodi, "FIN", selreg.library);
                            decimal rowCount2;
                            if (rowCount > 1)
                            {
                                foundSelite = new ArrayList();
                                foundSelite = comtools.GetTextByRow(oConnection, selreg.koodi, selreg.library, "FIN", rowCount);
                                if (foundSelite.Count > 1)
                                {
                                    object[] text = foundSelite.ToArray();
                                    string dbselite = "";
                                    for (int i = 0; i < text.Length; i++)
                                    {
                                        // Line breaks inside each row are removed, so the only
                                        // breaks left are the ones added between rows.
                                        text[i] = text[i].ToString().Replace("\r", "");
                                        text[i] = text[i].ToString().Replace("\n", "");
                                        text[i] = text[i].ToString().Replace(" \r", "");
                                        text[i] = text[i].ToString().Replace(" \n", "");
                                    }
                                    foreach (string part in text)
                                    {
                                        // Each row gets a leading space and CRLF, and the first
                                        // three characters are cut afterwards. For example, rows
                                        // "A" and "B" give " \r\nA \r\nB", which becomes "A
                                        // \r\nB".
                                        dbselite = dbselite + " \r\n" + part.ToString();
                                    }
                                    if (dbselite.StartsWith(" \r\n") || dbselite.StartsWith("\r\n"))
                                    {
                                        dbselite = dbselite.Substring(3);
                                    }
                                    selreg.finSelite = dbselite;
                                }
                            }
                            // The Swedish text is assembled the same way from the SWE rows.
                            rowCount2 = comtools.RowCount(oConnection, selreg.koodi, "SWE", selreg.library);
                            if (rowCount2 > 1)
                            {
                                foundSelite = new ArrayList();
                                foundSelite = comtools.GetTextByRow(oConnection, selreg.koodi, selreg.library, "SWE", rowCount2);
                                if (foundSelite.Count > 1)
                                {
                                    object[] text = foundSelite.ToArray();
                                    string dbselite = "";
                                    for (int i = 0; i < text.Length; i++)
                                    {
                                        text[i] = text[i].ToString().Replace("\r", "");
                                        text[i] = text[i].ToString().Replace("\n", "");
                                        text[i] = text[i].ToString().Replace(" \r", "");
                                        text[i] = text[i].ToString().Replace(" \n", "");
                                    }
                                    foreach (string part in text)
                                    {
                                        dbselite = dbselite + " \r\n" + part.ToString();
                                    }
                                    if (dbselite.StartsWith(" \r\n") || dbselite.StartsWith("\r\n"))
                                    {
                                        dbselite = dbselite.Substring(3);
                                    }
                                    selreg.sweSelite = dbselite;
                                }
                            }
                            // Fills the panel from the regulation, now holding the assembled
                            // texts.
                            this.ShowSelected(selreg);
                        }
                    }
                }
                else
                {
                    this.ClearSelection();
                }
            }
        }

        #endregion SelectingRegulation

        #region AddEditRemoveRegulation

        /// <summary>
        /// Edit state for a new regulation based on the selected one. It matches MakeEditable,
        /// except that for Selitysosuus_ja_numero the legend combo is also disabled and the map
        /// text limit is not changed.
        /// </summary>
        private void MakeEditableNew()
        {
            EnableTrue();
            if (cmbEditMaaraystyypit.SelectedItem.ToString() == Regulation.Maaraystyyppi.Selitysosuus.ToString())
            {
                this.lblTaso.Enabled = false;
                this.lblLisakoodi.Enabled = false;
                this.lblPiirto.Enabled = false;
                this.txtEditTaso.Enabled = false;
                this.cmbEditLisakoodi.Enabled = false;
                this.cmbEditPiirtokuvaus.Enabled = false;
            }
            if (cmbEditMaaraystyypit.SelectedItem.ToString() == Regulation.Maaraystyyppi.Selitysosuus_ja_numero.ToString())
            {
                this.lblLisakoodi.Enabled = false;
                this.cmbEditLisakoodi.Enabled = false;
                this.cmbEditPiirtokuvaus.Enabled = false;
            }
            InitializeCmb();
            ChangeCmbEditMaaraystyypit();
            PikaValintaTrue();
            KatkaisuEstoTrue();
            ColorsAndEditableForEditing();
            SearchFalse();
            StoppingEditToolBarButtonsTrue();
            MenuDesignmodeEditable();
            tvRegulations.Enabled = false;
        }

        /// <summary>
        /// karttaan tuleva teksti tarkastettavaksi, tai virhe: "yli10" tai "yli20" (liian pitkä teksti),
        /// "yli5" (liikaa %s-parametrejä), "numeric" (kartan tasonimen alkuosassa muutakin kuin numeroita)
        /// </summary>
        private string parsiKuvausMaarays()
        {
            // Returns the map text unchanged when it is valid, or an error word in its place.
            // Callers tell the two apart by comparing the result with the error words.
            string muoto = txtEditMuoto.Text;
            if (cmbEditMaaraystyypit.SelectedItem == null)
                return muoto;
            // Selitysosuus has only the 10-character limit; its level is not checked.
            if (cmbEditMaaraystyypit.SelectedItem.ToString() == Regulation.Maaraystyyppi.Selitysosuus.ToString())
                return muoto.Length > 10 ? "yli10" : muoto;
            // The checks run in order, so a text over 20 characters reports yli20 even when it
            // also has too many parameters.
            if (muoto.Length > 20)
                return "yli20";
            // Each %s or %S marker is two characters long, so a length drop over 10 means more
            // than five markers. "%s%s%s%s%s" drops 10 and passes; a sixth marker drops 12 and
            // gives yli5.
            if (muoto.Length - muoto.Replace("%s", "").Replace("%S", "").Length > 10)
                return "yli5";
            int taso;
            // The level must parse as an int, so an empty level also gives numeric.
            if (!int.TryParse(txtEditTaso.Text, out taso))
                return "numeric";
            return muoto;
        }

        /// <summary>
        /// Builds a new Regulation from the editors, or shows a message and returns null at the
        /// first failed check. The code, both texts and the type are checked with CheckString, map
        /// text errors are reported per type, and at least one text must be non-empty. It reads the
        /// parent group from the selected node, so a regulation must be selected.
        /// </summary>
        private Regulation CreateNewRegulation()
        {
            bool isCorrect = false;
            string mtyyppi = "";
            string kuvaus = parsiKuvausMaarays();
            string koodi = txtEditKoodi.Text;
            isCorrect = comtools.CheckString("newkoodi", koodi);
            if (!isCorrect)
            {
                this.comtools.ShowMessage("Määräyskoodi");
                return null;
            }
            string finSelite = this.memoEditSelitysFin.Text;
            if (!comtools.CheckString("newfinselite", finSelite))
            {
                this.comtools.ShowMessage("Liian pitkä");
                return null;
            }
            isCorrect = comtools.CheckString("newfinselite", finSelite);
            if (!isCorrect)
            {
                this.comtools.ShowMessage("Suomenkielinen teksti");
                return null;
            }
            string sweSelite = this.memoEditSelitysSwe.Text;
            if (!comtools.CheckString("newsweselite", sweSelite))
            {
                this.comtools.ShowMessage("Liian pitkä");
                return null;
            }
            isCorrect = comtools.CheckString("newsweselite", sweSelite);
            if (!isCorrect)
            {
                this.comtools.ShowMessage("Ruotsinkielinen teksti");
                return null;
            }
            if (cmbEditMaaraystyypit.SelectedItem != null)
            {
                mtyyppi = cmbEditMaaraystyypit.SelectedItem.ToString();
                isCorrect = comtools.CheckString("newmtyyppi", mtyyppi);
                if (!isCorrect)
                {
                    this.comtools.ShowMessage("Määräystyyppi");
                    return null;
                }
                // jos on valittu Määräystyyppi, joka EI ole "1. Selitysosuus" tms...
                if (mtyyppi != Regulation.Maaraystyyppi.Selitysosuus.ToString())
                {
                    // numeric, yli5 and yli20 can only come back for the types other than
                    // Selitysosuus, and yli10 only for Selitysosuus, which matches the two
                    // branches here.
                    if (kuvaus == "numeric") // lisätty vielä, ettei ole numeroa kartan tasonumeron alkuosassa
                    {
                        MessageBox.Show("\"Kartan tasonimen alkuosa\" -kohtaan voi kirjoittaa vain numeroita.", "Virhe määäryksen tiedoissa");
                        return null;
                    }
                    if ((kuvaus != "yli5") && (kuvaus != "yli20"))
                    {
                        isCorrect = comtools.CheckString("newkuvaus", kuvaus);
                        if (!isCorrect)
                        {
                            this.comtools.ShowMessage("Kuvaus");
                            return null;
                        }
                    }
                    else // ilmoitetaan vain jos yli 5 tai 20 muuten hyväksytään tiedot
                    {
                        if (kuvaus == "yli5")
                        {
                            MessageBox.Show("\"%s\"-parametrejä on liikaa (max.5 kpl).", "Virhe määäryksen tiedoissa");
                            return null;                                
                        }
                        else if (kuvaus == "yli20")
                        {
                            MessageBox.Show("\"Karttaan tuleva teksti\" -kohdassa on liikaa merkkejä (max.20 kpl).", "Virhe määäryksen tiedoissa");
                            return null;
                        }
                    }
                }
                else // jos on valittu määräystyypin vakio, joka on 1. Selitysosuus
                {
                    if (kuvaus == "yli10")
                    {
                        MessageBox.Show("\"Karttaan tuleva teksti\" -kohdassa on liikaa merkkejä (max.10 kpl).", "Virhe määäryksen tiedoissa");
                        return null;
                    }
                    isCorrect = comtools.CheckString("newkuvaus", kuvaus);
                    if (!isCorrect)
                    {
                        this.comtools.ShowMessage("Kuvaus");
                        return null;
                    }
                }
            }
            else
            {
                MessageBox.Show("Valitse määräystyyppi.", "Virhe määäryksen tiedoissa");
                return null;
            }
            bool pikaValinta = chkEditPikavalinta.Checked;
            bool katkaisu = chkEditKatkaisu.Checked;
            bool mUusi = false;
            // tarkastetaan vielä, että määräysteksti ei ole tyhjä
            if ((finSelite == "") && (sweSelite == ""))
            {
                // Both texts empty is refused; text in one language is enough.
                MessageBox.Show("Selitysteksti tarvitaan (joko suomen- tai ruotsinkielinen", "Virhe määäryksen tiedoissa");
                return null;
            }
            if (isCorrect)
            {
                int lkm = regus.Count;
                Regulation reg = new Regulation(finSelite, "", koodi, sweSelite, kuvaus, "", pikaValinta, katkaisu, false, mtyyppi, mUusi, "", "", "0", "");
                // parametrien määrä lasketaan
                int pLkm = 0;
                string tmpStr = "";
                tmpStr = txtEditMuoto.Text;
                // Markers are counted from the raw map text, lowercase first and then uppercase,
                // up to five in all; "%s-%S" gives 2. The earlier length and marker checks keep
                // every accepted text at five markers or fewer.
                while (tmpStr.IndexOf("%s") >= 0)
                {
                    if (pLkm < 5)
                    {
                        int ind = tmpStr.IndexOf("%s");
                        tmpStr = tmpStr.Remove(ind, 2);
                        pLkm++;
                    }
                    else
                    {
                        break;
                    }
                }
                while (tmpStr.IndexOf("%S") >= 0)
                {
                    if (pLkm < 5)
                    {
                        int ind = tmpStr.IndexOf("%S");
                        tmpStr = tmpStr.Remove(ind, 2);
                        pLkm++;
                    }
                    else
                    {
                        break;
                    }
                }
                reg.paramlkm = pLkm;
                // When the code contains "Y_", its first two characters are dropped before saving.
                if (reg.koodi.IndexOf("Y_") >= 0)
                {
                    reg.koodi = reg.koodi.Substring(2);
                }
                // Selitysosuus stores the map text in Arvo, with type code "0". The other types
                // store it in Viite and take the map code and legend from the combos.
                if (reg.Tyyppi == Regulation.Maaraystyyppi.Selitysosuus.ToString())
                {
                    reg.Arvo = txtEditMuoto.Text;
                    reg.tyyppiKoodi = "0";
                }
                else                
                {
                    // A disabled map text field saves an empty Viite.
                    if (txtEditMuoto.Enabled)
                    {
                        reg.Viite = txtEditMuoto.Text;
                    }
                    else
                    {
                        reg.Viite = "";
                    }
                    reg.tyyppiKoodi = reg.GetMaaraystyyppiKoodi(mtyyppi);
                    reg.Tyyppi = mtyyppi;
                    //Lisätään regtype myös Tyyppikoodista, koska Tyyppia ei ole päivitetty
                    if (reg.tyyppikoodi != null && reg.tyyppikoodi != "")
                    {
                        reg.RegType = decimal.Parse(reg.tyyppikoodi.ToString());
                        reg.RegTypeDesc = reg.Tyyppi;
                    }
                    string mapKoodi = "";
                    if (cmbEditLisakoodi.SelectedItem != null)
                    {
                        // Combo items are built as "code: description", so the part before the
                        // colon is the number: "12: Example" gives 12. With no selection, the map
                        // code is 0.
                        int idx = cmbEditLisakoodi.SelectedItem.ToString().IndexOf(':');
                        mapKoodi = cmbEditLisakoodi.SelectedItem.ToString().Substring(0, cmbEditLisakoodi.SelectedItem.ToString().Length - (cmbEditLisakoodi.SelectedItem.ToString().Length - idx));
                        reg.Mapkoodi = decimal.Parse(mapKoodi);
                    }
                    else
                    {
                        reg.Mapkoodi = 0;
                    }
                    string legKoodi = "";
                    if (cmbEditPiirtokuvaus.SelectedItem != null)
                    {
                        // The legend is parsed the same way and is 0 when nothing is selected.
                        int idx = cmbEditPiirtokuvaus.SelectedItem.ToString().IndexOf(':');
                        legKoodi = cmbEditPiirtokuvaus.SelectedItem.ToString().Substring(0, cmbEditPiirtokuvaus.SelectedItem.ToString().Length - (cmbEditPiirtokuvaus.SelectedItem.ToString().Length - idx));
                        reg.Legend = decimal.Parse(legKoodi);
                    }
                    else
                    {
                        reg.Legend = 0;
                    }
                }
                reg.Taso = txtEditTaso.Text;
                // An empty height is stored as 0; any other text must parse as a decimal.
                reg.Korkeus = txtEditKorkeus.Text == "" ? 0 : decimal.Parse(txtEditKorkeus.Text);
                reg.Library = db.Library.Id;
                // The parent is the text of the selected node's parent, which is the group the
                // template regulation sits in.
                reg.Parent = tvRegulations.SelectedNode.Parent.Text;
                return reg;
            }
            return null;
        }

        /// <summary>
        /// Copies the editors into selreg and returns whether every check passed; the caller writes
        /// selreg to the database only on true. Values are copied into selreg as each check passes,
        /// before the later checks run. Unlike CreateNewRegulation, it shows no message when there
        /// are more than five markers, and it does not require a type.
        /// </summary>
        private bool UpdateSelectedRegulation()
        {
            selreg.Koodi = txtEditKoodi.Text;
            bool isCorrect = false;
            string kuvaus = parsiKuvausMaarays();
            string finSelite = this.memoEditSelitysFin.Text;
            if (!comtools.CheckString("newfinselite", finSelite))
            {
                this.comtools.ShowMessage("Liian pitkä");
                return false;
            }
            isCorrect = comtools.CheckString("newfinselite", finSelite);
            if (!isCorrect)
            {
                this.comtools.ShowMessage("Suomenkielinen teksti");
                return false;
            }
            selreg.finselite = finSelite;
            string sweSelite = this.memoEditSelitysSwe.Text;
            if (!comtools.CheckString("newsweselite", sweSelite))
            {
                this.comtools.ShowMessage("Liian pitkä");
                return false;
            }
            isCorrect = comtools.CheckString("newsweselite", sweSelite);
            if (!isCorrect)
            {
                this.comtools.ShowMessage("Ruotsinkielinen teksti");
                return false;
            }
            selreg.sweselite = sweSelite;
            if (cmbEditMaaraystyypit.SelectedItem != null)
            {
                if (cmbEditMaaraystyypit.SelectedItem.ToString() != Regulation.Maaraystyyppi.Selitysosuus.ToString())
                {
                    if (kuvaus == "numeric") // lisätty vielä, ettei ole numeroa kartan tasonumeron alkuosassa
                    {
                        MessageBox.Show("\"Kartan tasonimen alkuosa\" -kohtaan voi kirjoittaa vain numeroita.", "Virhe määäryksen tiedoissa");
                        return false;
                    }
                    if ((kuvaus != "yli5") && (kuvaus != "yli20"))
                    {
                        isCorrect = comtools.CheckString("newkuvaus", kuvaus);
                        if (!isCorrect)
                        {
                            this.comtools.ShowMessage("Kuvaus");
                            return false;
                        }
                    }
                    else // ilmoitetaan vain jos yli 5 tai 20 muuten hyväksytään tiedot
                    {
                        if (kuvaus == "yli5")
                        {
                            MessageBox.Show("\"%s\"-parametrejä on liikaa (max.5 kpl), poista niistä osa.", "Virhe määäryksen tiedoissa");
                            return false;
                        }
                        else if (kuvaus == "yli20")
                        {
                            MessageBox.Show("\"Karttaan tuleva teksti\" -kohdassa on liikaa merkkejä (max.20 kpl), poista niistä osa.", "Virhe määäryksen tiedoissa");
                            return false;
                        }
                    }
                }
                else
                {
                    isCorrect = comtools.CheckString("newkuvaus", kuvaus);
                    if (!isCorrect)
                    {
                        this.comtools.ShowMessage("Kuvaus");
                        return false;
                    }
                }
            }
            bool pikaValinta = chkEditPikavalinta.Checked;
            selreg.Pika = pikaValinta;
            bool katkaisu = chkEditKatkaisu.Checked;
            selreg.Katkaisu = katkaisu;
            selreg.Taso = txtEditTaso.Text;
            selreg.Viite = txtEditMuoto.Text;
            selreg.Korkeus = txtEditKorkeus.Text == "" ? 0 : decimal.Parse(txtEditKorkeus.Text);
            // parametrien määrä lasketaan
            int pLkm = 0;
            string tmpStr = "";
            tmpStr = txtEditMuoto.Text;
            while (tmpStr.IndexOf("%s") >= 0)
            {
                if (pLkm < 5)
                {
                    int ind = tmpStr.IndexOf("%s");
                    tmpStr = tmpStr.Remove(ind, 2);
                    pLkm++;
                }
                else // jos parametrien määrä on suurempi kuin 5 niin palauta false
                {
                    return false;
                }
            }
            while (tmpStr.IndexOf("%S") >= 0)
            {
                if (pLkm < 5)
                {
                    int ind = tmpStr.IndexOf("%S");
                    tmpStr = tmpStr.Remove(ind, 2);
                    pLkm++;
                }
                else // jos parametrien määrä on suurempi kuin 5 niin palauta false
                {
                    return false;
                }
            }
            selreg.paramlkm = pLkm;
            // The type code is first taken from the stored Tyyppi. For types other than
            // Selitysosuus it is taken again from the type combo further down.
            selreg.tyyppiKoodi = selreg.GetMaaraystyyppiKoodi(selreg.Tyyppi.ToString());
            if (selreg.Tyyppi.ToString() != Regulation.Maaraystyyppi.Selitysosuus.ToString())
            {
                // piirtoKuv keeps the whole combo text, "code: description", for every type except
                // Selitysosuus.
                if (cmbEditPiirtokuvaus.SelectedItem != null)
                {
                    selreg.piirtoKuv = cmbEditPiirtokuvaus.SelectedItem.ToString();
                }
                else
                {
                    selreg.piirtoKuv = "";
                }
            }
            object selectedMap = cmbEditLisakoodi.SelectedItem;
            int idx1 = -1;
            string selectedMapCode = "";
            // The map code changes only when a map combo item is selected; without a selection,
            // the stored value stays. The legend below, in contrast, falls back to 0.
            if (selectedMap != null)
            {
                idx1 = selectedMap.ToString().IndexOf(':');
                selectedMapCode = (selectedMap.ToString().Substring(0, idx1));
                selreg.Mapkoodi = decimal.Parse(selectedMapCode.ToString());
            }
            object selectedLeg = cmbEditPiirtokuvaus.SelectedItem;
            idx1 = -1;
            string selectedLeg2 = "";
            if (selectedLeg != null)
            {
                idx1 = selectedLeg.ToString().IndexOf(':');
                selectedLeg2 = (selectedLeg.ToString().Substring(0, idx1));
                selreg.Legend = decimal.Parse(selectedLeg2.ToString());
            }
            else
            {
                selreg.Legend = 0;
            }
            if (isCorrect)
            {
                // For Selitysosuus, the map text also goes to Arvo with type code "0".
                if (selreg.Tyyppi == Regulation.Maaraystyyppi.Selitysosuus.ToString())
                {
                    selreg.Arvo = txtEditMuoto.Text;
                    selreg.tyyppiKoodi = "0";
                }
                else
                {
                    selreg.Viite = txtEditMuoto.Text;
                    selreg.tyyppiKoodi = selreg.GetMaaraystyyppiKoodi(this.cmbEditMaaraystyypit.SelectedItem.ToString());
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Acts only on a regulation node whose code differs from the one in the code box. That
        /// happens after a new code was generated for a new regulation; while browsing,
        /// ShowSelected shows the node's own code, so nothing changes. The new type is written into
        /// the template's regulation object, its map code and legend are reset to 0, and both lists
        /// are reloaded for that type.
        /// </summary>
        private void cmbEditMaaraystyypit_SelectedIndexChanged(object sender, EventArgs e)
        {
            if ((this.tvRegulations.SelectedNode != null) && (this.tvRegulations.SelectedNode.Parent != null) && (this.tvRegulations.SelectedNode.Parent.Parent != null))
            {
                Regulation reg = (Regulation)this.tvRegulations.SelectedNode.Tag;
                if (reg.koodi.Substring(2) != txtEditKoodi.Text)
                {
                    reg.regtype = decimal.Parse(reg.GetMaaraystyyppiKoodi(cmbEditMaaraystyypit.SelectedItem.ToString()));
                    reg.Mapkoodi = 0;
                    reg.Legend = 0;
                    this.InitializeCmbLisakoodiMuut(reg);
                    this.InitializeCmbPiirtoMuut(reg);
                }
            }
        }

        #endregion AddEditRemoveRegulation


        #region Contextmenu

        /// <summary>
        /// Hiiren kakkospainikkeen toiminnallisuus
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tvRegulations_MouseDown(object sender, MouseEventArgs e)
        {
            // A right click first selects the node under the pointer. This runs AfterSelect and
            // sets selreg before the context menu acts on it. The designer also attaches this
            // handler to MouseUp.
            tvRegulations.ContextMenuStrip = contextMenuStrippi;
            if (e.Button == System.Windows.Forms.MouseButtons.Right) 
            {
                tvRegulations.SelectedNode = tvRegulations.GetNodeAt(e.X, e.Y);
            }
        }

        #endregion Contextmenu

        /// <summary>
        /// piirtokuvat ja niiden tulkitukset ja lisätään comboon
        /// </summary>
        /// <param name="reg"></param>
        private void InitializeCmbPiirtoMuut(Regulation reg)
        {
            // Clears the legend list and picture, then adds one "code: description" item per
            // legend row of the regulation's type. Rows without a description are skipped, so i
            // counts only the added items and each insert appends.
            this.cmbEditPiirtokuvaus.SelectedIndex = -1;
            this.cmbEditPiirtokuvaus.Properties.Items.Clear();
            if (File.Exists(Path.Combine(Application.StartupPath, "images/blank.gif")))
            {
                this.picBoxSelitys.Image = System.Drawing.Image.FromFile(Path.Combine(Application.StartupPath, "images/blank.gif"));
            }
            ArrayList values;
            int i = 0;
            int n = 0;
            RegulationDs.NPAPREGLEGENDTYPESDataTable dsPiirto = comtools.GetLegends(oConnection, reg.regtype);
            while (n < dsPiirto.Count)
            {
                // käydään läpi datatablen rivit
                RegulationDs.NPAPREGLEGENDTYPESRow row = dsPiirto[n];
                // jos arvot eivät ole nollia, lisätään ne comboon
                if (!row.IsREGLEGENDTYPEDESCNull())
                {
                    values = new ArrayList();
                    values.Add(row.REGLEGENDTYPE);
                    values.Add(row.REGLEGENDTYPEDESC);
                    // The picture key built here is kept in the image field and in values[2], but
                    // the combo item holds only the code and description.
                    image = "s" + row.REGTYPE.ToString() + "-" + row.REGLEGENDTYPE.ToString();
                    values.Add(image);
                    this.cmbEditPiirtokuvaus.Properties.Items.Insert(i, (values[0]).ToString() + ": " + (values[1]).ToString()); // values 2 sisältää nimen avulla kuvatiedoston, jos sen hakisi myös
                    i++;
                }
                n++;
            }
        }

        /// <summary>
        /// kartan tunnuskoodien selitteet ja lisätään comboon
        /// </summary>
        /// <param name="reg"></param>
        private void InitializeCmbLisakoodiMuut(Regulation reg)
        {
            // Same as the legend list, but for map codes: rows of the regulation's type that have
            // a description become "code: description" items, and the map picture is reset to
            // blank.
            this.cmbEditLisakoodi.SelectedIndex = -1;
            this.cmbEditLisakoodi.Properties.Items.Clear();
            if (File.Exists(Path.Combine(Application.StartupPath, "images/blank.gif")))
            {
                this.picBoxKartta.Image = System.Drawing.Image.FromFile(Path.Combine(Application.StartupPath, "images/blank.gif"));
            }
            ArrayList values;
            int i = 0;
            int n = 0;
            RegulationDs.NPAPREGMAPTYPESDataTable dsLisakoodi = comtools.GetMaps(oConnection, reg.regtype);
            while (n < dsLisakoodi.Count)
            {
                RegulationDs.NPAPREGMAPTYPESRow row = dsLisakoodi[n];
                if (!row.IsREGMAPTYPEDESCNull())
                {
                    values = new ArrayList();
                    values.Add(row.REGMAPTYPE);
                    values.Add(row.REGMAPTYPEDESC);
                    // Map keys start with k and legend keys with s, matching the file names the
                    // selection handlers look for.
                    image = "k" + row.REGTYPE.ToString() + "-" + row.REGMAPTYPE.ToString();
                    values.Add(image);
                    this.cmbEditLisakoodi.Properties.Items.Insert(i, (values[0]).ToString() + ": " + (values[1]).ToString());
                    i++;
                }
                n++;
            }
        }

        /// <summary>
        /// valittaessa kartan lisäkoodi niin haetaan pro-kuvat tyyppi+tasokoodiyhdistelmänä
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbEditLisakoodi_SelectedIndexChanged_1(object sender, EventArgs e)
        {
            // Builds the map picture name images/k<type>-<code>.jpg under the startup folder, from
            // the selected map code and selreg's type; type 3 with item "12: x" gives k3-12.jpg.
            // With no selection, the map picture is set to blank when blank.gif exists.
            decimal selectedReg = selreg.regtype;
            string selImage = "";
            // ohjelmakuvaus liitetään kuvatiedoston nimeen, jos kuvatiedosto löytyy se näytetään
            if (cmbEditLisakoodi.SelectedItem != null)
            {
                string kuvaus = (string)cmbEditLisakoodi.SelectedItem;
                int idx = kuvaus.IndexOf(':');
                string arvo = kuvaus.Substring(0, idx);
                selImage = "k" + selectedReg.ToString() + "-" + arvo + ".jpg";
            }
            else if (File.Exists(Path.Combine(Application.StartupPath, "images/blank.gif")))
            {
                this.picBoxKartta.Image = System.Drawing.Image.FromFile(Path.Combine(Application.StartupPath, "images/blank.gif"));
            }
            if (cmbEditMaaraystyypit.SelectedItem.ToString() != Regulation.Maaraystyyppi.Selitysosuus_ja_symboli.ToString())
            {
                if ((cmbEditLisakoodi.SelectedIndex != -1) && (selImage != ""))
                {
                    string hakemistoSijainti = "images/" + selImage;
                    if (File.Exists(Path.Combine(Application.StartupPath, hakemistoSijainti)))
                    {
                        this.picBoxKartta.Image = System.Drawing.Image.FromFile(Path.Combine(Application.StartupPath, hakemistoSijainti));
                    }
                    else if (File.Exists(Path.Combine(Application.StartupPath, "images/blank.gif")))
                    {
                        this.picBoxSelitys.Image = System.Drawing.Image.FromFile(Path.Combine(Application.StartupPath, "images/blank.gif"));
                    }
                }
                else if (File.Exists(Path.Combine(Application.StartupPath, "images/blank.gif")))
                {
                    this.picBoxKartta.Image = System.Drawing.Image.FromFile(Path.Combine(Application.StartupPath, "images/blank.gif"));
                }
            }
            else
            {
                if ((cmbEditLisakoodi.SelectedIndex != -1) && (selImage != ""))
                {
                    string hakemistoSijainti = "images/" + selImage;
                    if (File.Exists(Path.Combine(Application.StartupPath, hakemistoSijainti)))
                    {
                        this.picBoxKartta.Image = System.Drawing.Image.FromFile(Path.Combine(Application.StartupPath, hakemistoSijainti));
                    }
                    else if (File.Exists(Path.Combine(Application.StartupPath, "images/blank.gif")))
                    {
                        this.picBoxSelitys.Image = System.Drawing.Image.FromFile(Path.Combine(Application.StartupPath, "images/blank.gif"));
                    }
                }
                else if (File.Exists(Path.Combine(Application.StartupPath, "images/blank.gif")))
                {
                    this.picBoxKartta.Image = System.Drawing.Image.FromFile(Path.Combine(Application.StartupPath, "images/blank.gif"));
                }
            }
        }

        /// <summary>
        /// valittaessa määräyksen selitys niin haetaan pro-kuvat tyyppi+tasokoodiyhdistelmänä
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbEditPiirtokuvaus_SelectedIndexChanged_1(object sender, EventArgs e)
        {
            // Builds images/s<type>-<code>.jpg for the legend picture box; type 3 with item "7: y"
            // gives s3-7.jpg. The name is built only when a map code is also selected. Otherwise
            // selImage stays empty and the legend picture is set to blank when blank.gif exists.
            decimal selectedReg = selreg.regtype;
            string selImage = "";
            if (cmbEditLisakoodi.SelectedItem != null) // koska kartan tunnuskoodin valinta on muutenkin prioriteetti, siihen sidotaan kuvatiedoston nimi
            {
                if (cmbEditPiirtokuvaus.SelectedItem != null)
                {
                    string kuvaus = (string)cmbEditPiirtokuvaus.SelectedItem;
                    int idx = kuvaus.IndexOf(':');
                    string arvo = kuvaus.Substring(0, idx);
                    selImage = "s" + selectedReg.ToString() + "-" + arvo + ".jpg";
                }
                else if (File.Exists(Path.Combine(Application.StartupPath, "images/blank.gif")))
                {
                    this.picBoxKartta.Image = System.Drawing.Image.FromFile(Path.Combine(Application.StartupPath, "images/blank.gif"));
                }
            }
            if (cmbEditMaaraystyypit.SelectedItem.ToString() != Regulation.Maaraystyyppi.Selitysosuus_ja_symboli.ToString())
            {
                if ((cmbEditPiirtokuvaus.SelectedIndex != -1) && (selImage != ""))
                {
                    string hakemistoSijainti = "images/" + selImage;
                    if (File.Exists(Path.Combine(Application.StartupPath, hakemistoSijainti)))
                    {
                        this.picBoxSelitys.Image = System.Drawing.Image.FromFile(Path.Combine(Application.StartupPath, hakemistoSijainti));
                    }
                    else if (File.Exists(Path.Combine(Application.StartupPath, "images/blank.gif")))
                    {
                        this.picBoxSelitys.Image = System.Drawing.Image.FromFile(Path.Combine(Application.StartupPath, "images/blank.gif"));
                    }
                }
                else if (File.Exists(Path.Combine(Application.StartupPath, "images/blank.gif")))
                {
                    this.picBoxSelitys.Image = System.Drawing.Image.FromFile(Path.Combine(Application.StartupPath, "images/blank.gif"));
                }
            }
            else
            {
                if ((cmbEditPiirtokuvaus.SelectedIndex != -1) && (selImage != ""))
                {
                    string hakemistoSijainti = "images/" + selImage;
                    if (File.Exists(Path.Combine(Application.StartupPath, hakemistoSijainti)))
                    {
                        this.picBoxSelitys.Image = System.Drawing.Image.FromFile(Path.Combine(Application.StartupPath, hakemistoSijainti));
                    }
                    else if (File.Exists(Path.Combine(Application.StartupPath, "images/blank.gif")))
                    {
                        this.picBoxSelitys.Image = System.Drawing.Image.FromFile(Path.Combine(Application.StartupPath, "images/blank.gif"));
                    }
                }
                else if (File.Exists(Path.Combine(Application.StartupPath, "images/blank.gif")))
                {
                    this.picBoxSelitys.Image = System.Drawing.Image.FromFile(Path.Combine(Application.StartupPath, "images/blank.gif"));
                }
            }
        }

        /// <summary>
        /// toolbarin painikkeiden toiminta
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolBarDatabase_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
        {
            // Buttons are told apart by the Tag strings set in the designer, which match their
            // field names.
            string tagstr = (string)e.Button.Tag;
            string newCode0 = "";
            if (tagstr == "toolBarButtonNewRegToggle")
            {
                if (this.toolBarButtonNewRegToggle.Pushed)
                {
                    // Pressing New asks GenerateNewCode for a new code derived from the code
                    // shown. An empty or null result releases the button, and nothing else
                    // changes.
                    newCode0 = comtools.GenerateNewCode(this.txtEditKoodi.Text, oConnection, "Y", db.Library.Id);
                    if (newCode0 != "" && newCode0 != null)
                    {
                        this.txtEditKoodi.Text = newCode0;
                        designMode = true;
                        this.toolBarButtonModifyToggle.Pushed = false;
                        this.toolBarButtonModifyToggle.Enabled = false;
                        // CheckSelected applies the edit state, since design mode is now set.
                        // MakeEditableNew then adjusts it for a new regulation.
                        this.CheckSelected();
                        this.MakeEditableNew();
                    }
                    else
                    {
                        this.toolBarButtonNewRegToggle.Pushed = false;
                    }
                }
                else
                {
                    // Releasing New leaves design mode without saving, re-enables Modify, and
                    // returns the panel to the browse or read-only state.
                    designMode = false;
                    this.toolBarButtonModifyToggle.Pushed = false;
                    this.toolBarButtonModifyToggle.Enabled = true;
                    this.CheckSelected();
                }
            }
            if(tagstr == "toolBarButtonModifyToggle")
            {
                // The Modify toggle's state sets designMode. New is locked while Modify is
                // pressed, and CheckSelected applies the resulting state.
                if (this.toolBarButtonModifyToggle.Pushed)
                {
                    designMode = true;
                    this.toolBarButtonNewRegToggle.Pushed = false;
                    this.toolBarButtonNewRegToggle.Enabled = false;
                }
                else
                {
                    designMode = false;
                    this.toolBarButtonNewRegToggle.Pushed = false;
                    this.toolBarButtonNewRegToggle.Enabled = true;
                }
                this.CheckSelected();
            }
            if (tagstr == "toolBarButtonDiscardChanges")
            {
                this.ToolBarButtonDiscardChanges();
            }
            if (tagstr == "toolBarButtonSaveToDataBase")
            {
                this.ToolBarButtonSaveToDataBase();
            }
        }

        /// <summary>
        /// Asks for confirmation, leaves design mode, empties the panel and releases both toggles.
        /// CheckSelected then settles the panel, which ends read-only because ClearSelection
        /// removed the selection.
        /// </summary>
        private void ToolBarButtonDiscardChanges()
        {
            if (MessageBox.Show("Haluatko varmasti hylätä tekemäsi muutokset?", "", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                designMode = false;
                if (this.tvRegulations.SelectedNode != null)
                {
                    if (this.tvRegulations.SelectedNode.Tag != null)
                    {
                        if (tvRegulations.SelectedNode.Tag.GetType() != typeof(string))
                        {
                            Regulation reg = (Regulation)this.tvRegulations.SelectedNode.Tag;
                            this.ClearSelection();
                        }
                        else
                        {
                            this.ClearSelection();
                            this.MakeReadOnly();
                        }
                    }
                    else
                    {
                        this.ClearSelection();
                        this.MakeReadOnly();
                    }
                }
                else
                {
                    this.ClearSelection();
                    this.MakeReadOnly();
                }
                this.toolBarButtonModifyToggle.Pushed = false;
                this.toolBarButtonNewRegToggle.Pushed = false;
                this.CheckSelected();
            }
        }

        private void ToolBarButtonSaveToDataBase()
        {
            // Validate runs first, so pending Validated handlers, such as the word wrap of the
            // text memos, have updated the editors before they are read.
            Validate();
            if (MessageBox.Show("Haluatko varmasti tallentaa tekemäsi muutokset tietokantaan?", "", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                // A disabled add menu item marks the edit state set by MenuDesignmodeEditable. A
                // pressed New toggle then means creation; otherwise the selected regulation is
                // updated.
                if (!this.menuItemAddAddRegulation.Enabled)
                {
                    // jos editointinapit/menuitem pohjassa, voidaan tehdä muutos tietokantaan
                    if (this.toolBarButtonNewRegToggle.Pushed)
                    {
                        // luodaan määräys
                        Regulation reg = CreateNewRegulation();
                        if (reg != null)
                        {
                            // After a successful insert, the list is reloaded, the tree is redrawn
                            // collapsed, and the new regulation is found and shown through
                            // ShowSelected.
                            if (db.NewRegulation(reg, oConnection))
                            {
                                System.Windows.Forms.MessageBox.Show("Tallennettu.", "Määräyksen talletus");
                                this.ClearSelection();
                                if (comtools.WriteGeneralRegulationsTree(this.oConnection, db.Library.Id, ref regus))
                                {
                                    DrawRegulationTree(false, regus);
                                }
                                this.ShowSelected(reg);
                            }
                            else
                            {
                                System.Windows.Forms.MessageBox.Show("Tallennus ei onnistunut.", "Määräyksen talletus");                                
                            }
                        }
                    }
                    else
                    {
                        // selreg is already changed in memory by the update step, but the database
                        // is written only when that step returns true.
                        if (UpdateSelectedRegulation())
                        {
                            if (db.UpdateRegulation(selreg, oConnection))
                            {
                                System.Windows.Forms.MessageBox.Show("Tallennettu.", "Määräyksen talletus");
                                this.ClearSelection();
                                if (comtools.WriteGeneralRegulationsTree(this.oConnection, db.Library.Id, ref regus))
                                {
                                    DrawRegulationTree(false, regus);
                                }
                                this.ShowSelected(selreg);
                            }
                            else
                            {
                                MessageBox.Show("Tallennus ei onnistunut.", "Määräyksen talletus");
                            }
                        }
                    }
                }
                else
                {
                    if ((this.tvRegulations.SelectedNode.Tag != null) && (this.tvRegulations.SelectedNode.Tag.GetType() != typeof(string)) && (this.toolBarButtonModifyToggle.Pushed))
                    {
                        CreateNewRegulation();
                    }
                }
            }
        }

        /// <summary>
        /// Tyhjennä
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void sBtClear_Click(object sender, EventArgs e)
        {
            this.ClearSearchKey();
        }

        /// <summary>
        /// Resets the search: empties the panel and the search box, then redraws the cached list
        /// collapsed without reloading it from the database.
        /// </summary>
        private void ClearSearchKey()
        {
            ClearSelection();              
            this.txtEditHae.Text = "";
            CheckSelected();
            DrawRegulationTree(false, regus);
        }

        /// <summary>
        /// haku määräysten tekstin perusteella
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void txtEditHae_Validating(object sender, CancelEventArgs e)
        {
            // The placeholder text is not searched for.
            if (this.txtEditHae.Text != "Haku...")
            {
                SearchFromRegulationsTree(this.txtEditHae.Text);
            }
        }

        /// <summary>
        /// Haetaan määräykset hakemistopuusta
        /// </summary>
        /// <param name="hakuteksti"></param>
        public void SearchFromRegulationsTree(string hakuteksti)
        {
            // Matching ignores case because both sides are upper-cased, so "puisto" becomes
            // "PUISTO". The placeholder becomes an empty string, which IndexOf finds in every
            // field, so every regulation matches.
            hakuteksti = hakuteksti.ToUpper();
            if (hakuteksti == "HAKU...")
            {
                hakuteksti = "";
            }
            List<Regulation> found = new List<Regulation>();
            // The list is reloaded from the database before filtering, so the cache keeps the
            // whole library and only the tree shows the filtered set. If loading fails, the tree
            // is left as it was.
            if (!comtools.WriteGeneralRegulationsTree(oConnection, db.Library.Id, ref regus))
            {
                return;
            }
            foreach (Regulation reg in regus)
            {
                // A regulation matches when the text occurs in Arvo, in either language text, or
                // in the code including its first two characters.
                if ((reg.Arvo.ToUpper().IndexOf(hakuteksti) >= 0) ||
                    (reg.finselite.ToUpper().IndexOf(hakuteksti) >= 0) ||
                    (reg.sweselite.ToUpper().IndexOf(hakuteksti) >= 0) ||
                    (reg.koodi.ToUpper().IndexOf(hakuteksti) >= 0))
                {
                    found.Add(reg);
                }
            }
            this.haettu = true;
            // Drawing with the search flag expands the tree and selects the first use-purpose
            // regulation.
            this.DrawRegulationTree(haettu, found);
        }

        /// <summary>
        /// Menu "Muokkaa" "Hylkää muutokset"
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuItemEditDiscardChanges_Click(object sender, EventArgs e)
        {
            this.ToolBarButtonDiscardChanges();
        }

        /// <summary>
        /// Menu "Muokkaa" "Tallenna muutokset"
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuItemEditSaveChanges_Click(object sender, EventArgs e)
        {
            this.ToolBarButtonSaveToDataBase();
        }

        /// <summary>
        /// Asks for confirmation only in design mode. Application.Exit ends the whole application,
        /// not just this form.
        /// </summary>
        private void menuItemFileClose_Click(object sender, EventArgs e)
        {
            if (designMode)
            {
                if (MessageBox.Show("Haluatko varmasti hylätä tekemäsi muutokset?", "", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    Application.Exit();
                }
            }
            else
            {
                Application.Exit();
            }
        }

        /// <summary>
        /// Lista määräyksistä päivitetään
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuItemFileUpdateRegTree_Click(object sender, EventArgs e)
        {
            // Resets the panel and the search placeholder, then reloads and redraws the library's
            // regulations.
            ClearSelection();
            this.txtEditHae.Text = "Haku...";
            MakeReadOnly();
            if (comtools.WriteGeneralRegulationsTree(this.oConnection, db.Library.Id, ref regus))
            {
                DrawRegulationTree(false, regus);
            }
        }

        /// <summary>
        /// Reconnects; if the logon fails, OpenDatabase closes the form.
        /// </summary>
        private void menuItemFileConnect_Click_1(object sender, EventArgs e)
        {
            OpenDatabase();
            this.txtEditHae.Text = "Haku...";
        }

        /// <summary>
        /// Clears the list, the tree groups and the panel before logging off and closing the
        /// connection. Connect is then re-enabled, while close, refresh and clear search are
        /// disabled.
        /// </summary>
        private void menuItemFileCloseDb_Click(object sender, EventArgs e)
        {
            ClearSelection();
            this.txtEditHae.Text = "";
            this.regus.Clear();
            this.tvRegulations.Nodes.Clear();
            this.tvRegulations.Controls.Clear();            
            this.maaraykset.Nodes.Clear();
            this.tarkoitukset.Nodes.Clear();
            this.pikavalinnat.Nodes.Clear();
            this.cmbEditLisakoodi.SelectedIndex = -1;
            this.cmbEditLisakoodi.SelectedItem = "";
            this.MakeReadOnly();
            this.rdb.Logoff();
            this.oConnection.Close();
            this.menuItemFileCloseDb.Enabled = false;
            this.menuItemFileUpdateRegTree.Enabled = false;
            this.menuItemFileConnect.Enabled = true;
            this.menuItemShowClearSearch.Enabled = false;
            this.Text = "Beldalio kaavamääräystietokanta";
        }

        private void menuItemShowClearSearch_Click(object sender, EventArgs e)
        {
            this.ClearSearchKey();
        }

        /// <summary>
        /// Opens the status dialog for the current library name, modally.
        /// </summary>
        private void menuItemToolsStatus_Click(object sender, EventArgs e)
        {
            StatusForm tietoKannan_tila = new StatusForm(this.db.Library.Name);
            tietoKannan_tila.ShowDialog();
        }

        /// <summary>
        /// The help file is looked up in a Help folder one level above the startup folder.
        /// </summary>
        private void menuItemHelpHelp_Click(object sender, EventArgs e)
        {
            string helpfile = Path.Combine(Application.StartupPath, "../Help/NP_GLURegulationEditor.chm");
            Help.ShowHelp(this, helpfile);
        }

        private void menuItemHelpAbout_Click(object sender, EventArgs e)
        {
            RegulationEditor.AboutForm aboutForm = new AboutForm();
            aboutForm.ShowDialog();
        }

        /// <summary>
        /// Menu entry for editing the selected regulation. It sets design mode and the edit toolbar
        /// state but leaves both toggles released, so a later save takes the update path. It
        /// matches toolStrippiItemEdit_Click.
        /// </summary>
        private void menuItemEditUpdateRegulation_Click(object sender, EventArgs e)
        {
            designMode = true;
            StoppingEditToolBarButtonsTrue();
            this.toolBarButtonNewRegToggle.Pushed = false;
            this.toolBarButtonModifyToggle.Pushed = false;
            menuItemEditUpdateRegulation.Enabled = false;
            menuItemAddAddRegulation.Enabled = false;
            CheckSelected();
        }

        /// <summary>
        /// Same behaviour as the context menu's add item.
        /// </summary>
        private void menuItemAddAddRegulation_Click(object sender, EventArgs e)
        {
            toolStrippiItemAdd_Click(sender, e);
        }

        private void menuItemDeleteRemoveRegulation_Click(object sender, EventArgs e)
        {
            toolStrippiItemDelete_Click(sender, e);
        }

        /// <summary>
        /// When the dialog created a library, that library becomes the current one and its
        /// regulations are loaded and drawn.
        /// </summary>
        private void menuItemLibraryCreateNew_Click(object sender, EventArgs e)
        {
            UusiKirjasto uu = new UusiKirjasto(this.oConnection);
            uu.ShowDialog();
            if (uu.CreatedNewLibrary)
            {
                this.db.Library = new Database.APLibrary(uu.Library, uu.LibraryId);
                ClearSelection();
                this.txtEditHae.Text = "Haku...";
                MakeReadOnly();
                if (comtools.WriteGeneralRegulationsTree(this.oConnection, uu.LibraryId, ref regus))
                {
                    DrawRegulationTree(false, regus);
                }
            }
        }

        /// <summary>
        /// LogonLibraries lets the user pick another library on the same connection; a false result
        /// leaves everything as it was.
        /// </summary>
        private void menuItemLibraryChange_Click(object sender, EventArgs e)
        {
            if(!db.LogonLibraries(oConnection))
            {
                return;
            }
            ClearSelection();
            this.txtEditHae.Text = "";
            this.regus.Clear();
            this.tvRegulations.Nodes.Clear();
            this.tvRegulations.Controls.Clear();
            this.maaraykset.Nodes.Clear();
            this.tarkoitukset.Nodes.Clear();
            this.pikavalinnat.Nodes.Clear();
            this.cmbEditLisakoodi.SelectedIndex = -1;
            this.cmbEditLisakoodi.SelectedItem = "";
            db.DatabaseName = this.oConnection.DataSource;
            // The user name is the text between the first '=' and the first ';' of the connection
            // string: "User Id=planner;Data Source=db" gives planner. The user entry therefore has
            // to come first.
            int titleStart = this.oConnection.ConnectionString.IndexOf('=');
            int titleEnd = this.oConnection.ConnectionString.IndexOf(';');
            db.UserName = this.oConnection.ConnectionString.Substring(titleStart + 1, titleEnd - titleStart - 1);
            // OpenLibraryEditor checks the version and draws the tree. The list is then loaded and
            // drawn once more below, after the search state is reset.
            this.OpenLibraryEditor();
            this.txtEditHae.Text = "Haku...";
            MakeReadOnly();
            if (comtools.WriteGeneralRegulationsTree(this.oConnection, db.Library.Id, ref regus))
            {
                DrawRegulationTree(false, regus);
            }
        }

        /// <summary>
        /// Opens the delete dialog for the current library. The form's library, list and tree are
        /// not changed here afterwards.
        /// </summary>
        private void menuItemLibraryDelete_Click(object sender, EventArgs e)
        {
            PoistaKirjasto poistaKirjasto = new PoistaKirjasto(this.oConnection, this.db.Library.Name);
            poistaKirjasto.ShowDialog();
        }

        /// <summary>
        /// Exports the current library. The version, settings and descriptions are read into a
        /// DatabaseFile, with the descriptions read only after the settings succeed. The resulting
        /// data set is written as XML, and success is reported only when saving returns true.
        /// </summary>
        private void menuItemToolsTransExport_Click(object sender, EventArgs e)
        {
            bool hasDataFromSettings = false;
            DataSet ds = new DataSet();
            bool ok = false;
            DatabaseFile df = new DatabaseFile();
            df.GetDataBaseVersionYk(db.Library.Id, db.Library.Name);
            if (df.GetNPAPREGSETTINGSFromDatabase(db.Library.Id))
            {
                hasDataFromSettings = df.GetNPAPREGDESCFromDatabase(db.Library.Id);
            }
            if (hasDataFromSettings)
            {
                ds = df.TransferYleiskaavaDs;
            }
            if (ds != null)
            {
                ok = df.SaveXmlFile(ds);
            }
            if (ok)
            {
                MessageBox.Show("Tiedonsiirto tiedostoon onnistui.", "Tiedonsiirto");
            }
        }

        /// <summary>
        ///  Hae uusimmat XML-tiedostot ja kirjaa tietokantaan
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuItemToolsTransImportAll_Click(object sender, EventArgs e)
        {
            // Imports regulations from XML into a library the user picks. The third FindXmlFile
            // argument selects the mode: empty here, "uusi" and "vanha" in the two handlers below.
            // A result containing Keskeytettiin returns without a message. Otherwise the tree is
            // reloaded only when the open library was the target, and the result text is shown.
            DatabaseFile df = new DatabaseFile();
            KirjastonValinta kirjastonValinta = new KirjastonValinta(this.oConnection, this.db.Library.Name);
            DialogResult dr = kirjastonValinta.ShowDialog();
            if (dr != DialogResult.OK)
            {
                return;
            }
            // A GetLibraryId result of -1 means no library was picked.
            if (kirjastonValinta.GetLibraryId() != -1)
            {
                string tulos = df.FindXmlFile("Y", kirjastonValinta.GetLibraryId(), "");
                if (tulos.Contains("Keskeytettiin"))
                {
                    return;
                }
                if (kirjastonValinta.GetLibraryId() == this.db.Library.Id)
                {
                    ClearSelection();
                    this.txtEditHae.Text = "Haku...";
                    MakeReadOnly();
                    if (comtools.WriteGeneralRegulationsTree(this.oConnection, this.db.Library.Id, ref regus))
                    {
                        DrawRegulationTree(false, regus);
                    }
                }
                MessageBox.Show(tulos, "Tiedonsiirto");
            }
        }

        /// <summary>
        /// Same flow as menuItemToolsTransImportAll_Click, with mode "uusi".
        /// </summary>
        void menuItemToolsTransImportNew_Click(object sender, EventArgs e)
        {
            DatabaseFile df = new DatabaseFile();
            KirjastonValinta kirjastonValinta = new KirjastonValinta(this.oConnection, this.db.Library.Name);
            DialogResult dr = kirjastonValinta.ShowDialog();
            if (dr != DialogResult.OK)
            {
                return;
            }
            if (kirjastonValinta.GetLibraryId() != -1)
            {
                string tulos = df.FindXmlFile("Y", kirjastonValinta.GetLibraryId(), "uusi");
                if (tulos.Contains("Keskeytettiin"))
                {
                    return;
                }
                if (kirjastonValinta.GetLibraryId() == this.db.Library.Id)
                {
                    ClearSelection();
                    this.txtEditHae.Text = "Haku...";
                    MakeReadOnly();
                    if (comtools.WriteGeneralRegulationsTree(this.oConnection, this.db.Library.Id, ref regus))
                    {
                        DrawRegulationTree(false, regus);
                    }
                }
                MessageBox.Show(tulos, "Tiedonsiirto");
            }
        }

        /// <summary>
        /// Same flow again, with mode "vanha".
        /// </summary>
        void menuIteToolsTransImportNewAndChanged_Click(object sender, EventArgs e)
        {
            DatabaseFile df = new DatabaseFile();
            KirjastonValinta kirjastonValinta = new KirjastonValinta(this.oConnection, this.db.Library.Name);
            DialogResult dr = kirjastonValinta.ShowDialog();
            if (dr != DialogResult.OK)
            {
                return;
            }
            if (kirjastonValinta.GetLibraryId() != -1)
            {
                string tulos = df.FindXmlFile("Y", kirjastonValinta.GetLibraryId(), "vanha");
                if (tulos.Contains("Keskeytettiin"))
                {
                    return;
                }
                if (kirjastonValinta.GetLibraryId() == this.db.Library.Id)
                {
                    ClearSelection();
                    this.txtEditHae.Text = "Haku...";
                    MakeReadOnly();
                    if (comtools.WriteGeneralRegulationsTree(this.oConnection, this.db.Library.Id, ref regus))
                    {
                        DrawRegulationTree(false, regus);
                    }
                }
                MessageBox.Show(tulos, "Tiedonsiirto");
            }
        }

        /// <summary>
        /// Starts a new regulation based on the selected one. A code is generated from the code
        /// shown and put in the code box, New is pressed and design mode is set. CheckDesignmode
        /// applies the edit state, and MakeEditableNew then adjusts it for a new regulation.
        /// </summary>
        private void toolStrippiItemAdd_Click(object sender, EventArgs e)
        {
            string newCode0 = comtools.GenerateNewCode(this.txtEditKoodi.Text, oConnection, "Y", db.Library.Id);
            if (newCode0 != "" && newCode0 != null)
            {
                this.txtEditKoodi.Text = newCode0;
                menuItemAddAddRegulation.Enabled = false;
                menuItemEditUpdateRegulation.Enabled = false;
                menuItemDeleteRemoveRegulation.Enabled = false;
                this.toolBarButtonNewRegToggle.Pushed = true;

                if (this.toolBarButtonNewRegToggle.Pushed)
                {
                    designMode = true;
                    this.toolBarButtonModifyToggle.Pushed = false;
                    this.toolBarButtonModifyToggle.Enabled = false;
                }
                else
                {
                    designMode = false;
                    this.toolBarButtonModifyToggle.Pushed = false;
                    this.toolBarButtonModifyToggle.Enabled = true;
                }
                this.CheckDesignmode();
                this.MakeEditableNew();
            }
            else
            {
                this.toolBarButtonNewRegToggle.Pushed = false;
            }
        }

        /// <summary>
        /// Enters edit mode for the selected regulation without pressing either toggle, so saving
        /// updates rather than creates.
        /// </summary>
        private void toolStrippiItemEdit_Click(object sender, EventArgs e)
        {
            designMode = true;
            StoppingEditToolBarButtonsTrue();
            this.toolBarButtonNewRegToggle.Pushed = false;
            this.toolBarButtonModifyToggle.Pushed = false;
            menuItemEditUpdateRegulation.Enabled = false;
            menuItemAddAddRegulation.Enabled = false;
            CheckSelected();
        }

        /// <summary>
        /// Needs a regulation node to be selected. The regulation deleted is selreg, which
        /// AfterSelect set for that node.
        /// </summary>
        private void toolStrippiItemDelete_Click(object sender, EventArgs e)
        {
            bool m;
            if ((this.tvRegulations.SelectedNode == null) || !(this.tvRegulations.SelectedNode.Tag is Regulation))
            {
                return;
            }
            // jos määräyskoodin perään tulee $ niin poistetaan $ ja sen jälkeiset merkit
            if (selreg.koodi.IndexOf('$') >= 0)
            {
                // Everything from the first '$' on is cut: "AB1$2" becomes "AB1".
                selreg.koodi = selreg.koodi.Substring(0, selreg.koodi.IndexOf('$'));
            }
            if (MessageBox.Show("Haluatko varmasti poistaa määräyksen?", "", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                // Descriptions are deleted first, and settings only if that succeeded. The list
                // entry and the tree node are removed only when both deletes succeed.
                m = db.DeleteFromNPAPREGDESC(selreg, oConnection);
                if (m)
                {
                    m = db.DeleteFromNPAPREGSETTINGS(selreg, oConnection);
                }
                if (m)
                {
                    this.regus.Remove(selreg);
                    this.tvRegulations.SelectedNode.Remove();
                    ClearSelection();
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("Poisto ei onnistunut.", "Määräyksen poisto");
                    return;
                }
            }
        }

        /// <summary>
        /// Rewraps the Finnish text at 90 columns when the memo is validated. Carriage returns are
        /// removed, DoWordWrap wraps on newlines, and the breaks become CRLF again. The text is
        /// assigned only when it differs: when DoWordWrap keeps short lines as they are, "a\r\nb"
        /// becomes "a\nb", wraps back to "a\r\nb" and is left alone.
        /// </summary>
        private void memoEditSelitysFin_Validated(object sender, EventArgs e)
        {
            string output;
            string text = this.memoEditSelitysFin.Text.Replace("\r", "");
            output = CommonTools.DoWordWrap(90, text);
            output = output.Replace("\n", "\r\n");
            if (output != this.memoEditSelitysFin.Text)
            {
                this.memoEditSelitysFin.Text = output;
            }
        }

        /// <summary>
        /// Same rewrap for the Swedish text.
        /// </summary>
        private void memoEditSelitysSwe_Validated(object sender, EventArgs e)
        {
            string output;
            string text = this.memoEditSelitysSwe.Text.Replace("\r", "");
            output = CommonTools.DoWordWrap(90, text);
            output = output.Replace("\n", "\r\n");
            if (output != this.memoEditSelitysSwe.Text)
            {
                this.memoEditSelitysSwe.Text = output;
            }
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components holds the image list, main menu and context menus created with it, so
            // disposing it releases them along with the form.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LibraryEditor));
            this.splitPysty = new DevExpress.XtraEditors.SplitContainerControl();
            this.splitVaaka = new DevExpress.XtraEditors.SplitContainerControl();
            this.sBtClear = new DevExpress.XtraEditors.SimpleButton();
            this.txtEditHae = new DevExpress.XtraEditors.TextEdit();
            this.tvRegulations = new System.Windows.Forms.TreeView();
            this.contextMenuStrippi = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStrippiItemAdd = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrippiItemEdit = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrippiItemDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.chkEditKatkaisu = new DevExpress.XtraEditors.CheckEdit();
            this.groupBoxSelitys = new System.Windows.Forms.GroupBox();
            this.picBoxSelitys = new System.Windows.Forms.PictureBox();
            this.txtEditKoodi = new DevExpress.XtraEditors.TextEdit();
            this.chkEditPikavalinta = new DevExpress.XtraEditors.CheckEdit();
            this.memoEditSelitysSwe = new DevExpress.XtraEditors.MemoEdit();
            this.memoEditSelitysFin = new DevExpress.XtraEditors.MemoEdit();
            this.cmbEditMaaraystyypit = new DevExpress.XtraEditors.ComboBoxEdit();
            this.txtEditKorkeus = new DevExpress.XtraEditors.TextEdit();
            this.txtEditTaso = new DevExpress.XtraEditors.TextEdit();
            this.txtEditMuoto = new DevExpress.XtraEditors.TextEdit();
            this.groupBxTeksti = new System.Windows.Forms.GroupBox();
            this.cmbEditLisakoodi = new DevExpress.XtraEditors.ComboBoxEdit();
            this.lblPiirto = new System.Windows.Forms.Label();
            this.lblTaso = new System.Windows.Forms.Label();
            this.lblKorkeus = new System.Windows.Forms.Label();
            this.lblLisakoodi = new System.Windows.Forms.Label();
            this.lblMuoto = new System.Windows.Forms.Label();
            this.cmbEditPiirtokuvaus = new DevExpress.XtraEditors.ComboBoxEdit();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.lblTyyppi = new System.Windows.Forms.Label();
            this.lblSelitysR = new System.Windows.Forms.Label();
            this.lblSelitysS = new System.Windows.Forms.Label();
            this.lblMaaraysKoodi = new System.Windows.Forms.Label();
            this.sBtHae = new DevExpress.XtraEditors.SimpleButton();
            this.groupBoxKartta = new System.Windows.Forms.GroupBox();
            this.picBoxKartta = new System.Windows.Forms.PictureBox();
            this.toolStripMenuItemAdd = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemEdit = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.toolBarDatabase = new System.Windows.Forms.ToolBar();
            this.toolBarButtonNewRegToggle = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonModifyToggle = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonDiscardChanges = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonSaveToDataBase = new System.Windows.Forms.ToolBarButton();
            this.imageListMain = new System.Windows.Forms.ImageList(this.components);
            this.mainMenu1 = new System.Windows.Forms.MainMenu(this.components);
            this.menuItemFile = new System.Windows.Forms.MenuItem();
            this.menuItemFileConnect = new System.Windows.Forms.MenuItem();
            this.menuItemFileCloseDb = new System.Windows.Forms.MenuItem();
            this.menuItemFileViiva1 = new System.Windows.Forms.MenuItem();
            this.menuItemFileUpdateRegTree = new System.Windows.Forms.MenuItem();
            this.menuItemFileViiva2 = new System.Windows.Forms.MenuItem();
            this.menuItemLibrary = new System.Windows.Forms.MenuItem();
            this.menuItemLibraryCreateNew = new System.Windows.Forms.MenuItem();
            this.menuItemLibraryChange = new System.Windows.Forms.MenuItem();
            this.menuItemLibraryDelete = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.menuItemFileClose = new System.Windows.Forms.MenuItem();
            this.menuItemEdit = new System.Windows.Forms.MenuItem();
            this.menuItemEditUpdateRegulation = new System.Windows.Forms.MenuItem();
            this.menuItemEditDiscardChanges = new System.Windows.Forms.MenuItem();
            this.menuItemEditSaveChanges = new System.Windows.Forms.MenuItem();
            this.menuItemShow = new System.Windows.Forms.MenuItem();
            this.menuItemShowClearSearch = new System.Windows.Forms.MenuItem();
            this.menuItemAdd = new System.Windows.Forms.MenuItem();
            this.menuItem29 = new System.Windows.Forms.MenuItem();
            this.menuItemAddAddRegulation = new System.Windows.Forms.MenuItem();
            this.menuItemDelete = new System.Windows.Forms.MenuItem();
            this.menuItem32 = new System.Windows.Forms.MenuItem();
            this.menuItemDeleteRemoveRegulation = new System.Windows.Forms.MenuItem();
            this.menuItemTools = new System.Windows.Forms.MenuItem();
            this.menuItemToolsStatus = new System.Windows.Forms.MenuItem();
            this.menuItemToolsViiva1 = new System.Windows.Forms.MenuItem();
            this.menuItemToolsTrans = new System.Windows.Forms.MenuItem();
            this.menuItemToolsTransExport = new System.Windows.Forms.MenuItem();
            this.menuItemToolsTransImport = new System.Windows.Forms.MenuItem();
            this.menuItemToolsTransImportAll = new System.Windows.Forms.MenuItem();
            this.menuItemToolsTransImportNew = new System.Windows.Forms.MenuItem();
            this.menuIteToolsTransImportNewAndChanged = new System.Windows.Forms.MenuItem();
            this.menuItemHelp = new System.Windows.Forms.MenuItem();
            this.menuItemHelpHelp = new System.Windows.Forms.MenuItem();
            this.menuItemHelpAbout = new System.Windows.Forms.MenuItem();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.splitPysty)).BeginInit();
            this.splitPysty.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitVaaka)).BeginInit();
            this.splitVaaka.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtEditHae.Properties)).BeginInit();
            this.contextMenuStrippi.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chkEditKatkaisu.Properties)).BeginInit();
            this.groupBoxSelitys.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picBoxSelitys)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtEditKoodi.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkEditPikavalinta.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.memoEditSelitysSwe.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.memoEditSelitysFin.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbEditMaaraystyypit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtEditKorkeus.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtEditTaso.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtEditMuoto.Properties)).BeginInit();
            this.groupBxTeksti.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cmbEditLisakoodi.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbEditPiirtokuvaus.Properties)).BeginInit();
            this.groupBoxKartta.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picBoxKartta)).BeginInit();
            this.SuspendLayout();
            // 
            // splitPysty
            // 
            this.splitPysty.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.splitPysty.Location = new System.Drawing.Point(8, 29);
            this.splitPysty.Name = "splitPysty";
            // 
            // splitPysty.Panel1
            // 
            this.splitPysty.Panel1.Controls.Add(this.splitVaaka);
            this.splitPysty.Panel1.Text = "splitContainerControl1_Panel1";
            // 
            // splitPysty.Panel2
            // 
            this.splitPysty.Panel2.Controls.Add(this.chkEditKatkaisu);
            this.splitPysty.Panel2.Controls.Add(this.groupBoxSelitys);
            this.splitPysty.Panel2.Controls.Add(this.txtEditKoodi);
            this.splitPysty.Panel2.Controls.Add(this.chkEditPikavalinta);
            this.splitPysty.Panel2.Controls.Add(this.memoEditSelitysSwe);
            this.splitPysty.Panel2.Controls.Add(this.memoEditSelitysFin);
            this.splitPysty.Panel2.Controls.Add(this.cmbEditMaaraystyypit);
            this.splitPysty.Panel2.Controls.Add(this.txtEditKorkeus);
            this.splitPysty.Panel2.Controls.Add(this.txtEditTaso);
            this.splitPysty.Panel2.Controls.Add(this.txtEditMuoto);
            this.splitPysty.Panel2.Controls.Add(this.groupBxTeksti);
            this.splitPysty.Panel2.Controls.Add(this.lblTyyppi);
            this.splitPysty.Panel2.Controls.Add(this.lblSelitysR);
            this.splitPysty.Panel2.Controls.Add(this.lblSelitysS);
            this.splitPysty.Panel2.Controls.Add(this.lblMaaraysKoodi);
            this.splitPysty.Panel2.Controls.Add(this.sBtHae);
            this.splitPysty.Panel2.Controls.Add(this.groupBoxKartta);
            this.splitPysty.Panel2.Text = "splitPanel2";
            this.splitPysty.Size = new System.Drawing.Size(826, 599);
            this.splitPysty.SplitterPosition = 280;
            this.splitPysty.TabIndex = 4;
            this.splitPysty.Text = "splitContainerControl1";
            // 
            // splitVaaka
            // 
            this.splitVaaka.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitVaaka.Horizontal = false;
            this.splitVaaka.Location = new System.Drawing.Point(0, 0);
            this.splitVaaka.Name = "splitVaaka";
            // 
            // splitVaaka.Panel1
            // 
            this.splitVaaka.Panel1.Controls.Add(this.sBtClear);
            this.splitVaaka.Panel1.Controls.Add(this.txtEditHae);
            this.splitVaaka.Panel1.Text = "splitContainerControl2_Panel1";
            // 
            // splitVaaka.Panel2
            // 
            this.splitVaaka.Panel2.Controls.Add(this.tvRegulations);
            this.splitVaaka.Panel2.Text = "splitContainerControl2_Panel2";
            this.splitVaaka.Size = new System.Drawing.Size(280, 599);
            this.splitVaaka.SplitterPosition = 35;
            this.splitVaaka.TabIndex = 0;
            this.splitVaaka.Text = "splitContainerControl2";
            // 
            // sBtClear
            // 
            this.sBtClear.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.sBtClear.Location = new System.Drawing.Point(200, 8);
            this.sBtClear.Name = "sBtClear";
            this.sBtClear.Size = new System.Drawing.Size(75, 22);
            this.sBtClear.TabIndex = 18;
            this.sBtClear.Text = "Tyhjennä";
            this.sBtClear.Click += new System.EventHandler(this.sBtClear_Click);
            // 
            // txtEditHae
            // 
            this.txtEditHae.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtEditHae.EditValue = "Haku...";
            this.txtEditHae.EnterMoveNextControl = true;
            this.txtEditHae.Location = new System.Drawing.Point(0, 8);
            this.txtEditHae.Name = "txtEditHae";
            this.txtEditHae.Properties.ValidateOnEnterKey = true;
            this.txtEditHae.Size = new System.Drawing.Size(192, 20);
            this.txtEditHae.TabIndex = 0;
            this.txtEditHae.ToolTip = "Syötä hakuteksti";
            // 
            // tvRegulations
            // 
            this.tvRegulations.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tvRegulations.ContextMenuStrip = this.contextMenuStrippi;
            this.tvRegulations.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tvRegulations.Location = new System.Drawing.Point(0, 0);
            this.tvRegulations.Name = "tvRegulations";
            this.tvRegulations.Size = new System.Drawing.Size(280, 559);
            this.tvRegulations.TabIndex = 2;
            this.tvRegulations.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvRegulations_AfterSelect);
            this.tvRegulations.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tvRegulations_MouseDown);
            this.tvRegulations.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tvRegulations_MouseDown);
            // 
            // contextMenuStrippi
            // 
            this.contextMenuStrippi.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStrippiItemAdd,
            this.toolStrippiItemEdit,
            this.toolStrippiItemDelete});
            this.contextMenuStrippi.Name = "contextMenuStrippi";
            this.contextMenuStrippi.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.contextMenuStrippi.ShowImageMargin = false;
            this.contextMenuStrippi.Size = new System.Drawing.Size(233, 70);
            // 
            // toolStrippiItemAdd
            // 
            this.toolStrippiItemAdd.Name = "toolStrippiItemAdd";
            this.toolStrippiItemAdd.Size = new System.Drawing.Size(232, 22);
            this.toolStrippiItemAdd.Text = "Lisää uusi määräys valitun pohjalta";
            this.toolStrippiItemAdd.Click += new System.EventHandler(this.toolStrippiItemAdd_Click);
            // 
            // toolStrippiItemEdit
            // 
            this.toolStrippiItemEdit.Name = "toolStrippiItemEdit";
            this.toolStrippiItemEdit.Size = new System.Drawing.Size(232, 22);
            this.toolStrippiItemEdit.Text = "Muokkaa valittua määräystä";
            this.toolStrippiItemEdit.Click += new System.EventHandler(this.toolStrippiItemEdit_Click);
            // 
            // toolStrippiItemDelete
            // 
            this.toolStrippiItemDelete.Name = "toolStrippiItemDelete";
            this.toolStrippiItemDelete.Size = new System.Drawing.Size(232, 22);
            this.toolStrippiItemDelete.Text = "Poista valittu määräys";
            this.toolStrippiItemDelete.Click += new System.EventHandler(this.toolStrippiItemDelete_Click);
            // 
            // chkEditKatkaisu
            // 
            this.chkEditKatkaisu.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.chkEditKatkaisu.Location = new System.Drawing.Point(374, 10);
            this.chkEditKatkaisu.Name = "chkEditKatkaisu";
            this.chkEditKatkaisu.Properties.Caption = "Selitystä ei saa katkaista";
            this.chkEditKatkaisu.Properties.GlyphAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.chkEditKatkaisu.Size = new System.Drawing.Size(144, 19);
            this.chkEditKatkaisu.TabIndex = 35;
            this.chkEditKatkaisu.ToolTip = "Estää tekstin katkaisun selitysosassa.";
            // 
            // groupBoxSelitys
            // 
            this.groupBoxSelitys.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxSelitys.Controls.Add(this.picBoxSelitys);
            this.groupBoxSelitys.ForeColor = System.Drawing.Color.Black;
            this.groupBoxSelitys.Location = new System.Drawing.Point(384, 480);
            this.groupBoxSelitys.Name = "groupBoxSelitys";
            this.groupBoxSelitys.Size = new System.Drawing.Size(132, 96);
            this.groupBoxSelitys.TabIndex = 33;
            this.groupBoxSelitys.TabStop = false;
            this.groupBoxSelitys.Text = "Selitysosa";
            // 
            // picBoxSelitys
            // 
            this.picBoxSelitys.Image = ((System.Drawing.Image)(resources.GetObject("picBoxSelitys.Image")));
            this.picBoxSelitys.Location = new System.Drawing.Point(8, 16);
            this.picBoxSelitys.Name = "picBoxSelitys";
            this.picBoxSelitys.Size = new System.Drawing.Size(120, 75);
            this.picBoxSelitys.TabIndex = 1;
            this.picBoxSelitys.TabStop = false;
            // 
            // txtEditKoodi
            // 
            this.txtEditKoodi.EditValue = "";
            this.txtEditKoodi.Location = new System.Drawing.Point(112, 8);
            this.txtEditKoodi.Name = "txtEditKoodi";
            this.txtEditKoodi.Properties.ReadOnly = true;
            this.txtEditKoodi.Size = new System.Drawing.Size(122, 20);
            this.txtEditKoodi.TabIndex = 1;
            this.txtEditKoodi.ToolTip = "Määräyskoodi on peruskoodi + jokin tunniste (esim. 001-001).";
            // 
            // chkEditPikavalinta
            // 
            this.chkEditPikavalinta.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.chkEditPikavalinta.Location = new System.Drawing.Point(438, 28);
            this.chkEditPikavalinta.Name = "chkEditPikavalinta";
            this.chkEditPikavalinta.Properties.Caption = "Pikavalinta";
            this.chkEditPikavalinta.Properties.GlyphAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.chkEditPikavalinta.Size = new System.Drawing.Size(80, 19);
            this.chkEditPikavalinta.TabIndex = 32;
            this.chkEditPikavalinta.ToolTip = "Lisää määräyksen pikavalinta-listaan.";
            // 
            // memoEditSelitysSwe
            // 
            this.memoEditSelitysSwe.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.memoEditSelitysSwe.EditValue = "";
            this.memoEditSelitysSwe.Location = new System.Drawing.Point(16, 224);
            this.memoEditSelitysSwe.Name = "memoEditSelitysSwe";
            this.memoEditSelitysSwe.Properties.ReadOnly = true;
            this.memoEditSelitysSwe.Properties.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.memoEditSelitysSwe.Properties.WordWrap = false;
            this.memoEditSelitysSwe.Size = new System.Drawing.Size(502, 149);
            this.memoEditSelitysSwe.TabIndex = 3;
            this.memoEditSelitysSwe.ToolTip = "Määräyksen ruotsinkielinen teksti.";
            this.memoEditSelitysSwe.UseOptimizedRendering = true;
            this.memoEditSelitysSwe.Validated += new System.EventHandler(this.memoEditSelitysSwe_Validated);
            // 
            // memoEditSelitysFin
            // 
            this.memoEditSelitysFin.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.memoEditSelitysFin.EditValue = "";
            this.memoEditSelitysFin.Location = new System.Drawing.Point(16, 48);
            this.memoEditSelitysFin.Name = "memoEditSelitysFin";
            this.memoEditSelitysFin.Properties.Appearance.Options.UseTextOptions = true;
            this.memoEditSelitysFin.Properties.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
            this.memoEditSelitysFin.Properties.AppearanceDisabled.Options.UseTextOptions = true;
            this.memoEditSelitysFin.Properties.AppearanceDisabled.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
            this.memoEditSelitysFin.Properties.AppearanceFocused.Options.UseTextOptions = true;
            this.memoEditSelitysFin.Properties.AppearanceFocused.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
            this.memoEditSelitysFin.Properties.LinesCount = 10;
            this.memoEditSelitysFin.Properties.ReadOnly = true;
            this.memoEditSelitysFin.Properties.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.memoEditSelitysFin.Properties.WordWrap = false;
            this.memoEditSelitysFin.Size = new System.Drawing.Size(502, 149);
            this.memoEditSelitysFin.TabIndex = 2;
            this.memoEditSelitysFin.ToolTip = "Määräyksen suomenkielinen teksti.";
            this.memoEditSelitysFin.UseOptimizedRendering = true;
            this.memoEditSelitysFin.Validated += new System.EventHandler(this.memoEditSelitysFin_Validated);
            // 
            // cmbEditMaaraystyypit
            // 
            this.cmbEditMaaraystyypit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cmbEditMaaraystyypit.EditValue = "";
            this.cmbEditMaaraystyypit.Location = new System.Drawing.Point(162, 387);
            this.cmbEditMaaraystyypit.Name = "cmbEditMaaraystyypit";
            this.cmbEditMaaraystyypit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cmbEditMaaraystyypit.Properties.ReadOnly = true;
            this.cmbEditMaaraystyypit.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cmbEditMaaraystyypit.Size = new System.Drawing.Size(200, 20);
            this.cmbEditMaaraystyypit.TabIndex = 4;
            this.cmbEditMaaraystyypit.SelectedIndexChanged += new System.EventHandler(this.cmbEditMaaraystyypit_SelectedIndexChanged);
            // 
            // txtEditKorkeus
            // 
            this.txtEditKorkeus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.txtEditKorkeus.EditValue = "";
            this.txtEditKorkeus.Location = new System.Drawing.Point(162, 490);
            this.txtEditKorkeus.Name = "txtEditKorkeus";
            this.txtEditKorkeus.Properties.MaxLength = 5;
            this.txtEditKorkeus.Properties.ReadOnly = true;
            this.txtEditKorkeus.Size = new System.Drawing.Size(200, 20);
            this.txtEditKorkeus.TabIndex = 7;
            // 
            // txtEditTaso
            // 
            this.txtEditTaso.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.txtEditTaso.EditValue = "";
            this.txtEditTaso.Location = new System.Drawing.Point(162, 466);
            this.txtEditTaso.Name = "txtEditTaso";
            this.txtEditTaso.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.txtEditTaso.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.txtEditTaso.Properties.MaxLength = 4;
            this.txtEditTaso.Properties.ReadOnly = true;
            this.txtEditTaso.Size = new System.Drawing.Size(200, 20);
            this.txtEditTaso.TabIndex = 6;
            // 
            // txtEditMuoto
            // 
            this.txtEditMuoto.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.txtEditMuoto.EditValue = "";
            this.txtEditMuoto.Location = new System.Drawing.Point(162, 442);
            this.txtEditMuoto.Name = "txtEditMuoto";
            this.txtEditMuoto.Properties.MaxLength = 20;
            this.txtEditMuoto.Properties.ReadOnly = true;
            this.txtEditMuoto.Size = new System.Drawing.Size(200, 20);
            this.txtEditMuoto.TabIndex = 5;
            // 
            // groupBxTeksti
            // 
            this.groupBxTeksti.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.groupBxTeksti.Controls.Add(this.cmbEditLisakoodi);
            this.groupBxTeksti.Controls.Add(this.lblPiirto);
            this.groupBxTeksti.Controls.Add(this.lblTaso);
            this.groupBxTeksti.Controls.Add(this.lblKorkeus);
            this.groupBxTeksti.Controls.Add(this.lblLisakoodi);
            this.groupBxTeksti.Controls.Add(this.lblMuoto);
            this.groupBxTeksti.Controls.Add(this.cmbEditPiirtokuvaus);
            this.groupBxTeksti.Controls.Add(this.menuStrip1);
            this.groupBxTeksti.Location = new System.Drawing.Point(16, 416);
            this.groupBxTeksti.Name = "groupBxTeksti";
            this.groupBxTeksti.Size = new System.Drawing.Size(360, 160);
            this.groupBxTeksti.TabIndex = 16;
            this.groupBxTeksti.TabStop = false;
            // 
            // cmbEditLisakoodi
            // 
            this.cmbEditLisakoodi.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cmbEditLisakoodi.EditValue = "";
            this.cmbEditLisakoodi.Location = new System.Drawing.Point(146, 98);
            this.cmbEditLisakoodi.Name = "cmbEditLisakoodi";
            this.cmbEditLisakoodi.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cmbEditLisakoodi.Properties.DropDownRows = 25;
            this.cmbEditLisakoodi.Properties.ReadOnly = true;
            this.cmbEditLisakoodi.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cmbEditLisakoodi.Size = new System.Drawing.Size(200, 20);
            this.cmbEditLisakoodi.TabIndex = 14;
            this.cmbEditLisakoodi.SelectedIndexChanged += new System.EventHandler(this.cmbEditLisakoodi_SelectedIndexChanged_1);
            // 
            // lblPiirto
            // 
            this.lblPiirto.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblPiirto.Location = new System.Drawing.Point(6, 122);
            this.lblPiirto.Name = "lblPiirto";
            this.lblPiirto.Size = new System.Drawing.Size(138, 20);
            this.lblPiirto.TabIndex = 13;
            this.lblPiirto.Text = "Selitysosan piirtokuvaus:";
            this.lblPiirto.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblTaso
            // 
            this.lblTaso.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblTaso.Location = new System.Drawing.Point(6, 50);
            this.lblTaso.Name = "lblTaso";
            this.lblTaso.Size = new System.Drawing.Size(138, 20);
            this.lblTaso.TabIndex = 10;
            this.lblTaso.Text = "Kartan tasonimen alkuosa:";
            this.lblTaso.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblKorkeus
            // 
            this.lblKorkeus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblKorkeus.Location = new System.Drawing.Point(6, 74);
            this.lblKorkeus.Name = "lblKorkeus";
            this.lblKorkeus.Size = new System.Drawing.Size(138, 20);
            this.lblKorkeus.TabIndex = 11;
            this.lblKorkeus.Text = "Tekstikorkeus [mm]:";
            this.lblKorkeus.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblLisakoodi
            // 
            this.lblLisakoodi.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblLisakoodi.Location = new System.Drawing.Point(6, 98);
            this.lblLisakoodi.Name = "lblLisakoodi";
            this.lblLisakoodi.Size = new System.Drawing.Size(138, 20);
            this.lblLisakoodi.TabIndex = 12;
            this.lblLisakoodi.Text = "Kartan piirtokuvaus:";
            this.lblLisakoodi.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblMuoto
            // 
            this.lblMuoto.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblMuoto.Location = new System.Drawing.Point(6, 26);
            this.lblMuoto.Name = "lblMuoto";
            this.lblMuoto.Size = new System.Drawing.Size(138, 20);
            this.lblMuoto.TabIndex = 9;
            this.lblMuoto.Text = "Karttaan tuleva teksti:";
            this.lblMuoto.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // cmbEditPiirtokuvaus
            // 
            this.cmbEditPiirtokuvaus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cmbEditPiirtokuvaus.EditValue = "";
            this.cmbEditPiirtokuvaus.Location = new System.Drawing.Point(146, 122);
            this.cmbEditPiirtokuvaus.Name = "cmbEditPiirtokuvaus";
            this.cmbEditPiirtokuvaus.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cmbEditPiirtokuvaus.Properties.DropDownRows = 100;
            this.cmbEditPiirtokuvaus.Properties.ReadOnly = true;
            this.cmbEditPiirtokuvaus.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cmbEditPiirtokuvaus.Size = new System.Drawing.Size(200, 20);
            this.cmbEditPiirtokuvaus.TabIndex = 9;
            this.cmbEditPiirtokuvaus.SelectedIndexChanged += new System.EventHandler(this.cmbEditPiirtokuvaus_SelectedIndexChanged_1);
            // 
            // menuStrip1
            // 
            this.menuStrip1.ContextMenuStrip = this.contextMenuStrippi;
            this.menuStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
            this.menuStrip1.Location = new System.Drawing.Point(3, 16);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(354, 23);
            this.menuStrip1.TabIndex = 15;
            this.menuStrip1.Text = "menuStrip1";
            this.menuStrip1.Visible = false;
            // 
            // lblTyyppi
            // 
            this.lblTyyppi.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblTyyppi.Location = new System.Drawing.Point(50, 387);
            this.lblTyyppi.Name = "lblTyyppi";
            this.lblTyyppi.Size = new System.Drawing.Size(114, 19);
            this.lblTyyppi.TabIndex = 7;
            this.lblTyyppi.Text = "Kaavamääräystyyppi:";
            this.lblTyyppi.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblSelitysR
            // 
            this.lblSelitysR.Location = new System.Drawing.Point(16, 208);
            this.lblSelitysR.Name = "lblSelitysR";
            this.lblSelitysR.Size = new System.Drawing.Size(202, 18);
            this.lblSelitysR.TabIndex = 4;
            this.lblSelitysR.Text = "Förklaring:";
            this.lblSelitysR.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblSelitysS
            // 
            this.lblSelitysS.Location = new System.Drawing.Point(16, 32);
            this.lblSelitysS.Name = "lblSelitysS";
            this.lblSelitysS.Size = new System.Drawing.Size(202, 18);
            this.lblSelitysS.TabIndex = 3;
            this.lblSelitysS.Text = "Merkinnän selitys:";
            this.lblSelitysS.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblMaaraysKoodi
            // 
            this.lblMaaraysKoodi.Location = new System.Drawing.Point(16, 8);
            this.lblMaaraysKoodi.Name = "lblMaaraysKoodi";
            this.lblMaaraysKoodi.Size = new System.Drawing.Size(98, 21);
            this.lblMaaraysKoodi.TabIndex = 2;
            this.lblMaaraysKoodi.Text = "Määräysnumero:";
            this.lblMaaraysKoodi.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // sBtHae
            // 
            this.sBtHae.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.sBtHae.Location = new System.Drawing.Point(240, 8);
            this.sBtHae.Name = "sBtHae";
            this.sBtHae.Size = new System.Drawing.Size(40, 22);
            this.sBtHae.TabIndex = 17;
            this.sBtHae.Text = "Hae";
            this.sBtHae.ToolTip = "Hakee annettua merkkijonoa";
            this.sBtHae.Visible = false;
            // 
            // groupBoxKartta
            // 
            this.groupBoxKartta.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxKartta.Controls.Add(this.picBoxKartta);
            this.groupBoxKartta.ForeColor = System.Drawing.Color.Black;
            this.groupBoxKartta.Location = new System.Drawing.Point(384, 379);
            this.groupBoxKartta.Name = "groupBoxKartta";
            this.groupBoxKartta.Size = new System.Drawing.Size(132, 96);
            this.groupBoxKartta.TabIndex = 34;
            this.groupBoxKartta.TabStop = false;
            this.groupBoxKartta.Text = "Kartta";
            // 
            // picBoxKartta
            // 
            this.picBoxKartta.Image = ((System.Drawing.Image)(resources.GetObject("picBoxKartta.Image")));
            this.picBoxKartta.Location = new System.Drawing.Point(8, 16);
            this.picBoxKartta.Name = "picBoxKartta";
            this.picBoxKartta.Size = new System.Drawing.Size(120, 75);
            this.picBoxKartta.TabIndex = 0;
            this.picBoxKartta.TabStop = false;
            // 
            // toolStripMenuItemAdd
            // 
            this.toolStripMenuItemAdd.Name = "toolStripMenuItemAdd";
            this.toolStripMenuItemAdd.Size = new System.Drawing.Size(32, 19);
            // 
            // toolStripMenuItemEdit
            // 
            this.toolStripMenuItemEdit.Name = "toolStripMenuItemEdit";
            this.toolStripMenuItemEdit.Size = new System.Drawing.Size(32, 19);
            // 
            // toolStripMenuItemDelete
            // 
            this.toolStripMenuItemDelete.Name = "toolStripMenuItemDelete";
            this.toolStripMenuItemDelete.Size = new System.Drawing.Size(32, 19);
            // 
            // toolBarDatabase
            // 
            this.toolBarDatabase.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.toolBarButtonNewRegToggle,
            this.toolBarButtonModifyToggle,
            this.toolBarButtonDiscardChanges,
            this.toolBarButtonSaveToDataBase});
            this.toolBarDatabase.DropDownArrows = true;
            this.toolBarDatabase.ImageList = this.imageListMain;
            this.toolBarDatabase.Location = new System.Drawing.Point(0, 0);
            this.toolBarDatabase.Name = "toolBarDatabase";
            this.toolBarDatabase.ShowToolTips = true;
            this.toolBarDatabase.Size = new System.Drawing.Size(842, 28);
            this.toolBarDatabase.TabIndex = 3;
            this.toolBarDatabase.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBarDatabase_ButtonClick);
            // 
            // toolBarButtonNewRegToggle
            // 
            this.toolBarButtonNewRegToggle.ImageIndex = 3;
            this.toolBarButtonNewRegToggle.Name = "toolBarButtonNewRegToggle";
            this.toolBarButtonNewRegToggle.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            this.toolBarButtonNewRegToggle.Tag = "toolBarButtonNewRegToggle";
            this.toolBarButtonNewRegToggle.ToolTipText = "Tee uusi määräys valitun pohjalta";
            // 
            // toolBarButtonModifyToggle
            // 
            this.toolBarButtonModifyToggle.Enabled = false;
            this.toolBarButtonModifyToggle.ImageIndex = 0;
            this.toolBarButtonModifyToggle.Name = "toolBarButtonModifyToggle";
            this.toolBarButtonModifyToggle.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            this.toolBarButtonModifyToggle.Tag = "toolBarButtonModifyToggle";
            this.toolBarButtonModifyToggle.ToolTipText = "Muokkaa valittua määräystä";
            // 
            // toolBarButtonDiscardChanges
            // 
            this.toolBarButtonDiscardChanges.Enabled = false;
            this.toolBarButtonDiscardChanges.ImageIndex = 1;
            this.toolBarButtonDiscardChanges.Name = "toolBarButtonDiscardChanges";
            this.toolBarButtonDiscardChanges.Tag = "toolBarButtonDiscardChanges";
            this.toolBarButtonDiscardChanges.ToolTipText = "Hylkää muutokset";
            // 
            // toolBarButtonSaveToDataBase
            // 
            this.toolBarButtonSaveToDataBase.Enabled = false;
            this.toolBarButtonSaveToDataBase.ImageIndex = 2;
            this.toolBarButtonSaveToDataBase.Name = "toolBarButtonSaveToDataBase";
            this.toolBarButtonSaveToDataBase.Tag = "toolBarButtonSaveToDataBase";
            this.toolBarButtonSaveToDataBase.ToolTipText = "Tallenna muutokset";
            // 
            // imageListMain
            // 
            this.imageListMain.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListMain.ImageStream")));
            this.imageListMain.TransparentColor = System.Drawing.Color.Silver;
            this.imageListMain.Images.SetKeyName(0, "");
            this.imageListMain.Images.SetKeyName(1, "");
            this.imageListMain.Images.SetKeyName(2, "");
            this.imageListMain.Images.SetKeyName(3, "");
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemFile,
            this.menuItemEdit,
            this.menuItemShow,
            this.menuItemAdd,
            this.menuItemDelete,
            this.menuItemTools,
            this.menuItemHelp});
            // 
            // menuItemFile
            // 
            this.menuItemFile.Index = 0;
            this.menuItemFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemFileConnect,
            this.menuItemFileCloseDb,
            this.menuItemFileViiva1,
            this.menuItemFileUpdateRegTree,
            this.menuItemFileViiva2,
            this.menuItemLibrary,
            this.menuItem2,
            this.menuItemFileClose});
            this.menuItemFile.Text = "Tiedosto";
            // 
            // menuItemFileConnect
            // 
            this.menuItemFileConnect.Index = 0;
            this.menuItemFileConnect.Text = "Yhdistä tietokantaan";
            this.menuItemFileConnect.Click += new System.EventHandler(this.menuItemFileConnect_Click_1);
            // 
            // menuItemFileCloseDb
            // 
            this.menuItemFileCloseDb.Index = 1;
            this.menuItemFileCloseDb.Text = "Sulje tietokantayhteys";
            this.menuItemFileCloseDb.Click += new System.EventHandler(this.menuItemFileCloseDb_Click);
            // 
            // menuItemFileViiva1
            // 
            this.menuItemFileViiva1.Index = 2;
            this.menuItemFileViiva1.Text = "-";
            // 
            // menuItemFileUpdateRegTree
            // 
            this.menuItemFileUpdateRegTree.Index = 3;
            this.menuItemFileUpdateRegTree.Text = "Päivitä määräysluettelo";
            this.menuItemFileUpdateRegTree.Click += new System.EventHandler(this.menuItemFileUpdateRegTree_Click);
            // 
            // menuItemFileViiva2
            // 
            this.menuItemFileViiva2.Index = 4;
            this.menuItemFileViiva2.Text = "-";
            // 
            // menuItemLibrary
            // 
            this.menuItemLibrary.Index = 5;
            this.menuItemLibrary.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemLibraryCreateNew,
            this.menuItemLibraryChange,
            this.menuItemLibraryDelete});
            this.menuItemLibrary.Text = "Kirjastot";
            // 
            // menuItemLibraryCreateNew
            // 
            this.menuItemLibraryCreateNew.Index = 0;
            this.menuItemLibraryCreateNew.Text = "Luo uusi kirjasto";
            this.menuItemLibraryCreateNew.Click += new System.EventHandler(this.menuItemLibraryCreateNew_Click);
            // 
            // menuItemLibraryChange
            // 
            this.menuItemLibraryChange.Index = 1;
            this.menuItemLibraryChange.Text = "Vaihda kirjasto";
            this.menuItemLibraryChange.Click += new System.EventHandler(this.menuItemLibraryChange_Click);
            // 
            // menuItemLibraryDelete
            // 
            this.menuItemLibraryDelete.Index = 2;
            this.menuItemLibraryDelete.Text = "Poista kirjasto";
            this.menuItemLibraryDelete.Click += new System.EventHandler(this.menuItemLibraryDelete_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 6;
            this.menuItem2.Text = "-";
            // 
            // menuItemFileClose
            // 
            this.menuItemFileClose.Index = 7;
            this.menuItemFileClose.Text = "Sulje";
            this.menuItemFileClose.Click += new System.EventHandler(this.menuItemFileClose_Click);
            // 
            // menuItemEdit
            // 
            this.menuItemEdit.Index = 1;
            this.menuItemEdit.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemEditUpdateRegulation,
            this.menuItemEditDiscardChanges,
            this.menuItemEditSaveChanges});
            this.menuItemEdit.Text = "Muokkaa";
            // 
            // menuItemEditUpdateRegulation
            // 
            this.menuItemEditUpdateRegulation.Enabled = false;
            this.menuItemEditUpdateRegulation.Index = 0;
            this.menuItemEditUpdateRegulation.Text = "Muokkaa valittua määräystä";
            this.menuItemEditUpdateRegulation.Click += new System.EventHandler(this.menuItemEditUpdateRegulation_Click);
            // 
            // menuItemEditDiscardChanges
            // 
            this.menuItemEditDiscardChanges.Enabled = false;
            this.menuItemEditDiscardChanges.Index = 1;
            this.menuItemEditDiscardChanges.Text = "Hylkää muutokset";
            this.menuItemEditDiscardChanges.Click += new System.EventHandler(this.menuItemEditDiscardChanges_Click);
            // 
            // menuItemEditSaveChanges
            // 
            this.menuItemEditSaveChanges.Enabled = false;
            this.menuItemEditSaveChanges.Index = 2;
            this.menuItemEditSaveChanges.Text = "Tallenna muutokset";
            this.menuItemEditSaveChanges.Click += new System.EventHandler(this.menuItemEditSaveChanges_Click);
            // 
            // menuItemShow
            // 
            this.menuItemShow.Index = 2;
            this.menuItemShow.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemShowClearSearch});
            this.menuItemShow.Text = "Näytä";
            // 
            // menuItemShowClearSearch
            // 
            this.menuItemShowClearSearch.Index = 0;
            this.menuItemShowClearSearch.Text = "Poista kaikki rajaukset";
            this.menuItemShowClearSearch.Click += new System.EventHandler(this.menuItemShowClearSearch_Click);
            // 
            // menuItemAdd
            // 
            this.menuItemAdd.Index = 3;
            this.menuItemAdd.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem29,
            this.menuItemAddAddRegulation});
            this.menuItemAdd.Text = "Lisää";
            // 
            // menuItem29
            // 
            this.menuItem29.Enabled = false;
            this.menuItem29.Index = 0;
            this.menuItem29.Text = "Lisää käyttötarkoitus";
            this.menuItem29.Visible = false;
            // 
            // menuItemAddAddRegulation
            // 
            this.menuItemAddAddRegulation.Enabled = false;
            this.menuItemAddAddRegulation.Index = 1;
            this.menuItemAddAddRegulation.Text = "Lisää uusi määräys valitun pohjalta";
            this.menuItemAddAddRegulation.Click += new System.EventHandler(this.menuItemAddAddRegulation_Click);
            // 
            // menuItemDelete
            // 
            this.menuItemDelete.Index = 4;
            this.menuItemDelete.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem32,
            this.menuItemDeleteRemoveRegulation});
            this.menuItemDelete.Text = "Poista";
            // 
            // menuItem32
            // 
            this.menuItem32.Enabled = false;
            this.menuItem32.Index = 0;
            this.menuItem32.Text = "Poista käyttötarkoitus";
            this.menuItem32.Visible = false;
            // 
            // menuItemDeleteRemoveRegulation
            // 
            this.menuItemDeleteRemoveRegulation.Enabled = false;
            this.menuItemDeleteRemoveRegulation.Index = 1;
            this.menuItemDeleteRemoveRegulation.Text = "Poista valittu määräys";
            this.menuItemDeleteRemoveRegulation.Click += new System.EventHandler(this.menuItemDeleteRemoveRegulation_Click);
            // 
            // menuItemTools
            // 
            this.menuItemTools.Index = 5;
            this.menuItemTools.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemToolsStatus,
            this.menuItemToolsViiva1,
            this.menuItemToolsTrans});
            this.menuItemTools.Text = "Työkalut";
            // 
            // menuItemToolsStatus
            // 
            this.menuItemToolsStatus.Index = 0;
            this.menuItemToolsStatus.Text = "Tietokannan tila";
            this.menuItemToolsStatus.Click += new System.EventHandler(this.menuItemToolsStatus_Click);
            // 
            // menuItemToolsViiva1
            // 
            this.menuItemToolsViiva1.Index = 1;
            this.menuItemToolsViiva1.Text = "-";
            // 
            // menuItemToolsTrans
            // 
            this.menuItemToolsTrans.Index = 2;
            this.menuItemToolsTrans.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemToolsTransExport,
            this.menuItemToolsTransImport});
            this.menuItemToolsTrans.Text = "Tiedonsiirto";
            // 
            // menuItemToolsTransExport
            // 
            this.menuItemToolsTransExport.Index = 0;
            this.menuItemToolsTransExport.Text = "Kirjoitus";
            this.menuItemToolsTransExport.Click += new System.EventHandler(this.menuItemToolsTransExport_Click);
            // 
            // menuItemToolsTransImport
            // 
            this.menuItemToolsTransImport.Index = 1;
            this.menuItemToolsTransImport.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemToolsTransImportAll,
            this.menuItemToolsTransImportNew,
            this.menuIteToolsTransImportNewAndChanged});
            this.menuItemToolsTransImport.Text = "Luku";
            // 
            // menuItemToolsTransImportAll
            // 
            this.menuItemToolsTransImportAll.Index = 0;
            this.menuItemToolsTransImportAll.Text = "Kaikki määräykset";
            this.menuItemToolsTransImportAll.Click += new System.EventHandler(this.menuItemToolsTransImportAll_Click);
            // 
            // menuItemToolsTransImportNew
            // 
            this.menuItemToolsTransImportNew.Index = 1;
            this.menuItemToolsTransImportNew.Text = "Uudet määräykset";
            this.menuItemToolsTransImportNew.Click += new System.EventHandler(this.menuItemToolsTransImportNew_Click);
            // 
            // menuIteToolsTransImportNewAndChanged
            // 
            this.menuIteToolsTransImportNewAndChanged.Index = 2;
            this.menuIteToolsTransImportNewAndChanged.Text = "Uudet ja muuttuneet";
            this.menuIteToolsTransImportNewAndChanged.Click += new System.EventHandler(this.menuIteToolsTransImportNewAndChanged_Click);
            // 
            // menuItemHelp
            // 
            this.menuItemHelp.Index = 6;
            this.menuItemHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemHelpHelp,
            this.menuItemHelpAbout});
            this.menuItemHelp.Text = "Ohje";
            // 
            // menuItemHelpHelp
            // 
            this.menuItemHelpHelp.Index = 0;
            this.menuItemHelpHelp.Text = "Ohje";
            this.menuItemHelpHelp.Click += new System.EventHandler(this.menuItemHelpHelp_Click);
            // 
            // menuItemHelpAbout
            // 
            this.menuItemHelpAbout.Index = 1;
            this.menuItemHelpAbout.Text = "Tietoa ohjelmasta";
            this.menuItemHelpAbout.Click += new System.EventHandler(this.menuItemHelpAbout_Click);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.contextMenuStrip1.ShowImageMargin = false;
            this.contextMenuStrip1.Size = new System.Drawing.Size(36, 4);
            // 
            // LibraryEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(842, 663);
            this.Controls.Add(this.splitPysty);
            this.Controls.Add(this.toolBarDatabase);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.Menu = this.mainMenu1;
            this.Name = "LibraryEditor";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Beldalio yleiskaavamääräystietokanta";
            this.Load += new System.EventHandler(this.LibraryEditor_Load);
            ((System.ComponentModel.ISupportInitialize)(this.splitPysty)).EndInit();
            this.splitPysty.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitVaaka)).EndInit();
            this.splitVaaka.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.txtEditHae.Properties)).EndInit();
            this.contextMenuStrippi.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.chkEditKatkaisu.Properties)).EndInit();
            this.groupBoxSelitys.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picBoxSelitys)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtEditKoodi.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkEditPikavalinta.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.memoEditSelitysSwe.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.memoEditSelitysFin.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbEditMaaraystyypit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtEditKorkeus.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtEditTaso.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtEditMuoto.Properties)).EndInit();
            this.groupBxTeksti.ResumeLayout(false);
            this.groupBxTeksti.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cmbEditLisakoodi.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbEditPiirtokuvaus.Properties)).EndInit();
            this.groupBoxKartta.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picBoxKartta)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion


    }
}
