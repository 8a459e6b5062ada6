using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Cyvovo.Core.IO;
using Cyvovo.Beldalio.ImExBeldalio;

namespace Cyvovo.Beldalio.ImportExport.Soundings
{
    public class Adapter : ImExBeldalioFormatAdapterBase
    {
        public override bool HasReaderUserInterface()
        {
            return true;
        }

        public override bool SupportMultiselect
        {
            get { return false; }
        }

        public override bool CanPreReadCrs()
        {
            return false;
        }

        public override bool CanPreReadVersion()
        {
            return false;
        }

        public override bool HasCrsInFile()
        {
            return false;
        }

        public override bool DoMatchTasksByName()
        {
            return false;
        }

        // This method gets called for incoming imports.
        public override ImExFormatAdapterOptionsBase CreateReaderOptions(string serializedAdapterOptions = "")
        {
            var readerOptions = new ReadOptions();
            readerOptions.GetLastReaderSettings(this.SupportedFormatName);
            if (!string.IsNullOrWhiteSpace(serializedAdapterOptions))
            {
                readerOptions.SerializedAdapterSpecificOptions = serializedAdapterOptions;
            }

            return readerOptions;
        }

        // This method gets called when the user interface should be shown to the user.
        public override bool ShowReaderUserInterface(ImExFormatAdapterOptionsBase options)
        {
            var readerOptions = options as ReadOptions;
            if (readerOptions == null)
            {
                return false;
            }

            // Read incoming adapter options.
            if (!string.IsNullOrWhiteSpace(readerOptions.SerializedAdapterSpecificOptions))
            {
                XmlToAdapterOptions(readerOptions);
            }

            readerOptions.SerializedAdapterSpecificOptions = this.AdapterOptionsToXml(readerOptions);

            options = readerOptions;

            readerOptions.StoreReaderSettings(this.SupportedFormatName);

            // Return result for used adapter user interface (normally show dialog).
            return true;
        }

        // This method serializes the specific adapter options gathered in UI to xml.
        private string AdapterOptionsToXml(ReadOptions readerOptions)
        {
            StringWriter sww = new StringWriter();
            XmlWriter writer = XmlWriter.Create(sww);
            writer.WriteStartElement("SoundingsAdapterOptions");
            writer.WriteElementString("Foo", "bar");
            writer.WriteEndElement();
            writer.Flush();
            writer.Close();
            sww.Flush();
            return sww.ToString();
        }

        // This method converts the serialized adapter options from xml to used adapter options.
        private void XmlToAdapterOptions(ReadOptions readerOptions)
        {
            XmlReader reader = XmlReader.Create(new StringReader(readerOptions.SerializedAdapterSpecificOptions));
            var xmlDocument = new XmlDocument();
            xmlDocument.Load(reader);

            var root = xmlDocument.SelectSingleNode("SoundingsAdapterOptions");
            if (root != null)
            {
                var fooNode = root.SelectSingleNode("Foo");
                if (fooNode != null)
                {
                    var foo = fooNode.InnerText == "bar";
                }
            }
        }

        public override string DisplayName
        {
            get { return "Soundings"; }
        }

        // This is the format name used in GUI. EXACTLY what is shown in the combobox.
        public override string SupportedFormatName
        {
            get { return "Soundings"; }
        }

        // Optional, default is empty list. Lets you limit the UI to specific file-types.
        public override List<string> SupportedExtensions
        {
            get { return FormatExtensionsString("npinf;tek"); }
        }
    }
}
