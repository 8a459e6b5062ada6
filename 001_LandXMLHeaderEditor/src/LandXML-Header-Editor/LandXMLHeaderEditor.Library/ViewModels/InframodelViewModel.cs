/*
 * Holds six project and author text fields for an Inframodel header, each backed by a private
 * NotifyObject<string> and exposed as a plain string property. The constructor gives every backing
 * object an empty string, an expression naming its property, this instance and
 * RaisePropertyChanged. That way each change surfaces through this class's PropertyChanged event.
 * Because the public properties are strings, FileHeaderViewModel compares them with string
 * equality.
 */
using System.ComponentModel;
using System.Linq.Expressions;
using VdcCommon;

namespace Cyvovo.Beldalio.LandXmlHeaderEditor.ViewModels
{
    public class InframodelViewModel : INotifyPropertyChanged
    {
        #region properties
        private NotifyObject<string> _projectName;
        /// <summary>
        /// Reads and writes go straight to the backing object's Value, so raising change
        /// notifications is left to that object rather than this setter.
        /// </summary>
        public string ProjectName
        {
            get { return _projectName.Value; }
            set { _projectName.Value = value; }
        }

        private NotifyObject<string> _projectDesc;
        public string ProjectDesc
        {
            get { return _projectDesc.Value; }
            set { _projectDesc.Value = value; }
        }

        private NotifyObject<string> _createdBy;
        public string CreatedBy
        {
            get { return _createdBy.Value; }
            set { _createdBy.Value = value; }
        }

        private NotifyObject<string> _createdByEmail;
        public string CreatedByEmail
        {
            get { return _createdByEmail.Value; }
            set { _createdByEmail.Value = value; }
        }

        private NotifyObject<string> _company;
        public string Company
        {
            get { return _company.Value; }
            set { _company.Value = value; }
        }

        private NotifyObject<string> _companyUrl;
        public string CompanyUrl
        {
            get { return _companyUrl.Value; }
            set { _companyUrl.Value = value; }
        }

        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        public InframodelViewModel()
        {
            // The lambda identifies the property by expression. Every backing field must be
            // created here, before any property is read, because each getter dereferences its
            // field.
            _projectName      = new NotifyObject<string>(string.Empty, () => ProjectName, this, RaisePropertyChanged, null, null);
            _projectDesc      = new NotifyObject<string>(string.Empty, () => ProjectDesc, this, RaisePropertyChanged, null, null);
            _createdBy        = new NotifyObject<string>(string.Empty, () => CreatedBy, this, RaisePropertyChanged, null, null);
            _createdByEmail   = new NotifyObject<string>(string.Empty, () => CreatedByEmail, this, RaisePropertyChanged, null, null);
            _company          = new NotifyObject<string>(string.Empty, () => Company, this, RaisePropertyChanged, null, null);
            _companyUrl       = new NotifyObject<string>(string.Empty, () => CompanyUrl, this, RaisePropertyChanged, null, null);
        }

        /// <summary>
        /// Forwards the sender and arguments unchanged, so listeners see whichever sender the
        /// NotifyObject passes.
        /// </summary>
        public void RaisePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(sender, e);
            }
        }
        public void RaisePropertyChanging(object sender, PropertyChangingEventArgs e)
        {
        }
    }
}
