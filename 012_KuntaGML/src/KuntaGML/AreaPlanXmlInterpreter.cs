/*
 * Reads the geometries of an area plan XML document and attaches them to the object tree that
 * GeneralXmlInterpreter builds. Interpret hands HandleElement to the general interpreter as a
 * callback, so each child element is first checked for one of five location tags. A matching
 * element is fully consumed: GetLocation walks its children and either reads plain gml geometries
 * directly or descends through the nested plan wrappers (area locations, area, side line,
 * reference point). All geometry lists are built bottom-up by AddRange, so the result keeps
 * document order.
 */
using System;
using System.Collections.Generic;
using Cyvovo.Beldalio.GmlXmlToGarnotro;
using System.Xml;

namespace Cyvovo.Beldalio.KuntaGml
{
    /// <summary>
    /// Class for reading area plan object specific things from a XmlElement that is the root of the AreaPlan Xml.
    /// </summary>
    public class AreaPlanXmlInterpreter : IXmlInterpreter
    {
        public const string XmlTagRootName = "akaava:AsemakaavaAineisto";
        public const string XmlTagLocation = "akaava:sijainti";
        public const string XmlTagApprovedLocation = "akaava:hyvaksymissijainti";
        public const string XmlTagEffectLocation = "akaava:voimassaolosijainti";
        public const string XmlTagAreaLocations = "akaava:aluesijainti";
        /// <summary>
        /// Differs from XmlTagAreaLocations only by capitalisation; element names are matched with
        /// case-sensitive string switches, so the lowercase property tag and the capitalised
        /// element tag take separate paths.
        /// </summary>
        public const string XmlTagAreaLocation = "akaava:AlueSijainti";
        public const string XmlTagArea = "akaava:alue";
        public const string XmlTagSideLine = "akaava:reunaviiva";
        public const string XmlTagReferencePoint = "akaava:referenssipiste";
        public const string XmlTagAreaPlanPrefix = "akaava:";
        public const string XmlTagLabel = "akaava:Label";
        public const string XmlTagLabels = "akaava:labelit";
        public const string XmlTagLabelDirection = "akaava:suunta";
        public const string XmlTagLabelJustification = "akaava:kohta";
        public const string XmlTagLabelKeyElement = "akaava:ilmentymaElementinNimi";
        public const string XmlTagLabelLocation = "akaava:siirtymasijainti";
        /// <summary>
        /// Same capitalisation distinction as above: this tag and XmlTagLabelDirection are
        /// different elements.
        /// </summary>
        public const string XmlTagDirection = "akaava:Suunta";
        public const string XmlTagDirectionSub = "akaava:suuntakulma";
        public const string XmlTagMinistryCode = "akaava:ymparistoministerionkoodi";

        /// <summary>
        /// Builds KuntaGmlObject tree from root XmlElement by calling GeneralXmlInterpreter. 
        /// </summary>
        /// <param name="rootNode">Root XmlElement whose subtree is to be parsed. Usually akaava:AsemakaavaAineisto element</param>
        /// <returns>Root KuntaGmlObject of the parsed object subtree</returns>
        public KuntaGmlObject Interpret(XmlElement rootNode)
        {
            // The general interpreter owns the tree walk; this class only supplies HandleElement
            // to pick out location elements along the way.
            GeneralXmlInterpreter gx = new GeneralXmlInterpreter(new GeneralXmlInterpreter.HandleElementDelegate(HandleElement));
            KuntaGmlObject skgo = gx.GetSubObject(null, rootNode);
            return skgo;
        }

        /// <summary>
        /// The three label getters return the label tag constants unchanged.
        /// </summary>
        public string GetXmlTagLabels()
        {
            return XmlTagLabels;
        }

        public string GetXmlTagLabel()
        {
            return XmlTagLabel;
        }

        public string GetXmlTagLabelKeyElement()
        {
            return XmlTagLabelKeyElement;
        }

        /// <summary>
        /// Handles XmlElement child elements, called by GeneralXmlInterpreter
        /// </summary>
        /// <param name="e">XmlElement child element to be checked</param>
        /// <param name="o">Object whose construction is under way</param>
        /// <returns>True if caller should ignore this child element, false otherwise</returns>
        private static bool HandleElement(XmlElement e, ref KuntaGmlObject o)
        {
            switch (e.Name)
            {
                // All five location tags go the same way: every geometry GetLocation finds,
                // possibly none, is added to the object under construction, and returning true
                // keeps the general interpreter from also treating the element as a sub-object.
                case XmlTagLocation:
                    o.AddGeometry(GetLocation(e));
                    return true;
                case XmlTagAreaLocations:
                    o.AddGeometry(GetLocation(e));
                    return true;
                case XmlTagApprovedLocation:
                    o.AddGeometry(GetLocation(e));
                    return true;
                case XmlTagEffectLocation:
                    o.AddGeometry(GetLocation(e));
                    return true;
                case XmlTagLabelLocation:
                    o.AddGeometry(GetLocation(e));
                    return true;
                default:
                    return false;
            }
        }

        private static List<IGmlGeometry> GetLocation(XmlElement location)
        {
            List<IGmlGeometry> locationGeoms = new List<IGmlGeometry>();
            // Any other element name yields an empty list; HandleElement only passes these five
            // names, so this guard matters only for other callers.
            if (location.Name != XmlTagLocation && 
                location.Name != XmlTagApprovedLocation && 
                location.Name != XmlTagEffectLocation && 
                location.Name != XmlTagLabelLocation && 
                location.Name != XmlTagAreaLocations)
                return locationGeoms;

            // ChildNodes also contains text, whitespace and comment nodes; the as-cast turns those
            // into null so they are skipped.
            foreach (XmlNode n in location.ChildNodes)
            {
                XmlElement locationChild = n as XmlElement;
                if (locationChild == null)
                    continue;
                switch (locationChild.Name)
                {
                    // Plain gml geometries get the location element's own name as their purpose,
                    // e.g. "akaava:sijainti", while the plan wrappers below build a three-level
                    // path instead. Child names not listed here add nothing.
                    case "gml:Point":
                        locationGeoms.AddRange(GmlXmlInterpreter.GetPoint(locationChild, location.Name));
                        break;
                    case "gml:Curve":
                        locationGeoms.AddRange(GmlXmlInterpreter.GetCurve(locationChild, location.Name));
                        break;
                    case "gml:LineString":
                        locationGeoms.AddRange(GmlXmlInterpreter.GetLineString(locationChild, location.Name));
                        break;
                    case "gml:Polygon":
                        locationGeoms.AddRange(GmlXmlInterpreter.GetPolygon(locationChild, location.Name));
                        break;
                    case "gml:PolyhedralSurface":
                        locationGeoms.AddRange(GmlXmlInterpreter.GetPolyhedralSurface(locationChild, location.Name));
                        break;
                    case XmlTagSideLine:
                        locationGeoms.AddRange(GetSideLine(locationChild));
                        break;
                    case XmlTagAreaLocation:
                        locationGeoms.AddRange(GetAreaLocation(locationChild));
                        break;
                    // Lets an area-locations element appear nested inside another location element
                    // as well as at the top level through HandleElement.
                    case XmlTagAreaLocations:
                        locationGeoms.AddRange(GetAreaLocations(locationChild));
                        break;
                    case XmlTagArea:
                        locationGeoms.AddRange(GetArea(locationChild));
                        break;
                }
            }
            
            return locationGeoms;
        }


        private static List<IGmlGeometry> GetAreaLocations(XmlElement areaLocations)
        {
            List<IGmlGeometry> areaLocationsGeoms = new List<IGmlGeometry>();
            // Only AlueSijainti children contribute; any other child name is passed over.
            if (areaLocations.Name != XmlTagAreaLocations)
                return areaLocationsGeoms;

            foreach (XmlElement areaLocationsChild in areaLocations.ChildNodes)
            {
                switch (areaLocationsChild.Name)
                {
                    case XmlTagAreaLocation:
                        areaLocationsGeoms.AddRange(GetAreaLocation(areaLocationsChild));
                        break;
                }
            }

            return areaLocationsGeoms;
        }

        /// <summary>
        /// Collects area polygons, side lines and reference points from one area location, in the
        /// order they appear.
        /// </summary>
        private static List<IGmlGeometry> GetAreaLocation(XmlElement areaLocation)
        {
            List<IGmlGeometry> areaLocationGeoms = new List<IGmlGeometry>();
            if (areaLocation.Name != XmlTagAreaLocation)
                return areaLocationGeoms;

            foreach (XmlElement areaLocationChild in areaLocation.ChildNodes)
            {
                switch (areaLocationChild.Name)
                {
                    case XmlTagArea:
                        areaLocationGeoms.AddRange(GetArea(areaLocationChild));
                        break;
                    case XmlTagSideLine:
                        areaLocationGeoms.AddRange(GetSideLine(areaLocationChild));
                        break;
                    case XmlTagReferencePoint:
                        areaLocationGeoms.AddRange(GetReferencePoint(areaLocationChild));
                        break;
                }
            }

            return areaLocationGeoms;
        }

        private static List<IGmlGeometry> GetArea(XmlElement area)
        {
 	        List<IGmlGeometry> areaGeoms = new List<IGmlGeometry>();
            if (area.Name != XmlTagArea)
                return areaGeoms;
            // The purpose string needs both a parent and a grandparent; without them the area
            // contributes nothing.
            if (area.ParentNode == null || area.ParentNode.ParentNode == null)
                return areaGeoms;
            // For an area reached through aluesijainti this gives
            // "akaava:aluesijainti/akaava:AlueSijainti/akaava:alue", so the geometry records the
            // path it was found under.
            string purpose = area.ParentNode.ParentNode.Name + "/" + area.ParentNode.Name + "/" + area.Name;

            foreach (XmlElement areaChild in area.ChildNodes)
            {
                // Only Polygon and PolyhedralSurface children are read; an area with neither
                // yields an empty list.
                if (areaChild.Name == "gml:Polygon")
                    areaGeoms.AddRange(GmlXmlInterpreter.GetPolygon(areaChild, purpose));
                if (areaChild.Name == "gml:PolyhedralSurface")
                    areaGeoms.AddRange(GmlXmlInterpreter.GetPolyhedralSurface(areaChild, purpose));
            }

            return areaGeoms;
        }

        private static List<IGmlGeometry> GetSideLine(XmlElement sideLine)
        {
            List<IGmlGeometry> sideLineGeoms = new List<IGmlGeometry>();
            if (sideLine.Name != XmlTagSideLine)
                return sideLineGeoms;
            // Same parent and grandparent requirement as GetArea; a side line without both is
            // dropped.
            if (sideLine.ParentNode == null || sideLine.ParentNode.ParentNode == null)
                return sideLineGeoms;
            string purpose = sideLine.ParentNode.ParentNode.Name + "/" + sideLine.ParentNode.Name + "/" + sideLine.Name;

            foreach (XmlElement sideLineChild in sideLine.ChildNodes)
            {
                // Curve and LineString are the only accepted side-line shapes; other children add
                // nothing.
                if (sideLineChild.Name == "gml:Curve")
                    sideLineGeoms.AddRange(GmlXmlInterpreter.GetCurve(sideLineChild, purpose));
                else if (sideLineChild.Name == "gml:LineString")
                    sideLineGeoms.AddRange(GmlXmlInterpreter.GetLineString(sideLineChild, purpose));
            }

            return sideLineGeoms;
        }

        private static List<IGmlGeometry> GetReferencePoint(XmlElement referencePoint)
        {
            List<IGmlGeometry> referencePointGeoms = new List<IGmlGeometry>();
            if (referencePoint.Name != XmlTagReferencePoint)
                return referencePointGeoms;
            if (referencePoint.ParentNode == null || referencePoint.ParentNode.ParentNode == null)
                return referencePointGeoms;
            string purpose = referencePoint.ParentNode.ParentNode.Name + "/" + referencePoint.ParentNode.Name + "/" + referencePoint.Name;

            foreach (XmlElement referencePointChild in referencePoint.ChildNodes)
            {
                // A fresh list for each child ensures index 0 is the first point read from this
                // child, not one left over from an earlier child.
                List<IGmlGeometry> pointGeoms = new List<IGmlGeometry>();
                if (referencePointChild.Name == "gml:Point")
                    pointGeoms.AddRange(GmlXmlInterpreter.GetPoint(referencePointChild, purpose));
                // Only that first geometry, and only if it is a GmlPoint3d, receives direction
                // attributes; any further geometries from the same GetPoint call are added without
                // them.
                if (pointGeoms.Count > 0 && pointGeoms[0] is GmlPoint3d)
                {
                    ((GmlPoint3d)pointGeoms[0]).SetAttributes(
                        GeneralXmlInterpreter.GetDirectionFromReferencePoint(referencePoint, 
                            XmlTagDirection,
                            XmlTagDirectionSub));
                }
                // Children other than gml:Point leave pointGeoms empty, so they add nothing here.
                referencePointGeoms.AddRange(pointGeoms);
            }

            return referencePointGeoms;
        }

    }
}
