/*
 * Writes a KuntaGmlObject tree as a base-map GML XML document. Export first checks the tree
 * against the map schema when the schema file loads, then builds the document through
 * GeneralXmlExporter, handing it AddGeometries as the geometry callback. Finally it declares the
 * namespaces on the root element and saves. The gxe field is set in Export and read by
 * AddGeometries, so AddGeometries only works during an export.
 */
using System;
using System.Xml;
using System.IO;
using System.Globalization;
using Cyvovo.Beldalio.GmlXmlToGarnotro;
using Cyvovo.Beldalio.OracleToGarnotro;
using System.Xml.Schema;

namespace Cyvovo.Beldalio.KuntaGml
{
	public class MapXmlExporter : IXmlExporter
	{
        public const string xsiMapSchemaLocation = "http://www.kuntatietopalvelu.fi/gml/kantakartta http://www.kuntatietopalvelu.fi/gml/kantakartta/2.1.3/kantakartta.xsd";

		private GeneralXmlExporter gxe;

        public CoordinateSystem CoordinateSystem { get; set; }

        public void SetCoordinateSystem(CoordinateSystem cs)
        {
            this.CoordinateSystem = cs;
        }

		/// <summary>
		/// Export passes this value to the converter only when it differs from 3.
		/// </summary>
		private int gmlMode = 3;
		
		
		public MapXmlExporter()
		{
		}
		
		public bool Export(KuntaGmlObject rootNode, TextWriter tw, string fileName, Logger logger)
		{
			try
			{
                // Validation first turns properties into sub-objects in the tree itself, then
                // checks it; if the schema cannot be read, two log lines are written and the
                // export continues unvalidated.
                SchemaValidator sv = new SchemaValidator(logger);
                string schemaFile = PathHandler.GetMapSchemaFile();
                if (sv.ImportSchemaMappingObject(schemaFile))
                {
                    sv.ConvertPropertiesToSubObjects(rootNode);
                    sv.CheckObject(rootNode, sv.Root.SubObjects[MapXmlInterpreter.XmlTagRootName]);
                }
                else
                {
                    logger.WriteToLog("Skeematiedostoa ei voitu lukea. Kirjoitettu tiedosto sisältää todennäköisesti virheitä");
                    logger.WriteToLog("Tarkista että skeematiedosto " + schemaFile + " on olemassa");
                }

                XmlDocument doc = new XmlDocument();
                XmlDeclaration dec = doc.CreateXmlDeclaration("1.0", "utf-8", null);
                doc.AppendChild(dec);

				// AddGeometries uses gxe, so gxe must be assigned here before the root element is
				// built.
				gxe = new GeneralXmlExporter(doc, rootNode, new GeneralXmlExporter.AddGeometriesDelegate(this.AddGeometries), this.CoordinateSystem);
				if (!(gmlMode == 3))
					gxe.GmlConverter.GmlMode = this.gmlMode;
				
				// The namespace attributes are added afterwards because they go on the document
				// element this call creates.
				doc.AppendChild(gxe.GetXmlElement(rootNode));

                XmlAttribute attrNavi = doc.CreateAttribute("xmlns", "kanta", "http://www.w3.org/2000/xmlns/");
                attrNavi.Value = "http://www.kuntatietopalvelu.fi/gml/kantakartta";
                doc.DocumentElement.SetAttributeNode(attrNavi);

                XmlAttribute attrXsi = doc.CreateAttribute("xmlns", "xsi", "http://www.w3.org/2000/xmlns/");
                attrXsi.Value = "http://www.w3.org/2001/XMLSchema-instance";
                doc.DocumentElement.SetAttributeNode(attrXsi);

                XmlAttribute attrGml = doc.CreateAttribute("xmlns", "gml", "http://www.w3.org/2000/xmlns/");
                attrGml.Value = "http://www.opengis.net/gml";
                doc.DocumentElement.SetAttributeNode(attrGml);

                XmlAttribute attrSchemaLocation = doc.CreateAttribute("xsi", "schemaLocation", "http://www.w3.org/2001/XMLSchema-instance");
                attrSchemaLocation.Value = xsiMapSchemaLocation;
                doc.DocumentElement.SetAttributeNode(attrSchemaLocation);

                XmlAttribute attrXlink = doc.CreateAttribute("xmlns", "xlink", "http://www.w3.org/2000/xmlns/");
                attrXlink.Value = "http://www.w3.org/1999/xlink";
                doc.DocumentElement.SetAttributeNode(attrXlink);

                // Both outputs may be written: the text writer when given and the file when its
                // name is not empty.
                if (tw != null)
                    doc.Save(tw);

				if (fileName != "")
					doc.Save(fileName);

                return true;
			}
			catch (Exception e)
			{
                logger.WriteToLog("Error: " + e.ToString());
				return false;
			}
		}
		
		public int GetGmlMode()
		{
			return gmlMode;
		}
		
		public void SetGmlMode(int GmlMode)
		{
			gmlMode = GmlMode;
		}
		
		private static NumberFormatInfo nfi = NumberFormatInfo.InvariantInfo;

        /// <summary>
        /// Replaces or adds the location part of an exported element. Objects under the
        /// unclassified-features container get a single kanta:sijainti, reusing and emptying the
        /// first one found. All others get a kanta:sijainnit with one kanta:Sijainti per geometry,
        /// each wrapping an element named after the geometry's purpose.
        /// </summary>
        public void AddGeometries(XmlDocument doc, ref XmlElement ret, KuntaGmlObject o)
        {
            if (o != null && o.Parent != null && o.Parent.Type == MapXmlInterpreter.XmlTagUnclassifieds)
            {
                XmlNodeList nodes = ret.GetElementsByTagName("kanta:sijainti");
                XmlElement loc = null;
                if (nodes.Count > 0 && nodes[0] is XmlElement)
                {
                    loc = (XmlElement)nodes[0];
                    loc.RemoveAll();
                }
                else
                {
                    loc = GeneralXmlExporter.CreateElement(doc, "kanta:sijainti");
                    ret.AppendChild(loc);
                }

                // Unclassified areas nest their geometries one level deeper, inside kanta:alue.
                if (o.Type == "kanta:LuokittelematonAlue")
                {
                    XmlElement alue = GeneralXmlExporter.CreateElement(doc, "kanta:alue");
                    loc.AppendChild(alue);

                    foreach (IGmlGeometry gm in o.Geometries)
                        gxe.AddGeometry(alue, gm);
                }
                else
                {
                    foreach (IGmlGeometry gm in o.Geometries)
                        gxe.AddGeometry(loc, gm);
                }
            }
            else
            {
                XmlElement locs = GeneralXmlExporter.CreateElement(doc, "kanta:sijainnit");
                XmlNodeList nodes = ret.GetElementsByTagName("kanta:sijainnit");
                XmlElement oldLoc = null;
                if (nodes.Count > 0)
                {
                    if (nodes[0] is XmlElement) 
                        oldLoc = (XmlElement)nodes[0];
                }

                foreach (IGmlGeometry gm in o.Geometries)
                {
                    XmlElement loc = GeneralXmlExporter.CreateElement(doc, "kanta:Sijainti");
                    XmlElement locType = GeneralXmlExporter.CreateElement(doc, gm.GetPurpose());
                    gxe.AddGeometry(locType, gm);

                    // Labels get the purpose elements directly under the object and no sijainnit
                    // wrapper, so the locs element built above stays unattached.
                    if (o.Type == MapXmlInterpreter.XmlTagLabel)
                    {
                        ret.AppendChild(locType);
                    }
                    else
                    {
                        loc.AppendChild(locType);
                        locs.AppendChild(loc);
                    }
                }

                // An existing sijainnit element found earlier is swapped for the new one, so
                // repeated calls do not add a second one.
                if (o.Type != MapXmlInterpreter.XmlTagLabel)
                {
                    if (oldLoc != null)
                        ret.ReplaceChild(locs, oldLoc);
                    else
                        ret.AppendChild(locs);
                }
            }
        }
	}
}
