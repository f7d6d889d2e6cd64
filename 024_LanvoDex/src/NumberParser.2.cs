/*
 * Static helpers for recognising and parsing numbers in raw bytes and text.
 */
using System;
using System.Text;
using LanvoDex.Content.Resources;
using System.Globalization;


using LanvoDex.Bookmarks;
internal class NumberParser
	{

		public static bool IsNumberAt(byte[] data, int index)
		{
			byte value = data[index];
			// A leading '-' (byte 45) is skipped so the byte after it is tested; a minus as the
			// last byte gives false.
			if (value == 45)
			{
				if (index + 1 > data.Length - 1)
				{
					return false;
				}
				value = data[index + 1];
			}
			return IsNumeric(value);
		}

		public static string NormalizeDecimal(string text)
		{
			return text.Replace(".", CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator).Replace(",", CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator);
		}

		public static double ParseDouble(string text)
		{
			// A failed TryParse writes 0 into result, so unparsable text returns 0.
			double result = double.MinValue;
			double.TryParse(NormalizeDecimal(text.ToString()), NumberStyles.Float, CultureInfo.InvariantCulture, out result);
			return result;
		}

		private static bool IsNumeric(byte value)
		{
			double result;
			string s = Encoding.ASCII.GetString(new byte[1] { value });
			return double.TryParse(s, out result);
		}
		
	}
