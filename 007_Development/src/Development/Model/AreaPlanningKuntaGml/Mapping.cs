/*
 * Loads a mapping XML file into sections keyed by name, for either the import or the export
 * direction. Read needs an active AutoCAD document, finds the file through Transformer.FindFile,
 * and reports failures with Drawing.WriteLine and a false result instead of throwing. GetSection
 * and Sections only read the dictionary that Read fills, so they return nothing until Read has
 * run.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace AreaPlanningKuntaGml
    {
    /**************************************************************
     * Projektinkin XML-vastaavuustiedoston lukemiseen
     * 
     * */
    internal class Mapping
        {
        public string MappingFileName { get; private set; }
        /// <summary>
        /// Keyed by MappingSection.Name, so a later section with the same name replaces an earlier
        /// one.
        /// </summary>
        private Dictionary<string, MappingSection> _mappingSections = new Dictionary<string, MappingSection>();

        public Mapping( bool isImport, string mappingFileName )
            {
            IsImport = isImport;
            MappingFileName = mappingFileName;
            }

        /// <summary>
        /// Passed to every MappingSection and decides which attributes become keys and which
        /// default is used.
        /// </summary>
        internal bool IsImport { get; private set; }

        internal bool Read()
            {
            // Cleared first so that a failed read does not leave sections from an earlier read.
            _mappingSections.Clear();

            if (Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument == null)
                {
                return false;
                }

            string fileToRead = Transformer.FindFile( MappingFileName );
            if (fileToRead == null)
                {
                Drawing.WriteLine( "Tiedostoa " + MappingFileName + " ei löytynyt." );
                return false;
                }

            try
                {
                return ReadXml( fileToRead );
                }
            catch (System.Exception ex)
                {
                Drawing.WriteLine( "Virhe tiedoston " + fileToRead + " luvussa :\n" + ex.Message );
                }
            return false;
            }

        private bool ReadXml( string filePath )
            {
            XDocument mappingDoc = XDocument.Load( filePath );

            foreach (XElement mappingSection in mappingDoc.Root.Elements( "mappingSection" ))
                {
                MappingSection section = new MappingSection( mappingSection, IsImport );

                // A section without a name attribute gets the name "MuuViiva", so several unnamed
                // sections collapse into one entry.
                _mappingSections[section.Name] = section;
                }

            return true;
            }

        internal IEnumerable<MappingSection> Sections { get { return _mappingSections.Values; } }

        internal MappingSection GetSection( string sectionName )
            {
            // Dictionary.TryGetValue throws on a null key, so null is answered here with null.
            if (sectionName == null)
                return null;

            if (_mappingSections.TryGetValue( sectionName, out MappingSection section ))
                return section;

            return null;
            }
        }
    }
