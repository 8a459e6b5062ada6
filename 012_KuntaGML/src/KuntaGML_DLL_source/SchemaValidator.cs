/*
 * Checks and repairs a tree of KuntaGmlObject nodes against a SchemaMapObject map of an XML
 * schema, and separately validates a raw XML file, writing every problem to the logger. The map is
 * kept in the shared root field. BuildSchemaMapping or ImportSchemaMappingObject must set it
 * before CheckObject, FixOrderAndRemoveInvalid or CheckSubObjects run, because they read
 * root.RootDictionary. ConvertPropertiesToSubObjects first turns named properties into child
 * objects and prunes or adjusts geometries. CheckObject then walks the tree recursively through
 * CheckSubObjects: it adds required children, reorders and drops children the schema does not
 * allow, repairs dates and removes geometries of the wrong kind.
 */
using System;
using System.Collections.Generic;

using System.IO;

using System.Xml.Schema;

using Cyvovo.Beldalio.GmlXmlToGarnotro;
using LanvoVioNet;
using GARNOTRO.Base.Drawing;
using GARNOTRO.Base.Drawing.Entity;
using System.Windows.Forms;
using System.Globalization;
using System.Xml;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Cyvovo.Beldalio.KuntaGml
{
    /// <summary>
    /// Holds per-instance state: the logger, the schema map root and the text reader of the file
    /// being validated.
    /// </summary>
    public class SchemaValidator
    {
        /// <summary>
        /// Invariant number format, so a height such as "12.5" parses the same way whatever the
        /// machine's locale.
        /// </summary>
        private static NumberFormatInfo nfi = NumberFormatInfo.InvariantInfo;

        private Logger logger;
        private SchemaMapObject root;
        /// <summary>
        /// Kept as a field so the validation event handler can read the current line and position
        /// of the underlying text reader.
        /// </summary>
        private XmlTextReader xmlr;

        /// <summary>
        /// Shared converter, used here only to format a point as a coordinate string for log
        /// messages.
        /// </summary>
        private static GmlXmlToGarnotroConverter conv = new GmlXmlToGarnotroConverter(null, 2);

        public SchemaValidator(Logger logger)
        {
            this.logger = logger;
        }

        public SchemaMapObject Root
        {
            get { return root; }
        }

        /// <summary>
        /// Reads the whole file through a validating reader only so that validation events fire;
        /// the parsed content is discarded and each problem reaches the log through
        /// SchemaValidationEventHandler.
        /// </summary>
        public void CheckValidity(string filename)
        {
            Cursor.Current = Cursors.WaitCursor;

            logger.WriteToLog("");
            logger.WriteToLog("Tiedoston tarkistus:");
            logger.WriteToLog("----------------------------------------------");
            if (!File.Exists(filename))
            {
                logger.WriteToLog("Virhe: Tiedostoa ei löytynyt!");
                return;
            }

            // Stored in the field before reading starts, because the handler reads its position
            // while validation is in progress.
            xmlr = new XmlTextReader(filename);
            XmlValidatingReader vr = new XmlValidatingReader(xmlr);
            vr.ValidationEventHandler += new ValidationEventHandler(this.SchemaValidationEventHandler);
            while (vr.Read()) ;

            vr.Close();

            logger.WriteToLog("----------------------------------------------");
            logger.WriteToLog("");

            Cursor.Current = Cursors.Default;
        }


        /// <summary>
        /// Prefixes each message with line:position taken from the text reader at the moment the
        /// event fires, which is where the reader has got to when it reports the problem.
        /// </summary>
        public void SchemaValidationEventHandler(object sender, ValidationEventArgs e)
        {
            if (xmlr != null)
                logger.WriteToLog("Rivillä " + xmlr.LineNumber.ToString() + ":" + xmlr.LinePosition
                    + "   " + e.Message);
            else
                logger.WriteToLog(e.Message);
        }


        /*
         * Muutetaan iso määrä <kanta:lapimitta>-tyyppisiä tageja
         * kohderyhmään liittyviksi tageiksi, esim.
         *
         *      <kanta:lapimitta>80 cm</kanta:lapimitta>
         *
         * muuttuu tyyliin
         *
         *      <kanta:nuoripuu>
         *          <kanta:lapimitta>80 cm</kanta:lapimitta>
         *      </kanta:nuoripuu>
         *      
         * Yhtä lukuunottamatta tämä on siis mahdollista kaikkien tagien kohdalla.
         */
        public void ConvertPropertiesToSubObjects(KuntaGmlObject o)
        {
            // Gives a kanta:lapimitta node the default "cm" unit when it has none; a property
            // named kanta:lapimitta gets this when it is turned into a sub-object below and then
            // reached by the recursion at the end.
            if (o.Type == "kanta:lapimitta")
            {
                if (!o.Attributes.ContainsKey("uom"))
                    o.Attributes.Add("uom", "cm");
            }


            // Converts one property per pass, storing the value under "[this]" in a new child
            // whose type is the key, for example property "kanta:korkeus" = "12" becomes a child
            // kanta:korkeus holding "[this]" = "12". The dictionary has just changed, so the
            // enumeration stops and the method starts over on the same object. This repeats until
            // only "[this]" is left.
            foreach (KeyValuePair<string, string> p in o.Properties)
            {
                if (p.Key != "[this]")
                {
                    KuntaGmlObject subObject = new KuntaGmlObject("", p.Key);
                    subObject.AddProperty("[this]", p.Value);
                    o.AddSubObject(subObject);
                    o.Properties.Remove(p.Key);
                    this.ConvertPropertiesToSubObjects(o);
                    return;
                }
            }


            // Tarkistetaan samalla muutama geometria-asia
            if (o.Geometries.Count > 0)
            {

                // Korkeustiedon ottaminen puita varten
                double lapimitta = 0;

                if (o.GetSubObjectsWithType("kanta:korkeus").Count > 0
                    && o.GetSubObjectsWithType("kanta:korkeus")[0].Properties.ContainsKey("[this]"))
                {
                    lapimitta = Convert.ToDouble(o.GetSubObjectsWithType("kanta:korkeus")[0].Properties["[this]"], nfi);
                }
                
                for (int i = 0; i < o.Geometries.Count; i++)
                {
                    IGmlGeometry g = o.Geometries[i];

                    // Liian vähän pisteitä sisältävät polygonit pitää poistaa
                    if (g is GmlPolygon && !((((GmlPolygon)g).Exterior).Length > 3)
                        && (!((((GmlPolygon)g).Exterior).Length > 2) || !((GmlPolygon)g).IsComplex()))
                    {
                        // The log message gives the first exterior vertex, so an empty exterior is
                        // removed without a message.
                        if (((((GmlPolygon)g).Exterior).Length > 0)) logger.WriteToLog("Pisteen (" + conv.Point3dTo3dGmlCoordinateString((((GmlPolygon)g).Exterior).get_VertexAt(0), 2) + ") polygonissa oli liian vähän pisteitä");
                        // After removal the whole method restarts on the object, because the
                        // geometry list has changed under the index loop; the property step finds
                        // nothing left to convert, so only the geometry checks repeat.
                        o.Geometries.Remove(g);
                        this.ConvertPropertiesToSubObjects(o);
                        return;
                    }

                    // Korkeustiedon lisääminen tarvittaessa puihin
                    if (Math.Abs(lapimitta) > 0.00001)
                    {
                        if (g is GmlPoint3d
                            && Math.Abs(((GmlPoint3d)g).Z) < 0.00001)
                        {

                            ((GmlPoint3d)g).Z = lapimitta;

                        }
                        if (g is GmlPolyArc
                            && ((GmlPolyArc)g).Count > 0
                            && Math.Abs(((GmlPolyArc)g).get_VertexAt(0).Z) < 0.00001)
                        {
                            for (int j = 0; j < ((GmlPolyArc)g).Count; j++)
                                ((GmlPolyArc)g).get_VertexAt(j).Z = lapimitta;
                        }
                    }
                }
            }


            // Children are processed only after this object's own properties and geometries, so
            // children created from properties above are visited here too.
            foreach (KuntaGmlObject k in o.SubObjects)
                this.ConvertPropertiesToSubObjects(k);
        }

        /// <summary>
        /// Repairs one object against its schema node: it adds missing required, choice and some
        /// optional children first, then runs FixOrderAndRemoveInvalid, CheckDataTypes,
        /// CheckGeometries and CheckSubObjects in that order. The order matters because the added
        /// children must exist before reordering, and only children left after pruning are checked
        /// recursively. Returns false only when a required substitution-group child cannot be
        /// supplied.
        /// </summary>
        public bool CheckObject(KuntaGmlObject o, SchemaMapObject simo)
        {
            bool retValue = true;
            
            
            foreach (KeyValuePair<string, SchemaMapObject> kvp in simo.SubObjects)
            {
                SchemaMapObject child = kvp.Value;
                if (child.Type == SchemaMapObject.SmoType.Required)
                {

                    // A missing required child is handled in one of two ways. If its name is a key
                    // of root.RootDictionary, it is the head of a substitution group and any
                    // existing child that can stand in for it is enough. Otherwise a default
                    // object is created.
                    if (o.GetSubObjectsWithType(child.Name).Count == 0)
                    {

                        if (root.RootDictionary.ContainsKey(child.Name))
                        {
                            bool willAdd = true;
                            foreach (KuntaGmlObject s in o.SubObjects)
                            {
                                if (SchemaValidator.MatchesSubstitute(s.Type, child.Name, this.root))
                                {
                                    willAdd = false;
                                    break;
                                }
                            }
                            
                            if (willAdd)
                            {
                                switch (child.Name)
                                {
                                    // For this group head a placeholder akaava:Vesialue with empty
                                    // tunnus and kaavatunnus children is inserted, so the parent
                                    // is kept rather than rejected.
                                    case @"akaava:_Kayttotarkoitusaluekohde":
                                        // Schemassa olevaa kluudgea. Vesialuen pitää
                                        // olla pakollinen, kuten koko muukin scheman kluudge.
                                        KuntaGmlObject vesialue = new KuntaGmlObject("", @"akaava:Vesialue");
                                        vesialue.AddSubObject(new KuntaGmlObject("", @"akaava:tunnus"));
                                        vesialue.AddSubObject(new KuntaGmlObject("", @"akaava:kaavatunnus"));
                                        o.AddSubObject(vesialue);
                                        break;
                                    case @"akaava:_Kaavamaarayskohde":
                                        // Yritetään vain olla poistamatta. Tämä taitaa äksyä
                                        // ainoastaan MuunKohteenKaavamaaraykset-rajapinta;
                                        break;
                                    // Any other unfilled group head makes the parent invalid: the
                                    // method logs and returns false, and the calling
                                    // CheckSubObjects removes this object from its parent.
                                    default: // Tyhjä oliolista, ylitytään!
                                        logger.WriteToLog(o.Path + " - epävalidi kohde poistettu", 7);
                                        return false;
                                }
                            }
                            
                        }
                        else
                        {

                            // The default comes from DefaultValueHandler, and its own Type is
                            // checked again before adding, since that type can differ from the
                            // schema child's name.
                            KuntaGmlObject tmpO = DefaultValueHandler.GetDefaultObject(child.Name, o);
                            if (o.GetSubObjectsWithType(tmpO.Type).Count == 0)
                                o.AddSubObject(tmpO);

                        }
                    }
                }

                if (child.Type == SchemaMapObject.SmoType.HasChoice)
                {
                    // For these location choices with no child yet, a wrapper holding a gml:Null
                    // child is added so the choice is filled without real geometry.
                    if ((child.Name == "kanta:sijainnit"
                            || child.Name == "akaava:aluesijainti"
                            || child.Name == "akaava:AlueSijainti")
                        && o.GetSubObjectsWithType(child.Name).Count == 0)
                    {
                        KuntaGmlObject tmpGeom = new KuntaGmlObject("", child.Name);
                        tmpGeom.AddSubObject(new KuntaGmlObject("", "gml:Null"));
                        o.AddSubObject(tmpGeom);
                    }

                    if ((child.Name == "akaava:sijainti")
                        && o.GetSubObjectsWithType(child.Name).Count == 0)
                    {
                        o.AddSubObject(DefaultValueHandler.GetDefaultLocationObject(o, child.Name));
                    }
                }

                if (child.Type == SchemaMapObject.SmoType.Optional)
                {
                    if ((child.Name == "akaava:hyvaksymissijainti"
                        || child.Name == "akaava:voimassaolosijainti")
                        && o.GetSubObjectsWithType(child.Name).Count == 0)
                    {
                        // For each geometry whose purpose mentions this optional location, one
                        // wrapper with an empty gml:Polygon child is added, so two matching
                        // geometries produce two wrappers.
                        foreach(IGmlGeometry geom in o.Geometries)
                        {
                            if (geom.GetPurpose().Contains(child.Name))
                            {
                                KuntaGmlObject tmpGeom = new KuntaGmlObject("", child.Name);
                                tmpGeom.AddSubObject(new KuntaGmlObject("", "gml:Polygon"));
                                o.AddSubObject(tmpGeom);
                            }
                        }
                    }
                }

            }

            FixOrderAndRemoveInvalid(o, simo);
            CheckDataTypes(o, simo);
            CheckGeometries(o, simo);

            CheckSubObjects(o, simo);
            
            
            return retValue;
        }


        /// <summary>
        /// Follows each geometry's purpose path, split on '/', down the schema: a segment that
        /// names a child of the current node moves into it and any other segment is skipped, so
        /// with purpose "a/b", a child a and a grandchild b the walk ends at b. Only objects whose
        /// type prefix before ':' is "akaava" are checked. A point then needs gml:Point under that
        /// node, a polyline gml:_Curve and a polygon gml:_Surface.
        /// </summary>
        private void CheckGeometries(KuntaGmlObject o, SchemaMapObject simo)
        {
            bool geomIsInvalid = false;
            foreach (IGmlGeometry geom in o.Geometries)
            {
                string name = "";
                SchemaMapObject tmp = simo;
                for (int i = 0; i < geom.GetPurpose().Split('/').Length; i++)
                {
                    name = geom.GetPurpose().Split('/')[i];
                    if (tmp.SubObjects.ContainsKey(name))
                    {
                        tmp = tmp.SubObjects[name];
                    }
                }

                if (o.Type.Split(':')[0] == "akaava")
                {
                    if (geom is GmlPoint3d)
                    {
                        if (!tmp.SubObjects.ContainsKey("gml:Point"))
                            geomIsInvalid = true;
                    }

                    if (geom is GmlPolyArc)
                    {
                        if (!tmp.SubObjects.ContainsKey("gml:_Curve"))
                            geomIsInvalid = true;
                    }

                    if (geom is GmlPolygon)
                    {
                        if (!tmp.SubObjects.ContainsKey("gml:_Surface"))
                            geomIsInvalid = true;
                    }

                    if (geomIsInvalid)
                    {
                        // Logs the type of the rejected geometry and its location from
                        // GetGeometryLocation, then removes it and rechecks from the start,
                        // because the list being enumerated has changed.
                        logger.WriteToLog(o.Path + " - epävalidi geometria " + geom.GetType() + " poistettu pisteestä " + SchemaValidator.conv.Point3dTo3dGmlCoordinateString(this.GetGeometryLocation(geom),2), 7);
                        o.Geometries.Remove(geom);
                        this.CheckGeometries(o, simo);
                        break;
                    }
                }
            }
        }


        /// <summary>
        /// Picks a representative point for a log message: a point itself, the first vertex of a
        /// polyline or polygon exterior, or a text's insertion point, falling back to its alignment
        /// point. Empty shapes and other geometry types give null.
        /// </summary>
        private Point3d GetGeometryLocation(IGmlGeometry geom)
        {
            if (geom is GmlPoint3d)
                return new Point3d((Point3d)geom);
            else
            {
                if (geom is GmlPolyArc)
                {
                    GmlPolyArc tmpPoly = (GmlPolyArc)geom;
                    if (tmpPoly.Length > 0)
                        return new Point3d(tmpPoly.get_VertexAt(0));
                }
                else if (geom is GmlPolygon)
                {
                    GmlPolygon tmpPoly = (GmlPolygon)geom;
                    if (tmpPoly.Exterior != null && tmpPoly.Exterior.Length > 0)
                        return new Point3d(tmpPoly.Exterior.get_VertexAt(0));
                }
                else if (geom is GmlText)
                {
                    GmlText text = (GmlText)geom;
                    if (text.InsertionPoint != null)
                        return text.InsertionPoint;
                    if (text.AlignmentPoint != null)
                        return text.AlignmentPoint;
                }
            }
            return null;
        }

        /// <summary>
        /// Only dates are checked: a "[this]" value that Convert.ToDateTime cannot parse with the
        /// current culture is replaced by DefaultValueHandler's default date; every other declared
        /// data type is left as it is.
        /// </summary>
        private void CheckDataTypes(KuntaGmlObject o, SchemaMapObject simo)
        {
            if (o.Properties.ContainsKey("[this]") && simo.DataValueType != "")
            {
                switch (simo.DataValueType)
                {
                    case "System.String":
                        break;
                    case "System.DateTime":
                        try
                        {
                            Convert.ToDateTime(o.Properties["[this]"]);
                        }
                        catch
                        {
                            o.Properties["[this]"] = DefaultValueHandler.GetDefaultDateTime();
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Rebuilds the child list in the order of the schema's children. For each schema child,
        /// matching sub-objects are moved into toChildren one by one until none is left. A match is
        /// an exact type, a substitute of a group head, or a gml shortcut for gml:_Surface or
        /// gml:_Curve. Whatever stays in o.SubObjects is logged as invalid and dropped when the
        /// list is replaced.
        /// </summary>
        private void FixOrderAndRemoveInvalid(KuntaGmlObject o, SchemaMapObject simo)
        {
            List<KuntaGmlObject> toChildren = new List<KuntaGmlObject>();
            foreach (KeyValuePair<string, SchemaMapObject> child in simo.SubObjects)
            {
                SchemaMapObject smo = child.Value;

                // Suoritetaan hakua niin kauan kuin jotain löytyy!
                int b = 1;
                // b acts as a found flag: a move sets it to 2 and the decrement makes it 1, so the
                // search runs again; a pass with no match only decrements from 1 to 0 and ends the
                // loop. The foreach is abandoned after each move because the list was just
                // changed.
                while (b > 0)
                {
                    foreach (KuntaGmlObject subObj in o.SubObjects)
                    {
                        if (subObj.Type == smo.Name)
                        {

                            toChildren.Add(subObj);
                            o.SubObjects.Remove(subObj);
                            b = 2;
                            break;
                        }

                        if (root.RootDictionary.ContainsKey(smo.Name))
                        {
                            if (SchemaValidator.MatchesSubstitute(subObj.Type, smo.Name, this.root))
                            {

                                toChildren.Add(subObj);
                                o.SubObjects.Remove(subObj);
                                b = 2;
                                break;

                            }
                        }

                        // Gml-tyyppiset huijauskoodit alkavat täällä!
                        
                        if (smo.Name == @"gml:_Surface")
                        {
                            // gml:_Surface also accepts gml:Polygon and gml:PolyhedralSurface
                            // children, and gml:_Curve also accepts gml:Curve and gml:LineString,
                            // even when the substitution map does not link them.
                            if (subObj.Type == @"gml:Polygon"
                                || subObj.Type == @"gml:PolyhedralSurface")
                            {

                                toChildren.Add(subObj);
                                o.SubObjects.Remove(subObj);
                                b = 2;
                                break;

                            }
                        }

                        if (smo.Name == @"gml:_Curve")
                        {
                            if (subObj.Type == @"gml:Curve"
                                || subObj.Type == @"gml:LineString")
                            {

                                toChildren.Add(subObj);
                                o.SubObjects.Remove(subObj);
                                b = 2;
                                break;

                            }
                        }
                    }

                    b--;
                }
            }

            foreach (KuntaGmlObject k in o.SubObjects)
            {


                // Leftover children of the two listed types are logged at level 11 and every other
                // leftover at level 7; all of them are removed the same way.
                int severity = 7;
                switch (k.Type)
                {
                    case "akaava:ymparistoministerionkoodi":
                        severity = 11;
                        break;
                    case "kanta:Suunta":
                        severity = 11;
                        break;
                    default:
                        severity = 7;
                        break;
                }
                logger.WriteToLog(o.Path + " - epävalidi alikohde " + k.Type + " poistettu", severity);
            }

            o.SubObjects = toChildren;
        }

        private static bool MatchesSubstitute(string kgoName, string smoName, SchemaMapObject root)
        {
            return MatchesSubstitute(kgoName, smoName, root, 0);
        }
        /// <summary>
        /// RootDictionary maps a group head to the names that may stand in for it, and the search
        /// goes through nested heads: with A mapped to [B] and B mapped to [C], C matches A through
        /// B. The search stops with false once count exceeds 50.
        /// </summary>
        private static bool MatchesSubstitute(string kgoName, string smoName, SchemaMapObject root, int count)
        {
            if (count > 50)
                return false;
            if (root.RootDictionary.ContainsKey(smoName))
            {
                if (root.RootDictionary[smoName].Contains(kgoName))
                {
                    return true;
                }
                foreach (string str in root.RootDictionary[smoName])
                    if (MatchesSubstitute(kgoName, str, root, count++))
                        return true;
            }
            return false;
        }
        private static SchemaMapObject GetSubstitute(string kgoName, string smoName,SchemaMapObject root)
        {
            if (MatchesSubstitute(kgoName, smoName, root))
                return GetSubstitute(kgoName, smoName, root, 0);
            return null;
        }
        /// <summary>
        /// Uses the same walk as MatchesSubstitute but returns the schema node.
        /// RootDictionaryObject[head] is read at the index the name has in RootDictionary[head], so
        /// the two lists must stay parallel and in the same order.
        /// </summary>
        private static SchemaMapObject GetSubstitute(string kgoName, string smoName, SchemaMapObject root, int count)
        {
            if (count > 50)
                return null;
            if (root.RootDictionary.ContainsKey(smoName))
            {
                if (root.RootDictionary[smoName].Contains(kgoName))
                {
                    
                    return root.RootDictionaryObject[smoName][root.RootDictionary[smoName].IndexOf(kgoName)];
                }
                foreach (string str in root.RootDictionary[smoName])
                {
                    SchemaMapObject s = GetSubstitute(kgoName, str,root, count++);
                    if (s != null)
                        return s;
                }
            }
            return null;
        }

        /// <summary>
        /// Validates each child against its own schema node: a direct entry when its type is a
        /// child name, otherwise the node returned by GetSubstitute for every group head under
        /// simo. A child rejected by CheckObject is logged and removed, and the list is scanned
        /// again from the start because it changed during enumeration. The result is false when at
        /// least one child was removed.
        /// </summary>
        public bool CheckSubObjects(KuntaGmlObject o, SchemaMapObject simo)
        {
            bool retValue = true;
            
            foreach (KuntaGmlObject k in o.SubObjects)
            {
                if (simo.SubObjects.ContainsKey(k.Type))
                {

                    if (!CheckObject(k, simo.SubObjects[k.Type]))
                    {
                        logger.WriteToLog(o.Path + " - epävalidi alikohde " + k.Type + " poistettu", 7);
                        o.SubObjects.Remove(k);
                        retValue = false;
                        this.CheckSubObjects(o, simo);
                        break;
                    }
                }
                else
                {
                    foreach (KeyValuePair<string, SchemaMapObject> kvp in simo.SubObjects)
                    {
                        SchemaMapObject child = kvp.Value;
                        if (root.RootDictionary.ContainsKey(child.Name))
                        {
                            SchemaMapObject tmpObj = GetSubstitute(k.Type,child.Name,root);
                            if(tmpObj!=null)
                                if (!CheckObject(k,tmpObj))
                                {
                                    logger.WriteToLog(o.Path + " - epävalidi alikohde " + k.Type + " poistettu", 7);
                                    o.SubObjects.Remove(k);
                                    retValue = false;
                                    this.CheckSubObjects(o, simo);
                                    return retValue;
                                }
                        }
                    }
                }
            }

            return retValue;
        }

        public SchemaMapObject BuildSchemaMapping(string schemaFile)
        {

            // The reader is given the schema's full path as its base URI, so that includes and
            // imports named with relative paths can be resolved during compilation.
            FileStream fs = new FileStream(schemaFile, FileMode.Open, FileAccess.Read);
            XmlSchema schema = XmlSchema.Read(new XmlTextReader(Path.GetFullPath(schemaFile), fs), null);
            fs.Close();

            XmlSchemaSet xmlSchemaSet = new XmlSchemaSet();

            xmlSchemaSet.Add(schema);
            // Compiling is what fills schema.Elements, which lists the global elements that the
            // loop below reads.
            xmlSchemaSet.Compile();

            SchemaMapObject root = new SchemaMapObject();
            Dictionary<string, SchemaMapObject> elements = new Dictionary<string, SchemaMapObject>();
            foreach (XmlSchemaElement element in schema.Elements.Values)
            {
                // Elements whose qualified name is null or empty are skipped, and when a name
                // repeats only the first element is kept.
                if (element != null && SchemaMapObject.GetQualifiedName(element) != null
                    && SchemaMapObject.GetQualifiedName(element) != ""
                    && !elements.ContainsKey(SchemaMapObject.GetQualifiedName(element)))
                {
                    SchemaMapObject smo = new SchemaMapObject(element, root); // Tähän rootina se itse!
                    
                    elements.Add(smo.Name, smo);
                }
            }

            root.SubObjects = elements;
            // The new map also becomes this instance's root, so the checking methods use it from
            // now on.
            this.root = root;
            return root;
        }

        /// <summary>
        /// Writes the current root with BinaryFormatter to targetFile, overwriting any existing
        /// file; errors are shown in a message box, give false, and the stream is closed in every
        /// case.
        /// </summary>
        public bool ExportSchemaMappingObject(string targetFile)
        {
            BinaryFormatter formatter = new BinaryFormatter();
            FileStream fs = new FileStream(targetFile, FileMode.Create);

            try
            {
                formatter.Serialize(fs, this.root);
                return true;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString());
                return false;
            }
            finally
            {
                fs.Close();
            }
        }

        public bool ImportSchemaMappingObject(string sourceFile)
        {
            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Binder = new SchemaMapBinder();
            // A missing file returns false without a message, unlike the other failures, which are
            // shown in a message box.
            if (!File.Exists(sourceFile)) return false;
            FileStream fs = new FileStream(sourceFile, FileMode.Open, FileAccess.Read);

            try
            {
                // Deserialization goes through SchemaMapBinder, so a type it refuses raises a
                // SerializationException that the catch below reports; an object of any other root
                // type is refused here and leaves root unchanged.
                Object tmpObj = formatter.Deserialize(fs);
                if (tmpObj is SchemaMapObject)
                    this.root = (SchemaMapObject)tmpObj;
                else
                    throw new Exception("Wrong schema object type: " + tmpObj.GetType().ToString());
                return true;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString());
                return false;
            }
            finally
            {
                fs.Close();
            }
        }

        /// <summary>
        /// Lets a mapping file bring only the types that ExportSchemaMappingObject writes: SchemaMapObject, its type
        /// enumeration, strings and the generic lists and dictionaries of them.
        /// </summary>
        private sealed class SchemaMapBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Resolves the recorded type name against assemblies already loaded in the current
                // domain, matching only the simple assembly name, so a differing version number
                // still resolves to the loaded assembly.
                Type type = Type.GetType(typeName + ", " + assemblyName, name => Array.Find(AppDomain.CurrentDomain.GetAssemblies(),
                    a => a.GetName().Name == name.Name), null);
                if (type == null || !IsAllowed(type))
                    throw new SerializationException("Type not allowed in a schema mapping file: " + typeName);
                return type;
            }

            /// <summary>
            /// An array is judged by its element type. A generic type must come from the core
            /// library's System.Collections.Generic namespace, and each of its type arguments must
            /// itself be allowed. For example Dictionary&lt;string, SchemaMapObject&gt; passes, but
            /// List&lt;int&gt; fails because int is not in the list.
            /// </summary>
            private static bool IsAllowed(Type type)
            {
                if (type.IsArray)
                    return IsAllowed(type.GetElementType());
                if (type == typeof(string) || type == typeof(SchemaMapObject) || type == typeof(SchemaMapObject.SmoType))
                    return true;
                return type.IsGenericType && type.Assembly == typeof(string).Assembly && type.Namespace == "System.Collections.Generic"
                    && Array.TrueForAll(type.GetGenericArguments(), IsAllowed);
            }
        }
    }
}
