namespace Cyvovo.Beldalio.KuntaGml
{
    partial class DataBaseTransferForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.RadioButton radioButtonTypeAreaPlan;
        private System.Windows.Forms.RadioButton radioButtonTypeMap;
        private System.Windows.Forms.GroupBox groupBoxType;
        private System.Windows.Forms.TextBox textBoxDataBaseName;
        private System.Windows.Forms.GroupBox groupBoxDataBase;
        private System.Windows.Forms.Label labelDataBaseName;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label labelBatchName;
        
        private System.Windows.Forms.Button buttonExport;
        private System.Windows.Forms.Button buttonImport;
        private System.Windows.Forms.ComboBox comboBoxBatchName;

        private System.Windows.Forms.Button buttonDelete;

        private System.Windows.Forms.Button buttonConnect;
        private System.Windows.Forms.TextBox textBoxCoordinateSystem;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ProgressBar progressBarOracle;
        private System.Windows.Forms.Label labelHelp;
       
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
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
            this.radioButtonTypeAreaPlan = new System.Windows.Forms.RadioButton();
            this.radioButtonTypeMap = new System.Windows.Forms.RadioButton();
            this.groupBoxType = new System.Windows.Forms.GroupBox();
            this.textBoxDataBaseName = new System.Windows.Forms.TextBox();
            this.groupBoxDataBase = new System.Windows.Forms.GroupBox();
            this.textBoxCoordinateSystem = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.buttonConnect = new System.Windows.Forms.Button();
            this.labelDataBaseName = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.labelHelp = new System.Windows.Forms.Label();
            this.progressBarOracle = new System.Windows.Forms.ProgressBar();
            this.buttonDelete = new System.Windows.Forms.Button();
            this.buttonExport = new System.Windows.Forms.Button();
            this.buttonImport = new System.Windows.Forms.Button();
            this.comboBoxBatchName = new System.Windows.Forms.ComboBox();
            this.labelBatchName = new System.Windows.Forms.Label();
            this.groupBoxType.SuspendLayout();
            this.groupBoxDataBase.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // radioButtonTypeAreaPlan
            // 
            this.radioButtonTypeAreaPlan.AutoSize = true;
            this.radioButtonTypeAreaPlan.Location = new System.Drawing.Point(6, 19);
            this.radioButtonTypeAreaPlan.Name = "radioButtonTypeAreaPlan";
            this.radioButtonTypeAreaPlan.Size = new System.Drawing.Size(87, 17);
            this.radioButtonTypeAreaPlan.TabIndex = 0;
            this.radioButtonTypeAreaPlan.Text = "Asemakaava";
            this.radioButtonTypeAreaPlan.UseVisualStyleBackColor = true;
            this.radioButtonTypeAreaPlan.CheckedChanged += new System.EventHandler(this.radioButtonTypeAreaPlan_CheckedChanged);
            // 
            // radioButtonTypeMap
            // 
            this.radioButtonTypeMap.AutoSize = true;
            this.radioButtonTypeMap.Checked = true;
            this.radioButtonTypeMap.Location = new System.Drawing.Point(6, 42);
            this.radioButtonTypeMap.Name = "radioButtonTypeMap";
            this.radioButtonTypeMap.Size = new System.Drawing.Size(80, 17);
            this.radioButtonTypeMap.TabIndex = 1;
            this.radioButtonTypeMap.TabStop = true;
            this.radioButtonTypeMap.Text = "Kantakartta";
            this.radioButtonTypeMap.UseVisualStyleBackColor = true;
            this.radioButtonTypeMap.CheckedChanged += new System.EventHandler(this.radioButtonTypeMap_CheckedChanged);
            // 
            // groupBoxType
            // 
            this.groupBoxType.Controls.Add(this.radioButtonTypeAreaPlan);
            this.groupBoxType.Controls.Add(this.radioButtonTypeMap);
            this.groupBoxType.Location = new System.Drawing.Point(10, 43);
            this.groupBoxType.Name = "groupBoxType";
            this.groupBoxType.Size = new System.Drawing.Size(103, 72);
            this.groupBoxType.TabIndex = 2;
            this.groupBoxType.TabStop = false;
            this.groupBoxType.Text = "Kuvan tyyppi";
            // 
            // textBoxDataBaseName
            // 
            this.textBoxDataBaseName.Location = new System.Drawing.Point(40, 16);
            this.textBoxDataBaseName.Name = "textBoxDataBaseName";
            this.textBoxDataBaseName.Size = new System.Drawing.Size(220, 20);
            this.textBoxDataBaseName.TabIndex = 3;
            // 
            // groupBoxDataBase
            // 
            this.groupBoxDataBase.Controls.Add(this.textBoxCoordinateSystem);
            this.groupBoxDataBase.Controls.Add(this.label1);
            this.groupBoxDataBase.Controls.Add(this.buttonConnect);
            this.groupBoxDataBase.Controls.Add(this.labelDataBaseName);
            this.groupBoxDataBase.Controls.Add(this.textBoxDataBaseName);
            this.groupBoxDataBase.Location = new System.Drawing.Point(12, 12);
            this.groupBoxDataBase.Name = "groupBoxDataBase";
            this.groupBoxDataBase.Size = new System.Drawing.Size(266, 99);
            this.groupBoxDataBase.TabIndex = 3;
            this.groupBoxDataBase.TabStop = false;
            this.groupBoxDataBase.Text = "Ohjelman käyttämä tietokanta";
            // 
            // textBoxCoordinateSystem
            // 
            this.textBoxCoordinateSystem.Enabled = false;
            this.textBoxCoordinateSystem.Location = new System.Drawing.Point(98, 42);
            this.textBoxCoordinateSystem.Name = "textBoxCoordinateSystem";
            this.textBoxCoordinateSystem.Size = new System.Drawing.Size(162, 20);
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
            this.buttonConnect.Location = new System.Drawing.Point(185, 68);
            this.buttonConnect.Name = "buttonConnect";
            this.buttonConnect.Size = new System.Drawing.Size(75, 23);
            this.buttonConnect.TabIndex = 6;
            this.buttonConnect.Text = "Yhdistä";
            this.buttonConnect.UseVisualStyleBackColor = true;
            this.buttonConnect.Click += new System.EventHandler(this.buttonConnect_Click);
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
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.labelHelp);
            this.groupBox1.Controls.Add(this.progressBarOracle);
            this.groupBox1.Controls.Add(this.buttonDelete);
            this.groupBox1.Controls.Add(this.buttonExport);
            this.groupBox1.Controls.Add(this.buttonImport);
            this.groupBox1.Controls.Add(this.comboBoxBatchName);
            this.groupBox1.Controls.Add(this.labelBatchName);
            this.groupBox1.Controls.Add(this.groupBoxType);
            this.groupBox1.Location = new System.Drawing.Point(12, 117);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(266, 181);
            this.groupBox1.TabIndex = 4;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Kuva";
            // 
            // labelHelp
            // 
            this.labelHelp.Location = new System.Drawing.Point(119, 43);
            this.labelHelp.Name = "labelHelp";
            this.labelHelp.Size = new System.Drawing.Size(132, 72);
            this.labelHelp.TabIndex = 9;
            this.labelHelp.Text = "Ohje: syöttämällä nimeksi tai nimen osaksi % voit tuoda tai poistaa tietoja useamm" +
                "asta erästä kerralla";
            // 
            // progressBarOracle
            // 
            this.progressBarOracle.Location = new System.Drawing.Point(6, 123);
            this.progressBarOracle.Name = "progressBarOracle";
            this.progressBarOracle.Size = new System.Drawing.Size(254, 23);
            this.progressBarOracle.TabIndex = 8;
            // 
            // buttonDelete
            // 
            this.buttonDelete.Location = new System.Drawing.Point(23, 152);
            this.buttonDelete.Name = "buttonDelete";
            this.buttonDelete.Size = new System.Drawing.Size(75, 23);
            this.buttonDelete.TabIndex = 7;
            this.buttonDelete.Text = "Poista";
            this.buttonDelete.UseVisualStyleBackColor = true;
            this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
            // 
            // buttonExport
            // 
            this.buttonExport.Location = new System.Drawing.Point(185, 152);
            this.buttonExport.Name = "buttonExport";
            this.buttonExport.Size = new System.Drawing.Size(75, 23);
            this.buttonExport.TabIndex = 6;
            this.buttonExport.Text = "Vie";
            this.buttonExport.UseVisualStyleBackColor = true;
            this.buttonExport.Click += new System.EventHandler(this.buttonExport_Click);
            // 
            // buttonImport
            // 
            this.buttonImport.Location = new System.Drawing.Point(104, 152);
            this.buttonImport.Name = "buttonImport";
            this.buttonImport.Size = new System.Drawing.Size(75, 23);
            this.buttonImport.TabIndex = 5;
            this.buttonImport.Text = "Tuo";
            this.buttonImport.UseVisualStyleBackColor = true;
            this.buttonImport.Click += new System.EventHandler(this.buttonImport_Click);
            // 
            // comboBoxBatchName
            // 
            this.comboBoxBatchName.FormattingEnabled = true;
            this.comboBoxBatchName.Location = new System.Drawing.Point(98, 16);
            this.comboBoxBatchName.Name = "comboBoxBatchName";
            this.comboBoxBatchName.Size = new System.Drawing.Size(153, 21);
            this.comboBoxBatchName.TabIndex = 4;
            // 
            // labelBatchName
            // 
            this.labelBatchName.AutoSize = true;
            this.labelBatchName.Location = new System.Drawing.Point(7, 19);
            this.labelBatchName.Name = "labelBatchName";
            this.labelBatchName.Size = new System.Drawing.Size(85, 13);
            this.labelBatchName.TabIndex = 3;
            this.labelBatchName.Text = "Kuvan/erän nimi";
            // 
            // DataBaseTransferForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(291, 310);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupBoxDataBase);
            this.MinimumSize = new System.Drawing.Size(307, 346);
            this.Name = "DataBaseTransferForm";
            this.ShowIcon = false;
            this.Text = "Tietokantatiedonsiirto";
            this.Load += new System.EventHandler(this.DataBaseTransferForm_Load);
            this.groupBoxType.ResumeLayout(false);
            this.groupBoxType.PerformLayout();
            this.groupBoxDataBase.ResumeLayout(false);
            this.groupBoxDataBase.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
