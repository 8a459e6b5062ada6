/*
 * Builds and reads GML plan documents, writing AutoCAD drawing entities as features and parsing
 * GML geometry back into points, bulge-vertex curves and polygon rings. The constructor creates
 * the XmlDocument and registers the namespace prefixes. Create must run next: it writes the
 * declaration, picks one of two root elements and namespaces from its flag, and creates the
 * featureMembers container. AddFeatureMember then appends one feature per entity under that
 * container, turning polylines, MPolygons, block references, text and points into polygon, curve
 * or point geometry. The read methods take the nodes passed to them and convert GML elements back
 * into plane coordinates.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace AreaPlanningKuntaGml
{
    /// <summary>
    /// Basis for Yleiskaava XML
    /// </summary>
    class KuntaGmlDocument
    {
        /// <summary>
        /// Selects the geometry AddFeatureMember writes: Polygon goes to AddPolygon, Line to
        /// AddCurve and Point to AddPoint.
        /// </summary>
        internal enum GeometryType { Point, Line, Polygon }

        // Yleiskaavan alue merkintä on aina viivailmiö
        internal static readonly string YleiskaavaAlueName = "YleiskaavaAlue";
        /// <summary>
        /// Local name of the child element that holds a feature's geometry. AddFeatureMember fills
        /// it with a GML geometry element instead of text, and GetAttributes skips it.
        /// </summary>
        internal static readonly string GeometryAttributeName = "sijainti";
        /// <summary>
        /// These two prefixes are registered in the constructor. They are used both to create
        /// elements and in the XPath lookups of GetNode.
        /// </summary>
        internal static readonly string NsYkaava = "ykaava";
        internal static readonly string NsAkaava = "akaava";
        /// <summary>
        /// Invariant culture, so coordinates are always written and parsed with '.' as the decimal
        /// separator, whatever the machine's locale.
        /// </summary>
        private static readonly NumberFormatInfo nfi = NumberFormatInfo.InvariantInfo;
        /// <summary>
        /// A bulge is tan(θ/4) of a segment's included angle θ. Any magnitude at or below this
        /// limit is written as a straight segment, in either direction.
        /// </summary>
        private static readonly double bulgeArcLimit = 0.00001; // Bulge values less than this are considered lines 

        /// <summary>
        /// Set by Create. When it is null or blank, AddCoordsysAndDimensions writes no srsName.
        /// </summary>
        private string epsgCode;

        protected XmlDocument Doc { get; private set; }
        internal XmlElement Root { get; private set; }
        /// <summary>
        /// The gml:featureMembers element made by Create. It stays null until Create runs, and
        /// AddFeatureMember appends every feature to it.
        /// </summary>
        internal XmlElement Features { get; private set; }

        /// <summary>
        /// LookupNamespace in CreateElement and CreateAttribute can only resolve a prefix
        /// registered here. For any other prefix it returns null, and the element is created
        /// without a namespace URI.
        /// </summary>
        internal KuntaGmlDocument()
        {
            Doc = new XmlDocument();
            NamespaceManager = new XmlNamespaceManager(Doc.NameTable);
            NamespaceManager.AddNamespace("ows", "http://www.opengis.net/ows");
            NamespaceManager.AddNamespace("ogc", "http://www.opengis.net/ogc");
            NamespaceManager.AddNamespace("wfs", "http://www.opengis.net/wfs");
            NamespaceManager.AddNamespace("gml", "http://www.opengis.net/gml");
            NamespaceManager.AddNamespace("kanta", "http://www.kuntatietopalvelu.fi/gml/kantakartta");
            NamespaceManager.AddNamespace(NsAkaava, "http://www.kuntatietopalvelu.fi/gml/asemakaava");
            NamespaceManager.AddNamespace(NsYkaava, "http://www.kuntatietopalvelu.fi/gml/yleiskaava");
            NamespaceManager.AddNamespace("yht", "http://www.kuntatietopalvelu.fi/gml/yhteiset");
            NamespaceManager.AddNamespace("ktjkiiwfs", "http://xml.nls.fi/ktjkiiwfs/2010/02");
        }

        /// <summary>
        /// Call this once on a new instance, before any AddFeatureMember, because it sets Root,
        /// Features and the EPSG code that later writes depend on.
        /// </summary>
        public void Create(bool isGeneralPlan, string epsgCode)
        {
            this.epsgCode = epsgCode;
            // The XML declaration has to be the document's first node, so it is appended before
            // the root element.
            Doc.AppendChild(Doc.CreateXmlDeclaration("1.0", "UTF-8", ""));
            Root = isGeneralPlan ?
                CreateElement(null, "Yleiskaava", NsYkaava) :
                CreateElement(null, "AsemakaavaAineisto", NsAkaava);
            Doc.AppendChild(Root);

            // Namespace declarations are attributes in this reserved namespace; XmlDocument
            // requires it for any attribute with the xmlns prefix.
            string xmlnsUri = "http://www.w3.org/2000/xmlns/";

            // Create xsi namespace
            string xsiStr = "http://www.w3.org/2001/XMLSchema-instance";
            XmlAttribute xsi = Doc.CreateAttribute("xmlns", "xsi", xmlnsUri);
            xsi.Value = xsiStr;
            Doc.DocumentElement.SetAttributeNode(xsi);
            // Create gml namespace
            XmlAttribute gml = Doc.CreateAttribute("xmlns", "gml", xmlnsUri);
            gml.Value = "http://www.opengis.net/gml";
            Doc.DocumentElement.SetAttributeNode(gml);
            // Create yht namespace
            XmlAttribute yhteiset = Doc.CreateAttribute("xmlns", "yht", xmlnsUri);
            yhteiset.Value = "http://www.kuntatietopalvelu.fi/gml/yhteiset";
            Doc.DocumentElement.SetAttributeNode(yhteiset);
            // Create yleiskaava/asemakaava namespace, these can't be created in the element creation method
            string xmlns = isGeneralPlan ? NsYkaava : NsAkaava;
            string xmlnsUrl = "http://www.kuntatietopalvelu.fi/gml/" + (isGeneralPlan ? "yleiskaava" : "asemakaava");
            XmlAttribute specialNs = Doc.CreateAttribute("xmlns", xmlns, xmlnsUri);
            specialNs.Value = xmlnsUrl;
            Doc.DocumentElement.SetAttributeNode(specialNs);

            // Create schemaLocation
            XmlAttribute schemaLocation = Doc.CreateAttribute("xsi", "schemaLocation", xsiStr);
            schemaLocation.Value = xmlnsUrl + " " +
                (isGeneralPlan ? "http://www.kuntatietopalvelu.fi/gml/yleiskaava/1.0.6/yleiskaava.xsd" : "http://www.kuntatietopalvelu.fi/gml/asemakaava/2.1.3/asemakaava.xsd");
            Doc.DocumentElement.SetAttributeNode(schemaLocation);

            // Create xlink namespace
            XmlAttribute xlink = Doc.CreateAttribute("xmlns", "xlink", xmlnsUri);
            xlink.Value = "http://www.w3.org/1999/xlink";
            Doc.DocumentElement.SetAttributeNode(xlink);

            // Every feature written later becomes a child of this container.
            Features = CreateGmlElement(Root, "featureMembers");
        }

        public XmlNamespaceManager NamespaceManager { get; private set; }

        /// <summary>
        /// The relative XPath matches only direct children of parentNode. The result is null when
        /// the parent is null or when no child matches.
        /// </summary>
        internal XmlNode GetNode(XmlNode parentNode, string name, string namespacePrefix = "gml")
        {
            if (parentNode == null) return null;
            return parentNode.SelectSingleNode($"{namespacePrefix}:{name}", NamespaceManager);
        }

        /// <summary>
        /// Returns the first child of the sijainti element, which is where AddFeatureMember puts
        /// the geometry element, such as Polygon, Curve or Point.
        /// </summary>
        internal XmlNode GetGeometryNode(XmlNode parentNode)
        {
            return GetNode(parentNode, GeometryAttributeName, NsYkaava)?.FirstChild;
        }

        /// <summary>
        /// Searches only the direct children of the document element.
        /// </summary>
        internal XmlNode GetMetadataNode()
        {
            return GetNode(Doc.DocumentElement, "toimituksenTiedottieto", NsYkaava);
        }

        /// <summary>
        /// Returns null for a null parent; otherwise a list, which may be empty.
        /// </summary>
        internal XmlNodeList GetNodes(XmlNode parentNode, string name)
        {
            if (parentNode == null) return null;
            return parentNode.SelectNodes($"gml:{name}", NamespaceManager);
        }

        // If document wasn't built by Elvito, return nodes with member tag instead
        internal XmlNodeList GetFeatures()
        {
            XmlNodeList featureMembers = GetNodes(Doc.DocumentElement, "featureMembers");
            // When no featureMembers container exists, this returns the featureMember elements
            // directly under the root, each wrapping one feature. Otherwise it returns the
            // children of the first container.
            if (featureMembers != null && featureMembers.Count == 0) return GetNodes(Doc.DocumentElement, "featureMember");
            return featureMembers.Item(0).ChildNodes;
        }

        /// <summary>
        /// Maps each child's local name to its text, skipping the geometry element. The namespace
        /// is ignored, so children with the same local name collide and the last one wins. A null
        /// parent yields an empty dictionary.
        /// </summary>
        internal Dictionary<string, string> GetAttributes(XmlNode parentNode)
        {
            Dictionary<string, string> attributes = new Dictionary<string, string>();
            if (parentNode == null) return attributes;
            foreach (XmlNode node in parentNode.ChildNodes)
            {
                string name = node.LocalName;
                if (name == GeometryAttributeName) continue;
                attributes[name] = node.InnerText;
            }
            return attributes;
        }

        /// <summary>
        /// Resolves the namespace URI from the prefix. The element is attached only when a parent
        /// is given, which is how Create builds Root before appending it to the document.
        /// </summary>
        internal XmlElement CreateElement(XmlElement parent, string elementName, string namespacePrefix)
        {
            XmlElement elem = Doc.CreateElement(namespacePrefix, elementName, NamespaceManager.LookupNamespace(namespacePrefix));
            if (parent != null) parent.AppendChild(elem);
            // No else branch for root, should be created in the constructor
            return elem;
        }

        /// <summary>
        /// Blank or whitespace values produce no element and return null, so callers must allow for
        /// a missing element.
        /// </summary>
        internal XmlElement CreateElement(XmlElement parent, string elementName, string namespacePrefix, string value)
        {
            if (string.IsNullOrWhiteSpace(value)) return null;

            var elem = CreateElement(parent, elementName, namespacePrefix);
            if (elem != null) elem.InnerText = value;
            return elem;
        }

        internal XmlElement CreateGmlElement(XmlElement parent, string elementName)
        {
            return CreateElement(parent, elementName, "gml");
        }

        /// <summary>
        /// Adds a non-standard, faster way to insert geometry form with tags of the same basic type (ykaava only)
        /// </summary>
        /// <param name="markingNodeName">Usually kaavamerkinta or kaavaMaarays</param>
        internal void AddFeatureMember(string featureName, GeometryType xmlGeometryType, Entity entity, string markingNodeName, string marking, string markingText, string regulation)
        {
            // The list order is the order of the feature's child elements in the output. Here the
            // geometry comes after kaavamerkinta, and the optional vaikutusalue and the marking
            // follow it.
            var attributes = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("maaraysOhjeellinenKytkin", "false"),
                new KeyValuePair<string, string>("sijaintiOhjeellinenKytkin", "false"),
                new KeyValuePair<string, string>("merkintaaKoskevaMaarays", regulation?.Replace(@"\n", "\n")),
                new KeyValuePair<string, string>("kaavamerkinta", markingText),
                new KeyValuePair<string, string>(GeometryAttributeName, string.Empty) // empty value so the attribute gets included
            };
            if (xmlGeometryType != GeometryType.Polygon) attributes.Add(new KeyValuePair<string, string>("vaikutusalue", "NaN")); // Also not standard, but required if geometry isn't polygon          
            // The marking is always added as the last child element.
            attributes.Add(new KeyValuePair<string, string>(markingNodeName, marking));
            AddFeatureMember(featureName, xmlGeometryType, entity, attributes);
        }

        /// <summary>
        /// Adds a Reitit supported member, which has all the required attributes
        /// </summary>
        internal void AddFeatureMember(string featureName, GeometryType xmlGeometryType, Entity entity, List<KeyValuePair<string, string>> attributes)
        {
            // The gml:id joins the feature name and the entity handle; for example, feature "Alue"
            // with handle 2A gives "Alue-2A". Ids are unique only if each entity is added once per
            // feature name.
            XmlElement featureElem = CreateElement(Features, featureName, NsYkaava);
            AddAttribute(featureElem, "id", "gml", $"{featureName}-{entity.Handle.ToString()}");
            foreach (KeyValuePair<string, string> pair in attributes)
            {
                // An element is created for every pair, including empty values, unlike the value
                // overload of CreateElement.
                XmlElement attElem = CreateElement(featureElem, pair.Key, NsYkaava);
                if (pair.Key == GeometryAttributeName)
                {
                    // AddCurve and AddPoint return null for unsupported entity types;
                    // AddCoordsysAndDimensions then does nothing and sijainti stays empty.
                    // AddPolygon returns a Polygon with no rings for entities other than Polyline
                    // or MPolygon.
                    XmlElement geometryElem = xmlGeometryType == GeometryType.Polygon ? AddPolygon(attElem, entity) : xmlGeometryType == GeometryType.Line ? AddCurve(attElem, entity) : AddPoint(attElem, entity);
                    AddCoordsysAndDimensions(geometryElem);
                }
                else
                {
                    // All non-geometry pairs are written as plain text content.
                    attElem.InnerText = pair.Value;
                }
            }
        }

        /// <summary>
        /// Uses the XPath attribute axis without a namespace manager. A missing attribute returns
        /// null.
        /// </summary>
        internal static string ReadAttribute(XmlNode parentNode, string attributeName)
        {
            var attributeNode = parentNode.SelectSingleNode("@" + attributeName);
            return (attributeNode as XmlAttribute)?.Value;
        }

        /// <summary>
        /// Keys are qualified names including any prefix, for example "gml:id".
        /// </summary>
        internal static Dictionary<string, string> ReadAttributes(XmlNode node)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>(node.Attributes.Count);
            foreach (XmlAttribute attr in node.Attributes)
            {
                dict[attr.Name] = attr.Value;
            }
            return dict;
        }

        /// <summary>
        /// With a null prefix the attribute is unqualified and has no namespace; this is how
        /// srsDimension and srsName are written.
        /// </summary>
        internal XmlAttribute CreateAttribute(XmlElement element, string attributeName, string namespacePrefix)
        {
            XmlAttribute att = namespacePrefix == null ? Doc.CreateAttribute(attributeName) : Doc.CreateAttribute(namespacePrefix, attributeName, NamespaceManager.LookupNamespace(namespacePrefix));
            if (element != null) element.Attributes.Append(att);
            return att;
        }

        /// <summary>
        /// Only a null value skips the attribute; an empty string is still written.
        /// </summary>
        internal void AddAttribute(XmlElement element, string attributeName, string namespacePrefix, string attributeValue)
        {
            if (attributeValue == null) return;
            XmlAttribute att = CreateAttribute(element, attributeName, namespacePrefix);
            att.Value = attributeValue;
        }

        /// <summary>
        /// Polyline and MPolygon only partly define a polygon
        /// </summary>
        /// <returns>The element that contains the point data, use this for adding coordinate attributes</returns>
        private XmlElement AddPolygon(XmlElement parent, Entity ent)
        {
            // A LinearRing can hold only straight positions. When any segment is an arc, the rings
            // go inside PolyhedralSurface/polygonPatches/PolygonPatch instead, using Ring elements
            // made of curves. Returning root lets the caller put the SRS attributes on the
            // outermost geometry element. GetPolygon accepts both layouts.
            bool hasArcs = HasArcs(ent);
            XmlElement polygon = null;
            XmlElement root = null;
            if (hasArcs)
            {
                root = CreateGmlElement(parent, "PolyhedralSurface");
                XmlElement polygonPatches = CreateGmlElement(root, "polygonPatches");
                polygon = CreateGmlElement(polygonPatches, "PolygonPatch");
            }
            else
            {
                polygon = CreateGmlElement(parent, "Polygon");
                root = polygon;
            }
            // A Polyline always gives one exterior ring with no holes.
            if (ent is Polyline pline)
            {
                AddPolygonRing(polygon, pline, hasArcs);
            }
            else if (ent is MPolygon mPolygon)
            {
                AddPolygonRings(polygon, mPolygon, hasArcs);
            }
            return root;
        }

        private void AddPolygonRing(XmlElement polygon, Polyline pline, bool hasArcs)
        {
            XmlElement exterior = CreateGmlElement(polygon, "exterior");
            XmlElement ring = CreateGmlElement(exterior, hasArcs ? "Ring" : "LinearRing");
            if (hasArcs)
            {
                // AddCurveSegments draws each segment with the bulge of its starting vertex. The
                // copy of vertex 0 appended below therefore lets the last real vertex's bulge
                // shape the closing segment; the copy's own bulge is never read.
                List<BulgeVertex> vertices = new List<BulgeVertex>(pline.NumberOfVertices);
                for (int b = 0; b < pline.NumberOfVertices; b++)
                {
                    vertices.Add(new BulgeVertex(pline.GetPoint2dAt(b), pline.GetBulgeAt(b)));
                }
                if (pline.Closed) vertices.Add(new BulgeVertex(pline.GetPoint2dAt(0), 0)); // the ring closes at its first point
                AddCurveSegments(ring, vertices);
            }
            else
            {
                // The first position is repeated as a closing position only when the polyline is
                // marked Closed.
                AddPositions(ring, pline);
            }
        }

        private void AddPolygonRings(XmlElement polygon, MPolygon mPolygon, bool hasArcs)
        {
            // Applies the same filters as HasArcs, skipping annotation loops and loops with fewer
            // than 3 vertices, so the arc decision matches the loops that are written. Only
            // interior loops become holes, and every other loop is written as a separate exterior.
            for (int b = 0; b < mPolygon.NumMPolygonLoops; b++)
            {
                var dir = mPolygon.GetLoopDirection(b);
                if (dir == LoopDirection.Annotation) continue;
                var loop = mPolygon.GetMPolygonLoopAt(b);
                if (loop.Count < 3) continue;
                bool hole = mPolygon.GetLoopDirection(b) == LoopDirection.Interior;
                XmlElement hatchPolygonElem = CreateGmlElement(polygon, hole ? "interior" : "exterior");
                XmlElement ringElem = CreateGmlElement(hatchPolygonElem, hasArcs ? "Ring" : "LinearRing");
                List<BulgeVertex> vertices = new List<BulgeVertex>(loop.Count);
                foreach (BulgeVertex v in loop)
                {
                    vertices.Add(v);
                }
                if (hasArcs)
                {
                    AddCurveSegments(ringElem, vertices);
                }
                else
                {
                    AddPositions(ringElem, vertices.Select(x => x.Vertex).ToList());
                }
            }
        }

        /// <summary>
        /// Block references and text become short direction lines. Other entity types return null.
        /// </summary>
        private XmlElement AddCurve(XmlElement parent, Entity ent)
        {
            if (ent is Polyline pline)
            {
                return AddCurve(parent, pline);
            }
            else if (ent is BlockReference bRef)
            {
                return AddCurve(parent, bRef);
            }
            else if (ent is DBText text)
            {
                return AddCurve(parent, text);
            }
            return null;
        }

        private XmlElement AddCurve(XmlElement parent, Polyline pline)
        {
            // Fewer than two vertices cannot form a line, so the position is logged and no
            // geometry is written.
            if (pline.NumberOfVertices < 2)
            {
                var point = pline.GetPoint2dAt(0);
                Drawing.WriteLine("Polyline has less than 2 points at : {0},{1}", point.X, point.Y);
                return null;
            }
            else if (HasArcs(pline)) // Arc needs special curve containing several points
            {
                XmlElement curveElem = CreateGmlElement(parent, "Curve");
                XmlElement segElem = CreateGmlElement(curveElem, "segments");

                Point2d curPoint = pline.GetPoint2dAt(0);
                double curBulge = pline.GetBulgeAt(0);
                // A closed polyline gets one extra pass, and the modulo wraps its next point to
                // vertex 0. For example, with 4 vertices b runs 1 to 4, and b = 4 draws the
                // segment from vertex 3 back to vertex 0.
                for (int b = 1; b < pline.NumberOfVertices + (pline.Closed ? 1 : 0); b++)
                {
                    Point2d nextPoint = pline.GetPoint2dAt(b % pline.NumberOfVertices);
                    if (IsArc(curBulge)) // Arc or line
                    {
                        // Get arc midpoint, can't give direct use of bulge
                        double dist1 = pline.GetDistAtPoint(new Point3d(curPoint.X, curPoint.Y, 0));
                        // The point after the closing segment is vertex 0, at distance 0, so the
                        // total length is used instead. For example, with length 10 and the last
                        // vertex at distance 7, the arc midpoint is taken at 8.5.
                        double dist2 = b == pline.NumberOfVertices ? pline.Length : pline.GetDistAtPoint(new Point3d(nextPoint.X, nextPoint.Y, 0));
                        Point3d mid = pline.GetPointAtDist((dist1 + dist2) / 2);
                        AddArc(segElem, curPoint, new Point2d(mid.X, mid.Y), nextPoint);
                    }
                    else
                    {
                        AddLineString(segElem, curPoint, nextPoint, true);
                    }
                    curPoint = nextPoint;
                    // The bulge stored at a vertex shapes the segment that starts at that vertex.
                    curBulge = pline.GetBulgeAt(b % pline.NumberOfVertices);
                }
                return curveElem;
            }
            else // Just straight lines, we can combine this to a simple linestring, which seems to be more widely supported
            {
                // A single LineString lists every vertex, and a closed polyline also repeats its
                // first point.
                return AddLineString(parent, pline);
            }
        }

        /// <summary>
        /// Writes Ring &gt; curveMember &gt; Curve &gt; segments, turning each vertex pair into an
        /// Arc or a LineStringSegment. The arc midpoint is found from the bulge: the sagitta is
        /// bulge times half the chord, placed perpendicular to the chord's midpoint. With fewer
        /// than two vertices nothing is written and null is returned.
        /// </summary>
        private XmlElement AddCurveSegments(XmlElement ring, List<BulgeVertex> vertices)
        {
            if (!vertices.Any()) return null;
            if (vertices.Count < 2)
            {
                var point = vertices.First().Vertex;
                Drawing.WriteLine("Polyline has less than 2 points at : {0},{1}", point.X, point.Y);
                return null;
            }
            XmlElement curveElem = CreateGmlElement(ring, "curveMember");
            XmlElement surfaceElem = CreateGmlElement(curveElem, "Curve");
            XmlElement segElem = CreateGmlElement(surfaceElem, "segments");

            Point2d curPoint = vertices.First().Vertex;
            double curBulge = vertices.First().Bulge;
            foreach (BulgeVertex v2d in vertices.Skip(1))
            {
                Point2d nextPoint = v2d.Vertex;
                if (IsArc(curBulge)) // Arc or line
                {
                    // Worked example: chord from (0,0) to (2,0) with bulge 1 gives a half-chord of
                    // (1,0). (-1,0) rotated by 90° is (0,-1), so the midpoint is (1,-1). That is
                    // the counter-clockwise half circle below the chord.
                    Vector2d nextOffset = (nextPoint - curPoint) / 2.0; // offset from center vector to arc
                    // Vector in normal space
                    Vector2d arcOffsetVector = ((new Vector2d(1.0, 0.0) * (-curBulge) * nextOffset.Length).RotateBy(nextOffset.Angle + Math.PI / 2));
                    // Transform to ECS
                    Point2d arcMidpoint = curPoint + nextOffset + arcOffsetVector;
                    AddArc(segElem, curPoint, arcMidpoint, nextPoint);
                }
                else
                {
                    AddLineString(segElem, curPoint, nextPoint, true);
                }
                curPoint = nextPoint;
                // The bulge of the last vertex is carried forward but never used, because no
                // segment follows it.
                curBulge = v2d.Bulge;
            }
            return surfaceElem;
        }

        /// <summary>
        /// A block reference is written as a one-unit line from its insertion point in the
        /// direction of its rotation. For example, position (10,5) with rotation π/2 gives (10,5)
        /// to (10,6).
        /// </summary>
        private XmlElement AddCurve(XmlElement parent, BlockReference bRef)
        {
            Point3d p = bRef.Position;
            Point2d p2 = new Point2d(p.X, p.Y);
            Vector2d pos = new Vector2d(1, 0);
            pos = pos.RotateBy(bRef.Rotation);
            return AddLineString(parent, p2, p2 + pos);
        }

        private XmlElement AddCurve(XmlElement parent, DBText text)
        {
            // Text that is not default-aligned is positioned by its alignment point, the same
            // point AddPoint uses.
            Point3d p = text.IsDefaultAlignment ? text.Position : text.AlignmentPoint;
            Point2d p2 = new Point2d(p.X, p.Y);
            Vector2d pos = new Vector2d(1, 0);
            pos = pos.RotateBy(text.Rotation);
            return AddLineString(parent, p2, p2 + pos);
        }

        internal XmlElement AddLineString(XmlElement parent, Point2d pt1, Point2d pt2, bool isSegment = false)
        {
            // Inside a Curve's segments the element must be a LineStringSegment; a standalone line
            // is a LineString.
            XmlElement lineString = CreateGmlElement(parent, isSegment ? "LineStringSegment" : "LineString");
            AddPos(lineString, pt1);
            AddPos(lineString, pt2);
            return lineString;
        }

        internal XmlElement AddArc(XmlElement parent, Point2d pt1, Point2d pt2, Point2d pt3)
        {
            XmlElement arc = CreateGmlElement(parent, "Arc");
            AddPos(arc, pt1);
            AddPos(arc, pt2);
            AddPos(arc, pt3);
            return arc;
        }

        /// <summary>
        /// Writes X and Y with three decimals in invariant format and drops any Z. For example,
        /// (1234.56789, 0.5) is written as "1234.568 0.500".
        /// </summary>
        internal void AddPos(XmlElement parent, Point2d pt)
        {
            XmlElement elem = CreateGmlElement(parent, "pos");
            elem.InnerText = string.Format(nfi, "{0:F3} {1:F3}", pt.X, pt.Y);
        }

        internal XmlElement AddLineString(XmlElement parent, Polyline pline, bool isSegment = false)
        {
            XmlElement lineString = CreateGmlElement(parent, isSegment ? "LineStringSegment" : "LineString");
            AddPositions(lineString, pline);
            return lineString;
        }

        /// <summary>
        /// Copies the 2D vertices and passes the Closed flag as the closing-point request.
        /// </summary>
        internal void AddPositions(XmlElement parent, Polyline pline)
        {
            List<Point2d> pts = new List<Point2d>(pline.NumberOfVertices);
            for (int k = 0; k < pline.NumberOfVertices; k++)
            {
                pts.Add(pline.GetPoint2dAt(k));
            }
            AddPositions(parent, pts, pline.Closed);
        }

        internal void AddPositions(XmlElement parent, List<Point2d> pts, bool addClosingPoint = false)
        {
            // A closed ring needs at least 3 points and an open line at least 2. Shorter input
            // writes no positions and leaves the parent empty.
            if (pts == null || pts.Count < (addClosingPoint ? 3 : 2)) return;
            foreach (Point2d pt in pts)
            {
                AddPos(parent, pt);
            }
            // Repeats the first point object itself, so the closing position prints exactly as the
            // first one does.
            if (addClosingPoint) AddPos(parent, pts[0]); // pos needs to be exactly the same for closing the polygon
            return;
        }

        /// <summary>
        /// srsDimension is always 2, to match the two coordinates AddPos writes. A null element is
        /// ignored, which covers entities that produced no geometry.
        /// </summary>
        internal void AddCoordsysAndDimensions(XmlElement geometryElem)
        {
            if (geometryElem == null) return;
            AddAttribute(geometryElem, "srsDimension", null, "2");
            if (!string.IsNullOrWhiteSpace(epsgCode))
            {
                AddAttribute(geometryElem, "srsName", null, $"http://www.opengis.net/def/crs/EPSG/0/{epsgCode}");
            }
        }

        /// <summary>
        /// Picks each entity's reference point: the point position, the block's insertion point,
        /// the text's anchor or the polyline's start point. Other types return null.
        /// </summary>
        internal XmlElement AddPoint(XmlElement parent, Entity ent)
        {
            if (ent is DBPoint dbPoint)
            {
                return AddPoint(parent, dbPoint.Position);
            }
            else if (ent is BlockReference bRef)
            {
                return AddPoint(parent, bRef.Position);
            }
            else if (ent is DBText text)
            {
                return AddPoint(parent, text.IsDefaultAlignment ? text.Position : text.AlignmentPoint);
            }
            else if (ent is Polyline pLine)
            {
                // all should be good since point is only used when the original is defpoints
                return AddPoint(parent, pLine.StartPoint);
            }
            return null;
        }

        /// <summary>
        /// Z is dropped because all written coordinates are planar.
        /// </summary>
        internal XmlElement AddPoint(XmlElement parent, Point3d pt)
        {
            return AddPoint(parent, new Point2d(pt.X, pt.Y));
        }

        internal XmlElement AddPoint(XmlElement parent, Point2d pt)
        {
            XmlElement ptElem = CreateGmlElement(parent, "Point");
            AddPos(ptElem, pt);
            return ptElem;
        }

        /// <summary>
        /// Returns at the first arc segment found. Entities that are neither Polyline nor MPolygon
        /// always count as having no arcs.
        /// </summary>
        private bool HasArcs(Entity ent)
        {
            bool hasArcs = false;
            if (ent is Polyline pline)
            {
                for (int b = 0; b < pline.NumberOfVertices; b++)
                {
                    if (IsArc(pline.GetBulgeAt(b)))
                    {
                        return true;
                    }
                }
            }
            else if (ent is MPolygon mPolygon)
            {
                for (int b = 0; b < mPolygon.NumMPolygonLoops; b++)
                {
                    var dir = mPolygon.GetLoopDirection(b);
                    if (dir == LoopDirection.Annotation) continue;
                    var loop = mPolygon.GetMPolygonLoopAt(b);
                    if (loop.Count < 3) continue;
                    foreach (BulgeVertex v in loop)
                    {
                        if (IsArc(v.Bulge))
                        {
                            return true;
                        }
                    }
                }
            }
            return hasArcs;
        }

        private bool IsArc(double bulge)
        {
            // The absolute value makes clockwise (negative) bulges count too. For example, -0.5 is
            // an arc and 0.000005 is a line.
            return Math.Abs(bulge) > bulgeArcLimit;
        }

        /// <summary>
        /// Returns rings as lists of curves, with the exterior first and the interiors after it. It
        /// walks down first children until it reaches a Polygon or PolygonPatch, so a
        /// PolyhedralSurface wrapper is accepted. A null node gives null; anything else without a
        /// polygon or exterior gives an empty list.
        /// </summary>
        internal List<List<GeometryCurve>> GetPolygon(XmlNode polygonNode)
        {
            if (polygonNode == null) return null;

            var polygon = new List<List<GeometryCurve>>();

            while (polygonNode.HasChildNodes && !IsPolygonNode(polygonNode))
            {
                polygonNode = polygonNode.FirstChild;
            }

            if (!IsPolygonNode(polygonNode)) return polygon;
            
            List<GeometryCurve> exterior = null;
            foreach (XmlNode extNode in polygonNode.ChildNodes)
            {
                // Only the first ring of each exterior element is kept, and a later exterior
                // replaces an earlier one.
                bool isExterior = extNode.LocalName == "exterior";
                foreach (XmlNode ringNode in extNode.ChildNodes) // typically single ring per ext/int
                {
                    var ring = GetRingCurves(ringNode);
                    if (isExterior)
                    {
                        exterior = ring; // store exterior for last
                        break;
                    }
                    else
                    {
                        polygon.Add(ring);
                    }
                }
            }
            if (exterior == null) return new List<List<GeometryCurve>>();
            polygon.Insert(0, exterior);
            return polygon;
        }

        private bool IsPolygonNode(XmlNode node)
        {
            return node.LocalName == "Polygon" || node.LocalName == "PolygonPatch";
        }

        /// <summary>
        /// Returns bulge vertices for LineString, Arc or Curve nodes. A Curve is flattened by
        /// recursing into each segment in order. Other node names and a null node give an empty
        /// list.
        /// </summary>
        internal List<BulgeVertex> GetCurve(XmlNode curveNode)
        {
            if (curveNode == null) return new List<BulgeVertex>();

            // This will cover LineString
            if (curveNode.LocalName.StartsWith("LineString") || curveNode.LocalName.StartsWith("Arc"))
            {
                return GetGeometryCurve(curveNode).BulgeVertices;
            }

            var vertices = new List<BulgeVertex>();
            // Only one Arc per curve
            XmlNode arcNode = null;
            if (curveNode.LocalName == "Curve" && curveNode.FirstChild?.LocalName == "segments")
            {
                foreach (XmlNode curSeg in curveNode.FirstChild.ChildNodes)
                {
                    var curvePts = GetCurve(curSeg);
                    // Remove possible duplicates when combining curves
                    if (curvePts.Count > 1 && vertices.Any() && 
                        curvePts[0].Vertex.GetDistanceTo(vertices.Last().Vertex) < 0.0001)
                    {
                        // When a segment starts within 0.0001 of where the previous one ended, the
                        // earlier vertex is dropped and the new segment's first vertex is kept, so
                        // the shared point appears once.
                        vertices.RemoveAt(vertices.Count - 1);
                    }
                    vertices.AddRange(curvePts);
                }
            }
            else if (curveNode.LocalName == "Arc")
            {
                arcNode = curveNode;
            }
            if (arcNode != null)
            {
                var curveGeometry = GetGeometryCurve(arcNode);
                if (curveGeometry?.IsValid == true)
                {
                    vertices.AddRange(curveGeometry.BulgeVerticesExceptLast);
                }
            }
            return vertices;
        }

        /// <summary>
        /// A Point gives at most one point, and only if it parses. A LineString gives all of its
        /// positions, and any other node gives an empty list.
        /// </summary>
        internal List<Point2d> GetPoints(XmlNode pointNode)
        {
            var points = new List<Point2d>();
            if (pointNode == null) return points;
            if (pointNode.LocalName == "Point")
            {
                Point2d? point = ReadPoint2d(pointNode);
                if (point != null)
                {
                    points.Add(point.Value);
                }
            }
            else if (pointNode.LocalName == "LineString")
            {
                points = GetGeometryCurve(pointNode).Pts;
            }
            return points;
        }

        /// <summary>
        /// A LinearRing becomes a single curve of all its positions. For other rings, each
        /// curveMember's first child is expanded into segment curves, and other children are
        /// ignored.
        /// </summary>
        private List<GeometryCurve> GetRingCurves(XmlNode ringNode)
        {
            var curves = new List<GeometryCurve>();
            if (ringNode == null) return curves;
            if (ringNode.LocalName == "LinearRing")
            {
                curves.Add(GetGeometryCurve(ringNode));
                return curves;
            }

            // Should only contain arcs
            foreach (XmlNode segmentNode in ringNode.ChildNodes)
            {
                if (segmentNode.LocalName != "curveMember") continue;
                curves.AddRange(GetCurveSegments(segmentNode.FirstChild));
            }

            return curves;
        }

        /// <summary>
        /// A Curve whose children are pos elements is read as one curve. Otherwise each child of
        /// its segments elements becomes a curve, and curves that fail IsValid are dropped.
        /// </summary>
        private List<GeometryCurve> GetCurveSegments(XmlNode curveNode)
        {
            var curves = new List<GeometryCurve>();
            if (!curveNode?.HasChildNodes ?? true) return curves; // empty

            // No segments node
            if (curveNode.FirstChild.LocalName == "pos")
            {
                return new List<GeometryCurve>() { GetGeometryCurve(curveNode) };
            }
            foreach (XmlNode segmentsNode in curveNode.ChildNodes)
            {
                if (segmentsNode.LocalName != "segments") continue;
                foreach (XmlNode segNode in segmentsNode.ChildNodes)
                {
                    var curve = GetGeometryCurve(segNode);
                    if (curve?.IsValid == true)
                    {
                        curves.Add(curve);
                    }
                }
            }
            return curves;
        }

        /// <summary>
        /// Collects pos and posList children in document order and allows them to be mixed; a pos
        /// that fails to parse is skipped. Only an element named Arc is marked as an arc.
        /// </summary>
        private GeometryCurve GetGeometryCurve(XmlNode node)
        {
            if (node == null) return null;
            List<Point2d> points = new List<Point2d>();
            bool isArc = node.LocalName == "Arc";
            foreach (XmlNode coordsNode in node.ChildNodes)
            {
                if (coordsNode.LocalName == "pos")
                {
                    Point2d? pt = ReadPoint2d(coordsNode);
                    if (pt != null) points.Add(pt.Value);
                }
                else if (coordsNode.LocalName == "posList")
                {
                    points.AddRange(ReadPoints(coordsNode));
                }
            }
            return new GeometryCurve(points, isArc);
        }

        // Gml might not be consistent regarding number of dimensions in posList/pos
        private Point2d? ReadPoint2d(XmlNode posNode)
        {
            // Uses the first two numbers, so a third coordinate is ignored. Fewer than two
            // numbers, or a value that fails to parse, gives null.
            string[] coords = ReadCoords(posNode);
            if (coords.Length < 2) return null;
            var x = ReadDouble(coords[0]);
            var y = ReadDouble(coords[1]);
            if (x != null && y != null)
            {
                return new Point2d(x.Value, y.Value);
            }
            return null;
        }

        /// <summary>
        /// Groups numbers into tuples of the srsDimension size and keeps X and Y from each. For
        /// example, "1 2 3 4 5 6" gives (1,2),(4,5) in 3D and three points in 2D. An unparseable
        /// number empties the whole result, and a trailing partial tuple is dropped.
        /// </summary>
        private List<Point2d> ReadPoints(XmlNode posNode, int numDimensions = 0)
        {
            if (numDimensions == 0)
            {
                numDimensions = GetNumPosDimensions(posNode);
            }
            if (numDimensions != 2 && numDimensions != 3)
            {
                return new List<Point2d>();
            }
            var coords = ReadCoords(posNode);
            List<Point2d> points = new List<Point2d>(coords.Length / numDimensions);
            int i = 0;
            double[] curPoint = new double[numDimensions];
            foreach (string str in coords)
            {
                var num = ReadDouble(str);
                if (num == null) return new List<Point2d>();
                curPoint[i++] = num.Value;
                if (i == numDimensions)
                {
                    i = 0;
                    points.Add(new Point2d(curPoint[0], curPoint[1]));
                }
            }
            return points;
        }

        /// <summary>
        /// Uses the nearest srsDimension found on the node or any ancestor. A value that is present
        /// but not an integer returns 0, which ReadPoints treats as unsupported.
        /// </summary>
        private int GetNumPosDimensions(XmlNode posNode)
        {
            XmlNode parent = posNode;
            while (parent != null)
            {
                XmlAttribute att = parent.Attributes?["srsDimension"];
                if (att != null)
                {
                    int dim;
                    if (int.TryParse(att.Value, out dim))
                    {
                        return dim;
                    }
                    return 0;
                }
                parent = parent.ParentNode;
            }
            return 2; // srsDimension is optional in GML: without it the positions are plane coordinates, as this document writes them
        }

        private string[] ReadCoords(XmlNode posNode)
        {
            // Splits on space characters only and removes empty entries caused by repeated spaces.
            return posNode.InnerText.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        }

        private double? ReadDouble(string str)
        {
            if (double.TryParse(str, NumberStyles.Any, nfi, out double num))
            {
                // NaN is treated like an unparseable value, so it never becomes a coordinate.
                if (!double.IsNaN(num)) return num;
            }
            return null;
        }
    }
}
