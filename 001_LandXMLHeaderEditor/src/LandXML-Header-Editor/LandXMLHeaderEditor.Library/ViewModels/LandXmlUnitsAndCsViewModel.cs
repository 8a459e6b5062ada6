/*
 * Holds a LandXML file's settings as public NotifyObject properties: fourteen unit fields, then
 * eighteen fields of names, codes, datums and coordinate system names. Each field starts empty, or
 * 0 for rotationAngle, and is given its property name through nameof, this instance and
 * RaisePropertyChanged. A change in any field is therefore reported through this class's
 * PropertyChanged event. The unit fields also get RaisePropertyChanging. FileHeaderViewModel finds
 * these properties by name through reflection and finds controls named "UI" plus the same name, so
 * the property names are keys shared with the window.
 */
using System.ComponentModel;
using VdcCommon;

namespace Cyvovo.Beldalio.LandXmlHeaderEditor.ViewModels
{
    public class LandXmlUnitsAndCsViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Raised for every field, since each NotifyObject is built with RaisePropertyChanged as
        /// its callback; FileHeaderViewModel subscribes here to recolour controls.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Exposed as the NotifyObject itself, not its value, so GetColor compares these as
        /// NotifyObject&lt;string&gt; instances. Renaming a property means renaming its "UI"
        /// control as well.
        /// </summary>
        public NotifyObject<string> areaUnit { get; set; }
        public NotifyObject<string> linearUnit { get; set; }
        public NotifyObject<string> volumeUnit { get; set; }
        public NotifyObject<string> temperatureUnit { get; set; }
        public NotifyObject<string> pressureUnit { get; set; }
        public NotifyObject<string> diameterUnit { get; set; }
        public NotifyObject<string> widthUnit { get; set; }
        public NotifyObject<string> heightUnit { get; set; }
        public NotifyObject<string> velocityUnit { get; set; }
        public NotifyObject<string> flowUnit { get; set; }
        public NotifyObject<string> angularUnit { get; set; }
        public NotifyObject<string> directionUnit { get; set; }
        public NotifyObject<string> latLongAngularUnit { get; set; }
        public NotifyObject<string> elevationUnit { get; set; }

        /// <summary>
        /// Descriptive and coordinate system fields. Unlike the units, they are built without a
        /// changing callback.
        /// </summary>
        public NotifyObject<string> desc { get; set; }
        public NotifyObject<string> name { get; set; }
        public NotifyObject<string> epsgCode { get; set; }
        public NotifyObject<string> ogcWktCode { get; set; }
        public NotifyObject<string> horizontalDatum { get; set; }
        public NotifyObject<string> verticalDatum { get; set; }
        public NotifyObject<string> ellipsoidName { get; set; }
        public NotifyObject<string> horizontalCoordinateSystemName { get; set; }
        public NotifyObject<string> geocentricCoordinateSystemName { get; set; }
        public NotifyObject<string> fileLocation { get; set; }
        /// <summary>
        /// The only numeric field. GetColor compares it through Value with a 0.01 tolerance, so
        /// 12.345 and 12.35 count as the same angle.
        /// </summary>
        public NotifyObject<double> rotationAngle { get; set; }
        public NotifyObject<string> datum { get; set; }
        public NotifyObject<string> fittedCoordinateSystemName { get; set; }
        public NotifyObject<string> compoundCoordinateSystemName { get; set; }
        public NotifyObject<string> localCoordinateSystemName { get; set; }
        public NotifyObject<string> geographicCoordinateSystemName { get; set; }
        public NotifyObject<string> projectedCoordinateSystemName { get; set; }
        public NotifyObject<string> verticalCoordinateSystemName { get; set; }
        /// <summary>
        /// Passes the sender and arguments on unchanged; with no subscribers it does nothing.
        /// </summary>
        public void RaisePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(sender, e);
            }
        }
        /// <summary>
        /// Receives the changing notifications wired to the unit fields. Its body is empty, so they
        /// have no effect here.
        /// </summary>
        public void RaisePropertyChanging(object sender, PropertyChangingEventArgs e)
        {
        }

        /// <summary>
        /// Assigns every property, so none is null right after construction and reflection in
        /// FileHeaderViewModel gets a NotifyObject back.
        /// </summary>
        public LandXmlUnitsAndCsViewModel()
        {
            // nameof keeps the reported name identical to the property name, which is the name
            // UpdateColor and GetColor look up.
            areaUnit       = new NotifyObject<string>(string.Empty, nameof(areaUnit), this, RaisePropertyChanged, RaisePropertyChanging);

            linearUnit     = new NotifyObject<string>(string.Empty, nameof(linearUnit), this, RaisePropertyChanged, RaisePropertyChanging);
            volumeUnit     = new NotifyObject<string>(string.Empty, nameof(volumeUnit), this, RaisePropertyChanged, RaisePropertyChanging);
            temperatureUnit = new NotifyObject<string>(string.Empty, nameof(temperatureUnit), this, RaisePropertyChanged, RaisePropertyChanging);
            pressureUnit   = new NotifyObject<string>(string.Empty, nameof(pressureUnit), this, RaisePropertyChanged, RaisePropertyChanging);
            diameterUnit   = new NotifyObject<string>(string.Empty, nameof(diameterUnit), this, RaisePropertyChanged, RaisePropertyChanging);
            widthUnit      = new NotifyObject<string>(string.Empty, nameof(widthUnit), this, RaisePropertyChanged, RaisePropertyChanging);
            heightUnit     = new NotifyObject<string>(string.Empty, nameof(heightUnit), this, RaisePropertyChanged, RaisePropertyChanging);
            velocityUnit   = new NotifyObject<string>(string.Empty, nameof(velocityUnit), this, RaisePropertyChanged, RaisePropertyChanging);
            flowUnit       = new NotifyObject<string>(string.Empty, nameof(flowUnit), this, RaisePropertyChanged, RaisePropertyChanging);
            angularUnit    = new NotifyObject<string>(string.Empty, nameof(angularUnit), this, RaisePropertyChanged, RaisePropertyChanging);
            directionUnit  = new NotifyObject<string>(string.Empty, nameof(directionUnit), this, RaisePropertyChanged, RaisePropertyChanging);
            latLongAngularUnit = new NotifyObject<string>(string.Empty, nameof(latLongAngularUnit), this, RaisePropertyChanged, RaisePropertyChanging);
            elevationUnit  = new NotifyObject<string>(string.Empty, nameof(elevationUnit), this, RaisePropertyChanged, RaisePropertyChanging);

            // No changing callback is passed from here on, so only change notifications are wired
            // for the fields below.
            desc            = new NotifyObject<string>(string.Empty, nameof(desc), this, RaisePropertyChanged);
            name            = new NotifyObject<string>(string.Empty, nameof(name), this, RaisePropertyChanged);
            epsgCode        = new NotifyObject<string>(string.Empty, nameof(epsgCode), this, RaisePropertyChanged);
            ogcWktCode      = new NotifyObject<string>(string.Empty, nameof(ogcWktCode), this, RaisePropertyChanged);
            horizontalDatum = new NotifyObject<string>(string.Empty, nameof(horizontalDatum), this, RaisePropertyChanged);
            verticalDatum   = new NotifyObject<string>(string.Empty, nameof(verticalDatum), this, RaisePropertyChanged);
            ellipsoidName   = new NotifyObject<string>(string.Empty, nameof(ellipsoidName), this, RaisePropertyChanged);
            horizontalCoordinateSystemName = new NotifyObject<string>(string.Empty, nameof(horizontalCoordinateSystemName), this, RaisePropertyChanged);
            geocentricCoordinateSystemName = new NotifyObject<string>(string.Empty, nameof(geocentricCoordinateSystemName), this, RaisePropertyChanged);
            fileLocation    = new NotifyObject<string>(string.Empty, nameof(fileLocation), this, RaisePropertyChanged);
            // Starts at 0 rather than an empty string because this field holds a double.
            rotationAngle   = new NotifyObject<double>(0, nameof(rotationAngle), this, RaisePropertyChanged);
            datum           = new NotifyObject<string>(string.Empty, nameof(datum), this, RaisePropertyChanged);
            fittedCoordinateSystemName     = new NotifyObject<string>(string.Empty, nameof(fittedCoordinateSystemName), this, RaisePropertyChanged);
            compoundCoordinateSystemName   = new NotifyObject<string>(string.Empty, nameof(compoundCoordinateSystemName), this, RaisePropertyChanged);
            localCoordinateSystemName      = new NotifyObject<string>(string.Empty, nameof(localCoordinateSystemName), this, RaisePropertyChanged);
            geographicCoordinateSystemName = new NotifyObject<string>(string.Empty, nameof(geographicCoordinateSystemName), this, RaisePropertyChanged);
            projectedCoordinateSystemName  = new NotifyObject<string>(string.Empty, nameof(projectedCoordinateSystemName), this, RaisePropertyChanged);
            verticalCoordinateSystemName   = new NotifyObject<string>(string.Empty, nameof(verticalCoordinateSystemName), this, RaisePropertyChanged);
        }
    }
}
