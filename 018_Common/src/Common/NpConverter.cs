using System;
using System.Windows.Forms;
using System.Globalization;

namespace Cyvovo.Beldalio.SolteVel.Common
{
	/// <summary>
	/// Provides conversions between types
	/// </summary>
	public class NpConverter
	{
		public NpConverter() 
		{
		}

		/// <summary>
		/// Converts a string with empty ("") to zero
		/// </summary>
		/// <param name="n">input string, usually in the form of "XX.YY" or "XX,YY"</param>
		/// <returns>the input string converted to a double</returns>
		public static double DoubleInStringToDouble(string n) 
		{
			// An empty string counts as zero. A null string throws here.
			if(n.Length == 0) 
				n = "0";
			return double.Parse(n.Replace(",", "."), FmtInfo);
		}

		/// <summary>
		/// Converts to double with invariant culture. 
		/// Example: "1234.56" -> 1234.56
		/// </summary>
		/// <param name="n">string to convert</param>
		/// <returns>double</returns>
		public static double StringToDouble(string n)
		{
			return NpConverter.StringToDouble(n, false);
		}

		public static NumberFormatInfo FmtInfo
		{
			get
			{
				return NumberFormatInfo.InvariantInfo;
			}
		}

		public static bool isInteger(string nstr)
		{
			try
			{
				// Only FormatException is caught, so an out-of-range value such as "99999999999"
				// throws OverflowException. A null string converts to 0 and returns true.
				System.Convert.ToInt32(nstr);
				return true;
			}
			catch(System.FormatException)
			{
				return false;
			}
			
			
		}

		/// <summary>
		/// Converts to double with invariant culture. 
		/// Example: "1234.56" -> 1234.56
		/// </summary>
		/// <param name="n">string to convert</param>
		/// <param name="quiet">if true, no message is shown on bad input</param>
		/// <returns>double</returns>
		public static double StringToDouble(string n, bool quiet) 
		{
			// Both "12,5" and "12.5" become 12.5 under invariant culture. A value with a thousands
			// separator such as "1,234.56" turns into "1.234.56" and fails to parse.
			n = n.Replace(",", ".");
			try 
			{
				double d = double.Parse(n, FmtInfo);
				return d;
			}
			catch
			{
				if(!quiet)
					MessageBox.Show("Virhe: merkkijonoa ei voitu muuttaa numeroksi.");
				// Throws even when a message was shown, so callers must always handle the
				// exception.
				throw new Exception("Virhe: merkkijonoa ei voitu muuttaa numeroksi.");
			}
		}

		public static int StringToInt(string n) 
		{
			double d = NpConverter.StringToDouble(n);
			try
			{
				// Convert.ToInt32 rounds half to even, so "2.5" gives 2 and "3.5" gives 4. The
				// cast below is reached only when this conversion throws.
				return System.Convert.ToInt32(d);
			}
			catch
			{				
				return (int)d;
			}			
		}

		public static decimal StringToDecimal(string n) 
		{
			try
			{
				double d = NpConverter.StringToDouble(n);
				return System.Convert.ToDecimal(d);
			}
			catch
			{				
				// Any parse failure gives 0, but a message box is still shown first because the
				// non-quiet overload is used.
				return new decimal(0);
			}			
		}

		public static bool StringToBool(string n) 
		{
			int i = NpConverter.StringToInt(n);
			// Any nonzero value is true. "0.4" rounds to 0 and gives false.
			return NpConverter.IntToBool(i);
		}
		
		public static bool IntToBool(int n) 
		{
			if(n == 0) 
				return false;
			return true;
		}


		public static string DoubleToOracleString(double n) 
		{
			return n.ToString().Replace(",", ".");
		}

		public static double CheckDoubleAndConvert(object o, double defdouble) 
		{
			if(o == null || o.GetType() == typeof(System.DBNull)) 
				return defdouble;
			string a = o.ToString();
			if(a.Length > 0) 
				return double.Parse(a);
			return defdouble;
		}
		
		/// <summary>
		/// Converts a double to a string 
		/// with the current culture as parameter to the ToString() method
		/// </summary>
		/// <param name="n">Double to convert to a string</param>
		/// <returns>A string representing the input number</returns>
		public static string DoubleToUserString(double n) 
		{
			return DoubleToUserString(n, -1);
		}
		
		/// <summary>
		/// Converts a double to a string 
		/// with the current culture as parameter to the ToString() method
		/// </summary>
		/// <param name="n">Double to convert to a string</param>
		/// <param name="digits">how many decimals to show, negative for no rounding</param>
		/// <returns>A string representing the input number</returns>
		public static string DoubleToUserString(double n, int digits) 
		{
			string s = "";
			s = Convert.ToString(digits < 0 ? n : Math.Round(n, digits));
			return s;
		}

		public static bool Eq(double val1, double val2)
		{
			// Tolerance is relative to the larger magnitude (1e-12), with double.Epsilon as the
			// floor so two zeros compare equal. Example: 1000 and 1000.0000000005 differ by 5e-10,
			// which is within 1e-9, so they are equal.
			if(Math.Abs(val1 - val2) <= Math.Max(double.Epsilon, Math.Max(Math.Abs(val1), Math.Abs(val2)) * 1E-12))
				return true;
			return false;
		}

		public static string NumberStringToUserString(string n) 
		{
			return DoubleToUserString(StringToDouble(n));
		}

		public static string BoolToString(bool n) 
		{
			if(n) 
				return "1";
			return "0";
		}

		public static string UserStringToOracleString(string n) 
		{
			return DoubleToOracleString(StringToDouble(n, true));
		}

		public static string ObjectToOracleString(object o) 
		{
			if(o is System.DateTime) 
			{
				System.DateTime d = (System.DateTime)o;
				// d.Date drops the time, so the time part is always 00.00.00.
				return "to_date('" + d.Date.ToString("dd.MM.yyyy HH.mm.ss", FmtInfo) + "','dd.mm.YYYY hh24.MI.SS')";
			}
			if(o is double || o is decimal) 
				return o.ToString().Replace(',', '.');
			return o.ToString();
		}

		public static string ObjectToOracleString2(object o)
		{
			if(o is System.DateTime) 
			{
				System.DateTime d = (System.DateTime)o;
				return "to_date('" + d.Date.ToString("dd.MM.yyyy HH.mm.ss", FmtInfo) + "','dd.mm.YYYY hh24.MI.SS')";
			}
			if(o.ToString().Trim() == "")
				return "NULL";
			if(o is double || o is decimal) 
				return o.ToString().Replace(',', '.');
			// Embedded quotes are doubled so they stay inside the SQL literal.
			return "'" + o.ToString().Replace("'", "''") + "'";
		}

		public static string GetLocationIdFromCoordinates(double x, double y) 
		{
			double xn = x / 100.0d;
			double yn = y / 100.0d;
			// Truncates toward zero. Example: x=12345, y=678 gives "123,6".
			int xi = (int)xn;
			int yi = (int)yn;
			string loc = xi.ToString() + "," + yi.ToString();
			return loc;
		}

		public static string GetShortTable(string table) 
		{
			switch(table)
			{
				case "tulkinta": return "TU";
				case "painokairaus": return "PA";
				case "heijarikairaus": return "HE";
				case "tarykairaus": return "TR";
				case "putkikairaus": return "PU";
				case "siipikairaus": return "SI";
				case "porakonekairaus": return "PO";
				case "cptukairaus": return "CU";
				case "purheijarikairaus": return "HP";
				case "kallionaytekairaus": return "KN";
				case "tulkintamittaus": return "TU";
                case "painomittaus": return "PA";
				case "heijarimittaus": return "HE";
				case "tarymittaus": return "TR";
				case "putkimittaus": return "PU";
				case "siipimittaus": return "SI";
				case "porakonemittaus": return "PO";
				case "cptumittaus": return "CU";
				case "purheijarimittaus": return "HP";
				case "kallionaytemittaus": return "KN";
			}
			// Unknown names give null.
			return null;
		}

		public static string GetMidTable(string table) 
		{
			switch(table)
			{
				case "painokairaus": return "paino";
				case "heijarikairaus": return "heijari";
				case "tarykairaus": return "tary";
				case "putkikairaus": return "putki";
				case "siipikairaus": return "siipi";
				case "porakonekairaus": return "porakone";
				case "cptukairaus": return "cptu";
				case "purheijarikairaus": return "purheijari";
				case "kallionaytekairaus": return "kallionayte";
				case "hairiintynyt_nayte": return "hairiintynyt";
				case "hairiintymaton_nayte": return "hairiintymaton";
				case "orsivesi": return "orsiv";
				case "pohjavesi": return "pohjav";
				case "koekuoppa": return "koek";
				case "tulkinta": return "tulk";
			}
			return null;
		}

		public static string TagToMainDbTable(string tag) 
		{
			switch(tag)
			{
				case "PAATTYMISTAPA": return "PAATOSTAPA";
				case "HENKILO": return "HENKILOT";
				case "KALUSTO": return "KALUSTOT";
			}
			return null;
		}
	}	
}
