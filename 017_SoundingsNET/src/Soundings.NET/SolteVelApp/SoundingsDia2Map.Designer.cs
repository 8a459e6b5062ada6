namespace Cyvovo.Beldalio.SolteVel
{
    partial class SoundingsDia2Map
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

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SoundingsDia2Map));
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.comboBoxProjects = new System.Windows.Forms.ComboBox();
            this.labelDia2MapProject = new System.Windows.Forms.Label();
            this.buttonSettings = new System.Windows.Forms.Button();
            this.groupBoxScales = new System.Windows.Forms.GroupBox();
            this.labelM1 = new System.Windows.Forms.Label();
            this.textBoxMarkingScale = new System.Windows.Forms.TextBox();
            this.labelMarkingScale = new System.Windows.Forms.Label();
            this.labelV1 = new System.Windows.Forms.Label();
            this.labelH1 = new System.Windows.Forms.Label();
            this.textBoxVerticalScale = new System.Windows.Forms.TextBox();
            this.textBoxHorizontalScale = new System.Windows.Forms.TextBox();
            this.labelVertical = new System.Windows.Forms.Label();
            this.labelHorizontal = new System.Windows.Forms.Label();
            this.buttonSelectSoundings = new System.Windows.Forms.Button();
            this.groupBoxScales.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(218, 160);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 4;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(132, 160);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 3;
            this.buttonOK.Text = "Ok";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // comboBoxProjects
            // 
            this.comboBoxProjects.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.comboBoxProjects.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.comboBoxProjects.FormattingEnabled = true;
            this.comboBoxProjects.Location = new System.Drawing.Point(88, 11);
            this.comboBoxProjects.Name = "comboBoxProjects";
            this.comboBoxProjects.Size = new System.Drawing.Size(86, 21);
            this.comboBoxProjects.TabIndex = 0;
            this.comboBoxProjects.SelectedIndexChanged += new System.EventHandler(this.comboBoxProjects_SelectedIndexChanged);
            this.comboBoxProjects.Validated += new System.EventHandler(this.comboBoxProjects_Validated);
            this.comboBoxProjects.TextChanged += new System.EventHandler(this.comboBoxProjects_TextChanged);
            // 
            // labelDia2MapProject
            // 
            this.labelDia2MapProject.AutoSize = true;
            this.labelDia2MapProject.Location = new System.Drawing.Point(9, 14);
            this.labelDia2MapProject.Name = "labelDia2MapProject";
            this.labelDia2MapProject.Size = new System.Drawing.Size(45, 13);
            this.labelDia2MapProject.TabIndex = 34;
            this.labelDia2MapProject.Text = "Projekti:";
            this.labelDia2MapProject.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // buttonSettings
            // 
            this.buttonSettings.Location = new System.Drawing.Point(217, 9);
            this.buttonSettings.Name = "buttonSettings";
            this.buttonSettings.Size = new System.Drawing.Size(76, 23);
            this.buttonSettings.TabIndex = 5;
            this.buttonSettings.Text = "Asetukset..";
            this.buttonSettings.UseVisualStyleBackColor = true;
            this.buttonSettings.Click += new System.EventHandler(this.buttonSettings_Click);
            // 
            // groupBoxScales
            // 
            this.groupBoxScales.Controls.Add(this.labelM1);
            this.groupBoxScales.Controls.Add(this.textBoxMarkingScale);
            this.groupBoxScales.Controls.Add(this.labelMarkingScale);
            this.groupBoxScales.Controls.Add(this.labelV1);
            this.groupBoxScales.Controls.Add(this.labelH1);
            this.groupBoxScales.Controls.Add(this.textBoxVerticalScale);
            this.groupBoxScales.Controls.Add(this.textBoxHorizontalScale);
            this.groupBoxScales.Controls.Add(this.labelVertical);
            this.groupBoxScales.Controls.Add(this.labelHorizontal);
            this.groupBoxScales.Location = new System.Drawing.Point(12, 38);
            this.groupBoxScales.Name = "groupBoxScales";
            this.groupBoxScales.Size = new System.Drawing.Size(162, 104);
            this.groupBoxScales.TabIndex = 1;
            this.groupBoxScales.TabStop = false;
            this.groupBoxScales.Text = "Mittakaavat";
            // 
            // labelM1
            // 
            this.labelM1.AutoSize = true;
            this.labelM1.Location = new System.Drawing.Point(64, 75);
            this.labelM1.Name = "labelM1";
            this.labelM1.Size = new System.Drawing.Size(16, 13);
            this.labelM1.TabIndex = 35;
            this.labelM1.Text = "1:";
            this.labelM1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // textBoxMarkingScale
            // 
            this.textBoxMarkingScale.Location = new System.Drawing.Point(86, 72);
            this.textBoxMarkingScale.Name = "textBoxMarkingScale";
            this.textBoxMarkingScale.Size = new System.Drawing.Size(59, 20);
            this.textBoxMarkingScale.TabIndex = 2;
            // 
            // labelMarkingScale
            // 
            this.labelMarkingScale.AutoSize = true;
            this.labelMarkingScale.Location = new System.Drawing.Point(16, 75);
            this.labelMarkingScale.Name = "labelMarkingScale";
            this.labelMarkingScale.Size = new System.Drawing.Size(48, 13);
            this.labelMarkingScale.TabIndex = 33;
            this.labelMarkingScale.Text = "Merkintä";
            this.labelMarkingScale.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelV1
            // 
            this.labelV1.AutoSize = true;
            this.labelV1.Location = new System.Drawing.Point(64, 49);
            this.labelV1.Name = "labelV1";
            this.labelV1.Size = new System.Drawing.Size(16, 13);
            this.labelV1.TabIndex = 32;
            this.labelV1.Text = "1:";
            this.labelV1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelH1
            // 
            this.labelH1.AutoSize = true;
            this.labelH1.Location = new System.Drawing.Point(64, 24);
            this.labelH1.Name = "labelH1";
            this.labelH1.Size = new System.Drawing.Size(16, 13);
            this.labelH1.TabIndex = 29;
            this.labelH1.Text = "1:";
            this.labelH1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // textBoxVerticalScale
            // 
            this.textBoxVerticalScale.Location = new System.Drawing.Point(86, 46);
            this.textBoxVerticalScale.Name = "textBoxVerticalScale";
            this.textBoxVerticalScale.Size = new System.Drawing.Size(59, 20);
            this.textBoxVerticalScale.TabIndex = 1;
            // 
            // textBoxHorizontalScale
            // 
            this.textBoxHorizontalScale.Location = new System.Drawing.Point(86, 21);
            this.textBoxHorizontalScale.Name = "textBoxHorizontalScale";
            this.textBoxHorizontalScale.Size = new System.Drawing.Size(59, 20);
            this.textBoxHorizontalScale.TabIndex = 0;
            // 
            // labelVertical
            // 
            this.labelVertical.AutoSize = true;
            this.labelVertical.Location = new System.Drawing.Point(16, 49);
            this.labelVertical.Name = "labelVertical";
            this.labelVertical.Size = new System.Drawing.Size(32, 13);
            this.labelVertical.TabIndex = 30;
            this.labelVertical.Text = "Pysty";
            this.labelVertical.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelHorizontal
            // 
            this.labelHorizontal.AutoSize = true;
            this.labelHorizontal.Location = new System.Drawing.Point(16, 24);
            this.labelHorizontal.Name = "labelHorizontal";
            this.labelHorizontal.Size = new System.Drawing.Size(38, 13);
            this.labelHorizontal.TabIndex = 29;
            this.labelHorizontal.Text = "Vaaka";
            this.labelHorizontal.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // buttonSelectSoundings
            // 
            this.buttonSelectSoundings.Location = new System.Drawing.Point(187, 108);
            this.buttonSelectSoundings.Name = "buttonSelectSoundings";
            this.buttonSelectSoundings.Size = new System.Drawing.Size(106, 23);
            this.buttonSelectSoundings.TabIndex = 2;
            this.buttonSelectSoundings.Text = "Tutkimuspisteet <";
            this.buttonSelectSoundings.UseVisualStyleBackColor = true;
            this.buttonSelectSoundings.Click += new System.EventHandler(this.buttonSelectSoundings_Click);
            // 
            // SoundingsDia2Map
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(308, 195);
            this.Controls.Add(this.buttonSelectSoundings);
            this.Controls.Add(this.buttonSettings);
            this.Controls.Add(this.groupBoxScales);
            this.Controls.Add(this.comboBoxProjects);
            this.Controls.Add(this.labelDia2MapProject);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(316, 229);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(316, 229);
            this.Name = "SoundingsDia2Map";
            this.Text = "Karttadiagrammit";
            this.groupBoxScales.ResumeLayout(false);
            this.groupBoxScales.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.ComboBox comboBoxProjects;
        private System.Windows.Forms.Label labelDia2MapProject;
        private System.Windows.Forms.Button buttonSettings;
        private System.Windows.Forms.GroupBox groupBoxScales;
        private System.Windows.Forms.Label labelM1;
        private System.Windows.Forms.TextBox textBoxMarkingScale;
        private System.Windows.Forms.Label labelMarkingScale;
        private System.Windows.Forms.Label labelV1;
        private System.Windows.Forms.Label labelH1;
        private System.Windows.Forms.TextBox textBoxVerticalScale;
        private System.Windows.Forms.TextBox textBoxHorizontalScale;
        private System.Windows.Forms.Label labelVertical;
        private System.Windows.Forms.Label labelHorizontal;
        private System.Windows.Forms.Button buttonSelectSoundings;
    }
}
