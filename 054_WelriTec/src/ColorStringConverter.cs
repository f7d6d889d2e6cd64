/*
 * Converts colors to and from text through one pattern match. ParseColor tries the indexed, named,
 * hex, alternate hex and short hex forms in that order. FormatColorOptions writes a color back in
 * the matching form. Indexed colors are carried inside an ordinary Color whose alpha is 239, with
 * the kind code in R, the mode code in G and the index value in B, so both directions must agree
 * on those codes. Text that fits no form, and colors whose codes fall outside the known sets,
 * raise InvalidOperationException.
 */
using Spire.CompoundFile.Doc;
using System;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;

internal class ColorStringConverter
{
	/// <summary>
	/// These are capture group numbers within ColorPattern. ParseColor reads each group's Value and
	/// takes the first group that has text as the form the input was written in.
	/// </summary>
	private const int IndexedGroup = 2;

	private const int IndexedKindGroup = 3;

	private const int IndexedModeGroup = 4;

	private const int IndexedValueGroup = 5;

	private const int HexGroup = 6;

	private const int NameGroup = 8;

	private const int AltHexGroup = 10;

	private const int ShortHexGroup = 12;

	/// <summary>
	/// The pattern is compiled once and shared by every ParseColor call. IgnoreCase applies only to
	/// the match; later checks on captured text use ==.
	/// </summary>
	private static readonly Regex ColorPattern = new Regex(ClipboardData.b("", 0), RegexOptions.IgnoreCase | RegexOptions.Compiled);

	/// <summary>
	/// The class has only static members, and the private constructor blocks instances.
	/// </summary>
	private ColorStringConverter()
	{
	}

	internal static Color ParseColor(string text)
	{
		Match match = ColorPattern.Match(text);
		string indexed = match.Groups[IndexedGroup].Value;
		string name = match.Groups[NameGroup].Value;
		string hex = match.Groups[HexGroup].Value;
		string altHex = match.Groups[AltHexGroup].Value;
		string shortHex = match.Groups[ShortHexGroup].Value;
		// The indexed form is checked first, so it wins over every other form whose group also has
		// text.
		if (TextHelper.HasText(indexed))
		{
			// FormatColorOptions tests for alpha 239 to recognise an indexed color and rebuild its
			// text from R, G and B.
			int alpha = 239;
			int red;
			string kind = match.Groups[IndexedKindGroup].Value;
			if (kind == ClipboardData.b("", 5))
			{
				red = 240;
			}
			else if (kind == ClipboardData.b("", 5))
			{
				red = 241;
			}
			else if (kind == ClipboardData.b("", 5))
			{
				red = 242;
			}
			else if (kind == ClipboardData.b("", 5))
			{
				red = 243;
			}
			else
			{
				throw new InvalidOperationException(InvalidColorMessage(text));
			}
			int green;
			string mode = match.Groups[IndexedModeGroup].Value;
			if (mode == ClipboardData.b("", 5))
			{
				green = 1;
			}
			else if (mode == ClipboardData.b("", 5))
			{
				green = 2;
			}
			else if (mode == ClipboardData.b("", 5))
			{
				green = 3;
			}
			else
			{
				throw new InvalidOperationException(InvalidColorMessage(text));
			}
			// The index value becomes the blue channel, so Color.FromArgb throws ArgumentException
			// if it falls outside 0 to 255.
			int blue = NumberParser.ParseInt(match.Groups[IndexedValueGroup].Value);
			return Color.FromArgb(alpha, red, green, blue);
		}
		if (TextHelper.HasText(name))
		{
			if (name == ClipboardData.b("", 5))
			{
				// FormatColorOptions turns alpha 239 with R 17 back into a fixed text.
				return Color.FromArgb(239, 17, 0, 0);
			}
			if (name == ClipboardData.b("", 5))
			{
				return Color.Black;
			}
			if (name == ClipboardData.b("", 5))
			{
				return Color.Empty;
			}
			// Names not handled above are resolved by ColorNameTable.
			return ColorNameTable.ColorForName(name);
		}
		if (TextHelper.HasText(hex))
		{
			return ColorLiteralParser.ParseHex(hex);
		}
		if (TextHelper.HasText(altHex))
		{
			return ColorLiteralParser.ParseHex(altHex);
		}
		if (!TextHelper.HasText(shortHex))
		{
			throw new InvalidOperationException(InvalidColorMessage(text));
		}
		// Short hex is widened by doubling each digit before the usual hex parse. For example,
		// "f0a" becomes "ff00aa".
		StringBuilder builder = new StringBuilder(6);
		for (int i = 0; i < shortHex.Length; i++)
		{
			char digit = shortHex[i];
			builder.Append(digit);
			builder.Append(digit);
		}
		return ColorLiteralParser.ParseHex(builder.ToString());
	}

	/// <summary>
	/// Allows the short hex form and leaves letter case as the format strings produce it.
	/// </summary>
	internal static string FormatColor(Color color)
	{
		return FormatColorOptions(color, true, false);
	}

	internal static string FormatColorOptions(Color color, bool allowShortForm, bool upperCase)
	{
		// Empty is checked first, so it never reaches the name or hex branches.
		if (color.IsEmpty)
		{
			return ClipboardData.b("", 2);
		}
		if (color.A == 239)
		{
			StringBuilder builder = new StringBuilder();
			// An R below 240 is not an indexed kind. R 1 yields null, R 17 yields the text that
			// ParseColor reads back as alpha 239 with R 17, and any other value throws.
			if (color.R < 240)
			{
				byte value = color.R;
				if (value == 1)
				{
					return null;
				}
				if (value != 17)
				{
					throw new InvalidOperationException(InvalidColorMessage(color));
				}
				builder.Append(ClipboardData.b("", 2));
				return builder.ToString();
			}
			// Kind codes 240 to 243 mirror those set by ParseColor. Codes 244 and 247 have no text
			// and yield null.
			switch (color.R)
			{
				case 240:
					builder.Append(ClipboardData.b("", 2));
					break;
				case 241:
					builder.Append(ClipboardData.b("", 2));
					break;
				case 242:
					builder.Append(ClipboardData.b("", 2));
					break;
				case 243:
					builder.Append(ClipboardData.b("", 2));
					break;
				case 244:
					return null;
				case 247:
					return null;
				default:
					throw new InvalidOperationException(InvalidColorMessage(color));
			}
			switch (color.G)
			{
				case 1:
					builder.Append(ClipboardData.b("", 2));
					break;
				case 2:
					builder.Append(ClipboardData.b("", 2));
					break;
				case 3:
					builder.Append(ClipboardData.b("", 2));
					break;
				default:
					throw new InvalidOperationException(InvalidColorMessage(color));
			}
			// B is written last, completing the kind, mode and value sequence that ParseColor
			// reads.
			builder.AppendFormat(ClipboardData.b("", 2), color.B);
			return builder.ToString();
		}
		string name = ColorNameTable.NameForColor(color);
		// An empty string from NameForColor means the color has no name, so a hex form is used
		// instead.
		if (name != "")
		{
			return name;
		}
		// The short form is used only for opaque colors whose three channels each repeat one hex
		// digit. For example, R 0xAA, G 0x00 and B 0x55 give the digits a, 0 and 5.
		if (allowShortForm && color.A == 255 && IsDoubledDigit(color.R) && IsDoubledDigit(color.G) && IsDoubledDigit(color.B))
		{
			return string.Format(ClipboardData.b("", 2), ToShortHexDigit(color.R), ToShortHexDigit(color.G), ToShortHexDigit(color.B));
		}
		// Only R, G and B are passed, so alpha does not appear in this form.
		string hex = string.Format(ClipboardData.b("", 2), ToHexByte(color.R), ToHexByte(color.G), ToHexByte(color.B));
		if (!upperCase)
		{
			return hex;
		}
		return hex.ToUpper();
	}

	private static string InvalidColorMessage(Color color)
	{
		return string.Format(ClipboardData.b("", 14), color.ToString());
	}

	private static string InvalidColorMessage(string text)
	{
		return string.Format(ClipboardData.b("", 1), text);
	}

	private static string ToHexByte(int value)
	{
		return NumberParser.ToHexByte(value);
	}

	private static string ToShortHexDigit(int value)
	{
		// This is valid only for doubled bytes, where the low nibble equals the high one. For
		// example, 0xAA gives 10, written as one digit.
		return NumberParser.ToHexDigit(value % 16);
	}

	private static bool IsDoubledDigit(int value)
	{
		// Returns true when both nibbles match. For example, 170 (0xAA) gives 10 and 10, while 171
		// gives 10 and 11.
		return value / 16 == value % 16;
	}
}
