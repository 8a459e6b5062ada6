/*
 * Dialog that round-trips two delete flags: the caller sets them before showing it, the load
 * handler copies them into the check boxes, and the OK handler copies the boxes back.
 */
using System;
using System.Windows.Forms;

namespace StringLineEditor
{
    public partial class DeleteOptionsForm : Form
    {
        public DeleteOptionsForm()
        {
            InitializeComponent();
        }

        internal bool DeleteSurfaces
        {
            get; set;
        }

        internal bool DeleteLines
        {
            get; set;
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            // The flags are only written here, so closing the dialog any other way leaves the
            // caller's values unchanged.
            DeleteSurfaces = checkBoxDeleteSurfaces.Checked;
            DeleteLines = checkBoxDeleteLines.Checked;
        }

        private void DeleteOptions_Load(object sender, EventArgs e)
        {
            checkBoxDeleteSurfaces.Checked = DeleteSurfaces;
            checkBoxDeleteLines.Checked = DeleteLines;
        }
    }
}
