/*
 * Login dialog prefilled from the constructor's arguments; pressing Enter in any of the three text
 * boxes closes it with DialogResult.OK once all three hold text, and the OS-authentication
 * checkbox greys out the password box.
 */
using System;
using System.Windows.Forms;


namespace GARNOTRO.Base
{
    public partial class DbConnectDia : Form
    {
        public DbConnectDia(String user, String pwd, String datasource)
        {
            InitializeComponent();

            textBoxUser.Text = user;
            textBoxPasswd.Text = pwd;
            textBoxDatasource.Text = datasource;
            checkBoxOSAuthentication.Checked = false;
        }

        /// <summary>
        /// Shared by the three KeyPress handlers; any other key, or an empty field, leaves the
        /// dialog open.
        /// </summary>
        private void afterEnter(KeyPressEventArgs e)
        {
            // (char)13 is carriage return, the Enter key.
            if (e.KeyChar == (char)13 && textBoxUser.Text != String.Empty && textBoxPasswd.Text != String.Empty && textBoxDatasource.Text != String.Empty)
            {
                Close();
                DialogResult = DialogResult.OK;
            }
        }

        private void textBoxUser_KeyPress(object sender, KeyPressEventArgs e)
        {
            afterEnter(e);
        }

        private void textBoxPasswd_KeyPress(object sender, KeyPressEventArgs e)
        {
            afterEnter(e);
        }

        private void textBoxDatasource_KeyPress(object sender, KeyPressEventArgs e)
        {
            afterEnter(e);
        }

        private void checkBoxOSAuthentication_CheckedChanged(object sender, EventArgs e)
        {
            textBoxPasswd.Enabled = !checkBoxOSAuthentication.Checked;
        }
    }
}
