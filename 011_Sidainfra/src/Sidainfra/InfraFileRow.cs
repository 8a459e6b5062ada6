using System;
using System.Collections.Generic;
using System.Linq;

namespace GARNOTRO.Soundings.InfraFileReader
{
    /// <summary>
    /// Represents a line in the file that has been read in and parsed into fields. 
    /// Provides both the raw strings used to parse the line and an object with the fields converted into their correct data types.
    /// </summary>
    public class InfraFileRow : IEnumerable<Object>
    {
        public object[] Fields { get; set; }
        public string[] Strings { get; set; } // raw strings

        public InfraFileRow(object[] fields, string[] strings)
        {
            Fields  = fields;
            Strings = strings;
        }

        public IEnumerator<Object> GetEnumerator()
        {
            return Fields.AsEnumerable().GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return Fields.AsEnumerable().GetEnumerator();
        }

        public Object this[int i] => Fields[i];
        public int Count => Fields.Length;

        /// <summary>
        /// Tests if a field has no valid value, i.e. it was missing, unconvertible or '-'.
        /// </summary>
        public bool IsNull(int i)
        {
            return Fields[i] == null;
        }

        /// <summary>
        /// Returns the data type for the field.
        /// </summary>
        public Type GetType(int i)
        {
            if (Fields[i] == null)
            {
                return null;
            }
            return Fields[i].GetType();
        }

        public String GetString(int i)
        {
            return (String)Fields[i];
        }

        public long GetLong(int i)
        {
            return (long)Fields[i];
        }

        public double GetDouble(int i)
        {
            return (double)Fields[i];
        }

        public DateTime GetDate(int i)
        {
            return (DateTime)Fields[i];
        }


        public String TryGetString(int i)
        {
            return Fields[i] as String;
        }

        public Nullable<long> TryLong(int i)
        {
            return Fields[i] as Nullable<long>;
        }

        public Nullable<double> TryDouble(int i)
        {
            return Fields[i] as Nullable<double>;
        }

        public Nullable<DateTime> TryDate(int i)
        {
            return Fields[i] as Nullable<DateTime>;
        }


        public override String ToString()
        {
            return String.Join("; ", Fields);
        }
    }
}
