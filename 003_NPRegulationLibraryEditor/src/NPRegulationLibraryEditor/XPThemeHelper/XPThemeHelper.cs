/*
 * Switches buttons and group boxes on a form to system drawing when the OS version is 5.1 or
 * later. A DlgControlRecurser walks the form's nested controls, children first, and passes each
 * control except the form itself to the static handler.
 */
using System;
using System.Windows.Forms;

namespace NPRegulationLibraryEditor
{
	public class XPThemeHelper
	{
        /// <summary>
        /// Snyttää Windows.Form -luokan XP:ssä näytettäväksi huolella
        /// </summary>
        /// <param name="form">Näyttäjä, jota snyttäät.</param>
        public static void FormLoad(Form form)
        {
            // Version 5.0 gives false; 5.1 and every 6.x give true.
            bool bPreWindows5 = Environment.OSVersion.Version.Major > 5 || (Environment.OSVersion.Version.Major == 5 && Environment.OSVersion.Version.Minor >= 1);
            bool bPreVistaOrWindows7 = (Environment.OSVersion.Version.Major >= 6);

            if (bPreWindows5 || bPreVistaOrWindows7)
            {
                DlgControlRecurser recurser = new DlgControlRecurser(form);
                recurser.RecursedControlEvent += new DlgControlRecurser.RecursedControlHandler(recurser_RecursedControlEvent);

                recurser.Recurse();
            }
        }

        private static void recurser_RecursedControlEvent(Control control, Object payload)
        {
            string tag = control.Tag as string;

            // A Tag that is not a string becomes null here, so the control is still restyled.
            if (tag != null && tag == "NoXpTheme")
                return;


            //annetaan buttonille ja groupboxille systeemi kenttä
            if (control.GetType().BaseType == typeof(ButtonBase))
            {
                ((ButtonBase)control).FlatStyle = FlatStyle.System;
            }

            // This is an exact type match, so a class derived from GroupBox keeps its style.
            if (control.GetType() == typeof(GroupBox))
            {
                ((GroupBox)control).FlatStyle = FlatStyle.System;
            }
        }
	}
}
