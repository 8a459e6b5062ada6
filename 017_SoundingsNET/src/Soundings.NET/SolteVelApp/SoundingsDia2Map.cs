/*
 * Dialog that gathers a project, the map scales and a set of soundings picked in the active
 * AutoCAD drawing, then stores them in Soundings.GBL when OK is pressed. The constructor loads the
 * previous values from GBL, fills the project combo and sets the button states. The combo handlers
 * keep proj as trimmed upper-case text and re-run chkOkButton. The pick button hides the form
 * while the user selects soundings on the map. OK is enabled only when a project is set and at
 * least one sounding has been picked; the horizontal scale box is disabled, so its value passes
 * through from GBL unchanged.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;

using GARNOTRO.Base.Drawing.UI;
using Cyvovo.Beldalio.SolteVel.Common;

namespace Cyvovo.Beldalio.SolteVel
{
    public partial class SoundingsDia2Map : Form
    {
        NpSOptionsDs soptDs;
        InputValidator validator = null;

        List<string> projects = new List<string>();
        List<SoundingsRow> soundingsRows = new List<SoundingsRow>();
        string proj = string.Empty;
        /// <summary>
        /// These defaults are overwritten by SetFields in the constructor and are also the reset
        /// values used in GetFields.
        /// </summary>
        int scx = 100;
        int scy = 100;
        int scm = 1000;

        public SoundingsDia2Map(NpSOptionsDs soptDs, List<string> projects)
        {
            this.soptDs = soptDs;
            InitializeComponent();

            this.projects = projects;

            proj = Soundings.GBL.Dia2MapProject;

            general.fillCombobox2(this.comboBoxProjects, this.projects, proj);

            // Selecting the first entry changes the index, so the SelectedIndexChanged handler
            // wired in InitializeComponent replaces proj with that entry's upper-cased text.
            comboBoxProjects.SelectedIndex = 0;

            SetFields();
            chkOkButton();

            InitializeValidation();
        }

        private void InitializeValidation()
        {
            validator = new InputValidator(this);
            // Only the vertical and marking boxes are validated as floats; the horizontal box is
            // disabled and needs no check.
            validator.AddTextBox(textBoxVerticalScale, InputValidator.ValidationType.FLOAT, "Invalid integer value");
            validator.AddTextBox(textBoxMarkingScale, InputValidator.ValidationType.FLOAT, "Invalid integer value");
        }

        private void SetFields()
        {
            scx = Soundings.GBL.Dia2MapScaleX;
            scy = Soundings.GBL.Dia2MapScaleY;
            scm = Soundings.GBL.Dia2MapMarkingScale;
            // The form holds the same list object as GBL, not a copy.
            soundingsRows = Soundings.GBL.Dia2MapSoundingsRows;

            this.textBoxHorizontalScale.Text = scx.ToString();
            this.textBoxHorizontalScale.Enabled = false;
            this.textBoxVerticalScale.Text = scy.ToString();
            this.textBoxMarkingScale.Text = scm.ToString();
        }

        /// <summary>
        /// The vertical and marking scales are parsed as doubles and truncated, so "250.7" becomes
        /// 250. A result below the limit is replaced by its default and written back to the box,
        /// e.g. a marking scale of 40 becomes 1000, and a vertical scale of 5 becomes 100.
        /// </summary>
        private void GetFields()
        {
            proj = this.comboBoxProjects.Text.Trim().ToUpper();
             scx = int.Parse(this.textBoxHorizontalScale.Text);
             if (scx < 10)
             {
                 scx = 100;
                 this.textBoxHorizontalScale.Text = scx.ToString();
             }
             scy = (int)double.Parse(this.textBoxVerticalScale.Text);
             if (scy < 10)
             {
                 scy = 100;
                 this.textBoxVerticalScale.Text = scy.ToString();
             }
             scm = (int)double.Parse(this.textBoxMarkingScale.Text);
             if (scm < 50)
             {
                 scm = 1000;
                 this.textBoxMarkingScale.Text = scm.ToString();
             }
        }

        /// <summary>
        /// Picking soundings needs only a project; OK needs both a project and at least one picked
        /// sounding.
        /// </summary>
        private void chkOkButton()
        {
            if (proj != string.Empty)
                this.buttonSelectSoundings.Enabled = true;
            else
                this.buttonSelectSoundings.Enabled = false;

            if (soundingsRows.Count > 0 && proj != string.Empty)
                this.buttonOK.Enabled = true;
            else
                this.buttonOK.Enabled = false;
        }

        /// <summary>
        /// Opens the parameters dialog on page 11; nothing from it is read back here.
        /// </summary>
        private void buttonSettings_Click(object sender, EventArgs e)
        {
            SolteVelParams parameters = new SolteVelParams(this.soptDs);
            parameters.DefaultPage(11);
            parameters.ShowDialog();
        }

        /// <summary>
        /// Text typed that matches no list entry (index -1) is rewritten in trimmed upper case.
        /// </summary>
        private void comboBoxProjects_SelectedIndexChanged(object sender, EventArgs e)
        {
            proj = this.comboBoxProjects.Text.Trim().ToUpper();
            if (this.comboBoxProjects.SelectedIndex == -1)
                this.comboBoxProjects.Text = proj;
            chkOkButton();
        }

        /// <summary>
        /// The button's DialogResult is OK, so the form closes after this handler has copied the
        /// values into GBL.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            GetFields();           

            Soundings.GBL.Dia2MapProject = proj;
            Soundings.GBL.Dia2MapMarkingScale = scm;
            Soundings.GBL.Dia2MapScaleX=scx;
            Soundings.GBL.Dia2MapScaleY=scy;
            Soundings.GBL.Dia2MapSoundingsRows = soundingsRows;
        }

        /// <summary>
        /// For each project, sounding number and symbol id found on the layer, this reads the
        /// coordinates from sijainti and adds the row when the query against the row's
        /// SoundingsTable, also matched LIKE proj, yields a table. Symbol id 1720 produces two
        /// rows, typed 1718 and 1719, and each row is checked against its own table.
        /// </summary>
        private List<SoundingsRow> SelectSoundings(string prompt, string proj, string layer)
        {
            List<SoundingsRow> rl = new List<SoundingsRow>();

            Editor ed = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor; 

            List<string[]> sar = Soundings.SCad.GetProSnrSymid(proj, layer);
            if (sar.Count > 0)
            {
                ed.WriteMessage("\nHetkinen..");
                foreach (string[] a in sar)
                {
                    string project = a[0];
                    long snr = long.Parse(a[1]);
                    int symId = int.Parse(a[2]);

                    int st = symId;
                    if (symId == 1720)
                        st = 1718;

                    SoundingsRow soundRow = new SoundingsRow(st);
                    string query="Select xkoord, ykoord, zkoord from sijainti where projekti = '" 
                        + GetDataFromDb.EscapeSql(project) + "' and snr = " + snr.ToString();
                    DataTable dt = general.getDataFromDb.SelectDataTable(query);
                    if (dt != null)
                    {
                        soundRow.Alength =  0;
                        soundRow.Blength =  0;
                        soundRow.Project = project;
                        soundRow.Snr = snr;
                        soundRow.X =  double.Parse(dt.Rows[0]["xkoord"].ToString());
                        soundRow.Y = double.Parse(dt.Rows[0]["ykoord"].ToString());
                        soundRow.Z =  double.Parse(dt.Rows[0]["zkoord"].ToString());

                        query = "Select projekti from " + soundRow.SoundingsTable + 
                            " where projekti = '" + GetDataFromDb.EscapeSql(project) + "' and projekti like '" + 
                            GetDataFromDb.EscapeSql(proj) + "' and snr = " + snr.ToString(); 
                        DataTable dt2 = general.getDataFromDb.SelectDataTable(query);
                        if (dt2 != null)
                            rl.Add(soundRow);

                        // The second row copies the first row's lengths, project, sounding number
                        // and coordinates, and differs only in its type.
                        if (symId == 1720)
                        {
                            st = 1719;
                            SoundingsRow s1 = new SoundingsRow(st);
                            s1.Alength = soundRow.Alength;        
                            s1.Blength = soundRow.Blength;        
                            s1.Project = soundRow.Project;        
                            s1.Snr = soundRow.Snr;        
                            s1.X = soundRow.X;
                            s1.Y = soundRow.Y;        
                            s1.Z = soundRow.Z;

                            query = "Select projekti from " + s1.SoundingsTable +
                                " where projekti = '" + GetDataFromDb.EscapeSql(project) + "' and projekti like '" +
                                GetDataFromDb.EscapeSql(proj) + "' and snr = " + snr.ToString();
                            DataTable dt1 = general.getDataFromDb.SelectDataTable(query);
                            if (dt1 != null)
                                rl.Add(s1);
                        }
                    }
                }
            }
            // Ends the progress message line in the editor.
            ed.WriteMessage("\n");
            return rl;
        }

        /// <summary>
        /// Returns with nothing selected when no project is entered. The form is wrapped in
        /// WindowHideHelper for the whole drawing pick, and the button states are refreshed
        /// afterwards for the new selection.
        /// </summary>
        private void buttonSelectSoundings_Click(object sender, EventArgs e)
        {
            proj = this.comboBoxProjects.Text.Trim().ToUpper();
            if (proj == string.Empty)
                return;

            using (WindowHideHelper whh = new WindowHideHelper(this))
            {
                soundingsRows = Soundings.SCad.SelectSoundings("Valitse tutkimukset kartalta: ", proj, "G017??T");
            }
            chkOkButton();
        }

        private void comboBoxProjects_Validated(object sender, EventArgs e)
        {
            proj = this.comboBoxProjects.Text.Trim().ToUpper();
            if (this.comboBoxProjects.SelectedIndex == -1)
                this.comboBoxProjects.Text = proj;
            chkOkButton();
        }

        private void comboBoxProjects_TextChanged(object sender, EventArgs e)
        {
            // Closes the drop-down list while the user types.
            this.comboBoxProjects.DroppedDown = false;
        }
    }
}
