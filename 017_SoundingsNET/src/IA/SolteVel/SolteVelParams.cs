/*
 * Shows a dialog that edits a working copy of an options dataset and writes the result back to the
 * caller's dataset. The constructor merges the caller's data into the form's dataset,
 * npSOptionsDs1, and SetManualValues turns its integer codes into radio-button choices. On OK,
 * ApplyValues calls GetManualValues to turn the buttons back into codes, then replaces the
 * caller's contents with the edited copy. The copy may also be saved to a file. Only the OK path
 * writes to soptDs, so cancelling leaves the caller's data as it was.
 */
using System;
using System.Windows.Forms;
using Cyvovo.Beldalio.SolteVel.Common;

namespace Cyvovo.Beldalio.SolteVel
{
  /// <summary>
  /// Displays a form for modifying data processing options.
  /// </summary>
  public partial class SolteVelParams : Form
  {
    /// <summary>
    /// The caller's dataset; it is changed only in ApplyValues.
    /// </summary>
    private NpSOptionsDs soptDs;
    private int pageCode;

    /// <summary>
    /// Initializes a new instance of the SolteVelParams class.
    /// </summary>
    /// <param name="soptDs">Data to modify</param>
    public SolteVelParams(NpSOptionsDs soptDs)
    {
      this.soptDs = soptDs;
      // Must come before the merge and SetManualValues, which use the form's dataset and controls.
      InitializeComponent();

      //The data of the soptDs is merged into the npSOptionsDs1 data to display the
      //data on the form
      this.npSOptionsDs1.Merge(this.soptDs);
      SetManualValues();
    }

    /// <summary>
    /// Displays the data
    /// </summary>
    private void SetManualValues()
    {
      // Reads only row 0 of each table, so every table needs at least one row. Map codes are 0 for
      // none and 1 for project; any other code selects work number, which GetManualValues saves as
      // 2.
      switch (npSOptionsDs1.Map[0].ProjOrWork)
      {
        case 0:
          radioButtonMapNoProjOrWork.Checked = true;
          break;
        case 1:
          radioButtonMapProject.Checked = true;
          break;
        default:
          radioButtonMapWorkNumberId.Checked = true;
          break;
      }

      // Uses the same codes as Map, but the fallback here is also work number, saved as 2.
      switch (npSOptionsDs1.Diagram[0].ProjOrWork)
      {
        case 1:
          radioButtonDiaProjectId.Checked = true;
          break;
        case 0:
          radioButtonDiaNoProjOrWork.Checked = true;
          break;
        default:
          radioButtonDiaWorkNumberId.Checked = true;
          break;
      }

      // Matches the group's starting state to the checkbox, in the same way as the CheckedChanged
      // handler.
      if (checkBoxDiaIdentifications.Checked)
      {
        groupBoxDiaGeneralDataIds.Enabled = true;
      }
      else
      {
        groupBoxDiaGeneralDataIds.Enabled = false;
      }

      // Code 0 means auto and 1 means pipe; any other code means line and is saved back as 2.
      switch (npSOptionsDs1.Diagram[0].DrawPipe)
      {
        case 0:
          radioButtonDrawPipeAuto.Checked = true;
          break;
        case 1:
          radioButtonDrawPipeAsPipe.Checked = true;
          break;
        default:
          radioButtonDrawPipeAsLine.Checked = true;
          break;
      }

      // Codes 1 to 3 pick specific layouts; anything else, including 0, picks the front/back
      // intersection button, so a stored 0 is saved as 4.
      switch (npSOptionsDs1.Section[0].DistanceTextType)
      {
        case 1:
          radioButtonSectionLrSoundingsUnder.Checked = true;
          break;
        case 2:
          radioButtonSectionLrIntersectionUnder.Checked = true;
          break;
        case 3:
          radioButtonSectionFbSoundingsUnder.Checked = true;
          break;
        default:
          radioButtonSectionFbIntersectionUnder.Checked = true;
          break;
      }
    }

    /// <summary>
    /// Does the reverse of SetManualValues; each starting value is the code for the button that has
    /// no explicit test.
    /// </summary>
    private void GetManualValues()
    {
      int mapProjOrWork = 0;
      if (radioButtonMapProject.Checked)
      {
        mapProjOrWork = 1;
      }
      else if (radioButtonMapWorkNumberId.Checked)
      {
        mapProjOrWork = 2;
      }
      npSOptionsDs1.Map[0].ProjOrWork = mapProjOrWork;

      int diaProjOrWork = 1;
      if (radioButtonDiaWorkNumberId.Checked)
      {
        diaProjOrWork = 2;
      }
      else if (radioButtonDiaNoProjOrWork.Checked)
      {
        diaProjOrWork = 0;
      }
      npSOptionsDs1.Diagram[0].ProjOrWork = diaProjOrWork;

      if (radioButtonDrawPipeAuto.Checked)
      {
        npSOptionsDs1.Diagram[0].DrawPipe = 0;
      }
      else if (radioButtonDrawPipeAsPipe.Checked)
      {
        npSOptionsDs1.Diagram[0].DrawPipe = 1;
      }
      else
      {
        npSOptionsDs1.Diagram[0].DrawPipe = 2;
      }

      int distanceTextType = 4;
      if (radioButtonSectionLrSoundingsUnder.Checked)
      {
        distanceTextType = 1;
      }
      else if (radioButtonSectionLrIntersectionUnder.Checked)
      {
        distanceTextType = 2;
      }
      else if (radioButtonSectionFbSoundingsUnder.Checked)
      {
        distanceTextType = 3;
      }
      npSOptionsDs1.Section[0].DistanceTextType = distanceTextType;      
    }

    /// <summary>
    /// Sets the visible tab page index
    /// </summary>
    /// <param name="pagecode">Index</param>
    public void DefaultPage(int pagecode)
    {
      // Codes of 10 and above have 10 taken off, so 11 selects the diagram tab and 10 the map tab;
      // other results leave the selected tab as it is.
      if (pagecode > 9)
      {
        pagecode -= 10;
      }
      pageCode = pagecode;

      if (pageCode == 1)
      {
        tabControlSettings.SelectedTab = tabPageDiagramOptions;
      }
      if (pageCode == 0)
      {
        tabControlSettings.SelectedTab = tabPageMapSettings;
      }
    }

    /// <summary>
    /// Saves the settings
    /// </summary>
    private void ApplyValues()
    {
      // Empties the caller's tables first, so after the merge they hold only the edited rows.
      soptDs.Clear();
      GetManualValues();
      // Commits the edits so the merged rows arrive marked as unchanged.
      npSOptionsDs1.AcceptChanges();
      soptDs.Merge(npSOptionsDs1);
    }

    /// <summary>
    /// Closes the form, saves the data and saves it to the xml-file if the user has made
    /// that choice
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void buttonOK_Click(object sender, EventArgs e)
    {
      ApplyValues();
      if (checkBoxSaveSettings.Checked)
      {
        // Saves the caller's dataset, which now holds the edited values.
        Soundings.saveNpSOptions(this.soptDs);
      }
    }
    
    /// <summary>
    /// Closes the form
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void buttonCancel_Click(object sender, EventArgs e)
    {
    }

    private void buttonSelectAll_Click(object sender, EventArgs e)
    {
      npSOptionsDs1.AcceptChanges();
      // Sets every column of the first SoundingsType row, so each column there works as an on/off
      // flag.
      NpSOptionsDs.SoundingsTypeRow str = npSOptionsDs1.SoundingsType[0];
      for (int index = 0; index < npSOptionsDs1.SoundingsType.Columns.Count; index++)
      {
        str[index] = true;
      }
    }

    private void buttonClearAll_Click(object sender, EventArgs e)
    {
      npSOptionsDs1.AcceptChanges();
      // Does the same as select-all, but clears every flag instead.
      NpSOptionsDs.SoundingsTypeRow str = npSOptionsDs1.SoundingsType[0];
      for (int index = 0; index < npSOptionsDs1.SoundingsType.Columns.Count; index++)
      {
        str[index] = false;
      }
    }

    private void checkBoxDiaIdentifications_CheckedChanged(object sender, EventArgs e)
    {
      if (checkBoxDiaIdentifications.Checked)
      {
        groupBoxDiaGeneralDataIds.Enabled = true;
      }
      else
      {
        groupBoxDiaGeneralDataIds.Enabled = false;
      }
    }
  }
}
