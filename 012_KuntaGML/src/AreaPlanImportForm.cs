/*
 * A Windows Forms dialog that imports a KuntaGML file into the drawing. The user picks an input
 * file, a log file and options. The Run button then opens the log, optionally checks the file,
 * reads it into an InternalDataBase through DsXml and writes that data to the drawing through
 * DsCad. Afterwards it shows and copies the log and redraws the view. The drawing interface and
 * logger are set only by the two-argument constructor, and Run relies on both.
 */
using System;
using System.Windows.Forms;
using GARNOTRO.Base.Drawing;

namespace Cyvovo.Beldalio.KuntaGml {
	public class AreaPlanImportForm : Form {
		private DrawingInterface di = null;
		private Logger logger = null;
		private GroupBox groupBoxXmlFile;
		private Button buttonClose;
		private CheckBox checkBoxZoomExtends;
		private Button buttonOpenFileDialogXml;
		private GroupBox groupBoxLogFile;
		private Button buttonOpenFileDialogLog;
		private TextBox textBoxLogFileName;
		private GroupBox groupBoxCheckValidity;
		private CheckBox checkBoxCheckValidity;
		private GroupBox groupBoxSettings;
		private Button buttonRun;
		private GroupBox groupBoxLog;
		private ListBox listBoxLog;
    public TextBox textBoxXmlFileName;
    public CheckBox checkBoxCreateAreas;
    public CheckBox checkBoxClearBoundaries;
    private GroupBox groupBox1;
    private Button buttonSetDefaultMappingFile;
    private Label labelCustomMappingFile;
    private Button buttonSetCustomMappingFile;
    private System.Windows.Forms.ToolTip toolTipHandler;
    private System.ComponentModel.IContainer components=null;

		/// <summary>
		/// Init has to follow InitializeComponent, because it wires up the mapping-file buttons and
		/// label that InitializeComponent creates.
		/// </summary>
		public AreaPlanImportForm() {
			InitializeComponent();
      Init();
		}

    /// <summary>
    /// Chains to the parameterless constructor so the controls exist before the drawing interface
    /// and logger are stored.
    /// </summary>
    public AreaPlanImportForm(DrawingInterface di, Logger logger)
      : this() {
      this.di = di;
      this.logger = logger;
    }

    /// <summary>
    /// Both mapping buttons share the one CommonHelper.SetCustomMappingFile handler, and the
    /// MappingFileTag kept in each button's Tag tells it custom from default. Both tags point at
    /// the same label, which starts out showing the default.
    /// </summary>
    private void Init() {
      MappingFileTag customMappingFile =
      new MappingFileTag(labelCustomMappingFile, toolTipHandler, InternalDataBase.DbType.AreaPlan, MappingFileTag.SetTypeValue.Custom);
      MappingFileTag defaultMappingFile =
        new MappingFileTag(labelCustomMappingFile, toolTipHandler, InternalDataBase.DbType.AreaPlan, MappingFileTag.SetTypeValue.Default);

      buttonSetCustomMappingFile.Tag = customMappingFile;
      buttonSetCustomMappingFile.Click += new System.EventHandler(CommonHelper.SetCustomMappingFile);
      buttonSetDefaultMappingFile.Tag = defaultMappingFile;
      buttonSetDefaultMappingFile.Click += new System.EventHandler(CommonHelper.SetCustomMappingFile);

      CommonHelper.SetCustomMappingFileLabelText(defaultMappingFile);
    }

    /// <summary>
    /// Along with the file filter, the log text box and the ".in" string are handed to the helper
    /// together with the input text box.
    /// </summary>
    private void buttonOpenFileDialogXml_Click(object sender, EventArgs e) {
			CommonHelper.GetFileNameWithOpenFileDialogAndSetLogFile(textBoxXmlFileName,
        "GML -tiedostot|*.gml|XML -tiedostot|*.xml|Kaikki tiedostot|*.*", textBoxLogFileName, ".in");
		}

		private void buttonOpenFileDialogLog_Click(object sender, EventArgs e) {
			CommonHelper.GetFileNameWithSaveFileDialog(textBoxLogFileName,
        "Lokitiedostot|*.log|Tekstitiedostot|*.txt|Kaikki tiedostot|*.*");
		}

    private void buttonRun_Click(object sender, EventArgs e) {
      // When CommonHelper.Disable returns false the click does nothing; buttonRun_Leave calls
      // ReEnable when focus moves off the button.
      if (!CommonHelper.Disable(sender, e)) return;

      // Only a truly empty name is rejected, so a name of spaces gets through to the import.
      if (textBoxXmlFileName.Text == "") {
        MessageBox.Show("Valitse ensin tuotava tiedosto");
      } else if (textBoxLogFileName.Text == "") {
        MessageBox.Show("Valitse ensin lokitiedosto");
      } else {
        Cursor.Current = Cursors.WaitCursor;

				// The log is opened before the check and the read so their messages land in it.
				logger.OpenLog();

				if (checkBoxCheckValidity.Checked) CommonHelper.CheckValidity(textBoxXmlFileName.Text, logger);
        // Lets the form process pending window messages between the check and the import.
        Application.DoEvents();

        InternalDataBase db = new InternalDataBase(InternalDataBase.DbType.Unknown, logger);

        DsXml dsXml = new DsXml(textBoxXmlFileName.Text, db);
				// Read fills db, and the DsCad created next reads from that same db, so Read must
				// come before Write.
				dsXml.Read();

        DsCad dsCad = new DsCad(di, db);
        dsCad.Write();

        // Keskeneräiset viivat ja alueet
        logger.PrintFailedPaths();

        // The log is closed before it is shown in the list box and copied to the chosen log file
        // name.
        logger.CloseLog();
        CommonHelper.ShowLogFileInListBox(listBoxLog, logger);
        CommonHelper.CopyLogFile(textBoxLogFileName.Text, logger);

				// Zooming to extents is optional, but the view is redrawn on every successful run.
				if (checkBoxZoomExtends.Checked) di.Utility.ZoomExtends();
        di.Utility.Redraw();

        Cursor.Current = Cursors.Default;
      }
    }

    private void buttonClose_Click(object sender, EventArgs e) {
			Close();
		}

    private void buttonRun_Leave(object sender, EventArgs e) {
      CommonHelper.ReEnable(sender, e);
    }

    #region Windows Form Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing && components != null ) {
				components.Dispose();
			}
			base.Dispose( disposing );
		}

    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      this.groupBoxXmlFile = new System.Windows.Forms.GroupBox();
      this.buttonOpenFileDialogXml = new System.Windows.Forms.Button();
      this.textBoxXmlFileName = new System.Windows.Forms.TextBox();
      this.buttonClose = new System.Windows.Forms.Button();
      this.checkBoxZoomExtends = new System.Windows.Forms.CheckBox();
      this.groupBoxLogFile = new System.Windows.Forms.GroupBox();
      this.buttonOpenFileDialogLog = new System.Windows.Forms.Button();
      this.textBoxLogFileName = new System.Windows.Forms.TextBox();
      this.groupBoxCheckValidity = new System.Windows.Forms.GroupBox();
      this.checkBoxCheckValidity = new System.Windows.Forms.CheckBox();
      this.groupBoxSettings = new System.Windows.Forms.GroupBox();
      this.checkBoxCreateAreas = new System.Windows.Forms.CheckBox();
      this.checkBoxClearBoundaries = new System.Windows.Forms.CheckBox();
      this.buttonRun = new System.Windows.Forms.Button();
      this.groupBoxLog = new System.Windows.Forms.GroupBox();
      this.listBoxLog = new System.Windows.Forms.ListBox();
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      this.buttonSetDefaultMappingFile = new System.Windows.Forms.Button();
      this.labelCustomMappingFile = new System.Windows.Forms.Label();
      this.buttonSetCustomMappingFile = new System.Windows.Forms.Button();
      this.toolTipHandler = new System.Windows.Forms.ToolTip(this.components);
      this.groupBoxXmlFile.SuspendLayout();
      this.groupBoxLogFile.SuspendLayout();
      this.groupBoxCheckValidity.SuspendLayout();
      this.groupBoxSettings.SuspendLayout();
      this.groupBoxLog.SuspendLayout();
      this.groupBox1.SuspendLayout();
      this.SuspendLayout();
      // 
      // groupBoxXmlFile
      // 
      this.groupBoxXmlFile.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.groupBoxXmlFile.Controls.Add(this.buttonOpenFileDialogXml);
      this.groupBoxXmlFile.Controls.Add(this.textBoxXmlFileName);
      this.groupBoxXmlFile.Location = new System.Drawing.Point(12, 12);
      this.groupBoxXmlFile.Name = "groupBoxXmlFile";
      this.groupBoxXmlFile.Size = new System.Drawing.Size(624, 51);
      this.groupBoxXmlFile.TabIndex = 1;
      this.groupBoxXmlFile.TabStop = false;
      this.groupBoxXmlFile.Text = "KuntaGML XML-tiedosto";
      // 
      // buttonOpenFileDialogXml
      // 
      this.buttonOpenFileDialogXml.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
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
      this.textBoxXmlFileName.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.textBoxXmlFileName.Location = new System.Drawing.Point(6, 19);
      this.textBoxXmlFileName.Name = "textBoxXmlFileName";
      this.textBoxXmlFileName.Size = new System.Drawing.Size(573, 20);
      this.textBoxXmlFileName.TabIndex = 0;
      // 
      // buttonClose
      // 
      this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.buttonClose.Location = new System.Drawing.Point(555, 593);
      this.buttonClose.Name = "buttonClose";
      this.buttonClose.Size = new System.Drawing.Size(75, 23);
      this.buttonClose.TabIndex = 1;
      this.buttonClose.Text = "Sulje";
      this.buttonClose.UseVisualStyleBackColor = true;
      this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
      // 
      // checkBoxZoomExtends
      // 
      this.checkBoxZoomExtends.AutoSize = true;
      this.checkBoxZoomExtends.Checked = true;
      this.checkBoxZoomExtends.CheckState = System.Windows.Forms.CheckState.Checked;
      this.checkBoxZoomExtends.Location = new System.Drawing.Point(6, 19);
      this.checkBoxZoomExtends.Name = "checkBoxZoomExtends";
      this.checkBoxZoomExtends.Size = new System.Drawing.Size(187, 17);
      this.checkBoxZoomExtends.TabIndex = 0;
      this.checkBoxZoomExtends.Text = "Kohdista kartta tuotaviin kohteisiin";
      this.checkBoxZoomExtends.UseVisualStyleBackColor = true;
      // 
      // groupBoxLogFile
      // 
      this.groupBoxLogFile.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.groupBoxLogFile.Controls.Add(this.buttonOpenFileDialogLog);
      this.groupBoxLogFile.Controls.Add(this.textBoxLogFileName);
      this.groupBoxLogFile.Location = new System.Drawing.Point(12, 69);
      this.groupBoxLogFile.Name = "groupBoxLogFile";
      this.groupBoxLogFile.Size = new System.Drawing.Size(624, 51);
      this.groupBoxLogFile.TabIndex = 6;
      this.groupBoxLogFile.TabStop = false;
      this.groupBoxLogFile.Text = "Tiedonsiirron lokitiedosto";
      // 
      // buttonOpenFileDialogLog
      // 
      this.buttonOpenFileDialogLog.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.buttonOpenFileDialogLog.Location = new System.Drawing.Point(585, 16);
      this.buttonOpenFileDialogLog.Name = "buttonOpenFileDialogLog";
      this.buttonOpenFileDialogLog.Size = new System.Drawing.Size(27, 23);
      this.buttonOpenFileDialogLog.TabIndex = 1;
      this.buttonOpenFileDialogLog.Text = "...";
      this.buttonOpenFileDialogLog.UseVisualStyleBackColor = true;
      this.buttonOpenFileDialogLog.Click += new System.EventHandler(this.buttonOpenFileDialogLog_Click);
      // 
      // textBoxLogFileName
      // 
      this.textBoxLogFileName.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.textBoxLogFileName.Location = new System.Drawing.Point(6, 19);
      this.textBoxLogFileName.Name = "textBoxLogFileName";
      this.textBoxLogFileName.Size = new System.Drawing.Size(573, 20);
      this.textBoxLogFileName.TabIndex = 0;
      // 
      // groupBoxCheckValidity
      // 
      this.groupBoxCheckValidity.Controls.Add(this.checkBoxCheckValidity);
      this.groupBoxCheckValidity.Location = new System.Drawing.Point(12, 126);
      this.groupBoxCheckValidity.Name = "groupBoxCheckValidity";
      this.groupBoxCheckValidity.Size = new System.Drawing.Size(286, 73);
      this.groupBoxCheckValidity.TabIndex = 7;
      this.groupBoxCheckValidity.TabStop = false;
      this.groupBoxCheckValidity.Text = "Tiedoston tarkistus";
      // 
      // checkBoxCheckValidity
      // 
      this.checkBoxCheckValidity.AutoSize = true;
      this.checkBoxCheckValidity.Checked = true;
      this.checkBoxCheckValidity.CheckState = System.Windows.Forms.CheckState.Checked;
      this.checkBoxCheckValidity.Location = new System.Drawing.Point(6, 19);
      this.checkBoxCheckValidity.Name = "checkBoxCheckValidity";
      this.checkBoxCheckValidity.Size = new System.Drawing.Size(235, 17);
      this.checkBoxCheckValidity.TabIndex = 0;
      this.checkBoxCheckValidity.Text = "Tarkista tiedoston oikeellisuus ennen tuontia";
      this.checkBoxCheckValidity.UseVisualStyleBackColor = true;
      // 
      // groupBoxSettings
      // 
      this.groupBoxSettings.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.groupBoxSettings.Controls.Add(this.checkBoxCreateAreas);
      this.groupBoxSettings.Controls.Add(this.checkBoxClearBoundaries);
      this.groupBoxSettings.Controls.Add(this.checkBoxZoomExtends);
      this.groupBoxSettings.Location = new System.Drawing.Point(12, 205);
      this.groupBoxSettings.Name = "groupBoxSettings";
      this.groupBoxSettings.Size = new System.Drawing.Size(624, 162);
      this.groupBoxSettings.TabIndex = 8;
      this.groupBoxSettings.TabStop = false;
      this.groupBoxSettings.Text = "Asetukset";
      // 
      // checkBoxCreateAreas
      // 
      this.checkBoxCreateAreas.AutoSize = true;
      this.checkBoxCreateAreas.Checked = true;
      this.checkBoxCreateAreas.CheckState = System.Windows.Forms.CheckState.Checked;
      this.checkBoxCreateAreas.Location = new System.Drawing.Point(6, 65);
      this.checkBoxCreateAreas.Name = "checkBoxCreateAreas";
      this.checkBoxCreateAreas.Size = new System.Drawing.Size(105, 17);
      this.checkBoxCreateAreas.TabIndex = 2;
      this.checkBoxCreateAreas.Text = "Muodosta alueet";
      this.checkBoxCreateAreas.UseVisualStyleBackColor = true;
      // 
      // checkBoxClearBoundaries
      // 
      this.checkBoxClearBoundaries.AutoSize = true;
      this.checkBoxClearBoundaries.Checked = true;
      this.checkBoxClearBoundaries.CheckState = System.Windows.Forms.CheckState.Checked;
      this.checkBoxClearBoundaries.Location = new System.Drawing.Point(6, 42);
      this.checkBoxClearBoundaries.Name = "checkBoxClearBoundaries";
      this.checkBoxClearBoundaries.Size = new System.Drawing.Size(100, 17);
      this.checkBoxClearBoundaries.TabIndex = 1;
      this.checkBoxClearBoundaries.Text = "Siivoa rajaviivat";
      this.checkBoxClearBoundaries.UseVisualStyleBackColor = true;
      // 
      // buttonRun
      // 
      this.buttonRun.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.buttonRun.Location = new System.Drawing.Point(474, 593);
      this.buttonRun.Name = "buttonRun";
      this.buttonRun.Size = new System.Drawing.Size(75, 23);
      this.buttonRun.TabIndex = 0;
      this.buttonRun.Text = "Suorita";
      this.buttonRun.UseVisualStyleBackColor = true;
      this.buttonRun.Click += new System.EventHandler(this.buttonRun_Click);
      this.buttonRun.Leave += new System.EventHandler(this.buttonRun_Leave);
      // 
      // groupBoxLog
      // 
      this.groupBoxLog.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.groupBoxLog.Controls.Add(this.listBoxLog);
      this.groupBoxLog.Location = new System.Drawing.Point(12, 373);
      this.groupBoxLog.Name = "groupBoxLog";
      this.groupBoxLog.Size = new System.Drawing.Size(624, 213);
      this.groupBoxLog.TabIndex = 9;
      this.groupBoxLog.TabStop = false;
      this.groupBoxLog.Text = "Loki";
      // 
      // listBoxLog
      // 
      this.listBoxLog.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.listBoxLog.FormattingEnabled = true;
      this.listBoxLog.HorizontalScrollbar = true;
      this.listBoxLog.Location = new System.Drawing.Point(6, 19);
      this.listBoxLog.Name = "listBoxLog";
      this.listBoxLog.Size = new System.Drawing.Size(612, 186);
      this.listBoxLog.TabIndex = 0;
      // 
      // groupBox1
      // 
      this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.groupBox1.Controls.Add(this.buttonSetDefaultMappingFile);
      this.groupBox1.Controls.Add(this.labelCustomMappingFile);
      this.groupBox1.Controls.Add(this.buttonSetCustomMappingFile);
      this.groupBox1.Location = new System.Drawing.Point(304, 126);
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.Size = new System.Drawing.Size(332, 73);
      this.groupBox1.TabIndex = 16;
      this.groupBox1.TabStop = false;
      this.groupBox1.Text = "Vastaavuustiedosto";
      // 
      // buttonSetDefaultMappingFile
      // 
      this.buttonSetDefaultMappingFile.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.buttonSetDefaultMappingFile.Location = new System.Drawing.Point(251, 42);
      this.buttonSetDefaultMappingFile.Name = "buttonSetDefaultMappingFile";
      this.buttonSetDefaultMappingFile.Size = new System.Drawing.Size(75, 23);
      this.buttonSetDefaultMappingFile.TabIndex = 1;
      this.buttonSetDefaultMappingFile.Text = "Oletus";
      this.buttonSetDefaultMappingFile.UseVisualStyleBackColor = true;
      // 
      // labelCustomMappingFile
      // 
      this.labelCustomMappingFile.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.labelCustomMappingFile.Location = new System.Drawing.Point(6, 19);
      this.labelCustomMappingFile.Name = "labelCustomMappingFile";
      this.labelCustomMappingFile.Size = new System.Drawing.Size(239, 48);
      this.labelCustomMappingFile.TabIndex = 1;
      // 
      // buttonSetCustomMappingFile
      // 
      this.buttonSetCustomMappingFile.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.buttonSetCustomMappingFile.Location = new System.Drawing.Point(251, 13);
      this.buttonSetCustomMappingFile.Name = "buttonSetCustomMappingFile";
      this.buttonSetCustomMappingFile.Size = new System.Drawing.Size(75, 23);
      this.buttonSetCustomMappingFile.TabIndex = 0;
      this.buttonSetCustomMappingFile.Text = "Aseta...";
      this.buttonSetCustomMappingFile.UseVisualStyleBackColor = true;
      // 
      // AreaPlanImportForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.buttonClose;
      this.ClientSize = new System.Drawing.Size(642, 623);
      this.Controls.Add(this.groupBox1);
      this.Controls.Add(this.buttonClose);
      this.Controls.Add(this.buttonRun);
      this.Controls.Add(this.groupBoxLog);
      this.Controls.Add(this.groupBoxSettings);
      this.Controls.Add(this.groupBoxCheckValidity);
      this.Controls.Add(this.groupBoxLogFile);
      this.Controls.Add(this.groupBoxXmlFile);
      this.MinimumSize = new System.Drawing.Size(450, 534);
      this.Name = "AreaPlanImportForm";
      this.ShowIcon = false;
      this.Text = "KuntaGML tuonti (Asemakaava)";
      this.groupBoxXmlFile.ResumeLayout(false);
      this.groupBoxXmlFile.PerformLayout();
      this.groupBoxLogFile.ResumeLayout(false);
      this.groupBoxLogFile.PerformLayout();
      this.groupBoxCheckValidity.ResumeLayout(false);
      this.groupBoxCheckValidity.PerformLayout();
      this.groupBoxSettings.ResumeLayout(false);
      this.groupBoxSettings.PerformLayout();
      this.groupBoxLog.ResumeLayout(false);
      this.groupBox1.ResumeLayout(false);
      this.ResumeLayout(false);

    }
    #endregion
  }
}
