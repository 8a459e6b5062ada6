/*
 * Converts between a KuntaGML object tree and a flat list of drawing geometry packets, in both
 * directions. SetStructure takes a parsed tree, picks the dataset type from the root element and
 * walks the tree depth-first to build packets. SetGeometries takes packets and rebuilds the tree
 * through the area-plan or map interpreter. Setting Type comes first in both paths, because its
 * setter loads the layer mapper, the three reverse mappers and the label tag names that every
 * later conversion reads. The Add* methods then add header data, an envelope and a height system
 * to the current root.
 */
namespace Cyvovo.Beldalio.KuntaGml 
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Data;
    using System.Windows.Forms;
    using System.ComponentModel;
    using Cyvovo.Beldalio.GmlXmlToGarnotro;
    using GARNOTRO.Base.Drawing;
    using GARNOTRO.Base.Drawing.Entity;
    using LanvoVioNet;
    using Garnotro.Base.Drawing.Extensions;

    /// <summary>
    /// Holds one dataset as both a tree (root) and a packet list (geometries), plus the mapping
    /// state that its Type selects.
    /// </summary>
    public class InternalDataBase
    {
        /// <summary>
        /// Only AreaPlan and Map load mappings in the Type setter; AP is an alias with the same
        /// value as AreaPlan.
        /// </summary>
        public enum DbType
        {
            AreaPlan,
            Map,
            KryspServices,
            KryspNetTopology,
            KryspAddresses,
            Lupapiste,
            Unknown,
            CityGis,
            AP = AreaPlan
        }

        /// <summary>
        /// Text height given to every label text and point-derived text built here.
        /// </summary>
        private const double LabelTextHeight = 3.0;

        /// <summary>
        /// Only written through the Type setter, except inside that setter itself.
        /// </summary>
        private InternalDataBase.DbType dbType;
        private BindingList<GeometryPacket> geometries;
        private KuntaGmlObject root;
        private Logger logger;
        /// <summary>
        /// Forward mapping from tree objects to layers, used when the tree is turned into packets.
        /// </summary>
        private LayerMapper mapper;
        /// <summary>
        /// The three reverse mappers share one mapping file but use different translation
        /// delegates, one for plain geometry, one for labels and one for blocks.
        /// </summary>
        private LayerReverseMapper rmap;
        private LayerReverseMapper labelRmap;
        private LayerReverseMapper blockRmap;

        /// <summary>
        /// Label element names taken from the type's interpreter; GetLabelTexts and
        /// GetBaseGeometriesWithXdata use them to find label containers and their key property.
        /// </summary>
        private string xmlTagLabel;
        private string xmlTagLabels;
        private string xmlTagLabelKeyElement;
        
        
        /// <summary>
        /// Goes through the Type setter, so for AreaPlan or Map the mapping files load here, before
        /// any geometry is set.
        /// </summary>
        public InternalDataBase(InternalDataBase.DbType type, Logger logger)
        {
            Type = type;
            this.logger = logger;
            geometries = new BindingList<GeometryPacket>();
        }        


        /// <summary>
        /// Replaces the packets and rebuilds root from them for AreaPlan and Map; for any other
        /// type root is left as it was. The result is always true.
        /// </summary>
        public bool SetGeometries(List<GeometryPacket> geometries)
        {
            this.geometries = new BindingList<GeometryPacket>(geometries);
            if (dbType == DbType.AreaPlan) GenerateUnconvertedRootAreaPlan();
            if (dbType == DbType.Map) GenerateUnconvertedRootMap();
            return true;
        }

        /// <summary>
        /// Stores a copy of the list in a new BindingList and leaves root untouched;
        /// GenerateGeometries uses it so that building packets from a tree does not start the
        /// reverse conversion.
        /// </summary>
        public bool SetGeometriesWithoutGeneration(List<GeometryPacket> geometries)
        {
            this.geometries = new BindingList<GeometryPacket>(geometries);
            return true;
        }

        /// <summary>
        /// Root is stored even when null, and the call then returns false before Type is touched.
        /// The Type assignment must come before GenerateGeometries, since it reloads mapper and the
        /// label tag names that the tree walk reads. An unrecognised root type sets Unknown, and
        /// mapper keeps whatever the previous type loaded, or stays null.
        /// </summary>
        public bool SetStructure(KuntaGmlObject root)
        {
            this.root = root;
            if (root == null) return false;
            switch (root.Type)
            {
                case "akaava:AsemakaavaAineisto": Type = DbType.AreaPlan; break;
                case "kanta:KantakarttaAineisto": Type = DbType.Map; break;
                default: Type = DbType.Unknown; break;
            }

            return GenerateGeometries();
        }

        public BindingList<GeometryPacket> Geometries
        {
            get { return geometries; }
        }

        public List<MappedGeometryPacket> GetMappedGeometries()
        {
            return GetMappedGeometryList();
        }

        public KuntaGmlObject GetStructure()
        {
            return root;
        }

        /// <summary>
        /// Setting AreaPlan or Map rebuilds mapper and all three reverse mappers from that type's
        /// mapping file and reads the label tag names from a matching interpreter. Any other value
        /// only stores the type, so the mappers and tag names from the last AreaPlan or Map setting
        /// remain.
        /// </summary>
        public InternalDataBase.DbType Type
        {
            get { return dbType; }
            set
            {
                IXmlInterpreter interpreter;
                switch (value)
                {
                    case (DbType.AreaPlan):
                        interpreter = new AreaPlanXmlInterpreter();
                        string areaplanMapPath = PathHandler.GetLayerMappingFile(InternalDataBase.DbType.AreaPlan);
                        mapper = new LayerMapper(areaplanMapPath);
                        // The two element names passed here differ by type: area plans give a
                        // boundary and a location element, and maps give a centre-line element and
                        // an empty string.
                        rmap = new LayerReverseMapper(areaplanMapPath, 
                            new LayerReverseMapper.AddTranslationSwitchDelegate(GeneralMainInterpreter.AddTranslationSwitchDelegate), 
                            "akaava:reunaviiva","akaava:sijainti", false);
                        labelRmap = new LayerReverseMapper(areaplanMapPath,
                            new LayerReverseMapper.AddTranslationSwitchDelegate(GeneralMainInterpreter.AddTranslationLabelSwitchDelegate), 
                            "akaava:reunaviiva","akaava:sijainti", true);
                        blockRmap = new LayerReverseMapper(areaplanMapPath,
                            new LayerReverseMapper.AddTranslationSwitchDelegate(GeneralMainInterpreter.AddTranslationBlockSwitchDelegate), 
                            "akaava:reunaviiva","akaava:sijainti", true);
                        break;
                    case (DbType.Map):
                        interpreter = new MapXmlInterpreter();
                        string mapMapPath = PathHandler.GetLayerMappingFile(InternalDataBase.DbType.Map);
                        mapper = new LayerMapper(mapMapPath);
                        rmap = new LayerReverseMapper(mapMapPath, 
                            new LayerReverseMapper.AddTranslationSwitchDelegate(GeneralMainInterpreter.AddTranslationSwitchDelegate), 
                            "kanta:keskilinja","", false);
                        labelRmap = new LayerReverseMapper(mapMapPath, 
                            new LayerReverseMapper.AddTranslationSwitchDelegate(GeneralMainInterpreter.AddTranslationLabelSwitchDelegate), 
                            "kanta:keskilinja","", true);
                        blockRmap = new LayerReverseMapper(mapMapPath, 
                            new LayerReverseMapper.AddTranslationSwitchDelegate(GeneralMainInterpreter.AddTranslationBlockSwitchDelegate), 
                            "kanta:keskilinja","", true);
                        break;
                    // Returns early so the interpreter-based tag assignment below never runs with
                    // an unassigned interpreter.
                    default: dbType = value; return;
                }

                xmlTagLabel = interpreter.GetXmlTagLabel();
                xmlTagLabels = interpreter.GetXmlTagLabels();
                xmlTagLabelKeyElement = interpreter.GetXmlTagLabelKeyElement();

                dbType = value;
            }
        }

        public Logger Logger
        {
            get { return logger; }
            set { logger = value; }
        }

        /// <summary>
        /// Writes name, provider and status as properties on root with the prefix of the current
        /// type; for other types nothing is added. Root must already exist.
        /// </summary>
        public void AddBaseInfo(string name, string provider, string status)
        {
            switch (dbType)
            {
                case (DbType.AreaPlan):
                    root.AddProperty("akaava:aineistonnimi", name);
                    root.AddProperty("akaava:aineistotoimittaja", provider);
                    root.AddProperty("akaava:status", status);
                    break;
                case (DbType.Map):
                    root.AddProperty("kanta:aineistonnimi", name);
                    root.AddProperty("kanta:aineistotoimittaja", provider);
                    root.AddProperty("kanta:status", status);
                    break;
            }
        }

        /// <summary>
        /// The box comes from the current packet list, not from the tree, so packets should be set
        /// before this is called. The envelope is appended to root as gml:boundedBy/gml:Envelope,
        /// with both corners and the two srs attributes.
        /// </summary>
        public void AddEnvelope(string srsDimension, string srsName)
        {
            BoundingBox bb = new BoundingBox();
            bb = DsOracle.GetWorseBoundingBox(geometries.ToList());
            KuntaGmlObject boundedBy = new KuntaGmlObject("", "gml:boundedBy");
            KuntaGmlObject envelope = new KuntaGmlObject("", "gml:Envelope");
            envelope.AddProperty("gml:lowerCorner", bb.LowerLeftAsString);
            envelope.AddProperty("gml:upperCorner", bb.UpperRightAsString);
            envelope.AddAttribute("srsDimension", srsDimension);
            envelope.AddAttribute("srsName", srsName);
            boundedBy.AddSubObject(envelope);
            root.AddSubObject(boundedBy);
        }

        /// <summary>
        /// Walks the path kaavat/Kaava/teknisetTiedot/TekninenTieto from root, getting each level
        /// by type or adding it, and puts the height system on the last node.
        /// </summary>
        public void AddHeightSystemAreaPlan(string heightSystem)
        {
            KuntaGmlObject kaavat = root.GetOrAddSubObjectByType("akaava:kaavat");
            KuntaGmlObject kaava = kaavat.GetOrAddSubObjectByType("akaava:Kaava");
            KuntaGmlObject teknisetTiedot = kaava.GetOrAddSubObjectByType("akaava:teknisetTiedot");
            KuntaGmlObject teknisetTiedot2 = teknisetTiedot.GetOrAddSubObjectByType("akaava:TekninenTieto");
            teknisetTiedot2.AddProperty("akaava:korkeusjarjestelma", heightSystem);
        }

        /// <summary>
        /// Same as the area-plan version but with the shorter map path,
        /// teknisetTiedot/TekninenTieto directly under root.
        /// </summary>
        public void AddHeightSystemMap(string heightSystem)
        {
            KuntaGmlObject teknisetTiedot = root.GetOrAddSubObjectByType("kanta:teknisetTiedot");
            KuntaGmlObject teknisetTiedot2 = teknisetTiedot.GetOrAddSubObjectByType("kanta:TekninenTieto");
            teknisetTiedot2.AddProperty("kanta:korkeusjarjestelma", heightSystem);
        }

        /// <summary>
        /// Always uses the area-plan interpreter, whatever dbType is, with the reverse mappers that
        /// the last AreaPlan or Map type setting loaded.
        /// </summary>
        public List<MappedGeometryPacket> GetMappedGeometryList()
        {
            AreaPlanMainInterpreter ai = new AreaPlanMainInterpreter(logger, rmap, labelRmap, blockRmap);
            return ai.CreateMappedGeometryList(geometries.ToList());
        }

        /// <summary>
        /// Replaces root with a tree that the interpreter builds from the current packets.
        /// </summary>
        private bool GenerateUnconvertedRootAreaPlan()
        {
            AreaPlanMainInterpreter ai = new AreaPlanMainInterpreter(logger, rmap, labelRmap, blockRmap);
            root = ai.CreateUnconvertedTree(geometries.ToList());
            return true;
        }
        private bool GenerateUnconvertedRootMap()
        {
            MapMainInterpreter ai = new MapMainInterpreter(logger, rmap, labelRmap, blockRmap);
            root = ai.CreateUnconvertedTree(geometries.ToList());
            return true;
        }

        /// <summary>
        /// Flattens the whole tree from root into packets without regenerating root.
        /// </summary>
        private bool GenerateGeometries()
        {
            SetGeometriesWithoutGeneration(GetBaseGeometriesWithXdata(root));
            return true;
        }

        /// <summary>Get all geometries with xdata from a giventype and all it's subtypes</summary>
        private List<GeometryPacket> GetBaseGeometriesWithXdata(KuntaGmlObject o)
        {
            // Returns an empty list for a null object or before any mapping has been loaded.
            List<GeometryPacket> retList = new List<GeometryPacket>();
            if (o == null || mapper == null) return retList;
            // Label containers and labels are skipped as objects of their own, because their
            // owner's GetLabelTexts call already turns them into texts.
            if (o.Type == xmlTagLabels || o.Type == xmlTagLabel) return retList;
            MappingObject mo = mapper.GetMapping(o);
            RenderSettings rs;
            // Works on a copy so that layer changes below never reach the object's own settings;
            // objects without settings get defaults with elevation from Z and linetype generation
            // on.
            if (o.RenderSettings != null)
            {
                rs = o.RenderSettings.GetCopy();
            }
            else
            {
                rs = new RenderSettings();
                rs.UseZForElevation = true;
                rs.AcadLinetypeGeneration = true;
            }

            // An empty layer, layer "0" or the unclassified layer is replaced by the mapped layer;
            // a mapped value of "[auto]" is then resolved from the object itself.
            if ((rs.Layer == "" || rs.Layer == "0") || rs.Layer == "KuntaGML_luokittelemattomat_kohteet")
            {
                rs.Layer = mo.Layer;
            }
            if (rs.Layer == "[auto]") rs.Layer = LayerMapper.ResolveAutoLayer(o);
            // Labels are gathered before the geometries so that a block built from a point can
            // take its matching label texts as attributes.
            List<IGmlGeometry> labelGeoms = GetLabelTexts(o);
            if (!String.IsNullOrEmpty(mo.PointTextElement)) AddPointsConvertedToTexts(o, mo, ref labelGeoms);
            // An object that still ends on the unclassified layer and has any label or geometry
            // has its path logged as a failed layer.
            if (rs.Layer == "KuntaGML_luokittelemattomat_kohteet" && (labelGeoms.Count > 0 || o.Geometries.Count > 0)) logger.AddFailedLayer(o.Path);
            List<GeometryPacket> localLabelPackets = new List<GeometryPacket>();
            // Each label text gets the prefix and suffix mapped for its tag and goes through
            // AddText. A non-text geometry, or a text that AddText rejects as empty, falls back to
            // the first base geometry of that label with no xdata.
            foreach (IGmlGeometry g in labelGeoms)
            {
                bool appended = false;
                if (g is GmlText)
                {
                    GmlText text = (GmlText)g;
                    MappingObject textMo = mapper.GetMapping(o, text.BlockTag);
                    if (textMo.TextPrefix != "" || textMo.TextSuffix != "") text.TextString = textMo.TextPrefix + text.TextString + textMo.TextSuffix;
                    appended = AddText(text, ref localLabelPackets, new List<Xdata>(), mapper, rs.GetCopy(), o);
                }
                if (!appended) localLabelPackets.Add(new GeometryPacket(g.GetBaseGeometriesWithXdata()[0].Key, rs.GetCopy(), new List<Xdata>()));
            }
            foreach (IGmlGeometry g in o.Geometries)
            {
                foreach (KeyValuePair<Geometry, List<Xdata>> kvp in g.GetBaseGeometriesWithXdata())
                {
                    // Geometries of kanta:siirtymasijainti objects add no packets; their labels
                    // and children are still handled.
                    if (o.Type != "kanta:siirtymasijainti")
                    {
                        bool appended = false;
                        if (g is GmlPoint3d)
                        {
                            // When the mapping turns points into text, the point was already added
                            // as a text by AddPointsConvertedToTexts, so it is skipped here.
                            if (!String.IsNullOrEmpty(mo.PointTextElement))
                            {
                                continue;
                            }
                            else
                            {
                                // Points become blocks on the mapped block layer if one is set. A
                                // block is not built on the unclassified layer, and the point is
                                // then kept as a plain geometry.
                                RenderSettings blockRs = rs.GetCopy();
                                if (mo.BlockLayer != "") blockRs.Layer = mo.BlockLayer;
                                if (blockRs.Layer != "KuntaGML_luokittelemattomat_kohteet") appended = AddBlockAndRemoveUsedLabelTextsFromList(g, ref retList, ref localLabelPackets, kvp, mapper, blockRs, o);
                            }
                        }
                        if (!appended)
                        {
                            retList.Add(new GeometryPacket(kvp.Key, rs.GetCopy(), kvp.Value));
                        }
                    }
                }                
            }
            // Labels not taken into a block are added after the object's own geometries, and the
            // children follow, so a parent's packets always come before its descendants'.
            retList.AddRange(localLabelPackets);
            foreach (KuntaGmlObject child in o.SubObjects)
            {
                retList.AddRange(GetBaseGeometriesWithXdata(child));
            }
            return retList;
        }

        /// <summary>
        /// Adds one text made from the point-text property, placed at the first geometry when that
        /// geometry is a Point3d, and rotated from the object's properties. An absent or empty
        /// property, no geometry, or a non-point first geometry adds nothing.
        /// </summary>
        private void AddPointsConvertedToTexts(KuntaGmlObject o, MappingObject mo, ref List<IGmlGeometry> geoms)
        {
            if (o.Properties.ContainsKey(mo.PointTextElement) && !String.IsNullOrEmpty(o.Properties[mo.PointTextElement]))
            {
                if (o.Geometries.Count > 0 && o.Geometries[0] is Point3d)
                {
                    GmlText textFromElevation = new GmlText(o.Properties[mo.PointTextElement], o.Geometries[0] as Point3d, LabelTextHeight);
                    textFromElevation.Rotation = GeneralXmlInterpreter.GetRotationAsGarnotroRadians(o);
                    textFromElevation.RotationSetFromProperties = true;
                    geoms.Add(textFromElevation);
                }
            }
        }

        /// <summary>
        /// Builds one block for a point and returns it in ret, always returning true. Label texts
        /// whose tag the mapping translates to a block attribute are moved into the block;
        /// labelTexts is replaced by the remaining texts, so non-text packets in it are not carried
        /// over. The caller must pass a GmlPoint3d, since it is cast directly.
        /// </summary>
        public bool AddBlockAndRemoveUsedLabelTextsFromList(IGmlGeometry gmlGeom, ref List<GeometryPacket> ret,
            ref List<GeometryPacket> labelTexts, KeyValuePair<Geometry, List<Xdata>> kvp, LayerMapper mapper, RenderSettings rs, KuntaGmlObject o)
        {
            List<GeometryPacket> newLabelTexts = new List<GeometryPacket>();

            // The block name is the layer without its first two characters, cut to four
            // characters, or to five when the fifth is 'a' or 'A'. For example "K_ABCDa123" gives
            // "ABCDa", "K_ABCD123" gives "ABCD", and "K_AB" gives "AB".
            string name = rs.Layer.Substring(2, rs.Layer.Length - 2);
            if (name.Length > 4)
            {
                if (name[4] == 'a' || name[4] == 'A') name = name.Substring(0, 5);
                else name = name.Substring(0, 4);
            }
            MappingObject mo = mapper.GetMapping(o);

            double rotation = 0;
            // Rotation comes from the direction-angle attribute of either namespace; if both are
            // present, the later one in the attribute list wins.
            foreach (KeyValuePair<string, string> pair in gmlGeom.GetAttributes())
            {
                if (pair.Key == "kanta:Suunta/kanta:suuntakulma") rotation = GeneralXmlInterpreter.GetRotationAsGarnotroRadians(pair.Value, mo);
                if (pair.Key == "akaava:Suunta/akaava:suuntakulma") rotation = GeneralXmlInterpreter.GetRotationAsGarnotroRadians(pair.Value, mo);
            }
            Block b = new Block(GeneralXmlInterpreter.GetBlockGarnotroPosition((GmlPoint3d)gmlGeom, mo, rotation), name, 1, 1, 0);
            b.RotRad = rotation;
            foreach (GeometryPacket pair in labelTexts)
            {
                if (pair.Geometry is GmlText)
                {
                    GmlText text = (GmlText)pair.Geometry;
                    if (mo.BlockTranslations.ContainsKey(text.BlockTag))
                    {
                        string tag = mo.BlockTranslations[text.BlockTag];
                        // Texts taken into a block are set to bottom-left justification before
                        // they become attributes.
                        text.VerJustify = Text.VerJustifyType.Bottom;
                        text.HorJustify = Text.HorJustifyType.Left;
                        b.Attributes.Add(tag, text);
                    }
                    else
                    {
                        newLabelTexts.Add(pair);
                    }
                }
            }
            
            // Translated properties that had no label text become plain string attributes, so each
            // translated property reaches the block once, either as a placed text or as a value.
            foreach (KeyValuePair<string, string> pair in mo.BlockTranslations)
            {
                if (o.Properties.ContainsKey(pair.Key))
                {
                    bool found = false;
                    foreach (GeometryPacket p in labelTexts)
                    {
                        if (p.Geometry is GmlText)
                        {
                            GmlText text = (GmlText)p.Geometry;
                            if (text.BlockTag == pair.Key) found = true;
                        }
                    }
                    if (!found)
                    {
                        b.Attributes.Add(pair.Value, o.Properties[pair.Key]);
                    }
                }
            }
            // A rotation within 0.000001 of zero counts as unset and is replaced by the rotation
            // read from the object's properties.
            if (Math.Abs(b.RotRad) < 0.000001) b.RotRad = GeneralXmlInterpreter.GetRotationAsGarnotroRadians(o, mo);
            ret.Add(new GeometryPacket(b, rs, kvp.Value));
            labelTexts = newLabelTexts;
            return true;
        }

        /// <summary>
        /// Adds a clone of the text, so the label geometry itself is not changed. Rotation is taken
        /// from the object plus π/2 unless the text already carries a rotation from properties. The
        /// passed render settings are changed in place, so callers hand in a copy. Returns false
        /// and adds nothing for a null or empty text.
        /// </summary>
        public bool AddText(IGmlGeometry gmlGeom, ref List<GeometryPacket> ret, List<Xdata> xData, LayerMapper mapper, RenderSettings rs, KuntaGmlObject o)
        {
            GmlText text = (GmlText)((ICloneable)gmlGeom).Clone();

            if (!text.RotationSetFromProperties) text.Rotation = GeneralXmlInterpreter.GetRotationAsGarnotroRadians(o) + Math.PI / 2;

            if (o.Properties.ContainsKey("kanta:kohta"))
            {
                text.Justify = GeneralXmlInterpreter.TranslateJustification(o.Properties["kanta:kohta"]);
            }
            // Checked after the kanta variant, so an akaava justification wins when both
            // properties exist.
            if (o.Properties.ContainsKey("akaava:kohta"))
            {
                text.Justify = GeneralXmlInterpreter.TranslateJustification(o.Properties["akaava:kohta"]);
            }
            string elementName = "";
            if (o.Properties.ContainsKey(xmlTagLabelKeyElement)) elementName = o.Properties[xmlTagLabelKeyElement];
            MappingObject mo = mapper.GetMapping(o, elementName);
            // The label layer of the mapping is used, with the main layer as fallback when it is
            // empty.
            if (mo.LabelLayer == "") rs.Layer = mo.Layer; else rs.Layer = mo.LabelLayer;

            if (text.TextString != null && text.TextString != "")
            {
                ret.Add(new GeometryPacket(text, rs, xData));
                return true;
            }
            else
            {
                return false;
            }
        }        

        

        /// <summary>
        /// For each label under a label container, the grandparent object is the text's owner, and
        /// the label's key property names which owner property holds the text. The position is the
        /// first Point3d among the label's geometries; only a label with no geometries at all falls
        /// back to the owner's first Point3d, and with no point nothing is made.
        /// </summary>
        private List<IGmlGeometry> GetLabelTexts(KuntaGmlObject o)
        {
            List<IGmlGeometry> geoms = new List<IGmlGeometry>();

            List<KuntaGmlObject> objs = o.GetSubObjectsWithType(xmlTagLabels);
            foreach (KuntaGmlObject labels in objs)
            {
                List<KuntaGmlObject> labelObjs = labels.GetSubObjectsWithType(xmlTagLabel);
                foreach (KuntaGmlObject label in labelObjs)
                {
                    if (label.Type == xmlTagLabel && label.Parent.Type == xmlTagLabels && label.Parent.Parent != null && label.Properties.ContainsKey(xmlTagLabelKeyElement))
                    {
                        KuntaGmlObject textObj = label.Parent.Parent;
                        string key = label.Properties[xmlTagLabelKeyElement];
                        Point3d textPos = null;
                        if (label.Geometries.Count > 0)
                        {
                            foreach (IGmlGeometry g in label.Geometries)
                            {
                                if (g is Point3d)
                                {
                                    textPos = (Point3d)g;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            foreach (IGmlGeometry g in textObj.Geometries)
                            {
                                if (g is Point3d)
                                {
                                    textPos = (Point3d)g;
                                    break;
                                }
                            }
                        }
                        if (textPos != null)
                        {
                            // An exact key match adds one text tagged with the key. Otherwise
                            // every owner property whose name matches the key case-insensitively
                            // adds a text tagged with that property's own name.
                            if (textObj.Properties.ContainsKey(key))
                            {
                                GmlText textGeom = new GmlText(textObj.Properties[key], textPos, LabelTextHeight);
                                textGeom.BlockTag = key;
                                textGeom.Rotation = GeneralXmlInterpreter.GetRotationAsGarnotroRadians(label);
                                textGeom.RotationSetFromProperties = true;
                                if (textGeom.TextString != null && textGeom.TextString != "") geoms.Add(textGeom);
                            }
                            else
                            {
                                foreach (string s in textObj.Properties.Keys)
                                {
                                    if (s.ToLower() == key.ToLower())
                                    {
                                        GmlText textGeom = new GmlText(textObj.Properties[s], textPos, LabelTextHeight);
                                        textGeom.BlockTag = s;
                                        textGeom.Rotation = GeneralXmlInterpreter.GetRotationAsGarnotroRadians(label);
                                        textGeom.RotationSetFromProperties = true;
                                        if (textGeom.TextString != null && textGeom.TextString != "") geoms.Add(textGeom);
                                    }
                                }
                            }
                        }
                        // Also tries the key with the namespace prefix of the key element: with a
                        // key element "kanta:x" and key "nimi", the property "kanta:nimi" adds one
                        // more text, which has no block tag.
                        string prefix = xmlTagLabelKeyElement.Split(':')[0];
                        if (textObj.Properties.ContainsKey(prefix + ":" + key) && textPos != null)
                        {
                            GmlText textGeom = new GmlText(textObj.Properties[prefix + ":" + key], textPos, LabelTextHeight);
                            textGeom.Rotation = GeneralXmlInterpreter.GetRotationAsGarnotroRadians(label);
                            textGeom.RotationSetFromProperties = true;
                            if (textGeom.TextString != null && textGeom.TextString != "") geoms.Add(textGeom);
                        }
                    }
                }
            }
            return geoms;
        }

        /// <summary>
        /// Maps each layer to the third '/'-separated segment of its reverse-mapping name and keeps
        /// each segment once; layers with no reverse mapping, or names with fewer than three
        /// segments, add nothing.
        /// </summary>
        public List<string> GetCapabilitiesByLayers(List<string> layers)
        {
            List<string> retStrs = new List<string>();
            

            foreach (string s in layers)
            {
                ReverseMappingObject ro = rmap.GetReverseMapObject(s);
                if (ro != null)
                {
                    string cap = GetNthLevelType(ro.Name, 3);
                    if (cap != "" && !retStrs.Contains(cap)) retStrs.Add(cap);
                }
            }
            return retStrs;
        }

        /// <summary>
        /// Layers are de-duplicated within each type name but not across type names. An empty list
        /// of type names returns every mapped layer instead.
        /// </summary>
        public List<string> GetLayersForTypeNames(List<string> typeNames)
        {
            List<string> retStrs = new List<string>();
            foreach (string s in typeNames)
            {
                retStrs.AddRange(GetLayersForTypeName(s));
            }
            if (typeNames.Count == 0) retStrs = mapper.GetAllMappedLayers();
            return retStrs;
        }
        /// <summary>
        /// Gathers the main layer and the reverse layers of every mapping for the type name, each
        /// layer once, in the order first seen.
        /// </summary>
        public List<string> GetLayersForTypeName(string typeName)
        {
            List<string> retStrs = new List<string>();
            List<MappingObject> moList = mapper.GetMappingsWithTypeName(typeName);

            foreach (MappingObject mo in moList)
            {
                if (!retStrs.Contains(mo.Layer))
                {
                    retStrs.Add(mo.Layer);
                }
                foreach (string s in mo.ReverseLayers)
                {
                    if (!retStrs.Contains(s))
                    {
                        retStrs.Add(s);
                    }
                }
            }
            return retStrs;
        }

        /// <summary>
        /// For area plans, returns the union of the keys of the three reverse maps in the order
        /// plain, label, block; for maps, returns the forward mapper's layers; for any other type,
        /// returns null.
        /// </summary>
        public List<String> GetAllReverseMappedLayers()
        {
            if (dbType == DbType.AreaPlan)
            {
                List<String> retVal = new List<string>();
                foreach (string s in rmap.ReverseMap.Keys)
                {
                    if (!retVal.Contains(s)) retVal.Add(s);
                }
                foreach (string s in labelRmap.ReverseMap.Keys)
                {
                    if (!retVal.Contains(s)) retVal.Add(s);
                }
                foreach (string s in blockRmap.ReverseMap.Keys)
                {
                    if (!retVal.Contains(s)) retVal.Add(s);
                }
                return retVal;
            }
            else if (dbType == DbType.Map) return mapper.GetAllMappedLayers();
            else return null;
        }


        



        /// <summary>
        /// Returns the segment at the 1-based level: "a/b/c/d" at level 3 gives "c", while "a/b"
        /// gives "". A leading slash adds an empty first segment, so "/a/b/c" at level 3 gives "b".
        /// </summary>
        private string GetNthLevelType(string featureTypePath, int level)
        {
            if (featureTypePath == null || featureTypePath == "") return "";
            string[] s = featureTypePath.Split('/');
            if (s.Length >= level)
            {
                return s[level - 1];
            }
            else
            {
                return "";
            }
        }

    }

}
