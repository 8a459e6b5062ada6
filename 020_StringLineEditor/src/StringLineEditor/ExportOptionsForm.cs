/*
 * Runs a modal dialog that edits export settings held in internal properties. The caller sets the
 * properties, then shows the form. Load copies each value into its control, and the OK click
 * copies every control back into the properties. Cancel skips that copy, so the properties keep
 * the values the caller set. InitializeComponent builds the controls and wires the Load, OK Click
 * and new-file CheckedChanged handlers.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace StringLineEditor
{
	public class ExportOptionsForm
		: Form
	{
		private IContainer components;
		private CheckBox checkBoxRemoveDuplicateTriangles;
		private RadioButton radioButtonAsAlignment;
		private RadioButton radioButtonAsSourceData;
		private CheckBox checkBoxEraseSurfaces;
		private Button buttonOk;
		private Button buttonCancel;
		private GroupBox groupBoxSaveMode;
		private CheckBox checkBoxEraseSourceData;
		private CheckBox checkBoxEraseIrregularLines;
		private TextBox textBoxSurfaceCode;
		private Label labelSurfaceCode;
		private CheckBox checkBoxNewFile;

		private TextBox textBoxCreatedBy;
		private TextBox textBoxCreatedByEmail;
		private TextBox textBoxProjectName;
		private TextBox textBoxCreatedByCompany;
		private TextBox textBoxProjectDesc;
		private TextBox textBoxCreatedByCompanyURL;

		private Label labelCreatedBy;
		private Label labelProjectName;
		private Label labelCreatedByEmail;
		private Label labelProjectDesc;
		private Label labelCreatedByCompany;
		private Label labelCreatedByCompanyURL;
		private TextBox textBoxCsEpsgName;
		private Label labelCsName;
		private GroupBox groupBoxCs;
		private GroupBox groupBoxCreatedBy;
		private TextBox textBoxCsVerName;
		private TextBox textBoxCsEpsgCode;
		private TextBox textBoxCsHorName;
		private Label labelVerName;
		private Label labelCsHorName;
		private Label labelEpsgCode;
		private GroupBox groupBoxProject;

		private Label labelSurfaceName;
		private TextBox textBoxSurfaceName;
		private GroupBox groupBoxPf;

		private TextBox textBoxPlanFeaturesName;
		private TextBox textBoxRoadwayDesc;
		private TextBox textBoxAlignmentRefs;
		private TextBox textBoxRoadwayName;

		private Label labelPlanFeatures;
		private Label labelAlignmentRefs;
		private Label labelRoadwayDesc;
		private Label labelRoadwayName;
		private GroupBox groupBoxIMCoding;
		private RadioButton radioButtonTerrainCoding;
		private RadioButton radioButtonInfraCoding;
		private RadioButton radioButtonSurfaceCoding;
		private CheckBox checkBoxIM3;

		/// <summary>
		/// These properties are the only channel between caller and dialog. They are read into the
		/// controls on Load and overwritten on OK, so assign them before the form loads.
		/// </summary>
		internal bool EraseSourceDataFromFile { get; set; }
		internal bool EraseIrregularLinesFromFile { get; set; }
		internal bool EraseSurfacesFromFile { get; set; }
		internal bool IsSourceData { get; set; }
		internal bool RemoveDuplicateTriangles { get; set; }
		internal string SurfaceCodingSystem { get; set; }
		internal string SurfaceCode { get; set; }
		internal string SurfaceName { get; set; }
		internal bool WriteNewFile { get; set; }
		internal bool IsIM3 { get; set; }

		internal string ProjectName { get; set; }
		internal string ProjectDesc { get; set; }
		internal string CreatedByName { get; set; }
		internal string CreatedByEmail { get; set; }
		internal string CreatedByCompany { get; set; }
		internal string CreatedByCompanyUrl { get; set; }
		internal string CsEpsgName { get; set; }
		internal string CsEpsgCode { get; set; }
		internal string CsHorizontalName { get; set; }
		internal string CsVerticalName { get; set; }
		internal bool UseRoadway { get; private set; }
		internal string RoadwayName { get; set; }
		internal string AlignmentRefs { get; set; }
		internal string RoadwayDesc { get; set; }
		internal string PlanFeaturesName { get; set; }

		/// <summary>
		/// InitializeComponent must run first, because it creates every control the handlers touch
		/// and attaches the handlers themselves.
		/// </summary>
		public ExportOptionsForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Fills the controls from the properties. A string property left null shows as an empty
		/// box, because a WinForms Text setter stores null as an empty string, so null comes back
		/// as "" after OK.
		/// </summary>
		private void ExportStringOptionsForm_Load(object sender, EventArgs e)
		{
			this.checkBoxEraseSourceData.Checked = this.EraseSourceDataFromFile;
			this.checkBoxEraseIrregularLines.Checked = this.EraseIrregularLinesFromFile;
			this.checkBoxEraseSurfaces.Checked = this.EraseSurfacesFromFile;
			this.checkBoxRemoveDuplicateTriangles.Checked = this.RemoveDuplicateTriangles;
			// The two save-mode radio buttons share a group box, so checking one clears the other.
			// False selects the alignment button.
			if (this.IsSourceData)
				this.radioButtonAsSourceData.Checked = true;
			else
				this.radioButtonAsAlignment.Checked = true;

			// An exact match picks InfraCoding or TerrainCoding. Any other value, including null,
			// falls through to SurfaceCoding.
			if (this.SurfaceCodingSystem == Settings.SurfaceCodingSystemInfraCoding)
				this.radioButtonInfraCoding.Checked = true;
			else if (this.SurfaceCodingSystem == Settings.SurfaceCodingSystemTerrainCoding)
				this.radioButtonTerrainCoding.Checked = true;
			else
				this.radioButtonSurfaceCoding.Checked = true;

			this.textBoxSurfaceCode.Text = this.SurfaceCode;
			this.textBoxSurfaceName.Text = this.SurfaceName;
			// Assigning true raises CheckedChanged and disables the erase options. Assigning false
			// over the initial false raises nothing, and the options stay enabled as built.
			this.checkBoxNewFile.Checked = this.WriteNewFile;
			this.checkBoxIM3.Checked = this.IsIM3;

			this.textBoxProjectName.Text = this.ProjectName;
			this.textBoxProjectDesc.Text = this.ProjectDesc;
			this.textBoxCreatedBy.Text = this.CreatedByName;
			this.textBoxCreatedByEmail.Text = this.CreatedByEmail;
			this.textBoxCreatedByCompany.Text = this.CreatedByCompany;
			this.textBoxCreatedByCompanyURL.Text = this.CreatedByCompanyUrl;
			this.textBoxCsEpsgName.Text = this.CsEpsgName;
			this.textBoxCsHorName.Text = this.CsHorizontalName;
			this.textBoxCsVerName.Text = this.CsVerticalName;
			this.textBoxCsEpsgCode.Text = this.CsEpsgCode;
			this.textBoxRoadwayName.Text = this.RoadwayName;
			this.textBoxRoadwayDesc.Text = this.RoadwayDesc;
			this.textBoxAlignmentRefs.Text = this.AlignmentRefs;
			this.textBoxPlanFeaturesName.Text = this.PlanFeaturesName;
		}

		/// <summary>
		/// Runs before the dialog closes, because buttonOk carries DialogResult.OK. Every property
		/// is written back, whether or not the user changed its control.
		/// </summary>
		private void buttonOk_Click(object sender, EventArgs e)
		{
			// Disabled checkboxes keep their Checked state, so these flags are copied even when a
			// new file is chosen.
			this.EraseSourceDataFromFile = this.checkBoxEraseSourceData.Checked;
			this.EraseIrregularLinesFromFile = this.checkBoxEraseIrregularLines.Checked;
			this.EraseSurfacesFromFile = this.checkBoxEraseSurfaces.Checked;
			this.RemoveDuplicateTriangles = this.checkBoxRemoveDuplicateTriangles.Checked;
			// Only the source-data button is read. When it is not checked, the alignment button is
			// assumed.
			this.IsSourceData = this.radioButtonAsSourceData.Checked;
			// Maps the checked radio back to a Settings constant. If the caller passed "xyz", Load
			// checks SurfaceCoding, and OK returns Settings.SurfaceCodingSystemSurfaceCoding.
			this.SurfaceCodingSystem = this.radioButtonInfraCoding.Checked ?
				Settings.SurfaceCodingSystemInfraCoding : (this.radioButtonTerrainCoding.Checked ?
				Settings.SurfaceCodingSystemTerrainCoding : Settings.SurfaceCodingSystemSurfaceCoding);
			this.SurfaceCode = this.textBoxSurfaceCode.Text;
			this.SurfaceName = this.textBoxSurfaceName.Text;

			this.WriteNewFile = this.checkBoxNewFile.Checked;
			this.IsIM3 = this.checkBoxIM3.Checked;

			this.ProjectName = this.textBoxProjectName.Text;
			this.ProjectDesc = this.textBoxProjectDesc.Text;
			this.CreatedByName = this.textBoxCreatedBy.Text;
			this.CreatedByEmail = this.textBoxCreatedByEmail.Text;
			this.CreatedByCompany = this.textBoxCreatedByCompany.Text;
			this.CreatedByCompanyUrl = this.textBoxCreatedByCompanyURL.Text;
			this.CsEpsgName = this.textBoxCsEpsgName.Text;
			this.CsHorizontalName = this.textBoxCsHorName.Text;
			this.CsVerticalName = this.textBoxCsVerName.Text;
			this.CsEpsgCode = this.textBoxCsEpsgCode.Text;

			this.RoadwayName = this.textBoxRoadwayName.Text;
			this.RoadwayDesc = this.textBoxRoadwayDesc.Text;
			this.AlignmentRefs = this.textBoxAlignmentRefs.Text;
			this.PlanFeaturesName = this.textBoxPlanFeaturesName.Text;
		}

		/// <summary>
		/// Writing a new file makes the erase and duplicate-removal options inapplicable, so the
		/// four options are disabled while it is checked and re-enabled when it is cleared.
		/// </summary>
		private void checkBoxNewFile_CheckedChanged(object sender, EventArgs e)
		{
			var newFile = this.checkBoxNewFile.Checked;

			this.checkBoxEraseSourceData.Enabled = !newFile;
			this.checkBoxEraseIrregularLines.Enabled = !newFile;
			this.checkBoxEraseSurfaces.Enabled = !newFile;
			this.checkBoxRemoveDuplicateTriangles.Enabled = !newFile;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// The container is disposed only on an explicit Dispose and only when one exists. The
			// base call still runs in every case.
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExportOptionsForm));
            this.checkBoxRemoveDuplicateTriangles = new System.Windows.Forms.CheckBox();
            this.radioButtonAsAlignment = new System.Windows.Forms.RadioButton();
            this.radioButtonAsSourceData = new System.Windows.Forms.RadioButton();
            this.checkBoxEraseSurfaces = new System.Windows.Forms.CheckBox();
            this.buttonOk = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.groupBoxSaveMode = new System.Windows.Forms.GroupBox();
            this.checkBoxEraseSourceData = new System.Windows.Forms.CheckBox();
            this.checkBoxEraseIrregularLines = new System.Windows.Forms.CheckBox();
            this.textBoxSurfaceCode = new System.Windows.Forms.TextBox();
            this.labelSurfaceCode = new System.Windows.Forms.Label();
            this.checkBoxNewFile = new System.Windows.Forms.CheckBox();
            this.textBoxCreatedBy = new System.Windows.Forms.TextBox();
            this.textBoxCreatedByEmail = new System.Windows.Forms.TextBox();
            this.textBoxProjectName = new System.Windows.Forms.TextBox();
            this.textBoxCreatedByCompany = new System.Windows.Forms.TextBox();
            this.textBoxProjectDesc = new System.Windows.Forms.TextBox();
            this.textBoxCreatedByCompanyURL = new System.Windows.Forms.TextBox();
            this.labelCreatedBy = new System.Windows.Forms.Label();
            this.labelProjectName = new System.Windows.Forms.Label();
            this.labelCreatedByEmail = new System.Windows.Forms.Label();
            this.labelProjectDesc = new System.Windows.Forms.Label();
            this.labelCreatedByCompany = new System.Windows.Forms.Label();
            this.labelCreatedByCompanyURL = new System.Windows.Forms.Label();
            this.textBoxCsEpsgName = new System.Windows.Forms.TextBox();
            this.labelCsName = new System.Windows.Forms.Label();
            this.groupBoxCs = new System.Windows.Forms.GroupBox();
            this.textBoxCsVerName = new System.Windows.Forms.TextBox();
            this.textBoxCsEpsgCode = new System.Windows.Forms.TextBox();
            this.textBoxCsHorName = new System.Windows.Forms.TextBox();
            this.labelVerName = new System.Windows.Forms.Label();
            this.labelCsHorName = new System.Windows.Forms.Label();
            this.labelEpsgCode = new System.Windows.Forms.Label();
            this.groupBoxCreatedBy = new System.Windows.Forms.GroupBox();
            this.groupBoxProject = new System.Windows.Forms.GroupBox();
            this.labelSurfaceName = new System.Windows.Forms.Label();
            this.textBoxSurfaceName = new System.Windows.Forms.TextBox();
            this.groupBoxPf = new System.Windows.Forms.GroupBox();
            this.textBoxPlanFeaturesName = new System.Windows.Forms.TextBox();
            this.textBoxRoadwayDesc = new System.Windows.Forms.TextBox();
            this.textBoxAlignmentRefs = new System.Windows.Forms.TextBox();
            this.textBoxRoadwayName = new System.Windows.Forms.TextBox();
            this.labelPlanFeatures = new System.Windows.Forms.Label();
            this.labelAlignmentRefs = new System.Windows.Forms.Label();
            this.labelRoadwayDesc = new System.Windows.Forms.Label();
            this.labelRoadwayName = new System.Windows.Forms.Label();
            this.groupBoxIMCoding = new System.Windows.Forms.GroupBox();
            this.radioButtonTerrainCoding = new System.Windows.Forms.RadioButton();
            this.radioButtonInfraCoding = new System.Windows.Forms.RadioButton();
            this.radioButtonSurfaceCoding = new System.Windows.Forms.RadioButton();
            this.checkBoxIM3 = new System.Windows.Forms.CheckBox();
            this.groupBoxSaveMode.SuspendLayout();
            this.groupBoxCs.SuspendLayout();
            this.groupBoxCreatedBy.SuspendLayout();
            this.groupBoxProject.SuspendLayout();
            this.groupBoxPf.SuspendLayout();
            this.groupBoxIMCoding.SuspendLayout();
            this.SuspendLayout();
            // 
            // checkBoxRemoveDuplicateTriangles
            // 
            this.checkBoxRemoveDuplicateTriangles.AutoSize = true;
            this.checkBoxRemoveDuplicateTriangles.Location = new System.Drawing.Point(245, 81);
            this.checkBoxRemoveDuplicateTriangles.Name = "checkBoxRemoveDuplicateTriangles";
            this.checkBoxRemoveDuplicateTriangles.Size = new System.Drawing.Size(210, 17);
            this.checkBoxRemoveDuplicateTriangles.TabIndex = 9;
            this.checkBoxRemoveDuplicateTriangles.Text = "Poista päällekkäiset kolmiot tiedostosta";
            this.checkBoxRemoveDuplicateTriangles.UseVisualStyleBackColor = true;
            // 
            // radioButtonAsAlignment
            // 
            this.radioButtonAsAlignment.AutoSize = true;
            this.radioButtonAsAlignment.Location = new System.Drawing.Point(6, 19);
            this.radioButtonAsAlignment.Name = "radioButtonAsAlignment";
            this.radioButtonAsAlignment.Size = new System.Drawing.Size(148, 17);
            this.radioButtonAsAlignment.TabIndex = 4;
            this.radioButtonAsAlignment.TabStop = true;
            this.radioButtonAsAlignment.Text = "Viivamalliksi (IrregularLine)";
            this.radioButtonAsAlignment.UseVisualStyleBackColor = true;
            // 
            // radioButtonAsSourceData
            // 
            this.radioButtonAsSourceData.AutoSize = true;
            this.radioButtonAsSourceData.Location = new System.Drawing.Point(6, 42);
            this.radioButtonAsSourceData.Name = "radioButtonAsSourceData";
            this.radioButtonAsSourceData.Size = new System.Drawing.Size(190, 17);
            this.radioButtonAsSourceData.TabIndex = 5;
            this.radioButtonAsSourceData.TabStop = true;
            this.radioButtonAsSourceData.Text = "Pintamallin lähtötiedoksi (Breakline)";
            this.radioButtonAsSourceData.UseVisualStyleBackColor = true;
            // 
            // checkBoxEraseSurfaces
            // 
            this.checkBoxEraseSurfaces.AutoSize = true;
            this.checkBoxEraseSurfaces.Location = new System.Drawing.Point(245, 58);
            this.checkBoxEraseSurfaces.Name = "checkBoxEraseSurfaces";
            this.checkBoxEraseSurfaces.Size = new System.Drawing.Size(155, 17);
            this.checkBoxEraseSurfaces.TabIndex = 8;
            this.checkBoxEraseSurfaces.Text = "Poista pintamalli tiedostosta";
            this.checkBoxEraseSurfaces.UseVisualStyleBackColor = true;
            // 
            // buttonOk
            // 
            this.buttonOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOk.Location = new System.Drawing.Point(28, 696);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(75, 23);
            this.buttonOk.TabIndex = 40;
            this.buttonOk.Text = "Ok";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(109, 696);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 41;
            this.buttonCancel.Text = "Peruutus";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // groupBoxSaveMode
            // 
            this.groupBoxSaveMode.Controls.Add(this.radioButtonAsAlignment);
            this.groupBoxSaveMode.Controls.Add(this.radioButtonAsSourceData);
            this.groupBoxSaveMode.Location = new System.Drawing.Point(12, 43);
            this.groupBoxSaveMode.Name = "groupBoxSaveMode";
            this.groupBoxSaveMode.Size = new System.Drawing.Size(216, 68);
            this.groupBoxSaveMode.TabIndex = 3;
            this.groupBoxSaveMode.TabStop = false;
            this.groupBoxSaveMode.Text = "Taiteviivojen tallennuspaikka tiedostossa";
            // 
            // checkBoxEraseSourceData
            // 
            this.checkBoxEraseSourceData.AutoSize = true;
            this.checkBoxEraseSourceData.Location = new System.Drawing.Point(245, 35);
            this.checkBoxEraseSourceData.Name = "checkBoxEraseSourceData";
            this.checkBoxEraseSourceData.Size = new System.Drawing.Size(207, 17);
            this.checkBoxEraseSourceData.TabIndex = 7;
            this.checkBoxEraseSourceData.Text = "Poista pintamallin lähtötieto tiedostosta";
            this.checkBoxEraseSourceData.UseVisualStyleBackColor = true;
            // 
            // checkBoxEraseIrregularLines
            // 
            this.checkBoxEraseIrregularLines.AutoSize = true;
            this.checkBoxEraseIrregularLines.Location = new System.Drawing.Point(245, 12);
            this.checkBoxEraseIrregularLines.Name = "checkBoxEraseIrregularLines";
            this.checkBoxEraseIrregularLines.Size = new System.Drawing.Size(154, 17);
            this.checkBoxEraseIrregularLines.TabIndex = 6;
            this.checkBoxEraseIrregularLines.Text = "Poista viivamalli tiedostosta";
            this.checkBoxEraseIrregularLines.UseVisualStyleBackColor = true;
            // 
            // textBoxSurfaceCode
            // 
            this.textBoxSurfaceCode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxSurfaceCode.Location = new System.Drawing.Point(130, 120);
            this.textBoxSurfaceCode.Name = "textBoxSurfaceCode";
            this.textBoxSurfaceCode.Size = new System.Drawing.Size(143, 20);
            this.textBoxSurfaceCode.TabIndex = 10;
            // 
            // labelSurfaceCode
            // 
            this.labelSurfaceCode.AutoSize = true;
            this.labelSurfaceCode.Location = new System.Drawing.Point(18, 120);
            this.labelSurfaceCode.Name = "labelSurfaceCode";
            this.labelSurfaceCode.Size = new System.Drawing.Size(63, 13);
            this.labelSurfaceCode.TabIndex = 10;
            this.labelSurfaceCode.Text = "Pintakoodi :";
            // 
            // checkBoxNewFile
            // 
            this.checkBoxNewFile.AutoSize = true;
            this.checkBoxNewFile.Location = new System.Drawing.Point(17, 12);
            this.checkBoxNewFile.Name = "checkBoxNewFile";
            this.checkBoxNewFile.Size = new System.Drawing.Size(119, 17);
            this.checkBoxNewFile.TabIndex = 1;
            this.checkBoxNewFile.Text = "Kirjoita uusi tiedosto";
            this.checkBoxNewFile.UseVisualStyleBackColor = true;
            this.checkBoxNewFile.CheckedChanged += new System.EventHandler(this.checkBoxNewFile_CheckedChanged);
            // 
            // textBoxCreatedBy
            // 
            this.textBoxCreatedBy.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxCreatedBy.Location = new System.Drawing.Point(115, 19);
            this.textBoxCreatedBy.Name = "textBoxCreatedBy";
            this.textBoxCreatedBy.Size = new System.Drawing.Size(308, 20);
            this.textBoxCreatedBy.TabIndex = 21;
            // 
            // textBoxCreatedByEmail
            // 
            this.textBoxCreatedByEmail.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxCreatedByEmail.Location = new System.Drawing.Point(115, 45);
            this.textBoxCreatedByEmail.Name = "textBoxCreatedByEmail";
            this.textBoxCreatedByEmail.Size = new System.Drawing.Size(308, 20);
            this.textBoxCreatedByEmail.TabIndex = 22;
            // 
            // textBoxProjectName
            // 
            this.textBoxProjectName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxProjectName.Location = new System.Drawing.Point(115, 20);
            this.textBoxProjectName.Name = "textBoxProjectName";
            this.textBoxProjectName.Size = new System.Drawing.Size(308, 20);
            this.textBoxProjectName.TabIndex = 19;
            // 
            // textBoxCreatedByCompany
            // 
            this.textBoxCreatedByCompany.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxCreatedByCompany.Location = new System.Drawing.Point(115, 74);
            this.textBoxCreatedByCompany.Name = "textBoxCreatedByCompany";
            this.textBoxCreatedByCompany.Size = new System.Drawing.Size(308, 20);
            this.textBoxCreatedByCompany.TabIndex = 23;
            // 
            // textBoxProjectDesc
            // 
            this.textBoxProjectDesc.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxProjectDesc.Location = new System.Drawing.Point(115, 47);
            this.textBoxProjectDesc.Name = "textBoxProjectDesc";
            this.textBoxProjectDesc.Size = new System.Drawing.Size(308, 20);
            this.textBoxProjectDesc.TabIndex = 20;
            // 
            // textBoxCreatedByCompanyURL
            // 
            this.textBoxCreatedByCompanyURL.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxCreatedByCompanyURL.Location = new System.Drawing.Point(115, 100);
            this.textBoxCreatedByCompanyURL.Name = "textBoxCreatedByCompanyURL";
            this.textBoxCreatedByCompanyURL.Size = new System.Drawing.Size(308, 20);
            this.textBoxCreatedByCompanyURL.TabIndex = 24;
            // 
            // labelCreatedBy
            // 
            this.labelCreatedBy.AutoSize = true;
            this.labelCreatedBy.Location = new System.Drawing.Point(6, 22);
            this.labelCreatedBy.Name = "labelCreatedBy";
            this.labelCreatedBy.Size = new System.Drawing.Size(33, 13);
            this.labelCreatedBy.TabIndex = 21;
            this.labelCreatedBy.Text = "Nimi :";
            // 
            // labelProjectName
            // 
            this.labelProjectName.AutoSize = true;
            this.labelProjectName.Location = new System.Drawing.Point(6, 23);
            this.labelProjectName.Name = "labelProjectName";
            this.labelProjectName.Size = new System.Drawing.Size(33, 13);
            this.labelProjectName.TabIndex = 19;
            this.labelProjectName.Text = "Nimi :";
            // 
            // labelCreatedByEmail
            // 
            this.labelCreatedByEmail.AutoSize = true;
            this.labelCreatedByEmail.Location = new System.Drawing.Point(6, 48);
            this.labelCreatedByEmail.Name = "labelCreatedByEmail";
            this.labelCreatedByEmail.Size = new System.Drawing.Size(66, 13);
            this.labelCreatedByEmail.TabIndex = 22;
            this.labelCreatedByEmail.Text = "Sähköposti :";
            // 
            // labelProjectDesc
            // 
            this.labelProjectDesc.AutoSize = true;
            this.labelProjectDesc.Location = new System.Drawing.Point(6, 50);
            this.labelProjectDesc.Name = "labelProjectDesc";
            this.labelProjectDesc.Size = new System.Drawing.Size(49, 13);
            this.labelProjectDesc.TabIndex = 20;
            this.labelProjectDesc.Text = "Kuvaus :";
            // 
            // labelCreatedByCompany
            // 
            this.labelCreatedByCompany.AutoSize = true;
            this.labelCreatedByCompany.Location = new System.Drawing.Point(6, 77);
            this.labelCreatedByCompany.Name = "labelCreatedByCompany";
            this.labelCreatedByCompany.Size = new System.Drawing.Size(72, 13);
            this.labelCreatedByCompany.TabIndex = 23;
            this.labelCreatedByCompany.Text = "Organisaatio :";
            // 
            // labelCreatedByCompanyURL
            // 
            this.labelCreatedByCompanyURL.AutoSize = true;
            this.labelCreatedByCompanyURL.Location = new System.Drawing.Point(6, 103);
            this.labelCreatedByCompanyURL.Name = "labelCreatedByCompanyURL";
            this.labelCreatedByCompanyURL.Size = new System.Drawing.Size(103, 13);
            this.labelCreatedByCompanyURL.TabIndex = 24;
            this.labelCreatedByCompanyURL.Text = "Organisaation URL :";
            // 
            // textBoxCsEpsgName
            // 
            this.textBoxCsEpsgName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxCsEpsgName.Location = new System.Drawing.Point(118, 23);
            this.textBoxCsEpsgName.Name = "textBoxCsEpsgName";
            this.textBoxCsEpsgName.Size = new System.Drawing.Size(308, 20);
            this.textBoxCsEpsgName.TabIndex = 25;
            // 
            // labelCsName
            // 
            this.labelCsName.AutoSize = true;
            this.labelCsName.Location = new System.Drawing.Point(5, 26);
            this.labelCsName.Name = "labelCsName";
            this.labelCsName.Size = new System.Drawing.Size(63, 13);
            this.labelCsName.TabIndex = 25;
            this.labelCsName.Text = "EPSG-nimi :";
            // 
            // groupBoxCs
            // 
            this.groupBoxCs.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxCs.Controls.Add(this.textBoxCsVerName);
            this.groupBoxCs.Controls.Add(this.textBoxCsEpsgCode);
            this.groupBoxCs.Controls.Add(this.textBoxCsHorName);
            this.groupBoxCs.Controls.Add(this.textBoxCsEpsgName);
            this.groupBoxCs.Controls.Add(this.labelVerName);
            this.groupBoxCs.Controls.Add(this.labelCsHorName);
            this.groupBoxCs.Controls.Add(this.labelEpsgCode);
            this.groupBoxCs.Controls.Add(this.labelCsName);
            this.groupBoxCs.Location = new System.Drawing.Point(9, 410);
            this.groupBoxCs.Name = "groupBoxCs";
            this.groupBoxCs.Size = new System.Drawing.Size(432, 133);
            this.groupBoxCs.TabIndex = 25;
            this.groupBoxCs.TabStop = false;
            this.groupBoxCs.Text = "Koordinaatisto";
            // 
            // textBoxCsVerName
            // 
            this.textBoxCsVerName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxCsVerName.Location = new System.Drawing.Point(118, 103);
            this.textBoxCsVerName.Name = "textBoxCsVerName";
            this.textBoxCsVerName.Size = new System.Drawing.Size(308, 20);
            this.textBoxCsVerName.TabIndex = 28;
            // 
            // textBoxCsEpsgCode
            // 
            this.textBoxCsEpsgCode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxCsEpsgCode.Location = new System.Drawing.Point(118, 50);
            this.textBoxCsEpsgCode.Name = "textBoxCsEpsgCode";
            this.textBoxCsEpsgCode.Size = new System.Drawing.Size(308, 20);
            this.textBoxCsEpsgCode.TabIndex = 26;
            // 
            // textBoxCsHorName
            // 
            this.textBoxCsHorName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxCsHorName.Location = new System.Drawing.Point(118, 76);
            this.textBoxCsHorName.Name = "textBoxCsHorName";
            this.textBoxCsHorName.Size = new System.Drawing.Size(308, 20);
            this.textBoxCsHorName.TabIndex = 27;
            // 
            // labelVerName
            // 
            this.labelVerName.AutoSize = true;
            this.labelVerName.Location = new System.Drawing.Point(6, 106);
            this.labelVerName.Name = "labelVerName";
            this.labelVerName.Size = new System.Drawing.Size(101, 13);
            this.labelVerName.TabIndex = 28;
            this.labelVerName.Text = "Korkeusjärjestelmä :";
            // 
            // labelCsHorName
            // 
            this.labelCsHorName.AutoSize = true;
            this.labelCsHorName.Location = new System.Drawing.Point(6, 79);
            this.labelCsHorName.Name = "labelCsHorName";
            this.labelCsHorName.Size = new System.Drawing.Size(103, 13);
            this.labelCsHorName.TabIndex = 27;
            this.labelCsHorName.Text = "Tasokoordinaatisto :";
            // 
            // labelEpsgCode
            // 
            this.labelEpsgCode.AutoSize = true;
            this.labelEpsgCode.Location = new System.Drawing.Point(6, 53);
            this.labelEpsgCode.Name = "labelEpsgCode";
            this.labelEpsgCode.Size = new System.Drawing.Size(71, 13);
            this.labelEpsgCode.TabIndex = 26;
            this.labelEpsgCode.Text = "EPSG-koodi :";
            // 
            // groupBoxCreatedBy
            // 
            this.groupBoxCreatedBy.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxCreatedBy.Controls.Add(this.labelCreatedByEmail);
            this.groupBoxCreatedBy.Controls.Add(this.textBoxCreatedBy);
            this.groupBoxCreatedBy.Controls.Add(this.labelCreatedBy);
            this.groupBoxCreatedBy.Controls.Add(this.textBoxCreatedByEmail);
            this.groupBoxCreatedBy.Controls.Add(this.labelCreatedByCompanyURL);
            this.groupBoxCreatedBy.Controls.Add(this.textBoxCreatedByCompany);
            this.groupBoxCreatedBy.Controls.Add(this.textBoxCreatedByCompanyURL);
            this.groupBoxCreatedBy.Controls.Add(this.labelCreatedByCompany);
            this.groupBoxCreatedBy.Location = new System.Drawing.Point(9, 270);
            this.groupBoxCreatedBy.Name = "groupBoxCreatedBy";
            this.groupBoxCreatedBy.Size = new System.Drawing.Size(429, 134);
            this.groupBoxCreatedBy.TabIndex = 21;
            this.groupBoxCreatedBy.TabStop = false;
            this.groupBoxCreatedBy.Text = "Tekijä";
            // 
            // groupBoxProject
            // 
            this.groupBoxProject.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxProject.Controls.Add(this.labelProjectDesc);
            this.groupBoxProject.Controls.Add(this.textBoxProjectName);
            this.groupBoxProject.Controls.Add(this.textBoxProjectDesc);
            this.groupBoxProject.Controls.Add(this.labelProjectName);
            this.groupBoxProject.Location = new System.Drawing.Point(9, 191);
            this.groupBoxProject.Name = "groupBoxProject";
            this.groupBoxProject.Size = new System.Drawing.Size(429, 73);
            this.groupBoxProject.TabIndex = 18;
            this.groupBoxProject.TabStop = false;
            this.groupBoxProject.Text = "Projekti";
            // 
            // labelSurfaceName
            // 
            this.labelSurfaceName.AutoSize = true;
            this.labelSurfaceName.Location = new System.Drawing.Point(17, 147);
            this.labelSurfaceName.Name = "labelSurfaceName";
            this.labelSurfaceName.Size = new System.Drawing.Size(67, 13);
            this.labelSurfaceName.TabIndex = 11;
            this.labelSurfaceName.Text = "Pinnan nimi :";
            // 
            // textBoxSurfaceName
            // 
            this.textBoxSurfaceName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxSurfaceName.Location = new System.Drawing.Point(130, 147);
            this.textBoxSurfaceName.Name = "textBoxSurfaceName";
            this.textBoxSurfaceName.Size = new System.Drawing.Size(143, 20);
            this.textBoxSurfaceName.TabIndex = 11;
            // 
            // groupBoxPf
            // 
            this.groupBoxPf.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxPf.Controls.Add(this.textBoxPlanFeaturesName);
            this.groupBoxPf.Controls.Add(this.textBoxRoadwayDesc);
            this.groupBoxPf.Controls.Add(this.textBoxAlignmentRefs);
            this.groupBoxPf.Controls.Add(this.textBoxRoadwayName);
            this.groupBoxPf.Controls.Add(this.labelPlanFeatures);
            this.groupBoxPf.Controls.Add(this.labelAlignmentRefs);
            this.groupBoxPf.Controls.Add(this.labelRoadwayDesc);
            this.groupBoxPf.Controls.Add(this.labelRoadwayName);
            this.groupBoxPf.Location = new System.Drawing.Point(9, 549);
            this.groupBoxPf.Name = "groupBoxPf";
            this.groupBoxPf.Size = new System.Drawing.Size(432, 138);
            this.groupBoxPf.TabIndex = 29;
            this.groupBoxPf.TabStop = false;
            this.groupBoxPf.Text = "Väylävarusteet";
            // 
            // textBoxPlanFeaturesName
            // 
            this.textBoxPlanFeaturesName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxPlanFeaturesName.Location = new System.Drawing.Point(118, 104);
            this.textBoxPlanFeaturesName.Name = "textBoxPlanFeaturesName";
            this.textBoxPlanFeaturesName.Size = new System.Drawing.Size(308, 20);
            this.textBoxPlanFeaturesName.TabIndex = 36;
            // 
            // textBoxRoadwayDesc
            // 
            this.textBoxRoadwayDesc.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxRoadwayDesc.Location = new System.Drawing.Point(118, 51);
            this.textBoxRoadwayDesc.Name = "textBoxRoadwayDesc";
            this.textBoxRoadwayDesc.Size = new System.Drawing.Size(308, 20);
            this.textBoxRoadwayDesc.TabIndex = 30;
            // 
            // textBoxAlignmentRefs
            // 
            this.textBoxAlignmentRefs.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxAlignmentRefs.Location = new System.Drawing.Point(118, 77);
            this.textBoxAlignmentRefs.Name = "textBoxAlignmentRefs";
            this.textBoxAlignmentRefs.Size = new System.Drawing.Size(308, 20);
            this.textBoxAlignmentRefs.TabIndex = 35;
            // 
            // textBoxRoadwayName
            // 
            this.textBoxRoadwayName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxRoadwayName.Location = new System.Drawing.Point(118, 24);
            this.textBoxRoadwayName.Name = "textBoxRoadwayName";
            this.textBoxRoadwayName.Size = new System.Drawing.Size(308, 20);
            this.textBoxRoadwayName.TabIndex = 29;
            // 
            // labelPlanFeatures
            // 
            this.labelPlanFeatures.AutoSize = true;
            this.labelPlanFeatures.Location = new System.Drawing.Point(6, 107);
            this.labelPlanFeatures.Name = "labelPlanFeatures";
            this.labelPlanFeatures.Size = new System.Drawing.Size(90, 13);
            this.labelPlanFeatures.TabIndex = 36;
            this.labelPlanFeatures.Text = "Kohdekokoelma :";
            // 
            // labelAlignmentRefs
            // 
            this.labelAlignmentRefs.AutoSize = true;
            this.labelAlignmentRefs.Location = new System.Drawing.Point(6, 80);
            this.labelAlignmentRefs.Name = "labelAlignmentRefs";
            this.labelAlignmentRefs.Size = new System.Drawing.Size(85, 13);
            this.labelAlignmentRefs.TabIndex = 35;
            this.labelAlignmentRefs.Text = "Väylägeometria :";
            // 
            // labelRoadwayDesc
            // 
            this.labelRoadwayDesc.AutoSize = true;
            this.labelRoadwayDesc.Location = new System.Drawing.Point(6, 54);
            this.labelRoadwayDesc.Name = "labelRoadwayDesc";
            this.labelRoadwayDesc.Size = new System.Drawing.Size(83, 13);
            this.labelRoadwayDesc.TabIndex = 30;
            this.labelRoadwayDesc.Text = "Väylän kuvaus :";
            // 
            // labelRoadwayName
            // 
            this.labelRoadwayName.AutoSize = true;
            this.labelRoadwayName.Location = new System.Drawing.Point(5, 27);
            this.labelRoadwayName.Name = "labelRoadwayName";
            this.labelRoadwayName.Size = new System.Drawing.Size(66, 13);
            this.labelRoadwayName.TabIndex = 29;
            this.labelRoadwayName.Text = "Väylän nimi :";
            // 
            // groupBoxIMCoding
            // 
            this.groupBoxIMCoding.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxIMCoding.Controls.Add(this.radioButtonTerrainCoding);
            this.groupBoxIMCoding.Controls.Add(this.radioButtonInfraCoding);
            this.groupBoxIMCoding.Controls.Add(this.radioButtonSurfaceCoding);
            this.groupBoxIMCoding.Location = new System.Drawing.Point(282, 104);
            this.groupBoxIMCoding.Name = "groupBoxIMCoding";
            this.groupBoxIMCoding.Size = new System.Drawing.Size(160, 81);
            this.groupBoxIMCoding.TabIndex = 15;
            this.groupBoxIMCoding.TabStop = false;
            this.groupBoxIMCoding.Text = "Koodaus";
            // 
            // radioButtonTerrainCoding
            // 
            this.radioButtonTerrainCoding.AutoSize = true;
            this.radioButtonTerrainCoding.Location = new System.Drawing.Point(6, 56);
            this.radioButtonTerrainCoding.Name = "radioButtonTerrainCoding";
            this.radioButtonTerrainCoding.Size = new System.Drawing.Size(91, 17);
            this.radioButtonTerrainCoding.TabIndex = 18;
            this.radioButtonTerrainCoding.TabStop = true;
            this.radioButtonTerrainCoding.Text = "TerrainCoding";
            this.radioButtonTerrainCoding.UseVisualStyleBackColor = true;
            // 
            // radioButtonInfraCoding
            // 
            this.radioButtonInfraCoding.AutoSize = true;
            this.radioButtonInfraCoding.Location = new System.Drawing.Point(6, 38);
            this.radioButtonInfraCoding.Name = "radioButtonInfraCoding";
            this.radioButtonInfraCoding.Size = new System.Drawing.Size(79, 17);
            this.radioButtonInfraCoding.TabIndex = 17;
            this.radioButtonInfraCoding.TabStop = true;
            this.radioButtonInfraCoding.Text = "InfraCoding";
            this.radioButtonInfraCoding.UseVisualStyleBackColor = true;
            // 
            // radioButtonSurfaceCoding
            // 
            this.radioButtonSurfaceCoding.AutoSize = true;
            this.radioButtonSurfaceCoding.Location = new System.Drawing.Point(6, 19);
            this.radioButtonSurfaceCoding.Name = "radioButtonSurfaceCoding";
            this.radioButtonSurfaceCoding.Size = new System.Drawing.Size(95, 17);
            this.radioButtonSurfaceCoding.TabIndex = 16;
            this.radioButtonSurfaceCoding.TabStop = true;
            this.radioButtonSurfaceCoding.Text = "SurfaceCoding";
            this.radioButtonSurfaceCoding.UseVisualStyleBackColor = true;
            // 
            // checkBoxIM3
            // 
            this.checkBoxIM3.AutoSize = true;
            this.checkBoxIM3.Location = new System.Drawing.Point(143, 12);
            this.checkBoxIM3.Name = "checkBoxIM3";
            this.checkBoxIM3.Size = new System.Drawing.Size(65, 17);
            this.checkBoxIM3.TabIndex = 2;
            this.checkBoxIM3.Text = "IM 3.0.1";
            this.checkBoxIM3.UseVisualStyleBackColor = true;
            // 
            // ExportOptionsForm
            // 
            this.AcceptButton = this.buttonOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(453, 731);
            this.Controls.Add(this.checkBoxIM3);
            this.Controls.Add(this.groupBoxIMCoding);
            this.Controls.Add(this.groupBoxPf);
            this.Controls.Add(this.labelSurfaceName);
            this.Controls.Add(this.textBoxSurfaceName);
            this.Controls.Add(this.groupBoxProject);
            this.Controls.Add(this.groupBoxCreatedBy);
            this.Controls.Add(this.groupBoxCs);
            this.Controls.Add(this.checkBoxNewFile);
            this.Controls.Add(this.labelSurfaceCode);
            this.Controls.Add(this.textBoxSurfaceCode);
            this.Controls.Add(this.checkBoxEraseIrregularLines);
            this.Controls.Add(this.checkBoxEraseSourceData);
            this.Controls.Add(this.groupBoxSaveMode);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.checkBoxEraseSurfaces);
            this.Controls.Add(this.checkBoxRemoveDuplicateTriangles);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(460, 770);
            this.Name = "ExportOptionsForm";
            this.Text = "Talletusasetukset";
            this.Load += new System.EventHandler(this.ExportStringOptionsForm_Load);
            this.groupBoxSaveMode.ResumeLayout(false);
            this.groupBoxSaveMode.PerformLayout();
            this.groupBoxCs.ResumeLayout(false);
            this.groupBoxCs.PerformLayout();
            this.groupBoxCreatedBy.ResumeLayout(false);
            this.groupBoxCreatedBy.PerformLayout();
            this.groupBoxProject.ResumeLayout(false);
            this.groupBoxProject.PerformLayout();
            this.groupBoxPf.ResumeLayout(false);
            this.groupBoxPf.PerformLayout();
            this.groupBoxIMCoding.ResumeLayout(false);
            this.groupBoxIMCoding.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
	}
}
