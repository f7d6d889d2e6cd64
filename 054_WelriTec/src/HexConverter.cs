/*
 * Converts numbers, byte buffers, colors and packed version values to and from text, mostly by
 * delegating to NumberParser and StringHelper. Colors are read as six hex RGB digits with '#'
 * trimmed, or else as color names. Versions pack the major part into the high 16 bits and the
 * minor part into the low 16 bits. Hex strings fill byte buffers two digits per byte, in forward
 * or reversed order. The only state is the trim-character array set by the static constructor.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;

internal class HexConverter
{
	/// <summary>
	/// Holds only '#', so ParseColor treats "#ff0000" and "ff0000" alike.
	/// </summary>
	private static readonly char[] colorTrimChars;

	private HexConverter()
	{
	}

	internal static string EscapeControlChars(string text)
	{
		// Each character with code 0 through 8 is replaced by FormatOneBasedIndex of its code, so
		// char 0 gets the text for 1 and char 8 the text for 9.
		int i = 0;
		while (i < 9)
		{
			text = text.Replace(((char)i).ToString(), FormatOneBasedIndex(i));
			i++;
		}
		return text;
	}

	internal static string FormatPatternData(ListLevelData data)
	{
		string str = data.vee();
		int[] values = data.ved();
		WelriTec.Documents.ListPatternType[] patternTypes = data.vec();
		StringBuilder stringBuilder = new StringBuilder();
		int position = 0;
		int level = 0;
		// Each pass consumes one level character and writes its one-based index, values[level] and
		// patternTypes[level], each followed by ColumnCollection.b("", 19). Both arrays need at
		// least as many entries as there are level characters.
		while (position < str.Length)
		{
			stringBuilder.Append(FormatOneBasedIndex((int)str[position++]));
			stringBuilder.Append(ColumnCollection.b("", 19));
			stringBuilder.Append(NumberParser.wag(values[level]));
			stringBuilder.Append(ColumnCollection.b("", 19));
			stringBuilder.Append(NumberParser.wag((int)patternTypes[level]));
			stringBuilder.Append(ColumnCollection.b("", 19));
			if (position < str.Length)
			{
				char c = str[position];
				// Codes 0 to 8 mark levels; a higher character after a level is copied as literal
				// text and skipped.
				if (c > '\b')
				{
					stringBuilder.Append(c);
					position++;
				}
			}
			level++;
		}
		return stringBuilder.ToString();
	}

	internal static string FormatOneBasedIndex(int index)
	{
		return string.Format(ColumnCollection.b("", 8), index + 1);
	}

	internal static string JoinHexValues(int[] values)
	{
		StringBuilder stringBuilder = new StringBuilder();
		int i = 0;
		while (i < values.Length)
		{
			stringBuilder.Append(NumberParser.wag(values[i]));
			stringBuilder.Append(',');
			i++;
		}
		// Drops the trailing comma; an empty array gives an empty string.
		if (stringBuilder.Length > 0)
		{
			stringBuilder.Length--;
		}
		return stringBuilder.ToString();
	}

	internal static string FormatBytesBlock(byte[] bytes, int count)
	{
		return StringHelper.gnl(bytes, count, 4, true);
	}

	internal static string ToHexString(int value)
	{
		return NumberParser.wae(value);
	}

	internal static string FormatIntObject(object value)
	{
		if (value is int)
		{
			return NumberParser.wae((int)value);
		}
		return null;
	}

	internal static int ParseNumber(string text)
	{
		return NumberParser.vzz(text);
	}

	internal static int ParseHex(string text)
	{
		return NumberParser.vzy(text);
	}

	internal static int ParseFlexibleInt(string text)
	{
		// Text of exactly eight characters is always read as hex.
		if (text.Length == 8)
		{
			return HexConverter.ParseHex(text);
		}
		if (!StringHelper.gnw(text))
		{
			return HexConverter.ParseHex(text);
		}
		// war yields a long, which is masked to 32 bits, so 4294967295 becomes -1.
		return (int)(NumberParser.war(text) & 0xFFFFFFFFL);
	}

	internal static void WriteHexBytes(string hex, byte[] buffer, int offset)
	{
		// Each two-character pair becomes one byte, so hex should have even length.
		for (int i = 0; i < hex.Length; i += 2)
		{
			buffer[offset++] = (byte)NumberParser.vzy(hex.Substring(i, 2));
		}
	}

	internal static void WriteHexBytesReversed(string hex, byte[] buffer, int offset)
	{
		// Starts at the last byte of the range: "0A0B" at offset 4 writes 0x0A to buffer[5] and
		// 0x0B to buffer[4].
		offset = offset + hex.Length / 2 - 1;
		for (int i = 0; i < hex.Length; i += 2)
		{
			buffer[offset--] = (byte)NumberParser.vzy(hex.Substring(i, 2));
		}
	}

	internal static string ColorToHex(Color color)
	{
		if (color.IsEmpty)
		{
			return ColumnCollection.b("", 2);
		}
		// Drops the first two characters of the formatted ARGB value, which are the alpha digits
		// when the text has eight digits.
		return NumberParser.wae(color.ToArgb()).Substring(2);
	}

	internal static Color ParseColor(string text)
	{
		text = text.ToLower();
		if (text == ColumnCollection.b("", 7))
		{
			return Color.Empty;
		}
		text = text.Trim(HexConverter.colorTrimChars);
		if (HexConverter.IsHexColor(text))
		{
			return HexConverter.HexToColor(text);
		}
		// Color.FromName does not throw on unknown names; it returns a color whose IsKnownColor is
		// false.
		return Color.FromName(text);
	}

	private static Color HexToColor(string hex)
	{
		int value = HexConverter.ParseHex(hex);
		// For "ff8000" the value is 0xFF8000, giving red 255, green 128 and blue 0, with alpha
		// 255.
		int red = (value & 0xFF0000) >> 16;
		int green = (value & 0xFF00) >> 8;
		int blue = value & 0xFF;
		return Color.FromArgb(red, green, blue);
	}

	private static bool IsHexColor(string text)
	{
		int index = 0;
		while (index < text.Length)
		{
			if (!StringHelper.gnl(text[index]))
			{
				break;
			}
			index++;
		}
		// index stops at the first character failing gnl, so the check passes only for exactly six
		// such characters.
		return text.Length == 6 && index == 6;
	}

	internal static string FormatVersionPair(int value)
	{
		// For 0x00030002 this gives major 3 and minor 2.
		int major = value >> 16;
		int minor = value % 65536;
		string str = NumberParser.wag(major);
		return string.Format(ColumnCollection.b("", 5), str, NumberParser.wan(minor));
	}

	internal static int ParseVersion(string text)
	{
		int result;
		if (!StringHelper.gnq(text))
		{
			result = 0;
		}
		else
		{
			int major;
			int minor;
			if (text.Contains("."))
			{
				string[] parts = text.Split(new char[]
				{
					'.'
				});
				major = NumberParser.wah(parts[0]);
				minor = 0;
				if (parts.Length > 1)
				{
					minor = NumberParser.wah(parts[1]);
				}
			}
			else
			{
				major = NumberParser.wah(text);
				minor = 0;
			}
			// "3.2" gives (3 << 16) | 2 = 196610; parts after the second are ignored, and a minor
			// above 65535 overlaps the major bits.
			result = (major << 16 | minor);
		}
		return result;
	}

	internal static string FormatBytesJoined(byte[] bytes)
	{
		return Base64Chunker.InsertLineBreaks(bytes, ColumnCollection.b("", 10));
	}

	internal static int ParseTrailingNumber(string text)
	{
		if (!StringHelper.gnq(text))
		{
			// int.MinValue is returned for text that fails gnq.
			return int.MinValue;
		}
		int index = text.Length - 1;
		// Walks back over trailing ASCII digits, so "item42" passes "42" to wam, and text with no
		// trailing digits passes an empty string.
		while (index >= 0 && text[index] >= '0')
		{
			if (text[index] > '9')
			{
				break;
			}
			index--;
		}
		return NumberParser.wam(text.Substring(index + 1));
	}

	static HexConverter()
	{
		char[] array = new char[1];
		array[0] = '#';
		HexConverter.colorTrimChars = array;
	}
}
