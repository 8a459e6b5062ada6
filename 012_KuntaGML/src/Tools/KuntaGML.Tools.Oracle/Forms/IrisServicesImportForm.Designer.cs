namespace Cyvovo.Beldalio.KuntaGml
{
    partial class IrisServicesImportForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.groupBoxXmlFile = new System.Windows.Forms.GroupBox();
            this.buttonOpenFileDialogXml = new System.Windows.Forms.Button();
            this.textBoxXmlFileName = new System.Windows.Forms.TextBox();
            this.buttonClose = new System.Windows.Forms.Button();
            this.groupBoxLogFile = new System.Windows.Forms.GroupBox();
            this.buttonOpenFileDialogLog = new System.Windows.Forms.Button();
            this.textBoxLogFileName = new System.Windows.Forms.TextBox();
            this.groupBoxCheckValidity = new System.Windows.Forms.GroupBox();
            this.checkBoxCheckValidity = new System.Windows.Forms.CheckBox();
            this.groupBoxSettings = new System.Windows.Forms.GroupBox();
            this.buttonRun = new System.Windows.Forms.Button();
            this.groupBoxLog = new System.Windows.Forms.GroupBox();
            this.listBoxLog = new System.Windows.Forms.ListBox();
            this.toolTipHandler = new System.Windows.Forms.ToolTip(this.components);
            this.textBoxCoordinateSystem = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.buttonConnect = new System.Windows.Forms.Button();
            this.groupBoxDataBase = new System.Windows.Forms.GroupBox();
            this.labelDataBaseName = new System.Windows.Forms.Label();
            this.textBoxDataBaseName = new System.Windows.Forms.TextBox();
            this.progressBarOracle = new System.Windows.Forms.ProgressBar();
            this.groupBoxXmlFile.SuspendLayout();
            this.groupBoxLogFile.SuspendLayout();
            this.groupBoxCheckValidity.SuspendLayout();
            this.groupBoxLog.SuspendLayout();
            this.groupBoxDataBase.SuspendLayout();
            this.SuspendLayout();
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
            this.groupBoxXmlFile.TabIndex = 1;
            this.groupBoxXmlFile.TabStop = false;
            this.groupBoxXmlFile.Text = "KRYSP XML-tiedosto";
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
            this.groupBoxLogFile.TabIndex = 6;
            this.groupBoxLogFile.TabStop = false;
            this.groupBoxLogFile.Text = "Tiedonsiirron lokitiedosto";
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
            // textBoxLogFileName
            // 
            this.textBoxLogFileName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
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
            this.groupBoxCheckValidity.Size = new System.Drawing.Size(286, 99);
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
            this.groupBoxSettings.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxSettings.Location = new System.Drawing.Point(12, 231);
            this.groupBoxSettings.Name = "groupBoxSettings";
            this.groupBoxSettings.Size = new System.Drawing.Size(624, 109);
            this.groupBoxSettings.TabIndex = 8;
            this.groupBoxSettings.TabStop = false;
            this.groupBoxSettings.Text = "Asetukset";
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
            // groupBoxLog
            // 
            this.groupBoxLog.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxLog.Controls.Add(this.listBoxLog);
            this.groupBoxLog.Location = new System.Drawing.Point(12, 346);
            this.groupBoxLog.Name = "groupBoxLog";
            this.groupBoxLog.Size = new System.Drawing.Size(624, 213);
            this.groupBoxLog.TabIndex = 9;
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
            // textBoxCoordinateSystem
            // 
            this.textBoxCoordinateSystem.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxCoordinateSystem.Enabled = false;
            this.textBoxCoordinateSystem.Location = new System.Drawing.Point(98, 42);
            this.textBoxCoordinateSystem.Name = "textBoxCoordinateSystem";
            this.textBoxCoordinateSystem.Size = new System.Drawing.Size(228, 20);
            this.textBoxCoordinateSystem.TabIndex = 8;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(7, 45);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(74, 13);
            this.label1.TabIndex = 7;
            this.label1.Text = "Koordinaatisto";
            // 
            // buttonConnect
            // 
            this.buttonConnect.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.buttonConnect.Location = new System.Drawing.Point(251, 68);
            this.buttonConnect.Name = "buttonConnect";
            this.buttonConnect.Size = new System.Drawing.Size(75, 23);
            this.buttonConnect.TabIndex = 6;
            this.buttonConnect.Text = "Testaa";
            this.buttonConnect.UseVisualStyleBackColor = true;
            this.buttonConnect.Click += new System.EventHandler(this.buttonConnect_Click);
            // 
            // groupBoxDataBase
            // 
            this.groupBoxDataBase.Controls.Add(this.textBoxCoordinateSystem);
            this.groupBoxDataBase.Controls.Add(this.label1);
            this.groupBoxDataBase.Controls.Add(this.buttonConnect);
            this.groupBoxDataBase.Controls.Add(this.labelDataBaseName);
            this.groupBoxDataBase.Controls.Add(this.textBoxDataBaseName);
            this.groupBoxDataBase.Location = new System.Drawing.Point(304, 126);
            this.groupBoxDataBase.Name = "groupBoxDataBase";
            this.groupBoxDataBase.Size = new System.Drawing.Size(332, 99);
            this.groupBoxDataBase.TabIndex = 10;
            this.groupBoxDataBase.TabStop = false;
            this.groupBoxDataBase.Text = "Ohjelman käyttämä tietokanta";
            // 
            // labelDataBaseName
            // 
            this.labelDataBaseName.AutoSize = true;
            this.labelDataBaseName.Location = new System.Drawing.Point(7, 20);
            this.labelDataBaseName.Name = "labelDataBaseName";
            this.labelDataBaseName.Size = new System.Drawing.Size(27, 13);
            this.labelDataBaseName.TabIndex = 4;
            this.labelDataBaseName.Text = "Nimi";
            // 
            // textBoxDataBaseName
            // 
            this.textBoxDataBaseName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxDataBaseName.Location = new System.Drawing.Point(40, 16);
            this.textBoxDataBaseName.Name = "textBoxDataBaseName";
            this.textBoxDataBaseName.Size = new System.Drawing.Size(286, 20);
            this.textBoxDataBaseName.TabIndex = 3;
            // 
            // progressBarOracle
            // 
            this.progressBarOracle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBarOracle.Location = new System.Drawing.Point(12, 564);
            this.progressBarOracle.Name = "progressBarOracle";
            this.progressBarOracle.Size = new System.Drawing.Size(624, 23);
            this.progressBarOracle.TabIndex = 9;
            // 
            // IrisServicesImportForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonClose;
            this.ClientSize = new System.Drawing.Size(642, 623);
            this.Controls.Add(this.progressBarOracle);
            this.Controls.Add(this.groupBoxDataBase);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.buttonRun);
            this.Controls.Add(this.groupBoxLog);
            this.Controls.Add(this.groupBoxSettings);
            this.Controls.Add(this.groupBoxCheckValidity);
            this.Controls.Add(this.groupBoxLogFile);
            this.Controls.Add(this.groupBoxXmlFile);
            this.MinimumSize = new System.Drawing.Size(450, 534);
            this.Name = "IrisServicesImportForm";
            this.ShowIcon = false;
            this.Text = "Krysp tuonti (Verkkotopologia)";
            this.Load += new System.EventHandler(this.IrisServicesImportForm_Load);
            this.groupBoxXmlFile.ResumeLayout(false);
            this.groupBoxXmlFile.PerformLayout();
            this.groupBoxLogFile.ResumeLayout(false);
            this.groupBoxLogFile.PerformLayout();
            this.groupBoxCheckValidity.ResumeLayout(false);
            this.groupBoxCheckValidity.PerformLayout();
            this.groupBoxLog.ResumeLayout(false);
            this.groupBoxDataBase.ResumeLayout(false);
            this.groupBoxDataBase.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBoxXmlFile;
        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.Button buttonOpenFileDialogXml;
        private System.Windows.Forms.GroupBox groupBoxLogFile;
        private System.Windows.Forms.Button buttonOpenFileDialogLog;
        private System.Windows.Forms.TextBox textBoxLogFileName;
        private System.Windows.Forms.GroupBox groupBoxCheckValidity;
        private System.Windows.Forms.CheckBox checkBoxCheckValidity;
        private System.Windows.Forms.GroupBox groupBoxSettings;
        private System.Windows.Forms.Button buttonRun;
        private System.Windows.Forms.GroupBox groupBoxLog;
        private System.Windows.Forms.ListBox listBoxLog;
        public System.Windows.Forms.TextBox textBoxXmlFileName;
        private System.Windows.Forms.ToolTip toolTipHandler;
        private System.Windows.Forms.TextBox textBoxCoordinateSystem;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button buttonConnect;
        private System.Windows.Forms.GroupBox groupBoxDataBase;
        private System.Windows.Forms.Label labelDataBaseName;
        private System.Windows.Forms.TextBox textBoxDataBaseName;
        private System.Windows.Forms.ProgressBar progressBarOracle;
    }
}
