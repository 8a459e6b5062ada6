using System;
using System.Globalization;
using System.Collections.Generic;

namespace GARNOTRO.Soundings.InfraFileReader
{

    /// <summary>
    /// This class handles the whole process of converting a set of strings from an infra file line into a row consisting correctly typed values.
    /// It keeps some state because some of the rows are only identifiable by the row related to them with the TT prefix.
    /// </summary>
    public class InfraConverter
    {
        public static readonly Dictionary<string, Type> TYPES = new Dictionary<string, Type>
        {
            { "i", typeof(long) },
            { "t", typeof(string) },
            { "f", typeof(double) },
            { "d", typeof(DateTime) }
        };

        public static readonly Dictionary<string, string> FORMATS = new Dictionary<string, string>
        {
            { "FO", "t t t"},
            { "KJ", "t t"},
            { "OM", "t"},
            { "ML", "t"},
            { "OR", "t"},
            { "TY", "t t"},
            { "PK", "i t t t"},
            { "TT", "t i t t t"},
            { "LA", "i t"},
            { "XY", "f f f d t"},
            { "LN", "t f f"},
            { "-1", "t"},
            { "GR", "t d t"},
            { "GL", "t"},
            { "AT", "t t"},
            { "AL", "f t t"},
            { "ZP", "f f f f f"},
            { "TP", "t f t t t"},
            { "LP", "t t t t t"},
            { "HM", "t"},
            { "TX", "t"},
            { "HT", "t"},
            { "EM", "t"},
            { "VH", ""},
            { "KK", "f f i"},
            { "LB", "t t"},
            { "RK", "f f"}
        };


        public static readonly Dictionary<string, string> TT_FORMATS = new Dictionary<string, string>
        {
            // different devices
            { "PA",  "f f i t"},
            {"WST",  "f f i t"},
            { "PI",  "f t"},
            { "LY",  "f f i t"},
            { "SI",  "f f f f f"},
            {"FVT",  "f f f f f"},
            { "HE",  "f i t"},
            { "HK",  "f i f t"},
            { "DP",  "f i f t"},
            { "PT",  "f t"},
            { "TR",  "f t"},
            { "PR",  "f f f t"},
            { "CP",  "f f f f t"},
            {"CPT",  "f f f f t"},
            { "CU",  "f f f f f t"},
            {"CPTU", "f f f f f t"},

            // different points
            { "HP",  "f f f t t"},
            { "PO",  "f i t"},
            { "MW",  "f f f f f f f i t"},
            { "VP",  "f d f f f t"},
            { "VO",  "f d f f f t"},
            { "VK",  "f d t"},
            { "VPK", "f d"},
            { "HV",  "f f d t"},
            { "HU",  "f d f f f t"},

            // measurements
            { "PS",  "f f f"},
            { "PMT", "f f f"},
            { "PM",  "f d t"},

            // surface
            { "KO",  "f t f i f f"},

            // trolling
            { "KE",  "f f"},
            { "KR",  "f f"},

            // free water surface
            {"NO",   "f t f t"},
            {"NE",   "f t f t"}
        };

        /// <summary>
        /// Convert from arrays of strings to a line containing correctly typed objects.
        /// </summary>
        public object[] ConvertRow(string[] fields)
        {
            object[] row = new object[fields.Length];
            if (IsRegularRow(fields))
            {
                string identifier = fields[0];
                row[0] = identifier;
                for (int f = 1; f < fields.Length; f++)
                {
                    row[f] = ConvertField(identifier, fields[f], f - 1, FORMATS);
                }
                if (identifier == "TT")
                {
                    lastTT = fields[1];
                }
            }
            else
            {
                for (int f = 0; f < fields.Length; f++)
                {
                    row[f] = ConvertField(lastTT, fields[f], f, TT_FORMATS);
                }
            }
            return row;
        }

        /// <summary>
        /// Is the current row regular row or does it belong to a TT block?
        /// </summary>
        public bool IsRegularRow(string[] fields)
        {
            return fields.Length > 0 && FORMATS.ContainsKey(fields[0]);
        }


        private string lastTT;

        /// <summary>
        /// Selects a one value from a line by its identifier or the last read TT block if the line is part of a TT block.
        /// </summary>
        public object ConvertField(string identifier, string field, int fieldIndex, Dictionary<string, string> formatDict)
        {
            try
            {
                Type type = GetFieldType(identifier, fieldIndex, formatDict);
                return Convert(field, type);
            }
            catch
            {
                return null; // if there is no key present in the dictionary, it has not been defined
            }
        }

        /// <summary>
        /// Gets the format for the field and the type corresponding to its letter. 
        /// E.g. letter "i" corresponds to that the field is an integer.
        /// </summary>
        public Type GetFieldType(string identifier, int fieldIndex, Dictionary<string, string> formatDict )
        {
            String letter = formatDict[identifier].Split(' ')[fieldIndex];
            return TYPES[letter];
        }

        /// <summary>
        /// Value may be a '-' to signify missing values. 
        /// In this case, return null.
        /// Date columns are contracted into one field ddmmyyyy.
        /// This is where field is specifically decoded into its .net class counterpart.
        /// </summary>
        public object Convert(string field, Type type)
        {
            if (field == "-")
            {
                return null;
            }
            if (type == typeof(DateTime))
            {
                return DateTime.ParseExact(field, "ddMMyyyy", CultureInfo.InvariantCulture);
            }
            return System.Convert.ChangeType(field, type, CultureInfo.InvariantCulture);
        }

    }
}
