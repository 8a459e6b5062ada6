/*
 * Opens, edits and writes InfraModel or LandXML transfer files inside AutoCAD. Load asks the user
 * for a file, parses it into the shared XmlDocument `doc`, binds the prefix "lx" to the root
 * namespace in `nsmgr`, and sets `isLoaded`. The Read methods turn Surface, PlanFeature and
 * Breakline elements into Surface, PlanFeature and StringLine objects. The Write methods find or
 * create header, surface, plan-feature and alignment elements in that same document, and Save
 * writes the document to disk. Static dictionaries are read from mapping files on the AutoCAD
 * search path and translate between proprietary codes and infracodes. Load must succeed before any
 * other call does useful work, and Save comes last.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Windows;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace StringLineEditor
{
    using RadiusMappingDict = Dictionary<string, string>;
    using ImInfoType = StringLineEditor.InfraModelInfo.InfraModelType;

    //---------------------------------------

    /// <summary>
    /// inframodel-xml-tiedoston avaus- ja kirjoitustoiminnallisuus
    /// </summary>
    class InfraModelFile : InfraModelXml
    {
        //***********************************************

        protected XmlDocument doc;  
        /// <summary>
        /// Becomes true only at the very end of a successful Load. Most read and write methods
        /// return an empty result or false while it is false.
        /// </summary>
        protected bool isLoaded;
        /// <summary>
        /// Set by the constructor. It decides whether Load shows a save dialog and parses the
        /// template file, or shows an open dialog and parses the chosen existing file.
        /// </summary>
        protected bool isNewFile;
        /// <summary>
        /// The file that was actually parsed. For a new file this is Settings.TemplateFilePath,
        /// otherwise it is the file the user picked. ExtractSurfacesToSeparateFiles writes next to
        /// it.
        /// </summary>
        internal string InputFilePath { get; private set; }
        /// <summary>
        /// Save writes here when createNewFile is true. For an existing input it is the input name
        /// with "_u" added before the extension.
        /// </summary>
        internal string OutputFilePath { get; private set; }

        //***********************************************

        internal static RadiusMappingDict ImCodings = ReadMappingFile("IMCodings.csv", ";");
        /// <summary>
        /// Beldalio-koodin muunnos infracodeksi
        /// </summary>
        internal static RadiusMappingDict ImMappingsOut = ReadMappingFile("IMMappings.txt", " ");
        /// <summary>
        /// Sisääntulevan infracoden muunnos Beldalio-koodiksi
        /// </summary>
        internal static RadiusMappingDict ImMappingsIn = ReadMappingFile("IMMappings.txt", " ", true);
        private static RadiusMappingDict imPoleTypes = ReadMappingFile("IMPoleTypes.txt", " ");
        /// <summary>
        /// Beldalio-koodin kuvauksen luku garnotro-asennustiedostosta
        /// </summary>
        private static RadiusMappingDict layerDescriptions = ReadMappingFile("vidtasot.txt", " ");

        //***********************************************

        internal InfraModelFile(bool isNewFile)
        {
            // Only records the mode. No dialog is shown and no file is read until Load is called.
            this.isNewFile = isNewFile;
        }

        //-----------------------------------------------

        /// <summary>
        /// Pyytää tiedoston valitsemaan käyttäjän avattavaksi tai tallennettavaksi, riippuen onko tiedosto uusi.
        /// </summary>
        /// <returns>true, jos ok, muuten false</returns>
        internal bool Load(string fileDialogCaption)
        {
            // For a new file the user names only the output. The template is parsed as input, so
            // the new document starts as a copy of the template content.
            if (isNewFile)
            {
                // kirjoitettava uusi xml-tiedosto, käytetään sen nimeämiseen save file dialogia
                SaveFileDialog fd = new SaveFileDialog(fileDialogCaption, Settings.DefaultFileName, "xml", "MILEREXImportStrings",
                                                       SaveFileDialog.SaveFileDialogFlags.AllowAnyExtension);
                // ShowModal returns a nullable bool. Both cancel and null count as "no file
                // chosen".
                if (fd.ShowModal() != true)
                {
                    Drawing.WriteLine("Tiedostoa ei valittu.");
                    return false;
                }

                InputFilePath = Settings.TemplateFilePath;
                OutputFilePath = fd.Filename;

                // The chosen name becomes the default for the next dialog. Settings.Save below
                // stores it even if parsing later fails.
                Settings.DefaultFileName = fd.Filename; 
            }
            else
            {
                // Olemassa olevaa xml-tiedostoa avataan open file dialogilla
                OpenFileDialog fd = new OpenFileDialog(fileDialogCaption, Settings.DefaultFileName, "xml", "MILEREXImportStrings",
                                                       OpenFileDialog.OpenFileDialogFlags.AllowAnyExtension);
                if (fd.ShowModal() != true)
                {
                    Drawing.WriteLine("Tiedostoa ei valittu.");
                    return false;
                }

                // tulostiedoston nimeksi lisätään "_u" tiedostonimen loppuun
                InputFilePath = fd.Filename;
                // Example: input "C:\data\road.xml" gives ext ".xml", fn "road" and dir "C:\data",
                // so the output becomes "C:\data\road_u.xml" and the original file is not
                // overwritten.
                string ext = Path.GetExtension(InputFilePath);
                string fn = Path.GetFileNameWithoutExtension(InputFilePath);
                string dir = Path.GetDirectoryName(InputFilePath);
                OutputFilePath = Path.Combine(dir, fn + "_u" + ext);

                Settings.DefaultFileName = fd.Filename;
            }

            Settings.Save();

            // Create the XML Document in memory
            doc = new XmlDocument();

            // Load the Xml
            try
            {
                // Exceptions from reading or parsing are caught below and reported, and Load
                // returns false. `isLoaded` then stays false, so later calls do nothing.
                doc.Load(InputFilePath);
                // Normalize merges adjacent text nodes, so InnerText reads of coordinates see one
                // text value per element.
                doc.Normalize(); // yhdistää kaikki teksti-nodet ja tuhoaa tyhjät teksti nodet
                
                // A well-formed XML file with another root namespace, or with an empty root, is
                // rejected without an exception.
                if (!IsValid(doc))
                {
                    Drawing.WriteLine("Tiedosto ei ollut InfraModel- tai LandXML-siirtotiedosto.");
                    return false;
                }
                // All XPath queries in this class use the "lx" prefix. XPath 1.0 cannot match
                // elements in a default namespace by unprefixed names, so without this binding
                // every SelectNodes call would find nothing.
                nsmgr = new XmlNamespaceManager(doc.NameTable);
                nsmgr.AddNamespace("lx", doc.DocumentElement.NamespaceURI);
            }
            catch (Exception e)
            {
                Drawing.WriteLine(e.Message);
                return false;
            }
            isLoaded = true;
            return true;
        }

        /// <summary>
        /// When fixDuplicateTriangles is true, the surface triangles are re-read, deduplicated and
        /// written back before saving. Otherwise the document is saved as it is.
        /// </summary>
        internal bool Save(bool createNewFile, bool fixDuplicateTriangles)
        {
            if (fixDuplicateTriangles)
            {
                // Reads triangles only, without points. The list is empty if the file was never
                // loaded.
                var readSurfaces = ReadSurfaces(false);
                // The fix is applied only when the file holds exactly one surface. With zero or
                // several surfaces the document is saved without changes.
                if (readSurfaces.Count == 1)
                {
                    if (fixDuplicateTriangles)
                    {
                        readSurfaces.First().FixDuplicates();
                    }
                    // WriteSurface replaces the Faces children of the first Surface Definition
                    // with the triangles of the deduplicated surface.
                    WriteSurface(readSurfaces.First());
                }
            }

            // Only XmlException is caught here. Other errors, such as a locked or missing
            // directory, reach the caller as exceptions.
            try { doc.Save(createNewFile ? OutputFilePath : InputFilePath); }
            catch (XmlException ex) { Drawing.WriteLine(ex.Message); return false; }

            return true;
        }
        
        /// <summary>
        /// Alkuperäistiedoston pinnat yksittäisinä xml-tiedostoina tiedoston polkuun ja InfraModel-headereilla
        /// </summary>
        internal List<string> ExtractSurfacesToSeparateFiles()
        {
            // Returns the surface names that were written, not the file paths. The list is empty
            // when nothing is loaded or no surfaces exist.
            List<string> fileNames = new List<string>();
            if (!isLoaded)
            {
                return fileNames;
            }
            XmlNode rootNode = doc.DocumentElement;
            // Selects every Surfaces container directly under the root. Each container is handled
            // separately below.
            XmlNodeList xnSurfaces = rootNode.SelectNodes("lx:Surfaces", nsmgr);
            if (xnSurfaces.Count == 0)
            {
                Drawing.WriteLine("Tiedostossa ei ollut yhtään pintaa.");
                return fileNames;
            }

            // Kloonataan root-node, poistetaan sieltä pois kaikki muu paitsi header-tiedot
            XmlNode rootClone = rootNode.Clone();
            // Root children with these local names are the header elements kept in every extracted
            // file. All other root children are removed from the clone.
            string[] removeList = new[] {"Project", "Application", "FeatureDictionary", "Units", "CoordinateSystem" };
            List<XmlNode> deleteNodes = new List<XmlNode>();
            // Nodes are collected first and removed afterwards, because removing children while
            // enumerating the live ChildNodes list would skip nodes.
            foreach (XmlNode childNode in rootClone.ChildNodes)
            {
                if (!removeList.Contains(childNode.LocalName))
                {
                    deleteNodes.Add(childNode);
                }
            }
            foreach (XmlNode deleteNode in deleteNodes)
            {
                rootClone.RemoveChild(deleteNode);
            }

            // luodaan uusi xmldoc, kopioidaan clonesta headerit
            XmlDocument newDoc = new XmlDocument();
            newDoc.AppendChild(newDoc.CreateXmlDeclaration("1.0", "UTF-8", null));
            // A deep ImportNode copies the stripped root into newDoc's ownership. Nodes that
            // belong to another XmlDocument cannot be appended directly.
            XmlNode newRoot = newDoc.ImportNode(rootClone, true);
            newDoc.AppendChild(newRoot);

            // haetaan alkuperäisen tiedoston hakemistopolku
            string directoryPath = Path.GetDirectoryName(InputFilePath);

            // kloonataan jokainen pinta omaan xml-tiedostoonsa, tiedoston nimeksi Surfaces-elementin ja pinnan nimet
            foreach (XmlNode xnSurface in xnSurfaces)
            {
                // Empty Surfaces containers produce no files.
                if (xnSurface.HasChildNodes)
                {
                    // The name attribute of the Surfaces container becomes the file name prefix
                    // for all of its surfaces.
                    string xnSurfaceHandle = ReadAttribute(xnSurface, "name");
                    // A shallow import copies the Surfaces element with its attributes but without
                    // children. Each surface is then added and removed one at a time.
                    XmlNode xnSurfaceClone = newDoc.ImportNode(xnSurface.Clone(), false); // false jättää child-nodet pois
                    newRoot.AppendChild(xnSurfaceClone);
                    // Every child of the container is treated as one surface and written to its
                    // own file.
                    foreach (XmlNode xnSingleDef in xnSurface)
                    {
                        string xnSingleDefName = ReadAttribute(xnSingleDef, "name");
                        XmlNode node = newDoc.ImportNode(xnSingleDef.Clone(), true);
                        xnSurfaceClone.AppendChild(node);

                        // Example: a container named "Pinnat" with a surface named "Ground" gives
                        // "Pinnat" + "Ground" + ".xml" in the input file's directory.
                        string outPath = Path.Combine(directoryPath, xnSurfaceHandle + xnSingleDefName + ".xml");
                        
                        try 
                        { 
                            // The names come from attribute values in the file, so a name such as
                            // "..\x" could point outside the directory. Such paths are reported
                            // and not written.
                            if (!IsInsideDirectory(directoryPath, outPath))
                            {
                                Drawing.WriteLine("Tiedoston " + outPath +
                                                  " kirjoitus ei onnistunut : polku on hakemiston " + directoryPath + " ulkopuolella.");
                            }
                            else
                            {
                                // newDoc now holds the header elements plus one Surfaces element
                                // with exactly one surface.
                                newDoc.Save(outPath);
                                fileNames.Add(xnSingleDefName);
                                Drawing.WriteLine("Pinta " + xnSingleDefName + " kirjoitettiin tiedostoon " + outPath);
                            }
                        } 
                        catch (Exception ex) 
                        { 
                            // A failed write is reported and the loop moves on to the next
                            // surface. That surface's name is not added to the result.
                            Drawing.WriteLine("Tiedoston " + outPath + 
                                              " kirjoitus ei onnistunut : " + ex.Message); 
                        }

                        // The surface is removed again so the next file contains only the next
                        // surface.
                        xnSurfaceClone.RemoveChild(node);
                    }
                    // The container clone is removed so the next Surfaces container starts from
                    // the header elements alone.
                    newRoot.RemoveChild(xnSurfaceClone);
                }
            }
            return fileNames;
        }

        /// <summary>
        /// Resolves both paths to full form and tests whether the file lies under the directory.
        /// Example: directory "C:\data" and file "C:\data\..\x.xml" resolve to "C:\data\" and
        /// "C:\x.xml", so the result is false.
        /// </summary>
        private static bool IsInsideDirectory(string directoryPath, string filePath)
        {
            // Path.GetDirectoryName gives an empty string for a bare file name. An empty or null
            // directory means the current directory.
            string baseDir = Path.GetFullPath(string.IsNullOrEmpty(directoryPath) ? "." : directoryPath);
            // The trailing separator stops a sibling such as "C:\data2\x.xml" from matching the
            // prefix "C:\data".
            if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                baseDir += Path.DirectorySeparatorChar;
            }
            // The comparison ignores case, matching the case-insensitive paths of Windows file
            // systems.
            return Path.GetFullPath(filePath).StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Xml-tiedoston pintojen luku siirtotiedostosta
        /// </summary>
        internal List<Surface> ReadSurfaces(bool readPoints, double checkTolerance = 0.0)
        {
            // Returns an empty list when nothing is loaded.
            List<Surface> surfaces = new List<Surface>();
            if (!isLoaded)
            {
                return surfaces;
            }

            XmlElement rootNode = doc.DocumentElement;

            string surfacesPath = "lx:Surfaces/lx:Surface";
            // Matches only Surface elements inside Surfaces containers that sit directly under the
            // root.
            XmlNodeList xnSurfaces = rootNode.SelectNodes(surfacesPath, nsmgr);
            if (xnSurfaces.Count == 0)
            {
                // The message is only informational. The loop below then runs zero times and the
                // list is returned empty.
                Drawing.WriteLine("Tiedostossa ei ollut yhtään pintaa.");
            }

            foreach (XmlNode xnSurface in xnSurfaces)
            {
                string name = ReadAttribute(xnSurface, "name");
                // ReadSurface returns null when no valid triangle was found. Such a surface is
                // reported and left out, and the others are still read.
                Surface surface = ReadSurface(xnSurface, readPoints, checkTolerance);
                if (surface == null)
                {
                    Drawing.WriteLine("Pinnan '{0}' luku tiedostosta ei onnistunut.", new object[] { name });
                    continue;
                }
                else
                {
                    surfaces.Add(surface);
                    Drawing.WriteLine("Pinta '{0}' luettu.", new object[] { name });
                }
            }
            return surfaces;
        }

        /// <summary>
        /// Builds a Surface from a Surface element: its name, its infracode if coded, its valid
        /// Faces/F triangles and optionally its Pnts/P points. Returns null when no triangles were
        /// kept.
        /// </summary>
        internal Surface ReadSurface(XmlNode surfaceNode, bool readPoints, double checkTolerance)
        {
            Surface surface = new Surface();

            surface.Name = ReadAttribute(surfaceNode, "name");

            InfraCoding coding = new InfraCoding();
            // InfraCode is set only when a coding is found on the surface element. Otherwise the
            // Surface keeps its default value.
            if (coding.ReadFrom(surfaceNode, nsmgr))
            {
                surface.InfraCode = coding.InfraCode;
            }

            int numInvalidTriangles = 0;

            string xpathStmt = "lx:Definition/lx:Faces/lx:F";
            foreach (XmlNode xnFace in surfaceNode.SelectNodes(xpathStmt, nsmgr))
            {
                Triangle triangle = new Triangle();
                // Triangle.Read parses the F element text. A parse failure or a triangle that
                // fails IsValid is counted and dropped, and the rest are still read.
                if (xnFace == null || !triangle.Read(xnFace.InnerText) || !triangle.IsValid)
                {
                    numInvalidTriangles++;
                    continue;
                }
                surface.Triangles.Add(triangle);
            }

            if (numInvalidTriangles != 0)
            {
                Drawing.WriteLine("Hylättiin {0} virheellistä kolmiota.", new object[] { numInvalidTriangles });
            }

            // Save passes false here, so deduplication works on triangles alone.
            if (readPoints)
            {
                string xpathPointsStmt = "lx:Definition/lx:Pnts/lx:P";
                foreach (XmlNode xnPt in surfaceNode.SelectNodes(xpathPointsStmt, nsmgr))
                {
                    // only id and coords are taken into use, because they are the only atts we need
                    if (xnPt.Attributes.Count >= 1 && xnPt != null)
                    {
                        // The first attribute is taken as the point id whatever its name, and the
                        // element text as the coordinates. checkTolerance is passed on to
                        // Surface.AddPoint unchanged.
                        surface.AddPoint(xnPt.Attributes[0].Value, xnPt.InnerText, checkTolerance);
                    }
                }
            }

            // A surface without kept triangles is treated as unreadable even if it had points.
            if (surface.NumTriangles == 0)
            {
                return null;
            }

            return surface;
        }

        //-----------------------------------------

        internal void WriteHeaders()
        {
            // Does nothing for an empty document. Each writer below looks for its element under
            // the root before creating one.
            XmlNode rootNode = doc.DocumentElement;
            if (rootNode == null)
            {
                return;
            }
            WriteFileInfo(rootNode);
            WriteFeatureDictionary(rootNode);
            WriteUnits(rootNode);
            WriteCoordinateSystem(rootNode);
            WriteProjectSettings(rootNode);
            WriteApplication(rootNode);
        }

        private void WriteFileInfo(XmlNode rootNode)
        {
            //   <InfraModel xmlns="http://www.landxml.org/schema/LandXML-1.2" version="1.2"
            //               xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance"
            //               xsi:schemaLocation="http://www.inframodel.fi/inframodel https://buildingsmart.fi/infra/schema/3.1/inframodel.xsd"
            //               language="Finnish" time="13:48:01" date="2017-03-06">
            AddAttribute(rootNode, "xsi:schemaLocation", "http://www.inframodel.fi/inframodel https://buildingsmart.fi/infra/schema/" + Settings.IMVersion + "/inframodel.xsd", true);

            // One DateTime.Now value is used for both attributes, so date and time always agree.
            // The escaped colons stay literal whatever the culture's time separator is.
            DateTime now = DateTime.Now;
            AddAttribute(rootNode, "date", now.ToString("yyyy-MM-dd"), true);
            AddAttribute(rootNode, "time", now.ToString("HH\\:mm\\:ss"), true);
        }

        private void WriteFeatureDictionary(XmlNode parentNode)
        {
            //    <FeatureDictionary name="inframodel" version="3.1">
            //      <DocFileRef name="Finnish inframodel application documentation for LandXML v1.2" location="https://buildingsmart.fi/infra/inframodel"/>
            XmlNode featureDictionaryNode = parentNode.SelectSingleNode("lx:FeatureDictionary", nsmgr);
            // The name attribute is set only when the element is created. The version is written
            // on every call.
            if (featureDictionaryNode == null)
            {
                featureDictionaryNode = AddNode(parentNode, "FeatureDictionary", false);
                AddAttribute(featureDictionaryNode, "name", "inframodel", false);       // always "inframodel", OK
            }
            AddAttribute(featureDictionaryNode, "version", Settings.IMVersion, true);
            XmlNode docFileRefNode = featureDictionaryNode.SelectSingleNode("lx:DocFileRef", nsmgr);
            // DocFileRef is created with fixed name and location only when it is missing. An
            // existing one is left untouched.
            if (docFileRefNode == null)
            {
                docFileRefNode = AddNode(featureDictionaryNode, "DocFileRef", false);
                AddAttribute(docFileRefNode, "name", "Finnish inframodel application documentation for LandXML v1.2", false);    // always this value, OK!
                AddAttribute(docFileRefNode, "location", "https://buildingsmart.fi/infra/inframodel", false);                          // always this value, OK!
            }
        }

        /// <summary>
        /// Ensures Units/Metric exists and sets its unit attributes to fixed metric values.
        /// </summary>
        private void WriteUnits(XmlNode parentNode)
        {
            //    <Units>
            //      <Metric areaUnit="squareMeter" linearUnit="meter" volumeUnit="cubicMeter" angularUnit="radians" directionUnit="radians" temperatureUnit="celsius" pressureUnit="mmHG" diameterUnit="meter" widthUnit="meter" heightUnit="meter"/>
            XmlNode unitsNode = parentNode.SelectSingleNode("lx:Units", nsmgr);
            if (unitsNode == null)
            {
                unitsNode = AddNode(parentNode, "Units", false);
            }
            XmlNode metricNode = unitsNode.SelectSingleNode("lx:Metric", nsmgr);
            if (metricNode == null)
            {
                metricNode = AddNode(unitsNode, "Metric", false);
            }
            // linearUnit and elevationUnit are passed with true and the others with false. This
            // flag is passed to AddAttribute in the same way everywhere in this class.
            AddAttribute(metricNode, "areaUnit",        "squareMeter", false);              // always this value, OK
            AddAttribute(metricNode, "linearUnit",      "meter", true);                     // always this value, OK
            AddAttribute(metricNode, "volumeUnit",      "cubicMeter", false);               // always this value, OK
            AddAttribute(metricNode, "temperatureUnit", "celsius", false);                  // always this value, OK
            AddAttribute(metricNode, "pressureUnit",    "mmHG", false);                     // always this value, OK
            AddAttribute(metricNode, "diameterUnit",    "meter", false);                    // always this value, OK
            AddAttribute(metricNode, "widthUnit",       "meter", false);                    // always this value, OK
            AddAttribute(metricNode, "heightUnit",      "meter", false);                    // always this value, OK
            AddAttribute(metricNode, "velocityUnit",    "metersPerSecond", false);          // always this value, OK
            AddAttribute(metricNode, "angularUnit",     "radians", false);                  // always this value, OK
            AddAttribute(metricNode, "directionUnit",   "radians", false);                  // always this value, OK
            AddAttribute(metricNode, "elevationUnit",   "meter", true);                     // always this value, OK
        }

        /// <summary>
        /// Sets the Project name and description from Settings. An IM_codings feature with the four
        /// coding system properties is added only when none exists, so codings already in the file
        /// are kept.
        /// </summary>
        internal void WriteProjectSettings(XmlNode parentNode)
        {
            XmlNode projectNode = parentNode.SelectSingleNode("lx:Project", nsmgr);
            if (projectNode == null)
            {
                projectNode = AddNode(parentNode, "Project", false);
            }
            AddAttribute(projectNode, "name", Settings.ProjectName, false);
            AddAttribute(projectNode, "desc", Settings.ProjectDesc, false);

            XmlNode imNode = FindInfraModelFeature(projectNode, "IM_codings", nsmgr);
            if (imNode == null)
            {
                imNode = AddIMFeatureNode(projectNode, "IM_codings", null);
                AddIMPropertyNode(imNode, "infraCoding", "InfraBIM");
                AddIMPropertyNode(imNode, "proprietaryInfraCoding", "Trimble Beldalio");
                AddIMPropertyNode(imNode, "surfaceCoding", "Tielaitos");
                AddIMPropertyNode(imNode, "terrainCoding", "Tielaitos");
            }
        }

        /// <summary>
        /// Fills the Application element with the fixed name, description and manufacturer. It also
        /// writes a version and a timestamp, then the Author child.
        /// </summary>
        private void WriteApplication(XmlNode parentNode)
        {
            XmlNode appNode = parentNode.SelectSingleNode("lx:Application", nsmgr);
            if (appNode == null)
            {
                appNode = AddNode(parentNode, "Application", false);
            }

            AddAttribute(appNode, "name", "Beldalio Finnish Value Pack", false);
            AddAttribute(appNode, "desc", "Beldalio Finnish Value Pack", false);
            AddAttribute(appNode, "manufacturer", "Dalremex Oy", false);
            // Falls back to "20" when Settings.GARNOTROVersion is null.
            AddAttribute(appNode, "version", Settings.GARNOTROVersion == null ? "20" : Settings.GARNOTROVersion, false);
            AddAttribute(appNode, "manufacturerURL", "www.beldalio.com", false);
            // The format gives year-month-day, a literal "T", then hours, minutes and seconds
            // separated by literal colons.
            AddAttribute(appNode, "timeStamp", DateTime.Now.ToString("yyyy-MM-ddTHH\\:mm\\:ss"), true);

            WriteAuthor(appNode);
        }

        /// <summary>
        /// Author attributes all come from the Settings CreatedBy values.
        /// </summary>
        private void WriteAuthor(XmlNode parentNode)
        {
            XmlNode authNode = parentNode.SelectSingleNode("lx:Author", nsmgr);
            if (authNode == null)
            {
                authNode = AddNode(parentNode, "Author", false);
            }
            AddAttribute(authNode, "createdBy", Settings.CreatedByName, false);
            AddAttribute(authNode, "createdByEmail", Settings.CreatedByEmail, false);
            AddAttribute(authNode, "company", Settings.CreatedByCompany, false);
            AddAttribute(authNode, "companyURL", Settings.CreatedByCompanyUrl, false);
        }

        // <CoordinateSystem name="SETE" epsgCode="" horizontalCoordinateSystemName="SETE" rotationAngle="0" verticalCoordinateSystemName="Notre Dame"/>
        private void WriteCoordinateSystem(XmlNode parentNode)
        {
            // rotationAngle is always written as "0". The names and EPSG code come from Settings.
            XmlNode csNode = parentNode.SelectSingleNode("lx:CoordinateSystem", nsmgr);
            if (csNode == null)
            {
                csNode = AddNode(parentNode, "CoordinateSystem", false);
            }
            AddAttribute(csNode, "name", Settings.CsEpsgName, false);
            AddAttribute(csNode, "epsgCode", Settings.CsEpsgCode, false);
            AddAttribute(csNode, "horizontalCoordinateSystemName", Settings.CsHorizontalName, false);
            AddAttribute(csNode, "rotationAngle", "0", false);
            AddAttribute(csNode, "verticalCoordinateSystemName", Settings.CsVerticalName, false);
        }

        //-----------------------------------------

        internal List<PlanFeature> ReadPlanFeatures()
        {
            // Collects plan features from PlanFeatures under the root and from every Roadway under
            // Roadways. It then reports how many had an empty infracode and which infracodes had
            // no mapping.
            List<PlanFeature> feats = new List<PlanFeature>();

            // Both counters are shared by every call to the private overload, so the summary
            // covers the whole file.
            HashSet<string> unknownInfraCodes = new HashSet<string>();
            int emptyCodeCnt = 0;

            XmlNode rootNode = doc.DocumentElement;
            if (rootNode == null)
            {
                return feats;
            }

            // Only direct root children are examined, and they are compared by Name, which
            // includes any prefix. An element written with a prefix, such as "lx:Roadways", would
            // not match.
            foreach (XmlNode node in rootNode.ChildNodes)
            {

                if (node.Name == "Roadways")
                {
                    // Each child of Roadways is treated as a container of PlanFeature elements.
                    foreach (XmlNode roadway in node.ChildNodes)
                    {
                        ReadPlanFeatures(roadway, feats, unknownInfraCodes, ref emptyCodeCnt);
                    }
                }
                else if (node.Name == "PlanFeatures")
                {
                    ReadPlanFeatures(node, feats, unknownInfraCodes, ref emptyCodeCnt);
                }
            }

            if (emptyCodeCnt > 0)
            {
                Drawing.WriteLine("Kohteita joilla tyhjä InfraCoding " + emptyCodeCnt + " kpl.");
            }
            if (unknownInfraCodes.Count != 0)
            {
                // The set lists each unknown code once, however many features use it.
                Drawing.WriteLine("Tuntemattomat InfraCoding-koodit : " + String.Join(" ", unknownInfraCodes));
            }

            return feats;
        }

        private void ReadPlanFeatures(XmlNode parentNode, List<PlanFeature> planFeatures, HashSet<string> unknownInfraCodes, ref int emptyCodeCnt)
        {
            if (parentNode == null) { return; }

            foreach (XmlNode feat in parentNode.ChildNodes)
            {
                // ReadPlanFeature returns null only for a null node, so every child of the
                // container becomes a PlanFeature.
                PlanFeature f = ReadPlanFeature(feat);
                if (f != null)
                {
                    // "M00000" stays as the proprietary code when the infracode is empty or has no
                    // mapping.
                    f.ProprietaryCode = "M00000";

                    if (string.IsNullOrWhiteSpace(f.IMInfo.InfraCode))
                    {
                        emptyCodeCnt++;
                    }
                    else
                    {
                        string pCode;
                        // ImMappingsIn was read with isReversed, so its keys are infracodes and
                        // its values are proprietary codes.
                        if (ImMappingsIn.TryGetValue(f.IMInfo.InfraCode, out pCode))
                        {
                            f.ProprietaryCode = pCode;

                            // koodin kuvaus luetaan vidtasot.txt:stä
                            string pCodeDesc;
                            // vidtasot.txt keys get an "M" prefix in ReadMappingFile, so only
                            // proprietary codes written in that form find a description.
                            if (layerDescriptions.TryGetValue(pCode, out pCodeDesc))
                            {
                                f.ProprietaryCodeDesc = pCodeDesc;
                            }
                        }
                        else
                        {
                            unknownInfraCodes.Add(f.IMInfo.InfraCode);
                        }
                    }

                    planFeatures.Add(f);
                }
            }
        }

        /// <summary>
        /// Fills a PlanFeature from its Location, CoordGeom and Feature children. Other children
        /// are ignored, and a child type that appears twice overwrites the earlier value.
        /// </summary>
        private PlanFeature ReadPlanFeature(XmlNode planFeatureNode)
        {
            if (planFeatureNode == null) { return null; }

            PlanFeature planFeature = new PlanFeature();
            foreach (XmlNode node in planFeatureNode.ChildNodes)
            {
                switch (node.Name)
                {
                    case "Location":
                        {
                            planFeature.Position = ReadPt(node.InnerText);
                            break;
                        }

                    case "CoordGeom":
                        {
                            // The null-conditional passes null to ReadPts when
                            // IrregularLine/PntList3D is missing. A null result is reported and
                            // leaves the Points already set.
                            List<Point3d> pts = ReadPts(node.SelectSingleNode("lx:IrregularLine/lx:PntList3D", nsmgr)?.InnerText);
                            if (pts != null)
                            {
                                planFeature.Points = pts;
                            }
                            else
                            {
                                Drawing.WriteLine("Virhe PlanFeature-elementin koordinaattien luvussa (CoordGeom).");
                            }
                            break;
                        }

                    case "Feature":
                        {
                            string code = ReadAttribute(node, "code");
                            // For IM_coding only the "infraCoding" property is read. All other IM_
                            // features go to IMInfo.SetFromXmlNode.
                            if (code == "IM_coding")
                            {
                                foreach (XmlNode innerNode in node.ChildNodes)
                                {
                                    if (ReadAttribute(innerNode, "label") == "infraCoding")
                                    {
                                        planFeature.IMInfo.InfraCode = ReadAttribute(innerNode, "value");
                                        continue;
                                    }
                                }
                            }
                            else if (code.StartsWith("IM_"))
                            {
                                planFeature.IMInfo.SetFromXmlNode(node);
                            }
                            break;
                        }

                    default:
                        {
                            break;
                        }
                }
            }
            return planFeature;
        }

        /// <summary>
        /// PlanFeaturet kirjoitetaan uuden Roadways/Roadway-noden tai PlanFeatures-noden sisään asetusten mukaan.
        /// </summary>
        /// <param name="planFeatures"></param>
        /// <returns></returns>
        internal bool WritePlanFeatures(List<PlanFeature> planFeatures, out int numfeaturesWritten)
        {
            // The count is zero on every early return. An empty list counts as success.
            numfeaturesWritten = 0;
            if (!isLoaded) { return false; }
            if (planFeatures.Count == 0) { return true; }

            XmlNode rootNode = doc.DocumentElement;
            XmlNode parentNode = null;
            // In Roadway mode a Roadway element is added via AddNode under the element returned by
            // GetNode for Roadways. Name, alignment references and description come from Settings.
            if (Settings.UseRoadway)
            {
                XmlNode roadwaysNode = GetNode(rootNode, "Roadways", false);
                parentNode = AddNode(roadwaysNode, "Roadway", false);

                AddAttribute(parentNode, "name", Settings.RoadwayName, false);
                AddAttribute(parentNode, "alignmentRefs", Settings.AlignmentRefs, false);
                AddAttribute(parentNode, "desc", Settings.RoadwayDesc, false);
            }
            else
            {
                // Without Roadway mode the features go under the PlanFeatures element returned by
                // GetNode, and its name is set from Settings.
                parentNode = GetNode(rootNode, "PlanFeatures", false);
                AddAttribute(parentNode, "name", Settings.PlanFeaturesName, false);
            }

            foreach (PlanFeature pf in planFeatures)
            {
                XmlNode featureNode = AddNode(parentNode, "PlanFeature", false);

                AddAttribute(featureNode, "name", pf.Name, false);
                AddAttribute(featureNode, "desc", pf.Desc, false);

                // Position is nullable, and a Location element is written only when it has a
                // value.
                if (pf.Position != null)
                {
                    XmlNode locationNode = AddNode(featureNode, "Location", false);
                    locationNode.InnerText = WritePt(pf.Position.Value);
                }

                // Start is the first point and End the last. PntList3D holds all points separated
                // by single spaces. Example: three points give "p1 p2 p3" once the trailing space
                // is trimmed.
                if (pf.Points.Count != 0)
                {
                    XmlNode coordGeomNode = AddNode(featureNode, "CoordGeom", false);
                    XmlNode irregularLineNode = AddNode(coordGeomNode, "IrregularLine", false);
                    AddNode(irregularLineNode, "Start", false).InnerText = WritePt(pf.Points.First());
                    AddNode(irregularLineNode, "End", false).InnerText = WritePt(pf.Points.Last());
                    XmlNode listPtsNode = AddNode(irregularLineNode, "PntList3D", false);
                    string pts = "";
                    foreach (Point3d pt in pf.Points)
                    {
                        pts += WritePt(pt) + " ";
                    }
                    listPtsNode.InnerText = pts.TrimEnd();
                }

                // IM-featuret kirjoitetaan vain, jos InfraModel-versio ei ole 3
                if (!Settings.IsIM3 && pf.IMInfo.Type != ImInfoType.None)
                {
                    XmlNode imNode = AddIMFeatureNode(featureNode, pf.IMInfo.TypeName, null);
                    foreach (var kv in pf.IMInfo.Attributes)
                    {
                        AddIMPropertyNode(imNode, kv.Key, kv.Value);
                    }
                }

                // asetetaan infracode joko sellaisenaan tai Beldalio-koodista muunnettuna
                string infraCode = pf.IMInfo.InfraCode;
                string infraCodeRaw = infraCode;
                if (String.IsNullOrWhiteSpace(infraCode))
                {
                    // Used only when the feature has no infracode: the proprietary code is mapped
                    // to an infracode. If the code is missing from the map, TryGetValue sets
                    // infraCode to null.
                    ImMappingsOut.TryGetValue(pf.ProprietaryCode, out infraCode);
                }
                if (!String.IsNullOrWhiteSpace(infraCode))
                {
                    // When an infracode exists, its ImCodings entry becomes the raw value. A
                    // missing entry sets infraCodeRaw to null.
                    ImCodings.TryGetValue(infraCode, out infraCodeRaw);
                }

                string proprietaryCodeDesc;
                // When vidtasot.txt has no description for the proprietary code, the code itself
                // is used as the description.
                if (!layerDescriptions.TryGetValue(pf.ProprietaryCode, out proprietaryCodeDesc))
                {
                    proprietaryCodeDesc = pf.ProprietaryCode;
                }
                // Infracode, raw code, proprietary code and description are combined into one
                // InfraCoding. It is then written under the feature element.
                InfraCoding coding = new InfraCoding(infraCode, infraCodeRaw, pf.ProprietaryCode, proprietaryCodeDesc);
                coding.UpdateInfraDesc();

                coding.WriteTo(featureNode, true);

                numfeaturesWritten++;
            }

            return true;
        }

        /// <summary>
        /// Reads a delimited text file into a dictionary from the first column to the second, or
        /// the reverse when isReversed is set. vidtasot.txt has its own line format.
        /// </summary>
        internal static Dictionary<string, string> ReadMappingFile(string mappingFileName, string delimiter, bool isReversed = false)
        {
            // The file name test ignores case. Only vidtasot.txt uses the five-digit line format
            // and the library directory fallback.
            bool escFile = mappingFileName.ToLower() == "vidtasot.txt";

            Dictionary<string, string> dict = new Dictionary<string, string>();

            // Without an active AutoCAD document an empty dictionary is returned and no file is
            // read.
            if (Application.DocumentManager.MdiActiveDocument == null)
            {
                return dict;
            }

            // ensin etsitään tiedosto AutoCADin hakupoluista
            string mapFilePath = null;
            try
            {
                // Any exception from the AutoCAD search is ignored and handled as "not found".
                mapFilePath = HostApplicationServices.Current.FindFile(mappingFileName, null, FindFileHint.Default);
            }
            catch (Exception)
            {
            }

            // jos ei löytynyt, käytetään kirjasto- tai skeemahakemistoa
            if (mapFilePath == null)
            {
                // If the file is not on the search path, vidtasot.txt is looked up in the library
                // path and every other mapping file in the schema path.
                mapFilePath = escFile ? Settings.GetLibFilePath(mappingFileName) : Settings.GetSchemaFilePath(mappingFileName);
            }

            try
            {
                // The files are decoded as Windows-1252, so characters beyond ASCII are read
                // correctly only if the file uses that code page.
                StreamReader rdr = new StreamReader(mapFilePath, Encoding.GetEncoding(1252));

                // vidtasot.txt:stä luetaan vain rivit, jotka alkavat viidellä numerolla,
                // ja arvona on rivin loppuosa viidennen merkin jälkeen
                string line;
                while ((line = rdr.ReadLine()) != null)
                {
                    // Lines shorter than three characters and lines starting with ";", "#" or "//"
                    // are skipped as comments.
                    if (line.Length >= 3 && !line.StartsWith(";") && !line.StartsWith("#") && !line.StartsWith("//"))
                    {
                        // In the AutoCAD wildcard pattern "#" matches one digit, "?" one character
                        // and "*" any sequence. So a vidtasot line must start with five digits, a
                        // space and at least one more character.
                        if (!escFile || Autodesk.AutoCAD.Internal.Utils.WcMatchEx(line, "##### ?*", false))
                        {
                            // Every character of the delimiter acts as a separator.
                            // RemoveEmptyEntries makes runs of separators count as one.
                            string[] parsedLine = line.Split(delimiter.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                            if (parsedLine.Length >= 2)
                            {
                                string key = parsedLine[0];
                                if (escFile)
                                {
                                    // Example: the line "12345 Kerros A" gets the key "M12345".
                                    key = "M" + key;
                                }
                                // For vidtasot the value is the whole rest of the line, "Kerros A"
                                // in that example. Other files use only the second column and
                                // ignore any further columns.
                                string val = escFile ? line.Substring(5).TrimStart() : parsedLine[1];
                                if (isReversed)
                                {
                                    // With duplicate keys or values, the last line read wins. In a
                                    // reversed map, two codes mapping to the same infracode leave
                                    // only the later code.
                                    dict[val] = key;
                                }
                                else
                                {
                                    dict[key] = val;
                                }
                            }
                        }
                    }
                }
                rdr.Close();
            }
            catch (Exception ex)
            {
                // On a read error the entries read so far are returned.
                Drawing.WriteLine("Virhe tiedoston " + mapFilePath + " luvussa :\n" + ex.Message);
                return dict;
            }

            return dict;
        }
        //***************************************************************

        internal bool WriteSurface(Surface surface)
        {
            // Returns false when nothing is loaded. A surface without triangles writes nothing and
            // still counts as success.
            if (!isLoaded)
            {
                return false;
            }

            if (surface.NumTriangles == 0)
            {
                return true;
            }

            // write surface data to document
            XmlElement xmlRoot = doc.DocumentElement;
            // CreateSurfaceNode reuses the first Surfaces/Surface element or creates one, and
            // names it.
            XmlNode surfaceNodeLatest = CreateSurfaceNode(surface);

            // and it's definition
            string xpathDefinitionStmt = "lx:Surfaces/lx:Surface/lx:Definition";
            XmlNode xnDefinition = xmlRoot.SelectSingleNode(xpathDefinitionStmt, nsmgr);
            if (xnDefinition == null)
            {
                // A missing Definition is created under the surface element.
                xnDefinition = AddNode(surfaceNodeLatest, "Definition", true);
            }
            // surfType, elevMin and elevMax are added only when missing. The elevation
            // placeholders are replaced below once points are written.
            XmlAttributeCollection attrs = xnDefinition.Attributes;
            if (attrs.GetNamedItem("surfType") == null)
            {
                AddAttribute(xnDefinition, "surfType", "TIN", false);
            }
            if (attrs.GetNamedItem("elevMin") == null)
            {
                AddAttribute(xnDefinition, "elevMin", "0.0", false);
            }
            if (attrs.GetNamedItem("elevMax") == null)
            {
                AddAttribute(xnDefinition, "elevMax", "0.0", false);
            }

            if (surface.NumPoints != 0)
            {
                Dictionary<Int32, Point3d> points = surface.Points;
                // Sentinels that any real elevation replaces. Example: Z values 5 and 7 end with
                // minZ 5 and maxZ 7.
                double minZ = 1e30;
                double maxZ = -1e30;

                // and construct Pnts node
                XmlNode xnPnts = CreateOrClearNode(xnDefinition, "Pnts");
                foreach (KeyValuePair<Int32, Point3d> pair in points)
                {
                    // create new "P"-element
                    XmlNode pNode = doc.CreateElement("P", doc.DocumentElement.NamespaceURI);
                    AddAttribute(pNode, "id", pair.Key.ToString(), false);
                    Point3d coords = pair.Value;
                    // Coordinates are written in Y X Z order with six decimals and a point as
                    // decimal separator. Example: X=100, Y=200, Z=5 gives "200.000000 100.000000
                    // 5.000000".
                    pNode.InnerText = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:F6} {1:F6} {2:F6}",
                        new object[] { coords.Y, coords.X, coords.Z });
                    xnPnts.AppendChild(pNode);

                    minZ = Math.Min(minZ, coords.Z);
                    maxZ = Math.Max(maxZ, coords.Z);
                }

                if (points.Count != 0)
                {
                    // Only the existing elevation attributes are updated. Both are present because
                    // of the defaults added above.
                    foreach (XmlAttribute xa in xnDefinition.Attributes)
                    {
                        if (xa.Name == "elevMin")
                        {
                            xa.Value = minZ.ToString("F6", System.Globalization.CultureInfo.InvariantCulture);
                        }
                        else if (xa.Name == "elevMax")
                        {
                            xa.Value = maxZ.ToString("F6", System.Globalization.CultureInfo.InvariantCulture);
                        }
                    }
                }
            }

            if (surface.NumTriangles > 0)
            {
                // and Faces node
                List<Triangle> triangles = surface.Triangles;
                // Old faces are cleared, and one F element is written per triangle in list order.
                XmlNode xnFaces = CreateOrClearNode(xnDefinition, "Faces");
                foreach (Triangle triangle in triangles)
                {
                    // create new "F"-element
                    XmlNode fNode = doc.CreateElement("F", doc.DocumentElement.NamespaceURI);
                    // The face text comes from Triangle.ToString.
                    fNode.InnerText = triangle.ToString();
                    xnFaces.AppendChild(fNode);
                }
            }

            // uuteen tiedostoon lisätään pinnan koodaustiedot
            XmlNode imNode = FindInfraModelFeature(surfaceNodeLatest, "IM_Coding", nsmgr);
            // A coding feature with the surface code and description from Settings is added only
            // when writing a new file and no existing feature is found.
            if (imNode == null && Settings.WriteNewFile)
            {
                imNode = AddIMFeatureNode(surfaceNodeLatest, "IM_coding", null);
                AddIMPropertyNode(imNode, Settings.SurfaceCodingSystem, Settings.SurfaceCode);
                AddIMPropertyNode(imNode, Settings.SurfaceCodingSystem + "Desc", Settings.SurfaceDesc);
            }
            return true;
        }

        /// <summary>
        /// luodaan tarvittavat elementit pinnalle ja palautetaan surface-node
        /// </summary>
        /// <param name="surface">pinta, jonka nimeä käytetään, jos ei kirjoiteta uutta tiedostoa; voi olla null</param>
        /// <returns></returns>
        private XmlNode CreateSurfaceNode(Surface surface = null)
        {
            XmlNode rootNode = doc.DocumentElement;
            XmlNode surfacesNode = rootNode.SelectSingleNode("lx:Surfaces", nsmgr);
            if (surfacesNode == null)
            {
                surfacesNode = AddNode(rootNode, "Surfaces", false);
            }
            // The Surfaces container always gets the name "Pinnat" through AddAttribute.
            AddAttribute(surfacesNode, "name", "Pinnat", false); // voi olla mikä vaan

            XmlNode surfaceNode = rootNode.SelectSingleNode("lx:Surfaces/lx:Surface", nsmgr);
            if (surfaceNode == null)
            {
                surfaceNode = AddNode(surfacesNode, "Surface", false);
            }
            AddAttribute(surfaceNode, "name", (Settings.WriteNewFile ? Settings.SurfaceName : surface?.Name) ?? "Pinta", false);

            return surfaceNode;
        }

        /// <summary>
        /// Mikäli kyseinen node jo löytyy, poistetaan kaikki sen lapsielementit. Muutoin luodaan node.
        /// </summary>
        /// <param name="parentNode"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        private XmlNode CreateOrClearNode(XmlNode parentNode, string name)
        {
            // Only a direct child of parentNode is matched. RemoveAll clears both its children and
            // its attributes.
            XmlNode node = parentNode.SelectSingleNode("lx:" + name, nsmgr);
            if (node == null)
            {
                node = AddNode(parentNode, name, false);
            }
            else
            {
                node.RemoveAll();
            }
            return node;
        }

        /// <summary>
        /// Lukee pintojen SourceData-elementistä mahdollisesti löytyvät Breakline-elementit.
        /// </summary>
        /// <returns></returns>
        internal StringLines ReadSourceDataLines()
        {
            // Builds a StringLine from each Breakline in any surface's SourceData. It takes the
            // name, the infracode and centerline flag when coded, and the PntList3D points.
            StringLines stringLines = new StringLines();
            if (!isLoaded)
            {
                return stringLines;
            }

            XmlElement rootNode = doc.DocumentElement;

            string path = "lx:Surfaces/lx:Surface/lx:SourceData/lx:Breaklines/lx:Breakline";
            foreach (XmlNode breaklineNode in rootNode.SelectNodes(path, nsmgr))
            {
                StringLine sl = new StringLine();

                sl.AlignmentName = ReadAttribute(breaklineNode, "name");    
                InfraCoding coding = new InfraCoding();
                if (coding.ReadFrom(breaklineNode, nsmgr))
                {
                    sl.InfraCode = coding.InfraCode;
                    sl.IsCenterline = coding.IsCenterline;
                }

                XmlNode pntListNode = breaklineNode.SelectSingleNode("lx:PntList3D", nsmgr);
                // A breakline is kept only when it has PntList3D and StringLine.ReadPoints accepts
                // its text.
                if (pntListNode != null && sl.ReadPoints(pntListNode.InnerText))
                {
                    stringLines.Lines.Add(sl);
                }
            }
            return stringLines;
        }

        /// <summary>
        /// Tyhjennetään pintojen SourceData-elementit
        /// </summary>
        internal void RemoveSurfaceSourceData()
        {
            // The SourceData elements themselves stay in place with no children or attributes.
            // WriteLines can then add Breaklines to them again.
            foreach (XmlNode node in doc.DocumentElement.SelectNodes("lx:Surfaces/lx:Surface/lx:SourceData", nsmgr))
            {
                node.RemoveAll();
            }
        }

        /// <summary>
        /// Poistetaan pinnoista kaikki lapsielementit paitsi Feature-elementit.
        /// </summary>
        internal void ClearSurfaces()
        {
            // Children are collected before removal so the live ChildNodes list is not changed
            // while it is enumerated. Only children named "Feature" remain.
            foreach (XmlNode node in doc.DocumentElement.SelectNodes("lx:Surfaces/lx:Surface", nsmgr))
            {
                List<XmlNode> deleteNodes = new List<XmlNode>();
                foreach (XmlNode cNode in node.ChildNodes)
                {
                    if (cNode.Name != "Feature")
                    {
                        deleteNodes.Add(cNode);
                    }
                }
                foreach (XmlNode toDeleteNode in deleteNodes)
                {
                    toDeleteNode.ParentNode.RemoveChild(toDeleteNode);
                }
            }
        }
        
        /// <summary>
        /// Poistetaan kaikki ne Alignment-elementit, joissa on IrregularLine, sekä linjojen IM_stringlineLayers-feature
        /// </summary>
        internal void RemoveIrregularLines()
        {
            string alignmentsPath = "lx:Alignments";
            XmlNode alignmentsNode = doc.DocumentElement.SelectSingleNode(alignmentsPath, nsmgr);

            string irregLinePath = "lx:Alignment/lx:CoordGeom/lx:IrregularLine";
            // Selects IrregularLine elements and removes their Alignment grandparent, but only
            // when it is a direct child of Alignments.
            foreach (XmlNode irregularLineNode in alignmentsNode.SelectNodes(irregLinePath, nsmgr))
            {
                XmlNode alignmentNode = irregularLineNode.ParentNode.ParentNode;
                if (alignmentNode.ParentNode == alignmentsNode)
                {
                    alignmentsNode.RemoveChild(alignmentNode);
                }
            }

            // remove any IM_feature having the stringline layers in it
            XmlNode node = FindInfraModelFeature(alignmentsNode, "IM_stringlineLayers", nsmgr);
            if (node != null)
            {
                alignmentsNode.RemoveChild(node);
            }
        }


        /// <summary>
        /// Writes lines as 3d-polylines or sourceData.
        /// </summary>
        /// <param name="lines"></param>
        /// <returns></returns>
        internal bool WriteLines(StringLines lines, out int numLineswWritten, bool surfacesWrittenToFile)
        {
            // The count is zero on every early return. An empty line list counts as success.
            numLineswWritten = 0;

            if (!isLoaded) { return false; }
            if (lines.Lines.Count == 0) { return true; }

            // When updating an existing file, old source data is cleared before writing or when
            // the settings ask for it.
            if (!Settings.WriteNewFile)
            {
                if (Settings.ExportLinesAsSourceData || Settings.EraseSourceDataFromFile)
                {
                    RemoveSurfaceSourceData();
                }
            }

            XmlNode rootNode = doc.DocumentElement;

            // haetaan pintojen nimi ja infracode olemassa olevasta xml:stä
            string surfaceAlignmentName = "Road";
            string surfaceName = "Surface";
            InfraCoding surfaceCoding = new InfraCoding();
            bool existingSurfaceCodeFound = false;
            XmlNode surfacesNode = rootNode.SelectSingleNode("lx:Surfaces" , nsmgr);
            if (surfacesNode != null)
            {
                // The Surfaces name is also used below as the name of a newly created Alignments
                // element.
                surfaceAlignmentName = ReadAttribute(surfacesNode, "name");
                XmlNode surfaceNode = surfacesNode.SelectSingleNode("lx:Surface", nsmgr);
                if (surfaceNode != null)
                {
                    surfaceName = ReadAttribute(surfaceNode, "name");
                    if (surfaceCoding.ReadFrom(surfaceNode, nsmgr))
                    {
                        existingSurfaceCodeFound = true;
                    }
                }

                // asetuksissa annettu pinnan koodi korvaa tiedostosta luetun
                if (!String.IsNullOrWhiteSpace(Settings.SurfaceCode))
                {
                    // A surface code in Settings replaces the one read from the file.
                    // existingSurfaceCodeFound still reflects only the file.
                    surfaceCoding.InfraCode = Settings.SurfaceCode;
                }

                // Surface content other than Feature children is erased only for an existing file,
                // when the setting asks for it and surfaces were not written in this run.
                if (!Settings.WriteNewFile && Settings.EraseSurfaceFromFile && !surfacesWrittenToFile) 
                {
                    ClearSurfaces();
                }
            }

            // Used in the layer description when no centerline-coded Alignment exists.
            string centerlineName = "centerline";           // default centerline name
            string alignmentsPath = "lx:Alignments";
            XmlNode alignmentsNode = rootNode.SelectSingleNode(alignmentsPath, nsmgr);
            if (alignmentsNode == null)
            {
                if (!Settings.ExportLinesAsSourceData)
                {
                    alignmentsNode = AddNode(rootNode, "Alignments", false);
                    AddAttribute(alignmentsNode, "name", surfaceAlignmentName, false);// "Road"
                    AddAttribute(alignmentsNode, "state", "proposed", false);
                }
            }
            else
            {
                // The name of the first Alignment coded as centerline becomes the centreLine
                // property written below.
                foreach (XmlNode alignmentNode in alignmentsNode.SelectNodes("lx:Alignment", nsmgr))
                {
                    InfraCoding coding = new InfraCoding();
                    if (coding.ReadFrom(alignmentNode, nsmgr) && coding.IsCenterline)
                    {
                        centerlineName = ReadAttribute(alignmentNode, "name");
                        break;
                    }
                }
                // Old irregular-line alignments are removed so that re-exported lines replace them
                // instead of piling up.
                if (!Settings.ExportLinesAsSourceData || Settings.EraseIrregularLinesFromFile)
                {
                    RemoveIrregularLines();
                }
            }
            // Names are made unique before writing, because the alignments property below lists
            // the lines by name.
            lines.FixDuplicateAlignmentNames();

            // how new 3d polylines are written
            XmlNode parentNodeToAddTo = alignmentsNode;
            if (Settings.ExportLinesAsSourceData)
            {
                // In source data mode the lines go to the first Surface's SourceData/Breaklines.
                // Surface, SourceData and Breaklines are each created when missing.
                parentNodeToAddTo = rootNode.SelectSingleNode("lx:Surfaces/lx:Surface/lx:SourceData/lx:Breaklines", nsmgr);
                if (parentNodeToAddTo == null)
                {
                    XmlNode sourceDataNode = rootNode.SelectSingleNode("lx:Surfaces/lx:Surface/lx:SourceData", nsmgr);
                    if (sourceDataNode == null) 
                    {
                        XmlNode surfaceNode = rootNode.SelectSingleNode("lx:Surfaces/lx:Surface", nsmgr);
                        if (surfaceNode == null)
                        {
                            surfaceNode = CreateSurfaceNode(null);
                        }
                        sourceDataNode = AddNode(surfaceNode, "SourceData", true);

                        // uuteen tiedostoon kirjoitetaan pinnan koodaus, jos pintoja ei ole kirjoitettu
                        if (Settings.WriteNewFile && !surfacesWrittenToFile) 
                        {
                            // The surface code from Settings is used both as infracode and as raw
                            // code, with no proprietary code.
                            InfraCoding surcode = new InfraCoding(Settings.SurfaceCode, Settings.SurfaceCode, null, null);
                            surcode.UpdateInfraDesc();

                            surcode.WriteTo(surfaceNode, false);
                        }
                    }

                    parentNodeToAddTo = AddNode(sourceDataNode, "Breaklines", false);
                }
            }

            foreach (StringLine line in lines.Lines)
            {
                try
                {
                    // The second argument is true when lines are written as alignments. A line
                    // that throws is reported, and the remaining lines are still written.
                    if (line.AddToXml(parentNodeToAddTo, !Settings.ExportLinesAsSourceData))
                    {
                        numLineswWritten++;
                    }
                }
                catch (Exception ex)
                {
                    Drawing.WriteLine("Error writing xml, line : {0} ({1})", new object[] { line.AlignmentName, ex.Message });
                }
            }

            // write stringline layer description when lines are written as alignments
            if (!Settings.ExportLinesAsSourceData && lines.Lines.Count != 0)
            {
                // Written only in alignment mode. It records which surface the lines belong to,
                // which line is the centerline and the line order.
                string codeAttr = "IM_stringlineLayers";
                
                XmlNode node = FindInfraModelFeature(alignmentsNode, codeAttr, nsmgr);
                if (node == null)
                {
                    node = AddNode(alignmentsNode, "Feature");
                }
                else
                {
                    // RemoveAll clears attributes as well as children, so the feature attributes
                    // are set again below.
                    node.RemoveAll();
                }
                AddIMFeatureAttributes(node, codeAttr, surfaceName);

                XmlNode chNode = AddIMFeatureNode(node, "IM_stringlineLayer", surfaceName);
                AddIMPropertyNode(chNode, "name", surfaceName);

                // Names are listed from left to right and joined by commas. Example: lines L1, CL
                // and R1 give "L1,CL,R1".
                List<StringLine> linesSorted = lines.GetLinesSorted(StringLines.SortOrder.FromLeftToRight);
                string linelinenames = String.Join(",", linesSorted.Select(s => s.AlignmentName).ToArray());

                AddIMPropertyNode(chNode, "centreLine", centerlineName);
                AddIMPropertyNode(chNode, "alignments", linelinenames);

                surfaceCoding.UpdateInfraDesc();
                // The surface coding is written into the layer feature. Whether a code was found
                // in the file is passed along.
                surfaceCoding.WriteTo(chNode, existingSurfaceCodeFound);
            }

            return true;
        }

        /// <summary>
        /// Tarkistaa, että dokumentin nimiavaruus on InfraModel tai LandXML ja että juurielementillä on lapsia
        /// </summary>
        /// <param name="document"></param>
        /// <returns></returns>
        private static bool IsValid(System.Xml.XmlDocument document)
        {
            // Checks the root namespace, not the root element name. Example: a namespace
            // containing "LandXML" matches after lowercasing, and a root with no children fails.
            if (document == null || document.DocumentElement == null)
            {
                return false;
            }

            string documentNameSpace = document.DocumentElement.NamespaceURI;
            return document.DocumentElement.HasChildNodes &&
                   (documentNameSpace.ToLower().Contains("inframodel") ||
                    documentNameSpace.ToLower().Contains("landxml"));
        }

        /// <summary>
        /// Toisen tiedoston elementtien lisääminen tähän tiedostoon
        /// </summary>
        internal bool AddFile(string filePath, ref int numElementsAdded)
        {
            // Merges the children of selected top-level elements from another file into this
            // document. It requires a loaded document with a namespace manager.
            if (doc?.DocumentElement == null || nsmgr == null)
            {
                return false;
            }

            XmlDocument xd = new XmlDocument();
            // Load the Xml
            try
            {
                xd.Load(filePath);
                xd.Normalize(); // yhdistää kaikki teksti-nodet ja tuhoaa tyhjät teksti nodet

                if (!IsValid(xd))
                {
                    Drawing.WriteLine("Tiedosto " + filePath + " ei ollut kelvollinen InfraModel- tai LandXML-siirtotiedosto.");
                    return false;
                }

                XmlNode xn = xd.DocumentElement;
                XmlNode existing = doc.DocumentElement;
                // A separate manager binds "lx" to the other file's namespace, which may differ
                // from this document's.
                XmlNamespaceManager tmpnsmgr = new XmlNamespaceManager(xd.NameTable);
                tmpnsmgr.AddNamespace("lx", xd.DocumentElement.NamespaceURI);

                // Only these top-level elements are merged. Headers and other elements of the
                // other file are ignored.
                List<string> fileElements = new List<string>();
                fileElements.Add("Surfaces");
                fileElements.Add("Alignments");
                fileElements.Add("Roadways");
                fileElements.Add("PipeNetworks");
                fileElements.Add("PlanFeatures");
                fileElements.Add("PileGroups");

                Drawing.WriteLine("Tiedosto " + filePath + " : ");
                foreach (string elem in fileElements)
                {
                    string xpathInFile = "lx:" + elem;
                    XmlNode node = xn.SelectSingleNode(xpathInFile, tmpnsmgr);
                    if (node != null)
                    {
                        // The matching element in this document is reused, or created when
                        // missing, so children from several files end up in one container.
                        XmlNode parent = existing.SelectSingleNode(xpathInFile, nsmgr);
                        if (parent == null)
                        {
                            parent = AddNode(existing, elem, false);
                        }

                        int numchildren = 0;
                        foreach (XmlNode child in node.ChildNodes)
                        {
                            // Children that ImportNode rejects are reported and not counted.
                            if (ImportNode(parent, child))
                            {
                                numchildren++;
                            }
                            else
                            {
                                Drawing.WriteLine("Kohteen " + elem + " : " + child.Name + " tuonti epäonnistui.");
                            }
                        }

                        Drawing.WriteLine("Lisättiin " + numchildren + " " + elem + "-elementtiä.");
                        // The ref counter adds to the caller's running total, so it can sum
                        // several AddFile calls.
                        numElementsAdded += numchildren;
                    }
                }
            }
            catch (Exception e)
            {
                // Any load or merge error is reported and returns false. Children merged before
                // the error remain in the document.
                Drawing.WriteLine(e.Message);
                return false;
            }

            return true;
        }

    }
}
