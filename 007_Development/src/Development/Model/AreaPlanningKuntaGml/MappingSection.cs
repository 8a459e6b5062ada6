/*
 * Turns one mappingSection element into lookup tables for translating regulation codes and XML
 * values in a single direction. The constructor builds everything once: a value map whose key side
 * depends on isImport, a text map, per-code geometry overrides, and the lists of codes that count
 * as guide-line or line-like regulations. The accessors only read these tables. GetValue can fall
 * back to a direction-specific default, and GetDwgGeometry to a section geometry taken from the
 * name suffix or the dwgGeometry attribute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace AreaPlanningKuntaGml
    {
    /**************************************************************
     * Projektinkin XML-vastaavuustiedoston lukemiseen
     * 
     * */
    internal class MappingSection
        {
        /// <summary>
        /// Comes from defaultReg on import and from defaultXml on export, and is null if that
        /// attribute is absent.
        /// </summary>
        private readonly string _defaultValue;
        /// <summary>
        /// On import the XML value maps to the regulation code; on export the regulation code maps
        /// to the XML value.
        /// </summary>
        private Dictionary<string, string> _mappings = new Dictionary<string, string>();

        /// <summary>
        /// Runs the opposite way to _mappings: on import the regulation code maps to the
        /// parenthesised text, and on export the text maps to the code.
        /// </summary>
        private Dictionary<string, string> _dwgTexts = new Dictionary<string, string>();
        private List<string> _guideLineRegs = new List<string>(); // rajalla viivoja
        private List<string> _lineRegs = new List<string>(); // viivamaiset määräykset
        private Dictionary<string, KuntaGmlDocument.GeometryType> _dwgGeometries =
         new Dictionary<string, KuntaGmlDocument.GeometryType>();
        private KuntaGmlDocument.GeometryType _defaultDwgGeometryType;

        public MappingSection( XElement xmlSection, bool isImport )
            {
            Node = xmlSection.Attribute( "node" )?.Value;
            if (Node == null)
                Node = "merkinta";

            Name = xmlSection.Attribute( "name" )?.Value;
            // A missing name also forces Node to "tyyppi", overriding any node attribute.
            if (Name == null)
                {
                Name = "MuuViiva";
                Node = "tyyppi";
                }
            IsUsageArea = Name == "Kayttotarkoitusalue";
            IsSpecialArea = Name == "Erityisalue" || Name == "Erityisviiva";

            _defaultValue = isImport ? xmlSection.Attribute( "defaultReg" )?.Value : xmlSection.Attribute( "defaultXml" )?.Value;
            // The suffix test is case-sensitive: "Kayttotarkoitusalue" gives 2 and "Erityisviiva"
            // gives 1, but "MuuViiva" gives 0.
            _defaultDwgGeometryType = (KuntaGmlDocument.GeometryType)(
                Name.EndsWith( "alue" ) ? 2 : Name.EndsWith( "viiva" ) ? 1 : 0 );

            // A parsable dwgGeometry attribute on the section overrides the suffix default;
            // unparsable text is ignored.
            var dwgGeom = GetDwgGeometryType( xmlSection );
            if (dwgGeom != null)
                _defaultDwgGeometryType = dwgGeom.Value;

            foreach (XElement secMapping in xmlSection.Elements( "mapping" ))
                {
                string regCode = secMapping.Attribute( "reg" )?.Value;
                string xml = secMapping.Attribute( "xml" )?.Value;
                string dwgText = GetDwgText( xml );

                // Entries lacking either attribute add nothing to the two maps but still reach the
                // geometry, guide-line and line checks below.
                if ((regCode != null) && (xml != null))
                    {
                    if (isImport)
                        {
                        _mappings[xml] = regCode;
                        // On import a null text is still stored, so the lookup then yields null.
                        _dwgTexts[regCode] = dwgText;
                        }
                    else
                        {
                        _mappings[regCode] = xml;
                        if (dwgText != null)
                            _dwgTexts[dwgText] = regCode;
                        }
                    }

                // dwgGeom now holds this mapping's own override or null, and that value drives the
                // line-regulation test below.
                dwgGeom = GetDwgGeometryType( secMapping );
                if (dwgGeom != null)
                    _dwgGeometries[regCode] = dwgGeom.Value;

                string guideline = secMapping.Attribute( "gl" )?.Value;
                // The StartsWith test is case-sensitive, so "T" or "Y" does not qualify.
                if (guideline != null)
                    {
                    //t(rue)
                    //k(yllä kahdella)
                    //y(ksikin riittää)
                    if (guideline.StartsWith( "t" ) || guideline.StartsWith( "y" ))
                        _guideLineRegs.Add( regCode );
                    }

                // A mapping without an override (null) passes, so only an explicit Point excludes
                // it. Usage-area sections are never line regulations, and the check uses the name
                // suffix, not the section's default geometry.
                if ((dwgGeom != KuntaGmlDocument.GeometryType.Point) && !IsUsageArea)
                    {
                    if (Name.EndsWith( "viiva" ) || Name.EndsWith( "alue" ))
                        _lineRegs.Add( regCode );
                    }
                }
            }

        /// <summary>
        /// Keeps the text before the first '-', so "123-2" gives "123" and "123" stays "123".
        /// </summary>
        private string GetRegCodeKey( string regCode )
            {
            if (regCode == null)
                return null;

            string[] items = regCode.Split( new char[] { '-' } );
            return items[0];
            }

        /// <summary>
        /// Matches on the key prefix, while HasGuideLine needs the exact code: "123-2" matches a
        /// stored "123" here but not there.
        /// </summary>
        public bool IsLineRegulation( string regCode )
            {
            return _lineRegs.Contains( GetRegCodeKey( regCode ) );
            }

        public bool HasGuideLine( string regCode )
            {
            return _guideLineRegs.Contains( regCode );
            }

        /// <summary>
        /// Splitting on both brackets makes "A(B)C" into ["A","B","C"] and returns "B"; "A" has no
        /// second item and gives null.
        /// </summary>
        private static string GetDwgText( string xmlUsage )
            {
            if (xmlUsage == null)
                return null;

            string[] items = xmlUsage.Split( new char[] { '(', ')' } );
            return (items.Length <= 1) ? null : items[1];
            }

        /// <summary>
        /// Null means the attribute is missing or not a GeometryType name, and callers then keep
        /// their current geometry.
        /// </summary>
        private static KuntaGmlDocument.GeometryType? GetDwgGeometryType( XElement elem )
            {
            string geomType = elem.Attribute( "dwgGeometry" )?.Value;
            if (geomType != null)
                {
                KuntaGmlDocument.GeometryType dwgGeometryType;
                if (Enum.TryParse<KuntaGmlDocument.GeometryType>( geomType, out dwgGeometryType ))
                    return dwgGeometryType;
                }
            return null;
            }

        public string Name { get; private set; }

        public string Node { get; private set; }

        public bool IsUsageArea { get; private set; }

        public bool IsSpecialArea { get; private set; }

        /// <summary>
        /// With useDefaultIfNotFound false an unknown key gives null; the default itself may also
        /// be null.
        /// </summary>
        internal string GetValue( string key, bool useDefaultIfNotFound )
            {
            if (key == null)
                return null;

            if (_mappings.TryGetValue( key, out string value ))
                return value;

            return useDefaultIfNotFound ? _defaultValue : null;
            }

        /// <summary>
        /// A null key and an unlisted key both give the section default.
        /// </summary>
        internal KuntaGmlDocument.GeometryType GetDwgGeometry( string key )
            {
            if (key == null)
                return _defaultDwgGeometryType;

            KuntaGmlDocument.GeometryType dwgGeom;
            if (_dwgGeometries.TryGetValue( key, out dwgGeom ))
                return dwgGeom;

            return _defaultDwgGeometryType;
            }

        internal string GetDwgTextMappingValue( string key )
            {
            if (key == null)
                return null;

            // Drops any '-' suffix as GetRegCodeKey does, so on import "123-2" finds the text
            // stored for "123".
            key = key.Split( new char[] { '-' } )[0];

            _dwgTexts.TryGetValue( key, out string dwgText );
            return dwgText;
            }
        }
    }
