/*
 * Lets the user pick a project for longitudinal profile output and edit left and right distances
 * and an elevation value before confirming. The caller's settings are merged into a local dataset,
 * and its Profile table backs the three bound text boxes. On OK the code rounds the elevation text
 * into Soundings.GBL and stores the normalized project name there. It then copies the three values
 * back to row 0 of the caller's Profile table. setInfo must receive a non-empty list before OK can
 * be enabled.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using GARNOTRO.Base.Drawing.UI;
using Cyvovo.Beldalio.SolteVel.Common;

namespace Cyvovo.Beldalio.SolteVel
{
    /// <summary>
    /// Dialog for settings variables for Longitudinal drawings.
    /// </summary>
    public class SoundingsProfile : System.Windows.Forms.Form
    {
        #region Class members

        private Cyvovo.Beldalio.SolteVel.Common.NpSOptionsDs	soptDs; // Settings

        /// <summary>
        /// Takes only 0 or 1: setInfo sets 1 for any non-empty list, whatever its length.
        /// </summary>
        private int NumberOfProfiles = 0;
        private List<string> projects = new List<string>();
        private string proj = string.Empty;

        // Input controls validator.
        private InputValidator validator;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #endregion Class members

        #region Components of the UI

        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.ComboBox comboBoxProjects;
        private System.Windows.Forms.Button buttonSettings;
        private System.Windows.Forms.TextBox textBoxleft;
        private System.Windows.Forms.TextBox textBoxRight;
        private System.Windows.Forms.Label labelLeftDistance;
        private System.Windows.Forms.Label labelRightDistance;
        private System.Windows.Forms.Label labelProfileProject;
        private NpSOptionsDs npSOptionsDs1;
        private System.Windows.Forms.TextBox textBoxElevationValue;
        private System.Windows.Forms.Label labelElevationValue;

        #endregion Components of the UI

        #region Constructor and Dispose

        /// <summary>
        /// Set the reference to settings and language selection.
        /// </summary>
        /// <param name="soptDs">Reference to the Soundings settings</param>
        /// <param name="projects"></param>
        public SoundingsProfile( NpSOptionsDs soptDs, List<string> projects )
        {
            this.soptDs = soptDs;
            // Required for Windows Form Designer support
            InitializeComponent();

            // Fills the bound working copy from the caller's settings once InitializeComponent has
            // created it; text box edits stay there until OK.
            npSOptionsDs1.Merge( soptDs );

            this.projects = projects;
            proj = Soundings.GBL.ProfileDiagramsProject;

            general.fillCombobox2(comboBoxProjects, projects, proj);
            // The combo box must hold at least one item, or setting index 0 throws.
            comboBoxProjects.SelectedIndex = 0;

            chkButtonOK();
            InitializeValidation();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if ( disposing && this.components != null )
                this.components.Dispose();

            base.Dispose( disposing );
        }

        #endregion Constructor and Dispose

        #region Methods

        private void InitializeValidation()
        {
            // Registers all three text boxes as double fields, each with the same message.
            validator = new InputValidator(this);

            validator.AddTextBox(this.textBoxElevationValue, InputValidator.ValidationType.Double, "Invalid double value");
            validator.AddTextBox(this.textBoxleft, InputValidator.ValidationType.Double, "Invalid double value");
            validator.AddTextBox(this.textBoxRight, InputValidator.ValidationType.Double, "Invalid double value");
        }

        public void setInfo(ArrayList al)
        {
            // A null or empty list keeps OK disabled; otherwise the list's contents are not read.
            if (al == null || al.Count < 1)
            {
                NumberOfProfiles = 0;
                buttonOK.Enabled = false;
            }
            else
            {
                NumberOfProfiles = 1;
                chkButtonOK();
            }
        }

        private void GetFields()
        {
            Soundings.GBL.ProfileDiagramsProject = this.comboBoxProjects.Text.Trim().ToUpper();
        }
        #endregion Methods

        #region UI event listeners

        /// <summary>
        /// OK is enabled only when a project is given and setInfo received data; for example, text
        /// "  " trims to empty and disables it.
        /// </summary>
        private void chkButtonOK()
        {
            proj = comboBoxProjects.Text.Trim().ToUpper();
            if ( proj == string.Empty || NumberOfProfiles < 1 )
            {
                this.buttonOK.Enabled = false;
            }
            else
            {
                this.buttonOK.Enabled = true;
            }
        }

        private void buttonSettings_Click(object sender, System.EventArgs e)
        {
            // Opens the settings dialog on page 11 with the caller's soptDs; the bound working
            // copy is not merged again afterwards.
            SolteVelParams soundingsParam = new SolteVelParams(soptDs);
            soundingsParam.DefaultPage(11);
            soundingsParam.ShowDialog();
        }

        private void comboBoxProjects_SelectedIndexChanged(object sender, EventArgs e)
        {
            proj = comboBoxProjects.Text.Trim().ToUpper();
            // An index of -1 means the typed text matches no list item; it is written back trimmed
            // and upper-case, so " p7 " shows as "P7".
            if ( comboBoxProjects.SelectedIndex == -1 )
            {
                comboBoxProjects.Text = proj;
            }
            chkButtonOK(); 
        }

        private void buttonOK_Click(object sender, System.EventArgs e)
        {
            // Reads the text box directly rather than the dataset. The text must parse as a double
            // in the current culture, or double.Parse throws. The value is rounded to two
            // decimals, so 3.456 becomes 3.46.
            Soundings.GBL.ProfileDiagramsHeaderDistance = System.Math.Round(double.Parse(this.textBoxElevationValue.Text), 2);  
            GetFields();
            this.npSOptionsDs1.AcceptChanges();

            // Copies only these three columns from row 0, so both datasets need a Profile row.
            soptDs.Profile[0].Left = this.npSOptionsDs1.Profile[0].Left;
            soptDs.Profile[0].Right = this.npSOptionsDs1.Profile[0].Right;
            soptDs.Profile[0].ElevationValue = this.npSOptionsDs1.Profile[0].ElevationValue;

            // The form then closes with the DialogResult.OK set on the button in
            // InitializeComponent.
            soptDs.AcceptChanges();
        }

        private void comboBoxProjects_Validated(object sender, EventArgs e)
        {
            // Applies the same normalization when focus leaves the box, so typed text that raised
            // no selection change is checked too.
            proj = comboBoxProjects.Text.Trim().ToUpper();
            if ( comboBoxProjects.SelectedIndex == -1 )
            {
                comboBoxProjects.Text = proj;
            }
            chkButtonOK(); 
        }

        /// <summary>
        /// Removes automatically dropping of suggestions.
        /// This is done to keep users input and shows all
        /// suggestions. 
        /// </summary>
        private void comboBoxProjects_TextChanged(object sender, EventArgs e)
        {
            comboBoxProjects.DroppedDown = false;
        }

        #endregion UI event listeners

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SoundingsProfile));
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.comboBoxProjects = new System.Windows.Forms.ComboBox();
            this.buttonSettings = new System.Windows.Forms.Button();
            this.textBoxleft = new System.Windows.Forms.TextBox();
            this.npSOptionsDs1 = new Cyvovo.Beldalio.SolteVel.Common.NpSOptionsDs();
            this.textBoxRight = new System.Windows.Forms.TextBox();
            this.labelLeftDistance = new System.Windows.Forms.Label();
            this.labelRightDistance = new System.Windows.Forms.Label();
            this.labelProfileProject = new System.Windows.Forms.Label();
            this.textBoxElevationValue = new System.Windows.Forms.TextBox();
            this.labelElevationValue = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.npSOptionsDs1)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(217, 160);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 5;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(116, 160);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 4;
            this.buttonOK.Text = "Ok";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // comboBoxProjects
            // 
            this.comboBoxProjects.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.comboBoxProjects.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.comboBoxProjects.FormattingEnabled = true;
            this.comboBoxProjects.Location = new System.Drawing.Point(81, 21);
            this.comboBoxProjects.Name = "comboBoxProjects";
            this.comboBoxProjects.Size = new System.Drawing.Size(94, 21);
            this.comboBoxProjects.TabIndex = 0;
            this.comboBoxProjects.SelectedIndexChanged += new System.EventHandler(this.comboBoxProjects_SelectedIndexChanged);
            this.comboBoxProjects.Validated += new System.EventHandler(this.comboBoxProjects_Validated);
            this.comboBoxProjects.TextChanged += new System.EventHandler(this.comboBoxProjects_TextChanged);
            // 
            // buttonSettings
            // 
            this.buttonSettings.Location = new System.Drawing.Point(217, 19);
            this.buttonSettings.Name = "buttonSettings";
            this.buttonSettings.Size = new System.Drawing.Size(75, 23);
            this.buttonSettings.TabIndex = 6;
            this.buttonSettings.Text = "Asetukset..";
            this.buttonSettings.UseVisualStyleBackColor = true;
            this.buttonSettings.Click += new System.EventHandler(this.buttonSettings_Click);
            // 
            // textBoxleft
            // 
            this.textBoxleft.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.npSOptionsDs1, "Profile.Left", true, System.Windows.Forms.DataSourceUpdateMode.OnValidation, null, "N1"));
            this.textBoxleft.Location = new System.Drawing.Point(217, 58);
            this.textBoxleft.Name = "textBoxleft";
            this.textBoxleft.Size = new System.Drawing.Size(75, 20);
            this.textBoxleft.TabIndex = 1;
            // 
            // npSOptionsDs1
            // 
            this.npSOptionsDs1.DataSetName = "NpSOptionsDs";
            this.npSOptionsDs1.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // textBoxRight
            // 
            this.textBoxRight.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.npSOptionsDs1, "Profile.Right", true, System.Windows.Forms.DataSourceUpdateMode.OnValidation, null, "N1"));
            this.textBoxRight.Location = new System.Drawing.Point(217, 84);
            this.textBoxRight.Name = "textBoxRight";
            this.textBoxRight.Size = new System.Drawing.Size(75, 20);
            this.textBoxRight.TabIndex = 2;
            // 
            // labelLeftDistance
            // 
            this.labelLeftDistance.AutoSize = true;
            this.labelLeftDistance.Location = new System.Drawing.Point(13, 61);
            this.labelLeftDistance.Name = "labelLeftDistance";
            this.labelLeftDistance.Size = new System.Drawing.Size(132, 13);
            this.labelLeftDistance.TabIndex = 34;
            this.labelLeftDistance.Text = "Vasen etäisyys linjasta [m]:";
            this.labelLeftDistance.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelRightDistance
            // 
            this.labelRightDistance.AutoSize = true;
            this.labelRightDistance.Location = new System.Drawing.Point(13, 87);
            this.labelRightDistance.Name = "labelRightDistance";
            this.labelRightDistance.Size = new System.Drawing.Size(130, 13);
            this.labelRightDistance.TabIndex = 33;
            this.labelRightDistance.Text = "Oikea etäisyys linjasta [m]:";
            this.labelRightDistance.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelProfileProject
            // 
            this.labelProfileProject.AutoSize = true;
            this.labelProfileProject.Location = new System.Drawing.Point(8, 24);
            this.labelProfileProject.Name = "labelProfileProject";
            this.labelProfileProject.Size = new System.Drawing.Size(45, 13);
            this.labelProfileProject.TabIndex = 30;
            this.labelProfileProject.Text = "Projekti:";
            this.labelProfileProject.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // textBoxElevationValue
            // 
            this.textBoxElevationValue.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.npSOptionsDs1, "Profile.ElevationValue", true, System.Windows.Forms.DataSourceUpdateMode.OnValidation, null, "N1"));
            this.textBoxElevationValue.Location = new System.Drawing.Point(217, 113);
            this.textBoxElevationValue.Name = "textBoxElevationValue";
            this.textBoxElevationValue.Size = new System.Drawing.Size(75, 20);
            this.textBoxElevationValue.TabIndex = 3;
            // 
            // labelElevationValue
            // 
            this.labelElevationValue.AutoSize = true;
            this.labelElevationValue.Location = new System.Drawing.Point(14, 116);
            this.labelElevationValue.Name = "labelElevationValue";
            this.labelElevationValue.Size = new System.Drawing.Size(131, 13);
            this.labelElevationValue.TabIndex = 42;
            this.labelElevationValue.Text = "Merkinnät yläreunasta [m]:";
            this.labelElevationValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // SoundingsProfile
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(304, 195);
            this.Controls.Add(this.textBoxElevationValue);
            this.Controls.Add(this.labelElevationValue);
            this.Controls.Add(this.comboBoxProjects);
            this.Controls.Add(this.buttonSettings);
            this.Controls.Add(this.textBoxleft);
            this.Controls.Add(this.textBoxRight);
            this.Controls.Add(this.labelLeftDistance);
            this.Controls.Add(this.labelRightDistance);
            this.Controls.Add(this.labelProfileProject);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(312, 229);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(312, 229);
            this.Name = "SoundingsProfile";
            this.Text = "Tutkimukset pituusleikkaukseen";
            ((System.ComponentModel.ISupportInitialize)(this.npSOptionsDs1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
