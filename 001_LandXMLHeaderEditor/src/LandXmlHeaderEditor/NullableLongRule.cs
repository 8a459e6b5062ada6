/*
 * WPF validation rule that accepts null, empty text, or text that long.Parse accepts; any other
 * input gives an invalid result with the exception message appended.
 */
using System;
using System.Windows.Controls;

namespace Cyvovo.Beldalio.LandXmlHeaderEditor
{
	public class NullableLongRule : ValidationRule
	{
		public NullableLongRule()
		{
		}

		public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
		{
			if (value == null)
			{
				return new ValidationResult(true, null);
			}
			try
			{
				// Non-string values throw on this cast and are caught as invalid.
				if (((string)value).Length > 0)
				{
					long.Parse((String)value);
				}
			}
			catch (Exception e)
			{
				return new ValidationResult(false, "Kenttä sisältää kiellettyjä merkkejä: " + e.Message);
			}

			return new ValidationResult(true, null);
		}
	}
}
