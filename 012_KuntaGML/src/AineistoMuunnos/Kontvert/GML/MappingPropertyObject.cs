/*
 * Describes one property mapping rule: a property name plus either a numeric range and default, or
 * a string default, read from an attribute dictionary. It can then test whether a given name and
 * value pair satisfies that rule. The constructor stores the name and hands the attributes to
 * SetValues. SetValues first fixes the value type through SetValueType and then parses only the
 * keys that type uses. ValuesMatchWith reads the parsed fields, and Clone copies them without
 * parsing again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Cyvovo.Beldalio.KuntaGml
{
    public class MappingPropertyObject : ICloneable
    {
        /// <summary>
        /// Invariant culture keeps '.' as the decimal separator; commas in input are rewritten to
        /// it before parsing, so "1,5" and "1.5" both give 1.5.
        /// </summary>
        private NumberFormatInfo nfi = NumberFormatInfo.InvariantInfo;
        private string type = "";
        /// <summary>
        /// Stays String unless a "valuetype" attribute of exactly "double" is given.
        /// </summary>
        private LayerValueType valueType = LayerValueType.String;
        /// <summary>
        /// Each has* flag tells whether the value next to it was parsed; when a flag is false its
        /// value keeps the 0.0 or empty default.
        /// </summary>
        private bool hasMinMax = false;
        private double minValue = 0.0;
        private double maxValue = 0.0;
        private bool hasDefValueDouble = false;
        private double defValueDouble = 0.0;
        private bool hasDefValueString = false;
        private string defValueString = "";

        public MappingPropertyObject(string type, Dictionary<string, string> attributes)
        {
            this.type = type;

            SetValues(attributes);
        }


        public enum LayerValueType { Double, String };

        /// <summary>
        /// Type removes every "parent." occurrence, so a stored "parent.x" compares as "x" in
        /// ValuesMatchWith, while BareType returns the stored text; both setters write the same
        /// field.
        /// </summary>
        public string Type { get { return type.Replace("parent.", ""); } set { type = value; } }
        public string BareType { get { return type; } set { type = value; } }

        /// <summary>
        /// Returns whether a range was parsed; min and max are 0.0 when it returns false on a fresh
        /// object.
        /// </summary>
        public bool GetMinMaxValues(out double min, out double max)
        {
            min = minValue;
            max = maxValue;
            return hasMinMax;
        }

        public bool GetDefaultValue(out double defVal)
        {
            defVal = defValueDouble;
            return hasDefValueDouble;
        }

        public bool GetDefaultValue(out string defVal)
        {
            defVal = defValueString;
            return hasDefValueString;
        }

        public LayerValueType AttributeValueType { get { return valueType; } }

        /// <summary>
        /// The name must equal Type exactly, case-sensitive. For doubles, a match is the default
        /// within 0.00001, a value in the half-open range [min, max), or one within 0.00001 of min.
        /// With min 1 and max 5, the values 1 and 4.9 match and 5 does not. Unparsable numbers land
        /// in the empty catch and give false.
        /// </summary>
        public bool ValuesMatchWith(string name, string val)
        {
            if (name != Type)
                return false;

            switch (valueType)
            {
                case LayerValueType.Double:
                    try
                    {
                        double val2 = Convert.ToDouble(val.Replace(",", nfi.NumberDecimalSeparator), nfi);
                        if (hasDefValueDouble && Math.Abs(val2 - defValueDouble) < 0.00001) return true;
                        if (hasMinMax && minValue <= val2 && maxValue > val2) return true;
                        if (hasMinMax && Math.Abs(val2-minValue) < 0.00001) return true;
                    }
                    catch
                    {
                    }
                    break;
                case LayerValueType.String:
                    // defValueString starts empty and hasDefValueString is not checked, so without
                    // a "value" attribute an empty val matches here.
                    if (val == defValueString) return true;
                    break;
            }

            return false;
        }

        /// <summary>
        /// Keys are looked up in lowercase exactly as written. Fields are only assigned, never
        /// reset, so a later call with fewer keys keeps earlier values, and a failed parse leaves
        /// its flag as it was.
        /// </summary>
        public void SetValues(Dictionary<string, string> attributes)
        {
            SetValueType(attributes);

            switch (valueType)
            {
                case LayerValueType.Double:
                    // Both bounds must be present. If maxvalue fails to parse, minValue may
                    // already be overwritten, but hasMinMax is not set.
                    if (attributes.ContainsKey("minvalue") && attributes.ContainsKey("maxvalue"))
                    {
                        try
                        {
                            minValue = Convert.ToDouble(attributes["minvalue"].Replace(",", nfi.NumberDecimalSeparator), nfi);
                            maxValue = Convert.ToDouble(attributes["maxvalue"].Replace(",", nfi.NumberDecimalSeparator), nfi);
                            hasMinMax = true;
                        }
                        catch
                        {
                        }
                    }

                    if (attributes.ContainsKey("value"))
                    {
                        try
                        {
                            defValueDouble = Convert.ToDouble(attributes["value"].Replace(",", nfi.NumberDecimalSeparator), nfi);
                            hasDefValueDouble = true;
                        }
                        catch {
                        }
                    }
                    break;
                case LayerValueType.String:
                    if (attributes.ContainsKey("value"))
                    {
                        try
                        {
                            defValueString = attributes["value"];
                            hasDefValueString = true;
                        }
                        catch
                        {
                        }
                    }

                    break;
            }
        }

        /// <summary>
        /// Without a "valuetype" key the current type is kept, which is String for a new object;
        /// any value other than "double" selects String.
        /// </summary>
        private void SetValueType(Dictionary<string, string> attributes)
        {
            if (attributes.ContainsKey("valuetype"))
            {
                switch (attributes["valuetype"])
                {
                    case "double":
                        valueType = LayerValueType.Double;
                        break;
                    default:
                        valueType = LayerValueType.String;
                        break;
                }
            }
        }

        /// <summary>
        /// The empty dictionary makes the constructor's SetValues change nothing, so every parsed
        /// field, including valueType, is copied over directly afterwards.
        /// </summary>
        public object Clone()
        {
            MappingPropertyObject clone = new MappingPropertyObject(type, new Dictionary<string, string>());
            clone.valueType = valueType;
            clone.hasMinMax = hasMinMax;
            clone.minValue = minValue;
            clone.maxValue = maxValue;
            clone.hasDefValueDouble = hasDefValueDouble;
            clone.defValueDouble = defValueDouble;
            clone.hasDefValueString = hasDefValueString;
            clone.defValueString = defValueString;

            return clone;
        }
    }
}
