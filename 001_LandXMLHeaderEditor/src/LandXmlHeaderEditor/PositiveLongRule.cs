/*
 * WPF validation rule that accepts only text parsing to a long above zero; unparsable text and
 * non-positive numbers get separate invalid messages.
 */
using System;
using System.Windows.Controls;
using Cyvovo.Beldalio.LandXmlHeaderEditor.Properties;

namespace Cyvovo.Beldalio.LandXmlHeaderEditor
{
	public class PositiveLongRule : ValidationRule
	{
		public PositiveLongRule()
		{
		}

		public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
		{
			long number = 0;
			try
			{
				// Null or non-string input throws here, so it is caught as invalid.
				if (((string)value).Length > 0)
				{
					number = long.Parse((String)value);
				}
			}
			catch (Exception e)
			{
				return new ValidationResult(false, "Kenttä sisältää kiellettyjä merkkejä: " + e.Message);
			}

			// Empty text skips parsing and leaves 0, so it fails here, as do "0" and "-5".
			if (number <= 0)
			{
				return new ValidationResult(false, "Syötä positiivinen kokonaisluku.");
			}

			return new ValidationResult(true, null);
		}
	}
}
