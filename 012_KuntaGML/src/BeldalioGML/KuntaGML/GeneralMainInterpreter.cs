/*
 * Builds a tree of KuntaGmlObject nodes from drawing geometry, and reads mapping attributes from
 * XML into ReverseMappingObject settings. AddEntry takes one GeometryPacket and works out its
 * layer through the layer-name delegate. It picks a reverse mapping through
 * GetProperReverseMappingObject, then walks the mapping name's '/'-separated path with
 * GetOrAddNextLevelObject or GetOrAddPolygon, creating or reusing nodes under the caller's root.
 * It then applies xdata attributes, the geometry delegate, text labels and layer defaults, in that
 * order. GetMappedGeometryPacket uses the same mapping lookup to produce a flat property
 * dictionary instead of a tree. The static Add*SwitchDelegate methods fill a ReverseMappingObject
 * from XML attributes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using LanvoVioNet;
using GARNOTRO.Base.Drawing.Entity;
using GARNOTRO.Base.Drawing;

using Garnotro.Base.Drawing.Extensions;
using Cyvovo.Beldalio.GmlXmlToGarnotro;

namespace Cyvovo.Beldalio.KuntaGml
{
    public class GeneralMainInterpreter
    {
        /// <summary>
        /// Invariant number format, so radians and numeric defaults are always written with a '.'
        /// decimal separator whatever the machine culture is.
        /// </summary>
        private static NumberFormatInfo nfi = NumberFormatInfo.InvariantInfo;
        private string rootName;
        /// <summary>
        /// Three mapping tables are used: rmap is the base lookup for every layer, and labelRmap
        /// and blockRmap override it for Text and Block geometry respectively.
        /// </summary>
        private LayerReverseMapper rmap;
        private LayerReverseMapper labelRmap;
        private LayerReverseMapper blockRmap;
        private AddGeometryToObjectDelegate addGeometryToObjectDelegate;
        private LayerNameProcessingDelegate layerNameProcessingDelegate;
        private XdataInjectionDelegate xDataInjectionDelegate;
        private Logger logger;

        /// <summary>
        /// Tag names for label output, given by the constructor. Labels container and label go into
        /// GetOrAddNextLevelObject as node types, key element and justification become property
        /// names, direction becomes a sub-object type and location becomes the text purpose.
        /// </summary>
        private string xmlTagLabels = "";
        private string xmlTagLabel = "";
        private string xmlTagLabelLocation = "";
        private string xmlTagLabelKeyElement = "";
        private string xmlTagLabelDirection = "";
        private string xmlTagLabelJustification = "";

        /// <summary>
        /// Hooks supplied by the caller: one attaches geometry to the node AddEntry settled on, one
        /// rewrites the raw layer name before any mapping lookup, and one may replace or extend the
        /// packet's xdata before ids are read from it.
        /// </summary>
        public delegate void AddGeometryToObjectDelegate(int polygonId, GmlPolygon polygon, Geometry geom, bool polygonIsExterior, ReverseMappingObject rmo, ref KuntaGmlObject o);
        public delegate string LayerNameProcessingDelegate(string layer, Geometry geom);
        public delegate List<Xdata> XdataInjectionDelegate(List<Xdata> originalXdata, string layer, string text, ReverseMappingObject rmo);

        public GeneralMainInterpreter(string rootName, LayerReverseMapper rmap, LayerReverseMapper labelRmap, LayerReverseMapper blockRmap, string xmlTagLabels, string xmlTagLabel, string xmlTagLabelLocation, string xmlTagLabelKeyElement, string xmlTagLabelDirection, string xmlTagLabelJustification, AddGeometryToObjectDelegate addGeometryToObjectDelegate, LayerNameProcessingDelegate layerNameProcessingDelegate, XdataInjectionDelegate xDataInjectionDelegate, Logger logger)
        {
            this.rootName = rootName;
            this.xmlTagLabels = xmlTagLabels;
            this.xmlTagLabel = xmlTagLabel;
            this.xmlTagLabelLocation = xmlTagLabelLocation;
            this.xmlTagLabelKeyElement = xmlTagLabelKeyElement;
            this.xmlTagLabelDirection = xmlTagLabelDirection;
            this.xmlTagLabelJustification = xmlTagLabelJustification;

            this.addGeometryToObjectDelegate = addGeometryToObjectDelegate;
            this.layerNameProcessingDelegate = layerNameProcessingDelegate;
            this.xDataInjectionDelegate = xDataInjectionDelegate;
            this.logger = logger;

            this.rmap = rmap;
            this.labelRmap = labelRmap;
            this.blockRmap = blockRmap;
        }


        /// <summary>
        /// Returns false and records the layer as failed when no usable mapping exists. Otherwise
        /// it returns true after the geometry has been placed in the tree under unconvertedRoot.
        /// </summary>
        public bool AddEntry(KuntaGmlObject unconvertedRoot, GeometryPacket geomPacket)
        {
            var rs = geomPacket.RenderSettings;
            Geometry geom = geomPacket.Geometry;

            // setId is passed by ref through the node lookups. It becomes false when an existing
            // node was reused by id, or when the path was shortened below, and then xdata gml:id
            // is not written again.
            bool setId = true;
            string text = "";
            // The translated layer is used for the mapping lookup and the xdata delegate; the
            // untranslated rs.Layer is what gets logged on failure.
            string translatedLayer = layerNameProcessingDelegate(rs.Layer, geom);
            KuntaGmlObject currentLevelObj = unconvertedRoot;
            ReverseMappingObject rmo = GetProperReverseMappingObject(geom, translatedLayer, ref text);
            List<Xdata> xData = geomPacket.Xdata;

            // The injection delegate runs before id, parent id and polygon xdata are read, so
            // anything it adds or changes is seen by all later steps.
            xData = xDataInjectionDelegate(xData, translatedLayer, text, rmo);

            // A null mapping, an empty name, or either of the two boundedBy paths is rejected
            // here, so those layers never create nodes.
            if (rmo == null || rmo.Name == "" || rmo.Name == "kanta:KantakarttaAineisto/gml:boundedBy" || rmo.Name == "akaava:AsemakaavaAineisto/gml:boundedBy")
            {
                logger.AddFailedLayer(rs.Layer);
                return false;
            }

            string[] splitPath = rmo.Name.Split('/');
            string id = GetIdFromXdata(xData);
            string parentParentId = GetParentParentIdFromXdata(xData);
            string linkId = GetLinkIdFromXdata(xData);
            bool polygonIsExterior = false;
            // A value above zero means this line is one ring of a numbered polygon; -1 means it is
            // ordinary geometry.
            int polygonId = GeomIsPolygonPart(geom, xData, ref polygonIsExterior);
            GmlPolygon polygon = null;
            // index counts only non-empty path segments, starting at 1 with the root segment,
            // which is skipped but still counted.
            int index = 1;

            foreach (string type in splitPath)
            {
                if (type != "")
                {
                    // Example with name "R/B/C", rootName "R" and polygonId 5: R is skipped at
                    // index 1, B at index 2 becomes the shared first node of that type, and C at
                    // index 3 equals Length 3, so the ring joins polygon 5 instead of a new node.
                    if (type != rootName)
                        if (polygonId > 0 && index > 2 && index == splitPath.Length)
                        {
                            //Polyline conversion deals with the whole border, not the boundedBy part
                            //so it must not go one level further down
                            polygon = GetOrAddPolygon(currentLevelObj, polygonId, id, type, index, ref currentLevelObj);
                        }
                        else
                        {
                            // Each call returns the node to descend into next, so after the loop
                            // currentLevelObj is the deepest node reached for this path.
                            currentLevelObj = GetOrAddNextLevelObject(currentLevelObj, id, parentParentId, type, index, rmo.Name, ref setId);
                        }

                    index++;
                }
            }


            //Check if current layer path fits the NG path more specifically than the one already in use
            if (!rmo.Name.Contains(currentLevelObj.Path) && currentLevelObj.Path.Contains(rmo.Name))
            {
                // When the node reached has a longer path that contains the mapping name, the walk
                // below climbs parents until the paths are equal. It stops after 50 steps, at the
                // root, or at a node that is its own parent, and the id is dropped so the higher
                // node is not given this entry's id.
                id = "";
                for (int i = 0; i < 50 && rmo.Name != currentLevelObj.Path; i++)
                {
                    if (currentLevelObj.Parent == null || (object)currentLevelObj.Parent == (object)currentLevelObj)
                        break;
                    currentLevelObj = currentLevelObj.Parent;
                }
                currentLevelObj.Id = "";
                setId = false;
            }

            // Text skips this step because AddLabel applies the xdata to the label node it creates
            // instead of to the owner node.
            if (!(geom is Text))
                AddXdataAttributesToObject(xData, currentLevelObj, polygonId > 0, rmo, setId);

            // The delegate receives the node by ref and may move it, so the label and
            // layer-default steps below act on whatever node it leaves behind.
            addGeometryToObjectDelegate(polygonId, polygon, geom, polygonIsExterior, rmo, ref currentLevelObj);

            if (geom is Text)
            {
                var gText = new GmlText(geom as Text);

                // Example: prefix "A=" on text "A=12" leaves "12"; a text that does not start with
                // the prefix is kept whole. The suffix is stripped the same way from the end.
                if (rmo.TextPrefix != "" && gText.TextString.StartsWith(rmo.TextPrefix))
                    gText.TextString = gText.TextString.Substring(rmo.TextPrefix.Length, gText.TextString.Length - rmo.TextPrefix.Length);

                if (rmo.TextSuffix != "" && gText.TextString.EndsWith(rmo.TextSuffix))
                    gText.TextString = gText.TextString.Substring(0, gText.TextString.Length - rmo.TextSuffix.Length);

                // Without a point-text element the text becomes a separate label subtree. With
                // one, its string becomes a property of the node itself and its insertion point a
                // point geometry there.
                if (string.IsNullOrEmpty(rmo.PointTextElement))
                    AddLabel(gText, index, xmlTagLabels, xmlTagLabel, xmlTagLabelKeyElement, xmlTagLabelJustification, currentLevelObj, id, parentParentId, xData, rmo, ref setId);
                else
                    AddPointTextElementValueFromLabel(gText, rmo, ref currentLevelObj);
            }

            // Runs last and never overwrites an existing key, so values already set from xdata or
            // label text win over the mapping's defaults.
            AddLayerMapAttributesToObject(rmo, ref currentLevelObj);

            return true;
        }

        /// <summary>
        /// Adds the text as the named property, a direction sub-object when the angle is not the
        /// default, and a point at the insertion point carrying the mapping's purpose.
        /// </summary>
        private void AddPointTextElementValueFromLabel(GmlText gText, ReverseMappingObject rmo, ref KuntaGmlObject o)
        {
            o.AddProperty(rmo.PointTextElement, gText.TextString);
            AddDirectionProperty(gText, ref o);
            o.AddGeometry(new GmlPoint3d(gText.InsertionPoint, rmo.Purpose));
        }

        /// <summary>
        /// Always starts from the base mapping. For Text it also sets text to the string and uses
        /// the label mapping if one exists; for Block the block mapping takes over when found. A
        /// missing override falls back to the base result, which may itself be null.
        /// </summary>
        public ReverseMappingObject GetProperReverseMappingObject(Geometry geom, string layer, ref string text)
        {
            ReverseMappingObject rmo = rmap.GetReverseMapObject(layer);

            if (geom is Text)
            {
                ReverseMappingObject labelRMO = labelRmap.GetReverseMapObject(layer);
                text = (geom as Text).TextString;

                if (labelRMO != null)
                    rmo = labelRMO;
            }
            if (geom is GARNOTRO.Base.Drawing.Entity.Block)
            {
                ReverseMappingObject blockRMO = blockRmap.GetReverseMapObject(layer);

                if (blockRMO != null)
                    rmo = blockRMO;
            }

            return rmo;
        }

        /// <summary>
        /// Produces a flat, non-tree description: the mapping name plus its default values, and for
        /// text the text string, all keyed by bare attribute types.
        /// </summary>
        public MappedGeometryPacket GetMappedGeometryPacket(GeometryPacket gp)
        {

            var rs = gp.RenderSettings;
            LanvoVioNet.Geometry geom = gp.Geometry;
            string text = "";
            string translatedLayer = layerNameProcessingDelegate(rs.Layer, geom);

            ReverseMappingObject rmo = GetProperReverseMappingObject(geom, translatedLayer, ref text);

            if (rmo != null)
            {
                Dictionary<string, string> properties = new Dictionary<string, string>();

                AddLayerMapAttributesToDictionary(rmo, properties, true);
                
                if (text != "")
                    AddFreeTextElementToDictionary(text, rmo, properties, new Dictionary<string, string>(), "", true);

                var mgp = new MappedGeometryPacket(gp, rmo.Name, properties);

                return mgp;
            }
            else
            {
                // Unmapped geometry is not rejected here; it is returned under this fixed class
                // name with no properties.
                return new MappedGeometryPacket(gp, "KuntaGML_luokittelemattomat_kohteet", new Dictionary<string, string>(0));
            }
        }

        /// <summary>
        /// Levels 1 and 2 always share the first existing child of that type. From level 3 on, a
        /// node already holding this id is reused when its path contains the type; otherwise a new
        /// child is usually created.
        /// </summary>
        public KuntaGmlObject GetOrAddNextLevelObject(KuntaGmlObject lastLevel, string id, string parentParentId, string type, int level, string path, ref bool setId)
        {
            List<KuntaGmlObject> sub = lastLevel.GetSubObjectsWithType(type);
            if (level >= 3)
            {
                int unused = 0;
                // GetObjectWithId also writes an int through its ref argument; this caller ignores
                // it, while AddLabel tests it.
                KuntaGmlObject objectById = lastLevel.GetObjectWithId(id, parentParentId, ref unused);

                //No object assigned  with id or that path does not have correct type, link?
                if (objectById == null || !objectById.Path.Contains(type))
                {
                    //Has objects and is link
                    if (sub.Count > 0 && sub[0].Type.EndsWith("it"))
                    {
                        // An existing child whose type ends in "it" is reused instead of adding
                        // another one under the same parent.
                        return sub[0];
                    }
                    //Has no objects, make new one
                    else
                    {
                        KuntaGmlObject newObject = new KuntaGmlObject("", type);
                        lastLevel.AddSubObject(newObject);

                        // A new node whose path equals the full mapping path can pass the xdata
                        // ParentId up to lastLevel's parent, but only when that parent has no id
                        // yet.
                        if (parentParentId != "" && newObject.Path == path && lastLevel.Parent != null && lastLevel.Parent.Id == "")
                        {
                            lastLevel.Parent.Id = parentParentId;
                        }

                        return newObject;
                    }
                }
                //Object found with same type +  id
                else
                {
                    //This is of the correct type, sub type we want to avoid littering the object tree with needless nesting
                    setId = false;
                    return objectById;
                }
            }
            else
            {
                if (sub.Count > 0)
                {
                    //Has objects
                    return sub[0];
                }
                else
                {
                    //Has no objects, make new one
                    KuntaGmlObject newObject = new KuntaGmlObject("", type);
                    lastLevel.AddSubObject(newObject);
                    return newObject;
                }
            }
        }



        /// <summary>
        /// Places a label subtree, made of a labels container and a label node, under the node
        /// chosen by the first mapping attribute. It then fills in the text geometry, key element,
        /// direction, justification and xdata.
        /// </summary>
        private void AddLabel(GmlText gText, int level, string xmlTagLabels, string xmlTagLabel, string xmlTagLabelKeyElement, string xmlTagLabelJustification, KuntaGmlObject o, string id, string parentParentId, List<Xdata> xData, ReverseMappingObject rmo, ref bool setId)
        {
            KuntaGmlObject parentWithId = null;
            int unused = 0;
            KuntaGmlObject o3 = o.GetObjectWithId(id, parentParentId, ref unused);
            if (rmo.Attributes.Count > 0)
            {
                // The node found by id is the starting point only when the lookup reported 1 and
                // the first attribute's bare type differs from its full type; otherwise the search
                // starts from o.
                if (unused == 1 && rmo.Attributes[0].BareType != rmo.Attributes[0].Type)
                {
                    parentWithId = MappingObject.GetProperObjectIfParentTagsExist(rmo.Attributes[0], o3);
                }
                else
                {
                    parentWithId = MappingObject.GetProperObjectIfParentTagsExist(rmo.Attributes[0], o);
                }
            }
            else
            {
                // A mapping with no attributes attaches labels straight to o.
                parentWithId = o;
            }

            string path = o.Path;

            // Level 2 means the labels container is shared: an existing one of that type is
            // reused. The label itself goes through the level-3 id rules, because level is at
            // least 2 after the AddEntry loop.
            KuntaGmlObject o2 = GetOrAddNextLevelObject(parentWithId, id, parentParentId, xmlTagLabels, 2, path, ref setId);
            KuntaGmlObject newObject = GetOrAddNextLevelObject(o2, id, parentParentId, xmlTagLabel, level + 1, path, ref setId);

            gText.SetPurpose(xmlTagLabelLocation);

            newObject.AddGeometry(gText);
            // The text value goes into the owner's properties and the key element into the
            // label's, using the owner's type to avoid a property named after the owner itself.
            AddFreeTextElementToDictionary(gText.TextString, rmo, parentWithId.Properties, newObject.Properties, parentWithId.Type, false);

            AddDirectionProperty(gText, ref newObject);

            newObject.AddProperty(xmlTagLabelJustification, GeneralXmlInterpreter.TranslateJustification(gText.Justify));

            // For label nodes, gml:id, ParentId and link xdata are redirected to the label's
            // grandparent inside this call.
            AddXdataAttributesToObject(xData, newObject, false, rmo, setId);
        }

        /// <summary>
        /// Negates the text rotation before converting it. For the one text type tested here it
        /// subtracts a quarter turn more. Only when the result differs from π/2 by more than 1e-5
        /// does it add a direction sub-object with the value in radians and a "rad" uom attribute;
        /// a result of π/2 adds nothing.
        /// </summary>
        private void AddDirectionProperty(GmlText gText, ref KuntaGmlObject parent)
        {
            double rot = GeneralXmlInterpreter.GetRotationAsXmlRadians(-gText.Rotation);

            if (parent.Type == "akaava:LuokittelematonTeksti")
                rot -= Math.PI / 2;

            if (Math.Abs(rot - (Math.PI / 2)) > 0.00001)
            {
                KuntaGmlObject d = new KuntaGmlObject("", xmlTagLabelDirection);
                d.AddProperty("[this]", rot.ToString(nfi));
                d.AddAttribute("uom", "rad");
                parent.AddSubObject(d);
            }
        }

        /// <summary>
        /// For each block attribute whose tag has a translation, it adds a label carrying the
        /// translated value and a point at the attribute's insertion point. The tag prefix follows
        /// the database type. Unlike AddDirectionProperty, the rotation is used without negation.
        /// </summary>
        public static void AddLabelsFromBlock(Block b, ref KuntaGmlObject o, ReverseMappingObject rmo, InternalDataBase.DbType dbType)
        {
            string tagPrefix = "kanta:";
            if (dbType == InternalDataBase.DbType.AreaPlan)
                tagPrefix = "akaava:";

            foreach (string tag in b.Attributes.Keys)
            {

                if (rmo.BlockTranslations.ContainsKey(tag))
                {
                    AttributeText a = b.Attributes[tag];

                    GmlText gText = new GmlText(a);
                    GmlPoint3d gp = new GmlPoint3d(gText.InsertionPoint, tagPrefix + "siirtymasijainti");

                    // The "labelit" container and "Label" node are fetched by type through
                    // GetOrAddSubObjectByType rather than always created.
                    KuntaGmlObject parent = o.GetOrAddSubObjectByType(tagPrefix + "labelit");
                    KuntaGmlObject newObject = parent.GetOrAddSubObjectByType(tagPrefix + "Label");

                    double rot = GeneralXmlInterpreter.GetRotationAsXmlRadians(gText.Rotation);
                    if (Math.Abs(rot - (Math.PI / 2)) > 0.00001)
                    {
                        KuntaGmlObject direction = new KuntaGmlObject("", tagPrefix + "suunta");
                        direction.AddProperty("[this]", rot.ToString(nfi));
                        direction.AddAttribute("uom", "rad");

                        newObject.AddSubObject(direction);
                    }

                    string val = rmo.BlockTranslations[tag];

                    newObject.AddProperty(tagPrefix + "ilmentymaElementinNimi", val);
                    newObject.AddGeometry(gp);
                }
            }

        }

        /// <summary>
        /// Searches only direct children for a polygon geometry with this id and returns the first
        /// match, so an exterior ring and later interior rings with the same id share one
        /// GmlPolygon. addedTo is set to the node that owns it.
        /// </summary>
        public GmlPolygon GetOrAddPolygon(KuntaGmlObject parent, int polygonId, string id, string type, int level, ref KuntaGmlObject addedTo)
        {
            //Find existing polygon object in parent
            foreach (KuntaGmlObject o in parent.SubObjects)
            {
                foreach (IGmlGeometry geom in o.Geometries)
                {
                    if (geom is GmlPolygon)
                    {
                        GmlPolygon poly = (GmlPolygon)geom;
                        if (poly.Id == polygonId)
                        {
                            addedTo = o;
                            return poly;
                        }
                    }
                }
            }

            //If not found, add new one of the specified type
            bool discard = false;
            // The setId result and the parent-id handling are not needed for polygon nodes, so an
            // empty parent id and path are passed and the flag is thrown away.
            addedTo = GetOrAddNextLevelObject(parent, id, "", type, level, "", ref discard);

            GmlPolygon gPoly = new GmlPolygon(polygonId);
            addedTo.AddGeometry(gPoly);

            return gPoly;
        }

        /// <summary>
        /// Only PolyArc and PolyLine geometry is checked, and the first polygon xdata entry
        /// decides. Example: GML_POLYGON_INTERIOR with value "7" returns 7 with isExterior false. A
        /// value that does not parse returns -1, as does finding no polygon entry.
        /// </summary>
        private int GeomIsPolygonPart(Geometry geom, List<Xdata> xData, ref bool isExterior)
        {
            if (geom is PolyArc || geom is PolyLine)
                foreach (Xdata xd in xData)
                {
                    if (xd.Name == "GML_POLYGON" || xd.Name == "GML_POLYGON_INTERIOR")
                    {
                        try
                        {
                            if (xd.Name == "GML_POLYGON")
                                isExterior = true;
                            else
                                isExterior = false;

                            int id = System.Convert.ToInt32(xd.Value.ToString());
                            return id;
                        }
                        catch
                        {
                            return -1;
                        }
                    }
                }

            return -1;
        }

        /// <summary>
        /// Returns the first entry with a matching name, as a string, or "" when none matches;
        /// callers treat "" as absent.
        /// </summary>
        private string GetFromXdata(List<Xdata> xData, string toGet)
        {
            foreach (Xdata xd in xData)
            {
                if (xd.Name == toGet)
                    return xd.Value.ToString();
            }

            return "";
        }

        private string GetIdFromXdata(List<Xdata> xData)
        {
            return GetFromXdata(xData, "gml:id");
        }

        private string GetParentParentIdFromXdata(List<Xdata> xData)
        {
            return GetFromXdata(xData, "ParentId");
        }

        private string GetLinkIdFromXdata(List<Xdata> xData)
        {
            return GetFromXdata(xData, "LinkId");
        }

        /// <summary>
        /// Copies xdata entries with the matching app name onto o. Names already present as a
        /// property or as a sub-object type are skipped, so a repeated call does not duplicate
        /// them. For a label under its container, id-related entries go to the label's grandparent
        /// instead.
        /// </summary>
        private void AddXdataAttributesToObject(List<Xdata> xData, KuntaGmlObject o, bool isPolygon, ReverseMappingObject rmo, bool setId)
        {
            //Reduce wrong id case's impact for labels
            KuntaGmlObject parentForLabels = null;
            if (o.Type == "kanta:Label" && o.Parent != null && o.Parent.Type == "kanta:labelit" && o.Parent.Parent != null)
                parentForLabels = o.Parent.Parent;
            if (o.Type == "akaava:Label" && o.Parent != null && o.Parent.Type == "akaava:labelit" && o.Parent.Parent != null)
                parentForLabels = o.Parent.Parent;

            foreach (Xdata xd in xData)
            {
                if (xd.AppName == "VNNPKUNTAGML")
                    if (!o.Properties.ContainsKey(xd.Name))
                        if (o.GetSubObjectsWithType(xd.Name).Count == 0)
                        {
                            // The switch uses only the text before the first '/'; for example
                            // "KuntaGmlSubAttribute/foo" lands in its own case and becomes
                            // property "foo".
                            string type = xd.Name.Split('/')[0];
                            string xdataValue = xd.Value.ToString();

                            switch (type)
                            {
                                case "gml:id":
                                    // continue inside the switch moves on to the next xdata entry.
                                    if (!setId) { continue; }

                                    // In the two plain link modes the id becomes a link sub-object
                                    // on the target, and the target's own Id is left as it was.
                                    if (rmo.MapIdAsLink == ReverseMappingObject.MapIdAsLinkState.OrderArea || rmo.MapIdAsLink == ReverseMappingObject.MapIdAsLinkState.UsageArea)
                                    {
                                        if (parentForLabels != null)
                                            AddLinkToObject(xdataValue, parentForLabels, rmo.MapIdAsLink);
                                        else
                                            AddLinkToObject(xdataValue, o, rmo.MapIdAsLink);
                                    }
                                    else
                                    {
                                        if (parentForLabels != null)
                                            parentForLabels.Id = xdataValue;
                                        else
                                            o.Id = xdataValue;
                                    }
                                    break;

                                case "LinkId":
                                    if (rmo.MapLinkAsId == ReverseMappingObject.MapLinkAsIdState.Yes)
                                    {
                                        if (parentForLabels != null) { parentForLabels.Id = xdataValue; } else { o.Id = xdataValue; }
                                            
                                    }
                                    else
                                    {
                                        // When the link is not used as an id, AddLinkToObject only
                                        // adds something if MapIdAsLink is one of the four link
                                        // states.
                                        if (parentForLabels != null)
                                            AddLinkToObject(xdataValue, parentForLabels, rmo.MapIdAsLink);
                                        else
                                            AddLinkToObject(xdataValue, o, rmo.MapIdAsLink);
                                    }
                                    break;

                                case "ParentId":
                                    if (parentForLabels != null)
                                    {
                                        // ParentId only fills an empty id two levels above the
                                        // target and never overwrites an existing one.
                                        bool test = parentForLabels.Parent != null && parentForLabels.Parent.Parent != null && parentForLabels.Parent.Parent.Id == "";
                                        if (test) parentForLabels.Parent.Parent.Id = xdataValue;
                                    }
                                    else
                                    {
                                        if (o.Parent != null && o.Parent.Parent != null && o.Parent.Parent.Id == "")
                                            o.Parent.Parent.Id = xdataValue;
                                    }
                                    break;
                                case "KuntaGmlSubAttribute":
                                    // Direction sub-attributes are skipped here; the label
                                    // direction is built by AddDirectionProperty.
                                    if (!GeneralXmlInterpreter.TypeIsDirectionSubAttribute(xd.Name))
                                        o.AddProperty(xd.Name.Split('/')[1], xdataValue);
                                    break;
                                case "GML_POLYGON":
                                case "GML_POLYGON_INTERIOR":
                                    continue;
                                default:
                                    // Polygon rings share one polygon object, so their ordinary
                                    // xdata is not copied as properties.
                                    if (!isPolygon)
                                        o.AddProperty(xd.Name, xdataValue);
                                    break;
                            }
                        }
            }
        }




        /// <summary>
        /// Builds a container node holding one link node whose tunnus property is linkId. The
        /// order-area states and the usage-area states pick different container types. Any other
        /// state builds nothing, and a null o leaves the link unattached.
        /// </summary>
        public void AddLinkToObject(string linkId, KuntaGmlObject o, ReverseMappingObject.MapIdAsLinkState type)
        {
            KuntaGmlObject linkObj = null;
            KuntaGmlObject subObj = null;

            if (type == ReverseMappingObject.MapIdAsLinkState.OrderArea || type == ReverseMappingObject.MapIdAsLinkState.LinkIdOrderArea)
            {
                linkObj = new KuntaGmlObject("", "akaava:kaavamaarayslinkit");

                subObj = new KuntaGmlObject("", "akaava:KaavamaaraysLinkki");
            }
            if (type == ReverseMappingObject.MapIdAsLinkState.UsageArea || type == ReverseMappingObject.MapIdAsLinkState.LinkIdUsageArea)
            {
                linkObj = new KuntaGmlObject("", "akaava:kayttotarkoitusaluelinkit");

                subObj = new KuntaGmlObject("", "akaava:KayttotarkoitusalueLinkki");
            }

            if (subObj != null && linkObj != null)
            {
                subObj.AddProperty("akaava:tunnus", linkId);
                linkObj.AddSubObject(subObj);
                if (o != null)
                    o.AddSubObject(linkObj);
            }
        }


        /// <summary>
        /// Each mapping attribute is routed to the node chosen by its parent tags, starting from o.
        /// The helper receives a clone rather than the shared attribute from rmo.
        /// </summary>
        public void AddLayerMapAttributesToObject(ReverseMappingObject rmo, ref KuntaGmlObject o)
        {
            NumberFormatInfo nfi = NumberFormatInfo.InvariantInfo;

            if (rmo != null)
            {

                foreach (MappingPropertyObject pmo in rmo.Attributes)
                {
                    MappingPropertyObject pmo2 = (MappingPropertyObject)pmo.Clone();
                    KuntaGmlObject next = MappingObject.GetProperObjectIfParentTagsExist(pmo2, o);

                    AddLayerMapAttributeToDictionary(pmo2, next.Properties, false);
                }
            }
        }

        public void AddLayerMapAttributesToDictionary(ReverseMappingObject rmo, Dictionary<string, string> properties, bool useBareType)
        {
            NumberFormatInfo nfi = NumberFormatInfo.InvariantInfo;

            if (rmo != null)
            {
                foreach (MappingPropertyObject pmo in rmo.Attributes)
                {
                    AddLayerMapAttributeToDictionary(pmo, properties, useBareType);
                }
            }
        }

        /// <summary>
        /// A numeric default is tried first and written with the invariant format, so 2.5 becomes
        /// "2.5"; otherwise a text default is used. An empty value or an existing key leaves the
        /// dictionary unchanged.
        /// </summary>
        public void AddLayerMapAttributeToDictionary(MappingPropertyObject rmpo, Dictionary<string, string> properties, bool useBareType)
        {
            double val = 0.0;
            string text = "";
            string value = "";

            if (rmpo.GetDefaultValue(out val))
                value = val.ToString(nfi);
            else if (rmpo.GetDefaultValue(out text))
            {
                value = text;
            }


            // The bare type is used for flat dictionaries from GetMappedGeometryPacket; the full
            // type is used for tree nodes.
            if (useBareType)
            {
                if (value != "" && !properties.ContainsKey(rmpo.BareType))
                    properties.Add(rmpo.BareType, value);
            }
            else
            {
                if (value != "" && !properties.ContainsKey(rmpo.Type))
                    properties.Add(rmpo.Type, value);
            }
        }

        /// <summary>
        /// A configured free-text element takes the text, and the label's key element names it.
        /// Otherwise the first attribute's type is used, unless it equals objType. When there is no
        /// attribute, nothing is added. Existing keys are never overwritten.
        /// </summary>
        public void AddFreeTextElementToDictionary(string text, ReverseMappingObject rmo, Dictionary<string, string> properties, Dictionary<string, string> labelProperties, string objType, bool useBareType)
        {
            if (rmo.FreeTextElement != "")
            {
                if (!properties.ContainsKey(rmo.FreeTextElement))
                {
                    properties.Add(rmo.FreeTextElement, text);

                    if (!labelProperties.ContainsKey(xmlTagLabelKeyElement))
                        labelProperties.Add(xmlTagLabelKeyElement, rmo.FreeTextElement);
                }
            }
            else
            {
                string useType = "";
                if (rmo.Attributes.Count > 0)
                {
                    if (useBareType)
                        useType = rmo.Attributes[0].BareType;
                    else
                        useType = rmo.Attributes[0].Type;
                }

                if (rmo.Attributes.Count > 0 && useType != objType)
                {
                    if (!properties.ContainsKey(useType))
                        properties.Add(useType, text);

                    if (!labelProperties.ContainsKey(xmlTagLabelKeyElement))
                    {
                        if (useBareType)
                            labelProperties.Add(xmlTagLabelKeyElement, rmo.Attributes[0].BareType);
                        else
                            labelProperties.Add(xmlTagLabelKeyElement, rmo.Attributes[0].Type);
                    }
                }
            }
        }


        /// <summary>
        /// A PolyLine is converted to a PolyArc first; the ring then goes to the exterior or the
        /// interior list. Other geometry types leave the polygon unchanged.
        /// </summary>
        public void AddPolygonObject(Geometry geom, GmlPolygon polygon, bool polygonIsExterior, ref KuntaGmlObject o, string purpose)
        {
            if (geom is PolyArc || geom is PolyLine)
            {
                PolyArc pArc;
                if (geom is PolyLine)
                {
                    var line = (PolyLine)geom;
                    pArc = new PolyArc(line);
                }
                else
                {
                    pArc = (PolyArc)geom;
                }

                polygon.SetPurpose(purpose);

                if (polygonIsExterior)
                {
                    polygon.AddExterior(new GmlPolyArc(pArc, ""));
                }
                else
                {
                    polygon.AddInterior(new GmlPolyArc(pArc, ""));
                }
            }
        }

        /// <summary>
        /// Applies one XML mapping attribute to rmo. It returns true when the attribute name is
        /// handled here, even if the value matches no option, and false so the caller can try
        /// another handler.
        /// </summary>
        public static bool AddTranslationSwitchDelegate(XmlAttribute att, ref ReverseMappingObject rmo)
        {
            switch (att.Name)
            {
                case "layer":
                    rmo.Layer = att.InnerText;
                    return true;
                case "reverselayer":
                    rmo.SetReverseLayers(att.InnerText);
                    return true;
                case "linepurpose":
                    rmo.LinePurpose = att.InnerText;
                    return true;
                case "purpose":
                    rmo.Purpose = att.InnerText;
                    return true;
                case "freetextelement":
                    // The literal "empty" stands for an empty free-text element, so label text
                    // then goes to the first attribute instead.
                    if (att.InnerText == "empty")
                        rmo.FreeTextElement = "";
                    else
                        rmo.FreeTextElement = att.InnerText;
                    return true;
                case "textprefix":
                    rmo.TextPrefix = att.InnerText;
                    return true;
                case "textsuffix":
                    rmo.TextSuffix = att.InnerText;
                    return true;
                case "pointtextelement":
                    rmo.PointTextElement = att.InnerText;
                    return true;
                case "mapidaslink":
                    // A value matching none of the options leaves MapIdAsLink unchanged.
                    if (att.InnerText == "no")
                        rmo.MapIdAsLink = ReverseMappingObject.MapIdAsLinkState.No;
                    if (att.InnerText == "orderarea")
                        rmo.MapIdAsLink = ReverseMappingObject.MapIdAsLinkState.OrderArea;
                    if (att.InnerText == "usagearea")
                        rmo.MapIdAsLink = ReverseMappingObject.MapIdAsLinkState.UsageArea;
                    if (att.InnerText == "linkidorderarea")
                        rmo.MapIdAsLink = ReverseMappingObject.MapIdAsLinkState.LinkIdOrderArea;
                    if (att.InnerText == "linkidusagearea")
                        rmo.MapIdAsLink = ReverseMappingObject.MapIdAsLinkState.LinkIdUsageArea;
                    return true;
                case "maplinkasid":
                    if (att.InnerText == "no")
                        rmo.MapLinkAsId = ReverseMappingObject.MapLinkAsIdState.No;
                    if (att.InnerText == "yes")
                        rmo.MapLinkAsId = ReverseMappingObject.MapLinkAsIdState.Yes;
                    return true;
                case "blocktranslation":
                    {
                        // Format is "value,tag;value,tag", stored with the tag as key. Example:
                        // "A,t1;B,t2" maps t1 to A and t2 to B. An entry without a comma, or a tag
                        // already present, throws.
                        string[] blockTranslations = att.InnerText.Split(';');
                        for (int i = 0; i < blockTranslations.Length; i++)
                        {
                            string translation = blockTranslations[i];
                            rmo.BlockTranslations.Add(translation.Split(',')[1], translation.Split(',')[0]);
                        }
                        return true;
                    }
                case "blockrotation":
                    if (att.InnerText != "")
                        rmo.BlockRotation = Convert.ToDouble(att.InnerText, nfi) / 360.0 * 2 * Math.PI;
                    return true;
                case "blockoffset":
                    if (att.InnerText != "")
                    {
                        string[] offsets = att.InnerText.Split(',');
                        // "x,y" is parsed with the invariant format, so '.' is the decimal
                        // separator and z is always 0.
                        rmo.BlockOffset = new Point3d(Convert.ToDouble(offsets[0], nfi), Convert.ToDouble(offsets[1], nfi), 0);
                    }
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// The label-mapping version: it reads the label-layer attribute names and the text, link
        /// and id settings. It has no purpose or block options.
        /// </summary>
        public static bool AddTranslationLabelSwitchDelegate(XmlAttribute att, ref ReverseMappingObject rmo)
        {
            switch (att.Name)
            {
                case "labellayer":
                    rmo.Layer = att.InnerText;
                    return true;
                case "reverselabellayer":
                    rmo.SetReverseLayers(att.InnerText);
                    return true;
                case "freetextelement":
                    if (att.InnerText == "empty")
                        rmo.FreeTextElement = "";
                    else
                        rmo.FreeTextElement = att.InnerText;
                    return true;
                case "textprefix":
                    rmo.TextPrefix = att.InnerText;
                    return true;
                case "textsuffix":
                    rmo.TextSuffix = att.InnerText;
                    return true;
                case "pointtextelement":
                    rmo.PointTextElement = att.InnerText;
                    return true;
                case "mapidaslink":

                    if (att.InnerText == "no")
                        rmo.MapIdAsLink = ReverseMappingObject.MapIdAsLinkState.No;
                    if (att.InnerText == "orderarea")
                        rmo.MapIdAsLink = ReverseMappingObject.MapIdAsLinkState.OrderArea;
                    if (att.InnerText == "usagearea")
                        rmo.MapIdAsLink = ReverseMappingObject.MapIdAsLinkState.UsageArea;
                    if (att.InnerText == "linkidorderarea")
                        rmo.MapIdAsLink = ReverseMappingObject.MapIdAsLinkState.LinkIdOrderArea;
                    if (att.InnerText == "linkidusagearea")
                        rmo.MapIdAsLink = ReverseMappingObject.MapIdAsLinkState.LinkIdUsageArea;

                    return true;

                case "maplinkasid":
                    if (att.InnerText == "no")
                        rmo.MapLinkAsId = ReverseMappingObject.MapLinkAsIdState.No;
                    if (att.InnerText == "yes")
                        rmo.MapLinkAsId = ReverseMappingObject.MapLinkAsIdState.Yes;
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// The block-mapping version. Here maplinkasid also accepts "true" and "false" as well as
        /// "yes" and "no".
        /// </summary>
        public static bool AddTranslationBlockSwitchDelegate(XmlAttribute att, ref ReverseMappingObject rmo)
        {
            switch (att.Name)
            {
                case "blocklayer":
                    rmo.Layer = att.InnerText;
                    return true;
                case "mapidaslink":
                    if (att.InnerText == "no")
                        rmo.MapIdAsLink = ReverseMappingObject.MapIdAsLinkState.No;
                    if (att.InnerText == "orderarea")
                        rmo.MapIdAsLink = ReverseMappingObject.MapIdAsLinkState.OrderArea;
                    if (att.InnerText == "usagearea")
                        rmo.MapIdAsLink = ReverseMappingObject.MapIdAsLinkState.UsageArea;
                    if (att.InnerText == "linkidorderarea")
                        rmo.MapIdAsLink = ReverseMappingObject.MapIdAsLinkState.LinkIdOrderArea;
                    if (att.InnerText == "linkidusagearea")
                        rmo.MapIdAsLink = ReverseMappingObject.MapIdAsLinkState.LinkIdUsageArea;

                    return true;

                case "maplinkasid":
                    if (att.InnerText == "no" || att.InnerText == "false")
                        rmo.MapLinkAsId = ReverseMappingObject.MapLinkAsIdState.No;
                    if (att.InnerText == "yes" || att.InnerText == "true")
                        rmo.MapLinkAsId = ReverseMappingObject.MapLinkAsIdState.Yes;
                    return true;

                case "blocktranslation":
                    {
                        string[] blockTranslations = att.InnerText.Split(';');
                        for (int i = 0; i < blockTranslations.Length; i++)
                        {
                            string translation = blockTranslations[i];
                            rmo.BlockTranslations.Add(translation.Split(',')[1], translation.Split(',')[0]);
                        }
                        return true;
                    }
                case "blockrotation":
                    if (att.InnerText != "")
                        rmo.BlockRotation = Convert.ToDouble(att.InnerText, nfi) / 360.0 * 2 * Math.PI;
                    return true;
                case "blockoffset":
                    if (att.InnerText != "")
                    {
                        string[] offsets = att.InnerText.Split(',');
                        rmo.BlockOffset = new Point3d(Convert.ToDouble(offsets[0], nfi), Convert.ToDouble(offsets[1], nfi), 0);
                    }
                    return true;
                default:
                    return false;
            }
        }

    }
}
