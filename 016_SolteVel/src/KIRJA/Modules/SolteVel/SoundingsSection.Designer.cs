namespace Cyvovo.Beldalio.SolteVel
{
    partial class SoundingsSection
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SoundingsSection));
            this.comboBoxProjects = new System.Windows.Forms.ComboBox();
            this.labelLineDiagramsProject = new System.Windows.Forms.Label();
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
            this.buttonSettings = new System.Windows.Forms.Button();
            this.groupLlineArea = new System.Windows.Forms.GroupBox();
            this.textBoxSectionId = new System.Windows.Forms.TextBox();
            this.labelSectionId = new System.Windows.Forms.Label();
            this.buttonLineSelection = new System.Windows.Forms.Button();
            this.buttonLineDiagramsLeft = new System.Windows.Forms.Button();
            this.textBoxLineDiagramsRight = new System.Windows.Forms.TextBox();
            this.labelRightSide = new System.Windows.Forms.Label();
            this.labelLeftSide = new System.Windows.Forms.Label();
            this.labelSideDistances = new System.Windows.Forms.Label();
            this.textBoxLineDiagramsLeft = new System.Windows.Forms.TextBox();
            this.groupBoxScalePlaceElevations = new System.Windows.Forms.GroupBox();
            this.textBoxUpperElevation = new System.Windows.Forms.TextBox();
            this.labelUpperElevation = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.labelLowerElevation = new System.Windows.Forms.Label();
            this.textBoxLowerElevation = new System.Windows.Forms.TextBox();
            this.checkBoxDefaultElevations = new System.Windows.Forms.CheckBox();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.checkBoxTerrainModelInterpolation = new System.Windows.Forms.CheckBox();
            this.groupBoxScales.SuspendLayout();
            this.groupLlineArea.SuspendLayout();
            this.groupBoxScalePlaceElevations.SuspendLayout();
            this.SuspendLayout();
            // 
            // comboBoxProjects
            // 
            this.comboBoxProjects.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.comboBoxProjects.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.comboBoxProjects.FormattingEnabled = true;
            this.comboBoxProjects.Location = new System.Drawing.Point(104, 12);
            this.comboBoxProjects.Name = "comboBoxProjects";
            this.comboBoxProjects.Size = new System.Drawing.Size(86, 21);
            this.comboBoxProjects.TabIndex = 0;
            this.comboBoxProjects.SelectedIndexChanged += new System.EventHandler(this.comboBoxProjects_SelectedIndexChanged);
            this.comboBoxProjects.Validated += new System.EventHandler(this.comboBoxProjects_Validated);
            this.comboBoxProjects.TextChanged += new System.EventHandler(this.comboBoxProjects_TextChanged);
            // 
            // labelLineDiagramsProject
            // 
            this.labelLineDiagramsProject.AutoSize = true;
            this.labelLineDiagramsProject.Location = new System.Drawing.Point(15, 15);
            this.labelLineDiagramsProject.Name = "labelLineDiagramsProject";
            this.labelLineDiagramsProject.Size = new System.Drawing.Size(45, 13);
            this.labelLineDiagramsProject.TabIndex = 18;
            this.labelLineDiagramsProject.Text = "Projekti:";
            this.labelLineDiagramsProject.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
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
            this.groupBoxScales.Location = new System.Drawing.Point(18, 38);
            this.groupBoxScales.Name = "groupBoxScales";
            this.groupBoxScales.Size = new System.Drawing.Size(171, 85);
            this.groupBoxScales.TabIndex = 1;
            this.groupBoxScales.TabStop = false;
            this.groupBoxScales.Text = "Mittakaavat";
            // 
            // labelM1
            // 
            this.labelM1.AutoSize = true;
            this.labelM1.Location = new System.Drawing.Point(81, 16);
            this.labelM1.Name = "labelM1";
            this.labelM1.Size = new System.Drawing.Size(16, 13);
            this.labelM1.TabIndex = 35;
            this.labelM1.Text = "1:";
            this.labelM1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // textBoxMapScale
            // 
            this.textBoxMapScale.Location = new System.Drawing.Point(103, 13);
            this.textBoxMapScale.Name = "textBoxMapScale";
            this.textBoxMapScale.Size = new System.Drawing.Size(59, 20);
            this.textBoxMapScale.TabIndex = 0;
            // 
            // labelMapScale
            // 
            this.labelMapScale.AutoSize = true;
            this.labelMapScale.Location = new System.Drawing.Point(9, 20);
            this.labelMapScale.Name = "labelMapScale";
            this.labelMapScale.Size = new System.Drawing.Size(35, 13);
            this.labelMapScale.TabIndex = 33;
            this.labelMapScale.Text = "Kartta";
            this.labelMapScale.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelV1
            // 
            this.labelV1.AutoSize = true;
            this.labelV1.Location = new System.Drawing.Point(81, 60);
            this.labelV1.Name = "labelV1";
            this.labelV1.Size = new System.Drawing.Size(16, 13);
            this.labelV1.TabIndex = 32;
            this.labelV1.Text = "1:";
            this.labelV1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelH1
            // 
            this.labelH1.AutoSize = true;
            this.labelH1.Location = new System.Drawing.Point(81, 38);
            this.labelH1.Name = "labelH1";
            this.labelH1.Size = new System.Drawing.Size(16, 13);
            this.labelH1.TabIndex = 29;
            this.labelH1.Text = "1:";
            this.labelH1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // textBoxVerticalScale
            // 
            this.textBoxVerticalScale.Location = new System.Drawing.Point(103, 57);
            this.textBoxVerticalScale.Name = "textBoxVerticalScale";
            this.textBoxVerticalScale.Size = new System.Drawing.Size(59, 20);
            this.textBoxVerticalScale.TabIndex = 2;
            // 
            // textBoxHorizontalScale
            // 
            this.textBoxHorizontalScale.Location = new System.Drawing.Point(103, 35);
            this.textBoxHorizontalScale.Name = "textBoxHorizontalScale";
            this.textBoxHorizontalScale.Size = new System.Drawing.Size(59, 20);
            this.textBoxHorizontalScale.TabIndex = 1;
            // 
            // labelVertical
            // 
            this.labelVertical.AutoSize = true;
            this.labelVertical.Location = new System.Drawing.Point(9, 60);
            this.labelVertical.Name = "labelVertical";
            this.labelVertical.Size = new System.Drawing.Size(32, 13);
            this.labelVertical.TabIndex = 30;
            this.labelVertical.Text = "Pysty";
            this.labelVertical.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelHorizontal
            // 
            this.labelHorizontal.AutoSize = true;
            this.labelHorizontal.Location = new System.Drawing.Point(9, 38);
            this.labelHorizontal.Name = "labelHorizontal";
            this.labelHorizontal.Size = new System.Drawing.Size(38, 13);
            this.labelHorizontal.TabIndex = 29;
            this.labelHorizontal.Text = "Vaaka";
            this.labelHorizontal.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // buttonSettings
            // 
            this.buttonSettings.Location = new System.Drawing.Point(358, 15);
            this.buttonSettings.Name = "buttonSettings";
            this.buttonSettings.Size = new System.Drawing.Size(76, 23);
            this.buttonSettings.TabIndex = 7;
            this.buttonSettings.Text = "Asetukset..";
            this.buttonSettings.UseVisualStyleBackColor = true;
            this.buttonSettings.Click += new System.EventHandler(this.buttonSettings_Click);
            // 
            // groupLlineArea
            // 
            this.groupLlineArea.Controls.Add(this.textBoxSectionId);
            this.groupLlineArea.Controls.Add(this.labelSectionId);
            this.groupLlineArea.Controls.Add(this.buttonLineSelection);
            this.groupLlineArea.Controls.Add(this.buttonLineDiagramsLeft);
            this.groupLlineArea.Controls.Add(this.textBoxLineDiagramsRight);
            this.groupLlineArea.Controls.Add(this.labelRightSide);
            this.groupLlineArea.Controls.Add(this.labelLeftSide);
            this.groupLlineArea.Controls.Add(this.labelSideDistances);
            this.groupLlineArea.Controls.Add(this.textBoxLineDiagramsLeft);
            this.groupLlineArea.Location = new System.Drawing.Point(195, 39);
            this.groupLlineArea.Name = "groupLlineArea";
            this.groupLlineArea.Size = new System.Drawing.Size(244, 116);
            this.groupLlineArea.TabIndex = 3;
            this.groupLlineArea.TabStop = false;
            this.groupLlineArea.Text = "Hakuehdot";
            // 
            // textBoxSectionId
            // 
            this.textBoxSectionId.Location = new System.Drawing.Point(82, 19);
            this.textBoxSectionId.Name = "textBoxSectionId";
            this.textBoxSectionId.Size = new System.Drawing.Size(66, 20);
            this.textBoxSectionId.TabIndex = 0;
            // 
            // labelSectionId
            // 
            this.labelSectionId.AutoSize = true;
            this.labelSectionId.Location = new System.Drawing.Point(6, 19);
            this.labelSectionId.Name = "labelSectionId";
            this.labelSectionId.Size = new System.Drawing.Size(46, 13);
            this.labelSectionId.TabIndex = 31;
            this.labelSectionId.Text = "Tunnus:";
            this.labelSectionId.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // buttonLineSelection
            // 
            this.buttonLineSelection.Location = new System.Drawing.Point(163, 17);
            this.buttonLineSelection.Name = "buttonLineSelection";
            this.buttonLineSelection.Size = new System.Drawing.Size(75, 23);
            this.buttonLineSelection.TabIndex = 1;
            this.buttonLineSelection.Text = "Leikkaus <";
            this.buttonLineSelection.UseVisualStyleBackColor = true;
            this.buttonLineSelection.Click += new System.EventHandler(this.buttonLineSelection_Click);
            // 
            // buttonLineDiagramsLeft
            // 
            this.buttonLineDiagramsLeft.Location = new System.Drawing.Point(163, 41);
            this.buttonLineDiagramsLeft.Name = "buttonLineDiagramsLeft";
            this.buttonLineDiagramsLeft.Size = new System.Drawing.Size(75, 23);
            this.buttonLineDiagramsLeft.TabIndex = 2;
            this.buttonLineDiagramsLeft.Text = "Osoita <";
            this.buttonLineDiagramsLeft.UseVisualStyleBackColor = true;
            this.buttonLineDiagramsLeft.Click += new System.EventHandler(this.buttonLineDiagramsLeft_Click);
            // 
            // textBoxLineDiagramsRight
            // 
            this.textBoxLineDiagramsRight.Location = new System.Drawing.Point(163, 88);
            this.textBoxLineDiagramsRight.Name = "textBoxLineDiagramsRight";
            this.textBoxLineDiagramsRight.Size = new System.Drawing.Size(75, 20);
            this.textBoxLineDiagramsRight.TabIndex = 4;
            // 
            // labelRightSide
            // 
            this.labelRightSide.AutoSize = true;
            this.labelRightSide.Location = new System.Drawing.Point(90, 91);
            this.labelRightSide.Name = "labelRightSide";
            this.labelRightSide.Size = new System.Drawing.Size(55, 13);
            this.labelRightSide.TabIndex = 26;
            this.labelRightSide.Text = "Oikea [m]:";
            this.labelRightSide.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelLeftSide
            // 
            this.labelLeftSide.AutoSize = true;
            this.labelLeftSide.Location = new System.Drawing.Point(90, 69);
            this.labelLeftSide.Name = "labelLeftSide";
            this.labelLeftSide.Size = new System.Drawing.Size(57, 13);
            this.labelLeftSide.TabIndex = 25;
            this.labelLeftSide.Text = "Vasen [m]:";
            this.labelLeftSide.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelSideDistances
            // 
            this.labelSideDistances.AutoSize = true;
            this.labelSideDistances.Location = new System.Drawing.Point(6, 46);
            this.labelSideDistances.Name = "labelSideDistances";
            this.labelSideDistances.Size = new System.Drawing.Size(75, 13);
            this.labelSideDistances.TabIndex = 25;
            this.labelSideDistances.Text = "Sivuetäisyydet";
            // 
            // textBoxLineDiagramsLeft
            // 
            this.textBoxLineDiagramsLeft.Location = new System.Drawing.Point(163, 66);
            this.textBoxLineDiagramsLeft.Name = "textBoxLineDiagramsLeft";
            this.textBoxLineDiagramsLeft.Size = new System.Drawing.Size(75, 20);
            this.textBoxLineDiagramsLeft.TabIndex = 3;
            // 
            // groupBoxScalePlaceElevations
            // 
            this.groupBoxScalePlaceElevations.Controls.Add(this.textBoxUpperElevation);
            this.groupBoxScalePlaceElevations.Controls.Add(this.labelUpperElevation);
            this.groupBoxScalePlaceElevations.Controls.Add(this.label1);
            this.groupBoxScalePlaceElevations.Controls.Add(this.labelLowerElevation);
            this.groupBoxScalePlaceElevations.Controls.Add(this.textBoxLowerElevation);
            this.groupBoxScalePlaceElevations.Controls.Add(this.checkBoxDefaultElevations);
            this.groupBoxScalePlaceElevations.Location = new System.Drawing.Point(17, 130);
            this.groupBoxScalePlaceElevations.Name = "groupBoxScalePlaceElevations";
            this.groupBoxScalePlaceElevations.Size = new System.Drawing.Size(172, 112);
            this.groupBoxScalePlaceElevations.TabIndex = 2;
            this.groupBoxScalePlaceElevations.TabStop = false;
            this.groupBoxScalePlaceElevations.Text = "Asteikon  korkeustasot";
            // 
            // textBoxUpperElevation
            // 
            this.textBoxUpperElevation.Location = new System.Drawing.Point(101, 62);
            this.textBoxUpperElevation.Name = "textBoxUpperElevation";
            this.textBoxUpperElevation.Size = new System.Drawing.Size(59, 20);
            this.textBoxUpperElevation.TabIndex = 1;
            this.textBoxUpperElevation.TextChanged += new System.EventHandler(this.textBoxUpperElevation_TextChanged);
            // 
            // labelUpperElevation
            // 
            this.labelUpperElevation.AutoSize = true;
            this.labelUpperElevation.Location = new System.Drawing.Point(14, 65);
            this.labelUpperElevation.Name = "labelUpperElevation";
            this.labelUpperElevation.Size = new System.Drawing.Size(69, 13);
            this.labelUpperElevation.TabIndex = 39;
            this.labelUpperElevation.Text = "Yläreuna [m]:";
            this.labelUpperElevation.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 43);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(100, 13);
            this.label1.TabIndex = 38;
            this.label1.Text = "Korkeuslukemat [m]";
            // 
            // labelLowerElevation
            // 
            this.labelLowerElevation.AutoSize = true;
            this.labelLowerElevation.Location = new System.Drawing.Point(14, 89);
            this.labelLowerElevation.Name = "labelLowerElevation";
            this.labelLowerElevation.Size = new System.Drawing.Size(69, 13);
            this.labelLowerElevation.TabIndex = 34;
            this.labelLowerElevation.Text = "Alareuna [m]:";
            this.labelLowerElevation.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // textBoxLowerElevation
            // 
            this.textBoxLowerElevation.Location = new System.Drawing.Point(101, 86);
            this.textBoxLowerElevation.Name = "textBoxLowerElevation";
            this.textBoxLowerElevation.Size = new System.Drawing.Size(59, 20);
            this.textBoxLowerElevation.TabIndex = 2;
            this.textBoxLowerElevation.TextChanged += new System.EventHandler(this.textBoxLowerElevation_TextChanged);
            // 
            // checkBoxDefaultElevations
            // 
            this.checkBoxDefaultElevations.AutoSize = true;
            this.checkBoxDefaultElevations.Location = new System.Drawing.Point(9, 19);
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
            this.buttonCancel.Location = new System.Drawing.Point(364, 219);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 6;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(270, 219);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 5;
            this.buttonOK.Text = "Ok";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // checkBoxTerrainModelInterpolation
            // 
            this.checkBoxTerrainModelInterpolation.AutoSize = true;
            this.checkBoxTerrainModelInterpolation.Location = new System.Drawing.Point(204, 169);
            this.checkBoxTerrainModelInterpolation.Name = "checkBoxTerrainModelInterpolation";
            this.checkBoxTerrainModelInterpolation.Size = new System.Drawing.Size(196, 17);
            this.checkBoxTerrainModelInterpolation.TabIndex = 4;
            this.checkBoxTerrainModelInterpolation.Text = "Hae pintamallit maastotietokannasta";
            this.checkBoxTerrainModelInterpolation.UseVisualStyleBackColor = true;
            // 
            // SoundingsSection
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(451, 252);
            this.Controls.Add(this.checkBoxTerrainModelInterpolation);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.groupBoxScalePlaceElevations);
            this.Controls.Add(this.groupLlineArea);
            this.Controls.Add(this.buttonSettings);
            this.Controls.Add(this.groupBoxScales);
            this.Controls.Add(this.comboBoxProjects);
            this.Controls.Add(this.labelLineDiagramsProject);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(459, 286);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(459, 286);
            this.Name = "SoundingsSection";
            this.Text = "Leikkausdiagrammi";
            this.groupBoxScales.ResumeLayout(false);
            this.groupBoxScales.PerformLayout();
            this.groupLlineArea.ResumeLayout(false);
            this.groupLlineArea.PerformLayout();
            this.groupBoxScalePlaceElevations.ResumeLayout(false);
            this.groupBoxScalePlaceElevations.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ComboBox comboBoxProjects;
        private System.Windows.Forms.Label labelLineDiagramsProject;
        private System.Windows.Forms.GroupBox groupBoxScales;
        private System.Windows.Forms.Label labelM1;
        private System.Windows.Forms.TextBox textBoxMapScale;
        private System.Windows.Forms.Label labelMapScale;
        private System.Windows.Forms.Label labelV1;
        private System.Windows.Forms.Label labelH1;
        private System.Windows.Forms.TextBox textBoxVerticalScale;
        private System.Windows.Forms.TextBox textBoxHorizontalScale;
        private System.Windows.Forms.Label labelVertical;
        private System.Windows.Forms.Label labelHorizontal;
        private System.Windows.Forms.Button buttonSettings;
        private System.Windows.Forms.GroupBox groupLlineArea;
        private System.Windows.Forms.Button buttonLineSelection;
        private System.Windows.Forms.Button buttonLineDiagramsLeft;
        private System.Windows.Forms.TextBox textBoxLineDiagramsRight;
        private System.Windows.Forms.Label labelRightSide;
        private System.Windows.Forms.Label labelLeftSide;
        private System.Windows.Forms.Label labelSideDistances;
        private System.Windows.Forms.TextBox textBoxLineDiagramsLeft;
        private System.Windows.Forms.GroupBox groupBoxScalePlaceElevations;
        private System.Windows.Forms.Label labelLowerElevation;
        private System.Windows.Forms.TextBox textBoxLowerElevation;
        private System.Windows.Forms.CheckBox checkBoxDefaultElevations;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.TextBox textBoxSectionId;
        private System.Windows.Forms.Label labelSectionId;
        private SolteVel.Common.NpSOptionsDs soptDs;
        private System.Windows.Forms.CheckBox checkBoxTerrainModelInterpolation;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBoxUpperElevation;
        private System.Windows.Forms.Label labelUpperElevation;
    }
}
