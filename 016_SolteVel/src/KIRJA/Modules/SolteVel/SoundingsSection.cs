/*
 * A Windows Forms dialog for setting up a section line for soundings line diagrams in AutoCAD.
 * SetFields loads the stored values from Soundings.GBL into private fields and text boxes, and
 * GetFields reads them back with range fixes. LineSelection and SideDistances prompt for points in
 * the drawing: they draw the temporary line and end symbols on the TMPSECTION layer, or update the
 * side distances. The OK button stays disabled until a line with distinct ends has been picked and
 * a project name is present. OK writes all values back to Soundings.GBL, and both OK and Cancel
 * erase the temporary layer.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.IO;
using Attributes = GARNOTRO.Base.Drawing.Attributes;
using RenderSettings = GARNOTRO.Base.Drawing.RenderSettings;
using UI = GARNOTRO.Base.Drawing.UI.InputValidator;

using Cyvovo.Beldalio.SolteVel.Common;

using Autodesk.AutoCAD.EditorInput;
using LanvoVioNet;

namespace Cyvovo.Beldalio.SolteVel
{
    public partial class SoundingsSection : Form
    {
        List<String> projects = new List<string>();
        String proj = String.Empty;

        /// <summary>
        /// Fallback defaults, replaced by SetFields: horizontal and vertical section scales and the
        /// map scale denominator.
        /// </summary>
        Int32 scx = 100, scy = 100, scm = 1000;
        Double upper = 20.0;
        Boolean defelevations = true;
        String id = String.Empty;

        /// <summary>
        /// Every temporary graphic is drawn on this layer, which is erased before each new line is
        /// drawn and on OK and Cancel.
        /// </summary>
        const String tmplayer = "TMPSECTION";

        public SoundingsSection(NpSOptionsDs soptDs, List<String> projects)
        {
            this.soptDs = soptDs;

            // Controls must exist before the project combo is filled and SetFields writes the text
            // boxes, and SetFields must run before chkOkButton so that proj is known.
            InitializeComponent();
            this.projects = projects;
            proj = Soundings.GBL.LineDiagramsProject;
            general.fillCombobox2(comboBoxProjects, projects, proj);
            comboBoxProjects.SelectedIndex = 0;

            SetFields();
            chkOkButton();
            InitializeValidation();
        }

        private void InitializeValidation()
        {
            // Attaches per-box checks: scales must be integers and elevations and side distances
            // doubles, while the section id is free text.
            this.validator = new UI(this);

            this.validator.AddTextBox(this.textBoxMapScale, UI.ValidationType.Integer, "Invalid integer value");
            this.validator.AddTextBox(this.textBoxHorizontalScale, UI.ValidationType.Integer, "Invalid integer value");
            this.validator.AddTextBox(this.textBoxVerticalScale, UI.ValidationType.Integer, "Invalid integer value");
            this.validator.AddTextBox(this.textBoxLowerElevation, UI.ValidationType.Double, "Invalid double value");
            this.validator.AddTextBox(this.textBoxUpperElevation, UI.ValidationType.Double, "Invalid double value");
            this.validator.AddTextBox(this.textBoxLineDiagramsLeft, UI.ValidationType.Double, "Invalid double value");
            this.validator.AddTextBox(this.textBoxLineDiagramsRight, UI.ValidationType.Double, "Invalid double value");
        }

        private void SetFields()
        {
            // Set while filling the boxes so that the elevation TextChanged handlers do not clear
            // the default-elevations check box.
            disableUiEvents = true;

            id = Soundings.GBL.LineDiagramsID;
            left = Soundings.GBL.LineDiagramsLeft;
            right = Soundings.GBL.LineDiagramsRight;
            //
            scx = Soundings.GBL.LineDiagramsScaleX;
            scy = Soundings.GBL.LineDiagramsScaleY;
            scm = Soundings.GBL.MapScale;
            lower = Soundings.GBL.LineDiagramsLowerElevation;
            upper = Soundings.GBL.LineDiagramsUpperElevation;
            //
            startx = Soundings.GBL.LineDiagramsSectionLine.X1;
            starty = Soundings.GBL.LineDiagramsSectionLine.Y1;
            endx = Soundings.GBL.LineDiagramsSectionLine.X2;
            endy = Soundings.GBL.LineDiagramsSectionLine.Y2;
            interpolation = Soundings.soptDs.AddedCommon[0].TerrainModelInterpolation;
            defelevations = Soundings.GBL.LineDiagramsDefaultElevations;

            textBoxLineDiagramsLeft.Text = left.ToString("F2");
            textBoxLineDiagramsRight.Text = right.ToString("F2");
            textBoxSectionId.Text = id;
            textBoxMapScale.Text = scm.ToString();
            textBoxHorizontalScale.Text = scx.ToString();
            textBoxVerticalScale.Text = scy.ToString();
            textBoxLowerElevation.Text = lower.ToString("F3");
            textBoxUpperElevation.Text = upper.ToString("F3");
            checkBoxTerrainModelInterpolation.Checked = interpolation;
            checkBoxDefaultElevations.Checked = defelevations;

            disableUiEvents = false;
        }

        private void GetFields()
        {
            // The project name is normalized to trimmed upper case, the same way the combo
            // handlers do it.
            proj = comboBoxProjects.Text.Trim().ToUpper();
            this.left = Math.Round(Double.Parse(textBoxLineDiagramsLeft.Text),2);
            this.right = Math.Round(Double.Parse(textBoxLineDiagramsRight.Text),2);
            this.id = textBoxSectionId.Text;
            scx = Int32.Parse(textBoxHorizontalScale.Text);
            // Scales below the limit fall back to a default and the box is corrected. For example,
            // a horizontal scale of 5 becomes 100, and a map scale of 20 becomes 1000.
            if (scx < 10)
            {
                scx = 100;
                textBoxHorizontalScale.Text = scx.ToString();
            }
            scy = Int32.Parse(textBoxVerticalScale.Text);
            if (scy < 10)
            {
                scy = 100;
                textBoxVerticalScale.Text = scy.ToString();
            }
            scm = Int32.Parse(textBoxMapScale.Text);
            if (scm < 50)
            {
                scm = 1000;
                textBoxMapScale.Text = scm.ToString();
            }
            lower = Math.Round(Double.Parse(textBoxLowerElevation.Text), 3);
            upper = Math.Round(Double.Parse(textBoxUpperElevation.Text), 3);
            defelevations = checkBoxDefaultElevations.Checked;
            interpolation = checkBoxTerrainModelInterpolation.Checked;

            // Custom elevations are ordered and widened. For example, lower 12.3 and upper 12.8
            // differ by less than 1.0, so upper becomes 17.3; a reversed pair such as 20 and 10 is
            // swapped first.
            if (!defelevations)
            {
                if (lower > upper)
                {
                    Double tmp = lower;
                    lower = upper;
                    upper = tmp;
                }
                if (upper - lower < 1.0)
                {
                    upper = lower + 5.0;
                }
            }
        }

        private void chkOkButton()
        {
            // Side distances are picked around the section line's midpoint, so that button needs a
            // line; OK needs both a line and a non-empty project.
            Boolean b = false;
            if (LineGiven) b = true;
            buttonLineDiagramsLeft.Enabled = b;

            if ((proj != String.Empty) && (LineGiven))
            {
                this.buttonOK.Enabled = true;
            }
            else
            {
                this.buttonOK.Enabled = false;
            }
        }

        /// <summary>
        /// Set to true only by LineSelection when the picked start and end differ.
        /// </summary>
        private Boolean LineGiven = false;
        private Double left;
        private Double right;
        private Double lower;
        private Double startx;
        private Double starty;
        private Double endx;
        private Double endy;
        private Boolean interpolation;
        private Boolean disableUiEvents;

        #region UI Stuff
        private UI validator;

        // Asetukset-painike
        private void buttonSettings_Click(object sender, EventArgs e)
        {
            SolteVelParams f = new SolteVelParams(soptDs);
            // Opens the parameter dialog on page 11, passing the same options dataset this form
            // was given.
            f.DefaultPage(11);
            f.ShowDialog();
        }

        // Leikkausviivan vasen ja oikea sivuetäisyys osoitetaan piirroksesta.
        private void SideDistances()
        {
            Double xv, d1, d2, dist;
            String msg;

            // Edelliset sivuetäisyydet oletusarvoiksi
            d1 = left;
            // The previous distances are the defaults shown in the prompts and kept on Enter.
            d2 = right;
            dist = 0.0;
            xv = d1;

            // Leikkausviivan keskipiste apupisteeksi
            Line ln = new Line(startx, starty, 0, endx, endy, 0);
            // The midpoint serves as the base point for the dashed rubber-band line in both
            // prompts.
            LanvoVioNet.Point3d p = ln.MidPoint;

            msg = "\nOsoita vasen sivuetäisyys <" + d1.ToString("F2", Soundings.NfiAcad) + "[m]>: ";
            PromptPointOptions ppo0 = new PromptPointOptions(msg);

            ppo0.BasePoint = new Autodesk.AutoCAD.Geometry.Point3d(p.X, p.Y, p.Z);
            ppo0.UseBasePoint = true;
            ppo0.UseDashedLine = true;
            ppo0.AllowNone = true;

            PromptPointResult ppr = Soundings.SCad.GetPoint(ppo0);

            // Enter pitää edellisen arvon, muu kuin osoitus keskeyttää
            if (ppr.Status == PromptStatus.OK)
            {
                Autodesk.AutoCAD.Geometry.Point3d cornerp = ppr.Value;
                // Given the section line ends and the picked point, AbLength fills dist and xv by
                // reference; xv is taken as the side distance.
                Geodetic.AbLength(ln.X1, ln.Y1, ln.X2, ln.Y2, cornerp.X, cornerp.Y, ref dist, ref xv);
                d1 = Math.Round(xv, 2);
            }
            else if (ppr.Status != PromptStatus.None)
            {
                return;
            }

            // Oikea sivuetäisyys
            xv = d2;
            msg = "\nOsoita oikea sivuetäisyys <" + Math.Round(xv, 2).ToString("F2", Soundings.NfiAcad) + "[m]>: ";

            // The same prompt options, with their base point, are reused for the right pick with
            // only the message changed.
            ppo0.Message = msg;
            ppr = Soundings.SCad.GetPoint(ppo0);

            if (ppr.Status == PromptStatus.OK)
            {
                Autodesk.AutoCAD.Geometry.Point3d cornerp = ppr.Value;
                Geodetic.AbLength(ln.X1, ln.Y1, ln.X2, ln.Y2, cornerp.X, cornerp.Y, ref dist, ref xv);
                // Unlike the left value, the right value is stored negated, rounded to two
                // decimals.
                d2 = Math.Round(-xv, 2);
            }
            else if (ppr.Status != PromptStatus.None)
            {
                return;
            }

            // Both fields are assigned only after both prompts have completed.
            left = d1;
            right = d2;
        }
        #endregion

        #region Buttons
        // Ok-painike tallentaa annetut arvot
        private void buttonOK_Click(object sender, EventArgs e)
        {
            // GetFields runs first so that the clamped and ordered values are the ones saved.
            GetFields();

            Soundings.GBL.LineDiagramsID = id;
            Soundings.GBL.LineDiagramsProject = proj;
            Soundings.GBL.LineDiagramsLeft = left;
            Soundings.GBL.LineDiagramsRight = right;
            //
            Soundings.GBL.MapScale = scm;
            Soundings.GBL.LineDiagramsScaleX = scx;
            Soundings.GBL.LineDiagramsScaleY = scy;
            Soundings.GBL.LineDiagramsLowerElevation = lower;
            Soundings.GBL.LineDiagramsUpperElevation = upper;
            Soundings.GBL.LineDiagramsDefaultElevations = defelevations;
            Soundings.GBL.LineDiagramsSectionLine.Point1 = new Point3d(startx, starty, 0);
            Soundings.GBL.LineDiagramsSectionLine.Point2 = new Point3d(endx, endy, 0);
            Soundings.soptDs.AddedCommon[0].TerrainModelInterpolation = interpolation;

            Soundings.SCad.aci.Utility.EraseFromLayer(tmplayer);
            
        }

        // Leikkausviivan osoitus piirroksesta
        private void buttonLineSelection_Click(object sender, EventArgs e)
        {
            // Reads the boxes first so that the current section id and map scale are used for the
            // symbols drawn during the pick.
            GetFields();

            // The pick runs inside a WindowHideHelper scope that is disposed once the prompts
            // return.
            using (WindowHideHelper h = new WindowHideHelper(this))
                LineSelection();
            
            // Tarkistellaan dialogin "ok"-napit.
            chkOkButton();
        }

        private void LineSelection()
        {
            String msg;
            Double x1, y1, x2, y2;
            RenderSettings rs;
            Line l;
            String symbolPath, layer;
            Double scale, angle;
            Attributes attributes;

            // Leikkauksen alkupiste, oletuksena edellinen alkupiste
            msg = "\nOsoita leikkauksen alkupiste <(" + startx.ToString("F3", Soundings.NfiAcad) + "," + starty.ToString("F3", Soundings.NfiAcad) + ")>: ";
            PromptPointOptions ppo = new PromptPointOptions(msg);
            ppo.BasePoint = new Autodesk.AutoCAD.Geometry.Point3d(startx, starty, 0);
            ppo.UseBasePoint = true;
            ppo.AllowNone = true;

            // The previous start point is the default if Enter is pressed.
            x1 = startx;
            y1 = starty;
            PromptPointResult pr = Soundings.SCad.GetPoint(ppo);
            if (pr.Status == PromptStatus.OK)
            {
                x1 = Math.Round(pr.Value.X, 3);
                y1 = Math.Round(pr.Value.Y, 3);
            }
            else if (pr.Status != PromptStatus.None)
                return;

            // Leikkauksen loppupiste, oletuksena edellinen loppupiste
            x2 = endx;
            y2 = endy;
            // When the new start equals the old end, the default end is shifted 10 drawing units
            // in x so that it differs from the start.
            if ((x1 == x2) && (y1 == y2))
                x2 += 10.0;

            msg = "\nOsoita leikkauksen loppupiste <(" + x2.ToString("F3", Soundings.NfiAcad) + "," + y2.ToString("F3", Soundings.NfiAcad) + ")>: ";
            ppo.Message = msg;
            ppo.UseBasePoint = true;
            // The rubber band for the end point is anchored at the chosen start.
            ppo.BasePoint = new Autodesk.AutoCAD.Geometry.Point3d(x1, y1, 0);
            pr = Soundings.SCad.GetPoint(ppo);
            if (pr.Status == PromptStatus.OK)
            {
                x2 = Math.Round(pr.Value.X, 3);
                y2 = Math.Round(pr.Value.Y, 3);
            }
            else if (pr.Status != PromptStatus.None)
                return;

            // Fields change only after both prompts succeed or are defaulted; a cancel returns
            // earlier and keeps the old line.
            startx = x1;
            starty = y1;
            endx = x2;
            endy = y2;

            // Piirretään leikkausviiva väliaikaiselle tasolle
            Soundings.SCad.aci.Utility.EraseFromLayer(tmplayer);
            // A zero-length line draws nothing and does not set LineGiven.
            if ((startx != endx) || (starty != endy))
                LineGiven = true;
            else
                return;

            rs = new RenderSettings();
            rs.Layer = tmplayer;
            l = new Line(startx, starty, 0, endx, endy, 0);

            Soundings.SCad.aci.Renderer.Draw(l, rs);
            // Leikkauksen päätesymbolit
            symbolPath = Path.Combine(Soundings.GBL.SymbolPath, "1791." + Soundings.GBL.SymbolExtension);
            layer = tmplayer;
            // The symbol scale follows the map scale: a map scale of 2000 gives block scale 2.0,
            // and 1000 gives 1.0.
            scale = scm / 1000.0;
            angle = l.Angle;

            attributes = new Attributes();
            // Both end blocks carry the same NIMI attribute with the section id.
            attributes.Add("NIMI", id);
            Soundings.SCad.aci.Utility.InsertBlock(l.Point1,
                                 symbolPath,
                                 scale, scale, //sx, sy
                                 angle, //angle
                                 layer,
                                 attributes);

            symbolPath = Path.Combine(Soundings.GBL.SymbolPath, "1792." + Soundings.GBL.SymbolExtension);
            Soundings.SCad.aci.Utility.InsertBlock(l.Point2,
                                 symbolPath,
                                 scale, scale, //sx, sy
                                 angle, //angle
                                 layer,
                                 attributes);

            Soundings.SCad.aci.Utility.Redraw();

        }

        // Sivuetäisyyksien osoitus
        private void buttonLineDiagramsLeft_Click(object sender, EventArgs e)
        {
            // The pick runs inside a WindowHideHelper scope. Afterwards the boxes show left and
            // right, which are still the old values if the pick was aborted.
            using (WindowHideHelper h = new WindowHideHelper(this))
                SideDistances();
            textBoxLineDiagramsLeft.Text = left.ToString("F2");
            textBoxLineDiagramsRight.Text = right.ToString("F2");
        }

        private void comboBoxProjects_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Typed text that matches no list item (SelectedIndex -1) is written back in its
            // normalized form.
            proj = comboBoxProjects.Text.Trim().ToUpper();
            if (comboBoxProjects.SelectedIndex == -1)
            {
                comboBoxProjects.Text = proj;
            }
            chkOkButton();
        }

        private void comboBoxProjects_Validated(object sender, EventArgs e)
        {
            // The same handling as SelectedIndexChanged, applied when focus leaves the combo after
            // free typing.
            proj = comboBoxProjects.Text.Trim().ToUpper();
            if (comboBoxProjects.SelectedIndex == -1)
            {
                comboBoxProjects.Text = proj;
            }
            chkOkButton();
        }

        // Cancel painnu pois.
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            Soundings.SCad.aci.Utility.EraseFromLayer(tmplayer);
        }
        #endregion

        private void comboBoxProjects_TextChanged(object sender, EventArgs e)
        {
            // Closes the dropdown list while the user types a project name.
            comboBoxProjects.DroppedDown = false;
        }

        private void textBoxUpperElevation_TextChanged(object sender, EventArgs e)
        {
            // Typing an elevation by hand switches off the default elevations, so GetFields then
            // orders and widens the entered values.
            if (!this.disableUiEvents)
            {
                this.checkBoxDefaultElevations.Checked = false;
            }
        }

        private void textBoxLowerElevation_TextChanged(object sender, EventArgs e)
        {
            // This mirrors the upper-elevation handler: a manual edit clears the
            // default-elevations check box unless SetFields is filling the boxes.
            if (!this.disableUiEvents)
            {
                this.checkBoxDefaultElevations.Checked = false;
            }
        }
    }
}
