/*
 * Windows Forms dialog that exports the current drawing as an area-plan KuntaGML file. The Run
 * handler reads the drawing through DsCad into an InternalDataBase. It adds the metadata typed
 * into the form, writes the file with DsXml, optionally checks it, and then shows and copies the
 * log. The Run and detailed-log handlers use the DrawingInterface and Logger passed to the
 * two-argument constructor, so that constructor must be used before either handler runs.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using GARNOTRO.Base.Drawing;

namespace Cyvovo.Beldalio.KuntaGml
{
  public class AreaPlanExportForm : Form
  {
    private DrawingInterface di;
    private Logger logger = null;
    private System.ComponentModel.IContainer components = null;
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
    private TextBox textBoxDataHeightSystem;
    private TextBox textBoxDataCoordinateSystem;
    private TextBox textBoxDataStatus;
    private TextBox textBoxDataProvider;
    private TextBox textBoxDataName;
    public TextBox textBoxXmlFileName;
    private CheckBox checkBoxDetailedLog;
    private GroupBox groupBox1;
    private Label labelCustomMappingFile;
    private Button buttonSetCustomMappingFile;
    private ToolTip toolTipHandler;
    private Button buttonSetDefaultMappingFile;

    public AreaPlanExportForm()
    {
      InitializeComponent();
      Init();
    }

    /// <summary>
    /// Chains to the parameterless constructor first, so the controls and mapping-file buttons
    /// already exist when di and logger are stored.
    /// </summary>
    public AreaPlanExportForm(DrawingInterface di, Logger logger)
      : this()
    {
      this.di = di;
      this.logger = logger;
    }

    /// <summary>
    /// Both tags point at the same label, and both buttons share one click handler. Only the tag's
    /// SetTypeValue (Custom or Default) tells the handler which button was pressed. The label is
    /// filled once from the Default tag so it shows a value before any click.
    /// </summary>
    private void Init()
    {
      MappingFileTag tag1 = new MappingFileTag(this.labelCustomMappingFile, toolTipHandler, InternalDataBase.DbType.AreaPlan, MappingFileTag.SetTypeValue.Custom);
      MappingFileTag tag2 = new MappingFileTag(this.labelCustomMappingFile, toolTipHandler, InternalDataBase.DbType.AreaPlan, MappingFileTag.SetTypeValue.Default);

      this.buttonSetCustomMappingFile.Tag = tag1;
      this.buttonSetCustomMappingFile.Click += new System.EventHandler(CommonHelper.SetCustomMappingFile);

      this.buttonSetDefaultMappingFile.Tag = tag2;
      this.buttonSetDefaultMappingFile.Click += new System.EventHandler(CommonHelper.SetCustomMappingFile);

      CommonHelper.SetCustomMappingFileLabelText(tag2);
    }

    private void buttonOpenFileDialogXml_Click(object sender, EventArgs e)
    {
      CommonHelper.GetFileNameWithSaveFileDialogAndSetLogFile(textBoxXmlFileName, "GML -tiedostot|*.gml|XML -tiedostot|*.xml|Kaikki tiedostot|*.*", textBoxLogFileName, ".out");
    }

    private void buttonOpenFileDialogLog_Click(object sender, EventArgs e)
    {
      CommonHelper.GetFileNameWithSaveFileDialog(textBoxLogFileName, "Lokitiedostot|*.log|Tekstitiedostot|*.txt|Kaikki tiedostot|*.*");
    }

    /// <summary>
    /// Step order matters: the log is opened before the database, which is built with the logger.
    /// It is closed before its contents are shown and copied.
    /// </summary>
    private void buttonRun_Click(object sender, EventArgs e)
    {
      // If CommonHelper.Disable reports false, the run is skipped. buttonRun_Leave calls ReEnable
      // when focus leaves the button.
      if (!CommonHelper.Disable(sender, e)) return;
      // Both the output path and the log path must be non-empty; otherwise the user is prompted
      // and nothing is read or written.
      if (textBoxXmlFileName.Text == "" || textBoxLogFileName.Text == "")
      {
        System.Windows.Forms.MessageBox.Show("Valitse ensin kohdetiedostot");
        return;
      }

      System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;

      logger.OpenLog();

      InternalDataBase db = new InternalDataBase(InternalDataBase.DbType.AreaPlan, logger);
      DsCad dscad = new DsCad(di, db);
      dscad.Read();

      db.AddBaseInfo(textBoxDataName.Text, textBoxDataProvider.Text, textBoxDataStatus.Text);
      db.AddEnvelope("3", textBoxDataCoordinateSystem.Text);
      db.AddHeightSystemAreaPlan(textBoxDataHeightSystem.Text);

      DsXml dsxml = new DsXml(textBoxXmlFileName.Text, db);

      // Replace is case-sensitive, so only a lowercase "epsg:" prefix is removed here. The default
      // text "EPSG:1" reaches GetEpsgNumber unchanged.
      dsxml.CoordinateSystem = new Cyvovo.Beldalio.OracleToGarnotro.CoordinateSystem(Garnotro.Base.Drawing.Extensions.BoundingBox.GetEpsgNumber(textBoxDataCoordinateSystem.Text.Replace("epsg:", "")), "", "F4", "F3");

      dsxml.Write();

      logger.PrintFailedLayers(true);

      // Processes pending window messages so the form can repaint before the optional validity
      // check.
      System.Windows.Forms.Application.DoEvents();

      if (checkBoxCheckValidity.Checked)
        CommonHelper.CheckValidity(textBoxXmlFileName.Text, logger);

      logger.CloseLog();

      CommonHelper.ShowLogFileInListBox(listBoxLog, logger);

      CommonHelper.CopyLogFile(textBoxLogFileName.Text, logger);

      System.Windows.Forms.Cursor.Current = Cursors.Default;
    }

    private void buttonClose_Click(object sender, EventArgs e)
    {
      this.Close();
    }

    /// <summary>
    /// Checked sets the logger's level to 10, unchecked to 5. The setting applies to the shared
    /// logger used by later runs.
    /// </summary>
    private void checkBoxDetailedLog_CheckedChanged(object sender, EventArgs e)
    {
      if (checkBoxDetailedLog.Checked) this.logger.LogLevel = 10;
      else  this.logger.LogLevel = 5;
    }

    private void buttonRun_Leave(object sender, EventArgs e)
    {
      CommonHelper.ReEnable(sender, e);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.groupBoxLog = new GroupBox();
      this.listBoxLog = new ListBox();
      this.checkBoxCheckValidity = new CheckBox();
      this.buttonRun = new Button();
      this.buttonOpenFileDialogLog = new Button();
      this.groupBoxSettings = new GroupBox();
      this.textBoxDataHeightSystem = new TextBox();
      this.label5 = new Label();
      this.textBoxDataCoordinateSystem = new TextBox();
      this.label4 = new Label();
      this.textBoxDataStatus = new TextBox();
      this.label3 = new Label();
      this.textBoxDataProvider = new TextBox();
      this.label2 = new Label();
      this.textBoxDataName = new TextBox();
      this.label1 = new Label();
      this.groupBoxCheckValidity = new GroupBox();
      this.checkBoxDetailedLog = new CheckBox();
      this.textBoxLogFileName = new TextBox();
      this.buttonOpenFileDialogXml = new Button();
      this.textBoxXmlFileName = new TextBox();
      this.buttonClose = new Button();
      this.groupBoxLogFile = new GroupBox();
      this.groupBoxXmlFile = new GroupBox();
      this.groupBox1 = new GroupBox();
      this.buttonSetDefaultMappingFile = new Button();
      this.labelCustomMappingFile = new Label();
      this.buttonSetCustomMappingFile = new Button();
      this.toolTipHandler = new ToolTip(this.components);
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
      this.groupBoxLog.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      this.groupBoxLog.Controls.Add(this.listBoxLog);
      this.groupBoxLog.Location = new Point(12, 373);
      this.groupBoxLog.Name = "groupBoxLog";
      this.groupBoxLog.Size = new Size(624, 214);
      this.groupBoxLog.TabIndex = 16;
      this.groupBoxLog.TabStop = false;
      this.groupBoxLog.Text = "Loki";
      // 
      // listBoxLog
      // 
      this.listBoxLog.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      this.listBoxLog.FormattingEnabled = true;
      this.listBoxLog.HorizontalScrollbar = true;
      this.listBoxLog.Location = new Point(6, 19);
      this.listBoxLog.Name = "listBoxLog";
      this.listBoxLog.Size = new Size(612, 186);
      this.listBoxLog.TabIndex = 0;
      // 
      // checkBoxCheckValidity
      // 
      this.checkBoxCheckValidity.AutoSize = true;
      this.checkBoxCheckValidity.Checked = true;
      this.checkBoxCheckValidity.CheckState = CheckState.Checked;
      this.checkBoxCheckValidity.Location = new Point(6, 19);
      this.checkBoxCheckValidity.Name = "checkBoxCheckValidity";
      this.checkBoxCheckValidity.Size = new Size(241, 17);
      this.checkBoxCheckValidity.TabIndex = 0;
      this.checkBoxCheckValidity.Text = "Tarkista tiedoston oikeellisuus viennin jälkeen";
      this.checkBoxCheckValidity.UseVisualStyleBackColor = true;
      // 
      // buttonRun
      // 
      this.buttonRun.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      this.buttonRun.Location = new Point(474, 593);
      this.buttonRun.Name = "buttonRun";
      this.buttonRun.Size = new Size(75, 23);
      this.buttonRun.TabIndex = 0;
      this.buttonRun.Text = "Suorita";
      this.buttonRun.UseVisualStyleBackColor = true;
      this.buttonRun.Click += new System.EventHandler(this.buttonRun_Click);
      this.buttonRun.Leave += new System.EventHandler(this.buttonRun_Leave);
      // 
      // buttonOpenFileDialogLog
      // 
      this.buttonOpenFileDialogLog.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      this.buttonOpenFileDialogLog.Location = new Point(585, 16);
      this.buttonOpenFileDialogLog.Name = "buttonOpenFileDialogLog";
      this.buttonOpenFileDialogLog.Size = new Size(27, 23);
      this.buttonOpenFileDialogLog.TabIndex = 1;
      this.buttonOpenFileDialogLog.Text = "...";
      this.buttonOpenFileDialogLog.UseVisualStyleBackColor = true;
      this.buttonOpenFileDialogLog.Click += new System.EventHandler(this.buttonOpenFileDialogLog_Click);
      // 
      // groupBoxSettings
      // 
      this.groupBoxSettings.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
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
      this.groupBoxSettings.Location = new Point(12, 206);
      this.groupBoxSettings.Name = "groupBoxSettings";
      this.groupBoxSettings.Size = new Size(624, 161);
      this.groupBoxSettings.TabIndex = 15;
      this.groupBoxSettings.TabStop = false;
      this.groupBoxSettings.Text = "Perustiedot";
      // 
      // textBoxDataHeightSystem
      // 
      this.textBoxDataHeightSystem.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this.textBoxDataHeightSystem.Location = new Point(125, 123);
      this.textBoxDataHeightSystem.Name = "textBoxDataHeightSystem";
      this.textBoxDataHeightSystem.Size = new Size(487, 20);
      this.textBoxDataHeightSystem.TabIndex = 4;
      // 
      // label5
      // 
      this.label5.AutoSize = true;
      this.label5.Location = new Point(6, 126);
      this.label5.Name = "label5";
      this.label5.Size = new Size(98, 13);
      this.label5.TabIndex = 13;
      this.label5.Text = "Korkeusjärjestelmä:";
      // 
      // textBoxDataCoordinateSystem
      // 
      this.textBoxDataCoordinateSystem.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this.textBoxDataCoordinateSystem.Location = new Point(125, 97);
      this.textBoxDataCoordinateSystem.Name = "textBoxDataCoordinateSystem";
      this.textBoxDataCoordinateSystem.Size = new Size(487, 20);
      this.textBoxDataCoordinateSystem.TabIndex = 3;
      this.textBoxDataCoordinateSystem.Text = "EPSG:1";
      // 
      // label4
      // 
      this.label4.AutoSize = true;
      this.label4.Location = new Point(6, 100);
      this.label4.Name = "label4";
      this.label4.Size = new Size(115, 13);
      this.label4.TabIndex = 11;
      this.label4.Text = "Koordinaattijärjestelmä:";
      // 
      // textBoxDataStatus
      // 
      this.textBoxDataStatus.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this.textBoxDataStatus.Location = new Point(125, 71);
      this.textBoxDataStatus.Name = "textBoxDataStatus";
      this.textBoxDataStatus.Size = new Size(487, 20);
      this.textBoxDataStatus.TabIndex = 2;
      // 
      // label3
      // 
      this.label3.AutoSize = true;
      this.label3.Location = new Point(6, 74);
      this.label3.Name = "label3";
      this.label3.Size = new Size(69, 13);
      this.label3.TabIndex = 9;
      this.label3.Text = "Aineiston tila:";
      // 
      // textBoxDataProvider
      // 
      this.textBoxDataProvider.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this.textBoxDataProvider.Location = new Point(125, 45);
      this.textBoxDataProvider.Name = "textBoxDataProvider";
      this.textBoxDataProvider.Size = new Size(487, 20);
      this.textBoxDataProvider.TabIndex = 1;
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.Location = new Point(6, 48);
      this.label2.Name = "label2";
      this.label2.Size = new Size(97, 13);
      this.label2.TabIndex = 7;
      this.label2.Text = "Aineiston toimittaja:";
      // 
      // textBoxDataName
      // 
      this.textBoxDataName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this.textBoxDataName.Location = new Point(125, 19);
      this.textBoxDataName.Name = "textBoxDataName";
      this.textBoxDataName.Size = new Size(487, 20);
      this.textBoxDataName.TabIndex = 0;
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new Point(6, 22);
      this.label1.Name = "label1";
      this.label1.Size = new Size(74, 13);
      this.label1.TabIndex = 0;
      this.label1.Text = "Aineiston nimi:";
      // 
      // groupBoxCheckValidity
      // 
      this.groupBoxCheckValidity.Controls.Add(this.checkBoxDetailedLog);
      this.groupBoxCheckValidity.Controls.Add(this.checkBoxCheckValidity);
      this.groupBoxCheckValidity.Location = new Point(12, 127);
      this.groupBoxCheckValidity.Name = "groupBoxCheckValidity";
      this.groupBoxCheckValidity.Size = new Size(286, 73);
      this.groupBoxCheckValidity.TabIndex = 14;
      this.groupBoxCheckValidity.TabStop = false;
      this.groupBoxCheckValidity.Text = "Tiedoston tarkistus";
      // 
      // checkBoxDetailedLog
      // 
      this.checkBoxDetailedLog.AutoSize = true;
      this.checkBoxDetailedLog.Location = new Point(6, 42);
      this.checkBoxDetailedLog.Name = "checkBoxDetailedLog";
      this.checkBoxDetailedLog.Size = new Size(156, 17);
      this.checkBoxDetailedLog.TabIndex = 1;
      this.checkBoxDetailedLog.Text = "Näytä yksityiskohtainen loki";
      this.checkBoxDetailedLog.UseVisualStyleBackColor = true;
      this.checkBoxDetailedLog.CheckedChanged += new System.EventHandler(this.checkBoxDetailedLog_CheckedChanged);
      // 
      // textBoxLogFileName
      // 
      this.textBoxLogFileName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this.textBoxLogFileName.Location = new Point(6, 19);
      this.textBoxLogFileName.Name = "textBoxLogFileName";
      this.textBoxLogFileName.Size = new Size(573, 20);
      this.textBoxLogFileName.TabIndex = 0;
      // 
      // buttonOpenFileDialogXml
      // 
      this.buttonOpenFileDialogXml.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      this.buttonOpenFileDialogXml.Location = new Point(585, 16);
      this.buttonOpenFileDialogXml.Name = "buttonOpenFileDialogXml";
      this.buttonOpenFileDialogXml.Size = new Size(27, 23);
      this.buttonOpenFileDialogXml.TabIndex = 1;
      this.buttonOpenFileDialogXml.Text = "...";
      this.buttonOpenFileDialogXml.UseVisualStyleBackColor = true;
      this.buttonOpenFileDialogXml.Click += new System.EventHandler(this.buttonOpenFileDialogXml_Click);
      // 
      // textBoxXmlFileName
      // 
      this.textBoxXmlFileName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this.textBoxXmlFileName.Location = new Point(6, 19);
      this.textBoxXmlFileName.Name = "textBoxXmlFileName";
      this.textBoxXmlFileName.Size = new Size(573, 20);
      this.textBoxXmlFileName.TabIndex = 0;
      // 
      // buttonClose
      // 
      this.buttonClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      this.buttonClose.DialogResult = DialogResult.Cancel;
      this.buttonClose.Location = new Point(555, 593);
      this.buttonClose.Name = "buttonClose";
      this.buttonClose.Size = new Size(75, 23);
      this.buttonClose.TabIndex = 1;
      this.buttonClose.Text = "Sulje";
      this.buttonClose.UseVisualStyleBackColor = true;
      this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
      // 
      // groupBoxLogFile
      // 
      this.groupBoxLogFile.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this.groupBoxLogFile.Controls.Add(this.buttonOpenFileDialogLog);
      this.groupBoxLogFile.Controls.Add(this.textBoxLogFileName);
      this.groupBoxLogFile.Location = new Point(12, 69);
      this.groupBoxLogFile.Name = "groupBoxLogFile";
      this.groupBoxLogFile.Size = new Size(624, 51);
      this.groupBoxLogFile.TabIndex = 13;
      this.groupBoxLogFile.TabStop = false;
      this.groupBoxLogFile.Text = "Tiedonsiirron lokitiedosto";
      // 
      // groupBoxXmlFile
      // 
      this.groupBoxXmlFile.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this.groupBoxXmlFile.Controls.Add(this.buttonOpenFileDialogXml);
      this.groupBoxXmlFile.Controls.Add(this.textBoxXmlFileName);
      this.groupBoxXmlFile.Location = new Point(12, 12);
      this.groupBoxXmlFile.Name = "groupBoxXmlFile";
      this.groupBoxXmlFile.Size = new Size(624, 51);
      this.groupBoxXmlFile.TabIndex = 11;
      this.groupBoxXmlFile.TabStop = false;
      this.groupBoxXmlFile.Text = "KuntaGML XML-tiedosto";
      // 
      // groupBox1
      // 
      this.groupBox1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this.groupBox1.Controls.Add(this.buttonSetDefaultMappingFile);
      this.groupBox1.Controls.Add(this.labelCustomMappingFile);
      this.groupBox1.Controls.Add(this.buttonSetCustomMappingFile);
      this.groupBox1.Location = new Point(304, 127);
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.Size = new Size(332, 73);
      this.groupBox1.TabIndex = 15;
      this.groupBox1.TabStop = false;
      this.groupBox1.Text = "Vastaavuustiedosto";
      // 
      // buttonSetDefaultMappingFile
      // 
      this.buttonSetDefaultMappingFile.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      this.buttonSetDefaultMappingFile.Location = new Point(251, 42);
      this.buttonSetDefaultMappingFile.Name = "buttonSetDefaultMappingFile";
      this.buttonSetDefaultMappingFile.Size = new Size(75, 23);
      this.buttonSetDefaultMappingFile.TabIndex = 1;
      this.buttonSetDefaultMappingFile.Text = "Oletus";
      this.buttonSetDefaultMappingFile.UseVisualStyleBackColor = true;
      // 
      // labelCustomMappingFile
      // 
      this.labelCustomMappingFile.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this.labelCustomMappingFile.Location = new Point(6, 19);
      this.labelCustomMappingFile.Name = "labelCustomMappingFile";
      this.labelCustomMappingFile.Size = new Size(239, 48);
      this.labelCustomMappingFile.TabIndex = 1;
      // 
      // buttonSetCustomMappingFile
      // 
      this.buttonSetCustomMappingFile.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      this.buttonSetCustomMappingFile.Location = new Point(251, 13);
      this.buttonSetCustomMappingFile.Name = "buttonSetCustomMappingFile";
      this.buttonSetCustomMappingFile.Size = new Size(75, 23);
      this.buttonSetCustomMappingFile.TabIndex = 0;
      this.buttonSetCustomMappingFile.Text = "Aseta...";
      this.buttonSetCustomMappingFile.UseVisualStyleBackColor = true;
      // 
      // AreaPlanExportForm
      // 
      this.AutoScaleDimensions = new SizeF(6F, 13F);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.CancelButton = this.buttonClose;
      this.ClientSize = new Size(642, 623);
      this.Controls.Add(this.groupBox1);
      this.Controls.Add(this.buttonRun);
      this.Controls.Add(this.buttonClose);
      this.Controls.Add(this.groupBoxLog);
      this.Controls.Add(this.groupBoxSettings);
      this.Controls.Add(this.groupBoxCheckValidity);
      this.Controls.Add(this.groupBoxLogFile);
      this.Controls.Add(this.groupBoxXmlFile);
      this.MinimumSize = new Size(450, 534);
      this.Name = "AreaPlanExportForm";
      this.ShowIcon = false;
      this.Text = "KuntaGML vienti (Asemakaava)";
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
