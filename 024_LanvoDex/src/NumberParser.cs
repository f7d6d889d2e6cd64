using LanvoDex.Actions;
using System;
using System.Globalization;
using System.Text;

internal class NumberParser
{
	public static bool StartsNumber(byte[] data, int index)
	{
		// 45 is ASCII '-'. A minus in the last byte returns false, because no digit can follow it.
		if (data[index] == 45)
		{
			if (index + 1 > data.Length - 1)
			{
				return false;
			}
			return IsNumeric(data[index + 1]);
		}
		return IsNumeric(data[index]);
	}

	public static string NormalizeDecimal(string text)
	{
		int num = 2;
		// Both replacements map their strings to the invariant decimal separator before parsing.
		return text.Replace(PdfNamedAction.b("", num), CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator).Replace(PdfNamedAction.b("", num), CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator);
	}

	public static double ParseDouble(string text)
	{
		double result = double.MinValue;
		// On failure TryParse writes 0 into result, so unparsable text returns 0.
		double.TryParse(NormalizeDecimal(text.ToString()), NumberStyles.Float, CultureInfo.InvariantCulture, out result);
		return result;
	}

	private static bool IsNumeric(byte value)
	{
		double parsed;
		// Parses a single byte as text, which is true for ASCII digits.
		return double.TryParse(Encoding.ASCII.GetString(new byte[1] { value }), out parsed);
	}
}
