/*
 * Reads and rewrites the header sections (Units/Metric, CoordinateSystem, Project,
 * Application/Author) of LandXML or Inframodel XML files. On load the user picks a schema, which
 * sets the static namespace and schema location that every element lookup and rewrite depends on.
 * File paths come from the startup arguments or from a file dialog. Each .xml file's header fills
 * its own view model pair, and one shared pair holds the editable current values. Saving reloads
 * each file, moves it into the chosen namespace, writes the current values into it and saves a
 * copy, so the namespace must be set before any load or save helper runs.
 */
using Microsoft.Win32;
using System;
using System.Windows;
using System.Xml.Linq;
using System.Linq;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Xml.XPath;
using System.Reflection;
using System.Windows.Controls;
using Cyvovo.Beldalio.LandXmlHeaderEditor.ViewModels;

namespace Cyvovo.Beldalio.LandXmlHeaderEditor
{
	/// <summary>
	/// Interaction logic for MainWindow.xaml
	/// </summary>
	public partial class MainWindow : System.Windows.Window
	{
		/// <summary>
		/// Set only in Window_Loaded and read by every static helper. A lookup done with a
		/// different namespace returns null, so the loaders then skip that section without any
		/// error.
		/// </summary>
		public static string ns { get; set; }
		public static string SchemaLocation { get; set; }
		/// <summary>
		/// Starts as a copy of the startup arguments and is replaced by the file dialog selection.
		/// The load and save handlers pick files from it by extension.
		/// </summary>
		private List<string> args;
		/// <summary>
		/// currentViewModel and imvm hold the values being edited and written. fhvm holds one pair
		/// of view models per loaded file, keyed by path.
		/// </summary>
		private CombinedDataContextViewModel vm = new CombinedDataContextViewModel();

		public MainWindow()
		{
			InitializeComponent();
			
			args = new List<string>(App.mArgs);
		}

		/// <summary>
		/// Also run by ButtonLoad_Click, so each reload asks for the schema again. The file dialog
		/// opens only when args holds neither an .xml nor a .wrt path.
		/// </summary>
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			mainGrid.DataContext = vm;

			vm.fhvm.MainWindow = this;

			SelectFileTypeWindow selectFileTypeWindow = new SelectFileTypeWindow();
			selectFileTypeWindow.ShowDialog();

			// IsChecked is a bool?, so a null state counts as not chosen. If neither button is
			// checked, LandXML 1.2 is used.
			if (selectFileTypeWindow.UIinframodel3Button.IsChecked == true)
			{
				ns = "http://www.inframodel.fi/inframodel";
				SchemaLocation = "http://www.inframodel.fi/inframodel http://www.inframodel.fi/schemas/3.0.0/inframodel.xsd";
			}
			else if (selectFileTypeWindow.UIlandXml12Button.IsChecked == true)
			{
				ns = "http://www.landxml.org/schema/LandXML-1.2";
				SchemaLocation = "http://www.landxml.org/schema/LandXML-1.2 http://www.landxml.org/schema/LandXML-1.2/LandXML-1.2.xsd";
			}
			else
			{
				ns = "http://www.landxml.org/schema/LandXML-1.2";
				SchemaLocation = "http://www.landxml.org/schema/LandXML-1.2 http://www.landxml.org/schema/LandXML-1.2/LandXML-1.2.xsd";
			}

			// The extension test is case-insensitive through ToLower, so "ROAD.XML" matches. Only
			// the first match of each kind is used.
			var currentFile = args.FirstOrDefault(x => x.ToLower().EndsWith(".xml"));
			var defaults = args.FirstOrDefault(x => x.ToLower().EndsWith(".wrt"));

			if (string.IsNullOrEmpty(currentFile) && string.IsNullOrEmpty(defaults))
			{
				var open = new OpenFileDialog();
				open.Multiselect = true;
				open.Filter = "LandXML- ja WRT-tiedostot|*.xml;*.wrt";
				open.Title = "Valitse avattavat tiedostot";
				open.ShowDialog();

				// Cancelling the dialog leaves FileNames empty, so the program shuts down.
				if (open.FileNames.Count() == 0)
				{
					MessageBox.Show("Valitse muokattavat tiedostot tai anna ne ohjelmalle käynnistysparametrina. Ohjelma suljetaan.");
					this.Hide();
					Application.Current.Shutdown();
					return;
				}

				args = new List<string>(open.FileNames);
				LoadAllHeaders(args.Where(x => x.ToLower().EndsWith(".xml")));

				// Pick the current and defaults files from the selection.
				currentFile = args.FirstOrDefault(x => x.ToLower().EndsWith(".xml"));
				defaults = args.FirstOrDefault(x => x.ToLower().EndsWith(".wrt"));
			}

			// Load all headers.
			LoadAllHeaders(args.Where(x => x.ToLower().EndsWith(".xml")));

			// A .wrt path takes precedence over the first .xml as the source of the current
			// values.
			if (!string.IsNullOrEmpty(defaults))
			{
				// Load the default file as the current file.
				LoadCurrentFromDefaults(defaults, currentFile);
			}
			else
			{
				// Load first xml file as current file.
				LoadCurrent(currentFile);
			}
		}

		/// <summary>
		/// DTDs are parsed, but with a null XmlResolver no external resources are fetched. Entity
		/// expansion is capped at 10,000,000 characters. The reader is disposed once XDocument.Load
		/// has read the whole file.
		/// </summary>
		private static XDocument LoadXml(string file)
		{
			var settings = new XmlReaderSettings
			{
				DtdProcessing = DtdProcessing.Parse,
				XmlResolver = null,
				MaxCharactersFromEntities = 10000000
			};
			using (var reader = XmlReader.Create(file, settings))
			{
				return XDocument.Load(reader);
			}
		}

		/// <summary>
		/// For each file a fresh view model pair is filled and stored under the file path.
		/// Dictionary.Add throws if the same path appears twice. A change event is raised after
		/// each file so bound views update.
		/// </summary>
		private void LoadAllHeaders(IEnumerable<string> filenames)
		{
			vm.fhvm.CurrentHeaders = vm.currentViewModel;
			vm.fhvm.CurrentHeadersIm = vm.imvm;
			vm.fhvm.FileHeaders.Clear();
			vm.fhvm.FileHeadersIm.Clear();
			foreach (var file in filenames)
			{
				LandXmlUnitsAndCsViewModel unitsAndCsViewModel = new LandXmlUnitsAndCsViewModel();
                InframodelViewModel inframodelViewModel = new InframodelViewModel();
				LoadDataToViewModels(LoadXml(file), unitsAndCsViewModel, inframodelViewModel);
				vm.fhvm.FileHeaders.Add(file, unitsAndCsViewModel);
				vm.fhvm.FileHeadersIm.Add(file, inframodelViewModel);
				vm.fhvm.RaiseChangedEvent();
			}
		}

		private void LoadCurrentFromDefaults(string defaults, string firstFile)
		{
			// The embedded LandXML 1.2 template is loaded first as a baseline. Units and
			// coordinate-system attributes that are missing or empty in the later file keep their
			// template values. ChangeLandXmlVersion moves the template into the chosen namespace,
			// so this works for either schema.
			LoadDataToViewModels(XDocument.Parse(Cyvovo.Beldalio.LandXmlHeaderEditor.Properties.Resources.LandXML_1_2),
                vm.currentViewModel, vm.imvm);
			if (File.Exists(defaults))
			{
				// Load defaults as current.
				LoadCurrent(defaults);
			}
			else
			{
				// Load first file as current and save defaults.
				if (File.Exists(firstFile))
				{
					LoadCurrent(firstFile);
					// Writes the first file, carrying the current values, to the .wrt path, which
					// creates the defaults file. If neither file exists, the template values
					// remain current.
					ReadAndWriteWithCurrentValues(firstFile, defaults);
				}
			}
		}

		private void ButtonLoad_Click(object sender, RoutedEventArgs e)
		{
			Window_Loaded(sender, e);
		}

		private void ButtonSave_Click(object sender, RoutedEventArgs e)
		{
			// Each output goes beside its source, e.g. C:\d\road.xml becomes
			// C:\d\road_modified.xml, so the source is not overwritten.
			foreach (var f in args.Where(x => x.ToLower().EndsWith(".xml")))
				ReadAndWriteWithCurrentValues(f, System.IO.Path.Combine(System.IO.Path.GetDirectoryName(f), System.IO.Path.GetFileNameWithoutExtension(f) + "_modified" + System.IO.Path.GetExtension(f)));
		}

		/// <summary>
		/// Namespace normalization must come first, or the lookups that use ns miss elements. The
		/// sections are written in this order because each missing section is inserted after the
		/// one written before it.
		/// </summary>
		private void ReadAndWriteWithCurrentValues(string readFile, string writeFile)
		{
			XDocument doc = LoadXml(readFile);
			ChangeLandXmlVersion(doc);

			RemoveExcessImCodingFeature(doc);
			ReplaceUnits(doc);
			ReplaceCoordinateSystem(doc);
			ReplaceProject(doc);
			ReplaceApplication(doc);

			doc.Save(writeFile);
		}

		private void LoadCurrent(System.String file)
		{
			LoadDataToViewModels(LoadXml(file), vm.currentViewModel, vm.imvm);
		}

		/// <summary>
		/// The document is changed only in memory here, to make namespace lookups match. It is
		/// never saved.
		/// </summary>
		private static void LoadDataToViewModels(XDocument doc, LandXmlUnitsAndCsViewModel unitsAndCsViewModel, InframodelViewModel inframodelViewModel)
		{
			ChangeLandXmlVersion(doc);
			RemoveExcessImCodingFeature(doc);
			LoadUnits(doc, unitsAndCsViewModel);
			LoadCoordinateSystem(doc, unitsAndCsViewModel);
			LoadProject(doc, inframodelViewModel);
			LoadApplication(doc, inframodelViewModel);
		}

		private static void LoadUnits(XDocument doc, LandXmlUnitsAndCsViewModel viewModel)
        {
            // Public properties whose names end in "Unit" map to Metric attributes with the same
            // name. All other properties map to CoordinateSystem attributes.
            var unitPropertyInfos = viewModel.GetType().GetProperties().Where(p => p.Name.EndsWith("Unit"));

            var units = doc.Root.Element(XName.Get("Units", MainWindow.ns));
            // A missing Units or Metric element leaves the view model unchanged.
            if (units == null)
                return;
            var unit = units.Element(XName.Get("Metric", MainWindow.ns));
            if (unit == null)
                return;

            foreach (var pi in unitPropertyInfos)
			{
				SetViewModelsObject(unit, pi, viewModel);
			}
        }

        private static void LoadCoordinateSystem(XDocument doc, LandXmlUnitsAndCsViewModel viewModel)
        {
            var unitPropertyInfos = viewModel.GetType().GetProperties().Where(p => !p.Name.EndsWith("Unit"));

            var cs = doc.Root.Element(XName.Get("CoordinateSystem", MainWindow.ns));
            if (cs == null)
                return;
            
            foreach (var pi in unitPropertyInfos)
            {
                SetViewModelsObject(cs, pi, viewModel);
            }
        }

        private static void LoadProject(XDocument doc, InframodelViewModel viewModel)
        {
            var proj = doc.Root.Element(XName.Get("Project", MainWindow.ns));
            if (proj == null)
                return;

            // GetAttribute returns "" for a missing attribute, so an existing Project without a
            // name clears ProjectName.
            viewModel.ProjectName = GetAttribute(proj, "name");
            viewModel.ProjectDesc = GetAttribute(proj, "desc");
        }

        private static void LoadApplication(XDocument doc, InframodelViewModel viewModel)
        {
            var app = doc.Root.Element(XName.Get("Application", MainWindow.ns));
            if (app == null) 
                return;

            XElement author = app.Element(XName.Get("Author", MainWindow.ns));
            // Without an Author element the author fields keep their earlier values.
            if (author == null) 
                return;

			viewModel.CreatedBy = GetAttribute(author, "createdBy");
			viewModel.CreatedByEmail = GetAttribute(author, "createdByEmail");
            viewModel.Company = GetAttribute(author, "company");
            viewModel.CompanyUrl = GetAttribute(author, "companyURL");
        }

		private static string GetAttribute(XElement proj, string attributeName)
		{
			XAttribute attribute = proj.GetXAttribute(attributeName, MainWindow.ns);
			if (attribute == null)
				return "";
			return attribute.Value;
		}

		/// <summary>
		/// Only NotifyObject&lt;string&gt; and NotifyObject&lt;double&gt; properties are updated,
		/// and only when the attribute named after the property is present and non-empty. Doubles
		/// are parsed with invariant culture, so "2.5" gives 2.5 in any locale. Non-numeric text
		/// throws FormatException.
		/// </summary>
		private static void SetViewModelsObject(XElement xe, System.Reflection.PropertyInfo pi, LandXmlUnitsAndCsViewModel viewModel)
		{
			var xa = xe.GetXAttribute(pi.Name, MainWindow.ns);
			string xav = xa?.Value;

			var vdcPropase = pi.GetValue(viewModel, null);

			if (vdcPropase is VdcCommon.NotifyObject<string> && !string.IsNullOrEmpty(xav))
			{
				(vdcPropase as VdcCommon.NotifyObject<string>).Value = xav;
			}
			
			if (vdcPropase is VdcCommon.NotifyObject<double> && !string.IsNullOrEmpty(xav))
			{
				(vdcPropase as VdcCommon.NotifyObject<double>).Value = Convert.ToDouble(xav, System.Globalization.NumberFormatInfo.InvariantInfo);
			}
		}

		private static void ChangeLandXmlVersion(XDocument doc)
		{
			// Sets xsi:schemaLocation and the default xmlns on the root, then renames elements
			// from the four known namespaces into ns.
			doc.Root.SetAttributeValue(XName.Get("schemaLocation", "http://www.w3.org/2001/XMLSchema-instance"), SchemaLocation);
			doc.Root.SetAttributeValue((System.Xml.Linq.XName)"xmlns", MainWindow.ns);

			SetDefaultXmlNamespace(doc.Root, (System.Xml.Linq.XNamespace)"http://www.landxml.org/schema/LandXML-1.0", (System.Xml.Linq.XNamespace)MainWindow.ns);
			SetDefaultXmlNamespace(doc.Root, (System.Xml.Linq.XNamespace)"http://www.landxml.org/schema/LandXML-1.1", (System.Xml.Linq.XNamespace)MainWindow.ns);
			SetDefaultXmlNamespace(doc.Root, (System.Xml.Linq.XNamespace)"http://www.landxml.org/schema/LandXML-1.2", (System.Xml.Linq.XNamespace)MainWindow.ns);
			SetDefaultXmlNamespace(doc.Root, (System.Xml.Linq.XNamespace)"http://www.inframodel.fi/inframodel", (System.Xml.Linq.XNamespace)MainWindow.ns);
		}

		/// <summary>
		/// Recurses depth-first over every element. Only element names change, and elements in
		/// other namespaces are left as they are.
		/// </summary>
		private static void SetDefaultXmlNamespace(XElement Current, XNamespace WhatToReplace, XNamespace ReplaceWith)
		{
			if (Current.Name.NamespaceName == WhatToReplace)
			{
				Current.Name = ReplaceWith + Current.Name.LocalName;
			}

			foreach (XElement el in Current.Elements())
			{
				SetDefaultXmlNamespace(el, WhatToReplace, ReplaceWith);
			}
		}

		private static void RemoveExcessImCodingFeature(XDocument doc)
		{
			var proj = doc.Root.Element(XName.Get("Project", MainWindow.ns));
			if (proj == null)
				return;

			try
			{
				// The Feature list is snapshotted with ToList, so removing elements does not
				// disturb the enumeration. Any exception, for example a Feature with no code
				// attribute, is caught and ends the removal.
				foreach (var feature in proj.Elements().Where(x => x.Name.LocalName == "Feature").ToList().Where(f => f.Attributes().Where(x => x.Name.LocalName == "code").ToList()[0].Value == "IM_coding"))
				{
					feature.Remove();
				}
			}
			catch
			{
				//No Feature-element with coding found. No issues.
			}
		}

		/// <summary>
		/// Missing Units or Metric elements are appended to the root. Each Unit property is written
		/// as an attribute value. SetAttributeValue removes an attribute when the value is null.
		/// </summary>
		private void ReplaceUnits(XDocument doc)
		{
            var unitPropertyInfos = vm.currentViewModel.GetType().GetProperties().Where(p => p.Name.EndsWith("Unit"));
			var units = doc.Root.Element(XName.Get("Units", MainWindow.ns));
			if (units == null)
			{
				units = new XElement(XName.Get("Units", MainWindow.ns));
				doc.Root.Add(units);
			}
			var unit = units.Element(XName.Get("Metric", MainWindow.ns));
			if (unit == null)
			{
				unit = new XElement(XName.Get("Metric", MainWindow.ns));
				units.Add(unit);
			}

			foreach (var pi in unitPropertyInfos)
			{
				unit.SetAttributeValue(pi.Name, pi.GetValue(vm.currentViewModel, null));
			}
        }

        private void ReplaceCoordinateSystem(XDocument doc)
        {
            var unitPropertyInfos = vm.currentViewModel.GetType().GetProperties().Where(p => !p.Name.EndsWith("Unit"));
			var cs = doc.Root.Element(XName.Get("CoordinateSystem", MainWindow.ns));
			// When called from ReadAndWriteWithCurrentValues, ReplaceUnits has already run, so
			// Units exists and CoordinateSystem goes right after it.
			if (cs == null)
            {
				cs = new XElement(XName.Get("CoordinateSystem", MainWindow.ns));
				//Insert coordinate system to right location.
				var Units = doc.Root.Element(XName.Get("Units", MainWindow.ns));
				if (Units != null)
				{
					Units.AddAfterSelf(cs);
				}
				else
				{
					//unit system not found at all, inserting at bottom.
					doc.Root.Add(cs);
				}
				
			}
			
			foreach (var pi in unitPropertyInfos)
			{
				var v = pi.GetValue(vm.currentViewModel, null);
				// An empty string value removes the attribute instead of writing an empty one.
				// Every other value is written.
				if (v is VdcCommon.NotifyObject<string> && string.IsNullOrEmpty((v as VdcCommon.NotifyObject<string>).Value))
				{
					var attr = cs.GetXAttribute(pi.Name, MainWindow.ns);
					if (attr != null)
					{
						attr.Remove();
					}
				}
				else
				{
					cs.SetAttributeValue(pi.Name, v);
				}
			}
		}

		private void ReplaceProject(XDocument doc)
		{
			var proj = doc.Root.Element(XName.Get("Project", MainWindow.ns));
			if (proj == null)
			{
				// A new Project is placed after CoordinateSystem, keeping the order Units,
				// CoordinateSystem, Project, Application.
				proj = new XElement(XName.Get("Project", MainWindow.ns));
				//Insert Project element to right location.
				var cs = doc.Root.Element(XName.Get("CoordinateSystem", MainWindow.ns));
				if (cs != null)
				{
					cs.AddAfterSelf(proj);
				}
				else
				{
					//coordinate system not found at all, inserting at bottom.
					doc.Root.Add(proj);
				}
			}

			proj.SetOrRemoveAttributeValue("name", vm.imvm.ProjectName, MainWindow.ns);
			proj.SetOrRemoveAttributeValue("desc", vm.imvm.ProjectDesc, MainWindow.ns);
		}

		private void ReplaceApplication(XDocument doc)
		{
			var app = doc.Root.Element(XName.Get("Application", MainWindow.ns));
			if (app == null)
			{
				app = new XElement(XName.Get("Application", MainWindow.ns));
				//Insert Application element to right location.
				var proj = doc.Root.Element(XName.Get("Project", MainWindow.ns));
				if (proj != null)
				{
					proj.AddAfterSelf(app);
				}
				else
				{
					//project not found at all, inserting at bottom.
					doc.Root.Add(app);
				}
			}
			
			var author = app.Element(XName.Get("Author", MainWindow.ns));
			if (author == null)
			{
				author = new XElement(XName.Get("Author", MainWindow.ns));
				app.Add(author);
			}

			// Unlike the three attributes below, createdBy uses plain SetAttributeValue. A ""
			// value is written as an empty attribute, and only null removes it.
			author.SetAttributeValue("createdBy", vm.imvm.CreatedBy);
			author.SetOrRemoveAttributeValue("createdByEmail", vm.imvm.CreatedByEmail, MainWindow.ns);
			author.SetOrRemoveAttributeValue("company", vm.imvm.Company, MainWindow.ns);
			author.SetOrRemoveAttributeValue("companyURL", vm.imvm.CompanyUrl, MainWindow.ns);
		}

		private void ButtonSaveDefaults_Click(object sender, RoutedEventArgs e)
		{
			// If there is no .xml, the .wrt file is read and written back onto itself. If there is
			// no .wrt, one is named after the xml, e.g. road.xml becomes road.xml.wrt.
			var currentFile = args.FirstOrDefault(x => x.ToLower().EndsWith(".xml"));
			var defaults = args.FirstOrDefault(x => x.ToLower().EndsWith(".wrt"));

			if (string.IsNullOrEmpty(currentFile))
			{
				currentFile = defaults;
			}

			if (string.IsNullOrEmpty(defaults))
			{
				defaults = currentFile + ".wrt";
			}

			ReadAndWriteWithCurrentValues(currentFile, defaults);
		}

		private void ButtonSearchEpsg_Click(object sender, RoutedEventArgs e)
		{
			// Appends the EPSG code to the lookup URL and ensures a trailing slash, e.g. code 1234
			// gives ".../epsg/1234/". The page is shown in the embedded browser and the panel is
			// opened.
			string uri = "http://spatialreference.org/ref/epsg/" + vm.currentViewModel.epsgCode;
			if (!uri.EndsWith("/"))
				uri += "/";
			this.webBrowser1.Navigate(new Uri(uri));
			vm.BrowserPanelOpen.Value = true;
		}
	}
}
