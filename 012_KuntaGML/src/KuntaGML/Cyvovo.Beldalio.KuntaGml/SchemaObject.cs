/*
 * Builds and stores a tree that mirrors a compiled XML schema. Each node records an element's
 * prefixed name, whether it is optional, required or part of a choice, and its simple data type,
 * and holds its child elements keyed by prefixed name. The tree starts from a root made with the
 * parameterless constructor. Each element node is built recursively from an XmlSchemaElement, and
 * the root is passed down so that elements with a substitution group are registered in the root's
 * two lookup dictionaries. A thread-static list of types being expanded stops endless recursion
 * through self-containing types, and the finished tree can be binary-serialized, compared
 * structurally and walked with slash-separated paths.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Schema;

namespace Cyvovo.Beldalio.KuntaGml
{
    [Serializable]
    public class SchemaMapObject : ISerializable
    {
        /// <summary>
        /// Optional and Required come from minOccurs. HasChoice marks a node whose content holds a
        /// choice, and Choice marks each child taken from such a choice, replacing its Optional or
        /// Required value.
        /// </summary>
        public enum SmoType { Optional, Required, HasChoice, Choice }

        private String name;
        private SmoType smoType;
        private Dictionary<String, SchemaMapObject> subObjects;
        /// <summary>
        /// rootDictionary maps a substitution group name to the names of its members, and
        /// rootDictionaryObject maps it to the member nodes, in the same order; only the
        /// parameterless constructor or deserialization gives them values.
        /// </summary>
        private Dictionary<String, List<String>> rootDictionary;
        private Dictionary<String, List<SchemaMapObject>> rootDictionaryObject;
        private String dataType = "";

        private String dataValueType = "";

        private String substitutionGroup = "";

        /// <summary>
        /// Stack of schema types being expanded on the current thread. Because of [ThreadStatic], a
        /// field initializer would run only for the first thread, so the constructor creates the
        /// list when it is null.
        /// </summary>
        [ThreadStatic]
        private static List<XmlSchemaType> typesInProgress;

        /// <summary>
        /// The node is registered in the root's substitution dictionaries before its children are
        /// built, and that same reference gains its children afterwards. Children are built only if
        /// the element's type is not already on the stack, so for a type that contains itself the
        /// inner node is created without children instead of recursing forever. The type is popped
        /// in finally so that an exception cannot leave it on the stack.
        /// </summary>
        public SchemaMapObject(XmlSchemaElement element, SchemaMapObject root)
        {
            name = GetQualifiedName(element);
            subObjects = new Dictionary<String, SchemaMapObject>();
            smoType = SmoType.Optional;
            // MinOccurs 0 stays Optional; AddSubMappingObjects or the parent's expansion may later
            // overwrite this with HasChoice or Choice.
            if (element.MinOccurs > 0)
                smoType = SmoType.Required;
            // dataType and dataValueType stay empty unless the element's schema type has a
            // Datatype.
            if (element.ElementSchemaType != null)
                if (element.ElementSchemaType.Datatype != null)
                {
                    dataType = element.ElementSchemaType.Datatype.ToString();
                    if (element.ElementSchemaType.Datatype.ValueType != null)
                        dataValueType = element.ElementSchemaType.Datatype.ValueType.ToString();
                }
            substitutionGroup = GetSubstitutionGroup(element);
            if (substitutionGroup != "")
                AddSubstitutionGroupToRootDirectory(root);
            XmlSchemaType est = element.ElementSchemaType;
            if (typesInProgress == null)
                typesInProgress = new List<XmlSchemaType>();
            if (est == null || !typesInProgress.Contains(est))
            {
                typesInProgress.Add(est);
                try { AddSubMappingObjects(root, element); }
                finally { typesInProgress.RemoveAt(typesInProgress.Count - 1); }
            }

        }

        /// <summary>
        /// Root node: named "root", with no data type. It is the only kind of node built here with
        /// the substitution dictionaries, which element constructors fill through their root
        /// argument.
        /// </summary>
        public SchemaMapObject()
        {
            name = "root";
            subObjects = new Dictionary<String, SchemaMapObject>();
            rootDictionary = new Dictionary<String, List<string>>();
            rootDictionaryObject = new Dictionary<string, List<SchemaMapObject>>();
        }

        /// <summary>
        /// deserializer constructor for binary serialization
        /// </summary>
        /// <param name="info">container of serialization information</param>
        /// <param name="ctxt">content of a serialization stream</param>
        public SchemaMapObject(SerializationInfo info, StreamingContext ctxt)
        {
            // Keys must match those written in GetObjectData. Child nodes and root dictionaries
            // come back as whole object graphs, and typesInProgress is not part of the stored
            // data.
            name = (string)info.GetValue("name", typeof(string));
            smoType = (SmoType)info.GetValue("smoType", typeof(SmoType));
            dataType = (string)info.GetValue("dataType", typeof(string));
            dataValueType = (string)info.GetValue("dataValueType", typeof(string));
            substitutionGroup = (string)info.GetValue("substitutionGroup", typeof(string));
            subObjects = (Dictionary<string, SchemaMapObject>)info.GetValue("subObjects", typeof(Dictionary<string, SchemaMapObject>));
            rootDictionary = (Dictionary<string, List<string>>)info.GetValue("rootDictionary", typeof(Dictionary<string, List<string>>));
            rootDictionaryObject = (Dictionary<string, List<SchemaMapObject>>)info.GetValue("rootDictionaryObject", typeof(Dictionary<string, List<SchemaMapObject>>));
        }

        /// <summary>
        /// serializer which is called on serialization
        /// </summary>
        /// <param name="info">container of serialization information</param>
        /// <param name="ctxt">content of a serialization stream</param>
        public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
        {
            info.AddValue("name", name);
            info.AddValue("smoType", smoType);
            info.AddValue("dataType", dataType);
            info.AddValue("dataValueType", dataValueType); 
            info.AddValue("substitutionGroup", substitutionGroup);
            info.AddValue("subObjects", subObjects);
            info.AddValue("rootDictionary", rootDictionary);
            info.AddValue("rootDictionaryObject", rootDictionaryObject);

        }


        /// <summary>
        /// Structural equality: scalar fields are compared first, then child nodes are compared
        /// recursively in both directions so that neither side has an extra key, and then both root
        /// dictionaries, whose lists must match item by item in order.
        /// </summary>
        public override bool Equals(object obj)
        {
            SchemaMapObject smo;

            if (!(obj is SchemaMapObject))
                return false;

            smo = (SchemaMapObject)obj;

            if (smo.name != name)
                return false;
            if (!smo.smoType.Equals(smoType))
                return false;
            if (smo.dataType != dataType)
                return false;
            if (smo.dataValueType != dataValueType)   
                return false;
            if (smo.substitutionGroup != substitutionGroup)
                return false;

            try
            {
                foreach (KeyValuePair<String, SchemaMapObject> kvp in smo.subObjects)
                {
                    if (!subObjects.ContainsKey(kvp.Key) ||
                        !subObjects[kvp.Key].Equals((kvp.Value)))
                        return false;
                }
                foreach (KeyValuePair<String, SchemaMapObject> kvp in subObjects)
                {
                    if (!smo.subObjects.ContainsKey(kvp.Key) ||
                        !smo.subObjects[kvp.Key].Equals((kvp.Value)))
                        return false;
                }


                if (rootDictionary != null && smo.rootDictionary != null)
                {
                    foreach (KeyValuePair<String, List<String>> kvp in smo.rootDictionary)
                    {
                        if (!rootDictionary.ContainsKey(kvp.Key))
                            return false;
                        // The loop runs up to the longer list's length. When lengths differ,
                        // indexing the shorter list throws ArgumentOutOfRangeException, and the
                        // catch below turns that into false.
                        for (int i = 0; i < rootDictionary[kvp.Key].Count || i < kvp.Value.Count; i++)
                        {
                            if (rootDictionary[kvp.Key][i] != kvp.Value[i])
                                return false;
                        }
                    }
                    foreach (KeyValuePair<String, List<String>> kvp in rootDictionary)
                    {
                        if (!smo.rootDictionary.ContainsKey(kvp.Key))
                            return false;
                        for (int i = 0; i < smo.rootDictionary[kvp.Key].Count || i < kvp.Value.Count; i++)
                        {
                            if (smo.rootDictionary[kvp.Key][i] != kvp.Value[i])
                                return false;
                        }
                    }
                }
                else
                {
                    // Reached when at least one side is null: both null, as on non-root nodes,
                    // counts as equal, while only one null counts as not equal.
                    if ((rootDictionary == null && smo.rootDictionary != null) ||
                        (rootDictionary != null && smo.rootDictionary == null))
                        return false;
                }

                if (rootDictionaryObject != null && smo.rootDictionaryObject != null)
                {
                    foreach (KeyValuePair<String, List<SchemaMapObject>> kvp in smo.rootDictionaryObject)
                    {
                        if (!rootDictionaryObject.ContainsKey(kvp.Key))
                            return false;
                        for (int i = 0; i < rootDictionaryObject[kvp.Key].Count || i < kvp.Value.Count; i++)
                        {
                            if (!(rootDictionaryObject[kvp.Key][i].Equals(kvp.Value[i])))
                                return false;
                        }
                    }
                    foreach (KeyValuePair<String, List<SchemaMapObject>> kvp in rootDictionaryObject)
                    {
                        if (!smo.rootDictionaryObject.ContainsKey(kvp.Key))
                            return false;
                        for (int i = 0; i < smo.rootDictionaryObject[kvp.Key].Count || i < kvp.Value.Count; i++)
                        {
                            if (!(smo.rootDictionaryObject[kvp.Key][i].Equals(kvp.Value[i])))
                                return false;
                        }
                    }
                }
                else
                {
                    if ((rootDictionaryObject == null && smo.rootDictionaryObject != null) ||
                        (rootDictionaryObject != null && smo.rootDictionaryObject == null))
                        return false;
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Built only from the scalar fields that Equals checks first, so equal objects get equal
        /// hash codes; nodes that differ only in their children share a code.
        /// </summary>
        public override int GetHashCode()
        {
            String hc = name + smoType.ToString() + dataType + dataValueType + substitutionGroup;

            return hc.GetHashCode();
        }

        public String Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        public SmoType Type
        {
            get
            {
                return smoType;
            }
            set
            {
                smoType = value;
            }
        }

        public String DataType {
            get
            {
                return dataType;
            }
            set 
            { 
                dataType = value; 
            }
        }

        public String DataValueType
        {
            get
            {

                return dataValueType;
            }
            set
            {
                dataValueType = value;
            }

        }

        /// <summary>
        /// A compiled element without a substitution group has an empty qualified name, which
        /// GetQualifiedName turns into ":". That result is treated as no group, and the hard-coded
        /// list below is tried instead. Returns "" when neither applies.
        /// </summary>
        public String GetSubstitutionGroup(XmlSchemaElement xse)
        {
            String result = "";
            if (xse != null && xse.SubstitutionGroup != null)
            {
                String testResult = GetQualifiedName(xse.SubstitutionGroup);
                if (testResult != ":")
                    return testResult;
            }
            //This is hard coded. The listed objects can be substituted but don't have substitutionGroup
            if (result == "")
            {
                switch (GetQualifiedName(xse))
                {
                    case "akaava:Kaavamaarays":
                        result = "akaava:_Kaavamaarayskohde";
                        break;
                    default:
                        break;

                }
            }

            return result;
        }

        /// <summary>
        /// The two lists for a group are always extended together, so index i in both refers to the
        /// same node. root must be the root node, since other nodes have null dictionaries. A node
        /// is added each time one is constructed, so an element reached through two parents is
        /// listed twice under its group.
        /// </summary>
        public void AddSubstitutionGroupToRootDirectory(SchemaMapObject root)
        {
            if (root.RootDictionary.ContainsKey(substitutionGroup))
            {
                root.RootDictionary[substitutionGroup].Add(name);
                root.rootDictionaryObject[substitutionGroup].Add(this);
            }
            else
            {
                List<String> newList = new List<String>();
                newList.Add(name);
                root.RootDictionary.Add(substitutionGroup, newList);
                List<SchemaMapObject> newListObject = new List<SchemaMapObject>();
                newListObject.Add(this);
                root.RootDictionaryObject.Add(substitutionGroup, newListObject);
            }
        }

        public Dictionary<String, SchemaMapObject> SubObjects
        {
            get
            {
                return subObjects;
            }
            set
            {
                subObjects = value;
            }
        }

        /// <summary>
        /// Each '/'-separated part must be a prefixed child name as made by GetQualifiedName, and
        /// the walk starts at this node. For example, "kanta:A/kanta:B" goes to child kanta:A and
        /// then to its child kanta:B. Any missing part returns null, and an empty path looks up the
        /// key "" and returns null unless such a child exists.
        /// </summary>
        public SchemaMapObject GetPath(String path)
        {
            String[] pathParts = path.Split('/');
            SchemaMapObject smo = this;
            foreach (String pathPart in pathParts)
            {
                if (smo.subObjects.ContainsKey(pathPart))
                    smo = smo.subObjects[pathPart];
                else
                    return null;
            }
            return smo;
        }
        //Only the root object contains those two fields, otherwise they are 'null'
        public Dictionary<string, List<String>> RootDictionary
        {
            get
            {
                return rootDictionary;
            }
            set
            {
                rootDictionary = value;
            }
        }

        //Only the root object contains those two fields, otherwise they are 'null'
        public Dictionary<string, List<SchemaMapObject>> RootDictionaryObject
        {
            get
            {
                return rootDictionaryObject;
            }
            set
            {
                rootDictionaryObject = value;
            }
        }

        /// <summary>
        /// adds a sub mapping object to the own list of sub mapping objects
        /// </summary>
        /// <param name="element">element the mapping should be created for</param>
        /// <returns>added SchemaMapObject on success, null on failure</returns>
        private SchemaMapObject AddSubObject(XmlSchemaElement element, SchemaMapObject root)
        {
            // A duplicate name returns null without building anything; the callers check the key
            // beforehand, so the places that set smo.smoType receive a new node.
            if (subObjects.ContainsKey(GetQualifiedName(element)))
                return null;

            // This recursive construction builds the child's whole subtree before it is added
            // here.
            SchemaMapObject smo = new SchemaMapObject(element, root);
            subObjects.Add(smo.name, smo);
            return smo;
        }
        /// <summary>
        /// adds sub mapping objects to the own list of sub mapping objects based on the own content (XmlSchemaType)
        /// </summary>
        /// <param name="xse">element the mapping objects are added to</param>
        private void AddSubMappingObjects(SchemaMapObject root, XmlSchemaElement xse)
        {
            // Only complex types are expanded, and only through their content particle: its direct
            // elements, plus nested choices and sequences one level deep. Elements nested further
            // down, other item kinds and attributes are not added. Simple or null types leave the
            // node without children.
            XmlSchemaType xst = xse.ElementSchemaType;
            if (xse.ElementSchemaType is XmlSchemaComplexType)
            {
                XmlSchemaComplexType xct = (XmlSchemaComplexType)xse.ElementSchemaType;

                if (xct.ContentTypeParticle is XmlSchemaSequence)
                {
                    XmlSchemaSequence xss = (XmlSchemaSequence)xct.ContentTypeParticle;
                    foreach (Object itm in xss.Items)
                    {
                        if (itm is XmlSchemaElement)
                        {
                            XmlSchemaElement xseLocal = (XmlSchemaElement)itm;
                            // Names already present are skipped, so an element that appears twice
                            // gets one node, made from its first occurrence.
                            if (xseLocal != null && GetQualifiedName(xseLocal) != null && GetQualifiedName(xseLocal) != "" && !subObjects.ContainsKey(GetQualifiedName(xseLocal)))
                            {
                                AddSubObject(xseLocal, root);
                            }
                        }
                        // A nested choice changes this node's own type to HasChoice, overwriting
                        // Required or Optional, and each element in the choice is marked Choice
                        // after it is created.
                        if (itm is XmlSchemaChoice)
                        {
                            smoType = SmoType.HasChoice;
                            XmlSchemaChoice xsc = (XmlSchemaChoice)itm;
                            foreach (Object itmChoice in xsc.Items)
                            {
                                if (itmChoice is XmlSchemaElement)
                                {
                                    XmlSchemaElement xseLocalChoice = (XmlSchemaElement)itmChoice;
                                    if (xseLocalChoice != null && GetQualifiedName(xseLocalChoice) != null && GetQualifiedName(xseLocalChoice) != "" && !subObjects.ContainsKey(GetQualifiedName(xseLocalChoice)))
                                    {
                                        SchemaMapObject smo = AddSubObject(xseLocalChoice, root);
                                        smo.smoType = SmoType.Choice;
                                    }
                                }
                            }
                        }
                        // Elements of a nested sequence become direct children just like top-level
                        // ones; the sequence itself gets no node.
                        if (itm is XmlSchemaSequence)
                        {
                            XmlSchemaSequence xssSequence = (XmlSchemaSequence)itm;
                            foreach (Object itmSequence in xssSequence.Items)
                            {
                                if (itmSequence is XmlSchemaElement)
                                {
                                    XmlSchemaElement xseSequence = (XmlSchemaElement)itmSequence;
                                    if (xseSequence != null && GetQualifiedName(xseSequence) != null && GetQualifiedName(xseSequence) != "" && !subObjects.ContainsKey(GetQualifiedName(xseSequence)))
                                    {
                                        AddSubObject(xseSequence, root);
                                    }
                                }
                            }
                        }
                    }
                }
                // A choice as the whole content: its direct elements become Choice, nested choices
                // are treated the same way, and elements of nested sequences keep their
                // minOccurs-based type.
                if (xct.ContentTypeParticle is XmlSchemaChoice)
                {
                    XmlSchemaChoice xsc = (XmlSchemaChoice)xct.ContentTypeParticle;
                    smoType = SmoType.HasChoice;
                    foreach (Object itm in xsc.Items)
                    {
                        if (itm is XmlSchemaElement)
                        {
                            XmlSchemaElement xseLocal = (XmlSchemaElement)itm;
                            if (xseLocal != null && GetQualifiedName(xseLocal) != null && GetQualifiedName(xseLocal) != "" && !subObjects.ContainsKey(GetQualifiedName(xseLocal)))
                            {
                                SchemaMapObject smo = AddSubObject(xseLocal, root);
                                smo.smoType = SmoType.Choice;
                            }
                        }
                        if (itm is XmlSchemaChoice)
                        {
                            smoType = SmoType.HasChoice;
                            XmlSchemaChoice xscLocal = (XmlSchemaChoice)itm;
                            foreach (Object itmChoice in xscLocal.Items)
                            {
                                if (itmChoice is XmlSchemaElement)
                                {
                                    XmlSchemaElement xseLocalChoice = (XmlSchemaElement)itmChoice;
                                    if (xseLocalChoice != null && GetQualifiedName(xseLocalChoice) != null && GetQualifiedName(xseLocalChoice) != "" && !subObjects.ContainsKey(GetQualifiedName(xseLocalChoice)))
                                    {
                                        SchemaMapObject smo = AddSubObject(xseLocalChoice, root);
                                        smo.smoType = SmoType.Choice;
                                    }
                                }
                            }
                        }
                        if (itm is XmlSchemaSequence)
                        {
                            XmlSchemaSequence xss = (XmlSchemaSequence)itm;
                            foreach (Object itmSequence in xss.Items)
                            {
                                if (itmSequence is XmlSchemaElement)
                                {
                                    XmlSchemaElement xseSequence = (XmlSchemaElement)itmSequence;
                                    if (xseSequence != null && GetQualifiedName(xseSequence) != null && GetQualifiedName(xseSequence) != "" && !subObjects.ContainsKey(GetQualifiedName(xseSequence)))
                                    {
                                        AddSubObject(xseSequence, root);
                                    }
                                }
                            }
                        }
                    }
                }

            }
        }
        /// <summary>
        /// Elements and bare qualified names share the same name format through this overload.
        /// </summary>
        public static String GetQualifiedName(XmlSchemaElement element)
        {
            return GetQualifiedName(element.QualifiedName);
        }
        /// <summary>
        /// Known namespaces, under either listed host, are shortened to a fixed prefix, and any
        /// other namespace is kept in full. For example, namespace "urn:x" with name "A" gives
        /// "urn:x:A". An empty namespace and name give ":", which GetSubstitutionGroup relies on.
        /// </summary>
        public static String GetQualifiedName(XmlQualifiedName qName)
        {
            String fieldPrefix = qName.Namespace;
            switch (fieldPrefix)
            {
                //KANTA
                case "http://www.kuntatietopalvelu.fi/gml/kantakartta":
                    fieldPrefix = "kanta";
                    break;
                case "http://www.paikkatietopalvelu.fi/gml/kantakartta":
                    fieldPrefix = "kanta";
                    break;

                //ASEMAKAAVA
                case "http://www.kuntatietopalvelu.fi/gml/asemakaava":
                    fieldPrefix = "akaava";
                    break;
                case "http://www.paikkatietopalvelu.fi/gml/asemakaava":
                    fieldPrefix = "akaava";
                    break;

                //Other Document Types
                case "http://www.opengis.net/gml":
                    fieldPrefix = "gml";
                    break;
                default:
                    break;
            }

            return (fieldPrefix + ":" + qName.Name);
        }
    }
}
