/*
 * Static text conversion helpers for control-character escaping, list level definitions, hex and
 * integer values, colours, packed major/minor versions and trailing integers. Most formatting and
 * parsing is handed to ValueConverter, SupportUtils and Base64Lines, and ParseVersion packs values
 * in the same 16/16 split that FormatVersion unpacks.
 */
using System;
using System.Text;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices.ComTypes;
using System.Runtime.Versioning;
using System.Security;

internal class ByteReader2
{
	private static readonly char[] HashChars = new char[] { '#' };

	private ByteReader2()
	{
	}

	internal static string EscapeControlChars(string value)
	{
		// Characters 0 through 8 are each replaced by their index plus one, so character 3 is
		// formatted from 4.
		for (int i = 0; i < 9; i++)
		{
			value = value.Replace(((char)i).ToString(), FormatIndexPlusOne(i));
		}
		return value;
	}

	internal static string BuildListDefinition(CountTarget source)
	{
		string text = source.GetNumberText();
		int[] starts = source.GetLevelNumbers();
		WelriTec.Documents.ListPatternType[] patterns = source.GetPatternTypes();
		StringBuilder builder = new StringBuilder();
		int position = 0;
		int level = 0;
		while (position < text.Length)
		{
			builder.Append(FormatIndexPlusOne(text[position++]));
			builder.Append(WelriTec.BookmarkStart.b("", 13));
			builder.Append(ValueConverter.ades(starts[level]));
			builder.Append(WelriTec.BookmarkStart.b("", 13));
			builder.Append(ValueConverter.ades((int)patterns[level]));
			builder.Append(WelriTec.BookmarkStart.b("", 13));
			if (position < text.Length)
			{
				char ch = text[position];
				// A second consecutive character above 8 is not appended here; it becomes the next
				// level's placeholder.
				if (ch > 8)
				{
					builder.Append(ch);
					position++;
				}
			}
			level++;
		}
		return builder.ToString();
	}

	internal static string FormatIndexPlusOne(int value)
	{
		return string.Format(WelriTec.BookmarkStart.b("", 18), value + 1);
	}

	internal static string FormatIntArray(int[] values)
	{
		StringBuilder builder = new StringBuilder();
		for (int i = 0; i < values.Length; i++)
		{
			builder.Append(ValueConverter.ades(values[i]));
			builder.Append(',');
		}
		if (builder.Length > 0)
		{
			// Removes the trailing comma, so [1, 2] yields two values with one comma and an empty
			// array yields "".
			builder.Length -= 1;
		}
		return builder.ToString();
	}

	internal static string FormatByteSlice(byte[] bytes, int offset)
	{
		return SupportUtils.FormatHex(bytes, offset, 4, true);
	}

	internal static string FormatHexInt(int value)
	{
		return ValueConverter.adeq(value);
	}

	internal static string FormatIntObject(object value)
	{
		// Only a boxed int is formatted; any other type, including a boxed long, gives null.
		if (value is int)
		{
			return ValueConverter.adeq((int)value);
		}
		return null;
	}

	internal static int ParseHexWord(string value)
	{
		return ValueConverter.adel(value);
	}

	internal static int ParseHexByte(string value)
	{
		return ValueConverter.adek(value);
	}

	internal static int ParseHexColorValue(string value)
	{
		if (value.Length != 8 && SupportUtils.IsAllDigits(value))
		{
			// The mask keeps the low 32 bits, so a parsed 4294967295 becomes -1 after the cast.
			return (int)(ValueConverter.adfd(value) & 0xFFFFFFFFL);
		}
		return ParseHexByte(value);
	}

	internal static void DecodeHexForward(string hex, byte[] bytes, int offset)
	{
		// Each two-character pair gives one byte, written upward from offset; an odd-length string
		// makes Substring throw on the last pair.
		for (int i = 0; i < hex.Length; i += 2)
		{
			bytes[offset++] = (byte)ValueConverter.adek(hex.Substring(i, 2));
		}
	}

	internal static void DecodeHexReverse(string hex, byte[] bytes, int offset)
	{
		// Starts at the last byte the string covers: "0A0B" at offset 4 writes the first pair to
		// index 5 and the second to index 4.
		offset = offset + hex.Length / 2 - 1;
		for (int i = 0; i < hex.Length; i += 2)
		{
			bytes[offset--] = (byte)ValueConverter.adek(hex.Substring(i, 2));
		}
	}

	internal static string FormatColorHex(Color color)
	{
		// Color.Empty gets its own output instead of being formatted from ToArgb.
		if (color.IsEmpty)
		{
			return WelriTec.BookmarkStart.b("", 13);
		}
		return ValueConverter.adeq(color.ToArgb()).Substring(2);
	}

	internal static Color ParseColor(string value)
	{
		value = value.ToLower();
		if (value == WelriTec.BookmarkStart.b("", 5))
		{
			return Color.Empty;
		}
		// '#' is stripped from both ends after lowercasing; a six-hex-digit result is read as RGB
		// and anything else goes to Color.FromName.
		value = value.Trim(HashChars);
		if (IsHexColor(value))
		{
			return ParseRgb(value);
		}
		return Color.FromName(value);
	}

	private static Color ParseRgb(string value)
	{
		int rgb = ParseHexByte(value);
		// If ParseHexByte yields 0x12AB34, this gives red 18, green 171 and blue 52, and
		// FromArgb(r, g, b) sets alpha to 255.
		int red = (rgb & 0xFF0000) >> 16;
		int green = (rgb & 0xFF00) >> 8;
		int blue = rgb & 0xFF;
		return Color.FromArgb(red, green, blue);
	}

	private static bool IsHexColor(string value)
	{
		if (value.Length != 6)
		{
			return false;
		}
		for (int i = 0; i < value.Length; i++)
		{
			if (!SupportUtils.IsHexDigit(value[i]))
			{
				return false;
			}
		}
		return true;
	}

	internal static string FormatVersion(int version)
	{
		// The high 16 bits are the major number and the remainder the minor: 0x00030002 gives 3
		// and 2.
		int major = version >> 16;
		int minor = version % 65536;
		string result = ValueConverter.ades(major);
		result = string.Format(WelriTec.BookmarkStart.b("", 13), result, ValueConverter.adez(minor));
		return result;
	}

	internal static int ParseVersion(string value)
	{
		int result = 0;
		if (SupportUtils.HasText(value))
		{
			// Only the first two dot-separated parts are read, so "1.2.3" packs as 1 and 2.
			string[] parts = value.Split(new char[] { '.' });
			int major = ValueConverter.adet(parts[0]);
			int minor = 0;
			if (parts.Length > 1)
			{
				minor = ValueConverter.adet(parts[1]);
			}
			// "3.2" packs as 3 << 16 | 2 = 196610; missing or blank text returns 0.
			result = major << 16 | minor;
		}
		return result;
	}

	internal static string FormatByteArray(byte[] bytes)
	{
		return Base64Lines.WrapBase64(bytes, WelriTec.BookmarkStart.b("", 19));
	}

	internal static int ParseTrailingInt(string value)
	{
		// int.MinValue marks the no-text case.
		if (!SupportUtils.HasText(value))
		{
			return int.MinValue;
		}
		int index = value.Length - 1;
		// Scans back over ASCII digits only, so "abc12" passes "12" and a string with no trailing
		// digit passes "".
		while (index >= 0 && value[index] >= '0' && value[index] <= '9')
		{
			index--;
		}
		return ValueConverter.adey(value.Substring(index + 1));
	}
}
