/*
 * Stores InfraModel classification data (a feature type, an infra code and string attributes) for
 * AutoCAD entities, and moves it between entity extended data, XML feature nodes and an editing
 * form. A static table maps each InfraModelType to an ordered list of (key, label) pairs. The
 * first pair holds the type's own name and description, and the remaining pairs are its attribute
 * keys; name lookups, reverse type lookups and Edit all read this table. AttachTo writes the type
 * name, infra code and attributes as xdata under one registered application name, which InitRegApp
 * first ensures exists in the active document. ReadInfraModelInfo parses that xdata back in the
 * same order. When no infra code is stored, SetFromEntity takes one from
 * InfraModelFile.ImMappingsOut, keyed by the entity's layer.
 */
#region Using directives
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Geometry;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Xml;
using System.Windows.Forms;
#endregion

namespace StringLineEditor
{
    /// <summary>
    /// Lets a list of two-item tuples take Add(a, b) directly, which also makes two-item brace
    /// entries valid in its collection initializers.
    /// </summary>
    public static class TupleListExtensions
    {
        public static void Add<T1, T2>(this IList<Tuple<T1, T2>> list, T1 item1, T2 item2)
        {
            list.Add(Tuple.Create(item1, item2));
        }
    }

    public class InfraModelInfo
    {
        public enum InfraModelType
        {
            None = 0,
            Cable = 1,
            Footing = 2,
            Railing = 3,
            Fence = 4,
            SurfaceStructure = 5,
            PlanFeature = 6
        }

        /// <summary>
        /// For each type, index 0 pairs the type name with its description. Every later entry pairs
        /// an attribute key with the label shown in the form. Edit relies on this order to match
        /// labels with values.
        /// </summary>
        private static Dictionary<InfraModelType, List<Tuple<string, string>>> _properties;

        /// <summary>
        /// Comma-separated entity type names in AutoCAD selection-filter syntax, where a leading *
        /// matches any prefix, so "*POLYLINE" covers every polyline variant.
        /// </summary>
        private static Dictionary<InfraModelType, string> _entityTypeFilters;

        static InfraModelInfo()
        {
            Dictionary<InfraModelType, List<Tuple<string, string>>> properties = new Dictionary<InfraModelType, List<Tuple<string, string>>>();
            properties.Add(InfraModelType.Cable,
                new List<Tuple<string, string>>() {
                    Tuple.Create("IM_cable", "Kaapeli"),
                    Tuple.Create("label" , "Nimi"),
                    Tuple.Create("owner", "Omistaja"),
                    Tuple.Create("networkType", "Verkko"),
                    Tuple.Create("cableType", "Tyyppi"),
                    Tuple.Create("radiusAround", "Säde"),
                    Tuple.Create("widthRight", "Leveys oikealla"),
                    Tuple.Create("heightAbove", "Korkeus päällä"),
                    Tuple.Create("widthLeft", "Leveys vasemmalla"),
                    Tuple.Create("heightBelow", "Korkeus alla"),
                });
            properties.Add(InfraModelType.Footing,
                new List<Tuple<string, string>>() {
                    Tuple.Create("IM_footing", "Jalusta"),
                    Tuple.Create("label", "Nimi"),
                    Tuple.Create("footingHeight", "Korkeus"),
                    Tuple.Create("footingMaterial", "Materiaali"),
                    Tuple.Create("foundationType", "Perustus"),
                    Tuple.Create("radiusAround", "Säde"),
                    Tuple.Create("length", "Pituus"),
                    Tuple.Create("lengthDir", "Pituuden suunta"),
                    Tuple.Create("width", "Leveys"),
                });
            properties.Add(InfraModelType.Railing,
                new List<Tuple<string, string>>()
                {
                    Tuple.Create("IM_railing", "Kaide"),
                    Tuple.Create("label", "Nimi"),
                    Tuple.Create("railingType", "Tyyppi"),
                    Tuple.Create("purpose", "Käyttötarkoitus"),
                    Tuple.Create("shockResistaceClass", "Iskunkestävyys"),
                    Tuple.Create("snowPlowingDurabilityCategory", "Aurauksenkestävyys"),
                    Tuple.Create("normalizedWorkingWidht", "Leveys"),
                    Tuple.Create("railingHeight", "Korkeus"),
                    Tuple.Create("railHeight", "Kaiteen korkeus"),
                    Tuple.Create("railingMaterial", "Kaidemateriaali"),
                    Tuple.Create("startType", "Alku"),
                    Tuple.Create("endType", "Loppu"),
                });
            properties.Add(InfraModelType.Fence,
                new List<Tuple<string, string>>()
                {
                    Tuple.Create("IM_fence", "Aita"),
                    Tuple.Create("label", "Nimi"),
                    Tuple.Create("fenceType", "Tyyppi"),
                    Tuple.Create("fenceHeight", "Korkeus"),
                    Tuple.Create("postMaterial", "Tolpan materiaali"),
                    Tuple.Create("postShape", "Tolpan muoto"),
                });
            properties.Add(InfraModelType.SurfaceStructure,
                new List<Tuple<string, string>>()
                {
                    Tuple.Create("IM_surfaceStructure", "Pintarakenne"),
                    Tuple.Create("material", "Materiaali"),
                    Tuple.Create("thickness" , "Paksuus"),
                    Tuple.Create("surfaceRef" , "Pintaviite"),
                });
            properties.Add(InfraModelType.PlanFeature,
                new List<Tuple<string, string>>()
                {
                    Tuple.Create("IM_planfeature", "Suunnittelukohde"),
                    Tuple.Create("type", "Tyyppi"),
                    Tuple.Create("material", "Materiaali"),
                });

            _properties = properties;
            _entityTypeFilters = new Dictionary<InfraModelType, string>();
            _entityTypeFilters[InfraModelType.Cable] = "*POLYLINE";
            _entityTypeFilters[InfraModelType.Footing] = "*POLYLINE,INSERT,POINT,CIRCLE";
            _entityTypeFilters[InfraModelType.Railing] = "*POLYLINE";
            _entityTypeFilters[InfraModelType.Fence] = "*POLYLINE";
            _entityTypeFilters[InfraModelType.SurfaceStructure] = "*POLYLINE";
            _entityTypeFilters[InfraModelType.PlanFeature] = "*POLYLINE,INSERT,POINT,CIRCLE";
            // The application name under which every InfraModel xdata block is stored and looked
            // up.
            _regAppName = "MILEREXInfraModelInfo";
            // Starts empty; each document gets an entry the first time InitRegApp registers the
            // name in it.
            _regAppInitialized = new Dictionary<Document, bool>();
        }

        public static string GetEntityTypeFilter(InfraModelType type)
        {
            // None has no filter entry, so it returns an empty string instead of a lookup that
            // would throw.
            if (type == InfraModelType.None)
                return string.Empty;

            return _entityTypeFilters[type];
        }

        private static string _regAppName;        

        /// <summary>
        /// Keyed by Document, so each open drawing registers the application name once; entries are
        /// never removed.
        /// </summary>
        private static Dictionary<Document, bool> _regAppInitialized;

        public InfraModelType Type
        {
            get;
            private set;
        }

        public string TypeName
        {
            get
            {
                return GetTypeName(Type);
            }
        }

        /// <summary>
        /// Returns null for None, because None has no table entry.
        /// </summary>
        public static string GetTypeName(InfraModelType type)
        {
            return GetTypeData(type)?.Item1;
        }

        public string TypeDescription
        {
            get
            {
                return GetTypeDescription(Type);
            }
        }

        public static string GetTypeDescription(InfraModelType type)
        {
            return GetTypeData(type)?.Item2;
        }

        private static Tuple<string, string> GetTypeData(InfraModelType type)
        {
            // TryGetValue leaves list null for a missing type, so the null-conditional index
            // yields null instead of throwing.
            _properties.TryGetValue(type, out var list);
            return list?[0];
        }

        /// <summary>
        /// Keys are the raw xdata or XML labels. SetFromEntity replaces the whole dictionary, while
        /// SetFromXmlNode and Edit add or overwrite entries.
        /// </summary>
        public Dictionary<string, string> Attributes
        {
            get;
            private set;

        } = new Dictionary<string, string>();

        public string InfraCode
        {
            get;
            set;

        } = string.Empty;

        public InfraModelInfo()
        {
        }

        public InfraModelInfo(InfraModelType type)
        {
            Type = type;
        }

        /// <summary>
        /// Type changes only when the xdata holds a type name, and an unknown name throws from
        /// GetType. Attributes are always replaced, even by an empty dictionary. If neither the
        /// xdata nor the layer mapping supplies a code, the previous InfraCode is kept.
        /// </summary>
        public void SetFromEntity(Entity ent)
        {
            string typeName;
            string infraCode;
            Attributes = ReadInfraModelInfo(ent, out typeName, out infraCode);
            if (!string.IsNullOrWhiteSpace(typeName))
                Type = GetType(typeName);
            if (!string.IsNullOrWhiteSpace(infraCode))
            {
                InfraCode = infraCode;
            }
            else
            {
                if (InfraModelFile.ImMappingsOut.TryGetValue(ent.Layer, out string infraFeatureCode))
                {
                    InfraCode = infraFeatureCode;
                }
            }
        }

        /// <summary>
        /// Reads the node's code attribute as the type name and each child's label and value
        /// attributes as one attribute. A missing or unknown code throws from GetType. Existing
        /// attributes are kept and overwritten only where labels repeat.
        /// </summary>
        public void SetFromXmlNode(XmlNode node)
        {
            var code = InfraModelXml.ReadAttribute(node, "code");
            Type = GetType(code);

            foreach (XmlNode child in node.ChildNodes)
            {
                Attributes[InfraModelXml.ReadAttribute(child, "label")] = InfraModelXml.ReadAttribute(child, "value");
            }
        }

        /// <summary>
        /// Builds a reverse map from each type's first-pair name to its type on every call. A name
        /// not in the table throws KeyNotFoundException.
        /// </summary>
        private InfraModelType GetType(string typeName)
        {
            Dictionary<string, InfraModelType> typeData = _properties.ToDictionary(x => x.Value[0].Item1, y => y.Key);
            return typeData[typeName];
        }

        /// <summary>
        /// Expected xdata layout is the application name, then string pairs. The first pair is
        /// (type name, infra code), and later pairs are (attribute key, value). Example: [app,
        /// "IM_cable", "K1", "owner", "X"] gives typeName "IM_cable", infraCode "K1" and {owner:
        /// X}. A trailing unpaired item is dropped, and a repeated key keeps its last value.
        /// </summary>
        public static Dictionary<string, string> ReadInfraModelInfo(Entity ent, out string typeName, out string infraCode)
        {
            typeName = string.Empty;
            infraCode = string.Empty;

            var attr = new Dictionary<string, string>();

            if (ent == null)
                return attr;

            ResultBuffer buffer = ent.GetXDataForApplication(_regAppName);

            if (buffer == null)
                return attr;

            var enumerator = buffer.GetEnumerator();
            var first = true;
            // If the buffer is empty, this MoveNext fails harmlessly and the loop's first MoveNext
            // exits immediately.
            enumerator.MoveNext(); //skip regapp name
            while (true)
            {
                if (!enumerator.MoveNext())
                    break;
                string key = enumerator.Current.Value.ToString();
                if (!enumerator.MoveNext())
                    break;
                string val = enumerator.Current.Value.ToString();
                if (first)
                {
                    typeName = key;
                    infraCode = val;
                }
                else
                {
                    attr[key] = val;
                }
                first = false;
            }
            return attr;
        }

        /// <summary>
        /// For None, GetTypeName returns null while the read name is at least empty, so the result
        /// is false.
        /// </summary>
        public static bool HasInfo(Entity ent, InfraModelType type)
        {
            ReadInfraModelInfo(ent, out string typeName, out string infraCode);
            return GetTypeName(type) == typeName;
        }

        public static string GetTypeName (Entity ent)
        {
            ReadInfraModelInfo(ent, out string typeName, out string infraCode);
            return typeName;
        }

        /// <summary>
        /// For an unmatched name, FirstOrDefault returns a default pair whose Value is null, so the
        /// result is null.
        /// </summary>
        public static string GetTypeDescription(Entity ent)
        {
            string typeName = GetTypeName(ent);
            return _properties.FirstOrDefault(x => x.Value[0].Item1 == typeName).Value?[0].Item2;
        }

        /// <summary>
        /// Opens the object for write inside the caller's transaction; a non-entity object becomes
        /// null and yields false.
        /// </summary>
        public bool AttachTo(Transaction tr, ObjectId objId)
        {
            if (objId.IsNull || !objId.IsValid)
                return false;
            Entity ent = tr.GetObject(objId, OpenMode.ForWrite) as Entity;
            return AttachTo(ent);
        }

        /// <summary>
        /// The entity must already be open for write. Values are written in the exact order
        /// ReadInfraModelInfo expects, using group code 1001 for the application name and 1000 for
        /// each string. Null attribute values are stored as empty strings.
        /// </summary>
        public bool AttachTo(Entity ent)
        {
            if (ent == null || Type == InfraModelType.None)
                return false;

            InitRegApp();
            ResultBuffer buffer = new ResultBuffer();
            buffer.Add(new TypedValue(1001, _regAppName));
            buffer.Add(new TypedValue(1000, TypeName));
            buffer.Add(new TypedValue(1000, InfraCode));
            foreach (var attr in Attributes)
            {
                buffer.Add(new TypedValue(1000,  attr.Key));
                buffer.Add(new TypedValue(1000, attr.Value != null ? attr.Value : string.Empty));
            }
            ent.XData = buffer;
            return true;
        }

        /// <summary>
        /// Does nothing without an active document. The document is marked initialized only after
        /// the transaction commits, so a failure leads to a retry on the next call.
        /// </summary>
        public static void InitRegApp()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (doc == null)
                return;
            if (_regAppInitialized.TryGetValue(doc, out bool initialized) && initialized)
                return;

            Database db = doc.Database;
            using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
            {
                RegAppTable rat = (RegAppTable)tr.GetObject(db.RegAppTableId, OpenMode.ForRead, false);
                if (!rat.Has(_regAppName))
                {
                    rat.UpgradeOpen();
                    RegAppTableRecord regAppRecord = new RegAppTableRecord();
                    regAppRecord.Name = _regAppName;
                    rat.Add(regAppRecord);
                    tr.AddNewlyCreatedDBObject(regAppRecord, true);
                }
                tr.Commit();
                _regAppInitialized[doc] = true;
            }
        }

        /// <summary>
        /// Returns null when the key is absent.
        /// </summary>
        public string GetValue(string key)
        {
            Attributes.TryGetValue(key, out string value);
            return value;
        }

        /// <summary>
        /// Index 0 (the type's own name) is skipped so that labels and values line up. For Fence
        /// this leaves five entries: label through postShape. Values are read back by index, so the
        /// form must return as many values as it was given. Cancelling leaves the object unchanged.
        /// On OK, every listed key is written, including keys that were absent before.
        /// </summary>
        public bool Edit()
        {
            if (Type == InfraModelType.None)
                return false;
            var form = new PropertiesForm();
            form.Text = TypeDescription;
            form.InfraCode = InfraCode;

            var properties = _properties[Type].Skip(1).ToList();
            form.Labels = properties.Select(x => x.Item2).ToList();

            form.Values = properties.Select(x => GetValue(x.Item1)).ToList();
            if (form.ShowDialog() != DialogResult.OK)
                return false;
            InfraCode = form.InfraCode;
            for (var i = 0; i < properties.Count; i++)
            {
                Attributes[properties[i].Item1] = form.Values[i];
            }
            return true;
        }
    }
}
