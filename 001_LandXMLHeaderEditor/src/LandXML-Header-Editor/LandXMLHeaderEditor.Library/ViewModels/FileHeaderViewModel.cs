/*
 * Colours header input controls by how many loaded files disagree with the file currently shown.
 * Each loaded file's headers are kept in one of two dictionaries: one of unit and coordinate
 * system models, one of Inframodel models. Assigning CurrentHeaders or CurrentHeadersIm subscribes
 * UpdateColor to that model's changes. When a property changes, UpdateColor finds the MainWindow
 * control named "UI" plus the property name. GetColor then reads that property by reflection from
 * the current model and from every dictionary entry, and the count of differing values picks
 * Green, Yellow or Red for the control's background.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;

namespace Cyvovo.Beldalio.LandXmlHeaderEditor.ViewModels
{
    public class FileHeaderViewModel : INotifyPropertyChanged
    {
        public LandXmlUnitsAndCsViewModel currentHeaders;
        public InframodelViewModel currentHeadersIm;

        public event PropertyChangedEventHandler PropertyChanged;

        public MainWindow MainWindow { get; set; }
        /// <summary>
        /// The values are what GetColor compares against the current headers; the keys are not read
        /// here.
        /// </summary>
        public Dictionary<string, LandXmlUnitsAndCsViewModel> FileHeaders { get; set; }
        public Dictionary<string, InframodelViewModel> FileHeadersIm { get; set; }
        public LandXmlUnitsAndCsViewModel CurrentHeaders
        {
            get { return currentHeaders; }
            // Each assignment subscribes UpdateColor to the assigned model, so its later changes
            // recolour the matching control; MainWindow must already be set by then.
            set
            {
                currentHeaders = value;
                currentHeaders.PropertyChanged += UpdateColor;
            }
        }
        public InframodelViewModel CurrentHeadersIm
        {
            get { return currentHeadersIm; }
            set
            {
                currentHeadersIm = value;
                currentHeadersIm.PropertyChanged += UpdateColor;
            }
        }



        public FileHeaderViewModel()
        {
            this.FileHeaders   = new Dictionary<string, LandXmlUnitsAndCsViewModel>();
            this.FileHeadersIm = new Dictionary<string, InframodelViewModel>();
        }

        /// <summary>
        /// Looks the property up on the unit and coordinate system model first. A null result,
        /// whether the property is missing or its value is null, switches to the Inframodel model
        /// and its dictionary instead. Values from the chosen dictionary are then compared with the
        /// current one.
        /// </summary>
        public string GetColor(string propertyName)
        {
            object currentHeaderPropertyValue = GetValueFromObject(CurrentHeaders, propertyName);
            object[] vals;
            if (currentHeaderPropertyValue == null)
            {
                currentHeaderPropertyValue = GetValueFromObjectIm(CurrentHeadersIm, propertyName);
                vals = FileHeadersIm.Values.Select(v => GetValueFromObjectIm(v, propertyName)).ToArray();
            }
            else
            {
                vals = FileHeaders.Values.Select(v => GetValueFromObject(v, propertyName)).ToArray();
            }

            return GetColor(currentHeaderPropertyValue, vals);
        }

        /// <summary>
        /// Counts the entries in vals that differ from currentValue and maps the count: 0 is Green,
        /// 1 is Yellow, 2 or more is Red. For example, current "m" against "m", "m", "ft" gives one
        /// difference and Yellow. The type checks exclude each other, so at most one branch runs. A
        /// value of any other type, including null, leaves the count at 0 and returns Green.
        /// </summary>
        private static string GetColor(object currentValue, object[] vals)
        {
            int numDifferences = 0;
            // Unit and coordinate system properties return the NotifyObject itself, so they are
            // compared with NotifyObject's own Equals.
            if (currentValue is VdcCommon.NotifyObject<string>)
            {
                numDifferences =
                    vals.Count(x =>
                               !(x as VdcCommon.NotifyObject<string>).Equals(currentValue as VdcCommon.NotifyObject<string>)
                              );
            }
            // Doubles match when they are less than 0.01 apart: 10.000 and 10.005 match, 10.00 and
            // 10.02 do not.
            if (currentValue is VdcCommon.NotifyObject<double>)
            {
                numDifferences =
                    vals.Count(x =>
                               !(Math.Abs((x as VdcCommon.NotifyObject<double>).Value - (currentValue as VdcCommon.NotifyObject<double>).Value) < 0.01)
                              );
            }
            // Inframodel properties are plain strings and land here, using case-sensitive ordinal
            // equality.
            if (currentValue is string)
            {
                numDifferences =
                    vals.Count(x =>
                               !(x as string).Equals(currentValue as string)
                              );
            }
            if (currentValue is double)
            {
                numDifferences =
                    vals.Count(x =>
                               !(Math.Abs((double)x - (double)currentValue) < 0.01)
                              );
            }

            if (numDifferences == 0)
            {
                return "Green";
            }
            if (numDifferences == 1)
            {
                return "Yellow";
            }
            return "Red";
        }

        /// <summary>
        /// Finds a public property whose name matches exactly, case included, and returns its
        /// value, or null when there is none.
        /// </summary>
        private static object GetValueFromObject(LandXmlUnitsAndCsViewModel vm, string propertyName)
        {
            var prop = vm.GetType().GetProperties().Where(p => p.Name == propertyName).ToList();
            if (prop.Count == 0)
            {
                return null;

            }
            return prop.First().GetValue(vm, null);
        }
        private static object GetValueFromObjectIm(InframodelViewModel vm, string propertyName)
        {
            var prop = vm.GetType().GetProperties().Where(p => p.Name == propertyName).ToList();
            if (prop.Count == 0)
            {
                return null;
            }
            return prop.First().GetValue(vm, null);
        }

        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Signals "FileHeaders" so bindings re-read it; the dictionaries themselves raise no
        /// notifications.
        /// </summary>
        internal void RaiseChangedEvent()
        {
            RaisePropertyChanged("FileHeaders");
        }

        private void UpdateColor(object sender, PropertyChangedEventArgs e)
        {
            var obj = MainWindow.FindName("UI" + e.PropertyName);
            // Only ComboBox and TextBox controls are recoloured. A missing name or any other
            // element type leaves the window unchanged.
            if (obj is ComboBox)
            {
                var comboBox = obj as ComboBox;
                BrushConverter bc = new BrushConverter();
                // A change to linearUnit finds "UIlinearUnit"; Substring(2) strips the
                // two-character prefix again to get the name GetColor needs. BrushConverter turns
                // the returned colour name into a Brush.
                comboBox.Background = bc.ConvertFromString(GetColor(comboBox.Name.Substring(2, comboBox.Name.Length - 2))) as Brush;
            }
            if (obj is TextBox)
            {
                var textBox = obj as TextBox;
                BrushConverter bc = new BrushConverter();
                textBox.Background = bc.ConvertFromString(GetColor(textBox.Name.Substring(2, textBox.Name.Length - 2))) as Brush;
            }
        }
    }
}
