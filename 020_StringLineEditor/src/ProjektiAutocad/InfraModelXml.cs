/*
 * Base helpers for building and reading XML feature data. They create elements in the document
 * element's namespace, add attributes, Feature and Property children, and find them again through
 * the "lx" prefix. Point coordinates are written and read in "Y X Z" order, so X and Y are swapped
 * relative to Point3d in both directions. ReadAttribute is static and internal, so InfraModelInfo
 * uses it to parse feature nodes.
 */
#region Using directives
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
#endregion

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Geometry;

namespace StringLineEditor
{
    class InfraModelXml
    {
        /// <summary>
        /// GetNode, ReadIMPropertyValue and FindInfraModelFeature resolve the lx prefix through a
        /// namespace manager, so it must map lx before they are called.
        /// </summary>
        protected XmlNamespaceManager nsmgr;

        /// <summary>
        /// Returns the first existing lx:name child; otherwise it appends a new one.
        /// </summary>
        protected XmlNode GetNode(XmlNode parentNode, string name, bool asFirst = false)
        {
            if (parentNode == null)
                return null;

            return parentNode.SelectSingleNode("lx:" + name, nsmgr) ?? AddNode(parentNode, name);
        }

        protected XmlNode AddNode(XmlNode parentNode, string name, bool asFirst = false)
        {
            if (parentNode == null)
                return null;
            XmlDocument parentDoc = parentNode.OwnerDocument;
            // New elements take the document element's namespace URI, so later lx: lookups find
            // them.
            XmlNode node = parentDoc.CreateElement(name, parentDoc.DocumentElement.NamespaceURI);
            if (asFirst)
                parentNode.PrependChild(node);
            else
                parentNode.AppendChild(node);
            return node;
        }

        protected void AddNode(XmlNode parentNode, string name, string innerText)
        {
            AddNode(parentNode, name).InnerText = innerText;
        }


        /// <summary>
        /// Deep-copies the node into the parent's document before appending; any exception is
        /// reported as false.
        /// </summary>
        protected bool ImportNode(XmlNode parentNode, XmlNode nodeToImport)
        {
            if (parentNode == null)
                return false;
            XmlDocument parentDoc = parentNode.OwnerDocument;
            try
            {
                XmlNode node = parentDoc.ImportNode(nodeToImport, true);
                parentNode.AppendChild(node);
            }
            catch (System.Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// A null or blank value writes nothing. An existing attribute keeps its value unless
        /// setValueEvenIfExists is true.
        /// </summary>
        protected void AddAttribute(XmlNode node, string name, string value, bool setValueEvenIfExists = false)
        {
            if (node?.Attributes == null || string.IsNullOrWhiteSpace(value))
                return;
            XmlAttribute attribute = node.Attributes[name];
            if (attribute == null)
            {
                attribute = node.OwnerDocument.CreateAttribute(name);
                node.Attributes.Append(attribute);
                attribute.Value = value;
            }
            else if (setValueEvenIfExists)
            {
                attribute.Value = value;
            }
        }

        /// <summary>
        /// The Feature element is appended before the code check, so a blank code still leaves an
        /// attribute-less Feature child while the method returns null.
        /// </summary>
        protected XmlNode AddIMFeatureNode(XmlNode parentNode, string code = null, string name = null)
        {
            XmlNode featureNode = AddNode(parentNode, "Feature");
            if (string.IsNullOrWhiteSpace(code))
                return null;
            AddIMFeatureAttributes(featureNode, code, name);
            return featureNode;
        }

        protected void AddIMFeatureAttributes(XmlNode featureNode, string code, string name = null)
        {
            if (name != null)
                AddAttribute(featureNode, "name", name);
            AddAttribute(featureNode, "code", code);
            AddAttribute(featureNode, "source", "inframodel");
        }

        /// <summary>
        /// Skips the property entirely when either the label or the value is blank.
        /// </summary>
        protected void AddIMPropertyNode(XmlNode parentNode, string label, string value)
        {
            if (string.IsNullOrWhiteSpace(label) || string.IsNullOrWhiteSpace(value))
                return;
            XmlNode propertyNode = AddNode(parentNode, "Property");
            AddAttribute(propertyNode, "label", label);
            AddAttribute(propertyNode, "value", value);
        }

        /// <summary>
        /// Uses an unprefixed attribute XPath and returns null when the attribute is absent.
        /// </summary>
        internal static string ReadAttribute(XmlNode parentNode, string attributeName)
        {
            XmlNode node = parentNode.SelectSingleNode("@" + attributeName);
            if (node == null)
            { 
                return null;
            }
            return (node as XmlAttribute).Value;
        }

        /// <summary>
        /// Finds the first lx:Property whose label matches and returns its value attribute, or
        /// null.
        /// </summary>
        protected string ReadIMPropertyValue(XmlNode parentNode, string propertyName, XmlNamespaceManager nsmgr)
        {
            string xpath = $"lx:Property[@label='{propertyName}']";
            XmlNode node = parentNode.SelectSingleNode(xpath, nsmgr);

            if (node == null)
                return null;

            if (ReadAttribute(node, "label") == propertyName)
                return ReadAttribute(node, "value");

            return null;
        }

        /// <summary>
        /// Returns the first lx:Feature child with a matching code attribute, or null.
        /// </summary>
        protected XmlNode FindInfraModelFeature(XmlNode prentNode, string featureCode, XmlNamespaceManager nsmgr)
        {
            string xpath = $"lx:Feature[@code=\"{featureCode}\"]";
            return prentNode.SelectSingleNode(xpath, nsmgr);
        }

        protected static string WritePt(Point3d pt)
        {
            // Invariant culture, three decimals, Y first: Point3d(100, 200, 5) becomes "200.000
            // 100.000 5.000".
            return String.Format(System.Globalization.NumberFormatInfo.InvariantInfo, "{0:F3} {1:F3} {2:F3}", pt.Y, pt.X, pt.Z);
        }

        /// <summary>
        /// Reverse of WritePt: "200 100 5" becomes Point3d(100, 200, 5). Tokens beyond the third
        /// are ignored, and any unparsable token gives null.
        /// </summary>
        protected static Point3d? ReadPt(string value)
        {
            string[] arr = value.Split(" ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            if (arr.Length < 3)
                return null;

            double? x = ReadDouble(arr[0]);
            double? y = ReadDouble(arr[1]);
            double? z = ReadDouble(arr[2]);

            if (y == null || x == null || z == null)
                return null;

            return new Point3d((double)y, (double)x, (double)z); 
        }

        protected static double? ReadDouble(string str)
        {
            double val;
            // NumberStyles.Any with invariant culture accepts "." as the decimal point, along with
            // signs, exponents and thousands separators.
            if (!Double.TryParse(str, System.Globalization.NumberStyles.Any, System.Globalization.NumberFormatInfo.InvariantInfo, out val))
                return null;

            return val;
        }

        /// <summary>
        /// Needs at least six numbers (two points), and any unparsable token returns null. Each
        /// triple is read as Y X Z, so "2 1 0 4 3 0" gives (1,2,0) and (3,4,0); one or two leftover
        /// numbers at the end are dropped.
        /// </summary>
        protected static List<Point3d> ReadPts(string value)
        {
            if (value == null)
                return null;
            string[] arr = value.Split(" ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            if (arr.Length < 6)
                return null;
            List<Point3d> pts = new List<Point3d>();
            List<double> dbls = new List<double>();
            foreach (string str in arr)
            {
                double? val = ReadDouble(str);
                if (val == null)
                    return null;
                dbls.Add((double)val);
                if (dbls.Count == 3)
                {
                    pts.Add(new Point3d(dbls[1], dbls[0], dbls[2]));
                    dbls.Clear();
                }
            }
            return pts;
        }
    }

}
