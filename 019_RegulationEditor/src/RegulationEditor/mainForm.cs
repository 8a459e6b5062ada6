/*
 * Main window of a Windows Forms editor for planning regulations kept in an Oracle database. Main
 * first loads four drawing-code XML files and refuses to start if any of them fails to load. The
 * Load handler then logs on, checks the database version and has CommonTools fill the static
 * regulation list, which DrawRegulationTree turns into the tree, optionally filtered by the search
 * box. Selecting a node makes its Regulation the selreg, and ShowSelected fills the detail fields
 * by decoding its space-separated Kuvaus record into layer, type, height and drawing codes. The
 * static designMode flag, the toolbar toggles and the Make* methods switch the panel between a
 * locked view and editing; saving rebuilds Kuvaus with parsiKuvausMaarays or
 * parsiKuvausKayttotark, writes through SavingDatabase and reloads the list from the database.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using System.IO;
using System.Xml;
using System.Text;
using NPRegulationLibraryEditor;

namespace RegulationEditor
{
    /// <summary>
    /// Connection data, the regulation lists and the edit flags are static, so they are shared by
    /// every instance and can be read by other classes without a form reference. The regulation
    /// currently shown in the panel is kept per instance in selreg.
    /// </summary>
    public class mainForm : System.Windows.Forms.Form
    {
        private System.Windows.Forms.MainMenu mainMenu1;
        /// <summary>
        /// Read by CheckDesignmode and CheckSelected. While true, those calls switch the panel to
        /// MakeEditable; while false, they return it to a read-only view. It is set by the toolbar
        /// toggles and the add and modify menu handlers, and cleared by discard and by releasing a
        /// toggle.
        /// </summary>
        private static bool designMode = false;
        /// <summary>
        /// True only while menuItemAddRegulation_Click sets up a new regulation. While it is true,
        /// tvRegulations_AfterSelect still rebuilds the combo boxes and blanks the text fields, but
        /// it skips the read-only switch and does not replace selreg.
        /// </summary>
        private static bool lisays = false;
        /// <summary>
        /// ShowSelected raises this flag around its own programmatic change of SelectedNode.
        /// tvRegulations_AfterSelect returns at once while it is set, so the handler does not
        /// rebuild the panel and call ShowSelected again in the middle of the first call.
        /// </summary>
        private static bool isSelecting = false; // estetään tyhjentävän haun kanssa yhtä aikaa valituksenmuutos jolloin IndexOutOfRangeException

        /// <summary>
        /// Assigned false at the start of the constructor and read later in the same constructor to
        /// decide whether the classification combo boxes, their label and the classified-tree check
        /// box stay visible.
        /// </summary>
        public static bool torsaniaversio;
        /// <summary>
        /// Shared helper for loading the list, building and finding tree nodes, parsing numbers and
        /// legends, validating input and holding the class lookup dictionaries. It is assigned at
        /// the end of the constructor, so code that runs before that point must not use it.
        /// </summary>
        private CommonTools comtools;

        //tietokantatiedot
        public static string userName;
        public static string passWord;
        public static string databaseName;
        public static string textLanguage;
        /// <summary>
        /// Connection returned by rdb.Logon in OpenDatabase. A null result makes the form close.
        /// The same connection object is passed to every list load, save, delete and new-code
        /// dialog.
        /// </summary>
        public static System.Data.OracleClient.OracleConnection oConnection;
        public static string userLanguage;
        public static string dbVersion;
        public static string dbType;
        public static string dbLanguage;
        public static string dbInfo;
        public static string rootDirectory;
        /// <summary>
        /// Caption name of the connected database in 'user@source' form, copied from kannannimi in
        /// OpenDatabase.
        /// </summary>
        public static string tietoKanta;

        /// <summary>
        /// Database version as a decimal string with a dot separator, computed in OpenDatabase from
        /// the major and minor parts and also copied to CommonTools.TietoKantaVersio.
        /// </summary>
        public static string tietoKantaVersio;
        public static int regulationsCount;


        private System.Windows.Forms.MenuItem menuItem29;
        private System.Windows.Forms.MenuItem menuItem32;
        public System.Windows.Forms.ToolBarButton toolBarButtonModifyToggle;
        public System.Windows.Forms.ToolBarButton toolBarButtonDiscardChanges;
        public System.Windows.Forms.ToolBarButton toolBarButtonSaveToDataBase;

        private System.Windows.Forms.ImageList imageListMain;
        private System.Windows.Forms.TreeView treeViewRegulations;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolBarButton toolBarButtonNewRegToggle;
        private System.Windows.Forms.Label lblHelper;
        private System.Windows.Forms.MenuItem menuItemFile;
        private System.Windows.Forms.MenuItem menuItemFileCloseDb;
        private System.Windows.Forms.MenuItem menuItemFileClose;
        private System.Windows.Forms.MenuItem menuItemEdit;
        private System.Windows.Forms.MenuItem menuItemEditUpdateRegulation;
        private System.Windows.Forms.MenuItem menuItemEditDiscardChanges;
        private System.Windows.Forms.MenuItem menuItemEditSaveChanges;
        private System.Windows.Forms.MenuItem menuItemShow;
        private System.Windows.Forms.MenuItem menuItemShowClearSearch;
        private System.Windows.Forms.MenuItem menuItemAdd;
        private System.Windows.Forms.MenuItem menuItemAddAddRegulation;
        private System.Windows.Forms.MenuItem menuItemDelete;
        private System.Windows.Forms.MenuItem menuItemDeleteRemoveRegulation;
        private System.Windows.Forms.MenuItem menuItemTools;
        private System.Windows.Forms.MenuItem menuItemHelp;
        private System.Windows.Forms.MenuItem menuItemHelpHelp;
        private System.Windows.Forms.MenuItem menuItemHelpAbout;
        private System.Windows.Forms.MenuItem menuItemFileConnect;
        private System.Windows.Forms.MenuItem menuItemFileUpdateRegTree; 
        private System.Data.DataTable dataTableKartanPiirtoKuvaus;
        private System.Data.DataColumn dataColPiirtokoodi;
        private System.Data.DataColumn dataColPiirtokuvaus; 

        private SelitysosanPiirtoKuvausViivaDs selitysosanPiirtoKuvausViivaDs2;
        private SelitysosanPiirtoKuvausMuutDs selitysosanPiirtoKuvausMuutDs1;

        private KartanPiirtoKuvausMuutDs kartanPiirtoKuvausMuutDs1;
        private KartanPiirtoKuvausViivaDs kartanPiirtoKuvausViivaDs2;
        private KartanPiirtoKuvausViivaDs kartanPiirtoKuvausViivaDs1;
        private KartanPiirtoKuvausViivaDs kartanPiirtoKuvausViivaDs4;
        private System.Windows.Forms.MenuItem menuItemFileViiva1;
        private System.Windows.Forms.MenuItem menuItemFileViiva2;
        private System.Windows.Forms.MenuItem menuItemToolsStatus;
        private System.Windows.Forms.MenuItem menuItemToolsViiva1;
        private System.Data.DataSet dataSetRegulations;
        private System.Data.DataTable dataTableRegulations;
        private System.Windows.Forms.MenuItem menuItemToolsTrans;
        private System.Windows.Forms.MenuItem menuItemToolsTransExport;
        private System.Windows.Forms.MenuItem menuItemToolsTransImport;
        public System.Windows.Forms.ContextMenu contextMenuInTree;
        private System.Windows.Forms.MenuItem menuIteToolsTransImportAll;
        private System.Windows.Forms.MenuItem menuIteToolsTransImportNew;
        private System.Windows.Forms.MenuItem menuIteToolsTransImportNewAndChanged;
        private System.Windows.Forms.MenuItem menuItemFileExport;
        private System.Windows.Forms.GroupBox groupBoxKartta;
        private System.Windows.Forms.PictureBox picBoxKartta;
        private System.Windows.Forms.ToolBar toolBarDatabase;
        /// <summary>
        /// Full regulation list. comtools.WriteRegulationsTree receives it by ref, so a call may
        /// replace the list object. DrawRegulationTree draws from it unless it is told to draw
        /// search results.
        /// </summary>
        public static List<Regulation> regus;
        /// <summary>
        /// Search results. The list is created once and cleared on each later search. It holds the
        /// same Regulation objects as regus, so a change made through either list is visible in
        /// both.
        /// </summary>
        public static List<Regulation> haetutRegus;
        /// <summary>
        /// Set by SearchFromRegulationsTree before it passes the flag to DrawRegulationTree, which
        /// receives its own parameter of the same name.
        /// </summary>
        private bool haettu;
        public static DateTime dataTime;
        /// <summary>
        /// Regulation currently shown in the panel, taken from the selected node's Tag.
        /// UpdateSelectedRegulation, parsiKuvausMaarays, parsiKuvausKayttotark, the type-change
        /// handler and the quick-pick handler all write into this object directly.
        /// </summary>
        private Regulation selreg;
        /// <summary>
        /// A fresh instance is made on every regulation selection; the save and delete paths create
        /// their own local SavingDatabase objects instead of using this one.
        /// </summary>
        private SavingDatabase saving;
        private DevExpress.XtraEditors.SimpleButton sBtHae;
        private System.Windows.Forms.Label lblMaaraysKoodi;
        private System.Windows.Forms.Label lblSelitysS;
        private System.Windows.Forms.Label lblSelitysR;
        private System.Windows.Forms.Label lblTyyppi;
        private System.Windows.Forms.GroupBox groupBxTeksti;
        private DevExpress.XtraEditors.ComboBoxEdit cmbEditLisakoodi;
        private System.Windows.Forms.Label lblPiirto;
        private System.Windows.Forms.Label lblTaso;
        private System.Windows.Forms.Label lblKorkeus;
        private System.Windows.Forms.Label lblLisakoodi;
        private System.Windows.Forms.Label lblMuoto;
        private DevExpress.XtraEditors.ComboBoxEdit cmbEditPiirtokuvaus;
        private DevExpress.XtraEditors.TextEdit txtEditMuoto;
        private DevExpress.XtraEditors.TextEdit txtEditTaso;
        private DevExpress.XtraEditors.TextEdit txtEditKorkeus;
        private DevExpress.XtraEditors.ComboBoxEdit cmbEditMaaraystyypit;
        private DevExpress.XtraEditors.MemoEdit memoEditSelitysFin;
        private DevExpress.XtraEditors.MemoEdit memoEditSelitysSwe;
        private DevExpress.XtraEditors.CheckEdit chkEditPikavalinta;
        private DevExpress.XtraEditors.TextEdit txtEditKoodi;
        private System.Windows.Forms.GroupBox groupBoxSelitys;
        private System.Windows.Forms.PictureBox picBoxSelitys;
        private DevExpress.XtraEditors.CheckEdit chkEditKatkaisu;
        private DevExpress.XtraEditors.CheckEdit checkEditPassiivinen;
        private DevExpress.XtraEditors.SplitContainerControl splitPysty;
        private DevExpress.XtraEditors.SplitContainerControl splitVaaka;
        private DevExpress.XtraEditors.SimpleButton sBtClear;
        private DevExpress.XtraEditors.TextEdit txtEditHae;
        private System.Windows.Forms.TreeView tvRegulations;
        private System.Windows.Forms.Label lblInfo;
        private DevExpress.XtraEditors.MemoEdit memoEditInfo;
        private DevExpress.XtraEditors.CheckEdit checkEditTreeClassified;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEditSubClass;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEditMainClass;
        private System.Windows.Forms.Label lblClassification;
        private DevExpress.XtraEditors.CheckEdit checkEditKaavakohtainen;
        

        /// <summary>
        /// Instance accessor over the static list, so assigning through it changes the list seen by
        /// every form instance. The close-database handler clears the list through it.
        /// </summary>
        public List<Regulation> Regus
        {
            get { return regus; }
            set { regus = value; }
        }


        /// <summary>
        /// Cleared, together with arrkayt, when the database connection is closed.
        /// </summary>
        private ArrayList arrmaar = new ArrayList();
        private ArrayList arrkayt = new ArrayList();
        /// <summary>
        /// Filled by CheckIfEditAllowed when a code is protected. Callers show it in a message box
        /// right after a true result, so its text is only meaningful directly after such a call.
        /// </summary>
        private string vakiomaaraysmessage = "";
        /// <summary>
        /// Caption text built in OpenDatabase. It falls back to a fixed error text when the
        /// connection string has no semicolon after its first eight characters.
        /// </summary>
        private string kannannimi = "";

        private ArrayList tulokset = new ArrayList();
        /// <summary>
        /// The three root nodes are created once and reused on every redraw. DrawRegulationTree
        /// empties their child collections and adds them back to the tree in the order
        /// Käyttötarkoitukset, Määräykset, Pikavalinnat.
        /// </summary>
        private TreeNode tarkoitukset = new TreeNode();
        private TreeNode maaraykset = new TreeNode();
        private TreeNode classified = new TreeNode();
        /// <summary>
        /// Quick-pick root. lisaaPikavalintaan and poistaPikavalinnasta add and remove its child
        /// nodes directly, without redrawing the whole tree.
        /// </summary>
        private TreeNode pikavalinnat = new TreeNode();

        /// <summary>
        /// Owns logon and logoff. After Logon, OpenDatabase reads DBVersion, UserName and
        /// DatabaseName from this object.
        /// </summary>
        private RegulationEditorDatabase rdb = new RegulationEditorDatabase();

        public mainForm()
        {
            // Has to be set before the visibility check further down; because the field is static,
            // creating another form instance resets it as well.
            torsaniaversio = false;
            InitializeComponent();
            // Fills the type combo with the four type names, so it already has items before
            // anything selects one.
            InitializeCmb();
            // The Graphics object is created only to read the horizontal DPI of the display the
            // form is on.
            System.Drawing.Graphics graphics = this.CreateGraphics();
            double xpi = graphics.DpiX; //luku 96
            // Scale relative to 96 DPI: at 96 DPI the factor is 1.0, at 120 DPI it is 1.25.
            double skaala = xpi / (double) 96;
            
            // At exactly 144 DPI the 1.5 factor is raised by a further 11 percent to 1.665. The
            // top panel then becomes (int)(55 * 1.665) = 91 pixels, or (int)(35 * 1.665) = 58
            // pixels in the branch below.
            if (xpi == 144)
                skaala = skaala * 1.11;
            
            // Height of the top panel that holds the search box and the classified check box: 55
            // pixels at 96 DPI.
            this.splitVaaka.SplitterPosition = (int) (55 * skaala); //isompi   
           
            // With the flag set to false above, this branch runs: the classification controls are
            // hidden and the top panel shrinks to 35 scaled pixels, which is 35 pixels at 96 DPI.
            if (!torsaniaversio)
            {
                comboBoxEditMainClass.Hide();
                comboBoxEditSubClass.Hide();
                checkEditTreeClassified.Hide();
                lblClassification.Hide();
                this.splitVaaka.SplitterPosition = (int)(35 * skaala); //pienempi
            }

            //Haku käynnistyy hakukentän validoinnissa
            this.txtEditHae.Validating += new CancelEventHandler(this.txtEditHae_Validating);
            
            // Created last. Nothing earlier in the constructor uses it, but the Load handler does,
            // through OpenDatabase.
            comtools = new CommonTools();

        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the designer components are disposed here. The database connection is released
            // separately through rdb.Logoff in the close-database handler.
            if (disposing)
                if (components != null)
                {
                    components.Dispose();
                }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(mainForm));
            System.Windows.Forms.TreeNode treeNode1 = new System.Windows.Forms.TreeNode("Määräykset");
            System.Windows.Forms.TreeNode treeNode2 = new System.Windows.Forms.TreeNode("Käyttötarkoitukset");
            System.Windows.Forms.TreeNode treeNode3 = new System.Windows.Forms.TreeNode("Pikavalinnat");
            this.mainMenu1 = new System.Windows.Forms.MainMenu(this.components);
            this.menuItemFile = new System.Windows.Forms.MenuItem();
            this.menuItemFileConnect = new System.Windows.Forms.MenuItem();
            this.menuItemFileCloseDb = new System.Windows.Forms.MenuItem();
            this.menuItemFileViiva1 = new System.Windows.Forms.MenuItem();
            this.menuItemFileExport = new System.Windows.Forms.MenuItem();
            this.menuItemFileUpdateRegTree = new System.Windows.Forms.MenuItem();
            this.menuItemFileViiva2 = new System.Windows.Forms.MenuItem();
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
            this.menuIteToolsTransImportAll = new System.Windows.Forms.MenuItem();
            this.menuIteToolsTransImportNew = new System.Windows.Forms.MenuItem();
            this.menuIteToolsTransImportNewAndChanged = new System.Windows.Forms.MenuItem();
            this.menuItemHelp = new System.Windows.Forms.MenuItem();
            this.menuItemHelpHelp = new System.Windows.Forms.MenuItem();
            this.menuItemHelpAbout = new System.Windows.Forms.MenuItem();
            this.toolBarDatabase = new System.Windows.Forms.ToolBar();
            this.toolBarButtonNewRegToggle = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonModifyToggle = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonDiscardChanges = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonSaveToDataBase = new System.Windows.Forms.ToolBarButton();
            this.imageListMain = new System.Windows.Forms.ImageList(this.components);
            this.contextMenuInTree = new System.Windows.Forms.ContextMenu();
            this.treeViewRegulations = new System.Windows.Forms.TreeView();
            this.lblHelper = new System.Windows.Forms.Label();
            this.dataTableKartanPiirtoKuvaus = new System.Data.DataTable();
            this.dataColPiirtokoodi = new System.Data.DataColumn();
            this.dataColPiirtokuvaus = new System.Data.DataColumn();
            this.dataSetRegulations = new System.Data.DataSet();
            this.dataTableRegulations = new System.Data.DataTable();
            this.groupBoxKartta = new System.Windows.Forms.GroupBox();
            this.picBoxKartta = new System.Windows.Forms.PictureBox();
            this.sBtHae = new DevExpress.XtraEditors.SimpleButton();
            this.lblMaaraysKoodi = new System.Windows.Forms.Label();
            this.lblSelitysS = new System.Windows.Forms.Label();
            this.lblSelitysR = new System.Windows.Forms.Label();
            this.lblTyyppi = new System.Windows.Forms.Label();
            this.groupBxTeksti = new System.Windows.Forms.GroupBox();
            this.cmbEditLisakoodi = new DevExpress.XtraEditors.ComboBoxEdit();
            this.lblPiirto = new System.Windows.Forms.Label();
            this.lblTaso = new System.Windows.Forms.Label();
            this.lblKorkeus = new System.Windows.Forms.Label();
            this.lblLisakoodi = new System.Windows.Forms.Label();
            this.lblMuoto = new System.Windows.Forms.Label();
            this.cmbEditPiirtokuvaus = new DevExpress.XtraEditors.ComboBoxEdit();
            this.txtEditMuoto = new DevExpress.XtraEditors.TextEdit();
            this.txtEditTaso = new DevExpress.XtraEditors.TextEdit();
            this.txtEditKorkeus = new DevExpress.XtraEditors.TextEdit();
            this.cmbEditMaaraystyypit = new DevExpress.XtraEditors.ComboBoxEdit();
            this.memoEditSelitysFin = new DevExpress.XtraEditors.MemoEdit();
            this.memoEditSelitysSwe = new DevExpress.XtraEditors.MemoEdit();
            this.chkEditPikavalinta = new DevExpress.XtraEditors.CheckEdit();
            this.txtEditKoodi = new DevExpress.XtraEditors.TextEdit();
            this.groupBoxSelitys = new System.Windows.Forms.GroupBox();
            this.picBoxSelitys = new System.Windows.Forms.PictureBox();
            this.chkEditKatkaisu = new DevExpress.XtraEditors.CheckEdit();
            this.checkEditPassiivinen = new DevExpress.XtraEditors.CheckEdit();
            this.splitPysty = new DevExpress.XtraEditors.SplitContainerControl();
            this.splitVaaka = new DevExpress.XtraEditors.SplitContainerControl();
            this.checkEditTreeClassified = new DevExpress.XtraEditors.CheckEdit();
            this.sBtClear = new DevExpress.XtraEditors.SimpleButton();
            this.txtEditHae = new DevExpress.XtraEditors.TextEdit();
            this.tvRegulations = new System.Windows.Forms.TreeView();
            this.lblInfo = new System.Windows.Forms.Label();
            this.memoEditInfo = new DevExpress.XtraEditors.MemoEdit();
            this.checkEditKaavakohtainen = new DevExpress.XtraEditors.CheckEdit();
            this.lblClassification = new System.Windows.Forms.Label();
            this.comboBoxEditSubClass = new DevExpress.XtraEditors.ComboBoxEdit();
            this.comboBoxEditMainClass = new DevExpress.XtraEditors.ComboBoxEdit();
            this.selitysosanPiirtoKuvausViivaDs2 = new RegulationEditor.SelitysosanPiirtoKuvausViivaDs();
            this.selitysosanPiirtoKuvausMuutDs1 = new RegulationEditor.SelitysosanPiirtoKuvausMuutDs();
            this.kartanPiirtoKuvausMuutDs1 = new RegulationEditor.KartanPiirtoKuvausMuutDs();
            this.kartanPiirtoKuvausViivaDs1 = new RegulationEditor.KartanPiirtoKuvausViivaDs();
            this.kartanPiirtoKuvausViivaDs4 = new RegulationEditor.KartanPiirtoKuvausViivaDs();

            ((System.ComponentModel.ISupportInitialize)(this.dataTableKartanPiirtoKuvaus)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetRegulations)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataTableRegulations)).BeginInit();
            this.groupBoxKartta.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picBoxKartta)).BeginInit();
            this.groupBxTeksti.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cmbEditLisakoodi.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbEditPiirtokuvaus.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtEditMuoto.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtEditTaso.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtEditKorkeus.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbEditMaaraystyypit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.memoEditSelitysFin.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.memoEditSelitysSwe.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkEditPikavalinta.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtEditKoodi.Properties)).BeginInit();
            this.groupBoxSelitys.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picBoxSelitys)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkEditKatkaisu.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditPassiivinen.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitPysty)).BeginInit();
            this.splitPysty.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitVaaka)).BeginInit();
            this.splitVaaka.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditTreeClassified.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtEditHae.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.memoEditInfo.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditKaavakohtainen.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditSubClass.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditMainClass.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.selitysosanPiirtoKuvausViivaDs2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.selitysosanPiirtoKuvausMuutDs1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.kartanPiirtoKuvausMuutDs1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.kartanPiirtoKuvausViivaDs1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.kartanPiirtoKuvausViivaDs4)).BeginInit();
            this.SuspendLayout();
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
            this.menuItemFileExport,
            this.menuItemFileUpdateRegTree,
            this.menuItemFileViiva2,
            this.menuItemFileClose});
            this.menuItemFile.Text = "Tiedosto";
            // 
            // menuItemFileConnect
            // 
            this.menuItemFileConnect.Index = 0;
            this.menuItemFileConnect.Text = "Yhdistä tietokantaan";
            this.menuItemFileConnect.Click += new System.EventHandler(this.menuItemFileConnect_Click);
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
            // menuItemFileExport
            // 
            this.menuItemFileExport.Index = 3;
            this.menuItemFileExport.Text = "Vie tiedostoon..";
            this.menuItemFileExport.Click += new System.EventHandler(this.menuItemFileExport_Click);
            // 
            // menuItemFileUpdateRegTree
            // 
            this.menuItemFileUpdateRegTree.Index = 4;
            this.menuItemFileUpdateRegTree.Text = "Päivitä määräysluettelo";
            this.menuItemFileUpdateRegTree.Click += new System.EventHandler(this.menuItemFileUpdateRegTree_Click);
            // 
            // menuItemFileViiva2
            // 
            this.menuItemFileViiva2.Index = 5;
            this.menuItemFileViiva2.Text = "-";
            // 
            // menuItemFileClose
            // 
            this.menuItemFileClose.Index = 6;
            this.menuItemFileClose.Text = "Sulje";
            this.menuItemFileClose.Click += new System.EventHandler(this.menuItemClose_Click);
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
            this.menuItemAddAddRegulation.Click += new System.EventHandler(this.menuItemAddRegulation_Click);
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
            this.menuItemToolsTransExport.Click += new System.EventHandler(this.menuItemToolsTransExport_Click_1);
            // 
            // menuItemToolsTransImport
            // 
            this.menuItemToolsTransImport.Index = 1;
            this.menuItemToolsTransImport.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuIteToolsTransImportAll,
            this.menuIteToolsTransImportNew,
            this.menuIteToolsTransImportNewAndChanged});
            this.menuItemToolsTransImport.Text = "Luku";
            this.menuItemToolsTransImport.Click += new System.EventHandler(this.menuItemToolsTransImport_Click);
            // 
            // menuIteToolsTransImportAll
            // 
            this.menuIteToolsTransImportAll.Index = 0;
            this.menuIteToolsTransImportAll.Text = "Kaikki määräykset";
            this.menuIteToolsTransImportAll.Click += new System.EventHandler(this.menuIteToolsTransImportAll_Click);
            // 
            // menuIteToolsTransImportNew
            // 
            this.menuIteToolsTransImportNew.Index = 1;
            this.menuIteToolsTransImportNew.Text = "Uudet määräykset";
            this.menuIteToolsTransImportNew.Click += new System.EventHandler(this.menuIteToolsTransImportNew_Click);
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
            // toolBarDatabase
            // 
            this.toolBarDatabase.DropDownArrows = true;
            this.toolBarDatabase.ImageList = this.imageListMain;
            this.toolBarDatabase.Location = new System.Drawing.Point(0, 0);
            this.toolBarDatabase.Name = "toolBarDatabase";
            this.toolBarDatabase.ShowToolTips = true;
            this.toolBarDatabase.Size = new System.Drawing.Size(842, 28);
            this.toolBarDatabase.TabIndex = 0;
            this.toolBarDatabase.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.toolBarButtonNewRegToggle,
            this.toolBarButtonModifyToggle,
            this.toolBarButtonDiscardChanges,
            this.toolBarButtonSaveToDataBase});
            this.toolBarDatabase.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBarDatabase_ButtonClick_1);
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
            // treeViewRegulations
            // 
            this.treeViewRegulations.Location = new System.Drawing.Point(16, 8);
            this.treeViewRegulations.Name = "treeViewRegulations";
            treeNode1.Name = "";
            treeNode1.Text = "Määräykset";
            treeNode2.Name = "";
            treeNode2.Text = "Käyttötarkoitukset";
            treeNode3.Name = "";
            treeNode3.Text = "Pikavalinnat";
            this.treeViewRegulations.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode1,
            treeNode2,
            treeNode3});
            this.treeViewRegulations.Size = new System.Drawing.Size(168, 72);
            this.treeViewRegulations.TabIndex = 0;
            // 
            // lblHelper
            // 
            this.lblHelper.Location = new System.Drawing.Point(311, 8);
            this.lblHelper.Name = "lblHelper";
            this.lblHelper.Size = new System.Drawing.Size(517, 16);
            this.lblHelper.TabIndex = 2;
            // 
            // dataTableKartanPiirtoKuvaus
            // 
            this.dataTableKartanPiirtoKuvaus.Columns.AddRange(new System.Data.DataColumn[] {
            this.dataColPiirtokoodi,
            this.dataColPiirtokuvaus});
            this.dataTableKartanPiirtoKuvaus.TableName = "KartanPiirtoKuvaus";
            // 
            // dataColPiirtokoodi
            // 
            this.dataColPiirtokoodi.Caption = "Piirtokoodi";
            this.dataColPiirtokoodi.ColumnName = "Piirtokoodi";
            this.dataColPiirtokoodi.DataType = typeof(int);
            // 
            // dataColPiirtokuvaus
            // 
            this.dataColPiirtokuvaus.Caption = "Piirtokuvaus";
            this.dataColPiirtokuvaus.ColumnName = "Piirtokuvaus";
            // 
            // dataSetRegulations
            // 
            this.dataSetRegulations.DataSetName = "dataSetRegulations";
            this.dataSetRegulations.Locale = new System.Globalization.CultureInfo("fi-FI");
            this.dataSetRegulations.Tables.AddRange(new System.Data.DataTable[] {
            this.dataTableRegulations});
            // 
            // dataTableRegulations
            // 
            this.dataTableRegulations.TableName = "dataTableRegulations";
            // 
            // groupBoxKartta
            // 
            this.groupBoxKartta.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxKartta.Controls.Add(this.picBoxKartta);
            this.groupBoxKartta.ForeColor = System.Drawing.Color.Black;
            this.groupBoxKartta.Location = new System.Drawing.Point(383, 442);
            this.groupBoxKartta.Name = "groupBoxKartta";
            this.groupBoxKartta.Size = new System.Drawing.Size(132, 96);
            this.groupBoxKartta.TabIndex = 34;
            this.groupBoxKartta.TabStop = false;
            this.groupBoxKartta.Text = "Kartta";
            // 
            // picBoxKartta
            // 
            this.picBoxKartta.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.picBoxKartta.Image = ((System.Drawing.Image)(resources.GetObject("picBoxKartta.Image")));
            this.picBoxKartta.Location = new System.Drawing.Point(8, 16);
            this.picBoxKartta.Name = "picBoxKartta";
            this.picBoxKartta.Size = new System.Drawing.Size(120, 74);
            this.picBoxKartta.TabIndex = 0;
            this.picBoxKartta.TabStop = false;
            // 
            // sBtHae
            // 
            this.sBtHae.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.sBtHae.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.sBtHae.Location = new System.Drawing.Point(238, 7);
            this.sBtHae.Name = "sBtHae";
            this.sBtHae.Size = new System.Drawing.Size(41, 22);
            this.sBtHae.TabIndex = 17;
            this.sBtHae.Text = "Hae";
            this.sBtHae.ToolTip = "Hakee annettua merkkijonoa";
            this.sBtHae.Visible = false;
            this.sBtHae.Click += new System.EventHandler(this.sBtHae_Click);
            // 
            // lblMaaraysKoodi
            // 
            this.lblMaaraysKoodi.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblMaaraysKoodi.Location = new System.Drawing.Point(16, 11);
            this.lblMaaraysKoodi.Name = "lblMaaraysKoodi";
            this.lblMaaraysKoodi.Size = new System.Drawing.Size(90, 14);
            this.lblMaaraysKoodi.TabIndex = 2;
            this.lblMaaraysKoodi.Text = "Määräysnumero:";
            this.lblMaaraysKoodi.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblSelitysS
            // 
            this.lblSelitysS.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblSelitysS.Location = new System.Drawing.Point(15, 76);
            this.lblSelitysS.Name = "lblSelitysS";
            this.lblSelitysS.Size = new System.Drawing.Size(200, 20);
            this.lblSelitysS.TabIndex = 3;
            this.lblSelitysS.Text = "Merkinnän selitys:";
            this.lblSelitysS.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblSelitysR
            // 
            this.lblSelitysR.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblSelitysR.Location = new System.Drawing.Point(16, 217);
            this.lblSelitysR.Name = "lblSelitysR";
            this.lblSelitysR.Size = new System.Drawing.Size(200, 24);
            this.lblSelitysR.TabIndex = 4;
            this.lblSelitysR.Text = "Förklaring:";
            this.lblSelitysR.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblTyyppi
            // 
            this.lblTyyppi.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lblTyyppi.Location = new System.Drawing.Point(47, 458);
            this.lblTyyppi.Name = "lblTyyppi";
            this.lblTyyppi.Size = new System.Drawing.Size(112, 12);
            this.lblTyyppi.TabIndex = 7;
            this.lblTyyppi.Text = "Kaavamääräystyyppi:";
            this.lblTyyppi.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // groupBxTeksti
            // 
            this.groupBxTeksti.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBxTeksti.Controls.Add(this.cmbEditLisakoodi);
            this.groupBxTeksti.Controls.Add(this.lblPiirto);
            this.groupBxTeksti.Controls.Add(this.lblTaso);
            this.groupBxTeksti.Controls.Add(this.lblKorkeus);
            this.groupBxTeksti.Controls.Add(this.lblLisakoodi);
            this.groupBxTeksti.Controls.Add(this.lblMuoto);
            this.groupBxTeksti.Controls.Add(this.cmbEditPiirtokuvaus);
            this.groupBxTeksti.Location = new System.Drawing.Point(15, 479);
            this.groupBxTeksti.Name = "groupBxTeksti";
            this.groupBxTeksti.Size = new System.Drawing.Size(360, 160);
            this.groupBxTeksti.TabIndex = 16;
            this.groupBxTeksti.TabStop = false;
            // 
            // cmbEditLisakoodi
            // 
            this.cmbEditLisakoodi.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbEditLisakoodi.EditValue = "";
            this.cmbEditLisakoodi.Location = new System.Drawing.Point(146, 96);
            this.cmbEditLisakoodi.Name = "cmbEditLisakoodi";
            this.cmbEditLisakoodi.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cmbEditLisakoodi.Properties.ReadOnly = true;
            this.cmbEditLisakoodi.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.cmbEditLisakoodi.Size = new System.Drawing.Size(200, 20);
            this.cmbEditLisakoodi.TabIndex = 14;
            this.cmbEditLisakoodi.SelectedIndexChanged += new System.EventHandler(this.cmbEditLisakoodi_SelectedIndexChanged);
            // 
            // lblPiirto
            // 
            this.lblPiirto.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lblPiirto.Location = new System.Drawing.Point(6, 120);
            this.lblPiirto.Name = "lblPiirto";
            this.lblPiirto.Size = new System.Drawing.Size(138, 20);
            this.lblPiirto.TabIndex = 13;
            this.lblPiirto.Text = "Selitysosan piirtokuvaus:";
            this.lblPiirto.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblTaso
            // 
            this.lblTaso.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lblTaso.Location = new System.Drawing.Point(6, 48);
            this.lblTaso.Name = "lblTaso";
            this.lblTaso.Size = new System.Drawing.Size(138, 20);
            this.lblTaso.TabIndex = 10;
            this.lblTaso.Text = "Kartan tasonimen alkuosa:";
            this.lblTaso.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblKorkeus
            // 
            this.lblKorkeus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lblKorkeus.Location = new System.Drawing.Point(6, 72);
            this.lblKorkeus.Name = "lblKorkeus";
            this.lblKorkeus.Size = new System.Drawing.Size(138, 20);
            this.lblKorkeus.TabIndex = 11;
            this.lblKorkeus.Text = "Tekstikorkeus [mm]:";
            this.lblKorkeus.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblLisakoodi
            // 
            this.lblLisakoodi.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lblLisakoodi.Location = new System.Drawing.Point(6, 96);
            this.lblLisakoodi.Name = "lblLisakoodi";
            this.lblLisakoodi.Size = new System.Drawing.Size(138, 20);
            this.lblLisakoodi.TabIndex = 12;
            this.lblLisakoodi.Text = "Kartan piirtokuvaus:";
            this.lblLisakoodi.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblMuoto
            // 
            this.lblMuoto.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lblMuoto.Location = new System.Drawing.Point(6, 24);
            this.lblMuoto.Name = "lblMuoto";
            this.lblMuoto.Size = new System.Drawing.Size(138, 20);
            this.lblMuoto.TabIndex = 9;
            this.lblMuoto.Text = "Karttaan tuleva teksti:";
            this.lblMuoto.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // cmbEditPiirtokuvaus
            // 
            this.cmbEditPiirtokuvaus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbEditPiirtokuvaus.EditValue = "";
            this.cmbEditPiirtokuvaus.Location = new System.Drawing.Point(146, 120);
            this.cmbEditPiirtokuvaus.Name = "cmbEditPiirtokuvaus";
            this.cmbEditPiirtokuvaus.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cmbEditPiirtokuvaus.Properties.ReadOnly = true;
            this.cmbEditPiirtokuvaus.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.cmbEditPiirtokuvaus.Size = new System.Drawing.Size(200, 20);
            this.cmbEditPiirtokuvaus.TabIndex = 9;
            this.cmbEditPiirtokuvaus.SelectedIndexChanged += new System.EventHandler(this.cmbEditPiirtokuvaus_SelectedIndexChanged);
            // 
            // txtEditMuoto
            // 
            this.txtEditMuoto.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.txtEditMuoto.EditValue = "";
            this.txtEditMuoto.Location = new System.Drawing.Point(161, 503);
            this.txtEditMuoto.Name = "txtEditMuoto";
            this.txtEditMuoto.Properties.MaxLength = 20;
            this.txtEditMuoto.Properties.ReadOnly = true;
            this.txtEditMuoto.Size = new System.Drawing.Size(200, 20);
            this.txtEditMuoto.TabIndex = 5;
            // 
            // txtEditTaso
            // 
            this.txtEditTaso.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.txtEditTaso.EditValue = "";
            this.txtEditTaso.Location = new System.Drawing.Point(161, 527);
            this.txtEditTaso.Name = "txtEditTaso";
            this.txtEditTaso.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.txtEditTaso.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.txtEditTaso.Properties.MaxLength = 4;
            this.txtEditTaso.Properties.ReadOnly = true;
            this.txtEditTaso.Size = new System.Drawing.Size(200, 20);
            this.txtEditTaso.TabIndex = 6;
            // 
            // txtEditKorkeus
            // 
            this.txtEditKorkeus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.txtEditKorkeus.EditValue = "";
            this.txtEditKorkeus.Location = new System.Drawing.Point(161, 551);
            this.txtEditKorkeus.Name = "txtEditKorkeus";
            this.txtEditKorkeus.Properties.MaxLength = 5;
            this.txtEditKorkeus.Properties.ReadOnly = true;
            this.txtEditKorkeus.Size = new System.Drawing.Size(200, 20);
            this.txtEditKorkeus.TabIndex = 7;
            // 
            // cmbEditMaaraystyypit
            // 
            this.cmbEditMaaraystyypit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbEditMaaraystyypit.EditValue = "";
            this.cmbEditMaaraystyypit.Location = new System.Drawing.Point(161, 453);
            this.cmbEditMaaraystyypit.Name = "cmbEditMaaraystyypit";
            this.cmbEditMaaraystyypit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cmbEditMaaraystyypit.Properties.ReadOnly = true;
            this.cmbEditMaaraystyypit.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.cmbEditMaaraystyypit.Size = new System.Drawing.Size(200, 20);
            this.cmbEditMaaraystyypit.TabIndex = 4;
            this.cmbEditMaaraystyypit.SelectedIndexChanged += new System.EventHandler(this.cmbEditMaaraystyypit_SelectedIndexChanged);
            // 
            // memoEditSelitysFin
            // 
            this.memoEditSelitysFin.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.memoEditSelitysFin.EditValue = "";
            this.memoEditSelitysFin.Location = new System.Drawing.Point(15, 99);
            this.memoEditSelitysFin.Name = "memoEditSelitysFin";
            this.memoEditSelitysFin.Properties.Appearance.Options.UseTextOptions = true;
            this.memoEditSelitysFin.Properties.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.memoEditSelitysFin.Properties.AppearanceDisabled.Options.UseTextOptions = true;
            this.memoEditSelitysFin.Properties.AppearanceDisabled.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.memoEditSelitysFin.Properties.AppearanceFocused.Options.UseTextOptions = true;
            this.memoEditSelitysFin.Properties.AppearanceFocused.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.memoEditSelitysFin.Properties.LinesCount = 10;
            this.memoEditSelitysFin.Properties.ReadOnly = true;
            this.memoEditSelitysFin.Properties.WordWrap = false;
            this.memoEditSelitysFin.Size = new System.Drawing.Size(500, 115);
            this.memoEditSelitysFin.TabIndex = 2;
            this.memoEditSelitysFin.ToolTip = "Määräyksen suomenkielinen teksti.";
            this.memoEditSelitysFin.UseOptimizedRendering = true;
            this.memoEditSelitysFin.Validated += new System.EventHandler(this.memoEditSelitysFin_Validated);
            // 
            // memoEditSelitysSwe
            // 
            this.memoEditSelitysSwe.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.memoEditSelitysSwe.EditValue = "";
            this.memoEditSelitysSwe.Location = new System.Drawing.Point(15, 244);
            this.memoEditSelitysSwe.Name = "memoEditSelitysSwe";
            this.memoEditSelitysSwe.Properties.ReadOnly = true;
            this.memoEditSelitysSwe.Properties.WordWrap = false;
            this.memoEditSelitysSwe.Size = new System.Drawing.Size(500, 102);
            this.memoEditSelitysSwe.TabIndex = 3;
            this.memoEditSelitysSwe.ToolTip = "Määräyksen ruotsinkielinen teksti.";
            this.memoEditSelitysSwe.UseOptimizedRendering = true;
            this.memoEditSelitysSwe.Validated += new System.EventHandler(this.memoEditSelitysSwe_Validated);
            // 
            // chkEditPikavalinta
            // 
            this.chkEditPikavalinta.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.chkEditPikavalinta.Location = new System.Drawing.Point(437, 25);
            this.chkEditPikavalinta.Name = "chkEditPikavalinta";
            this.chkEditPikavalinta.Properties.Caption = "Pikavalinta";
            this.chkEditPikavalinta.Properties.GlyphAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.chkEditPikavalinta.Size = new System.Drawing.Size(78, 19);
            this.chkEditPikavalinta.TabIndex = 32;
            this.chkEditPikavalinta.ToolTip = "Lisää määräyksen pikavalinta-listaan.";
            this.chkEditPikavalinta.CheckedChanged += new System.EventHandler(this.chkEditPikavalinta_CheckedChanged);
            // 
            // txtEditKoodi
            // 
            this.txtEditKoodi.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.txtEditKoodi.EditValue = "";
            this.txtEditKoodi.Location = new System.Drawing.Point(104, 8);
            this.txtEditKoodi.Name = "txtEditKoodi";
            this.txtEditKoodi.Properties.ReadOnly = true;
            this.txtEditKoodi.Size = new System.Drawing.Size(128, 20);
            this.txtEditKoodi.TabIndex = 1;
            this.txtEditKoodi.ToolTip = "Määräyskoodi on peruskoodi + jokin tunniste (esim. 001-001).";
            // 
            // groupBoxSelitys
            // 
            this.groupBoxSelitys.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxSelitys.Controls.Add(this.picBoxSelitys);
            this.groupBoxSelitys.ForeColor = System.Drawing.Color.Black;
            this.groupBoxSelitys.Location = new System.Drawing.Point(383, 544);
            this.groupBoxSelitys.Name = "groupBoxSelitys";
            this.groupBoxSelitys.Size = new System.Drawing.Size(132, 95);
            this.groupBoxSelitys.TabIndex = 33;
            this.groupBoxSelitys.TabStop = false;
            this.groupBoxSelitys.Text = "Selitysosa";
            // 
            // picBoxSelitys
            // 
            this.picBoxSelitys.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.picBoxSelitys.Image = ((System.Drawing.Image)(resources.GetObject("picBoxSelitys.Image")));
            this.picBoxSelitys.Location = new System.Drawing.Point(8, 19);
            this.picBoxSelitys.Name = "picBoxSelitys";
            this.picBoxSelitys.Size = new System.Drawing.Size(120, 71);
            this.picBoxSelitys.TabIndex = 1;
            this.picBoxSelitys.TabStop = false;
            // 
            // chkEditKatkaisu
            // 
            this.chkEditKatkaisu.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.chkEditKatkaisu.Location = new System.Drawing.Point(371, 7);
            this.chkEditKatkaisu.Name = "chkEditKatkaisu";
            this.chkEditKatkaisu.Properties.Caption = "Selitystä ei saa katkaista";
            this.chkEditKatkaisu.Properties.GlyphAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.chkEditKatkaisu.Size = new System.Drawing.Size(144, 19);
            this.chkEditKatkaisu.TabIndex = 35;
            this.chkEditKatkaisu.ToolTip = "Estää tekstin katkaisun selitysosassa.";
            // 
            // checkEditPassiivinen
            // 
            this.checkEditPassiivinen.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.checkEditPassiivinen.Location = new System.Drawing.Point(426, 42);
            this.checkEditPassiivinen.Name = "checkEditPassiivinen";
            this.checkEditPassiivinen.Properties.Caption = "Pois käytöstä";
            this.checkEditPassiivinen.Properties.GlyphAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.checkEditPassiivinen.Size = new System.Drawing.Size(89, 19);
            this.checkEditPassiivinen.TabIndex = 36;
            this.checkEditPassiivinen.ToolTip = "Poistettu käytöstä jolloin ei näy kaavasovelluksessa";
            // 
            // splitPysty
            // 
            this.splitPysty.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.splitPysty.Location = new System.Drawing.Point(8, 32);
            this.splitPysty.Name = "splitPysty";
            // 
            // splitPysty.Panel1
            // 
            this.splitPysty.Panel1.Controls.Add(this.splitVaaka);
            this.splitPysty.Panel1.MinSize = 150;
            this.splitPysty.Panel1.Text = "splitContainerControl1_Panel1";
            // 
            // splitPysty.Panel2
            // 
            this.splitPysty.Panel2.Controls.Add(this.lblInfo);
            this.splitPysty.Panel2.Controls.Add(this.memoEditInfo);
            this.splitPysty.Panel2.Controls.Add(this.checkEditKaavakohtainen);
            this.splitPysty.Panel2.Controls.Add(this.lblClassification);
            this.splitPysty.Panel2.Controls.Add(this.comboBoxEditSubClass);
            this.splitPysty.Panel2.Controls.Add(this.comboBoxEditMainClass);
            this.splitPysty.Panel2.Controls.Add(this.checkEditPassiivinen);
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
            this.splitPysty.Panel2.MinSize = 375;
            this.splitPysty.Panel2.Text = "splitPanel2";
            this.splitPysty.Size = new System.Drawing.Size(824, 650);
            this.splitPysty.SplitterPosition = 280;
            this.splitPysty.TabIndex = 1;
            this.splitPysty.Text = "splitContainerControl1";
            // 
            // splitVaaka
            // 
            this.splitVaaka.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.splitVaaka.Horizontal = false;
            this.splitVaaka.Location = new System.Drawing.Point(0, 0);
            this.splitVaaka.Name = "splitVaaka";
            // 
            // splitVaaka.Panel1
            // 
            this.splitVaaka.Panel1.Controls.Add(this.checkEditTreeClassified);
            this.splitVaaka.Panel1.Controls.Add(this.sBtClear);
            this.splitVaaka.Panel1.Controls.Add(this.txtEditHae);
            this.splitVaaka.Panel1.Text = "splitContainerControl2_Panel1";
            // 
            // splitVaaka.Panel2
            // 
            this.splitVaaka.Panel2.Controls.Add(this.tvRegulations);
            this.splitVaaka.Panel2.Text = "splitContainerControl2_Panel2";
            this.splitVaaka.Size = new System.Drawing.Size(272, 642);
            this.splitVaaka.SplitterPosition = 55;
            this.splitVaaka.TabIndex = 0;
            this.splitVaaka.Text = "splitContainerControl2";
            // 
            // checkEditTreeClassified
            // 
            this.checkEditTreeClassified.Location = new System.Drawing.Point(0, 35);
            this.checkEditTreeClassified.Name = "checkEditTreeClassified";
            this.checkEditTreeClassified.Properties.Caption = "Näytä luokiteltuna";
            this.checkEditTreeClassified.Size = new System.Drawing.Size(267, 19);
            this.checkEditTreeClassified.TabIndex = 19;
            this.checkEditTreeClassified.CheckedChanged += new System.EventHandler(this.checkEditTreeClassified_CheckedChanged);
            // 
            // sBtClear
            // 
            this.sBtClear.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.sBtClear.Location = new System.Drawing.Point(192, 8);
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
            this.txtEditHae.Size = new System.Drawing.Size(184, 20);
            this.txtEditHae.TabIndex = 0;
            this.txtEditHae.ToolTip = "Syötä hakuteksti";
            // 
            // tvRegulations
            // 
            this.tvRegulations.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tvRegulations.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tvRegulations.ContextMenu = this.contextMenuInTree;
            this.tvRegulations.Location = new System.Drawing.Point(0, 0);
            this.tvRegulations.Name = "tvRegulations";
            this.tvRegulations.Size = new System.Drawing.Size(272, 583);
            this.tvRegulations.TabIndex = 2;
            this.tvRegulations.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvRegulations_AfterSelect);
            this.tvRegulations.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tvRegulations_MouseDown);
            // 
            // lblInfo
            // 
            this.lblInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblInfo.Location = new System.Drawing.Point(15, 349);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new System.Drawing.Size(197, 18);
            this.lblInfo.TabIndex = 42;
            this.lblInfo.Text = "Info:";
            this.lblInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // memoEditInfo
            // 
            this.memoEditInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Top) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.memoEditInfo.Location = new System.Drawing.Point(15, 370);
            this.memoEditInfo.MinimumSize = new System.Drawing.Size(0, 20);
            this.memoEditInfo.Name = "memoEditInfo";
            this.memoEditInfo.Properties.ReadOnly = true;
            this.memoEditInfo.Size = new System.Drawing.Size(500, 54);
            this.memoEditInfo.TabIndex = 41;
            this.memoEditInfo.ToolTip = "Lisätietoja määräyksen käytöstä";
            this.memoEditInfo.UseOptimizedRendering = true;
            // 
            // checkEditKaavakohtainen
            // 
            this.checkEditKaavakohtainen.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.checkEditKaavakohtainen.Location = new System.Drawing.Point(413, 59);
            this.checkEditKaavakohtainen.Name = "checkEditKaavakohtainen";
            this.checkEditKaavakohtainen.Properties.Caption = "Kaavakohtainen";
            this.checkEditKaavakohtainen.Properties.GlyphAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.checkEditKaavakohtainen.Size = new System.Drawing.Size(102, 19);
            this.checkEditKaavakohtainen.TabIndex = 40;
            this.checkEditKaavakohtainen.ToolTip = "Kaavakohtainen yleismääräys";
            // 
            // lblClassification
            // 
            this.lblClassification.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblClassification.Location = new System.Drawing.Point(16, 32);
            this.lblClassification.Name = "lblClassification";
            this.lblClassification.Size = new System.Drawing.Size(78, 14);
            this.lblClassification.TabIndex = 39;
            this.lblClassification.Text = "Luokittelu:";
            this.lblClassification.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // comboBoxEditSubClass
            // 
            this.comboBoxEditSubClass.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxEditSubClass.Location = new System.Drawing.Point(104, 52);
            this.comboBoxEditSubClass.Name = "comboBoxEditSubClass";
            this.comboBoxEditSubClass.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboBoxEditSubClass.Properties.DropDownRows = 12;
            this.comboBoxEditSubClass.Size = new System.Drawing.Size(257, 20);
            this.comboBoxEditSubClass.TabIndex = 38;
            this.comboBoxEditSubClass.ToolTip = "Määräyksen alalaji";
            // 
            // comboBoxEditMainClass
            // 
            this.comboBoxEditMainClass.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxEditMainClass.Location = new System.Drawing.Point(104, 30);
            this.comboBoxEditMainClass.Name = "comboBoxEditMainClass";
            this.comboBoxEditMainClass.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboBoxEditMainClass.Properties.DropDownRows = 12;
            this.comboBoxEditMainClass.Size = new System.Drawing.Size(257, 20);
            this.comboBoxEditMainClass.TabIndex = 37;
            this.comboBoxEditMainClass.ToolTip = "Määräyksen laji";
            this.comboBoxEditMainClass.SelectedIndexChanged += new System.EventHandler(this.comboBoxEditMainClass_SelectedIndexChanged);
            // 
            // selitysosanPiirtoKuvausViivaDs2
            // 
            this.selitysosanPiirtoKuvausViivaDs2.DataSetName = "SelitysosanPiirtoKuvausViivaDs";
            this.selitysosanPiirtoKuvausViivaDs2.Locale = new System.Globalization.CultureInfo("en-US");
            this.selitysosanPiirtoKuvausViivaDs2.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // selitysosanPiirtoKuvausMuutDs1
            // 
            this.selitysosanPiirtoKuvausMuutDs1.DataSetName = "SelitysosanPiirtoKuvausMuutDs";
            this.selitysosanPiirtoKuvausMuutDs1.Locale = new System.Globalization.CultureInfo("en-US");
            this.selitysosanPiirtoKuvausMuutDs1.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // kartanPiirtoKuvausMuutDs1
            // 
            this.kartanPiirtoKuvausMuutDs1.DataSetName = "KartanPiirtoKuvausMuutDs";
            this.kartanPiirtoKuvausMuutDs1.Locale = new System.Globalization.CultureInfo("en-US");
            this.kartanPiirtoKuvausMuutDs1.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // kartanPiirtoKuvausViivaDs1
            // 
            this.kartanPiirtoKuvausViivaDs1.DataSetName = "KartanPiirtoKuvausViivaDs";
            this.kartanPiirtoKuvausViivaDs1.Locale = new System.Globalization.CultureInfo("en-US");
            this.kartanPiirtoKuvausViivaDs1.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // kartanPiirtoKuvausViivaDs4
            // 
            this.kartanPiirtoKuvausViivaDs4.DataSetName = "KartanPiirtoKuvausViivaDs";
            this.kartanPiirtoKuvausViivaDs4.Locale = new System.Globalization.CultureInfo("en-US");
            this.kartanPiirtoKuvausViivaDs4.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // mainForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(842, 696);
            this.Controls.Add(this.lblHelper);
            this.Controls.Add(this.splitPysty);
            this.Controls.Add(this.toolBarDatabase);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Menu = this.mainMenu1;
            this.MinimumSize = new System.Drawing.Size(850, 735);
            this.Name = "mainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Beldalio kaavamääräystietokanta";
            this.Load += new System.EventHandler(this.mainForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dataTableKartanPiirtoKuvaus)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetRegulations)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataTableRegulations)).EndInit();
            this.groupBoxKartta.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picBoxKartta)).EndInit();
            this.groupBxTeksti.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.cmbEditLisakoodi.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbEditPiirtokuvaus.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtEditMuoto.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtEditTaso.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtEditKorkeus.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbEditMaaraystyypit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.memoEditSelitysFin.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.memoEditSelitysSwe.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkEditPikavalinta.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtEditKoodi.Properties)).EndInit();
            this.groupBoxSelitys.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picBoxSelitys)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkEditKatkaisu.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditPassiivinen.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitPysty)).EndInit();
            this.splitPysty.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitVaaka)).EndInit();
            this.splitVaaka.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.checkEditTreeClassified.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtEditHae.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.memoEditInfo.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditKaavakohtainen.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditSubClass.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditMainClass.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.selitysosanPiirtoKuvausViivaDs2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.selitysosanPiirtoKuvausMuutDs1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.kartanPiirtoKuvausMuutDs1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.kartanPiirtoKuvausViivaDs1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.kartanPiirtoKuvausViivaDs4)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// Tarkistaa onko määräys vakiomääräys (tietokantakoodin tarkistus)
        /// Jos määräys on vakiomääräys, ei määräystä voida muuttaa
        /// </summary>
        /// <param name="koodi">
        /// Määräyksen koodi
        /// </param>
        private bool CheckIfEditAllowed(string koodi)
        {
            // Comma-separated list of protected codes. The method returns true, meaning the edit
            // or delete is refused, on an exact match, and it stores the refusal text first. The
            // numbering has gaps, for example A_082 is not listed, so such codes stay editable. A
            // code that still carries a '$' suffix, such as "A_005$1", does not match; the delete
            // handler strips the suffix before calling.
            string vakiomaaraykset =
                "A_001,A_002,A_003,A_004,A_005,A_006,A_007,A_008,A_009,A_010," +
                "A_011,A_012,A_013,A_014,A_015,A_016,A_017,A_018,A_019,A_020,A_021,A_022,A_023,A_024,A_025,A_026,A_027,A_028,A_029,A_030," +
                "A_031,A_032,A_033,A_034,A_035,A_036,A_037,A_038,A_039,A_040,A_041,A_042,A_043,A_044,A_045,A_046,A_047,A_048,A_049,A_050," +
                "A_051,A_052,A_053,A_054,A_055,A_056,A_057,A_058,A_059,A_060,A_061,A_062,A_063,A_064,A_065,A_066,A_067,A_068,A_069,A_070," +
                "A_071,A_072,A_073,A_074,A_075,A_076,A_077,A_078,A_079,A_080,A_081,A_087,A_088,A_090,A_091,A_092,A_093,A_094,A_095,A_096," +
                "A_097,A_098,A_099,A_100,A_101,A_102,A_103,A_104,A_105,A_106,A_107,A_108,A_109,A_110,A_111,A_113,A_114,A_115,A_116,A_117," +
                "A_118,A_119,A_120,A_121,A_122,A_123,A_124,A_125,A_126,A_127,A_128,A_129,A_130,A_131,A_132,A_133,A_134,A_135,A_136,A_137," +
                "A_138,A_139,A_140,A_141,A_142,A_143,A_144,A_145,A_146,A_147,A_148,A_149,A_150,A_151,A_152,A_153,A_154,A_155,A_156,A_157," +
                "A_158,A_159,A_160,A_161,A_162,A_163,A_164,A_165,A_166,A_167,A_168,A_169,A_170,A_171,A_172,A_173,A_174,A_175,A_176,A_177," +
                "A_178,A_179,A_180,A_181,A_182,A_183,A_184,A_185,A_186,A_187,A_188,A_189";
            foreach (string s in vakiomaaraykset.Split(','))
            {
                // Plain ordinal comparison: "a_005" or " A_005" does not match "A_005".
                if (s == koodi)
                {
                    vakiomaaraysmessage = "Tätä määräystä ei voi muuttaa/poistaa. Voit tallentaa uuden määräyksen tämän pohjalta.";
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Windows Forms controls and the common dialogs used by this form need a single-threaded
        /// apartment.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Tarkistetaan, että kysytyt .xml-tiedostot ovat olemassa
            if (CheckXml() != "")
            {
                // CheckXml runs a second time only to get the missing file name for the message,
                // which repeats all four loads.
                MessageBox.Show("Xml-tiedosto \"" +  CheckXml().ToString() + "\" puuttuu, eikä ohjelmaa voida käynnistää.");
                // The return below ends Main before Application.Run is reached, so the main form
                // is never created.
                Application.Exit();
                return;
            }
            Application.EnableVisualStyles();
            Application.DoEvents();
            // Blocks until the main form closes. OpenDatabase closes the form itself when logon
            // gives no connection.
            Application.Run(new mainForm());

        }

        /// <summary>
        /// Tarkistetään, että kaikki tarvittavat tiedostot ovat olemassa.
        /// </summary>
        /// <returns>Tiedosto, joka ei ole olemassa.</returns>
        private static string CheckXml()
        {
            // Each file is tested by loading and parsing it completely, so a file that exists but
            // is not well-formed XML is reported the same way as a missing one. Files are checked
            // in a fixed order and only the first failure is named.
            XmlDataDocument xmlDoc = new XmlDataDocument();
            try 
            {
                xmlDoc.Load(Path.Combine(Application.StartupPath, "SelitysosanPiirtoKuvausMuut.xml"));
            }
            catch
            {
                return "SelitysosanPiirtoKuvausMuut.xml";
            }
              
            XmlDataDocument xmlDoc2 = new XmlDataDocument();
            try
            {
                xmlDoc2.Load(Path.Combine(Application.StartupPath, "KartanPiirtoKuvausMuut.xml"));
            }
            catch
            {
                return "KartanPiirtoKuvausMuut.xml";
            }

            XmlDataDocument xmlDoc3 = new XmlDataDocument();
            try
            {
                xmlDoc3.Load(Path.Combine(Application.StartupPath, "SelitysosanPiirtoKuvausViiva.xml"));
            }
            catch
            {
                return "SelitysosanPiirtoKuvausViiva.xml";
            }


            XmlDataDocument xmlDoc4 = new XmlDataDocument();
            try
            {
                xmlDoc4.Load(Path.Combine(Application.StartupPath, "KartanPiirtoKuvausViiva.xml"));
            }
            catch
            {
                return "KartanPiirtoKuvausViiva.xml";
            }

            // An empty string is the success value that Main tests for.
            return "";
        }
        
        private void InitializeCmb()
        {
            // Clearing and inserting at fixed positions makes indexes 0 to 3 match the four
            // Maaraystyyppi values. ChangeCmbEditMaaraystyypit later removes entries, so callers
            // run this method first to get all four back.
            cmbEditMaaraystyypit.Properties.Items.Clear();
            cmbEditMaaraystyypit.Properties.Items.Insert(0, (Regulation.Maaraystyyppi.Aluekäyttötarkoitus).ToString());
            cmbEditMaaraystyypit.Properties.Items.Insert(1, (Regulation.Maaraystyyppi.Symbolimääräys).ToString());
            cmbEditMaaraystyypit.Properties.Items.Insert(2, (Regulation.Maaraystyyppi.Tekstimääräys).ToString());
            cmbEditMaaraystyypit.Properties.Items.Insert(3, (Regulation.Maaraystyyppi.Viivamääräys).ToString());
        }

        /// <summary>
        /// Initialize the main class and subclass comboboxes with data from database
        /// </summary>
        private void InitializeCmbMainAndSubClass()
        {
            // EditValue is cleared before the items, so no stale text is left if the method
            // returns early below.
            this.comboBoxEditMainClass.EditValue = null;
            this.comboBoxEditMainClass.Properties.Items.Clear();
            // Both lookups come from comtools. If either is null, the main-class combo stays empty
            // and the subclass combo is not touched.
            if (comtools.mainclassDescsBySubclassId == null || comtools.subclassIdsByDesc == null)
                return;
            // The dictionary maps each subclass id to its main-class description, so one main
            // class appears many times; the Contains test keeps one item per description, in the
            // dictionary's enumeration order.
            foreach (string mainClass in comtools.mainclassDescsBySubclassId.Values)
            {
                if(!this.comboBoxEditMainClass.Properties.Items.Contains(mainClass))
                    this.comboBoxEditMainClass.Properties.Items.Add(mainClass);
            }
            // The entry for subclass id "0" decides which main class is preselected, and that main
            // class's subclasses are loaded at once.
            string selected = comtools.mainclassDescsBySubclassId["0"];
            this.comboBoxEditMainClass.SelectedItem = selected;
            InitializeCmbSubClass(selected);
        }

        /// <summary>
        /// Initialize subclass combobox.
        /// </summary>
        /// <param name="mainClassText">Text of the main class that user has selected in combobox.</param>
        private void InitializeCmbSubClass(string mainClassText)
        {
            // Starts from an empty subclass list. Null or empty text, as passed after
            // ClearSelection, leaves it empty.
            this.comboBoxEditSubClass.EditValue = null;
            this.comboBoxEditSubClass.Properties.Items.Clear();
            if (comtools.mainclassDescsBySubclassId == null)
                return;
            if (mainClassText == null || mainClassText == "")
                return;
            // Adds the description of every subclass id whose main-class text equals the argument.
            // For example, if ids 3 and 7 both map to main class X, choosing X gives two subclass
            // entries, looked up in subclassDescsById.
            foreach (KeyValuePair<string, string> mainClass in comtools.mainclassDescsBySubclassId)
            {
                if(mainClass.Value.ToString() == mainClassText)
                    this.comboBoxEditSubClass.Properties.Items.Add(comtools.subclassDescsById[mainClass.Key]);
            }
            // Preselects the first subclass that was added.
            this.comboBoxEditSubClass.SelectedIndex = 0;
        }
        
        private void InitializeCmbPiirtoMuut()
        {
            // Deselecting before clearing puts the combo at index -1, which the picture handler
            // treats as nothing selected.
            cmbEditPiirtokuvaus.SelectedIndex = -1;
            cmbEditPiirtokuvaus.Properties.Items.Clear();
            // The blank picture is shown only if the file exists; otherwise the previous picture
            // stays.
            if (File.Exists(Path.Combine(Application.StartupPath, "images/blank.gif")))
            {
                picBoxSelitys.Image = Image.FromFile(Path.Combine(Application.StartupPath, "images/blank.gif"));
            }
            XmlDataDocument xmldoc = new XmlDataDocument();
            xmldoc.Load(Path.Combine(Application.StartupPath, "SelitysosanPiirtoKuvausMuut.xml"));
            // Three parallel node lists are read from the same records. Item i of each list is
            // taken as one row, so every record needs all three elements for the rows to line up.
            XmlNodeList xnlKoodi = xmldoc.SelectNodes("//SelitysosanPiirtoKuvausMuutDs/SelitysosanPiirtoKuvausMuut/PiirtoKoodi");
            XmlNodeList xnlKuvaus = xmldoc.SelectNodes("//SelitysosanPiirtoKuvausMuutDs/SelitysosanPiirtoKuvausMuut/PiirtoKuvaus");
            XmlNodeList xnlKuva = xmldoc.SelectNodes("//SelitysosanPiirtoKuvausMuutDs/SelitysosanPiirtoKuvausMuut/PiirtoKuva");


            // The typed table is not cleared here, so repeated calls append further copies of the
            // same rows. The picture handler reads row N for combo index N, which is the first
            // copy.
            for (int i = 0; i < xnlKoodi.Count; i++)
            {
                SelitysosanPiirtoKuvausMuutDs.SelitysosanPiirtoKuvausMuutRow r =
                    selitysosanPiirtoKuvausMuutDs1.SelitysosanPiirtoKuvausMuut.NewSelitysosanPiirtoKuvausMuutRow();
                // int.Parse throws on a non-numeric code, which stops the fill part way through
                // the file.
                r.PiirtoKoodi = int.Parse(xnlKoodi[i].InnerXml.ToString());
                r.PiirtoKuvaus = xnlKuvaus[i].InnerXml.ToString();
                r.PiirtoKuva = xnlKuva[i].InnerXml.ToString();
                selitysosanPiirtoKuvausMuutDs1.SelitysosanPiirtoKuvausMuut.AddSelitysosanPiirtoKuvausMuutRow(r);
                // The drawing code is used as the insert position, so codes are expected to run 0,
                // 1, 2 and so on in file order. Then a combo index equals both the drawing code
                // and the table row whose picture is shown.
                cmbEditPiirtokuvaus.Properties.Items.Insert((int)r.PiirtoKoodi, r.PiirtoKuvaus);
            }
        }

        /// <summary>
        /// Same steps as InitializeCmbPiirtoMuut, but for the map drawing combo and the map picture
        /// box, reading KartanPiirtoKuvausMuut.xml into kartanPiirtoKuvausMuutDs1.
        /// </summary>
        private void InitializeCmbLisakoodiMuut()
        {
            cmbEditLisakoodi.SelectedIndex = -1;
            cmbEditLisakoodi.Properties.Items.Clear();
            if (File.Exists(Path.Combine(Application.StartupPath, "images/blank.gif")))
            {
                picBoxKartta.Image = Image.FromFile(Path.Combine(Application.StartupPath, "images/blank.gif"));
            }

            XmlDataDocument xmldoc = new XmlDataDocument();
            xmldoc.Load(Path.Combine(Application.StartupPath, "KartanPiirtoKuvausMuut.xml"));
            XmlNodeList xnlKoodi = xmldoc.SelectNodes("//KartanPiirtoKuvausMuutDs/KartanPiirtoKuvausMuut/PiirtoKoodi");
            XmlNodeList xnlKuvaus = xmldoc.SelectNodes("//KartanPiirtoKuvausMuutDs/KartanPiirtoKuvausMuut/PiirtoKuvaus");
            XmlNodeList xnlKuva = xmldoc.SelectNodes("//KartanPiirtoKuvausMuutDs/KartanPiirtoKuvausMuut/PiirtoKuva");


            for (int i = 0; i < xnlKoodi.Count; i++)
            {
                KartanPiirtoKuvausMuutDs.KartanPiirtoKuvausMuutRow r =
                    kartanPiirtoKuvausMuutDs1.KartanPiirtoKuvausMuut.NewKartanPiirtoKuvausMuutRow();
                r.PiirtoKoodi = int.Parse(xnlKoodi[i].InnerXml.ToString());
                r.PiirtoKuvaus = xnlKuvaus[i].InnerXml.ToString();
                r.PiirtoKuva = xnlKuva[i].InnerXml.ToString();
                kartanPiirtoKuvausMuutDs1.KartanPiirtoKuvausMuut.AddKartanPiirtoKuvausMuutRow(r);
                cmbEditLisakoodi.Properties.Items.Insert((int)r.PiirtoKoodi, r.PiirtoKuvaus);
            }
        }

        /// <summary>
        /// Line-regulation variant of the legend drawing list. It follows the same steps, reading
        /// SelitysosanPiirtoKuvausViiva.xml into selitysosanPiirtoKuvausViivaDs2, which is the
        /// table the legend picture handler uses for line regulations.
        /// </summary>
        private void InitializeCmbPiirtoViiva()
        {
            cmbEditPiirtokuvaus.SelectedIndex = -1;
            cmbEditPiirtokuvaus.Properties.Items.Clear();
            if (File.Exists(Path.Combine(Application.StartupPath, "images/blank.gif")))
            {
                picBoxSelitys.Image = Image.FromFile(Path.Combine(Application.StartupPath, "images/blank.gif"));
            }
            XmlDataDocument xmldoc = new XmlDataDocument();
            xmldoc.Load(Path.Combine(Application.StartupPath, "SelitysosanPiirtoKuvausViiva.xml"));
            XmlNodeList xnlKoodi = xmldoc.SelectNodes("//SelitysosanPiirtoKuvausViivaDs/SelitysosanPiirtoKuvausViiva/PiirtoKoodi");
            XmlNodeList xnlKuvaus = xmldoc.SelectNodes("//SelitysosanPiirtoKuvausViivaDs/SelitysosanPiirtoKuvausViiva/PiirtoKuvaus");
            XmlNodeList xnlKuva = xmldoc.SelectNodes("//SelitysosanPiirtoKuvausViivaDs/SelitysosanPiirtoKuvausViiva/PiirtoKuva");


            for (int i = 0; i < xnlKoodi.Count; i++)
            {
                SelitysosanPiirtoKuvausViivaDs.SelitysosanPiirtoKuvausViivaRow r =
                    selitysosanPiirtoKuvausViivaDs2.SelitysosanPiirtoKuvausViiva.NewSelitysosanPiirtoKuvausViivaRow();
                r.PiirtoKoodi = int.Parse(xnlKoodi[i].InnerXml.ToString());
                r.PiirtoKuvaus = xnlKuvaus[i].InnerXml.ToString();
                r.PiirtoKuva = xnlKuva[i].InnerXml.ToString();
                selitysosanPiirtoKuvausViivaDs2.SelitysosanPiirtoKuvausViiva.AddSelitysosanPiirtoKuvausViivaRow(r);
                cmbEditPiirtokuvaus.Properties.Items.Insert((int)r.PiirtoKoodi, r.PiirtoKuvaus);
            }
        }

        /// <summary>
        /// Line variant for the map drawing combo. Rows go into kartanPiirtoKuvausViivaDs4, which
        /// is the data set cmbEditLisakoodi_SelectedIndexChanged reads for line regulations.
        /// </summary>
        private void InitializeCmbLisakoodiViiva()
        {
            cmbEditLisakoodi.SelectedIndex = -1;
            cmbEditLisakoodi.Properties.Items.Clear();
            if (File.Exists(Path.Combine(Application.StartupPath, "images/blank.gif")))
            {
                picBoxKartta.Image = Image.FromFile(Path.Combine(Application.StartupPath, "images/blank.gif"));
            }
            XmlDataDocument xmldoc = new XmlDataDocument();
            xmldoc.Load(Path.Combine(Application.StartupPath, "KartanPiirtoKuvausViiva.xml"));
            XmlNodeList xnlKoodi = xmldoc.SelectNodes("//KartanPiirtoKuvausViivaDs/KartanPiirtoKuvausViiva/PiirtoKoodi");
            XmlNodeList xnlKuvaus = xmldoc.SelectNodes("//KartanPiirtoKuvausViivaDs/KartanPiirtoKuvausViiva/PiirtoKuvaus");
            XmlNodeList xnlKuva = xmldoc.SelectNodes("//KartanPiirtoKuvausViivaDs/KartanPiirtoKuvausViiva/PiirtoKuva");


            for (int i = 0; i < xnlKoodi.Count; i++)
            {
                KartanPiirtoKuvausViivaDs.KartanPiirtoKuvausViivaRow r =
                    kartanPiirtoKuvausViivaDs4.KartanPiirtoKuvausViiva.NewKartanPiirtoKuvausViivaRow();
                r.PiirtoKoodi = int.Parse(xnlKoodi[i].InnerXml.ToString());
                r.PiirtoKuvaus = xnlKuvaus[i].InnerXml.ToString();
                r.PiirtoKuva = xnlKuva[i].InnerXml.ToString();
                kartanPiirtoKuvausViivaDs4.KartanPiirtoKuvausViiva.AddKartanPiirtoKuvausViivaRow(r);
                cmbEditLisakoodi.Properties.Items.Insert((int)r.PiirtoKoodi, r.PiirtoKuvaus);
            }
        }

       
        private bool CheckDesignmode()
        {
            // Applies the panel state that matches designMode and returns the flag: true switches
            // to MakeEditable, false to MakeReadOnly. Either way the tree, search, toolbar and
            // menus change too.
            if (designMode)
            {
                MakeEditable();                
                return true;
            }
            MakeReadOnly();
            return false;          
        }

        private bool CheckSelected()
        {
            // A node counts as a regulation only when its Tag is set and is not a string. Root and
            // subclass nodes carry string tags, and main-class nodes carry none.
            if (tvRegulations.SelectedNode != null
               && tvRegulations.SelectedNode.Tag != null
               && tvRegulations.SelectedNode.Tag.GetType() != typeof(string))
            {
                // CheckDesignmode already applies the editable or locked state. The branch below
                // then applies MakeEditable again in design mode, or replaces the locked view with
                // MakeEnabledReadOnly, which keeps the fields readable but not editable.
                CheckDesignmode();
                if (designMode)
                    MakeEditable();
                else
                    MakeEnabledReadOnly();
                return true;
            }
            // No regulation is selected: everything is locked and search becomes available again.
            MakeReadOnly();
            return false;
        }

        private void EnableFalse()
        {
            // Disables the labels and text fields of the detail panel. The other combo boxes and
            // the check boxes are switched separately by CmbEnabledFalse and MakeReadOnly.
            lblMaaraysKoodi.Enabled = false;
            lblClassification.Enabled = false;
            lblSelitysS.Enabled = false;
            lblSelitysR.Enabled = false;
            lblTyyppi.Enabled = false;
            lblTaso.Enabled = false;
            lblKorkeus.Enabled = false;
            lblPiirto.Enabled = false;
            lblLisakoodi.Enabled = false;
            lblMuoto.Enabled = false;
            memoEditSelitysFin.Enabled = false;
            memoEditSelitysSwe.Enabled = false;
            memoEditInfo.Enabled = false;
            txtEditMuoto.Enabled = false;
            txtEditKorkeus.Enabled = false;
            txtEditTaso.Enabled = false;
            txtEditKoodi.Enabled = false;
            cmbEditLisakoodi.Enabled = false;
        }

        private void EnableTrue()
        {
            // Mirror of EnableFalse. Callers then disable again the fields that do not apply to
            // the current regulation type.
            lblMaaraysKoodi.Enabled = true;
            lblClassification.Enabled = true;
            lblSelitysS.Enabled = true;
            lblSelitysR.Enabled = true;
            lblTyyppi.Enabled = true;
            lblMuoto.Enabled = true;
            lblPiirto.Enabled = true;
            lblTaso.Enabled = true;
            lblKorkeus.Enabled = true;
            lblLisakoodi.Enabled = true;
            txtEditKoodi.Enabled = true;
            memoEditSelitysFin.Enabled = true;
            memoEditSelitysSwe.Enabled = true;
            memoEditInfo.Enabled = true;
            txtEditMuoto.Enabled = true;
            txtEditTaso.Enabled = true;
            txtEditKorkeus.Enabled = true;
            cmbEditLisakoodi.Enabled = true;
        }

        private void ReadOnlyTrue()
        {
            // Locks editing without changing Enabled, so locked fields still show their text in
            // the normal style.
            memoEditSelitysFin.Properties.ReadOnly = true;
            memoEditSelitysSwe.Properties.ReadOnly = true;
            memoEditInfo.Properties.ReadOnly = true;
            cmbEditMaaraystyypit.Properties.ReadOnly = true;
            comboBoxEditMainClass.Properties.ReadOnly = true;
            comboBoxEditSubClass.Properties.ReadOnly = true;
            cmbEditPiirtokuvaus.Properties.ReadOnly = true;
            txtEditKorkeus.Properties.ReadOnly = true;
            cmbEditLisakoodi.Properties.ReadOnly = true;
            txtEditMuoto.Properties.ReadOnly = true;
            txtEditTaso.Properties.ReadOnly = true;
            txtEditKoodi.Properties.ReadOnly = true;
        }

        private void ReadOnlyFalse()
        {
            // Unlocks the text fields and the check boxes, but not the type, class or legend
            // drawing combos; ColorsAndEditableForEditing handles those.
            memoEditSelitysFin.Properties.ReadOnly = false;
            memoEditSelitysSwe.Properties.ReadOnly = false;
            memoEditInfo.Properties.ReadOnly = false;
            txtEditKorkeus.Properties.ReadOnly = false;
            cmbEditLisakoodi.Properties.ReadOnly = false;
            txtEditMuoto.Properties.ReadOnly = false;
            txtEditTaso.Properties.ReadOnly = false;
            chkEditPikavalinta.Properties.ReadOnly = false;
            chkEditKatkaisu.Properties.ReadOnly = false;
            checkEditPassiivinen.Properties.ReadOnly = false;
        }

        private void SearchTrue()
        {
            // Turns search back on when the panel leaves editing.
            txtEditHae.Enabled = true;
            txtEditHae.Properties.ReadOnly = false;
            sBtClear.Enabled = true;
        }

        private void SearchFalse()
        {
            // Starting an edit empties and disables the search box, so the tree cannot be filtered
            // or reselected while a regulation is being edited.
            txtEditHae.Text = "";
            txtEditHae.Enabled = false;
            sBtHae.Enabled = false;
            sBtClear.Enabled = false;
        }

        /// <summary>
        /// This method and the three after it copy one flag of selreg into its check box and enable
        /// the box, so selreg must be set before any of them runs.
        /// </summary>
        private void PikaValintaTrue()
        {
            chkEditPikavalinta.Enabled = true;
            // If this changes the box, chkEditPikavalinta_CheckedChanged runs as well and adds or
            // removes the quick-pick node.
            chkEditPikavalinta.Checked = selreg.Pika;
        }

        private void KatkaisuEstoTrue()
        {
            chkEditKatkaisu.Enabled = true;
            chkEditKatkaisu.Checked = selreg.Katkaisu;
        }

        private void KaavakohtainenTrue()
        {
            checkEditKaavakohtainen.Enabled = true;
            checkEditKaavakohtainen.Checked = selreg.Kaavakohtainen;
        }

        private void PassiivinenTrue()
        {
            checkEditPassiivinen.Enabled = true;
            checkEditPassiivinen.Checked = selreg.Passiivinen;
        }

        private void StoppingEditToolBarButtonsTrue()
        {
            // While editing, only save and discard are available. Both toggles are disabled so a
            // second edit cannot start on top of the first.
            toolBarButtonDiscardChanges.Enabled = true;
            toolBarButtonSaveToDataBase.Enabled = true;
            toolBarButtonNewRegToggle.Enabled = false;
            toolBarButtonModifyToggle.Enabled = false;
        }

        private void StoppingEditToolBarButtonsFalse()
        {
            // Disables only save and discard. The toggles are enabled again by ShowSelected and by
            // the toggle handlers.
            toolBarButtonDiscardChanges.Enabled = false;
            toolBarButtonSaveToDataBase.Enabled = false;
        }

        private void CmbEnabledTrue()
        {
            // cmbEditLisakoodi is not part of this group, because its state depends on the
            // regulation type and is set by the callers.
            cmbEditMaaraystyypit.Enabled = true;
            comboBoxEditMainClass.Enabled = true;
            comboBoxEditSubClass.Enabled = true;
            cmbEditPiirtokuvaus.Enabled = true;
        }

        private void CmbEnabledFalse()
        {
            cmbEditMaaraystyypit.Enabled = false;
            comboBoxEditMainClass.Enabled = false;
            comboBoxEditSubClass.Enabled = false;
            cmbEditPiirtokuvaus.Enabled = false;
        }

        private void MenuDesignmodeEditable()
        {
            // During an edit only save and discard stay on. Connect, close, reload, clear-search
            // and the whole Tools menu are turned off, so the list cannot change underneath the
            // edit.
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

        private void MenuDesignmodeReadonly()
        {
            // Locked view with nothing selected: the per-item actions are off. The connect item is
            // not changed here, so it keeps the state that OpenDatabase or the close handler gave
            // it.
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

        private void MenuDesignmodeReadonlySelected()
        {
            // Locked view with a regulation selected: add, modify and delete become available.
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

        private void ColorsAndEditableForEditing()
        {
            // Only area-use regulations enter this block. An empty text height defaults to "5.0",
            // and the map text length limit is set to 20.
            if (cmbEditMaaraystyypit.SelectedItem.ToString() != (Regulation.Maaraystyyppi.Symbolimääräys).ToString()
                && cmbEditMaaraystyypit.SelectedItem.ToString() != ""
                && cmbEditMaaraystyypit.SelectedItem != null
                && cmbEditMaaraystyypit.SelectedItem.ToString() == (Regulation.Maaraystyyppi.Aluekäyttötarkoitus).ToString())
            {
                if (txtEditKorkeus.Text == "")
                    txtEditKorkeus.Text = "5.0";

                txtEditMuoto.Properties.MaxLength = 20;
            }

            // These fields are unlocked for every type.
            memoEditSelitysFin.Properties.ReadOnly = false;
            memoEditSelitysSwe.Properties.ReadOnly = false;
            memoEditInfo.Properties.ReadOnly = false;
            cmbEditMaaraystyypit.Properties.ReadOnly = false;
            comboBoxEditMainClass.Properties.ReadOnly = false;
            comboBoxEditSubClass.Properties.ReadOnly = false;

            // Non-area types: text and line regulations unlock the map drawing combo, while symbol
            // regulations keep it locked. The map text, layer name and legend drawing are unlocked
            // for all three.
            if (cmbEditMaaraystyypit.SelectedItem.ToString() != (Regulation.Maaraystyyppi.Aluekäyttötarkoitus).ToString())
            {
                if (cmbEditMaaraystyypit.SelectedItem.ToString() != (Regulation.Maaraystyyppi.Symbolimääräys).ToString()
                     && cmbEditMaaraystyypit.SelectedItem.ToString() != ""
                     && cmbEditMaaraystyypit.SelectedItem != null)
                {
                    cmbEditLisakoodi.Properties.ReadOnly = false;
                    txtEditMuoto.Properties.ReadOnly = false;
                }
                else
                {
                    cmbEditLisakoodi.Properties.ReadOnly = true;
                    txtEditMuoto.Properties.ReadOnly = false;
                }

                txtEditTaso.Properties.ReadOnly = false;
                cmbEditPiirtokuvaus.Properties.ReadOnly = false;
            }
            else
            {
                // Area-use regulations get no layer or drawing codes from the form;
                // parsiKuvausKayttotark writes fixed values for them.
                cmbEditLisakoodi.Properties.ReadOnly = true;
                txtEditTaso.Properties.ReadOnly = true;
                cmbEditPiirtokuvaus.Properties.ReadOnly = true;
                txtEditMuoto.Properties.ReadOnly = false;
            }

            txtEditKorkeus.Properties.ReadOnly = false;
            // The code stays locked during edits. New codes come from the dialog in
            // GenerateNewCode.
            txtEditKoodi.Properties.ReadOnly = true;
            chkEditPikavalinta.Properties.ReadOnly = false;
            chkEditKatkaisu.Properties.ReadOnly = false;
            checkEditKaavakohtainen.Properties.ReadOnly = false;
        }

        private void ChangeCmbEditMaaraystyypit()
        {
            // Restricts the type choices during an edit, so a regulation cannot switch between
            // area-use and the other types. A non-area regulation loses the Aluekäyttötarkoitus
            // item, and an area-use regulation keeps only that item. InitializeCmb has to run
            // first to restore all four items, as the Make* methods do.
            if (cmbEditMaaraystyypit.SelectedItem.ToString() != (Regulation.Maaraystyyppi.Aluekäyttötarkoitus).ToString())
            {
                CmbEnabledTrue();

                if (cmbEditMaaraystyypit.Properties.Items.Contains((Regulation.Maaraystyyppi.Aluekäyttötarkoitus).ToString()))
                    cmbEditMaaraystyypit.Properties.Items.Remove((Regulation.Maaraystyyppi.Aluekäyttötarkoitus).ToString());
            
            }
            else
            {
                // Area-use: the type and class combos stay active, while the legend drawing combo
                // and the layer and map-drawing controls are disabled.
                cmbEditMaaraystyypit.Enabled = true;
                comboBoxEditMainClass.Enabled = true;
                comboBoxEditSubClass.Enabled = true;
                cmbEditPiirtokuvaus.Enabled = false;

                if (cmbEditMaaraystyypit.Properties.Items.Contains((Regulation.Maaraystyyppi.Symbolimääräys).ToString()))
                    cmbEditMaaraystyypit.Properties.Items.Remove((Regulation.Maaraystyyppi.Symbolimääräys).ToString());

                if (cmbEditMaaraystyypit.Properties.Items.Contains((Regulation.Maaraystyyppi.Tekstimääräys).ToString()))
                    cmbEditMaaraystyypit.Properties.Items.Remove((Regulation.Maaraystyyppi.Tekstimääräys).ToString());

                if (cmbEditMaaraystyypit.Properties.Items.Contains((Regulation.Maaraystyyppi.Viivamääräys).ToString()))
                    cmbEditMaaraystyypit.Properties.Items.Remove((Regulation.Maaraystyyppi.Viivamääräys).ToString());

                lblTaso.Enabled = false;
                lblLisakoodi.Enabled = false;
                lblPiirto.Enabled = false;
                txtEditTaso.Enabled = false;
                cmbEditLisakoodi.Enabled = false;
            }
        }
        
        private void MakeEditableNew()
        {
                     // Edit state for a new regulation based on the selected one. It differs from
                     // MakeEditable only in its symbol branch, which disables the legend drawing
                     // combo and does not set the text length limit.
                     EnableTrue();

            if (cmbEditMaaraystyypit.SelectedItem.ToString() == (Regulation.Maaraystyyppi.Aluekäyttötarkoitus).ToString())
            {
                lblTaso.Enabled = false;
                lblLisakoodi.Enabled = false;
                lblPiirto.Enabled = false;
                txtEditTaso.Enabled = false;
                cmbEditLisakoodi.Enabled = false;
                cmbEditPiirtokuvaus.Enabled = false;
            }

            if (cmbEditMaaraystyypit.SelectedItem.ToString() == (Regulation.Maaraystyyppi.Symbolimääräys).ToString())
            {
                lblLisakoodi.Enabled = false;
                cmbEditLisakoodi.Enabled = false;
                cmbEditPiirtokuvaus.Enabled = false;
            }

            // The following ChangeCmbEditMaaraystyypit call runs CmbEnabledTrue for every non-area
            // type, which enables the legend drawing combo again after the symbol branch above.
            InitializeCmb();
            ChangeCmbEditMaaraystyypit();
            // PikaValintaTrue and the three calls after it read selreg, so a regulation has to be
            // selected before a new one can be based on it.
            PikaValintaTrue();
            KatkaisuEstoTrue();
            KaavakohtainenTrue();
            PassiivinenTrue();
            ColorsAndEditableForEditing();
            SearchFalse();
            StoppingEditToolBarButtonsTrue();
            MenuDesignmodeEditable();
            // The tree stays disabled for the whole edit, so AfterSelect cannot replace selreg
            // before save or discard.
            tvRegulations.Enabled = false;
        }

        private void MakeEditable()
        {
            // Order of steps: enable all fields, disable those the type does not use, refill and
            // narrow the type list, load the check boxes from selreg, set read-only flags by type,
            // then lock search, toolbar, menus and tree.
            EnableTrue();

            if (cmbEditMaaraystyypit.SelectedItem.ToString() == (Regulation.Maaraystyyppi.Aluekäyttötarkoitus).ToString())
            {
                lblTaso.Enabled = false;
                lblLisakoodi.Enabled = false;
                lblPiirto.Enabled = false;
                txtEditTaso.Enabled = false;
                cmbEditLisakoodi.Enabled = false;
                cmbEditPiirtokuvaus.Enabled = false;
            }

            if (cmbEditMaaraystyypit.SelectedItem.ToString() == (Regulation.Maaraystyyppi.Symbolimääräys).ToString())
            {
                lblLisakoodi.Enabled = false;
                // Symbol regulations limit the map text to 20 characters, the same limit
                // parsiKuvausMaarays checks.
                txtEditMuoto.Properties.MaxLength = 20;
                cmbEditLisakoodi.Enabled = false;
            }

            InitializeCmb();
            ChangeCmbEditMaaraystyypit();
            PikaValintaTrue();
            KatkaisuEstoTrue();
            KaavakohtainenTrue();
            PassiivinenTrue();
            ColorsAndEditableForEditing();
            SearchFalse();
            StoppingEditToolBarButtonsTrue();
            MenuDesignmodeEditable();
            tvRegulations.Enabled = false;
        }

        private void MakeReadOnly()
        {
            // Fully locked state with search and the tree available. It is used when nothing, or a
            // node that is not a regulation, is selected, and after closing or reloading.
            EnableFalse();
            CmbEnabledFalse();
            chkEditPikavalinta.Enabled = false;
            chkEditKatkaisu.Enabled = false;
            checkEditKaavakohtainen.Enabled = false;
            checkEditPassiivinen.Enabled = false;
            ReadOnlyTrue();
            SearchTrue();
            StoppingEditToolBarButtonsFalse();
            MenuDesignmodeReadonly();
            tvRegulations.Enabled = true;
        }

        private void MakeEnabledReadOnly()
        {
            // View state for a selected regulation: fields are enabled so their text is readable,
            // but ReadOnlyTrue locks them. Only the add, modify and delete actions become
            // available.
            EnableTrue();

            if (cmbEditMaaraystyypit.SelectedItem.ToString() == (Regulation.Maaraystyyppi.Aluekäyttötarkoitus).ToString())
            {
                lblTaso.Enabled = false;
                lblLisakoodi.Enabled = false;
                lblPiirto.Enabled = false;
                txtEditTaso.Enabled = false;
                cmbEditLisakoodi.Enabled = false;
            }
            if (cmbEditMaaraystyypit.SelectedItem.ToString() == (Regulation.Maaraystyyppi.Symbolimääräys).ToString())
            {
                lblLisakoodi.Enabled = false;
                cmbEditLisakoodi.Enabled = false;
            }

            // CmbEnabledTrue enables the legend drawing combo again; the next block disables it
            // for area-use regulations and enables it for every other type.
            CmbEnabledTrue();

            if (cmbEditMaaraystyypit.SelectedItem.ToString() == (Regulation.Maaraystyyppi.Aluekäyttötarkoitus).ToString())
            {
                cmbEditPiirtokuvaus.Enabled = false;
            }
            else if (cmbEditMaaraystyypit.SelectedItem.ToString() != (Regulation.Maaraystyyppi.Symbolimääräys).ToString())
            {
                cmbEditPiirtokuvaus.Enabled = true;
            }
            else
            {
                cmbEditPiirtokuvaus.Enabled = true;
            }

            ReadOnlyTrue();

            // Area-use regulations keep the layer and map text fields unlocked in this view. The
            // layer field was already disabled above.
            if (cmbEditMaaraystyypit.SelectedItem.ToString() == (Regulation.Maaraystyyppi.Aluekäyttötarkoitus).ToString())
            {
                txtEditTaso.Properties.ReadOnly = false;
                txtEditMuoto.Properties.ReadOnly = false;
            }

            if (cmbEditMaaraystyypit.SelectedItem.ToString() == (Regulation.Maaraystyyppi.Symbolimääräys).ToString())
            {
                txtEditTaso.Properties.ReadOnly = true;
                txtEditKorkeus.Properties.ReadOnly = true;
                cmbEditPiirtokuvaus.Properties.ReadOnly = true;
            }

            SearchTrue();

            StoppingEditToolBarButtonsFalse();

            chkEditPikavalinta.Enabled = false;

            chkEditKatkaisu.Enabled = false;
            checkEditKaavakohtainen.Enabled = false;
            checkEditPassiivinen.Enabled = false;
            MenuDesignmodeReadonlySelected();
            tvRegulations.Enabled = true;
        }

        private void OpenOldDatabase()
        {
            // Used when the version is refused or unknown. No list is loaded, and reload and
            // clear-search are disabled so the database is not read through them.
            txtEditHae.Text = "";
            CheckSelected();
            menuItemFileUpdateRegTree.Enabled = false;
            menuItemShowClearSearch.Enabled = false;
        }

        private void OpenDatabase()
        {
            // Avataan yhteys tietokantaan
            oConnection = rdb.Logon();
            // A null connection from Logon closes the main form, which ends Application.Run and
            // the program, whether the call came from Load or from the Connect menu.
            if (oConnection != null)
            {
                //versio ok
                string version = rdb.DBVersion.ToString();
                // The version text has to contain a dot; it is split into a major and a minor
                // part.
                if (version.IndexOf(".") >= 0)
                {
                    string[] pisteet = version.Split('.');
                    // The version becomes major plus minor divided by 100. "7.21" gives 7 + 0.21 =
                    // 7.21, "7.3" gives 7.03 and "8.5" gives 8.05, so minor numbers are compared
                    // as whole numbers.
                    double uudetPisteet = comtools.ParseDouble(pisteet[0]);
                    double loppuPisteet = comtools.ParseDouble(pisteet[1]) / 100.0;
                    double sum = uudetPisteet + loppuPisteet;
                    // Replace turns a comma decimal separator, which the current culture may
                    // produce, back into a dot.
                    tietoKantaVersio = sum.ToString().Replace(",", ".");
                    CommonTools.TietoKantaVersio = sum.ToString().Replace(",", ".");
                    // Versions below 7.21 are refused and no list is loaded, but the caption and
                    // menus below are still set to the connected state.
                    if (sum < 7.21)
                    {
                        MessageBox.Show("Tietokannan versio pitää olla vähintään 7.21. Valitsemasi tietokannan versio on " + version + ", eikä ohjelma voi avata sitä.", "Tietokannan versio");
                        OpenOldDatabase();
                    }
                    else
                    {
                        //HAE määräysluettelo
                        CheckSelected();

                        // WriteRegulationsTree fills regus by ref from the connection, using the
                        // classified flag. The tree is redrawn unfiltered only when the call
                        // reports success.
                        if (comtools.WriteRegulationsTree(oConnection, ref regus, checkEditTreeClassified.Checked))
                        {
                            DrawRegulationTree(false);
                        }
                        menuItemShowClearSearch.Enabled = true;
                        menuItemFileUpdateRegTree.Enabled = true;
                    }

                    //kanta
                    int keskohta = oConnection.ConnectionString.Substring(8).IndexOf(';');
                    kannannimi = "Kannan nimeä ei voitu selvittää.";
                    if (keskohta != -1)
                        kannannimi = oConnection.ConnectionString.Substring(8, keskohta) + "@" + oConnection.DataSource.ToString();

                    this.Text = "Beldalio kaavamääräystietokanta <" + kannannimi + ">";
                    tietoKanta = kannannimi;
                    // Menus switch to the connected state in this branch whether or not the
                    // version was accepted.
                    menuItemFileConnect.Enabled = false;
                    menuItemFileCloseDb.Enabled = true;
                    menuItemFileExport.Enabled = true;
                }
                else
                {
                    // No dot in the version: the database is handled like a refused one, and the
                    // caption uses rdb's user and database names instead.
                    MessageBox.Show("Tietokannan versiotietoa ei ole saatavilla, eikä tietokantaa voida avata.", "Tietokannan versio");
                    OpenOldDatabase();
                    //kanta
                    kannannimi = rdb.UserName.ToString() + "@" + rdb.DatabaseName.ToString();
                    this.Text = "Beldalio kaavamääräystietokanta <" + kannannimi + ">";
                    tietoKanta = kannannimi;
                    menuItemFileConnect.Enabled = false;
                    menuItemFileCloseDb.Enabled = true;
                    menuItemFileExport.Enabled = true;
                }                
            }
            else
            {
                Close();
            }
                   
        }

        private void mainForm_Load(object sender, EventArgs e)
        {
            // The theme helper runs first, then the connection attempt, so logon happens as soon
            // as the window loads.
            XPThemeHelper.FormLoad(this);
            OpenDatabase();
        }

        public void SearchFromRegulationsTree(string hakuteksti)
        {
            // Case-insensitive substring search done by upper-casing both sides. The hint text
            // "Haku..." in any casing becomes an empty pattern, and IndexOf("") is 0, so every
            // regulation matches.
            hakuteksti = hakuteksti.ToUpper();
            if (hakuteksti == "HAKU...")
            {
                hakuteksti = "";
            }

            // Without a loaded list there is nothing to search, and the tree is left as it is.
            if (regus == null)
                return;

            // The result list is reused and cleared rather than replaced.
            if (haetutRegus == null)
                haetutRegus = new List<Regulation>();
            else
                haetutRegus.Clear();

            foreach (Regulation r in regus)
            {
                // A regulation matches on its map text, Finnish or Swedish legend, or code. For
                // example, "ar" matches any regulation whose code, either legend or map text
                // contains "AR" after upper-casing.
                if (r.Arvo.ToUpper().IndexOf(hakuteksti) >= 0
                    || r.finselite.ToUpper().IndexOf(hakuteksti) >= 0
                    || r.sweselite.ToUpper().IndexOf(hakuteksti) >= 0
                    || r.Koodi.ToUpper().IndexOf(hakuteksti) >= 0)
                {
                    haetutRegus.Add(r);
                }
            }
            // The tree is rebuilt from the results, expanded, and the first hit is selected.
            haettu = true;
            DrawRegulationTree(haettu);
        }

        public void DrawRegulationTree(bool haettu)
        {
            // ClearSelection empties the panel and deselects first, so no field still refers to a
            // node that is about to be removed.
            ClearSelection();
            tvRegulations.Nodes.Clear();
            tvRegulations.Controls.Clear();          
            // The three reused roots lose their children here and are added back below; class
            // nodes are created anew on every redraw.
            maaraykset.Nodes.Clear();
            classified.Nodes.Clear();
            tarkoitukset.Nodes.Clear();
            pikavalinnat.Nodes.Clear();

            string koodi = "";
            string selite="";
            string sweselite = "";
            string arvo = "";
            string nosort = "";
            string valinta = "";
            bool isClassified = checkEditTreeClassified.Checked;
            // Draws either the full list or the last search results. With haettu true, haetutRegus
            // has to exist.
            List<Regulation> chosenRegulations = regus;

            if (haettu)
            {
                chosenRegulations = haetutRegus;
                
            }

            // Classified view: a first pass creates one top node per main class and, under it, one
            // node per subclass, keyed by PaaluokkaKey and AliluokkaKey. These are added before
            // the three fixed roots, so they appear above them. Regulations without a subclass go
            // under the plain roots.
            if (isClassified)
            {
                foreach (Regulation r in chosenRegulations)
                {
                    if (r.Aliluokka != "")
                    {
                        if (!tvRegulations.Nodes.ContainsKey(r.PaaluokkaKey))
                        {
                            tvRegulations.Nodes.Add(r.PaaluokkaKey, r.Paaluokka);
                        }

                        if (!tvRegulations.Nodes[r.PaaluokkaKey].Nodes.ContainsKey(r.AliluokkaKey))
                        {
                            tvRegulations.Nodes[r.PaaluokkaKey].Nodes.Add(r.AliluokkaKey, r.Aliluokka);
                        }
                    }
                }
            }

            // Root Tags are strings, which CheckSelected and AfterSelect use to tell a root from a
            // regulation node.
            tarkoitukset.Text = "Käyttötarkoitukset";
            tarkoitukset.Tag = "Käyttötarkoitukset";
            tvRegulations.Nodes.Add(tarkoitukset);
            maaraykset.Text = "Määräykset";
            maaraykset.Tag = "Määräykset";
            tvRegulations.Nodes.Add(maaraykset);
            pikavalinnat.Text = "Pikavalinnat";
            pikavalinnat.Tag = "Pikavalinnat";
            tvRegulations.Nodes.Add(pikavalinnat);            
            
            foreach (Regulation r in chosenRegulations)
            {
                // A '$' after the first character marks a sort suffix: "A_012$3" gives nosort "3".
                // A code without one gets "$1", so "A_012" becomes "A_012$1" with nosort "1", and
                // the code passed to CreateNode always carries a suffix.
                koodi = r.Koodi;
                // Muokkaa määräysten sivujärjestystä
                if (koodi.IndexOf("$") > 0)
                    nosort = koodi.Substring(koodi.IndexOf("$") + 1);
                else
                {
                    nosort = "1";
                    koodi += "$1";
                }
                
                selite = r.finselite;
                // Display code: the "A_" prefix is removed and the result passed through
                // CleanCode, so "A_012$3" becomes "012$3" before CleanCode.
                if (koodi.IndexOf("A_") >= 0)
                    valinta = koodi.Replace("A_", "");
                else
                    valinta = koodi;

                valinta = CommonTools.CleanCode(valinta);
                
                sweselite = r.sweselite;
                arvo = r.Arvo;

                // The sort value is stored on the regulation object itself and is set again on
                // each redraw.
                r.riviNo = nosort;

                TreeNode koodit = new TreeNode();
                TreeNode pikavalinta = new TreeNode();

                // Area-use regulations are labelled with the display code plus "?" and Arvo in the
                // plain and quick-pick lists, but with the code alone under a subclass. All other
                // types always use the code alone.
                if (r.Tyyppi == "Aluekäyttötarkoitus")
                {
                    if (isClassified && r.Aliluokka != "")
                    {
                        koodit = comtools.CreateNode(selite, valinta, koodi, sweselite, r);
                        // Indexing by key relies on the class nodes from the first pass; a
                        // regulation reaches this line only when its subclass is non-empty, the
                        // same test used there.
                        tvRegulations.Nodes[r.PaaluokkaKey].Nodes[r.AliluokkaKey].Nodes.Add(koodit);
                        // The subclass node gets a string Tag, which marks it as a node that is
                        // not a regulation.
                        koodit.Parent.Tag = r.Aliluokka;
                    }
                    else
                    {
                        koodit = comtools.CreateNode(selite, valinta + "?" + arvo, koodi, sweselite, r);
                        tarkoitukset.Nodes.Add(koodit);
                        koodit.Parent.Tag = "Käyttötarkoitukset";
                    }

                    // A quick-pick regulation gets a second, separate node under Pikavalinnat,
                    // built from the same Regulation object.
                    if (r.Pika)
                    {
                        pikavalinta = comtools.CreateNode(selite, valinta + "?" + arvo, koodi, sweselite, r);
                        pikavalinnat.Nodes.Add(pikavalinta);
                        pikavalinta.Parent.Tag = "Pikavalinnat";
                    }
                }
                else
                {
                    if (isClassified && r.Aliluokka != "")
                    {
                        koodit = comtools.CreateNode(selite, valinta, koodi, sweselite, r);
                        tvRegulations.Nodes[r.PaaluokkaKey].Nodes[r.AliluokkaKey].Nodes.Add(koodit);
                        koodit.Parent.Tag = r.Aliluokka;
                    }
                    else
                    {
                        koodit = comtools.CreateNode(selite, valinta, koodi, sweselite, r);
                        maaraykset.Nodes.Add(koodit);
                        koodit.Parent.Tag = "Määräykset";
                    }

                    if (r.Pika)
                    {
                        pikavalinta = comtools.CreateNode(selite, valinta, koodi, sweselite, r);
                        pikavalinnat.Nodes.Add(pikavalinta);
                        pikavalinta.Parent.Tag = "Pikavalinnat";
                    }
                }               
            }
            // After a search the tree is expanded and the first child of the first root that has
            // children is selected. In the classified view that child can be a subclass node with
            // a string Tag, in which case the loop moves on to the next root.
            if (haettu) //Avaa haun tulokset
            {
                tvRegulations.ExpandAll();
                foreach (TreeNode root in tvRegulations.Nodes) // Haetaan ensimmäinen löytyvä määräys
                {
                    if (root.FirstNode != null)
                    {
                        // Setting SelectedNode raises AfterSelect, which already fills the panel;
                        // ShowSelected is then called again explicitly below.
                        tvRegulations.SelectedNode = root.FirstNode;
                        tvRegulations.Select();
                        if (tvRegulations.SelectedNode != null && tvRegulations.SelectedNode.Tag.GetType() != typeof(string))
                        {
                            ShowSelected((Regulation)tvRegulations.SelectedNode.Tag, isClassified);
                            break;
                        }
                    }
                }
            }
            else
                tvRegulations.CollapseAll();
        }


        /// <summary>
        /// If node is selected and its parent node is not null (no top level like Classification or Pikavalikoima.
        /// </summary>
        /// <param name="sender"> Must be left to null </param>
        /// <param name="e"> Must be left to null </param>
        private void tvRegulations_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Returns at once during ShowSelected's own programmatic selection change.
            if (isSelecting)
                return;
            // Initialize fields
            InitializeCmb();
            // Every selection rebuilds the class combos and loads the non-line drawing lists; when
            // the type is set to line, the type-change handler switches to the line lists.
            InitializeCmbMainAndSubClass();
            InitializeCmbPiirtoMuut();
            InitializeCmbLisakoodiMuut();

            // The text fields are blanked so values from the previous regulation do not remain
            // when the new one has none.
            txtEditMuoto.Text = "";
            txtEditKorkeus.Text = "";
            txtEditTaso.Text = "";

            if (!lisays)
            {
                // A regulation node gets the readable locked view, and any other node gets the
                // fully locked one. Both toggles are then released.
                if (tvRegulations.SelectedNode.Tag != null
                   && tvRegulations.SelectedNode.Tag.GetType() != typeof(string))
                {
                    MakeEnabledReadOnly();                    
                }
                else
                {
                    MakeReadOnly();
                }
                toolBarButtonModifyToggle.Pushed = false;
                toolBarButtonNewRegToggle.Pushed = false;

                if (tvRegulations.SelectedNode.Parent != null)
                {
                    if (tvRegulations.SelectedNode.Tag != null
                        && tvRegulations.SelectedNode.Tag.GetType() != typeof(string))
                    {
                        // A regulation two or more levels deep sits under a subclass node, so the
                        // classified lookup is used for it.
                        bool isClassified = (tvRegulations.SelectedNode.Parent.Parent != null ? true : false);

                        selreg = (Regulation)tvRegulations.SelectedNode.Tag;
                        saving = new SavingDatabase();

                        // The stored code is passed through CleanCode and written back into the
                        // regulation object itself when it contains '$'.
                        if (selreg.Koodi.IndexOf('$') > -1)
                        {
                            selreg.Koodi = CommonTools.CleanCode(selreg.Koodi);
                        }

                        ShowSelected(selreg, isClassified);
                    }
                }
                else
                {
                    // A root node was selected, so the panel is emptied.
                    ClearSelection();
                }
            }
        }

        public void ShowSelected(Regulation selreg, bool isClassified)
        {
            // pika comes from the regulation itself, so a quick-pick regulation is never
            // re-selected or expanded in the main list, even when it was clicked there.
            bool pika = selreg.Pika;


            // Looks up this regulation's node through comtools, in the classified layout when
            // isClassified is true.
            TreeNode node = comtools.FindSelectedNode(selreg, tvRegulations, isClassified);

            if (node != null)
            {
                // For regulations that are not quick-pick, the node is selected in code;
                // isSelecting stops the AfterSelect this raises from running its full rebuild.
                // Quick-pick regulations keep the current selection, which may be their copy under
                // Pikavalinnat.
                if (!isSelecting && !pika)
                {
                    isSelecting = true;
                    tvRegulations.SelectedNode = node;
                    isSelecting = false;
                }
                if (!pika)
                    node.Parent.Expand();
                tvRegulations.Select();
            }

            // Showing a regulation always makes both toggles available again and released.
            toolBarButtonModifyToggle.Enabled = true;
            toolBarButtonNewRegToggle.Enabled = true;
            toolBarButtonModifyToggle.Pushed = false;
            toolBarButtonNewRegToggle.Pushed = false;
            // Legend texts pass through parsiSelite before they are shown.
            memoEditSelitysFin.EditValue = comtools.parsiSelite(selreg.finselite);
            memoEditSelitysSwe.EditValue = comtools.parsiSelite(selreg.sweselite);
            memoEditInfo.EditValue = selreg.Info;

            // Code display: "A_012$1" loses its first two and last two characters and shows "012";
            // "A_012" loses only the first two; a one-character code is shown as is. The '$' form
            // expects a one-character suffix.
            if (selreg.Koodi.IndexOf("$") >= 0)
            {
                txtEditKoodi.Text = selreg.Koodi.Substring(2, selreg.Koodi.Length - 4);
            }
            else
                if (selreg.Koodi.Length > 1)
                    txtEditKoodi.Text = selreg.Koodi.Substring(2);
                else
                    txtEditKoodi.Text = selreg.Koodi;

            chkEditPikavalinta.Checked = selreg.Pika;
            chkEditKatkaisu.Checked = selreg.Katkaisu;
            checkEditKaavakohtainen.Checked = selreg.Kaavakohtainen;
            checkEditPassiivinen.Checked = selreg.Passiivinen;

            // The type is taken from the regulation field first and overwritten below from Kuvaus
            // when that text is present.
            cmbEditMaaraystyypit.SelectedItem = selreg.Tyyppi;
            // Initialize Main and subclass options
            comboBoxEditMainClass.SelectedItem = selreg.Paaluokka;
            this.InitializeCmbSubClass(selreg.Paaluokka);
            comboBoxEditSubClass.SelectedItem = selreg.Aliluokka;
            

            // Kuvaus is a space-separated record: layer name, type code, height, then an optional
            // "map.legend" drawing pair and further tokens. For example "120 <type> 2.5 3.1 99 0"
            // gives layer 120, height 2.5, map drawing 3 and legend drawing 1. Tokens 0 to 2 are
            // read without a length check.
            if (selreg.Kuvaus != "")
            {
                string[] tokenit = selreg.Kuvaus.Split(' ');
                string tasonimi = tokenit[0];
                txtEditTaso.Text = tasonimi;
                // The type is set before any drawing item is chosen, because the type-change
                // handler reloads and clears both drawing combos.
                string tyyppi = selreg.GetMaaraystyyppi(tokenit[1]);
                cmbEditMaaraystyypit.SelectedItem = tyyppi;
                string korkeus = tokenit[2];
                // A height of "0" leaves the box empty, matching parsiKuvausMaarays, which stores
                // an empty height as "0".
                if (korkeus != "0")
                {
                    txtEditKorkeus.Text = korkeus;
                }
                if (tokenit.Length > 3)
                {
                    if (tokenit[3] == "0") //Muutettiin "0" --> "0.0"
                    {
                        // A bare "0" becomes "0.0", so the dotted branch below splits it into map
                        // drawing 0 and legend drawing 0.
                        tokenit[3] = "0.0";
                    }

                    // Dotted pair: the part before the dot is the map drawing code, and the part
                    // after it is the legend drawing code with trailing zeros trimmed. "3.10"
                    // gives 3 and "1", and "3.00" gives 3 and "0".
                    if (tokenit[3].IndexOf(".") > 0)
                    {
                        String[] pisteet = tokenit[3].Split('.');
                        String etuosa = pisteet[0];
                        String loppuosa = pisteet[1];
                        if (loppuosa.Length > 1)
                            loppuosa = loppuosa.TrimEnd('0');
                        if (loppuosa == "")
                            loppuosa = "0";
                        // Symbol regulations have no map drawing choice. For other types the
                        // Regulation helpers turn the code into the item text that is selected.
                        if (cmbEditMaaraystyypit.SelectedItem.ToString() != (Regulation.Maaraystyyppi.Symbolimääräys).ToString())
                        {
                            if (tyyppi == (Regulation.Maaraystyyppi.Viivamääräys).ToString())
                            {
                                cmbEditLisakoodi.Enabled = true;
                                cmbEditLisakoodi.SelectedItem = selreg.GetLisakoodiViiva(etuosa);
                            }
                            else
                            {
                                cmbEditLisakoodi.Enabled = true;
                                cmbEditLisakoodi.SelectedItem = selreg.GetLisakoodiMuut(etuosa);
                            }
                        }
                        else
                        {
                            lblLisakoodi.Enabled = false;
                            cmbEditLisakoodi.Enabled = false;
                        }

                        // The legend drawing is looked up in the line or non-line list according
                        // to the type. For non-line types the chosen text, or "0" when nothing
                        // matched, is stored in piirtoKuv.
                        if (tyyppi == (Regulation.Maaraystyyppi.Viivamääräys).ToString())
                        {
                            cmbEditPiirtokuvaus.SelectedItem = selreg.GetPiirtokuvausViiva(loppuosa);
                        }
                        else
                        {
                            cmbEditPiirtokuvaus.SelectedItem = selreg.GetPiirtokuvausMuut(loppuosa);
                            if (cmbEditPiirtokuvaus.SelectedIndex != -1)
                                selreg.piirtoKuv = cmbEditPiirtokuvaus.SelectedItem.ToString();
                            else
                                selreg.piirtoKuv = "0";
                        }
                    }
                    else
                    {
                        // A fourth token without a dot is taken whole as the map drawing code, and
                        // no legend drawing is selected.
                        if (cmbEditMaaraystyypit.SelectedItem.ToString() != (Regulation.Maaraystyyppi.Symbolimääräys).ToString())
                        {
                            cmbEditLisakoodi.Enabled = true;
                            if (tyyppi == (Regulation.Maaraystyyppi.Viivamääräys).ToString())
                            {
                                cmbEditLisakoodi.SelectedItem = selreg.GetLisakoodiViiva(tokenit[3].ToString());
                            }
                            else
                            {
                                cmbEditLisakoodi.SelectedItem = selreg.GetLisakoodiMuut(tokenit[3].ToString());
                            }
                        }
                        else
                        {
                            lblLisakoodi.Enabled = false;
                            cmbEditLisakoodi.Enabled = false;
                        }
                    }
                }
            }


            // The map text comes from Arvo when it is set, which is the field CreateNewRegulation
            // fills for area-use regulations; otherwise it comes from Viite.
            if (selreg.Arvo != "")
            {
                txtEditMuoto.Text = selreg.Arvo;
            }
            else
            {
                txtEditMuoto.Text = selreg.Viite;
            }

            // The method ends in the readable locked view; editing has to be switched on
            // separately.
            MakeEnabledReadOnly();
        }


        public void ClearSelection()
        {
              // Returns the panel to an empty, unselected state: item menus off, both toggles
              // disabled, flags disabled, texts emptied, class combos rebuilt and drawing
              // selections reset.
              MenuDesignmodeReadonly();      
            
              toolBarButtonModifyToggle.Enabled = false;
              toolBarButtonNewRegToggle.Enabled = false;

              memoEditSelitysFin.EditValue = "";
              memoEditSelitysSwe.EditValue = "";
              memoEditInfo.EditValue = "";

              chkEditPikavalinta.Enabled = false;
              chkEditKatkaisu.Enabled = false;
              checkEditKaavakohtainen.Enabled = false;
              checkEditPassiivinen.Enabled = false;

            // Initialize
              this.InitializeCmbMainAndSubClass();

              txtEditKoodi.Text = "";
              txtEditKorkeus.Text = "";
              txtEditMuoto.Text = "";
              txtEditTaso.Text = "";

              // Deselecting the node keeps the tree in step with the empty panel.
              tvRegulations.SelectedNode = null;
              cmbEditMaaraystyypit.SelectedItem = "";
              
              cmbEditLisakoodi.SelectedItem = "";
              cmbEditPiirtokuvaus.SelectedItem = "";

              // Both picture boxes go back to the blank image when that file exists.
              if (File.Exists(Path.Combine(Application.StartupPath, "images/blank.gif")))
              {
                  picBoxKartta.Image = Image.FromFile(Path.Combine(Application.StartupPath, "images/blank.gif"));
              }

              if (File.Exists(Path.Combine(Application.StartupPath, "images/blank.gif")))
              {
                  picBoxSelitys.Image = Image.FromFile(Path.Combine(Application.StartupPath, "images/blank.gif"));
              }

        }

        public string parsiKuvausMaarays()
        {
            // Builds the Kuvaus record for non-area types from the form, in the form "layer type
            // height map.legend 99 n", where n is the number of %s or %S placeholders in the map
            // text. When a check fails it returns "yli20", "yli5" or "numeric" instead, and
            // callers test for these markers before using the result.
            string kuvaus = "";

            // Suffix used when the map text has no placeholders.
            string koodi = "99 0";
            int i = 0;

            string checkmuoto = "";
            checkmuoto = txtEditMuoto.Text;
            string b = "";
            b = checkmuoto;

            // Map text longer than 20 characters is rejected before any other check.
            if (checkmuoto.Length > 20)
                return "yli20";

            // Lower- and upper-case placeholders share one limit of 5: "%s-%s-%S" gives i = 3 and
            // the suffix "99 3", while a sixth placeholder returns "yli5". Each match is removed
            // from the copy b, so every loop ends.
            if (checkmuoto.IndexOf("%s") >= 0 || checkmuoto.IndexOf("%S") >= 0)
            {
                while (b.IndexOf("%s") >= 0)
                {
                    if (i < 5)
                    {
                        int ind = b.IndexOf("%s");
                        b = b.Remove(ind, 2);

                        i++;
                    }
                    else
                        return "yli5";
                }

                while (b.IndexOf("%S") >= 0)
                {
                    if (i < 5)
                    {
                        int ind = b.IndexOf("%S");
                        b = b.Remove(ind, 2);

                        i++;
                    }
                    else
                        return "yli5";
                }

                koodi = "99 " + i.ToString();
            }

            string tasonimi = "";
            tasonimi = txtEditTaso.Text;
            try
            {
                // "12a" and empty text both return "numeric"; the text is then used unchanged as
                // the first token.
                int.Parse(tasonimi); //parsinta ei mene onnistumaan, jos tasonimi sisältää muita merkkejä kuin numeroita
            }
            catch
            {
                return "numeric";
            }

            // SelectedItem is dereferenced here, so a type has to be selected; both callers check
            // this before calling.
            string tyyppi = (cmbEditMaaraystyypit.SelectedItem.ToString());
            string tyyppiKoodi = "";
            // The temporary Regulation exists only to reach GetMaaraystyyppiKoodi.
            RegulationEditor.Regulation r3 = new RegulationEditor.Regulation("mtyyppi", tyyppi);
            tyyppiKoodi = r3.GetMaaraystyyppiKoodi(tyyppi);

            string korkeus = txtEditKorkeus.Text;
            // An empty height is stored as "0".
            if (korkeus == "")
                korkeus = "0";
            // The map drawing code defaults to "0". With an enabled selection it is the item text
            // up to its first space, so item texts have to start with the code followed by a
            // space.
            string lisakoodi = "";
            if (lisakoodi == "")
                lisakoodi = "0";

            if (cmbEditLisakoodi.Enabled && cmbEditLisakoodi.SelectedIndex != -1)
            {
                lisakoodi = cmbEditLisakoodi.SelectedItem.ToString().Substring(0, cmbEditLisakoodi.SelectedItem.ToString().IndexOf(" "));
            }

            string piirtokuvaus = "";
            string piirtotekstikuvaus = "";
            // The legend drawing text is turned back into its code through the line or non-line
            // lookup, chosen by type; with nothing selected the code is "0".
            if (cmbEditPiirtokuvaus.SelectedIndex != -1)
            {
                piirtotekstikuvaus = cmbEditPiirtokuvaus.SelectedItem.ToString();
                if (tyyppi == (Regulation.Maaraystyyppi.Viivamääräys).ToString())
                {
                    Regulation r1 = new Regulation("piirtoteksti", piirtotekstikuvaus);
                    piirtokuvaus = r1.GetPiirtokuvausViivaKoodi(piirtotekstikuvaus);
                }
                else
                {
                    Regulation r1 = new Regulation("piirtoteksti", piirtotekstikuvaus);
                    piirtokuvaus = r1.GetPiirtokuvausMuutKoodi(piirtotekstikuvaus);
                }
            }

            if (piirtokuvaus == "")
                piirtokuvaus = "0";

            // Example: layer "120", a type code, height "2.5", map item "3 …", legend code 1 and
            // map text "%s/%s" give "120 <type> 2.5 3.1 99 2".
            kuvaus = tasonimi + " " + tyyppiKoodi + " " + korkeus + " " + lisakoodi + "." + piirtokuvaus + " " + koodi;

            // The selected regulation receives the drawing code, Kuvaus and map text here, before
            // the caller runs CheckString on the returned text.
            if (selreg != null)
            {
                selreg.piirtokuv = piirtokuvaus;
                selreg.Kuvaus = kuvaus;
                selreg.Viite = checkmuoto;
            }

            return kuvaus;
        }

        public string parsiKuvausKayttotark()
        {
            // Area-use variant with a fixed first token "0214", type "0" and drawing pair "0.0";
            // height "5.0" gives "0214 0 5.0 0.0". Map text over 10 characters returns "yli10".
            string kuvaus = "";
            string koodi = "0214";
            string muoto = txtEditMuoto.Text;

            if (muoto.Length > 10)
                return "yli10";

            string varsinainenTyyppi = (cmbEditMaaraystyypit.SelectedItem.ToString());

            string tyyppiKoodi = "0";
            string korkeus = txtEditKorkeus.Text;
            string lisakoodi = "0";

            string piirtokuvaus = "0";

            if (piirtokuvaus != "")
            {
                kuvaus = koodi + " " + tyyppiKoodi + " " + korkeus + " " + lisakoodi + "." + piirtokuvaus + "";

                // Also writes the drawing code and Kuvaus into the selected regulation.
                if (selreg != null)
                {
                    selreg.piirtokuv = piirtokuvaus;
                    selreg.Kuvaus = kuvaus;
                }
            }
            else
            {
                kuvaus = koodi + " " + tyyppiKoodi + " " + korkeus;
            }

            return kuvaus;
        }

        private void sBtHae_Click(object sender, EventArgs e)
        {
        }
        
        private void ClearSearchKey()
        {
            // Clears the panel and the search text, locks the view through CheckSelected (nothing
            // is selected after ClearSelection), then redraws the full list.
            ClearSelection();
            txtEditHae.Text = "";
            CheckSelected();
            DrawRegulationTree(false);
        }

        private void sBtClear_Click(object sender, EventArgs e)
        {
            ClearSearchKey();            
        }

        private void cmbTyyppi_SelectedIndexChanged(object sender, EventArgs e)
        {
            groupBxTeksti.Text = cmbEditMaaraystyypit.SelectedItem.ToString();           
        }

        private void cmbEditMaaraystyypit_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Runs for changes made in code too, for example from ShowSelected and InitializeCmb,
            // and acts only while a tree node is selected. It writes the type into selreg only for
            // symbol and area-use choices.
            if (tvRegulations.SelectedNode != null)
            {
                if (cmbEditMaaraystyypit.SelectedItem.ToString() == (Regulation.Maaraystyyppi.Symbolimääräys).ToString())
                {
                    selreg.Tyyppi = (Regulation.Maaraystyyppi.Symbolimääräys).ToString();
                    // Symbol regulations reuse the height and layer fields for the insertion
                    // factor and the symbol name; the labels change to match, and the map drawing
                    // combo is disabled.
                    lblKorkeus.Text = "Symbolin insertiokerroin:";
                    lblTaso.Text = "Symbolin nimi:";
                    lblMuoto.Enabled = true;
                    txtEditMuoto.Properties.ReadOnly = false;
                    txtEditMuoto.Enabled = true;
                    lblLisakoodi.Enabled = false;
                    cmbEditLisakoodi.Enabled = false;
                    
                }
                else
                {
                    // Other types get the text-oriented labels back, with the map drawing combo
                    // enabled and unlocked.
                    lblKorkeus.Text = "Tekstikorkeus [mm]:";
                    lblTaso.Text = "Kartan tasonimen alkuosa:";
                    lblMuoto.Enabled = true;
                    txtEditMuoto.Enabled = true;
                    txtEditMuoto.Properties.ReadOnly = false;
                    lblLisakoodi.Enabled = true;
                    cmbEditLisakoodi.Enabled = true;
                    cmbEditLisakoodi.Properties.ReadOnly = false;

                    if (cmbEditMaaraystyypit.SelectedItem.ToString() == (Regulation.Maaraystyyppi.Aluekäyttötarkoitus).ToString())
                    {
                        selreg.Tyyppi = (Regulation.Maaraystyyppi.Aluekäyttötarkoitus).ToString();
                        lblMuoto.Enabled = true;
                        txtEditMuoto.Enabled = true;
                        lblLisakoodi.Enabled = false;
                        cmbEditLisakoodi.Enabled = false;
                    }
                }
                // The drawing lists are reloaded for the new type: line regulations get the line
                // tables for both combos, symbols only the non-line legend list, and the other
                // types both non-line lists. Reloading clears the current drawing selections.
                if (cmbEditMaaraystyypit.SelectedItem.ToString() == (Regulation.Maaraystyyppi.Viivamääräys).ToString())
                {
                    cmbEditLisakoodi.Enabled = true;
                    InitializeCmbPiirtoViiva();
                    InitializeCmbLisakoodiViiva();
                }
                else
                {
                    if (cmbEditMaaraystyypit.SelectedItem.ToString() == (Regulation.Maaraystyyppi.Symbolimääräys).ToString())
                    {
                        cmbEditLisakoodi.Enabled = false;
                        InitializeCmbPiirtoMuut();
                    }
                    else
                    {
                        cmbEditLisakoodi.Enabled = true;
                        InitializeCmbPiirtoMuut();
                        InitializeCmbLisakoodiMuut();
                    }
                }
            }
            
        }

        private void chkEditPikavalinta_CheckedChanged(object sender, EventArgs e)
        {
            // Acts only when a regulation node under a parent is selected. The regulation from the
            // node's Tag gets a quick-pick node added or removed, and selreg's flag is set to
            // match.
            if (tvRegulations.SelectedNode != null
                && tvRegulations.SelectedNode.Parent != null && tvRegulations.SelectedNode.Tag != null
                && tvRegulations.SelectedNode.Tag.GetType() != typeof(string))
            {
                Regulation pikareg = (Regulation)tvRegulations.SelectedNode.Tag;

                if (chkEditPikavalinta.Checked)
                {
                    lisaaPikavalintaan(pikareg);
                    selreg.Pika = true;
                }
                else
                {
                    poistaPikavalinnasta(pikareg);
                    selreg.Pika = false;
                }
            }
        }
      
        public bool lisaaPikavalintaan(Regulation pikareg)
        {
            string koodi = "";
            string selite = "";
            string sweselite = "";
            string arvo = "";
            string valinta = "";
            // Builds the same label as DrawRegulationTree does for a quick-pick node.
            koodi = pikareg.Koodi;
            // Määräysten järjestymisperuste 
            if (koodi.IndexOf("$") > 0)
                koodi.Substring(koodi.IndexOf("$") + 1);
            else
            {
                
                // A code without '$' gets "$1" appended, as in DrawRegulationTree.
                koodi += "$1";
            }
            selite = pikareg.finselite;
            // Here any '_' after the first character leads to the prefix removal, where
            // DrawRegulationTree tests for "A_"; Replace still removes only "A_".
            if (koodi.IndexOf("_") > 0)
                valinta = koodi.Replace("A_", "");
            else
                valinta = koodi;

            valinta = CommonTools.CleanCode(valinta);

            sweselite = pikareg.sweselite;

            arvo = pikareg.Arvo;

            // Tag is compared by reference, so a regulation that already has a quick-pick node
            // returns false and no duplicate is added.
            foreach (TreeNode tn in pikavalinnat.Nodes)
            {
                if (tn.Tag == pikareg)
                {
                    return false;
                }
            }

            TreeNode pikatnode = new TreeNode();

            // Area-use labels include "?" and Arvo, as in the full tree.
            if (pikareg.Tyyppi == "Aluekäyttötarkoitus")
            {
                pikatnode = comtools.CreateNode(selite, valinta + "?" + arvo, koodi, sweselite, pikareg);
                pikavalinnat.Nodes.Add(pikatnode);
                pikatnode.Parent.Tag = "Pikavalinnat";
            }
            else
            {
                pikatnode = comtools.CreateNode(selite, valinta, koodi, sweselite, pikareg);
                pikavalinnat.Nodes.Add(pikatnode);
                pikatnode.Parent.Tag = "Pikavalinnat";
            }

            return true;
        }

        public bool poistaPikavalinnasta(Regulation pikareg)
        {
            // Clears the flag first, then removes the first node whose Tag is this same object.
            // Returning inside the loop means the collection is not enumerated any further after
            // it changes.
            pikareg.Pika = false;

            foreach (TreeNode tn in pikavalinnat.Nodes)
            {
                if (tn.Tag == pikareg)
                {
                    pikavalinnat.Nodes.Remove(tn);

                    return true;
                }
            }
            // False when the regulation had no quick-pick node.
            return false;
        }
       
        private void menuItemClose_Click(object sender, EventArgs e)
        {
            // In edit mode, leaving needs confirmation; answering No keeps the form open with the
            // edits in place.
            if (designMode)
            {
                if (MessageBox.Show("Haluatko varmasti hylätä tekemäsi muutokset?", "", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    Application.Exit();
            }
            else
                Application.Exit();
        }

      
        private void ToolBarButtonSaveToDataBase()
        {
            
            // Validate runs the pending Validated handlers first, so the legend texts are
            // word-wrapped to 90-character lines before they are read.
            this.Validate();

            bool dbSaving = false;
            
            if (MessageBox.Show("Haluatko varmasti tallentaa tekemäsi muutokset tietokantaan?", "", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                bool isClassified = false;

                // SelectedNode is dereferenced, so a node has to be selected. A node with a
                // grandparent means the classified layout, which is passed on to ShowSelected
                // after the reload.
                if (tvRegulations.SelectedNode.Parent != null && tvRegulations.SelectedNode.Parent.Parent != null)
                    isClassified = true;

                // A disabled add menu means an edit is in progress, since MenuDesignmodeEditable
                // turns it off; the new-regulation toggle then decides between insert and update.
                if (menuItemAddAddRegulation.Enabled == false)
                {
                    if(toolBarButtonNewRegToggle.Pushed)
                    {
                        // Validation failures show their own message and return null, which ends
                        // the save with the form still in edit mode.
                        Regulation r = CreateNewRegulation();
                        if (r != null)
                        {
                            SavingDatabase savedreg = new SavingDatabase();
                            dbSaving = savedreg.NewRegulation(r, oConnection);
                            if (dbSaving)
                            {
                                MessageBox.Show("Tallennettu.", "Muutosten talletus");
                                // After a successful insert the panel is cleared, the list is
                                // reloaded from the database and the regulation built from the
                                // form is shown.
                                ClearSelection();
                                
                                if (comtools.WriteRegulationsTree(oConnection, ref regus, checkEditTreeClassified.Checked))
                                {
                                    DrawRegulationTree(false);
                                }
                                selreg = r;
                                ShowSelected(r, isClassified);
                            }
                            else
                            {
                                MessageBox.Show("Tallennus ei onnistunut.", "Muutosten talletus");
                            }
                        }
                        else
                        {
                            return;
                        }
                    }
                    else
                    {
                        // UpdateSelectedRegulation copies the form values into selreg before the
                        // database update. If a check fails part way, the fields copied before
                        // that point stay changed in memory.
                        if (UpdateSelectedRegulation())
                        {
                            SavingDatabase savedreg = new SavingDatabase();
                            dbSaving = savedreg.UpdateRegulation(selreg, oConnection);
                            if (dbSaving)
                            {
                                MessageBox.Show("Tallennettu.", "Muutosten talletus");
                                // After a successful update the list is reloaded from the database
                                // and the same selreg object is shown again.
                                ClearSelection();

                                if (comtools.WriteRegulationsTree(oConnection, ref regus, checkEditTreeClassified.Checked))
                                {
                                    DrawRegulationTree(false);
                                }
                                ShowSelected(selreg, isClassified);

                            }
                            else
                            {
                                MessageBox.Show("Tallennus ei onnistunut.", "Muutosten talletus");
                            }
                        }
                        else
                        {
                            return;
                        }
                    }
                }

                else
                {
                    if (tvRegulations.SelectedNode.Tag != null
                        && tvRegulations.SelectedNode.Tag.GetType() != typeof(string))
                    {
                        if(toolBarButtonModifyToggle.Pushed)
                            CreateNewRegulation();
                    }
                }
            }
        }
        

        private void ToolBarButtonDiscardChanges()
        {
            // On Yes, edit mode ends and the panel is emptied. Both toggles are released, and
            // CheckSelected then applies the locked view, since ClearSelection leaves nothing
            // selected.
            if (MessageBox.Show("Haluatko varmasti hylätä tekemäsi muutokset?", "", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                designMode = false;

                if (tvRegulations.SelectedNode != null)
                {
                    if (tvRegulations.SelectedNode.Tag != null
                   && tvRegulations.SelectedNode.Tag.GetType() != typeof(string))
                    {
                        ClearSelection();
                    }
                    else
                    {
                        ClearSelection();
                        MakeReadOnly();
                    }
                }
                else
                {
                    ClearSelection();
                    MakeReadOnly();
                }
                toolBarButtonModifyToggle.Pushed = false;
                toolBarButtonNewRegToggle.Pushed = false;

                CheckSelected();
            }
        }

        private void toolBarDatabase_ButtonClick_1(object sender, ToolBarButtonClickEventArgs e)
        {
            // Buttons are identified by the Tag strings set in InitializeComponent.
            string Tag = (string)e.Button.Tag;
            if (Tag == "toolBarButtonNewRegToggle")
            {
                // Pushed is read as the state after the click. Pressing the toggle opens the
                // new-code dialog; editing starts only when a code comes back, with the modify
                // toggle disabled.
                if (toolBarButtonNewRegToggle.Pushed == true)
                {
                    if (GenerateNewCode())
                    {
                        designMode = true;
                        toolBarButtonModifyToggle.Pushed = false;
                        toolBarButtonModifyToggle.Enabled = false;
                        // CheckSelected applies MakeEditable, because designMode is now true, and
                        // MakeEditableNew then applies the new-regulation variant.
                        CheckSelected();
                        MakeEditableNew();

                    }
                }
                else
                {
                    // Releasing the toggle ends edit mode without asking and makes the modify
                    // toggle available again.
                    designMode = false;                    
                    toolBarButtonModifyToggle.Pushed = false;                    
                    toolBarButtonModifyToggle.Enabled = true;
                    CheckSelected();
                }
            }
            if (Tag == "toolBarButtonModifyToggle")
            {
                // Needs a selected regulation. Protected codes cannot be modified and the handler
                // stops after the message.
                if (this.CheckIfEditAllowed(selreg.koodi))
                {
                    MessageBox.Show(vakiomaaraysmessage, "Määräyksen muutos");
                    return;
                }

                if (toolBarButtonModifyToggle.Pushed == true)
                {
                    designMode = true;
                    toolBarButtonNewRegToggle.Pushed = false;
                    toolBarButtonNewRegToggle.Enabled = false;
                }
                else
                {
                    designMode = false;
                    toolBarButtonNewRegToggle.Pushed = false;                    
                    toolBarButtonNewRegToggle.Enabled = true;
                }
                // Switches the panel to editable, or back to the readable locked view, according
                // to the flag set above.
                CheckSelected();
            }
            if (Tag == "toolBarButtonDiscardChanges")
            {
                ToolBarButtonDiscardChanges();
            }

            if (Tag == "toolBarButtonSaveToDataBase")
            {
                ToolBarButtonSaveToDataBase();
            }
        }

        private void menuItemAddRegulation_Click(object sender, EventArgs e)
        {

            // Menu route to a new regulation: after the dialog returns a code, the toggle is
            // pushed in code, edit mode starts, and lisays stays true while the panel is set up.
            if (GenerateNewCode())
            {
                lisays = true;
                menuItemAddAddRegulation.Enabled = false;
                menuItemEditUpdateRegulation.Enabled = false;
                menuItemDeleteRemoveRegulation.Enabled = false;
                toolBarButtonNewRegToggle.Pushed = true; // Pushed merkitsee uusi määräys painiketta.
                if (toolBarButtonNewRegToggle.Pushed == true)
                {
                    designMode = true;
                    toolBarButtonModifyToggle.Pushed = false;
                    toolBarButtonModifyToggle.Enabled = false;
                }
                else
                {
                    designMode = false;
                    toolBarButtonModifyToggle.Pushed = false;
                    toolBarButtonModifyToggle.Enabled = true;
                }
                CheckDesignmode();
                MakeEditableNew();
                lisays = false;
            }
        }
             
        private Regulation CreateNewRegulation()
        {
            // Checks the form fields in order and builds a new Regulation. At the first failure it
            // shows a message and returns null.
            bool isvalid = false;
            bool liianpitka = false;
            string paaluokka = "";
            string aliluokka = "";
            // Subclass id "0" is used when no subclass is chosen or its description has no id.
            string aliluokkaid = "0"; //tyhjä arvo ei kelpaa
            string newtyyppi = "";
            string kuvaus = "";

            // The code box holds the code without its prefix; "001-001" becomes "A_001-001".
            string newkoodi = "A_" + txtEditKoodi.Text;

            isvalid = comtools.CheckString("newkoodi", newkoodi);
            if (!isvalid)
            {
                comtools.ShowMessage("Määräyskoodi");
                return null;
            }

            // Each legend goes through CheckString under its own key, and any failure returns null
            // after comtools.ShowMessage.
            string aText = memoEditSelitysFin.Text;
            liianpitka = comtools.CheckString("newfinselite", aText);
            if (!liianpitka)
            {
                comtools.ShowMessage("Liian pitkä");
                return null;
            }
            isvalid = comtools.CheckString("newfinselite", aText);
            if (!isvalid)
            {
                comtools.ShowMessage("Suomenkielinen teksti");
                return null;
            }
            string newfinselite = aText;

            string bText = memoEditSelitysSwe.Text;
            liianpitka = comtools.CheckString("newsweselite", bText);
            if (!liianpitka)
            {
                comtools.ShowMessage("Liian pitkä");
                return null;
            }
            isvalid = comtools.CheckString("newsweselite", bText);
            if (!isvalid)
            {
                comtools.ShowMessage("Ruotsinkielinen teksti");
                return null;
            }
            string newsweselite = bText;


            string cText = memoEditInfo.Text;
            isvalid = comtools.CheckString("newinfo", cText);
            if (!isvalid)
            {
                comtools.ShowMessage("Infoteksti");
                return null;
            }

            // Class data is read only when a subclass is selected; the main class comes from the
            // main combo.
            if (comboBoxEditSubClass.SelectedItem != null)
            {
                paaluokka = comboBoxEditMainClass.SelectedItem.ToString();
                aliluokka = comboBoxEditSubClass.SelectedItem.ToString();
                string _aliluokkaid = "";
                // TryGetValue keeps the default "0" when the description has no entry.
                if (comtools.subclassIdsByDesc.TryGetValue(aliluokka, out _aliluokkaid))
                    aliluokkaid = _aliluokkaid;
            }

            // The chosen type decides which Kuvaus builder runs, and the builder's marker results
            // are turned into messages here.
            if (cmbEditMaaraystyypit.SelectedItem != null)
            {
                newtyyppi = cmbEditMaaraystyypit.SelectedItem.ToString();
                isvalid = comtools.CheckString("newmtyyppi", newtyyppi);
                if (!isvalid)
                {
                    comtools.ShowMessage("Määräystyyppi");
                    return null;
                }
                if (newtyyppi == (Regulation.Maaraystyyppi.Aluekäyttötarkoitus).ToString())
                {
                    kuvaus = parsiKuvausKayttotark();
                    if (kuvaus == "yli10")
                    {
                        MessageBox.Show("\"Karttaan tuleva teksti\" -kohdassa on liikaa merkkejä (max.10 kpl).", "Virhe määräyksen tiedoissa");
                        return null;
                    }
                    isvalid = comtools.CheckString("newkuvaus", kuvaus);
                    if (!isvalid)
                    {
                        comtools.ShowMessage("Kuvaus");
                        return null;
                    }
                }
                else
                {
                    kuvaus = parsiKuvausMaarays();
                    if (kuvaus == "numeric")
                    {
                        MessageBox.Show("\"Kartan tasonimen alkuosa\" -kohtaan voi kirjoittaa vain numeroita.", "Virhe määräyksen tiedoissa");
                        return null;
                    }
                    else if (kuvaus == "yli5")
                    {
                        MessageBox.Show("\"%s\"-parametrejä on liikaa (max.5 kpl).", "Virhe määräyksen tiedoissa");
                        return null;
                    }
                    else if (kuvaus == "yli20")
                    {
                        MessageBox.Show("\"Karttaan tuleva teksti\" -kohdassa on liikaa merkkejä (max.20 kpl).", "Virhe määräyksen tiedoissa");
                        return null;
                    }
                    isvalid = comtools.CheckString("newkuvaus", kuvaus);
                    if (!isvalid)
                    {
                        comtools.ShowMessage("Kuvaus");
                        return null;
                    }
                }
            }
            else
            {
                MessageBox.Show("Valitse määräystyyppi.", "Virhe määräyksen tiedoissa");
                return null;
            }

            bool newPika = chkEditPikavalinta.Checked;
            bool newKatkaisu = chkEditKatkaisu.Checked;
            bool newKaavakohtainen = checkEditKaavakohtainen.Checked;
            bool newPassiivinen = checkEditPassiivinen.Checked;

            // At least one legend language is required; both empty is refused.
            if (newfinselite == "" && newsweselite == "")
            {
                MessageBox.Show("Selitysteksti tarvitaan (joko suomen- tai ruotsinkielinen", "Virhe määräyksen tiedoissa");
                return null;
            }

            if (isvalid)
            {
                Regulation newreg = new Regulation(newfinselite, "", newkoodi, newsweselite, kuvaus, "", newPika, newKatkaisu, newKaavakohtainen,
                                                   "", newPassiivinen, paaluokka, aliluokka, aliluokkaid, cText);


                // Area-use regulations store the map text in Arvo with type code "0". Other types
                // store it in Viite, or an empty string when the field is disabled, and take the
                // code and type name of the chosen type.
                if (newreg.Tyyppi == (Regulation.Maaraystyyppi.Aluekäyttötarkoitus).ToString())
                {
                    newreg.Arvo = txtEditMuoto.Text;
                    newreg.tyyppiKoodi = "0";
                }
                else
                {
                    if (txtEditMuoto.Enabled == true)
                    {
                        newreg.Viite = txtEditMuoto.Text;
                    }
                    else
                    {
                        newreg.Viite = "";
                    }

                    newreg.tyyppiKoodi = newreg.GetMaaraystyyppiKoodi(newtyyppi);
                    newreg.Tyyppi = newtyyppi;
                }
                return newreg;
            }

            return null;
        }




        private bool UpdateSelectedRegulation()
        {
            // Like CreateNewRegulation, but it writes into selreg step by step, so a failure
            // returns false after the earlier fields have already been assigned.
            bool isvalid = false;
            bool liianpitka = false;

            // Validoi syöte
            string aText = memoEditSelitysFin.Text;
            liianpitka = comtools.CheckString("newfinselite", aText);
            if (!liianpitka)
            {
                comtools.ShowMessage("Liian pitkä");
                return false;
            }
            isvalid = comtools.CheckString("newfinselite", aText);
            if (!isvalid)
            {
                comtools.ShowMessage("Suomenkielinen teksti");
                return false;
            }
            selreg.finselite = aText; ;

            string bText = memoEditSelitysSwe.Text;
            liianpitka = comtools.CheckString("newsweselite", bText);
            if (!liianpitka)
            {
                comtools.ShowMessage("Liian pitkä");
                return false;
            }
            isvalid = comtools.CheckString("newsweselite", bText);
            if (!isvalid)
            {
                comtools.ShowMessage("Ruotsinkielinen teksti");
                return false;
            }
            selreg.sweselite = bText;

            string cText = memoEditInfo.Text;
            isvalid = comtools.CheckString("newinfo", cText);
            if (!isvalid)
            {
                comtools.ShowMessage("Infoteksti");
                return false;
            }
            selreg.Info = cText;


            string kuvaus = "";
            if (cmbEditMaaraystyypit.SelectedItem != null)
            {
                if (cmbEditMaaraystyypit.SelectedItem.ToString() == (Regulation.Maaraystyyppi.Aluekäyttötarkoitus).ToString())
                {
                    kuvaus = parsiKuvausKayttotark();
                    isvalid = comtools.CheckString("newkuvaus", kuvaus);
                    if (!isvalid)
                    {
                        comtools.ShowMessage("Kuvaus");
                        return false;
                    }                    
                }
                else
                {
                    kuvaus = parsiKuvausMaarays();
                    if (kuvaus == "numeric")
                    {
                        MessageBox.Show("\"Kartan tasonimen alkuosa\" -kohtaan voi kirjoittaa vain numeroita.", "Virhe määräyksen tiedoissa");
                        return false;
                    }
                    else if (kuvaus == "yli5")
                    {
                        MessageBox.Show("\"%s\"-parametrejä on liikaa (max.5 kpl), poista niistä osa.", "Virhe määräyksen tiedoissa");
                        return false;
                    }
                    else if (kuvaus == "yli20")
                    {
                        MessageBox.Show("\"Karttaan tuleva teksti\" -kohdassa on liikaa merkkejä (max.20 kpl), poista niistä osa.", "Virhe määräyksen tiedoissa");
                        return false;
                    }
                    isvalid = comtools.CheckString("newkuvaus", kuvaus);
                    if (!isvalid)
                    {
                        comtools.ShowMessage("Kuvaus");
                        return false;
                    }
                }
            }


            bool katk = chkEditKatkaisu.Checked;

            selreg.Katkaisu = katk;
            selreg.Kaavakohtainen = checkEditKaavakohtainen.Checked;
            selreg.Passiivinen = checkEditPassiivinen.Checked;


            // The class fields are cleared first, so with no subclass chosen the regulation is
            // saved without a class.
            selreg.Paaluokka = "";
            selreg.Aliluokka = "";
            selreg.AliluokkaId = "";

            if (comboBoxEditSubClass.SelectedItem != null)
            {
                selreg.Paaluokka = comboBoxEditMainClass.SelectedItem.ToString();
                selreg.Aliluokka = comboBoxEditSubClass.SelectedItem.ToString();
                string aliluokkaid_ = "";
                if (comtools.subclassIdsByDesc.TryGetValue(selreg.Aliluokka, out aliluokkaid_))
                    selreg.AliluokkaId = aliluokkaid_;
            }


            if (isvalid)
            {              
                // The branch follows selreg.Tyyppi rather than the combo. Area-use regulations use
                // Arvo and type code "0"; the others store the map text in Viite and the code for
                // the combo's type.
                if (selreg.Tyyppi == (Regulation.Maaraystyyppi.Aluekäyttötarkoitus).ToString())
                {                    
                    selreg.Arvo = txtEditMuoto.Text;
                    selreg.tyyppiKoodi = "0";
                }
                else
                {                    
                    selreg.Viite = txtEditMuoto.Text;
                    
                    selreg.tyyppiKoodi = selreg.GetMaaraystyyppiKoodi(cmbEditMaaraystyypit.SelectedItem.ToString());
                }
                
               return true;
            }
            return false;
        }

        private void ShowMessage(string tallennettava)
        {
            // "Liian pitkä" replaces the base text with a legend-specific one and adds the rule
            // that a line is at most 90 characters. The other keys get the generic text plus an
            // optional hint.
            string text = tallennettava + " ei ole oikeanmuotoinen, eikä sitä voida tallentaa.";
            if (tallennettava == "Liian pitkä")
            {
                text = "Selitysteksti ei ole oikeanmuotoinen, eikä sitä voida tallentaa.";
            }
            switch(tallennettava)
            {
                case "Määräyskoodi":
                    text = text + "\nKoodin pitää alkaa perusmääräyksen numerolla ja jatkua yksilöivällä tunnisteella, esim. 001-1.";
                    break;
                case "Suomenkielinen teksti":
                    text = text + "\nMääräyksellä on oltava suomenkielinen selitysteksti.";
                    break;
                case "Liian pitkä":
                    text = text + "\nSelitystekstissä on liian pitkiä rivejä, yhden rivin pituus on korkeintaan 90 merkkiä.";
                    break;
            }
            MessageBox.Show(text, "Virhe määräyksen tiedoissa");
        }

        private bool GenerateNewCode()
        {
            // Opens the new-code dialog with the current code, the connection, "A" and -1. A null
            // or empty result releases the new-regulation toggle and returns false; otherwise the
            // code box receives the new code.
            RegulationEditor.UusiMaarays uusi = new RegulationEditor.UusiMaarays(txtEditKoodi.Text, oConnection, "A", -1);
            uusi.ShowDialog();
            if (uusi.uusikoodi != "" && uusi.uusikoodi != null)
            {
                txtEditKoodi.Text = uusi.uusikoodi;
                return true;
            }
            else
            {
                toolBarButtonNewRegToggle.Pushed = false;
                return false;
            }            
        }

        private void menuItemDeleteRemoveRegulation_Click(object sender, EventArgs e)
        {
            bool dbDeleting = false;            
            // The '$' suffix is cut off in selreg.koodi itself, so the protected-code check sees
            // the bare code: "A_005$1" becomes "A_005".
            if (selreg.koodi.IndexOf('$') >= 0)
            {
                selreg.koodi = selreg.koodi.Substring(0, selreg.koodi.IndexOf('$'));
            }
            if (this.CheckIfEditAllowed(selreg.koodi))
            {
                MessageBox.Show(vakiomaaraysmessage, "Määräyksen poisto");
                return;
            }
            if (MessageBox.Show("Haluatko varmasti poistaa määräyksen?", "", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                SavingDatabase savedreg = new SavingDatabase();
                dbDeleting = savedreg.DeleteFromDatabase(selreg, oConnection);
                // On success the regulation leaves the in-memory list and its selected node is
                // removed from the tree without a reload from the database.
                if (dbDeleting)
                {
                    regus.Remove(selreg);
                    tvRegulations.SelectedNode.Remove();
                    ClearSelection();            
                }
                else
                {
                    MessageBox.Show("Poisto ei onnistunut.", "Määräyksen poisto");
                }
            }
        }
       
        private void menuItemFileUpdateRegTree_Click(object sender, EventArgs e)
        {
            // Reload from the database: the panel and search are cleared and locked, then the full
            // list is redrawn.
            ClearSelection();
            txtEditHae.Text = "";
            MakeReadOnly();

            if (comtools.WriteRegulationsTree(oConnection, ref regus, checkEditTreeClassified.Checked))
            {
                DrawRegulationTree(false);
            }
        }
              
        private void txtEditHae_Validating(object sender, CancelEventArgs e)
        {
            // The search runs when the box loses focus or Enter is pressed, and the hint text is
            // ignored. e.Cancel is not set, so focus always moves on.
            if (txtEditHae.Text != "Haku...")
            {
                SearchFromRegulationsTree(txtEditHae.Text);
            }
        }

        private void menuItemFileCloseDb_Click(object sender, EventArgs e)
        {
            // Empties every in-memory list and tree root before logging off; Regus.Clear empties
            // the shared static list in place.
            ClearSelection();
            txtEditHae.Text = "";
            arrmaar.Clear();
            arrkayt.Clear();
            if (Regus != null)
                Regus.Clear();
            tvRegulations.Nodes.Clear();
            tvRegulations.Controls.Clear();
            maaraykset.Nodes.Clear();
            tarkoitukset.Nodes.Clear();
            pikavalinnat.Nodes.Clear();
            cmbEditLisakoodi.SelectedIndex = -1;            
            cmbEditLisakoodi.SelectedItem = "";
            MakeReadOnly();
            // Logoff goes through rdb, which did the logon; the menus then return to the
            // disconnected state.
            rdb.Logoff();
            menuItemFileCloseDb.Enabled = false;
            menuItemFileUpdateRegTree.Enabled = false;
            menuItemFileConnect.Enabled = true;
            menuItemShowClearSearch.Enabled = false;
            menuItemFileExport.Enabled = false;
            this.Text = "Beldalio kaavamääräystietokanta";
        }

        private void menuItemFileConnect_Click(object sender, EventArgs e)
        {
            // Reconnect path. If logon fails, OpenDatabase closes the form; otherwise the hint
            // text is put back into the search box.
            OpenDatabase();
            txtEditHae.Text = "Haku...";
        }


        private void menuItemHelpAbout_Click(object sender, EventArgs e)
        {
            AboutForm abform = new AboutForm();
            abform.ShowDialog();
        }

        private void menuItemHelpHelp_Click(object sender, EventArgs e)
        {
            // The help file is looked up relative to the program folder, in a Help folder one
            // level up.
            string helpFile = Path.Combine(Application.StartupPath, @"../Help/NP_RegulationEditor.chm");
            Help.ShowHelp(this, helpFile);

            
        }

        private void menuItemEditDiscardChanges_Click(object sender, EventArgs e)
        {
            ToolBarButtonDiscardChanges();
        }

        private void menuItemEditSaveChanges_Click(object sender, EventArgs e)
        {
            ToolBarButtonSaveToDataBase();
        }

        private void menuItemShowClearSearch_Click(object sender, EventArgs e)
        {
            ClearSearchKey();
        }

        private void menuItemEditUpdateRegulation_Click(object sender, EventArgs e)
        {
            // Menu route into modify mode: protected codes are refused, then designMode is set and
            // CheckSelected makes the panel editable. Both toggles are left released.
            if (this.CheckIfEditAllowed(selreg.koodi))
            {
                MessageBox.Show(vakiomaaraysmessage, "Määräyksen muutos");
                return;
            }

            designMode = true;
            StoppingEditToolBarButtonsTrue();
            toolBarButtonNewRegToggle.Pushed = false;
            toolBarButtonModifyToggle.Pushed = false;
            menuItemEditUpdateRegulation.Enabled = false;
            menuItemAddAddRegulation.Enabled = false;
            CheckSelected();
        }

        private void cmbEditLisakoodi_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Shows the map drawing picture for the selected item. The combo index is used as the
            // row index in the non-line or line table, which matches because each item was
            // inserted at its code. Area-use regulations leave the picture unchanged.
            if (cmbEditMaaraystyypit.SelectedItem.ToString() != (Regulation.Maaraystyyppi.Aluekäyttötarkoitus).ToString())
            {
                if (cmbEditMaaraystyypit.SelectedItem.ToString() != (Regulation.Maaraystyyppi.Viivamääräys).ToString())
                {
                    if (cmbEditLisakoodi.SelectedIndex != -1)
                    {
                        // The file name comes from the PiirtoKuva element and is read from the
                        // images folder; if the file is missing, the previous picture stays.
                        string files = "images/" + kartanPiirtoKuvausMuutDs1.KartanPiirtoKuvausMuut[cmbEditLisakoodi.SelectedIndex].PiirtoKuva.ToString();
                        if (File.Exists(Path.Combine(Application.StartupPath, files)))
                        {
                            picBoxKartta.Image = Image.FromFile(Path.Combine(Application.StartupPath, files));
                        }
                    }
                    else
                    {
                        if (File.Exists(Path.Combine(Application.StartupPath, "images/blank.gif")))
                        {
                            picBoxKartta.Image = Image.FromFile(Path.Combine(Application.StartupPath, "images/blank.gif"));
                        }
                    }
                }
                else
                {
                    if (cmbEditLisakoodi.SelectedIndex != -1)
                    {
                        string files = "images/" + kartanPiirtoKuvausViivaDs4.KartanPiirtoKuvausViiva[cmbEditLisakoodi.SelectedIndex].PiirtoKuva.ToString();
                        if (File.Exists(Path.Combine(Application.StartupPath, files)))
                        {
                            picBoxKartta.Image = Image.FromFile(Path.Combine(Application.StartupPath, files));
                        }
                    }
                    else
                    {
                        if (File.Exists(Path.Combine(Application.StartupPath, "images/blank.gif")))
                        {
                            picBoxKartta.Image = Image.FromFile(Path.Combine(Application.StartupPath, "images/blank.gif"));
                        }
                    }
                }
            }
        }

        private void cmbEditPiirtokuvaus_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Legend counterpart of the map drawing handler, using the two legend tables and
            // picBoxSelitys with the same index-to-row mapping.
            if (cmbEditMaaraystyypit.SelectedItem.ToString() != (Regulation.Maaraystyyppi.Aluekäyttötarkoitus).ToString())
            {
                if (cmbEditMaaraystyypit.SelectedItem.ToString() != (Regulation.Maaraystyyppi.Viivamääräys).ToString())
                {
                    if (cmbEditPiirtokuvaus.SelectedIndex != -1)
                    {
                        string file = "images/" + selitysosanPiirtoKuvausMuutDs1.SelitysosanPiirtoKuvausMuut[cmbEditPiirtokuvaus.SelectedIndex].PiirtoKuva.ToString();
                        if (File.Exists(Path.Combine(Application.StartupPath, file)))
                        {
                            picBoxSelitys.Image = Image.FromFile(Path.Combine(Application.StartupPath, file));
                        }
                    }
                    else
                    {
                        if (File.Exists(Path.Combine(Application.StartupPath, "images/blank.gif")))
                        {
                            picBoxSelitys.Image = Image.FromFile(Path.Combine(Application.StartupPath, "images/blank.gif"));
                        }

                    }
                }
                else
                {
                    if (cmbEditPiirtokuvaus.SelectedIndex != -1)
                    {
                        string file = "images/" + selitysosanPiirtoKuvausViivaDs2.SelitysosanPiirtoKuvausViiva[cmbEditPiirtokuvaus.SelectedIndex].PiirtoKuva.ToString();
                        if (File.Exists(Path.Combine(Application.StartupPath, file)))
                        {
                            picBoxSelitys.Image = Image.FromFile(Path.Combine(Application.StartupPath, file));
                        }
                    }
                    else
                    {
                        if (File.Exists(Path.Combine(Application.StartupPath, "images/blank.gif")))
                        {
                            picBoxSelitys.Image = Image.FromFile(Path.Combine(Application.StartupPath, "images/blank.gif"));
                        }

                    }
                }
            }

        }

       
        private void menuItemToolsStatus_Click(object sender, EventArgs e)
        {
            // Opens the status dialog modally with an empty argument.
            StatusForm dummy = new StatusForm("");
            dummy.ShowDialog();
        }


        
        private void tvRegulations_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Right-click first selects the node under the pointer, which raises AfterSelect, so
            // the menu acts on that node. Clicking empty space selects nothing.
            if (e.Button == MouseButtons.Right)
            {
                tvRegulations.SelectedNode = tvRegulations.GetNodeAt(e.X, e.Y);
                ShowContextMenuTvRegulations(e);
            }
         
        }


        private void ShowContextMenuTvRegulations(System.Windows.Forms.MouseEventArgs e)
        {
            
            //Polish contexMenuInTree.
            contextMenuInTree.MenuItems.Clear();
            // The menu is rebuilt on each right-click from clones of the add, modify and delete
            // items, so it shows their current Enabled state and uses the same click handlers.
            contextMenuInTree.MenuItems.Add(menuItemAddAddRegulation.CloneMenu());
            contextMenuInTree.MenuItems.Add(menuItemEditUpdateRegulation.CloneMenu());
            contextMenuInTree.MenuItems.Add(menuItemDeleteRemoveRegulation.CloneMenu());
        }

        #region UusiVientiJaTuonti
        private void menuItemToolsTransExport_Click_1(object sender, EventArgs e)
        {
            bool successfullyWritten = false;
            bool dataSiilytetty = false;
            bool exported = false;

            // Onnistunut, jos 3 arvoa ovat true
            // More methods are handled inside: See DatabaseFile.cs

            // Siilyttää muistiin tietokannan kaikki user_objects taulut.

            DatabaseFile dbfile = new DatabaseFile();
            // The three DatabaseFile steps each run only if the previous one succeeded. The
            // success message appears only when all three return true; a failure shows nothing
            // here.
            successfullyWritten = dbfile.GetDataVidkaSeli();
            if (successfullyWritten)
            {
                dataSiilytetty = dbfile.GetDataVidkaType();        // Siilyttää Vektori muuttujaan alueKayttotarkoitukset & Symboli + Teksti määräykset
            }
            if (dataSiilytetty)
            {
                exported = dbfile.GetDataBaseName("");             // Luo tietokannan määräyksistä tiedoston muistiin ja kirjoittaa siitä XML-tiedoston levylle
            }

            if (exported)
            {
                MessageBox.Show("Tiedonsiirto tiedostoon onnistui.", "Tiedonsirto");
            }
        }
        #endregion

        private void menuItemToolsTransImport_Click(object sender, EventArgs e)
        {

        }

        private void menuIteToolsTransImportAll_Click(object sender, EventArgs e)
        {
            //Tuo kaikki määräyset

            DatabaseFile dbfile = new DatabaseFile();
            // Imports all regulations through DatabaseFile.FindXmlFile and shows the returned text
            // as it is. A result containing "Keskeytettiin" ends the handler without a reload.
            string result = dbfile.FindXmlFile("A", -1, "");
            
            MessageBox.Show(result, "Tiedonsirto");
            
            if (result.Contains("Keskeytettiin"))
                return;

            // After an import the panel is cleared, locked and the list is reloaded from the
            // database.
            ClearSelection();
            txtEditHae.Text = "Haku...";
            MakeReadOnly();

            if (comtools.WriteRegulationsTree(oConnection, ref regus, checkEditTreeClassified.Checked))
            {
                DrawRegulationTree(false);
            }
        }

        private void menuIteToolsTransImportNew_Click(object sender, EventArgs e)
        {
            //Tuo uudet määräykset

            DatabaseFile dbfile = new DatabaseFile();
            // Same flow as the import of all regulations, with the mode argument "uusi".
            string result = dbfile.FindXmlFile("A", -1, "uusi");
            MessageBox.Show(result, "Tiedonsirto");

            if (result.Contains("Keskeytettiin"))
                return;

            ClearSelection();
            txtEditHae.Text = "Haku...";
            MakeReadOnly();

            if (comtools.WriteRegulationsTree(oConnection, ref regus, checkEditTreeClassified.Checked))
            {
                DrawRegulationTree(false);
            }
        }

        private void menuIteToolsTransImportNewAndChanged_Click(object sender, EventArgs e)
        {
            //Tuo uudet ja muuttuneet määräykset
            
            DatabaseFile dbfile = new DatabaseFile();
            // Same flow with the mode argument "vanha".
            string result = dbfile.FindXmlFile("A", -1, "vanha");

            MessageBox.Show(result, "Tiedonsirto");

            if (result.Contains("Keskeytettiin"))
                return;

            ClearSelection();
            txtEditHae.Text = "Haku...";
            MakeReadOnly();

            if (comtools.WriteRegulationsTree(oConnection, ref regus, checkEditTreeClassified.Checked))
            {
                DrawRegulationTree(false);
            }
        }

        private void memoEditSelitysFin_Validated(object sender, EventArgs e)
        {
            //Tee rivien pituuksien validointi tietokantaan tallennusta varten. Max 90 merkkiä.
            string source = memoEditSelitysFin.Text.Replace("\r", "");
            // Line breaks are reduced to LF, DoWordWrap wraps the text at 90 characters, and CRLF
            // is restored.
            source = CommonTools.DoWordWrap(90, source);
            source = source.Replace("\n", "\r\n");

            // The text is written back only when wrapping changed it.
            if (source != memoEditSelitysFin.Text)
                memoEditSelitysFin.Text = source;
        }

        private void memoEditSelitysSwe_Validated(object sender, EventArgs e)
        {
            // Same 90-character wrapping for the Swedish legend.
            string source = memoEditSelitysSwe.Text.Replace("\r", "");
            source = CommonTools.DoWordWrap(90, source);
            source = source.Replace("\n", "\r\n");

            if (source != memoEditSelitysSwe.Text)
                memoEditSelitysSwe.Text = source;
        }

        private void menuItemFileExport_Click(object sender, EventArgs e)
        {
            MessageBox.Show( "Kirjoitetaan luettelo määräyksistä puolipisteillä eroteltuna CSV-muotoon.\n" +
                            "Voidaan tarkastella esimerkiksi Excel-ohjelmalla.", "Tiedonsirto");
              
            
            // Exports the drawn tree, not regus: only direct children of the first two top-level
            // nodes are written. In the plain layout these are the Käyttötarkoitukset and
            // Määräykset lists, filtered when a search is active. In the classified view the first
            // top nodes can be class nodes, whose children carry string tags and are skipped.
            System.Windows.Forms.SaveFileDialog _saveToFileDlg = new System.Windows.Forms.SaveFileDialog();
            _saveToFileDlg.DefaultExt = "csv";
            _saveToFileDlg.FileName = "Määräysluettelo.csv";
            _saveToFileDlg.Filter = "CSV (*.csv)|*.csv";
            _saveToFileDlg.Title = "Valitse tiedosto, johon kirjoitetaan luettelo määräyksistä";

            if (_saveToFileDlg.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.AppendFormat("Määräysnumero;Karttaan tuleva teksti;Merkinnän selitys;Förklaring\n");

            int count = 0;
            for(int topLevel = 0; topLevel < tvRegulations.Nodes.Count && topLevel < 2; ++topLevel)
            {
                TreeNode parentNode = tvRegulations.Nodes[topLevel];
                foreach(TreeNode node in parentNode.Nodes)
                {
                    Regulation r = node.Tag as Regulation;
                    if(r != null)
                    {
                        // The code is cut at '$', so "A_012$1" is written as "A_012".
                        string[] koodits = r.Koodi.Split('$');
                        string viite = r.Viite;
                        // Map text: Viite, or Arvo when Viite is empty and Arvo contains no '$'.
                        if (viite == "" && r.Arvo.IndexOf('$') < 0)
                            viite = r.Arvo;
                        // Each row holds the code, map text and both legends, quoted and separated
                        // by semicolons.
                        sb.AppendFormat("\"{0}\";\"{1}\";\"{2}\";\"{3}\"\n", koodits[0], viite, r.finSelite, r.sweSelite);
                        ++count;
                    }
                }
            }

            try
            {
                // Writes in Windows-1252 and overwrites any existing file. Any write error shows
                // one general message.
                using(System.IO.StreamWriter writer = new System.IO.StreamWriter(_saveToFileDlg.FileName, false, 
                    System.Text.Encoding.GetEncoding("Windows-1252")))
                {
                    writer.Write(sb.ToString());
                    MessageBox.Show("Kirjoitettu tiedostoon luettelo " + count.ToString() + " määräyksestä.", "Tiedonsirto");
                }
            }
            catch
            {
                MessageBox.Show("Virhe tiedoston kirjoituksessa.", "Tiedonsirto");
            }

        }

        private void comboBoxEditMainClass_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Rebuilds the subclass list from the main combo's SelectedText.
            this.InitializeCmbSubClass(comboBoxEditMainClass.SelectedText);
        }

        private void checkEditTreeClassified_CheckedChanged(object sender, EventArgs e)
        {
            // The tree is disabled while the list is reloaded with the new layout flag and
            // redrawn.
            tvRegulations.Enabled = false;
            if (comtools.WriteRegulationsTree(oConnection, ref regus, checkEditTreeClassified.Checked))
            {
                DrawRegulationTree(false);
            }
            tvRegulations.Enabled = true;
        }

    }

}
