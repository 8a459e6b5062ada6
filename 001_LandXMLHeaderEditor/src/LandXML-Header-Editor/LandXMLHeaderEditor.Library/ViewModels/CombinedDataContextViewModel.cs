/*
 * Groups the editor's view models so one data context can reach them all: a units and coordinate
 * system model, a file header comparison model, an Inframodel project model and a browser panel
 * flag. The constructor creates each one separately and does not link them to one another.
 */
using System.ComponentModel;
using Cyvovo.Beldalio.LandXmlHeaderEditor.ViewModels;
using VdcCommon;

namespace Cyvovo.Beldalio.LandXmlHeaderEditor.ViewModels
{
    public class CombinedDataContextViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public LandXmlUnitsAndCsViewModel currentViewModel { get; set; }
        public FileHeaderViewModel fhvm { get; set; }
        public InframodelViewModel imvm { get; set; }
        public NotifyObject<bool> BrowserPanelOpen { get; set; }

        public CombinedDataContextViewModel()
        {
            this.currentViewModel = new LandXmlUnitsAndCsViewModel();
            this.fhvm             = new FileHeaderViewModel();
            this.imvm             = new InframodelViewModel();
            // The flag starts false. Its change notifications go out through this object's
            // PropertyChanged via RaisePropertyChanged.
            this.BrowserPanelOpen = new NotifyObject<bool>(false, nameof(BrowserPanelOpen), this, RaisePropertyChanged);
        }

        /// <summary>
        /// Passes the sender and arguments on unchanged. With no subscribers it does nothing.
        /// </summary>
        public void RaisePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(sender, e);
            }
        }
    }
}
