/*
 * Collects error messages in two ways: ShowMessage displays each one at once in a message box,
 * while SilentMessage queues it in a list. GetSilentMessages returns that queue as a copy and can
 * clear it afterwards.
 */
using System.Collections.Generic;
using Cyvovo.Beldalio.SolteVel.Common;
using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using System.Windows.Forms;

namespace Cyvovo.Beldalio.SolteVel
{
    public class ErrorHandler : IErrorHandler
    {
        private List<string> errors = new List<string>();
        public TopMostDisabler topMostDisabler;

        public void ShowMessage(string error)
        {
            MessageBox.Show(error);    
        }

        public void SilentMessage(string error)
        {
            errors.Add(error);
        }

        public void ClearSilentMessages()
        {
            errors.Clear();
        }

        public List<string> GetSilentMessages()
        {
            return GetSilentMessages(false);
        }

        public List<string> GetSilentMessages(bool ClearSilentMessages)
        {
            // The copy is taken before any clearing, so the caller still gets the messages after
            // the queue is emptied.
            List<string> errors2 = new List<string>(errors.ToArray());
            if (ClearSilentMessages)
            {
                this.ClearSilentMessages();
            }
            return errors2;
        }
    }
}
