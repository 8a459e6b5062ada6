/*
 * Form that exports a drawing to a KuntaGML XML file. A run reads the drawing through DsCad into a
 * Map-type InternalDataBase, adds the name, provider, status, coordinate and height system typed
 * in the form, and writes the file through DsXml. It then optionally checks the file with the
 * schema validator, closes the log, shows it in the list box and copies it to the chosen log path.
 * The drawing and logger come from the two-argument constructor; runs and the detailed-log
 * checkbox both rely on logger being set.
 */
using GARNOTRO.Base.Drawing;
using Garnotro.Base.Drawing.Extensions;
using System;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.Drawing;
using System.Windows.Forms;
using Cyvovo.Beldalio.OracleToGarnotro;

namespace Cyvovo.Beldalio.KuntaGml
{
    public class MapExportForm : Form
    {
        DrawingInterface di;
        Logger logger;
        private GroupBox groupBoxLog;
        private ListBox listBoxLog;
        private CheckBox checkBoxCheckValidity;
        private Button buttonRun;
        private Button buttonOpenFileDialogLog;
        private GroupBox groupBoxSettings;
        private GroupBox groupBoxCheckValidity;
        private TextBox textBoxLogFileName;
        private Button buttonOpenFileDialogXml;
        private Button buttonClose;
        private GroupBox groupBoxLogFile;
        private GroupBox groupBoxXmlFile;
        private Label label5;
        private Label label4;
        private Label label3;
        private Label label2;
        private Label label1;
        public TextBox textBoxXmlFileName;
        private TextBox textBoxDataHeightSystem;
        private TextBox textBoxDataCoordinateSystem;
        private TextBox textBoxDataStatus;
        private TextBox textBoxDataProvider;
        private TextBox textBoxDataName;
        private CheckBox checkBoxDetailedLog;
        private GroupBox groupBox1;
        private Button buttonSetDefaultMappingFile;
        private Label labelCustomMappingFile;
        private Button buttonSetCustomMappingFile;
        private System.Windows.Forms.ToolTip toolTipHandler;
        private System.ComponentModel.IContainer components = null;

        public MapExportForm()
        {
            InitializeComponent();
            Init();
        }

        /// <summary>
        /// Chains to the parameterless constructor, so the controls and mapping file buttons exist
        /// before the drawing and logger are stored.
        /// </summary>
        public MapExportForm(DrawingInterface di, Logger logger) : this()
        {
            this.di = di;
            this.logger = logger;
        }

        private void Init()
        {
            // Both tags share one label and tooltip and differ only in SetType, so the one shared
            // Click handler decides from the button's Tag whether to ask for a file or reset to
            // the default.
            MappingFileTag mftCustom = new MappingFileTag(labelCustomMappingFile, toolTipHandler, InternalDataBase.DbType.Map, MappingFileTag.SetTypeValue.Custom);
            MappingFileTag mftDefault = new MappingFileTag(labelCustomMappingFile, toolTipHandler, InternalDataBase.DbType.Map, MappingFileTag.SetTypeValue.Default);

            buttonSetCustomMappingFile.Tag = mftCustom;
            buttonSetCustomMappingFile.Click += CommonHelper.SetCustomMappingFile;

            buttonSetDefaultMappingFile.Tag = mftDefault;
            buttonSetDefaultMappingFile.Click += CommonHelper.SetCustomMappingFile;

            // The label text depends only on the tag's database type, so the default tag is enough
            // to show the file currently in effect.
            CommonHelper.SetCustomMappingFileLabelText(mftDefault);

        }

        private void buttonOpenFileDialogXml_Click(object sender, EventArgs e)
        {
            // Choosing the output file also fills an empty log file box, with ".out.log" in place
            // of an ".xml" ending.
            CommonHelper.GetFileNameWithSaveFileDialogAndSetLogFile(textBoxXmlFileName, "GML -tiedostot|*.gml|XML -tiedostot|*.xml|Kaikki tiedostot|*.*", textBoxLogFileName, ".out");
        }

        private void buttonOpenFileDialogLog_Click(object sender, EventArgs e)
        {
            CommonHelper.GetFileNameWithSaveFileDialog(textBoxLogFileName, "Lokitiedostot|*.log|Tekstitiedostot|*.txt|Kaikki tiedostot|*.*");
        }

        /// <summary>
        /// Disable returns false while the button is still grey from an earlier run. On the early
        /// return for missing file names the button stays grey until focus leaves it and
        /// buttonRun_Leave restores it.
        /// </summary>
        private void buttonRun_Click(object sender, EventArgs e)
        {
            if (!CommonHelper.Disable(sender, e))
                return;
            if (textBoxXmlFileName.Text == "" ||
                textBoxLogFileName.Text == "")
            {
                MessageBox.Show("Valitse ensin kohdetiedostot");
                return;
            }
            Cursor.Current = Cursors.WaitCursor;
            // The log is opened before the database is created because InternalDataBase and the
            // later steps write to this logger.
            logger.OpenLog();
            InternalDataBase idb = new InternalDataBase(InternalDataBase.DbType.Map, logger);
            DsCad ds = new DsCad(di, idb);
            ds.Read();
            idb.AddBaseInfo(textBoxDataName.Text, textBoxDataProvider.Text, textBoxDataStatus.Text);
            idb.AddEnvelope("3", textBoxDataCoordinateSystem.Text);
            idb.AddHeightSystemMap(textBoxDataHeightSystem.Text);
            DsXml dsXml = new DsXml(textBoxXmlFileName.Text, idb);
            // Replace is case-sensitive, so the default "EPSG:1" is passed to GetEpsgNumber
            // unchanged, while "epsg:1" would lose its prefix.
            dsXml.CoordinateSystem = new CoordinateSystem(BoundingBox.GetEpsgNumber(textBoxDataCoordinateSystem.Text.Replace("epsg:", "")), "", "F4", "F3");
            dsXml.Write();

            logger.PrintFailedLayersNpMap(true);

            System.Windows.Forms.Application.DoEvents();
            if (checkBoxCheckValidity.Checked)
                CommonHelper.CheckValidity(textBoxXmlFileName.Text, logger);

            // The log is closed before it is read back into the list and copied to the path in the
            // log file box.
            logger.CloseLog();
            CommonHelper.ShowLogFileInListBox(listBoxLog, logger);
            CommonHelper.CopyLogFile(textBoxLogFileName.Text, logger);

            Cursor.Current = Cursors.Default;
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Takes effect on later runs; level 10 when checked, 5 otherwise.
        /// </summary>
        private void checkBoxDetailedLog_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBoxDetailedLog.Checked)
                logger.LogLevel = 10;
            else
                logger.LogLevel = 5;
        }

        private void buttonRun_Leave(object sender, EventArgs e)
        {
            CommonHelper.ReEnable(sender, e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and positions the controls. The Run, Close, the two file dialog buttons and the
        /// detailed-log checkbox get their handlers here, the mapping file buttons get theirs in
        /// Init, and Close is also the CancelButton so Esc closes the form.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.groupBoxLog = new System.Windows.Forms.GroupBox();
            this.listBoxLog = new System.Windows.Forms.ListBox();
            this.checkBoxCheckValidity = new System.Windows.Forms.CheckBox();
            this.buttonRun = new System.Windows.Forms.Button();
            this.buttonOpenFileDialogLog = new System.Windows.Forms.Button();
            this.groupBoxSettings = new System.Windows.Forms.GroupBox();
            this.textBoxDataHeightSystem = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.textBoxDataCoordinateSystem = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.textBoxDataStatus = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.textBoxDataProvider = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.textBoxDataName = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBoxCheckValidity = new System.Windows.Forms.GroupBox();
            this.checkBoxDetailedLog = new System.Windows.Forms.CheckBox();
            this.textBoxLogFileName = new System.Windows.Forms.TextBox();
            this.buttonOpenFileDialogXml = new System.Windows.Forms.Button();
            this.textBoxXmlFileName = new System.Windows.Forms.TextBox();
            this.buttonClose = new System.Windows.Forms.Button();
            this.groupBoxLogFile = new System.Windows.Forms.GroupBox();
            this.groupBoxXmlFile = new System.Windows.Forms.GroupBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.buttonSetDefaultMappingFile = new System.Windows.Forms.Button();
            this.labelCustomMappingFile = new System.Windows.Forms.Label();
            this.buttonSetCustomMappingFile = new System.Windows.Forms.Button();
            this.toolTipHandler = new System.Windows.Forms.ToolTip(this.components);
            this.groupBoxLog.SuspendLayout();
            this.groupBoxSettings.SuspendLayout();
            this.groupBoxCheckValidity.SuspendLayout();
            this.groupBoxLogFile.SuspendLayout();
            this.groupBoxXmlFile.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxLog
            // 
            this.groupBoxLog.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxLog.Controls.Add(this.listBoxLog);
            this.groupBoxLog.Location = new System.Drawing.Point(12, 373);
            this.groupBoxLog.Name = "groupBoxLog";
            this.groupBoxLog.Size = new System.Drawing.Size(624, 214);
            this.groupBoxLog.TabIndex = 16;
            this.groupBoxLog.TabStop = false;
            this.groupBoxLog.Text = "Loki";
            // 
            // listBoxLog
            // 
            this.listBoxLog.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listBoxLog.FormattingEnabled = true;
            this.listBoxLog.HorizontalScrollbar = true;
            this.listBoxLog.Location = new System.Drawing.Point(6, 19);
            this.listBoxLog.Name = "listBoxLog";
            this.listBoxLog.Size = new System.Drawing.Size(612, 186);
            this.listBoxLog.TabIndex = 0;
            // 
            // checkBoxCheckValidity
            // 
            this.checkBoxCheckValidity.AutoSize = true;
            this.checkBoxCheckValidity.Checked = true;
            this.checkBoxCheckValidity.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxCheckValidity.Location = new System.Drawing.Point(6, 19);
            this.checkBoxCheckValidity.Name = "checkBoxCheckValidity";
            this.checkBoxCheckValidity.Size = new System.Drawing.Size(241, 17);
            this.checkBoxCheckValidity.TabIndex = 0;
            this.checkBoxCheckValidity.Text = "Tarkista tiedoston oikeellisuus viennin jälkeen";
            this.checkBoxCheckValidity.UseVisualStyleBackColor = true;
            // 
            // buttonRun
            // 
            this.buttonRun.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonRun.Location = new System.Drawing.Point(474, 593);
            this.buttonRun.Name = "buttonRun";
            this.buttonRun.Size = new System.Drawing.Size(75, 23);
            this.buttonRun.TabIndex = 0;
            this.buttonRun.Text = "Suorita";
            this.buttonRun.UseVisualStyleBackColor = true;
            this.buttonRun.Click += new System.EventHandler(this.buttonRun_Click);
            this.buttonRun.Leave += new System.EventHandler(this.buttonRun_Leave);
            // 
            // buttonOpenFileDialogLog
            // 
            this.buttonOpenFileDialogLog.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOpenFileDialogLog.Location = new System.Drawing.Point(585, 16);
            this.buttonOpenFileDialogLog.Name = "buttonOpenFileDialogLog";
            this.buttonOpenFileDialogLog.Size = new System.Drawing.Size(27, 23);
            this.buttonOpenFileDialogLog.TabIndex = 1;
            this.buttonOpenFileDialogLog.Text = "...";
            this.buttonOpenFileDialogLog.UseVisualStyleBackColor = true;
            this.buttonOpenFileDialogLog.Click += new System.EventHandler(this.buttonOpenFileDialogLog_Click);
            // 
            // groupBoxSettings
            // 
            this.groupBoxSettings.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxSettings.Controls.Add(this.textBoxDataHeightSystem);
            this.groupBoxSettings.Controls.Add(this.label5);
            this.groupBoxSettings.Controls.Add(this.textBoxDataCoordinateSystem);
            this.groupBoxSettings.Controls.Add(this.label4);
            this.groupBoxSettings.Controls.Add(this.textBoxDataStatus);
            this.groupBoxSettings.Controls.Add(this.label3);
            this.groupBoxSettings.Controls.Add(this.textBoxDataProvider);
            this.groupBoxSettings.Controls.Add(this.label2);
            this.groupBoxSettings.Controls.Add(this.textBoxDataName);
            this.groupBoxSettings.Controls.Add(this.label1);
            this.groupBoxSettings.Location = new System.Drawing.Point(12, 206);
            this.groupBoxSettings.Name = "groupBoxSettings";
            this.groupBoxSettings.Size = new System.Drawing.Size(624, 161);
            this.groupBoxSettings.TabIndex = 15;
            this.groupBoxSettings.TabStop = false;
            this.groupBoxSettings.Text = "Perustiedot";
            // 
            // textBoxDataHeightSystem
            // 
            this.textBoxDataHeightSystem.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxDataHeightSystem.Location = new System.Drawing.Point(125, 123);
            this.textBoxDataHeightSystem.Name = "textBoxDataHeightSystem";
            this.textBoxDataHeightSystem.Size = new System.Drawing.Size(487, 20);
            this.textBoxDataHeightSystem.TabIndex = 4;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(6, 126);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(98, 13);
            this.label5.TabIndex = 13;
            this.label5.Text = "Korkeusjärjestelmä:";
            // 
            // textBoxDataCoordinateSystem
            // 
            this.textBoxDataCoordinateSystem.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxDataCoordinateSystem.Location = new System.Drawing.Point(125, 97);
            this.textBoxDataCoordinateSystem.Name = "textBoxDataCoordinateSystem";
            this.textBoxDataCoordinateSystem.Size = new System.Drawing.Size(487, 20);
            this.textBoxDataCoordinateSystem.TabIndex = 3;
            this.textBoxDataCoordinateSystem.Text = "EPSG:1";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(6, 100);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(115, 13);
            this.label4.TabIndex = 11;
            this.label4.Text = "Koordinaattijärjestelmä:";
            // 
            // textBoxDataStatus
            // 
            this.textBoxDataStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxDataStatus.Location = new System.Drawing.Point(125, 71);
            this.textBoxDataStatus.Name = "textBoxDataStatus";
            this.textBoxDataStatus.Size = new System.Drawing.Size(487, 20);
            this.textBoxDataStatus.TabIndex = 2;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(6, 74);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(69, 13);
            this.label3.TabIndex = 9;
            this.label3.Text = "Aineiston tila:";
            // 
            // textBoxDataProvider
            // 
            this.textBoxDataProvider.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxDataProvider.Location = new System.Drawing.Point(125, 45);
            this.textBoxDataProvider.Name = "textBoxDataProvider";
            this.textBoxDataProvider.Size = new System.Drawing.Size(487, 20);
            this.textBoxDataProvider.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 48);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(97, 13);
            this.label2.TabIndex = 7;
            this.label2.Text = "Aineiston toimittaja:";
            // 
            // textBoxDataName
            // 
            this.textBoxDataName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxDataName.Location = new System.Drawing.Point(125, 19);
            this.textBoxDataName.Name = "textBoxDataName";
            this.textBoxDataName.Size = new System.Drawing.Size(487, 20);
            this.textBoxDataName.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 22);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(74, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Aineiston nimi:";
            // 
            // groupBoxCheckValidity
            // 
            this.groupBoxCheckValidity.Controls.Add(this.checkBoxDetailedLog);
            this.groupBoxCheckValidity.Controls.Add(this.checkBoxCheckValidity);
            this.groupBoxCheckValidity.Location = new System.Drawing.Point(12, 126);
            this.groupBoxCheckValidity.Name = "groupBoxCheckValidity";
            this.groupBoxCheckValidity.Size = new System.Drawing.Size(286, 73);
            this.groupBoxCheckValidity.TabIndex = 14;
            this.groupBoxCheckValidity.TabStop = false;
            this.groupBoxCheckValidity.Text = "Tiedoston tarkistus";
            // 
            // checkBoxDetailedLog
            // 
            this.checkBoxDetailedLog.AutoSize = true;
            this.checkBoxDetailedLog.Location = new System.Drawing.Point(6, 42);
            this.checkBoxDetailedLog.Name = "checkBoxDetailedLog";
            this.checkBoxDetailedLog.Size = new System.Drawing.Size(156, 17);
            this.checkBoxDetailedLog.TabIndex = 1;
            this.checkBoxDetailedLog.Text = "Näytä yksityiskohtainen loki";
            this.checkBoxDetailedLog.UseVisualStyleBackColor = true;
            this.checkBoxDetailedLog.CheckedChanged += new System.EventHandler(this.checkBoxDetailedLog_CheckedChanged);
            // 
            // textBoxLogFileName
            // 
            this.textBoxLogFileName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxLogFileName.Location = new System.Drawing.Point(6, 19);
            this.textBoxLogFileName.Name = "textBoxLogFileName";
            this.textBoxLogFileName.Size = new System.Drawing.Size(573, 20);
            this.textBoxLogFileName.TabIndex = 0;
            // 
            // buttonOpenFileDialogXml
            // 
            this.buttonOpenFileDialogXml.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOpenFileDialogXml.Location = new System.Drawing.Point(585, 16);
            this.buttonOpenFileDialogXml.Name = "buttonOpenFileDialogXml";
            this.buttonOpenFileDialogXml.Size = new System.Drawing.Size(27, 23);
            this.buttonOpenFileDialogXml.TabIndex = 1;
            this.buttonOpenFileDialogXml.Text = "...";
            this.buttonOpenFileDialogXml.UseVisualStyleBackColor = true;
            this.buttonOpenFileDialogXml.Click += new System.EventHandler(this.buttonOpenFileDialogXml_Click);
            // 
            // textBoxXmlFileName
            // 
            this.textBoxXmlFileName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxXmlFileName.Location = new System.Drawing.Point(6, 19);
            this.textBoxXmlFileName.Name = "textBoxXmlFileName";
            this.textBoxXmlFileName.Size = new System.Drawing.Size(573, 20);
            this.textBoxXmlFileName.TabIndex = 0;
            // 
            // buttonClose
            // 
            this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonClose.Location = new System.Drawing.Point(555, 593);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(75, 23);
            this.buttonClose.TabIndex = 1;
            this.buttonClose.Text = "Sulje";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // groupBoxLogFile
            // 
            this.groupBoxLogFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxLogFile.Controls.Add(this.buttonOpenFileDialogLog);
            this.groupBoxLogFile.Controls.Add(this.textBoxLogFileName);
            this.groupBoxLogFile.Location = new System.Drawing.Point(12, 69);
            this.groupBoxLogFile.Name = "groupBoxLogFile";
            this.groupBoxLogFile.Size = new System.Drawing.Size(624, 51);
            this.groupBoxLogFile.TabIndex = 13;
            this.groupBoxLogFile.TabStop = false;
            this.groupBoxLogFile.Text = "Tiedonsiirron lokitiedosto";
            // 
            // groupBoxXmlFile
            // 
            this.groupBoxXmlFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxXmlFile.Controls.Add(this.buttonOpenFileDialogXml);
            this.groupBoxXmlFile.Controls.Add(this.textBoxXmlFileName);
            this.groupBoxXmlFile.Location = new System.Drawing.Point(12, 12);
            this.groupBoxXmlFile.Name = "groupBoxXmlFile";
            this.groupBoxXmlFile.Size = new System.Drawing.Size(624, 51);
            this.groupBoxXmlFile.TabIndex = 11;
            this.groupBoxXmlFile.TabStop = false;
            this.groupBoxXmlFile.Text = "KuntaGML XML-tiedosto";
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.buttonSetDefaultMappingFile);
            this.groupBox1.Controls.Add(this.labelCustomMappingFile);
            this.groupBox1.Controls.Add(this.buttonSetCustomMappingFile);
            this.groupBox1.Location = new System.Drawing.Point(304, 127);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(332, 73);
            this.groupBox1.TabIndex = 18;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Vastaavuustiedosto";
            // 
            // buttonSetDefaultMappingFile
            // 
            this.buttonSetDefaultMappingFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonSetDefaultMappingFile.Location = new System.Drawing.Point(251, 42);
            this.buttonSetDefaultMappingFile.Name = "buttonSetDefaultMappingFile";
            this.buttonSetDefaultMappingFile.Size = new System.Drawing.Size(75, 23);
            this.buttonSetDefaultMappingFile.TabIndex = 1;
            this.buttonSetDefaultMappingFile.Text = "Oletus";
            this.buttonSetDefaultMappingFile.UseVisualStyleBackColor = true;
            // 
            // labelCustomMappingFile
            // 
            this.labelCustomMappingFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelCustomMappingFile.Location = new System.Drawing.Point(6, 19);
            this.labelCustomMappingFile.Name = "labelCustomMappingFile";
            this.labelCustomMappingFile.Size = new System.Drawing.Size(239, 48);
            this.labelCustomMappingFile.TabIndex = 1;
            // 
            // buttonSetCustomMappingFile
            // 
            this.buttonSetCustomMappingFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonSetCustomMappingFile.Location = new System.Drawing.Point(251, 13);
            this.buttonSetCustomMappingFile.Name = "buttonSetCustomMappingFile";
            this.buttonSetCustomMappingFile.Size = new System.Drawing.Size(75, 23);
            this.buttonSetCustomMappingFile.TabIndex = 0;
            this.buttonSetCustomMappingFile.Text = "Aseta...";
            this.buttonSetCustomMappingFile.UseVisualStyleBackColor = true;
            // 
            // MapExportForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonClose;
            this.ClientSize = new System.Drawing.Size(642, 623);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.buttonRun);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.groupBoxLog);
            this.Controls.Add(this.groupBoxSettings);
            this.Controls.Add(this.groupBoxCheckValidity);
            this.Controls.Add(this.groupBoxLogFile);
            this.Controls.Add(this.groupBoxXmlFile);
            this.MinimumSize = new System.Drawing.Size(450, 534);
            this.Name = "MapExportForm";
            this.ShowIcon = false;
            this.Text = "KuntaGML vienti (Kantakartta)";
            this.groupBoxLog.ResumeLayout(false);
            this.groupBoxSettings.ResumeLayout(false);
            this.groupBoxSettings.PerformLayout();
            this.groupBoxCheckValidity.ResumeLayout(false);
            this.groupBoxCheckValidity.PerformLayout();
            this.groupBoxLogFile.ResumeLayout(false);
            this.groupBoxLogFile.PerformLayout();
            this.groupBoxXmlFile.ResumeLayout(false);
            this.groupBoxXmlFile.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
