using System;
using System.Windows.Forms;
using System.Collections;

namespace NPRegulationLibraryEditor
{
	/// <summary>
	/// Käy Windows.Form:in hallinnan rekursiivisesti
	/// </summary>
	public class DlgControlRecurser
	{
		private Control	control;
		private Hashtable ignoredControls;

		/// <summary>
		/// Käy rekursiivisesti läpi parametrina tuodun Control objektin.
		/// </summary>
		/// <param name="control">The control to work with</param>
		public DlgControlRecurser(Control control)
		{
			this.control = control;
			ignoredControls = new Hashtable();
		}

		/// <summary>
		/// Aloittaa Controlin rekursiivisen läpikäynnin.
		/// </summary>
		public void Recurse()
		{
			Recurse(null);
		}

		/// <summary>
		/// Aloittaa Controlin rekursiivisen läpikäynnin.
		/// <param name="payload">Object to pass through the recursion call (can be <code>null</code>)</param>
		/// </summary>
		public void Recurse(Object payload)
		{
			RecurseControl( control, payload );
		}

        /// <summary>
        /// Asettaa Enabled kaikille näytön komponenteille totuusmääreen mukaan.
        /// </summary>
        public void RecurseAndSetEnabled(bool enabled)
        {
            RecursedControlHandler recurserHandler = new RecursedControlHandler(Enable_RecursedControlEvent);

            //add the handler
            this.RecursedControlEvent += recurserHandler;

            this.RecurseControl(this.control, enabled);

            //remove the handler
            this.RecursedControlEvent -= recurserHandler;
        }

        private void Enable_RecursedControlEvent(Control control, object payload)
        {
            control.Enabled = (bool)payload;
        }

        /// <summary>
        /// Lisää täysin ohitettavan komponentin
        /// </summary>
        /// <param name="ignoreCtrl">Komponentti, jota ei jatkosta enää aleta läpikäymään</param>
        public void AddIgnoredControl(Control ignoreCtrl)
        {
            this.ignoredControls[ignoreCtrl] = 1;
        }

        /// <summary>
        /// Määrittää C# tapahtumakäsittelijän, tapauksille joissa läpikäynnin aikana löydetään Control
        /// </summary>
        public event RecursedControlHandler RecursedControlEvent;

        //private apumetodi Recurse-metodille, kutsuu RecursedControlEvent-tapahtumaa jokaiselle löydetylle Controlille
        //ja välittää Recurse(Object) -metodille annetun objektin parametrina

        private void RecurseControl(Control control, Object payload)
        {
            //if this Control is on the ignore list, skip it
            if (ignoredControls.ContainsKey(control))
                return;

            // käydään ensin läpi lapsi-Controllit
            foreach(Control childCtrl in control.Controls)
            {
                this.RecurseControl(childCtrl, payload);
            }

            //ei käsitellä läpikäytävää juuri-Controllia itseään
            if (control == this.control)
                return;

            //lähettää jokaisen löydetyn Controlin käsiteltäväksi
            RecursedControlEvent(control, payload);
        }

        #region RecursedControlHandler C# Delegate Declaration
		/// <summary>
		/// Declaration of the RecursedControlHandler C# delegate. This delegate is called
		/// for every control found in the dialog, including nested controls.
		/// </summary>
		public delegate void RecursedControlHandler(Control control, Object payload);
		#endregion
	}
}
