/*
 * Lets the user edit the map settings kept on Soundings.GBL: project, work number, scale, area
 * bordering mode and zoom. The constructor fills both combo boxes, and SetFields copies the
 * globals into the controls. Clicking Ok calls GetFields, which writes the project, work number,
 * scale and zoom back. The rectangle and polyline pickers prompt in the AutoCAD editor and store
 * their geometry and the bordering mode (1 none, 2 rectangle, 3 polyline) into the globals at
 * once, so a completed pick is kept even if the dialog is then cancelled.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Runtime.Remoting.Activation;
using GARNOTRO.Base.Drawing;
using GARNOTRO.Base.Drawing.UI;
using LanvoVioNet;
using Cyvovo.Beldalio.SolteVel.Common;

using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Point3d = Autodesk.AutoCAD.Geometry.Point3d;

namespace Cyvovo.Beldalio.SolteVel {
  public partial class SoundingsMap : Form {
    /// <summary>
    /// Not read here except to hand to the settings dialog opened by buttonSettings_Click.
    /// </summary>
    private NpSOptionsDs soptDs;
    private InputValidator validator;
    List<string> projects = new List<string>();
    List<string> works = new List<string>();
    /// <summary>
    /// Seeded from the globals so fillCombobox2 can mark the current project, then overwritten with
    /// the trimmed upper-case combo text by chkButtonOK and the Validated handler.
    /// </summary>
    private string proj = String.Empty;
    private string work = String.Empty;

    /// <summary>
    /// InitializeComponent must run first so the combo boxes exist before they are filled.
    /// SetFields runs after a project is selected, so its chkButtonOK call sees real combo text.
    /// </summary>
    public SoundingsMap(NpSOptionsDs soptDs, List<string> projects, List<string> works) {
      this.soptDs = soptDs;
      InitializeComponent();
      proj = Soundings.GBL.MapProject;
      this.projects = projects;
      work = Soundings.GBL.MapWorkNumber;
      this.works = works;
      general.fillCombobox2(this.comboBoxMapProjects, this.projects, proj);
      general.fillCombobox2(this.comboBoxWorkNumber, this.works, work);
      comboBoxMapProjects.SelectedIndex = 0;
      comboBoxWorkNumber.SelectedIndex = 0;
      SetFields();
      InitializeValidation();
    }

    private void InitializeValidation() {
      validator = new InputValidator(this);
      // Only the scale box is validated; the combo boxes get no validation rule.
      validator.AddTextBox(textBoxMapScale, InputValidator.ValidationType.Integer, "Invalid integer value");
    }

    /// <summary>
    /// Any MapAreaBordering other than 2 or 3 (including 1) shows as no border. If zoom is off, the
    /// no-zoom button is checked explicitly.
    /// </summary>
    private void SetFields() {
      textBoxMapScale.Text = Soundings.GBL.MapScale.ToString();
      if (Soundings.GBL.MapAreaBordering == 3) {
        this.radioButtonPolyline.Checked = true;
      } else if (Soundings.GBL.MapAreaBordering == 2) {
        this.radioButtonRectangle.Checked = true;
      } else {
        this.radioButtonNoBorder.Checked = true;
      }
      this.radioButtonMapZoom.Checked = Soundings.GBL.MapZoom;
      if (!this.radioButtonMapZoom.Checked) {
        this.radioButtonMapNoZoom.Checked = true;
      }
      chkButtonOK();
    }

    /// <summary>
    /// Writes neither MapAreaBordering nor the map points, because the border handlers have already
    /// stored them. Project and work number are saved trimmed and upper-cased.
    /// </summary>
    private void GetFields() {
      Soundings.GBL.MapProject = comboBoxMapProjects.Text.Trim().ToUpper();
      Soundings.GBL.MapWorkNumber = comboBoxWorkNumber.Text.Trim().ToUpper();
      Soundings.GBL.MapScale = int.Parse(textBoxMapScale.Text);
      // A scale below 100 falls back to 1000, e.g. 50 becomes 1000 while 100 is kept.
      if (Soundings.GBL.MapScale < 100) { Soundings.GBL.MapScale = 1000; }
      Soundings.GBL.MapZoom = this.radioButtonMapZoom.Checked;
    }

    /// <summary>
    /// Keeps Ok disabled while the project text is empty or only whitespace.
    /// </summary>
    private void chkButtonOK() {
      proj = comboBoxMapProjects.Text.Trim().ToUpper();
      if (proj == String.Empty) {
        buttonMapOK.Enabled = false;
      } else {
        buttonMapOK.Enabled = true;
      }
    }


    private void buttonSettings_Click(object sender, EventArgs e) {
      SolteVelParams solteVelParams = new SolteVelParams(soptDs);
      // Opens the settings dialog modally on its page 10.
      solteVelParams.DefaultPage(10);
      solteVelParams.ShowDialog();
    }

    private void buttonMapRectangle_Click(object sender, EventArgs e) {
      using (new WindowHideHelper(this)) {
        SetMapRectangle();
      }
    }


    /// <summary>
    /// Asks for two corners. When a rectangle already exists, its corners are offered as defaults,
    /// and pressing Enter (PromptStatus.None) keeps the old corner. Cancelling, or pressing Enter
    /// with no earlier rectangle, returns without changing anything.
    /// </summary>
    private void SetMapRectangle() {
      PromptPointOptions pPtSWOpts = new PromptPointOptions("\nOsoita alueen nurkkapiste:");
      Point3d point1 = new Point3d();
      Point3d point2 = new Point3d();
      if (Soundings.GBL.MapPointsGiven) {
        LanvoVioNet.Point3d pt = Soundings.GBL.MapPointLL;
        pPtSWOpts.BasePoint = new Point3d(pt.X, pt.Y, pt.Z);
        pPtSWOpts.UseBasePoint = true;
        pPtSWOpts.Message = "\nOsoita alueen nurkkapiste <(" + pt.X.ToString("F3", Soundings.NfiAcad) + "," + pt.Y.ToString("F3", Soundings.NfiAcad) + ")>: ";
        point1 = new Point3d(pt.X, pt.Y, 0);
      } else {
        pPtSWOpts.UseBasePoint = false;
      }
      pPtSWOpts.AllowNone = true;
      PromptPointResult pPtRes = Soundings.SCad.GetPoint(pPtSWOpts);
      if (pPtRes.Status == PromptStatus.OK) {
        point1 = new Point3d(pPtRes.Value.X, pPtRes.Value.Y, 0);
      } else if (pPtRes.Status != PromptStatus.None || !Soundings.GBL.MapPointsGiven) {
        return;
      }

      string pPtOptsMessage = "\nOsoita alueen toinen nurkkapiste";
      if (Soundings.GBL.MapPointsGiven) {
        LanvoVioNet.Point3d pt = Soundings.GBL.MapPointRU;
        point2 = new Point3d(pt.X, pt.Y, 0);
        pPtOptsMessage += "<(" + pt.X.ToString("F3", Soundings.NfiAcad) + "," + pt.Y.ToString("F3", Soundings.NfiAcad) + ")>: ";
      } else {
        pPtOptsMessage += ": ";
      }
      // The corner prompt draws its rubber band from point1, whether that point was just picked or
      // kept as the default.
      PromptCornerOptions pPtCrnOpts = new PromptCornerOptions(pPtOptsMessage, point1);
      pPtCrnOpts.AllowNone = true;
      pPtRes = Soundings.SCad.GetCorner(pPtCrnOpts);
      if (pPtRes.Status == PromptStatus.OK) {
        point2 = new Point3d(pPtRes.Value.X, pPtRes.Value.Y, 0);
      } else if (pPtRes.Status != PromptStatus.None || !Soundings.GBL.MapPointsGiven) {
        return;
      }

      // normalize the points x1<x2,y1<y2
      double X1 = Math.Min(point1.X, point2.X);
      double X2 = Math.Max(point1.X, point2.X);
      double Y1 = Math.Min(point1.Y, point2.Y);
      double Y2 = Math.Max(point1.Y, point2.Y);
      // Stored as lower-left and upper-right with Z set to 0, e.g. corners (30,20) and (10,50)
      // give LL (10,20) and RU (30,50).
      Soundings.GBL.MapPointLL = new LanvoVioNet.Point3d(X1, Y1, 0);
      Soundings.GBL.MapPointRU = new LanvoVioNet.Point3d(X2, Y2, 0);
      Soundings.GBL.MapPointsGiven = true;
      Soundings.GBL.MapAreaBordering = 2;
      this.radioButtonRectangle.Checked = true;
    }

    private void buttonMapPolyline_Click(object sender, EventArgs e) {
      GARNOTRO.Base.Drawing.RenderSettings style = new GARNOTRO.Base.Drawing.RenderSettings();
      // A null result means nothing was picked, and the previous polyline and mode are then left
      // as they were.
      PolyArc polyArc = Soundings.SCad.aci.Utility.GetPolyArc(ref style, "\nOsoita kairauksia rajaava murtoviiva:");
      if (polyArc != null) {
        Soundings.GBL.MapAreaPolyArc = polyArc;
        this.radioButtonPolyline.Checked = true;
        Soundings.GBL.MapAreaBordering = 3;
      }
    }

    /// <summary>
    /// The button's DialogResult closes the form after GetFields has stored the values.
    /// </summary>
    private void buttonMapOK_Click(object sender, EventArgs e) {
      GetFields();
    }
    private void buttonMapCancel_Click(object sender, EventArgs e) {
    }

    private void comboBoxMapProjects_SelectedIndexChanged(object sender, EventArgs e) {
      chkButtonOK();
    }

    /// <summary>
    /// Choosing rectangle with no stored rectangle starts the corner prompt. If still none exists
    /// afterwards, the choice reverts to no border (mode 1).
    /// </summary>
    private void radioButtonRectangle_Click(object sender, EventArgs e) {
      if (!Soundings.GBL.MapPointsGiven) { buttonMapRectangle_Click(null, null); }
      if (!Soundings.GBL.MapPointsGiven) {
        this.radioButtonNoBorder.Checked = true;
        Soundings.GBL.MapAreaBordering = 1;
      } else {
        this.radioButtonRectangle.Checked = true;
        Soundings.GBL.MapAreaBordering = 2;
      }
    }

    /// <summary>
    /// Works the same way as the rectangle choice, treating an empty polyline as none.
    /// </summary>
    private void radioButtonPolyline_Click(object sender, EventArgs e) {
      if (Soundings.GBL.MapAreaPolyArc.Count < 1) { buttonMapPolyline_Click(null, null); }
      if (Soundings.GBL.MapAreaPolyArc.Count < 1) {
        this.radioButtonNoBorder.Checked = true;
        Soundings.GBL.MapAreaBordering = 1;
      } else {
        this.radioButtonPolyline.Checked = true;
        Soundings.GBL.MapAreaBordering = 3;
      }
    }

    private void radioButtonNoBorder_Click(object sender, EventArgs e) {
      Soundings.GBL.MapAreaBordering = 1;
    }

    /// <summary>
    /// When the typed text matches no list item, the box is rewritten with the trimmed upper-case
    /// form.
    /// </summary>
    private void comboBoxMapProjects_Validated(object sender, EventArgs e) {
      proj = comboBoxMapProjects.Text.Trim().ToUpper();
      if (comboBoxMapProjects.SelectedIndex == -1) {
        comboBoxMapProjects.Text = proj;
      }
      chkButtonOK();
    }

    private void comboBoxMapProjects_TextChanged(object sender, EventArgs e) {
      // Closes the drop-down list on every text change.
      comboBoxMapProjects.DroppedDown = false;
    }




  }
}
