using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Metadata;
using System.Reflection.Metadata.Ecma335;
using System.Reflection.PortableExecutable;
using System.Xml.Linq;
using Cyvovo.Beldalio.LandXmlHeaderEditor;
using Cyvovo.Beldalio.LandXmlHeaderEditor.ViewModels;
using Xunit;

namespace FinnishValuePack.Tests.LandXmlHeaderEditor
{
    // Mono has no WPF: FileHeaderViewModel (its MainWindow property) and MainWindow do not load here,
    // so these tests reach only the view models, the XML attribute rules and the resources.
    public class HeaderEditorTests
    {
        private const string Ns = "http://www.landxml.org/schema/LandXML-1.2";

        [Fact]
        public void EditedFieldReportsItsUiNameAndComparesByValue()
        {
            var names = new List<string>();
            var units = new LandXmlUnitsAndCsViewModel();
            var im = new InframodelViewModel();
            units.PropertyChanged += (s, e) => names.Add(e.PropertyName);
            im.PropertyChanged += (s, e) => names.Add(e.PropertyName);

            units.areaUnit.Value = "squareMeter";
            units.epsgCode.Value = "3067";
            im.CompanyUrl = "https://example.fi";

            Assert.Equal(new[] { "areaUnit", "epsgCode", "CompanyUrl" }, names);
            var other = new LandXmlUnitsAndCsViewModel();
            other.areaUnit.Value = "squareMeter";
            Assert.True(other.areaUnit.Equals(units.areaUnit));
            Assert.False(other.epsgCode.Equals(units.epsgCode));
        }

        [Fact]
        public void MissingAttributeIsNullAndEmptyValueRemovesIt()
        {
            var author = new XElement(XName.Get("Author", Ns), new XAttribute("createdBy", "Matti"), new XAttribute("company", "Oy"));

            Assert.Null(author.GetXAttribute("createdByEmail", Ns));
            Assert.Equal("Matti", author.GetXAttribute("createdBy", Ns).Value);

            author.SetOrRemoveAttributeValue("company", "", Ns);
            author.SetOrRemoveAttributeValue("companyURL", "https://example.fi", Ns);
            Assert.Null(author.Attribute("company"));
            Assert.Equal("https://example.fi", (string)author.Attribute("companyURL"));
        }

        [Fact]
        public void LoadingAndSavingTurnTheReadDocumentToTheChosenFileType()
        {
            // MainWindow does not load here: its loading (LoadDataToViewModels) and saving (ReadAndWriteWithCurrentValues)
            // rules are read from the metadata; each calls ChangeLandXmlVersion (the chosen namespace and schema location).
            using (var pe = new PEReader(File.OpenRead(typeof(InframodelViewModel).Assembly.Location)))
            {
                var md = pe.GetMetadataReader();
                var window = md.GetTypeDefinition(md.TypeDefinitions.Single(t => md.GetString(md.GetTypeDefinition(t).Name) == "MainWindow"));
                MethodDefinitionHandle Method(string name) => window.GetMethods().Single(m => md.GetString(md.GetMethodDefinition(m).Name) == name);
                string call = BitConverter.ToString(new byte[] { 0x28 }.Concat(BitConverter.GetBytes(MetadataTokens.GetToken(Method("ChangeLandXmlVersion")))).ToArray());
                foreach (string rule in new[] { "LoadDataToViewModels", "ReadAndWriteWithCurrentValues" })
                    Assert.True(BitConverter.ToString(pe.GetMethodBody(md.GetMethodDefinition(Method(rule)).RelativeVirtualAddress).GetILBytes()).Contains(call), rule);
            }
        }

        [Fact]
        public void TemplateResourceIsALandXml12Header()
        {
            var resources = typeof(InframodelViewModel).Assembly.GetType("Cyvovo.Beldalio.LandXmlHeaderEditor.Properties.Resources");
            var template = (string)resources.GetProperty("LandXML_1_2", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);

            var metric = XDocument.Parse(template).Root.Element(XName.Get("Units", Ns)).Element(XName.Get("Metric", Ns));
            Assert.Equal("squareMeter", (string)metric.Attribute("areaUnit"));
        }
    }
}
