/*
 * A Windows Forms dialog for editing a plan's general information, where every field is exposed to
 * the caller as a string property. The caller fills the combo lists, sets IsNew, IsGeneralPlan and
 * the field values, shows the dialog, and then reads the properties back. On load, the dialog
 * restores its last screen position from the current user's registry and adapts its controls to
 * the IsNew and IsGeneralPlan flags. On closing, it stores the position again, but only when the
 * window is in its normal state.
 */
using System.Windows.Forms;
using Microsoft.Win32;

namespace AreaPlanningDatabase
{
    public partial class AreaPlanInfoDialog : Form
    {
        public AreaPlanInfoDialog()
        {
            InitializeComponent();
            // Both handlers are attached after InitializeComponent, so they act on controls the
            // designer has already created.
            Load += new System.EventHandler(OnDialogLoad);
            FormClosing += new System.Windows.Forms.FormClosingEventHandler(OnDialogClosing);
        }

        /// <summary>
        /// This flag is read only in OnDialogLoad, so it must be set before the dialog is shown.
        /// </summary>
        public bool IsGeneralPlan { get; set; }

        /// <summary>
        /// The combo-backed properties carry a selected index as text: nothing selected reads as
        /// "-1", and a non-numeric or negative value is ignored on set. An index beyond the item
        /// count makes the ComboBox throw, so FillComboLists must run before these setters.
        /// </summary>
        public string Kieli1 { get => comboBoxKieli1.SelectedIndex.ToString(); set { int selectedIndex; if (int.TryParse(value, out selectedIndex) && selectedIndex >= 0) { comboBoxKieli1.SelectedIndex = selectedIndex; } } }
        public string Kieli2 { get => comboBoxKieli2.SelectedIndex.ToString(); set { int selectedIndex; if (int.TryParse(value, out selectedIndex) && selectedIndex >= 0) { comboBoxKieli2.SelectedIndex = selectedIndex; } } }
        public string Kaavatunnus { get => textBoxKaavatunnus.Text; set => textBoxKaavatunnus.Text = value; }
        public string Versio { get => textBoxVersio.Text; set => textBoxVersio.Text = value; }
        public string Arkistotunnus { get => textBoxArkistotunnus.Text; set => textBoxArkistotunnus.Text = value; }
        public string Kaavanimi1 { get => textBoxKaavanimi1.Text; set => textBoxKaavanimi1.Text = value; }
        public string Kaavanimi2 { get => textBoxKaavanimi2.Text; set => textBoxKaavanimi2.Text = value; }
        public string Kaavanlaatija { get => textBoxLaatija.Text; set => textBoxLaatija.Text = value; }
        public string Hyvaksyja { get => textBoxHyvaksyja.Text; set => textBoxHyvaksyja.Text = value; }
        /// <summary>
        /// The date properties pass through the picker's Text, so the string format follows the
        /// picker's display format.
        /// </summary>
        public string Vireilletulopvm { get => dateTimePickerVireilletulo.Text; set => dateTimePickerVireilletulo.Text = value; }
        public string Hyvaksymispvm { get => dateTimePickerHyvaksyminen.Text; set => dateTimePickerHyvaksyminen.Text = value; }
        public string Voimaantulopvm { get => dateTimePickerVoimaantulo.Text; set => dateTimePickerVoimaantulo.Text = value; }
        public string Kuntakoodi { get => textBoxKuntakoodi.Text; set => textBoxKuntakoodi.Text = value; }
        public string Kaavanvaihe { get => comboBoxKaavanVaihe.SelectedIndex.ToString(); set { int selectedIndex; if (int.TryParse(value, out selectedIndex) && selectedIndex >= 0) { comboBoxKaavanVaihe.SelectedIndex = selectedIndex; } } }
        public string Kaavatyyppi { get => comboBoxKaavanTyyppi.SelectedIndex.ToString(); set { int selectedIndex; if (int.TryParse(value, out selectedIndex) && selectedIndex >= 0) { comboBoxKaavanTyyppi.SelectedIndex = selectedIndex; } } }
        public string Nahtavillealkupvm { get => dateTimePickerNahtavillealku.Text; set => dateTimePickerNahtavillealku.Text = value; }
        public string Nahtavillaviimpvm { get => dateTimePickerNahtavilleloppu.Text; set => dateTimePickerNahtavilleloppu.Text = value; }
        public string Kaavamerkkikokoelma { get => textBoxMerkkikokoelma.Text; set => textBoxMerkkikokoelma.Text = value; }
        public string Kaavamaarayskirjasto { get => comboBoxMaarayskirjasto.SelectedIndex.ToString(); set { int selectedIndex; if (int.TryParse(value, out selectedIndex) && selectedIndex >= 0) { comboBoxMaarayskirjasto.SelectedIndex = selectedIndex; } } }
        public bool IsNew { get => isNew; set => isNew = value; }

        private void OnDialogLoad(object sender, System.EventArgs e)
        {
            RestorePosition();

            // For an existing record, the identifier box is locked and only the version stays
            // editable.
            if (!isNew)
            {
                textBoxKaavatunnus.Enabled = false;
                textBoxVersio.Enabled = true;
            }

            // For a general plan, the title and labels are changed and the library combo is
            // hidden. Its property can still be read and returns its index regardless.
            if (IsGeneralPlan)
            {
                Text = "Yleiskaavan yleistiedot";
                labelLaatija.Text = "Laatija";
                labelMaarayskirjasto.Visible = false;
                comboBoxMaarayskirjasto.Visible = false;
                labelKaavanTyyppi.Text = "Kaavan tyyppi";
            }
        }

        private void OnDialogClosing(object sender, System.EventArgs e)
        {
            // Saving only in the normal state keeps minimized or maximized coordinates out of the
            // registry.
            if (WindowState == FormWindowState.Normal)
            {
                SavePosition();
            }
        }

        public void RestorePosition()
        {
            try
            {
                // If the key or either value is missing, or a value is not an int, the exception
                // is swallowed and the designer's start position remains.
                RegistryKey keyValue = Registry.CurrentUser.OpenSubKey(keyName);

                SetDesktopLocation((int)keyValue.GetValue("X"), (int)keyValue.GetValue("Y"));
            }
            catch
            {
            }
        }

        public void SavePosition()
        {
            // CreateSubKey opens the key or creates it on first save. The ints are stored as DWORD
            // values, so RestorePosition can cast them straight back.
            RegistryKey keyValue = Registry.CurrentUser.CreateSubKey(keyName);
            keyValue.SetValue("X", DesktopLocation.X);
            keyValue.SetValue("Y", DesktopLocation.Y);
        }

        /// <summary>
        /// Clearing the Items also drops any selection, so values set through the index properties
        /// must come after this call. Both language combos get the same list.
        /// </summary>
        public void FillComboLists(string[] kieliValues, string[] kaavanTyyppiValues, string[] kaavanVaiheValues, string[] maarayskirjastoValues)
        {
            comboBoxKieli1.Items.Clear();
            comboBoxKieli1.Items.AddRange(kieliValues);

            comboBoxKieli2.Items.Clear();
            comboBoxKieli2.Items.AddRange(kieliValues);

            comboBoxKaavanTyyppi.Items.Clear();
            comboBoxKaavanTyyppi.Items.AddRange(kaavanTyyppiValues);

            comboBoxKaavanVaihe.Items.Clear();
            comboBoxKaavanVaihe.Items.AddRange(kaavanVaiheValues);

            comboBoxMaarayskirjasto.Items.Clear();
            comboBoxMaarayskirjasto.Items.AddRange(maarayskirjastoValues);
        }

        private bool isNew;
        /// <summary>
        /// Because this field is static, every instance of the dialog shares one remembered
        /// position.
        /// </summary>
        public static string keyName = @"Software\CyvoVo\Beldalio\FinnishValuePack\AreaPlanInfoDialog";
    }
}
