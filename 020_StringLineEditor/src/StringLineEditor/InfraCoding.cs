/*
 * Holds a pair of coding values, a standard code with its description and a proprietary code with
 * its description, and moves them to and from an "IM_coding" feature node in XML through the base
 * class's IM helpers. ReadFrom looks for the feature under a parent node using the "lx" namespace
 * prefix. WriteTo adds the feature and writes the proprietary pair only on request.
 * UpdateInfraDesc refreshes the standard description from the Settings.InfraCodings lookup.
 */
using Autodesk.AutoCAD.ApplicationServices;
using System.Linq;
using System.Xml;

namespace StringLineEditor
{
    class InfraCoding : InfraModelXml
    {
        #region properties

        internal string InfraCode { get; set; }
        internal string InfraDesc { get; set; }
        internal string NpCode { get; set; }
        internal string NpDesc { get; set; }

        #endregion

        /// <summary>
        /// Fills all four values with fixed defaults, so a new instance starts with none of them
        /// empty.
        /// </summary>
        internal InfraCoding()
        {
            InfraCode = "201200";
            InfraDesc = "Alin yhdistelmäpinta";
            NpCode = "12300";
            NpDesc = "Vaylän pohja";
        }

        internal InfraCoding(string infraCode, string infraDesc, string npCode, string npDesc)
        {
            InfraCode = infraCode;
            InfraDesc = infraDesc;
            NpCode = npCode;
            NpDesc = npDesc;
        }

        /// <summary>
        /// Copies the four strings from other, so later edits to either instance leave the other
        /// unchanged.
        /// </summary>
        internal InfraCoding(InfraCoding other)
        {
            InfraCode = other.InfraCode;
            InfraDesc = other.InfraDesc;
            NpCode = other.NpCode;
            NpDesc = other.NpDesc;
        }

        /// <summary>
        /// Shared by all instances. Matching is exact, so "1010" or " 101" does not count as a
        /// centerline.
        /// </summary>
        static string[] centerlineInfraCodes = new string[] { "101", "111" };
        internal bool IsCenterline => centerlineInfraCodes.Contains(InfraCode);

        /// <summary>
        /// Returns false and changes no property when either argument is null or no IM_coding
        /// feature is a direct child of parentNode. Otherwise it overwrites all four properties
        /// with the values read from the feature.
        /// </summary>
        internal bool ReadFrom(XmlNode parentNode, XmlNamespaceManager nsmgr)
        {
            if (nsmgr == null || parentNode == null) return false;
            var coding = parentNode.SelectSingleNode("lx:Feature[@code='IM_coding']", nsmgr);
            if (coding == null)
            {
                return false;
            }

            InfraCode = ReadIMPropertyValue(coding, "infraCoding", nsmgr);
            InfraDesc = ReadIMPropertyValue(coding, "infraCodingDesc", nsmgr);
            NpCode = ReadIMPropertyValue(coding, "proprietaryInfraCoding", nsmgr);
            NpDesc = ReadIMPropertyValue(coding, "proprietaryInfraCodingDesc", nsmgr);

            return true;
        }

        /// <summary>
        /// With hasProprietaryCode false, NpCode and NpDesc are not written at all.
        /// </summary>
        internal void WriteTo(XmlNode parentNode, bool hasProprietaryCode)
        {
            var coding = this.AddIMFeatureNode(parentNode, "IM_coding", null);
            AddIMPropertyNode(coding, "infraCoding", InfraCode);
            AddIMPropertyNode(coding, "infraCodingDesc", InfraDesc);
            if (hasProprietaryCode)
            {
                AddIMPropertyNode(coding, "proprietaryInfraCoding", NpCode);
                AddIMPropertyNode(coding, "proprietaryInfraCodingDesc", NpDesc);
            }
        }

        /// <summary>
        /// Leaves InfraDesc unchanged when the code is blank or has no entry in
        /// Settings.InfraCodings.
        /// </summary>
        internal void UpdateInfraDesc()
        {
            if (string.IsNullOrWhiteSpace(InfraCode)) return;
            string desc;
            if (Settings.InfraCodings.TryGetValue(InfraCode, out desc))
            {
                InfraDesc = desc;
            }
        }
    }
}
