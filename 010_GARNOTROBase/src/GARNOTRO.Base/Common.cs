/*
 * Lazily creates and caches shared culture settings: a number format whose decimal separator is
 * ".", the fi-FI date-time format, and a default date format string.
 */
using System.Globalization;
namespace GARNOTRO.Base
{
	public class Common
	{
        static private NumberFormatInfo nfi;
        static public NumberFormatInfo Nfi
        {
            get
            {
                if (nfi == null)
                {
                    // Passing false ignores user overrides of the culture, so results do not
                    // depend on the machine's regional settings.
                    nfi = new CultureInfo("en-US", false).NumberFormat;
                    nfi.NumberDecimalSeparator = "."; //je.ei siis toimi jos kulttuurina annetaan fi-FI
                }   
                return nfi;
            }
        }
        private static DateTimeFormatInfo dti;
        public static DateTimeFormatInfo Dti
        {
            get
            {
                if (dti == null)
                {
                    dti = new CultureInfo("fi-FI", false).DateTimeFormat;
                }   
                return dti;
            }
        }
        private static string dtfs;
        public static string Dtfs
        {
            get 
            {
                // A null or empty value falls back to "d", the standard short-date specifier.
                if (dtfs == null || dtfs == string.Empty) { dtfs = "d"; }
                return dtfs; 
            }
        }
    }
}
