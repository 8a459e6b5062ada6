/*
 * A dialog for sheet settings of soundings: project, map and axis scales, two options, and how the
 * map area is chosen (a polyline or picked sounding points). SetFields copies the shared
 * Soundings.GBL settings into fields and controls; OK runs GetFields, which reads the controls
 * back and clamps small values, then writes everything to Soundings.GBL. The method field records
 * the active area choice, and the polyline and points handlers fill Soundings.GBL before setting
 * it. chkOkButton runs after each change and enables OK only when a project and a method are both
 * set.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using GARNOTRO.Base;
using Cyvovo.Beldalio.SolteVel.Common;
using GARNOTRO.Base.Drawing.UI;
using GARNOTRO.Base.Drawing;

namespace Cyvovo.Beldalio.SolteVel
{
    public class SoundingsSheet : System.Windows.Forms.Form
    {

        private string proj = string.Empty;
        /// <summary>
        /// These defaults equal the fallbacks GetFields uses when a parsed value is below its
        /// minimum; SetFields overwrites them from Soundings.GBL.
        /// </summary>
        private int scx = 100;
        private int scy = 100;
        private int scm = 1000;
        double cornerX;
        double cornerY;
        bool same;
        bool automatic;
        int method; // 0 puuttuu, 1 murtoviiva, 2 pisteet

        NpSOptionsDs soptDs;
        List<string> projects = new List<string>();
        /// <summary>
        /// The order matters: the combo must exist before it is filled, and SetFields must load
        /// method before chkOkButton reads it.
        /// </summary>
        public SoundingsSheet(NpSOptionsDs soptDs, List<string> projects)
        {
            this.soptDs = soptDs;
            InitializeComponent();
            this.projects = projects;
            this.proj = Soundings.GBL.SheetProject;
            general.fillCombobox2(this.comboBoxProjects, this.projects, this.proj);
            // This needs at least one item in the combo; it raises SelectedIndexChanged, which
            // replaces proj with that item's trimmed upper-case text.
            comboBoxProjects.SelectedIndex = 0;
            SetFields();
            chkOkButton();
            InitializeValidation();
        }
        private GARNOTRO.Base.Drawing.UI.InputValidator validator;
        /// <summary>
        /// The validator only marks bad input with the given message; GetFields still calls
        /// int.Parse on these boxes, which throws on text that is not an integer.
        /// </summary>
        private void InitializeValidation()
        {
            this.validator = new GARNOTRO.Base.Drawing.UI.InputValidator(this);
            this.validator.AddTextBox(this.textBoxSheetMapScale, GARNOTRO.Base.Drawing.UI.InputValidator.ValidationType.Integer, "Invalid integer value");
            this.validator.AddTextBox(this.textBoxSheetScaleX, GARNOTRO.Base.Drawing.UI.InputValidator.ValidationType.Integer, "Invalid integer value");
            this.validator.AddTextBox(this.textBoxSheetScaleY, GARNOTRO.Base.Drawing.UI.InputValidator.ValidationType.Integer, "Invalid integer value");
        }
        /// <summary>
        /// Copies the shared values into fields and then into the controls; a method of 0 leaves
        /// both radio buttons unchecked.
        /// </summary>
        void SetFields()
        {
            this.scx = Soundings.GBL.SheetScaleX;
            this.scy = Soundings.GBL.SheetScaleY;
            this.scm = Soundings.GBL.SheetMapScale;
            this.cornerX = Soundings.GBL.SheetCornerX;
            this.cornerY = Soundings.GBL.SheetCornerY;
            this.same = Soundings.GBL.SheetSamePointToOne;
            this.automatic = Soundings.GBL.SheetAutomaticScaleY;
            this.method = Soundings.GBL.SheetMethod;
            this.textBoxSheetMapScale.Text = this.scm.ToString();
            this.textBoxSheetScaleX.Text = this.scx.ToString();
            this.textBoxSheetScaleY.Text = this.scy.ToString();
            this.checkBoxAutomaticScaleY.Checked = this.automatic;
            this.checkBoxSameToOne.Checked = this.same;

            if (this.method == 1) this.radioButtonSheetMethodPA.Checked = true;
            if (this.method == 2) this.radioButtonSheetMethodPts.Checked = true;
        }
        /// <summary>
        /// Each scale below its minimum is replaced by its default and written back to its box: a
        /// horizontal scale of 5 becomes 100, and a map scale of 40 becomes 1000. The method is not
        /// read here, because the click handlers keep it current.
        /// </summary>
        void GetFields()
        {
            proj = this.comboBoxProjects.Text.Trim().ToUpper();
            this.scx = int.Parse(this.textBoxSheetScaleX.Text);
            if (scx < 10)
            {
                scx = 100;
                this.textBoxSheetScaleX.Text = this.scx.ToString();
            }
            this.scy = int.Parse(this.textBoxSheetScaleY.Text);
            if (scy < 10)
            {
                scy = 100;
                this.textBoxSheetScaleY.Text = this.scy.ToString();
            }
            this.scm = int.Parse(this.textBoxSheetMapScale.Text);
            if (scm < 50)
            {
                scm = 1000;
                this.textBoxSheetMapScale.Text = this.scm.ToString();
            }
            this.same = this.checkBoxSameToOne.Checked;
            this.automatic = this.checkBoxAutomaticScaleY.Checked;

        }
        /// <summary>
        /// OK needs a non-empty project and a method of 1 or 2. Each radio button is enabled from
        /// the shared data alone, so a method choice without stored data stays disabled.
        /// </summary>
        void chkOkButton()
        {
            if (proj != string.Empty && method > 0)
            {
                buttonOK.Enabled = true;
            }
            else
            {
                buttonOK.Enabled = false;
            }
            this.radioButtonSheetMethodPA.Enabled = (Soundings.GBL.SheetPolyArc.Length > 2.0);
            this.radioButtonSheetMethodPts.Enabled = (Soundings.GBL.SheetSoundingsRows.Count > 0);

        }

        private void buttonCancel_Click(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// This runs from OK's Click. A parse exception in GetFields stops it before any value
        /// reaches Soundings.GBL.
        /// </summary>
        private void buttonOK_Click(object sender, System.EventArgs e)
        {
            GetFields();
            Soundings.GBL.SheetProject = this.proj;
            Soundings.GBL.SheetScaleX = scx;
            Soundings.GBL.SheetScaleY = scy;
            Soundings.GBL.SheetMapScale = scm;
            Soundings.GBL.SheetSamePointToOne = this.same;
            Soundings.GBL.SheetAutomaticScaleY = this.automatic;
            Soundings.GBL.SheetMethod = this.method;
        }

        /// <summary>
        /// Opens the parameter dialog modally on page 11, sharing this form's options dataset.
        /// </summary>
        private void buttonSettings_Click(object sender, EventArgs e)
        {
            SolteVelParams form = new SolteVelParams(this.soptDs);
            form.DefaultPage(11);
            form.ShowDialog();
        }

        private void buttonSheetPolyArc_Click(object sender, EventArgs e)
        {
            var settings = new RenderSettings();

            // A null result, such as a cancelled pick, leaves the stored polyline and the method
            // unchanged.
            var polyArc = Soundings.SCad.aci.Utility.GetPolyArc(ref settings, "\nOsoita tutkimuksia rajaava murtoviiva:");

            if (polyArc != null)
            {
                Soundings.GBL.SheetPolyArc = polyArc;
                this.radioButtonSheetMethodPA.Enabled = true;
                this.radioButtonSheetMethodPts.Enabled = true;
                this.radioButtonSheetMethodPA.Checked = true;
                this.method = 1;
            }
            // This recomputes the radio enabled states from Soundings.GBL, so the points radio
            // enabled just above is disabled again if no rows are stored.
            this.chkOkButton();
        }

        /// <summary>
        /// Picking needs a project name. The form is hidden while the user selects on the map and
        /// shown again when the helper is disposed at the end of the using block.
        /// </summary>
        private void buttonSheetPoints_Click(object sender, EventArgs e)
        {
            this.proj = this.comboBoxProjects.Text.Trim().ToUpper();
            if (this.proj == string.Empty) return;
            using (new WindowHideHelper(this))
            {
                // This replaces any earlier selection even when the new one is empty, but the
                // method switches to 2 only when rows were picked.
                Soundings.GBL.SheetSoundingsRows = Soundings.SCad.SelectSoundings("Valitse tutkimukset kartalta: ", this.proj, "G017??T");
            }
            if (Soundings.GBL.SheetSoundingsRows.Count > 0)
            {
                this.method = 2;
                this.radioButtonSheetMethodPts.Checked = true;
            }
            this.chkOkButton();
        }

        private void comboBoxProjects_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.proj = this.comboBoxProjects.Text.Trim().ToUpper();
            this.chkOkButton();
        }

        /// <summary>
        /// When the typed text matches no list item (index -1), the box is rewritten with the
        /// trimmed upper-case form, so it shows the same name that proj holds.
        /// </summary>
        private void comboBoxProjects_Validated(object sender, EventArgs e)
        {
            this.proj = this.comboBoxProjects.Text.Trim().ToUpper();
            if (this.comboBoxProjects.SelectedIndex == -1) this.comboBoxProjects.Text = this.proj;
            this.chkOkButton();
        }

        /// <summary>
        /// Clicking with no stored polyline (length below 1.0) starts the polyline pick instead,
        /// and that pick sets the method only if it succeeds.
        /// </summary>
        private void radioButtonSheetMethodPA_Click(object sender, EventArgs e)
        {
            if (Soundings.GBL.SheetPolyArc.Length < 1.0)
            {
                this.buttonSheetPolyArc_Click(null, null);
                return;
            }
            this.method = 1;
        }

        /// <summary>
        /// With no stored rows, this starts point picking, which sets method 2 only if something is
        /// selected.
        /// </summary>
        private void radioButtonSheetMethodPts_Click(object sender, EventArgs e)
        {
            if (Soundings.GBL.SheetSoundingsRows.Count < 1)
            {
                this.buttonSheetPoints_Click(null, null);
                return;
            }
            this.method = 2;
        }

        private void comboBoxProjects_TextChanged(object sender, EventArgs e)
        {
            // Closes the drop-down list on every text change, including changes made by
            // autocomplete while typing.
            this.comboBoxProjects.DroppedDown = false;
        }




        #region Windows Forms Designer generated code


        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer's component container only on an explicit Dispose, not from
            // the finalizer path.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// OK and Cancel carry DialogResult values, so the modal form closes with that result after
        /// their Click handlers run.
        /// </summary>
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.ComboBox comboBoxProjects;
        private System.Windows.Forms.Label labelMapProject;
        private System.Windows.Forms.Button buttonSettings;
        private System.Windows.Forms.GroupBox groupBoxScales;
        private System.Windows.Forms.Label labelM1;
        private System.Windows.Forms.TextBox textBoxSheetMapScale;
        private System.Windows.Forms.Label labelSheetMapScale;
        private System.Windows.Forms.Label labelV1;
        private System.Windows.Forms.Label labelH1;
        private System.Windows.Forms.TextBox textBoxSheetScaleY;
        private System.Windows.Forms.TextBox textBoxSheetScaleX;
        private System.Windows.Forms.Label labelSheetVertical;
        private System.Windows.Forms.Label labelSheetHorizontal;
        private System.Windows.Forms.GroupBox groupBoxMapAreaBordering;
        private System.Windows.Forms.Button buttonSheetPolyArc;
        private System.Windows.Forms.RadioButton radioButtonSheetMethodPA;
        private System.Windows.Forms.Button buttonSheetPoints;
        private System.Windows.Forms.RadioButton radioButtonSheetMethodPts;
        private System.Windows.Forms.GroupBox groupBoxScalePlaceElevations;
        private System.Windows.Forms.CheckBox checkBoxSameToOne;
        private System.Windows.Forms.CheckBox checkBoxAutomaticScaleY;
        /// <summary>
        /// This method initializes the Form.
        /// </summary>
        void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SoundingsSheet));
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.comboBoxProjects = new System.Windows.Forms.ComboBox();
            this.labelMapProject = new System.Windows.Forms.Label();
            this.buttonSettings = new System.Windows.Forms.Button();
            this.groupBoxScales = new System.Windows.Forms.GroupBox();
            this.labelM1 = new System.Windows.Forms.Label();
            this.textBoxSheetMapScale = new System.Windows.Forms.TextBox();
            this.labelSheetMapScale = new System.Windows.Forms.Label();
            this.labelV1 = new System.Windows.Forms.Label();
            this.labelH1 = new System.Windows.Forms.Label();
            this.textBoxSheetScaleY = new System.Windows.Forms.TextBox();
            this.textBoxSheetScaleX = new System.Windows.Forms.TextBox();
            this.labelSheetVertical = new System.Windows.Forms.Label();
            this.labelSheetHorizontal = new System.Windows.Forms.Label();
            this.groupBoxMapAreaBordering = new System.Windows.Forms.GroupBox();
            this.buttonSheetPoints = new System.Windows.Forms.Button();
            this.radioButtonSheetMethodPts = new System.Windows.Forms.RadioButton();
            this.buttonSheetPolyArc = new System.Windows.Forms.Button();
            this.radioButtonSheetMethodPA = new System.Windows.Forms.RadioButton();
            this.groupBoxScalePlaceElevations = new System.Windows.Forms.GroupBox();
            this.checkBoxAutomaticScaleY = new System.Windows.Forms.CheckBox();
            this.checkBoxSameToOne = new System.Windows.Forms.CheckBox();
            this.groupBoxScales.SuspendLayout();
            this.groupBoxMapAreaBordering.SuspendLayout();
            this.groupBoxScalePlaceElevations.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(292, 213);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 5;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(212, 213);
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
            this.comboBoxProjects.Location = new System.Drawing.Point(90, 11);
            this.comboBoxProjects.Name = "comboBoxProjects";
            this.comboBoxProjects.Size = new System.Drawing.Size(87, 21);
            this.comboBoxProjects.TabIndex = 0;
            this.comboBoxProjects.SelectedIndexChanged += new System.EventHandler(this.comboBoxProjects_SelectedIndexChanged);
            this.comboBoxProjects.Validated += new System.EventHandler(this.comboBoxProjects_Validated);
            this.comboBoxProjects.TextChanged += new System.EventHandler(this.comboBoxProjects_TextChanged);
            // 
            // labelMapProject
            // 
            this.labelMapProject.AutoSize = true;
            this.labelMapProject.Location = new System.Drawing.Point(14, 15);
            this.labelMapProject.Name = "labelMapProject";
            this.labelMapProject.Size = new System.Drawing.Size(45, 13);
            this.labelMapProject.TabIndex = 30;
            this.labelMapProject.Text = "Projekti:";
            this.labelMapProject.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // buttonSettings
            // 
            this.buttonSettings.Location = new System.Drawing.Point(291, 9);
            this.buttonSettings.Name = "buttonSettings";
            this.buttonSettings.Size = new System.Drawing.Size(76, 23);
            this.buttonSettings.TabIndex = 6;
            this.buttonSettings.Text = "Asetukset..";
            this.buttonSettings.UseVisualStyleBackColor = true;
            this.buttonSettings.Click += new System.EventHandler(this.buttonSettings_Click);
            // 
            // groupBoxScales
            // 
            this.groupBoxScales.Controls.Add(this.labelM1);
            this.groupBoxScales.Controls.Add(this.textBoxSheetMapScale);
            this.groupBoxScales.Controls.Add(this.labelSheetMapScale);
            this.groupBoxScales.Controls.Add(this.labelV1);
            this.groupBoxScales.Controls.Add(this.labelH1);
            this.groupBoxScales.Controls.Add(this.textBoxSheetScaleY);
            this.groupBoxScales.Controls.Add(this.textBoxSheetScaleX);
            this.groupBoxScales.Controls.Add(this.labelSheetVertical);
            this.groupBoxScales.Controls.Add(this.labelSheetHorizontal);
            this.groupBoxScales.Location = new System.Drawing.Point(12, 38);
            this.groupBoxScales.Name = "groupBoxScales";
            this.groupBoxScales.Size = new System.Drawing.Size(165, 85);
            this.groupBoxScales.TabIndex = 1;
            this.groupBoxScales.TabStop = false;
            this.groupBoxScales.Text = "Mittakaavat";
            // 
            // labelM1
            // 
            this.labelM1.AutoSize = true;
            this.labelM1.Location = new System.Drawing.Point(69, 16);
            this.labelM1.Name = "labelM1";
            this.labelM1.Size = new System.Drawing.Size(16, 13);
            this.labelM1.TabIndex = 35;
            this.labelM1.Text = "1:";
            this.labelM1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // textBoxSheetMapScale
            // 
            this.textBoxSheetMapScale.Location = new System.Drawing.Point(86, 13);
            this.textBoxSheetMapScale.Name = "textBoxSheetMapScale";
            this.textBoxSheetMapScale.Size = new System.Drawing.Size(59, 20);
            this.textBoxSheetMapScale.TabIndex = 0;
            // 
            // labelSheetMapScale
            // 
            this.labelSheetMapScale.AutoSize = true;
            this.labelSheetMapScale.Location = new System.Drawing.Point(12, 16);
            this.labelSheetMapScale.Name = "labelSheetMapScale";
            this.labelSheetMapScale.Size = new System.Drawing.Size(35, 13);
            this.labelSheetMapScale.TabIndex = 33;
            this.labelSheetMapScale.Text = "Kartta";
            this.labelSheetMapScale.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelV1
            // 
            this.labelV1.AutoSize = true;
            this.labelV1.Location = new System.Drawing.Point(69, 60);
            this.labelV1.Name = "labelV1";
            this.labelV1.Size = new System.Drawing.Size(16, 13);
            this.labelV1.TabIndex = 32;
            this.labelV1.Text = "1:";
            this.labelV1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelH1
            // 
            this.labelH1.AutoSize = true;
            this.labelH1.Location = new System.Drawing.Point(69, 38);
            this.labelH1.Name = "labelH1";
            this.labelH1.Size = new System.Drawing.Size(16, 13);
            this.labelH1.TabIndex = 29;
            this.labelH1.Text = "1:";
            this.labelH1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // textBoxSheetScaleY
            // 
            this.textBoxSheetScaleY.Location = new System.Drawing.Point(86, 57);
            this.textBoxSheetScaleY.Name = "textBoxSheetScaleY";
            this.textBoxSheetScaleY.Size = new System.Drawing.Size(59, 20);
            this.textBoxSheetScaleY.TabIndex = 2;
            // 
            // textBoxSheetScaleX
            // 
            this.textBoxSheetScaleX.Location = new System.Drawing.Point(86, 35);
            this.textBoxSheetScaleX.Name = "textBoxSheetScaleX";
            this.textBoxSheetScaleX.Size = new System.Drawing.Size(59, 20);
            this.textBoxSheetScaleX.TabIndex = 1;
            // 
            // labelSheetVertical
            // 
            this.labelSheetVertical.AutoSize = true;
            this.labelSheetVertical.Location = new System.Drawing.Point(12, 60);
            this.labelSheetVertical.Name = "labelSheetVertical";
            this.labelSheetVertical.Size = new System.Drawing.Size(32, 13);
            this.labelSheetVertical.TabIndex = 30;
            this.labelSheetVertical.Text = "Pysty";
            this.labelSheetVertical.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelSheetHorizontal
            // 
            this.labelSheetHorizontal.AutoSize = true;
            this.labelSheetHorizontal.Location = new System.Drawing.Point(12, 38);
            this.labelSheetHorizontal.Name = "labelSheetHorizontal";
            this.labelSheetHorizontal.Size = new System.Drawing.Size(38, 13);
            this.labelSheetHorizontal.TabIndex = 29;
            this.labelSheetHorizontal.Text = "Vaaka";
            this.labelSheetHorizontal.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // groupBoxMapAreaBordering
            // 
            this.groupBoxMapAreaBordering.Controls.Add(this.buttonSheetPoints);
            this.groupBoxMapAreaBordering.Controls.Add(this.radioButtonSheetMethodPts);
            this.groupBoxMapAreaBordering.Controls.Add(this.buttonSheetPolyArc);
            this.groupBoxMapAreaBordering.Controls.Add(this.radioButtonSheetMethodPA);
            this.groupBoxMapAreaBordering.Location = new System.Drawing.Point(193, 38);
            this.groupBoxMapAreaBordering.Name = "groupBoxMapAreaBordering";
            this.groupBoxMapAreaBordering.Size = new System.Drawing.Size(174, 85);
            this.groupBoxMapAreaBordering.TabIndex = 3;
            this.groupBoxMapAreaBordering.TabStop = false;
            this.groupBoxMapAreaBordering.Text = "Hakuehdot";
            // 
            // buttonSheetPoints
            // 
            this.buttonSheetPoints.Location = new System.Drawing.Point(47, 52);
            this.buttonSheetPoints.Name = "buttonSheetPoints";
            this.buttonSheetPoints.Size = new System.Drawing.Size(116, 23);
            this.buttonSheetPoints.TabIndex = 1;
            this.buttonSheetPoints.Text = "Tutkimuspisteet<";
            this.buttonSheetPoints.UseVisualStyleBackColor = true;
            this.buttonSheetPoints.Click += new System.EventHandler(this.buttonSheetPoints_Click);
            // 
            // radioButtonSheetMethodPts
            // 
            this.radioButtonSheetMethodPts.AutoSize = true;
            this.radioButtonSheetMethodPts.Location = new System.Drawing.Point(17, 57);
            this.radioButtonSheetMethodPts.Name = "radioButtonSheetMethodPts";
            this.radioButtonSheetMethodPts.Size = new System.Drawing.Size(14, 13);
            this.radioButtonSheetMethodPts.TabIndex = 31;
            this.radioButtonSheetMethodPts.TabStop = true;
            this.radioButtonSheetMethodPts.UseVisualStyleBackColor = true;
            this.radioButtonSheetMethodPts.Click += new System.EventHandler(this.radioButtonSheetMethodPts_Click);
            // 
            // buttonSheetPolyArc
            // 
            this.buttonSheetPolyArc.Location = new System.Drawing.Point(47, 19);
            this.buttonSheetPolyArc.Name = "buttonSheetPolyArc";
            this.buttonSheetPolyArc.Size = new System.Drawing.Size(116, 23);
            this.buttonSheetPolyArc.TabIndex = 0;
            this.buttonSheetPolyArc.Text = "Murtoviiva <";
            this.buttonSheetPolyArc.UseVisualStyleBackColor = true;
            this.buttonSheetPolyArc.Click += new System.EventHandler(this.buttonSheetPolyArc_Click);
            // 
            // radioButtonSheetMethodPA
            // 
            this.radioButtonSheetMethodPA.AutoSize = true;
            this.radioButtonSheetMethodPA.Location = new System.Drawing.Point(17, 24);
            this.radioButtonSheetMethodPA.Name = "radioButtonSheetMethodPA";
            this.radioButtonSheetMethodPA.Size = new System.Drawing.Size(14, 13);
            this.radioButtonSheetMethodPA.TabIndex = 2;
            this.radioButtonSheetMethodPA.TabStop = true;
            this.radioButtonSheetMethodPA.UseVisualStyleBackColor = true;
            this.radioButtonSheetMethodPA.Click += new System.EventHandler(this.radioButtonSheetMethodPA_Click);
            // 
            // groupBoxScalePlaceElevations
            // 
            this.groupBoxScalePlaceElevations.Controls.Add(this.checkBoxAutomaticScaleY);
            this.groupBoxScalePlaceElevations.Controls.Add(this.checkBoxSameToOne);
            this.groupBoxScalePlaceElevations.Location = new System.Drawing.Point(12, 129);
            this.groupBoxScalePlaceElevations.Name = "groupBoxScalePlaceElevations";
            this.groupBoxScalePlaceElevations.Size = new System.Drawing.Size(275, 70);
            this.groupBoxScalePlaceElevations.TabIndex = 2;
            this.groupBoxScalePlaceElevations.TabStop = false;
            this.groupBoxScalePlaceElevations.Text = "Optiot";
            // 
            // checkBoxAutomaticScaleY
            // 
            this.checkBoxAutomaticScaleY.AutoSize = true;
            this.checkBoxAutomaticScaleY.Location = new System.Drawing.Point(9, 42);
            this.checkBoxAutomaticScaleY.Name = "checkBoxAutomaticScaleY";
            this.checkBoxAutomaticScaleY.Size = new System.Drawing.Size(217, 17);
            this.checkBoxAutomaticScaleY.TabIndex = 1;
            this.checkBoxAutomaticScaleY.Text = "Automaattinen skaalaus pystysuunnassa";
            this.checkBoxAutomaticScaleY.UseVisualStyleBackColor = true;
            // 
            // checkBoxSameToOne
            // 
            this.checkBoxSameToOne.AutoSize = true;
            this.checkBoxSameToOne.Location = new System.Drawing.Point(9, 19);
            this.checkBoxSameToOne.Name = "checkBoxSameToOne";
            this.checkBoxSameToOne.Size = new System.Drawing.Size(249, 17);
            this.checkBoxSameToOne.TabIndex = 0;
            this.checkBoxSameToOne.Text = "Saman sijainnin kairaukset yhdelle lomakkeelle ";
            this.checkBoxSameToOne.UseVisualStyleBackColor = true;
            // 
            // SoundingsSheet
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(380, 248);
            this.Controls.Add(this.groupBoxScalePlaceElevations);
            this.Controls.Add(this.groupBoxMapAreaBordering);
            this.Controls.Add(this.buttonSettings);
            this.Controls.Add(this.groupBoxScales);
            this.Controls.Add(this.comboBoxProjects);
            this.Controls.Add(this.labelMapProject);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(388, 282);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(388, 282);
            this.Name = "SoundingsSheet";
            this.Text = "Tutkimukset lomakkeille";
            this.groupBoxScales.ResumeLayout(false);
            this.groupBoxScales.PerformLayout();
            this.groupBoxMapAreaBordering.ResumeLayout(false);
            this.groupBoxMapAreaBordering.PerformLayout();
            this.groupBoxScalePlaceElevations.ResumeLayout(false);
            this.groupBoxScalePlaceElevations.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
