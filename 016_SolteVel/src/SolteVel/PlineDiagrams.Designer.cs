namespace Cyvovo.Beldalio.SolteVel
{
    partial class PlineDiagrams
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PlineDiagrams));
            this.comboBoxProjects = new System.Windows.Forms.ComboBox();
            this.labelPlineDiagramsProject = new System.Windows.Forms.Label();
            this.buttonSettings = new System.Windows.Forms.Button();
            this.groupPlineArea = new System.Windows.Forms.GroupBox();
            this.textBoxPlineId = new System.Windows.Forms.TextBox();
            this.labelPlineId = new System.Windows.Forms.Label();
            this.buttonPlineDraw = new System.Windows.Forms.Button();
            this.buttonPlineSelection = new System.Windows.Forms.Button();
            this.buttonPlineDiagramsLeft = new System.Windows.Forms.Button();
            this.textBoxPlineDiagramsRight = new System.Windows.Forms.TextBox();
            this.labelRightSide = new System.Windows.Forms.Label();
            this.labelLeftSide = new System.Windows.Forms.Label();
            this.labelSideDistances = new System.Windows.Forms.Label();
            this.textBoxPlineDiagramsLeft = new System.Windows.Forms.TextBox();
            this.groupBoxScalePlaceElevations = new System.Windows.Forms.GroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this.textBoxUpperElevation = new System.Windows.Forms.TextBox();
            this.labelUpperElevation = new System.Windows.Forms.Label();
            this.labelLowerElevation = new System.Windows.Forms.Label();
            this.textBoxLowerElevation = new System.Windows.Forms.TextBox();
            this.checkBoxDefaultElevations = new System.Windows.Forms.CheckBox();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.groupBoxScales = new System.Windows.Forms.GroupBox();
            this.labelM1 = new System.Windows.Forms.Label();
            this.textBoxMapScale = new System.Windows.Forms.TextBox();
            this.labelMapScale = new System.Windows.Forms.Label();
            this.labelV1 = new System.Windows.Forms.Label();
            this.labelH1 = new System.Windows.Forms.Label();
            this.textBoxVerticalScale = new System.Windows.Forms.TextBox();
            this.textBoxHorizontalScale = new System.Windows.Forms.TextBox();
            this.labelVertical = new System.Windows.Forms.Label();
            this.labelHorizontal = new System.Windows.Forms.Label();
            this.checkBoxTerrainModelInterpolation = new System.Windows.Forms.CheckBox();
            this.groupPlineArea.SuspendLayout();
            this.groupBoxScalePlaceElevations.SuspendLayout();
            this.groupBoxScales.SuspendLayout();
            this.SuspendLayout();
            // 
            // comboBoxProjects
            // 
            this.comboBoxProjects.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.comboBoxProjects.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.comboBoxProjects.FormattingEnabled = true;
            this.comboBoxProjects.Location = new System.Drawing.Point(104, 14);
            this.comboBoxProjects.Name = "comboBoxProjects";
            this.comboBoxProjects.Size = new System.Drawing.Size(86, 21);
            this.comboBoxProjects.TabIndex = 0;
            this.comboBoxProjects.SelectedIndexChanged += new System.EventHandler(this.comboBoxProjects_SelectedIndexChanged);
            this.comboBoxProjects.Validated += new System.EventHandler(this.comboBoxProjects_Validated);
            this.comboBoxProjects.TextChanged += new System.EventHandler(this.comboBoxProjects_TextChanged);
            // 
            // labelPlineDiagramsProject
            // 
            this.labelPlineDiagramsProject.AutoSize = true;
            this.labelPlineDiagramsProject.Location = new System.Drawing.Point(19, 17);
            this.labelPlineDiagramsProject.Name = "labelPlineDiagramsProject";
            this.labelPlineDiagramsProject.Size = new System.Drawing.Size(45, 13);
            this.labelPlineDiagramsProject.TabIndex = 15;
            this.labelPlineDiagramsProject.Text = "Projekti:";
            this.labelPlineDiagramsProject.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // buttonSettings
            // 
            this.buttonSettings.Location = new System.Drawing.Point(321, 12);
            this.buttonSettings.Name = "buttonSettings";
            this.buttonSettings.Size = new System.Drawing.Size(76, 23);
            this.buttonSettings.TabIndex = 7;
            this.buttonSettings.Text = "Asetukset..";
            this.buttonSettings.UseVisualStyleBackColor = true;
            this.buttonSettings.Click += new System.EventHandler(this.buttonSettings_Click);
            // 
            // groupPlineArea
            // 
            this.groupPlineArea.Controls.Add(this.textBoxPlineId);
            this.groupPlineArea.Controls.Add(this.labelPlineId);
            this.groupPlineArea.Controls.Add(this.buttonPlineDraw);
            this.groupPlineArea.Controls.Add(this.buttonPlineSelection);
            this.groupPlineArea.Controls.Add(this.buttonPlineDiagramsLeft);
            this.groupPlineArea.Controls.Add(this.textBoxPlineDiagramsRight);
            this.groupPlineArea.Controls.Add(this.labelRightSide);
            this.groupPlineArea.Controls.Add(this.labelLeftSide);
            this.groupPlineArea.Controls.Add(this.labelSideDistances);
            this.groupPlineArea.Controls.Add(this.textBoxPlineDiagramsLeft);
            this.groupPlineArea.Location = new System.Drawing.Point(212, 43);
            this.groupPlineArea.Name = "groupPlineArea";
            this.groupPlineArea.Size = new System.Drawing.Size(187, 161);
            this.groupPlineArea.TabIndex = 3;
            this.groupPlineArea.TabStop = false;
            this.groupPlineArea.Text = "Hakuehdot";
            // 
            // textBoxPlineId
            // 
            this.textBoxPlineId.Location = new System.Drawing.Point(109, 13);
            this.textBoxPlineId.Name = "textBoxPlineId";
            this.textBoxPlineId.Size = new System.Drawing.Size(66, 20);
            this.textBoxPlineId.TabIndex = 0;
            // 
            // labelPlineId
            // 
            this.labelPlineId.AutoSize = true;
            this.labelPlineId.Location = new System.Drawing.Point(10, 16);
            this.labelPlineId.Name = "labelPlineId";
            this.labelPlineId.Size = new System.Drawing.Size(85, 13);
            this.labelPlineId.TabIndex = 32;
            this.labelPlineId.Text = "Leikkaustunnus:";
            // 
            // buttonPlineDraw
            // 
            this.buttonPlineDraw.Location = new System.Drawing.Point(109, 43);
            this.buttonPlineDraw.Name = "buttonPlineDraw";
            this.buttonPlineDraw.Size = new System.Drawing.Size(66, 23);
            this.buttonPlineDraw.TabIndex = 2;
            this.buttonPlineDraw.Text = "Piirrä<";
            this.buttonPlineDraw.UseVisualStyleBackColor = true;
            this.buttonPlineDraw.Click += new System.EventHandler(this.buttonPlineDraw_Click);
            // 
            // buttonPlineSelection
            // 
            this.buttonPlineSelection.Location = new System.Drawing.Point(11, 43);
            this.buttonPlineSelection.Name = "buttonPlineSelection";
            this.buttonPlineSelection.Size = new System.Drawing.Size(66, 23);
            this.buttonPlineSelection.TabIndex = 1;
            this.buttonPlineSelection.Text = "Valitse <";
            this.buttonPlineSelection.UseVisualStyleBackColor = true;
            this.buttonPlineSelection.Click += new System.EventHandler(this.buttonPlineSelection_Click);
            // 
            // buttonPlineDiagramsLeft
            // 
            this.buttonPlineDiagramsLeft.Location = new System.Drawing.Point(108, 80);
            this.buttonPlineDiagramsLeft.Name = "buttonPlineDiagramsLeft";
            this.buttonPlineDiagramsLeft.Size = new System.Drawing.Size(66, 23);
            this.buttonPlineDiagramsLeft.TabIndex = 3;
            this.buttonPlineDiagramsLeft.Text = "Osoita <";
            this.buttonPlineDiagramsLeft.UseVisualStyleBackColor = true;
            this.buttonPlineDiagramsLeft.Click += new System.EventHandler(this.buttonPlineDiagramsLeft_Click);
            // 
            // textBoxPlineDiagramsRight
            // 
            this.textBoxPlineDiagramsRight.Location = new System.Drawing.Point(109, 134);
            this.textBoxPlineDiagramsRight.Name = "textBoxPlineDiagramsRight";
            this.textBoxPlineDiagramsRight.Size = new System.Drawing.Size(66, 20);
            this.textBoxPlineDiagramsRight.TabIndex = 5;
            // 
            // labelRightSide
            // 
            this.labelRightSide.AutoSize = true;
            this.labelRightSide.Location = new System.Drawing.Point(22, 137);
            this.labelRightSide.Name = "labelRightSide";
            this.labelRightSide.Size = new System.Drawing.Size(55, 13);
            this.labelRightSide.TabIndex = 26;
            this.labelRightSide.Text = "Oikea [m]:";
            this.labelRightSide.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelLeftSide
            // 
            this.labelLeftSide.AutoSize = true;
            this.labelLeftSide.Location = new System.Drawing.Point(20, 112);
            this.labelLeftSide.Name = "labelLeftSide";
            this.labelLeftSide.Size = new System.Drawing.Size(57, 13);
            this.labelLeftSide.TabIndex = 25;
            this.labelLeftSide.Text = "Vasen [m]:";
            this.labelLeftSide.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelSideDistances
            // 
            this.labelSideDistances.AutoSize = true;
            this.labelSideDistances.Location = new System.Drawing.Point(10, 85);
            this.labelSideDistances.Name = "labelSideDistances";
            this.labelSideDistances.Size = new System.Drawing.Size(75, 13);
            this.labelSideDistances.TabIndex = 25;
            this.labelSideDistances.Text = "Sivuetäisyydet";
            // 
            // textBoxPlineDiagramsLeft
            // 
            this.textBoxPlineDiagramsLeft.Location = new System.Drawing.Point(109, 109);
            this.textBoxPlineDiagramsLeft.Name = "textBoxPlineDiagramsLeft";
            this.textBoxPlineDiagramsLeft.Size = new System.Drawing.Size(66, 20);
            this.textBoxPlineDiagramsLeft.TabIndex = 4;
            // 
            // groupBoxScalePlaceElevations
            // 
            this.groupBoxScalePlaceElevations.Controls.Add(this.label2);
            this.groupBoxScalePlaceElevations.Controls.Add(this.textBoxUpperElevation);
            this.groupBoxScalePlaceElevations.Controls.Add(this.labelUpperElevation);
            this.groupBoxScalePlaceElevations.Controls.Add(this.labelLowerElevation);
            this.groupBoxScalePlaceElevations.Controls.Add(this.textBoxLowerElevation);
            this.groupBoxScalePlaceElevations.Controls.Add(this.checkBoxDefaultElevations);
            this.groupBoxScalePlaceElevations.Location = new System.Drawing.Point(13, 128);
            this.groupBoxScalePlaceElevations.Name = "groupBoxScalePlaceElevations";
            this.groupBoxScalePlaceElevations.Size = new System.Drawing.Size(177, 119);
            this.groupBoxScalePlaceElevations.TabIndex = 2;
            this.groupBoxScalePlaceElevations.TabStop = false;
            this.groupBoxScalePlaceElevations.Text = "Asteikon  korkeustasot";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 39);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(83, 13);
            this.label2.TabIndex = 38;
            this.label2.Text = "Korkeuslukemat";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // textBoxUpperElevation
            // 
            this.textBoxUpperElevation.Location = new System.Drawing.Point(99, 60);
            this.textBoxUpperElevation.Name = "textBoxUpperElevation";
            this.textBoxUpperElevation.Size = new System.Drawing.Size(60, 20);
            this.textBoxUpperElevation.TabIndex = 1;
            this.textBoxUpperElevation.TextChanged += new System.EventHandler(this.textBoxUpperElevation_TextChanged);
            // 
            // labelUpperElevation
            // 
            this.labelUpperElevation.AutoSize = true;
            this.labelUpperElevation.Location = new System.Drawing.Point(12, 63);
            this.labelUpperElevation.Name = "labelUpperElevation";
            this.labelUpperElevation.Size = new System.Drawing.Size(69, 13);
            this.labelUpperElevation.TabIndex = 36;
            this.labelUpperElevation.Text = "Yläreuna [m]:";
            this.labelUpperElevation.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelLowerElevation
            // 
            this.labelLowerElevation.AutoSize = true;
            this.labelLowerElevation.Location = new System.Drawing.Point(12, 87);
            this.labelLowerElevation.Name = "labelLowerElevation";
            this.labelLowerElevation.Size = new System.Drawing.Size(69, 13);
            this.labelLowerElevation.TabIndex = 34;
            this.labelLowerElevation.Text = "Alareuna [m]:";
            this.labelLowerElevation.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // textBoxLowerElevation
            // 
            this.textBoxLowerElevation.Location = new System.Drawing.Point(99, 84);
            this.textBoxLowerElevation.Name = "textBoxLowerElevation";
            this.textBoxLowerElevation.Size = new System.Drawing.Size(60, 20);
            this.textBoxLowerElevation.TabIndex = 2;
            this.textBoxLowerElevation.TextChanged += new System.EventHandler(this.textBoxLowerElevation_TextChanged);
            // 
            // checkBoxDefaultElevations
            // 
            this.checkBoxDefaultElevations.AutoSize = true;
            this.checkBoxDefaultElevations.Location = new System.Drawing.Point(15, 19);
            this.checkBoxDefaultElevations.Name = "checkBoxDefaultElevations";
            this.checkBoxDefaultElevations.Size = new System.Drawing.Size(151, 17);
            this.checkBoxDefaultElevations.TabIndex = 0;
            this.checkBoxDefaultElevations.Text = "Automaattiset korkeusrajat";
            this.checkBoxDefaultElevations.UseVisualStyleBackColor = true;
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(322, 252);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 6;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(234, 252);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 5;
            this.buttonOK.Text = "Ok";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // groupBoxScales
            // 
            this.groupBoxScales.Controls.Add(this.labelM1);
            this.groupBoxScales.Controls.Add(this.textBoxMapScale);
            this.groupBoxScales.Controls.Add(this.labelMapScale);
            this.groupBoxScales.Controls.Add(this.labelV1);
            this.groupBoxScales.Controls.Add(this.labelH1);
            this.groupBoxScales.Controls.Add(this.textBoxVerticalScale);
            this.groupBoxScales.Controls.Add(this.textBoxHorizontalScale);
            this.groupBoxScales.Controls.Add(this.labelVertical);
            this.groupBoxScales.Controls.Add(this.labelHorizontal);
            this.groupBoxScales.Location = new System.Drawing.Point(13, 40);
            this.groupBoxScales.Name = "groupBoxScales";
            this.groupBoxScales.Size = new System.Drawing.Size(177, 80);
            this.groupBoxScales.TabIndex = 1;
            this.groupBoxScales.TabStop = false;
            this.groupBoxScales.Text = "Mittakaavat";
            // 
            // labelM1
            // 
            this.labelM1.AutoSize = true;
            this.labelM1.Location = new System.Drawing.Point(82, 15);
            this.labelM1.Name = "labelM1";
            this.labelM1.Size = new System.Drawing.Size(16, 13);
            this.labelM1.TabIndex = 35;
            this.labelM1.Text = "1:";
            this.labelM1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // textBoxMapScale
            // 
            this.textBoxMapScale.Location = new System.Drawing.Point(104, 12);
            this.textBoxMapScale.Name = "textBoxMapScale";
            this.textBoxMapScale.Size = new System.Drawing.Size(59, 20);
            this.textBoxMapScale.TabIndex = 0;
            // 
            // labelMapScale
            // 
            this.labelMapScale.AutoSize = true;
            this.labelMapScale.Location = new System.Drawing.Point(12, 15);
            this.labelMapScale.Name = "labelMapScale";
            this.labelMapScale.Size = new System.Drawing.Size(35, 13);
            this.labelMapScale.TabIndex = 33;
            this.labelMapScale.Text = "Kartta";
            this.labelMapScale.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelV1
            // 
            this.labelV1.AutoSize = true;
            this.labelV1.Location = new System.Drawing.Point(82, 53);
            this.labelV1.Name = "labelV1";
            this.labelV1.Size = new System.Drawing.Size(16, 13);
            this.labelV1.TabIndex = 32;
            this.labelV1.Text = "1:";
            this.labelV1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelH1
            // 
            this.labelH1.AutoSize = true;
            this.labelH1.Location = new System.Drawing.Point(82, 34);
            this.labelH1.Name = "labelH1";
            this.labelH1.Size = new System.Drawing.Size(16, 13);
            this.labelH1.TabIndex = 29;
            this.labelH1.Text = "1:";
            this.labelH1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // textBoxVerticalScale
            // 
            this.textBoxVerticalScale.Location = new System.Drawing.Point(104, 52);
            this.textBoxVerticalScale.Name = "textBoxVerticalScale";
            this.textBoxVerticalScale.Size = new System.Drawing.Size(59, 20);
            this.textBoxVerticalScale.TabIndex = 2;
            // 
            // textBoxHorizontalScale
            // 
            this.textBoxHorizontalScale.Location = new System.Drawing.Point(104, 32);
            this.textBoxHorizontalScale.Name = "textBoxHorizontalScale";
            this.textBoxHorizontalScale.Size = new System.Drawing.Size(59, 20);
            this.textBoxHorizontalScale.TabIndex = 1;
            // 
            // labelVertical
            // 
            this.labelVertical.AutoSize = true;
            this.labelVertical.Location = new System.Drawing.Point(12, 55);
            this.labelVertical.Name = "labelVertical";
            this.labelVertical.Size = new System.Drawing.Size(32, 13);
            this.labelVertical.TabIndex = 30;
            this.labelVertical.Text = "Pysty";
            this.labelVertical.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelHorizontal
            // 
            this.labelHorizontal.AutoSize = true;
            this.labelHorizontal.Location = new System.Drawing.Point(12, 35);
            this.labelHorizontal.Name = "labelHorizontal";
            this.labelHorizontal.Size = new System.Drawing.Size(38, 13);
            this.labelHorizontal.TabIndex = 29;
            this.labelHorizontal.Text = "Vaaka";
            this.labelHorizontal.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // checkBoxTerrainModelInterpolation
            // 
            this.checkBoxTerrainModelInterpolation.AutoSize = true;
            this.checkBoxTerrainModelInterpolation.Location = new System.Drawing.Point(212, 216);
            this.checkBoxTerrainModelInterpolation.Name = "checkBoxTerrainModelInterpolation";
            this.checkBoxTerrainModelInterpolation.Size = new System.Drawing.Size(124, 30);
            this.checkBoxTerrainModelInterpolation.TabIndex = 4;
            this.checkBoxTerrainModelInterpolation.Text = "Hae pintamallit\r\nmaastotietokannasta";
            this.checkBoxTerrainModelInterpolation.UseVisualStyleBackColor = true;
            // 
            // PlineDiagrams
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(412, 292);
            this.Controls.Add(this.checkBoxTerrainModelInterpolation);
            this.Controls.Add(this.groupBoxScales);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.groupBoxScalePlaceElevations);
            this.Controls.Add(this.groupPlineArea);
            this.Controls.Add(this.buttonSettings);
            this.Controls.Add(this.comboBoxProjects);
            this.Controls.Add(this.labelPlineDiagramsProject);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(420, 326);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(420, 326);
            this.Name = "PlineDiagrams";
            this.Text = "Murtoviivadiagrammi";
            this.groupPlineArea.ResumeLayout(false);
            this.groupPlineArea.PerformLayout();
            this.groupBoxScalePlaceElevations.ResumeLayout(false);
            this.groupBoxScalePlaceElevations.PerformLayout();
            this.groupBoxScales.ResumeLayout(false);
            this.groupBoxScales.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ComboBox comboBoxProjects;
        private System.Windows.Forms.Label labelPlineDiagramsProject;
        private System.Windows.Forms.Button buttonSettings;
        private System.Windows.Forms.GroupBox groupPlineArea;
        private System.Windows.Forms.TextBox textBoxPlineDiagramsLeft;
        private System.Windows.Forms.Button buttonPlineSelection;
        private System.Windows.Forms.Button buttonPlineDiagramsLeft;
        private System.Windows.Forms.TextBox textBoxPlineDiagramsRight;
        private System.Windows.Forms.Label labelRightSide;
        private System.Windows.Forms.Label labelLeftSide;
        private System.Windows.Forms.Label labelSideDistances;
        private System.Windows.Forms.GroupBox groupBoxScalePlaceElevations;
        private System.Windows.Forms.TextBox textBoxUpperElevation;
        private System.Windows.Forms.Label labelUpperElevation;
        private System.Windows.Forms.Label labelLowerElevation;
        private System.Windows.Forms.TextBox textBoxLowerElevation;
        private System.Windows.Forms.CheckBox checkBoxDefaultElevations;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.GroupBox groupBoxScales;
        private System.Windows.Forms.Label labelVertical;
        private System.Windows.Forms.Label labelHorizontal;
        private System.Windows.Forms.Label labelV1;
        private System.Windows.Forms.Label labelH1;
        private System.Windows.Forms.TextBox textBoxVerticalScale;
        private System.Windows.Forms.TextBox textBoxHorizontalScale;
        private System.Windows.Forms.Label labelM1;
        private System.Windows.Forms.TextBox textBoxMapScale;
        private System.Windows.Forms.Label labelMapScale;
        private System.Windows.Forms.CheckBox checkBoxTerrainModelInterpolation;
        private System.Windows.Forms.TextBox textBoxPlineId;
        private System.Windows.Forms.Label labelPlineId;
        private System.Windows.Forms.Button buttonPlineDraw;
        private System.Windows.Forms.Label label2;
    }
}
