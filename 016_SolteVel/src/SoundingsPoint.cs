/*
 * Runs a fixed-size dialog inside AutoCAD for editing the point-diagram settings kept in
 * Soundings.GBL: a project name, horizontal and vertical scales, a read-only map scale, a point
 * picked from the drawing and a search radius. The constructor copies the GBL values into fields
 * and text boxes. The point button prompts in the drawing for a point, and a circle on a temporary
 * layer previews that point and radius. OK re-reads and clamps the inputs, then writes them back
 * to GBL. Cancel, OK and closing the form all erase the preview.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using Autodesk.AutoCAD.EditorInput;
using GARNOTRO.Base.Drawing.UI;
using GARNOTRO.Base.Drawing;
using Cyvovo.Beldalio.SolteVel.Common;
using LanvoVioNet;

namespace Cyvovo.Beldalio.SolteVel
{
    public class SoundingsPoint : Form
    {
        NpSOptionsDs soptDs;
        List<string> projects = new List<string>();
        /// <summary>
        /// Holds the trimmed, upper-cased combo text; an empty value keeps the OK button disabled.
        /// </summary>
        string proj = string.Empty;
        /// <summary>
        /// These starting values apply only until SetFields overwrites them; GetFields falls back
        /// to the same numbers when an input is below its minimum.
        /// </summary>
        int scx = 100;
        int scy = 100;
        int scm = 1000;
        double cornerX;
        double cornerY;
        /// <summary>
        /// A location of exactly (0,0) means no point has been picked: the preview is not drawn, OK
        /// stays disabled and the prompt gets no base point.
        /// </summary>
        double locationX;
        double locationY;
        /// <summary>
        /// Serves both as the preview circle's radius and as the search radius stored in GBL; it is
        /// kept rounded to one decimal.
        /// </summary>
        double radius = 10.0;
        InputValidator validator;

        private System.ComponentModel.IContainer components;
        private Button buttonSettings;
        private GroupBox groupBoxScales;
        private Label labelM1;
        private TextBox textBoxMapScale;
        private Label labelMapScale;
        private Label labelV1;
        private Label labelH1;
        private TextBox textBoxVerticalScale;
        private TextBox textBoxHorizontalScale;
        private Label labelVertical;
        private Label labelHorizontal;
        private ComboBox comboBoxProjects;
        private Label labelPointDiagramsProject;
        private GroupBox groupPointArea;
        private Button buttonPointLocation;
        private Button buttonCancel;
        private Button buttonOK;
        private TextBox textBoxSelectRadius;
        private Label labelSelectRadius;

        //------------------------------
        public SoundingsPoint(NpSOptionsDs soptDs, List<string> projects)
        {
            this.soptDs = soptDs;
            InitializeComponent();
            this.projects = projects;
            proj = Soundings.GBL.PointDiagramsProject;
            general.fillCombobox2(comboBoxProjects, this.projects, proj);
            comboBoxProjects.SelectedIndex = 0; // to update the project text
            InitializeValidation();
            // SetFields must run before chkOkButton and drawSelectionCircle, because both read the
            // location that SetFields loads from GBL.
            SetFields();
            chkOkButton();
            // Draws the preview for the stored location at once, so an earlier pick is visible
            // when the dialog opens.
            drawSelectionCircle(false);
        }
        //------------------------------
        private void InitializeValidation()
        {
            validator = new InputValidator(this);
            validator.AddTextBox(textBoxHorizontalScale, InputValidator.ValidationType.Integer, "Invalid integer value");
            validator.AddTextBox(textBoxVerticalScale, InputValidator.ValidationType.Integer, "Invalid integer value");
            validator.AddTextBox(textBoxSelectRadius, InputValidator.ValidationType.DoubleValue, "Invalid double value");
        }
        //------------------------------
        private void SetFields()
        {
            scx = Soundings.GBL.PointDiagramsScaleX;
            scy = Soundings.GBL.PointDiagramsScaleY;
            scm = Soundings.GBL.MapScale;
            cornerX = Soundings.GBL.PointDiagramsCornerX;
            cornerY = Soundings.GBL.PointDiagramsCornerY;
            locationX = Soundings.GBL.PointLocationX;
            locationY = Soundings.GBL.PointLocationY;
            radius = Soundings.GBL.PointDiagramsSelectRadius;
            textBoxMapScale.Text = scm.ToString();
            // The map scale is shown but cannot be edited; GetFields still parses it and applies
            // its own fallback.
            textBoxMapScale.Enabled = false;
            textBoxHorizontalScale.Text = scx.ToString();
            textBoxVerticalScale.Text = scy.ToString();
            textBoxSelectRadius.Text = radius.ToString("F1");
        }
        //------------------------------
        private void GetFields()
        {
            proj = comboBoxProjects.Text.Trim().ToUpper();
            // int.Parse throws on text that is not an integer, so this relies on the box holding a
            // valid integer.
            scx = int.Parse(textBoxHorizontalScale.Text);
            // Values below 10 reset to 100 and the box is rewritten: "5" becomes 100, while "10"
            // is kept.
            if (scx < 10)
            {
                scx = 100;
                textBoxHorizontalScale.Text = scx.ToString();
            }
            scy = int.Parse(textBoxVerticalScale.Text);
            if (scy < 10)
            {
                scy = 100;
                textBoxVerticalScale.Text = scy.ToString();
            }
            scm = int.Parse(textBoxMapScale.Text);
            if (scm < 50)
            {
                scm = 1000;
                textBoxMapScale.Text = scm.ToString();
            }
            // Rounds to one decimal before the check: "2.46" gives 2.5, and "0.04" rounds to 0.0,
            // which is below 0.1 and so becomes 1.0.
            radius = Math.Round(double.Parse(textBoxSelectRadius.Text), 1);
            if (radius < 0.1)
            {
                radius = 1.0;
                textBoxSelectRadius.Text = radius.ToString("F1");
            }
        }
        //------------------------------
        private void chkOkButton()
        {
            // OK is enabled only when a project name is present and a point other than (0,0) has
            // been picked.
            if (proj != string.Empty)
            {
                if (locationX != 0.0 || locationY != 0.0)
                {
                    buttonOK.Enabled = true;
                    return;
                }
            }
            buttonOK.Enabled = false;
        }
        //-----------------------------------------------
        private void buttonSettings_Click(object sender, EventArgs e)
        {
            // Opens the shared parameters dialog modally; this form does not reload its own fields
            // afterwards.
            SolteVelParams frm = new SolteVelParams(soptDs);
            frm.DefaultPage(11);
            frm.ShowDialog();
        }
        //-----------------------------------------------
        private void buttonPointLocation_Click(object sender, EventArgs e)
        {
            // Reads the boxes first, so a radius typed but not yet validated is used when the
            // circle is drawn after the pick.
            GetFields();
            string s = "\nOsoita kairauspiste kartalta: ";
            PromptPointOptions ppo = new PromptPointOptions(s);
            // With a base point, AutoCAD draws a rubber-band line from the previous location while
            // the user picks.
            ppo.BasePoint = new Autodesk.AutoCAD.Geometry.Point3d(locationX, locationY, 0.0);
            ppo.UseBasePoint = true;
            if (locationX == 0 && locationY == 0)
            {
                ppo.UseBasePoint = false;
                s += ": ";
            }
            else
            {
                ppo.UseBasePoint = true;
                // The prompt shows the current location with three decimals, formatted with
                // Soundings.NfiAcad.
                s += " (" + locationX.ToString("F3", Soundings.NfiAcad) + "," + locationY.ToString("F3", Soundings.NfiAcad) + "):";
            }
            ppo.Message = s;
            // If the user presses Enter without picking, the status is not OK, so the method
            // returns and the previous location is kept.
            ppo.AllowNone = true;
            PromptPointResult ppr = Soundings.SCad.GetPoint(ppo);
            if (ppr.Status != PromptStatus.OK) return;
            Autodesk.AutoCAD.Geometry.Point3d p3d = ppr.Value;
            // Only X and Y are kept; the picked Z is dropped.
            locationX = p3d.X;
            locationY = p3d.Y;
            drawSelectionCircle(false);
            chkOkButton();
        }
        //-----------------------------------------------
        private void drawSelectionCircle(bool onlyerase)
        {
            string layer = "TMPPOINTCIRCLE";
            // Everything on the temporary layer is erased before each redraw, so at most one
            // preview circle remains.
            Soundings.SCad.aci.Utility.EraseFromLayer(layer);
            if (onlyerase)
            {
                Soundings.SCad.aci.Utility.Redraw();
                return;
            }
            // The erase above still runs when no point is picked, so an old preview does not
            // linger.
            if (locationX == 0.0 && locationY == 0.0) return;
            RenderSettings rs = new RenderSettings();
            rs.Layer = layer;
            // The two points lie one radius left and right of the centre: centre (100,200) with
            // radius 10 gives (90,200) and (110,200).
            LanvoVioNet.Point3d p1 = new LanvoVioNet.Point3d(locationX - radius, locationY, 0.0);
            LanvoVioNet.Point3d p2 = new LanvoVioNet.Point3d(locationX + radius, locationY, 0.0);
            // Two arcs of the given radius span the same chord in opposite directions and are
            // merged into one polyarc that forms the circle.
            Arc arc1 = new Arc(radius, new Line(p1, p2));
            Arc arc2 = new Arc(radius, new Line(p2, p1));
            PolyArc parc = new PolyArc(arc1);
            parc.Merge(arc2, true);
            Soundings.SCad.aci.Renderer.Draw(parc, rs); // draw preview
            Soundings.SCad.aci.Utility.Redraw();
        }
        //-----------------------------------------------
        private void buttonOK_Click(object sender, EventArgs e) // save before closing
        {
            // The preview is erased before saving; the button's DialogResult.OK then closes the
            // dialog.
            drawSelectionCircle(true);
            GetFields();
            Soundings.GBL.PointDiagramsProject = proj;
            Soundings.GBL.MapScale = scm;
            Soundings.GBL.PointDiagramsScaleX = scx;
            Soundings.GBL.PointDiagramsScaleY = scy;
            Soundings.GBL.PointDiagramsCornerX = cornerX; // not changed in the form
            Soundings.GBL.PointDiagramsCornerY = cornerY; // not changed in the form
            Soundings.GBL.PointLocationX = locationX;
            Soundings.GBL.PointLocationY = locationY;
            Soundings.GBL.PointDiagramsSelectRadius = radius;
        }
        //-----------------------------------------------
        private void comboBoxProjects_SelectedIndexChanged(object sender, EventArgs e)
        {
            proj = comboBoxProjects.Text.Trim().ToUpper();
            chkOkButton();
        }
        //-----------------------------------------------
        private void comboBoxProjects_Validated(object sender, EventArgs e)
        {
            proj = comboBoxProjects.Text.Trim().ToUpper();
            // A name typed without choosing a list item (SelectedIndex -1) is written back
            // normalised, so " abc " is shown as "ABC".
            if (comboBoxProjects.SelectedIndex == -1) comboBoxProjects.Text= proj; // could be a new name for projects
            chkOkButton();
        }
        //-----------------------------------------------
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // Cancel closes through DialogResult.Cancel; the FormClosing handler erases the circle
            // again, which does no harm.
            drawSelectionCircle(true);
        }
        //-----------------------------------------------
        private void SoundingsPoint_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Also covers closing from the title bar, which would otherwise leave the preview
            // circle in the drawing.
            drawSelectionCircle(true);
        }
        //-----------------------------------------------
        private void textBoxSelectRadius_Validated(object sender, EventArgs e)
        {
            // Applies the same rounding and fallback as GetFields, then redraws the circle at once
            // with the new radius.
            radius = Math.Round(double.Parse(textBoxSelectRadius.Text), 1);
            if (radius < 0.1)
            {
                radius = 1.0;
                textBoxSelectRadius.Text = radius.ToString("F1");
            }
            drawSelectionCircle(false);
        }
        //-----------------------------------------------
        private void comboBoxProjects_TextChanged(object sender, EventArgs e)
        {
            // Closes the drop-down list on every text change while the user types a name.
            comboBoxProjects.DroppedDown = false;
        }
        //-----------------------------------------------
        protected override void Dispose(bool disposing)
        {
            // components may be null when the designer code created no container.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        //-----------------------------------------------
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SoundingsPoint));
            this.buttonSettings = new Button();
            this.groupBoxScales = new GroupBox();
            this.labelM1 = new Label();
            this.textBoxMapScale = new TextBox();
            this.labelMapScale = new Label();
            this.labelV1 = new Label();
            this.labelH1 = new Label();
            this.textBoxVerticalScale = new TextBox();
            this.textBoxHorizontalScale = new TextBox();
            this.labelVertical = new Label();
            this.labelHorizontal = new Label();
            this.comboBoxProjects = new ComboBox();
            this.labelPointDiagramsProject = new Label();
            this.groupPointArea = new GroupBox();
            this.textBoxSelectRadius = new TextBox();
            this.labelSelectRadius = new Label();
            this.buttonPointLocation = new Button();
            this.buttonCancel = new Button();
            this.buttonOK = new Button();
            this.groupBoxScales.SuspendLayout();
            this.groupPointArea.SuspendLayout();
            this.SuspendLayout();
            //
            // buttonSettings
            //
            this.buttonSettings.Location = new System.Drawing.Point(270, 12);
            this.buttonSettings.Name = "buttonSettings";
            this.buttonSettings.Size = new System.Drawing.Size(76, 23);
            this.buttonSettings.TabIndex = 5;
            this.buttonSettings.Text = "Asetukset..";
            this.buttonSettings.UseVisualStyleBackColor = true;
            this.buttonSettings.Click += new EventHandler(this.buttonSettings_Click);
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
            this.groupBoxScales.Location = new System.Drawing.Point(12, 51);
            this.groupBoxScales.Name = "groupBoxScales";
            this.groupBoxScales.Size = new System.Drawing.Size(155, 85);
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
            // textBoxMapScale
            //
            this.textBoxMapScale.Location = new System.Drawing.Point(86, 13);
            this.textBoxMapScale.Name = "textBoxMapScale";
            this.textBoxMapScale.Size = new System.Drawing.Size(59, 20);
            this.textBoxMapScale.TabIndex = 0;
            //
            // labelMapScale
            //
            this.labelMapScale.AutoSize = true;
            this.labelMapScale.Location = new System.Drawing.Point(6, 16);
            this.labelMapScale.Name = "labelMapScale";
            this.labelMapScale.Size = new System.Drawing.Size(35, 13);
            this.labelMapScale.TabIndex = 33;
            this.labelMapScale.Text = "Kartta";
            this.labelMapScale.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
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
            // textBoxVerticalScale
            //
            this.textBoxVerticalScale.Location = new System.Drawing.Point(86, 57);
            this.textBoxVerticalScale.Name = "textBoxVerticalScale";
            this.textBoxVerticalScale.Size = new System.Drawing.Size(59, 20);
            this.textBoxVerticalScale.TabIndex = 2;
            //
            // textBoxHorizontalScale
            //
            this.textBoxHorizontalScale.Location = new System.Drawing.Point(86, 35);
            this.textBoxHorizontalScale.Name = "textBoxHorizontalScale";
            this.textBoxHorizontalScale.Size = new System.Drawing.Size(59, 20);
            this.textBoxHorizontalScale.TabIndex = 1;
            //
            // labelVertical
            //
            this.labelVertical.AutoSize = true;
            this.labelVertical.Location = new System.Drawing.Point(6, 60);
            this.labelVertical.Name = "labelVertical";
            this.labelVertical.Size = new System.Drawing.Size(32, 13);
            this.labelVertical.TabIndex = 30;
            this.labelVertical.Text = "Pysty";
            this.labelVertical.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // labelHorizontal
            //
            this.labelHorizontal.AutoSize = true;
            this.labelHorizontal.Location = new System.Drawing.Point(6, 38);
            this.labelHorizontal.Name = "labelHorizontal";
            this.labelHorizontal.Size = new System.Drawing.Size(38, 13);
            this.labelHorizontal.TabIndex = 29;
            this.labelHorizontal.Text = "Vaaka";
            this.labelHorizontal.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // comboBoxProjects
            //
            this.comboBoxProjects.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            this.comboBoxProjects.AutoCompleteSource = AutoCompleteSource.ListItems;
            this.comboBoxProjects.FormattingEnabled = true;
            this.comboBoxProjects.Location = new System.Drawing.Point(81, 12);
            this.comboBoxProjects.Name = "comboBoxProjects";
            this.comboBoxProjects.Size = new System.Drawing.Size(86, 21);
            this.comboBoxProjects.TabIndex = 0;
            this.comboBoxProjects.SelectedIndexChanged += new EventHandler(this.comboBoxProjects_SelectedIndexChanged);
            this.comboBoxProjects.Validated += new EventHandler(this.comboBoxProjects_Validated);
            this.comboBoxProjects.TextChanged += new EventHandler(this.comboBoxProjects_TextChanged);
            //
            // labelPointDiagramsProject
            //
            this.labelPointDiagramsProject.AutoSize = true;
            this.labelPointDiagramsProject.Location = new System.Drawing.Point(9, 15);
            this.labelPointDiagramsProject.Name = "labelPointDiagramsProject";
            this.labelPointDiagramsProject.Size = new System.Drawing.Size(45, 13);
            this.labelPointDiagramsProject.TabIndex = 31;
            this.labelPointDiagramsProject.Text = "Projekti:";
            this.labelPointDiagramsProject.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // groupPointArea
            //
            this.groupPointArea.Controls.Add(this.textBoxSelectRadius);
            this.groupPointArea.Controls.Add(this.labelSelectRadius);
            this.groupPointArea.Controls.Add(this.buttonPointLocation);
            this.groupPointArea.Location = new System.Drawing.Point(179, 51);
            this.groupPointArea.Name = "groupPointArea";
            this.groupPointArea.Size = new System.Drawing.Size(167, 85);
            this.groupPointArea.TabIndex = 2;
            this.groupPointArea.TabStop = false;
            this.groupPointArea.Text = "Hakuehdot";
            //
            // textBoxSelectRadius
            //
            this.textBoxSelectRadius.Location = new System.Drawing.Point(112, 54);
            this.textBoxSelectRadius.Name = "textBoxSelectRadius";
            this.textBoxSelectRadius.Size = new System.Drawing.Size(49, 20);
            this.textBoxSelectRadius.TabIndex = 1;
            this.textBoxSelectRadius.Validated += new EventHandler(this.textBoxSelectRadius_Validated);
            //
            // labelSelectRadius
            //
            this.labelSelectRadius.AutoSize = true;
            this.labelSelectRadius.Location = new System.Drawing.Point(6, 57);
            this.labelSelectRadius.Name = "labelSelectRadius";
            this.labelSelectRadius.Size = new System.Drawing.Size(76, 13);
            this.labelSelectRadius.TabIndex = 36;
            this.labelSelectRadius.Text = "Hakusäde [m]:";
            //
            // buttonPointLocation
            //
            this.buttonPointLocation.Location = new System.Drawing.Point(61, 19);
            this.buttonPointLocation.Name = "buttonPointLocation";
            this.buttonPointLocation.Size = new System.Drawing.Size(100, 23);
            this.buttonPointLocation.TabIndex = 0;
            this.buttonPointLocation.Text = "Pisteen sijainti <";
            this.buttonPointLocation.UseVisualStyleBackColor = true;
            this.buttonPointLocation.Click += new EventHandler(this.buttonPointLocation_Click);
            //
            // buttonCancel
            //
            this.buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(271, 149);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 4;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);
            //
            // buttonOK
            //
            this.buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonOK.DialogResult = DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(170, 149);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 3;
            this.buttonOK.Text = "Ok";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
            //
            // SoundingsPoint
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(358, 184);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.groupPointArea);
            this.Controls.Add(this.buttonSettings);
            this.Controls.Add(this.groupBoxScales);
            this.Controls.Add(this.comboBoxProjects);
            this.Controls.Add(this.labelPointDiagramsProject);
            this.Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(366, 218);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(366, 218);
            this.Name = "SoundingsPoint";
            this.Text = "Pistediagrammi";
            this.FormClosing += new FormClosingEventHandler(this.SoundingsPoint_FormClosing);
            this.groupBoxScales.ResumeLayout(false);
            this.groupBoxScales.PerformLayout();
            this.groupPointArea.ResumeLayout(false);
            this.groupPointArea.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    } // class SoundingsPoint
}
