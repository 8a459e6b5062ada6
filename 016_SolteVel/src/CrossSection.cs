/*
 * Lets the user pick a project for cross-section output and edit three cross-section settings
 * before confirming. The caller's settings dataset is merged into a local dataset, and that local
 * copy's CrossSection table backs the three bound text boxes. Pressing OK copies the marking
 * scale, forward and backward values back to row 0 of the caller's table and stores the normalized
 * project name in Soundings.GBL. The caller should call setInfo after construction, because OK
 * stays disabled until at least one cross section is supplied and the project text is non-empty.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using GARNOTRO.Base.Drawing.UI;
using Cyvovo.Beldalio.SolteVel.Common;

namespace Cyvovo.Beldalio.SolteVel
{
	/// <summary>
	/// Dialog for setting variables for cross sections.
	/// </summary>
	public class CrossSection : System.Windows.Forms.Form
	{
		#region components of UI

		private System.Windows.Forms.Label		labelCrossSectionProject;
		private System.Windows.Forms.Label		labelCSMarkingScale;
		private System.Windows.Forms.Label		labelForwardDistance;
		private System.Windows.Forms.Label		labelBackwardDistnce;
		private System.Windows.Forms.TextBox	textBoxMarkingScale;
		private System.Windows.Forms.TextBox	textBoxForward;
		private System.Windows.Forms.TextBox	textBoxBackward;
		private System.Windows.Forms.Label		label5;
		private System.Windows.Forms.ListBox	listBoxRoadInformation;
		private System.Windows.Forms.Button		buttonSettings;
		private System.Windows.Forms.Button		buttonOK;
		private System.Windows.Forms.Button		buttonCancel;
		private System.Windows.Forms.ComboBox comboBoxProjects;

		#endregion components of UI

		/// <summary>
		/// Working copy that the text boxes are bound to; edits land here and reach soptDs only
		/// through buttonOK_Click.
		/// </summary>
		private NpSOptionsDs npSOptionsDs1;
		private NpSOptionsDs	soptDs;	// Settings

		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Entry count passed to setInfo, null entries included; chkButtonOK keeps OK disabled
		/// while it is below 1.
		/// </summary>
		private int NumberOfCrossSections = 0;
		private System.Collections.Generic.List<string> projects = new System.Collections.Generic.List<string>();
		private string proj = string.Empty;

		// Input controls validator.
		private InputValidator validator;

		#region Constructor and dispose

		/// <summary>
		/// Set the reference to settings and language selection.
		/// </summary>
		/// <param name="soptDs">Reference to the Soundings settings</param>
		/// <param name="projects"></param>
		public CrossSection(NpSOptionsDs soptDs, System.Collections.Generic.List<string> projects)
		{
			this.soptDs = soptDs;
			// Required for Windows Form Designer support
			InitializeComponent();

			// Runs after InitializeComponent has created the bound copy, so the text boxes show
			// the caller's current values.
			npSOptionsDs1.Merge(soptDs);

			this.projects = projects;
			proj = Soundings.GBL.CrossSectionProject;

			general.fillCombobox2(comboBoxProjects, projects, proj);
			// The combo box must hold at least one item here, or setting index 0 throws.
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

		#endregion Constructor and dispose

		#region Methods

		private void InitializeValidation()
		{
            validator = new InputValidator(this);

            validator.AddTextBox(this.textBoxBackward,InputValidator.ValidationType.Double,"Invalid double value");
            validator.AddTextBox(this.textBoxForward, InputValidator.ValidationType.Double, "Invalid double value");
            validator.AddTextBox(this.textBoxMarkingScale, InputValidator.ValidationType.Int, "Invalid integer value");
		}

		/// <summary>
		/// Sets cross section information to info-box.
		/// </summary>
		/// <param name="al">Information of selected cross sections in arraylist</param>
		public void setInfo(ArrayList al)
		{
			// A null or empty list disables OK and shows one placeholder line instead of entries.
			if ( al == null || al.Count < 1 )
			{
				NumberOfCrossSections = 0;
				buttonOK.Enabled = false;
				listBoxRoadInformation.Items.Add( "Poikkileikkauksia ei ole valittu." );
			}
			else
			{
				NumberOfCrossSections = al.Count;
				int i=0;
				// Each element must be an ArrayList or null. Null elements are skipped, yet they
				// still count in NumberOfCrossSections, and the displayed number i advances only
				// for non-null ones.
				foreach ( ArrayList tmp in al )
				{
					if (tmp != null)
					{
						i++;
						// Null cells become empty strings so the ToString calls below never meet a
						// null; this changes the caller's list in place.
						for ( int j=0; j<tmp.Count; j++ )
						{
							if ( tmp[j] == null )
							{
								tmp[j] = "";
							}
						}

						// Each entry needs at least three cells, shown in order. For example, a
						// first entry {"P1","L2","100"} gives "  1: Proj=P1;  Linja=L2;  Paalu =
						// 100;", since PadLeft(3) right-aligns the counter.
						listBoxRoadInformation.Items.Add(
							String.Format("{0}: Proj={1};  Linja={2};  Paalu = {3};",
							i.ToString().PadLeft(3),tmp[0].ToString(),tmp[1].ToString(),tmp[2].ToString()) );
					}
				}
				chkButtonOK();
			}
		}

		private void GetFields()
		{
			Soundings.GBL.CrossSectionProject			= comboBoxProjects.Text.Trim().ToUpper();
		}
		#endregion Methods

		#region UI event listeners

		/// <summary>
		/// Open UI for Settings.
		/// </summary>
		private void buttonSettings_Click(object sender, System.EventArgs e)
		{
			// Opens the settings dialog on page 11 with the caller's soptDs; this form does not
			// merge it into the bound copy again afterwards.
			SolteVelParams soundingsParam = new SolteVelParams(soptDs);
			soundingsParam.DefaultPage(11);
			soundingsParam.ShowDialog();
		}

		/// <summary>
		/// Gets UI fields to use in calculation.
		/// </summary>
		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			this.npSOptionsDs1.AcceptChanges();
			GetFields();

            // Copies only these three columns from row 0, so both datasets need a CrossSection
            // row.
            soptDs.CrossSection[0].MarkingScale = this.npSOptionsDs1.CrossSection[0].MarkingScale;
            soptDs.CrossSection[0].Forward = this.npSOptionsDs1.CrossSection[0].Forward;
            soptDs.CrossSection[0].Backward = this.npSOptionsDs1.CrossSection[0].Backward;

            soptDs.AcceptChanges();
        }

		/// <summary>
		/// Form closes.
		/// </summary>
		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
		}

        /// <summary>
        /// OK is enabled only with at least one cross section and a non-empty trimmed project; for
        /// example, text "  " with three sections still disables it.
        /// </summary>
        private void chkButtonOK()
        {
            proj = comboBoxProjects.Text.Trim().ToUpper();
            
            if (this.NumberOfCrossSections < 1 || proj == string.Empty )
            {
                this.buttonOK.Enabled = false;
            }
            else
            {
                this.buttonOK.Enabled = true;
            }
            
        }

        /// <summary>
        /// Normalizes the project name and updates the OK button.
        /// </summary>
        private void comboBoxProjects_SelectedIndexChanged(object sender, EventArgs e)
        {
            proj = comboBoxProjects.Text.Trim().ToUpper();
            // An index of -1 means the text matches no list item, so the normalized form is
            // written back: " p12 " shows as "P12".
            if (comboBoxProjects.SelectedIndex == -1)
            {
                comboBoxProjects.Text = proj;
            }
            chkButtonOK();
        }

        /// <summary>
        /// Normalizes the project name and updates the OK button.
        /// </summary>
        private void comboBoxProjects_Validated(object sender, EventArgs e)
        {
            proj = comboBoxProjects.Text.Trim().ToUpper();
            if (comboBoxProjects.SelectedIndex == -1)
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

		private void CrossSection_Load(object sender, System.EventArgs e)
		{
			chkButtonOK();
		}

		#endregion UI event listeners

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CrossSection));
            this.labelCrossSectionProject = new System.Windows.Forms.Label();
            this.labelCSMarkingScale = new System.Windows.Forms.Label();
            this.labelForwardDistance = new System.Windows.Forms.Label();
            this.labelBackwardDistnce = new System.Windows.Forms.Label();
            this.textBoxMarkingScale = new System.Windows.Forms.TextBox();
            this.npSOptionsDs1 = new Cyvovo.Beldalio.SolteVel.Common.NpSOptionsDs();
            this.textBoxForward = new System.Windows.Forms.TextBox();
            this.textBoxBackward = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.listBoxRoadInformation = new System.Windows.Forms.ListBox();
            this.buttonSettings = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.comboBoxProjects = new System.Windows.Forms.ComboBox();
            ((System.ComponentModel.ISupportInitialize)(this.npSOptionsDs1)).BeginInit();
            this.SuspendLayout();
            // 
            // labelCrossSectionProject
            // 
            this.labelCrossSectionProject.AutoSize = true;
            this.labelCrossSectionProject.Location = new System.Drawing.Point(21, 24);
            this.labelCrossSectionProject.Name = "labelCrossSectionProject";
            this.labelCrossSectionProject.Size = new System.Drawing.Size(45, 13);
            this.labelCrossSectionProject.TabIndex = 0;
            this.labelCrossSectionProject.Text = "Projekti:";
            this.labelCrossSectionProject.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelCSMarkingScale
            // 
            this.labelCSMarkingScale.AutoSize = true;
            this.labelCSMarkingScale.Location = new System.Drawing.Point(21, 114);
            this.labelCSMarkingScale.Name = "labelCSMarkingScale";
            this.labelCSMarkingScale.Size = new System.Drawing.Size(117, 13);
            this.labelCSMarkingScale.TabIndex = 3;
            this.labelCSMarkingScale.Text = "Merkintöjen mittakaava";
            this.labelCSMarkingScale.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelForwardDistance
            // 
            this.labelForwardDistance.AutoSize = true;
            this.labelForwardDistance.Location = new System.Drawing.Point(21, 87);
            this.labelForwardDistance.Name = "labelForwardDistance";
            this.labelForwardDistance.Size = new System.Drawing.Size(131, 13);
            this.labelForwardDistance.TabIndex = 4;
            this.labelForwardDistance.Text = "Leikkaussyvyys eteen [m]:";
            this.labelForwardDistance.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelBackwardDistnce
            // 
            this.labelBackwardDistnce.AutoSize = true;
            this.labelBackwardDistnce.Location = new System.Drawing.Point(21, 61);
            this.labelBackwardDistnce.Name = "labelBackwardDistnce";
            this.labelBackwardDistnce.Size = new System.Drawing.Size(136, 13);
            this.labelBackwardDistnce.TabIndex = 5;
            this.labelBackwardDistnce.Text = "Leikkaussyvyys taakse [m]:";
            this.labelBackwardDistnce.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // textBoxMarkingScale
            // 
            this.textBoxMarkingScale.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.npSOptionsDs1, "CrossSection.MarkingScale", true, System.Windows.Forms.DataSourceUpdateMode.OnValidation, null, "N0"));
            this.textBoxMarkingScale.Location = new System.Drawing.Point(233, 111);
            this.textBoxMarkingScale.Name = "textBoxMarkingScale";
            this.textBoxMarkingScale.Size = new System.Drawing.Size(75, 20);
            this.textBoxMarkingScale.TabIndex = 3;
            // 
            // npSOptionsDs1
            // 
            this.npSOptionsDs1.DataSetName = "NpSOptionsDs";
            this.npSOptionsDs1.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // textBoxForward
            // 
            this.textBoxForward.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.npSOptionsDs1, "CrossSection.Forward", true, System.Windows.Forms.DataSourceUpdateMode.OnValidation, null, "N1"));
            this.textBoxForward.Location = new System.Drawing.Point(233, 84);
            this.textBoxForward.Name = "textBoxForward";
            this.textBoxForward.Size = new System.Drawing.Size(75, 20);
            this.textBoxForward.TabIndex = 2;
            // 
            // textBoxBackward
            // 
            this.textBoxBackward.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.npSOptionsDs1, "CrossSection.Backward", true, System.Windows.Forms.DataSourceUpdateMode.OnValidation, null, "N1"));
            this.textBoxBackward.Location = new System.Drawing.Point(233, 58);
            this.textBoxBackward.Name = "textBoxBackward";
            this.textBoxBackward.Size = new System.Drawing.Size(75, 20);
            this.textBoxBackward.TabIndex = 1;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(211, 114);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(16, 13);
            this.label5.TabIndex = 9;
            this.label5.Text = "1:";
            // 
            // listBoxRoadInformation
            // 
            this.listBoxRoadInformation.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top 
            | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listBoxRoadInformation.FormattingEnabled = true;
            this.listBoxRoadInformation.Location = new System.Drawing.Point(24, 153);
            this.listBoxRoadInformation.Name = "listBoxRoadInformation";
            this.listBoxRoadInformation.Size = new System.Drawing.Size(284, 82);
            this.listBoxRoadInformation.TabIndex = 10;
            this.listBoxRoadInformation.TabStop = false;
            // 
            // buttonSettings
            // 
            this.buttonSettings.Location = new System.Drawing.Point(233, 19);
            this.buttonSettings.Name = "buttonSettings";
            this.buttonSettings.Size = new System.Drawing.Size(75, 23);
            this.buttonSettings.TabIndex = 6;
            this.buttonSettings.Text = "Asetukset..";
            this.buttonSettings.UseVisualStyleBackColor = true;
            this.buttonSettings.Click += new System.EventHandler(this.buttonSettings_Click);
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(143, 252);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 4;
            this.buttonOK.Text = "Ok";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(233, 252);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 5;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // comboBoxProjects
            // 
            this.comboBoxProjects.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.comboBoxProjects.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.comboBoxProjects.FormattingEnabled = true;
            this.comboBoxProjects.Location = new System.Drawing.Point(96, 21);
            this.comboBoxProjects.Name = "comboBoxProjects";
            this.comboBoxProjects.Size = new System.Drawing.Size(94, 21);
            this.comboBoxProjects.TabIndex = 0;
            this.comboBoxProjects.SelectedIndexChanged += new System.EventHandler(this.comboBoxProjects_SelectedIndexChanged);
            this.comboBoxProjects.Validated += new System.EventHandler(this.comboBoxProjects_Validated);
            this.comboBoxProjects.TextChanged += new System.EventHandler(this.comboBoxProjects_TextChanged);
            // 
            // CrossSection
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(324, 294);
            this.Controls.Add(this.comboBoxProjects);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonSettings);
            this.Controls.Add(this.listBoxRoadInformation);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.textBoxBackward);
            this.Controls.Add(this.textBoxForward);
            this.Controls.Add(this.textBoxMarkingScale);
            this.Controls.Add(this.labelBackwardDistnce);
            this.Controls.Add(this.labelForwardDistance);
            this.Controls.Add(this.labelCSMarkingScale);
            this.Controls.Add(this.labelCrossSectionProject);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(332, 328);
            this.Name = "CrossSection";
            this.Text = "Tutkimukset poikkileikkauksiin";
            this.Load += new System.EventHandler(this.CrossSection_Load);
            ((System.ComponentModel.ISupportInitialize)(this.npSOptionsDs1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
