using System;
using System.Text;

/// <summary>
/// Parses numbers from text and byte data.
/// </summary>
internal class NumericParser
{
	/// <summary>
	/// Checks whether a number starts at the index, optionally after a "-" sign.
	/// </summary>
	/// <param name="data">Data to check.</param>
	/// <param name="index">Index in array.</param>
	/// <returns>Whether a number starts at the index.</returns>
	public static bool IsNumberStart(byte[] data, int index)
	{
		if (data[index] == 0x2d)
		{
			if ((index + 1) > (data.Length - 1))
			{
				return false;
			}
			return IsNumeric(data[index + 1]);
		}
		return IsNumeric(data[index]);
	}


	/// <summary>
	/// Replaces decimal separator.
	/// </summary>
	/// <param name="text">Data to check.</param>
	/// <returns>Data with correct decimal separator.</returns>
	public static string NormalizeDecimal(string text)
	{
		return text.Replace(@"..", System.Globalization.CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator).Replace(@".", System.Globalization.CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator);
	}

	/// <summary>
	///  Parses a number.
	/// </summary>
	/// <param name="text">Data to parse.</param>
	/// <returns>Parsed number.</returns>
	public static double ParseDouble(string text)
	{
		double value = double.MinValue;
		double.TryParse(NormalizeDecimal(text.ToString()), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value);
		return value;
	}

	/// <summary>
	///  Is number.
	/// </summary>
	/// <param name="value">Data to check.</param>
	/// <returns>Is number.</returns>
	private static bool IsNumeric(byte value)
	{
		double parsed;
		return double.TryParse(Encoding.ASCII.GetString(new byte[] { value }), out parsed);
	}
}
