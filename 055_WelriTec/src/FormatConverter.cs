/*
 * Static helpers that convert text to and from integers, byte arrays, colors and values packed as
 * two 16-bit halves, handing most per-number work to NumberParser and ArgumentValidator members.
 * Color parsing lowercases the text, checks for the "/nil" marker, trims '#', and then reads
 * six-character text that passes a per-character check as RGB; any other text is looked up as a
 * color name. Version text puts its first dotted part in the high 16 bits and its second part in
 * the low 16 bits.
 */
using System;
using System.Drawing;
using System.Text;

/// <summary>
/// Provides methods for transforming numbers, hex strings, colors and versions from and to text
/// </summary>
internal class FormatConverter
{
    #region Private constructor

    /// <summary>
    /// Private, so the class is used only through its static members.
    /// </summary>
    private FormatConverter()
    {
    }

    #endregion

    #region Constants

    internal const int MinDigit = 0;
    internal const int MaxDigit = 9;

    /// <summary>
    /// ParseColor trims these from both ends, so "#ff0000" and "ff0000" are read alike.
    /// </summary>
    private static readonly char[] TrimChars = new char[] { '#' };

    #endregion

    #region Internal static methods

    /// <summary>
    /// Replaces each character with code 0 through 8 by its code plus one in guillemets, so char 0
    /// becomes «1» and char 8 becomes «9»; characters from code 9 up are left as they are.
    /// </summary>
    internal static string EscapeLowControlChars(string text)
    {
        for (int n = 0; n < 9; n++)
        {
            text = text.Replace(((char)n).ToString(), OneBasedString(n));
        }

        return text;
    }

    internal static string OneBasedString(int value)
    {
        return string.Format("«{0}»", value + 1);
    }

    /// <summary>
    /// Appends each converted value and a comma, then drops the last comma; the length check keeps
    /// an empty array from shortening an empty builder.
    /// </summary>
    internal static string FormatIntArray(int[] values)
    {
        StringBuilder builder = new StringBuilder();

        for (int n = 0; n < values.Length; n++)
        {
            builder.Append(NumberParser.ᜍ(values[n]));
            builder.Append(',');
        }
        if (builder.Length > 0)
            builder.Length -= 1;

        return builder.ToString();
    }

    /// <summary>
    /// Gets a hex string from data starting from the given index
    /// </summary>
    /// <param name="data">Data</param>
    /// <param name="startIndex">Zero-based index</param>
    /// <returns>Hex string</returns>
    internal static string FormatBytes(byte[] data, int startIndex)
    {
        return ArgumentValidator.ᜀ(data, startIndex, 4, true);
    }

    internal static string ToHexString(int value)
    {
        return NumberParser.ᜀ(value);
    }

    /// <summary>
    /// Returns null for null or for any value that is not a boxed Int32, so a boxed long 5 also
    /// gives null.
    /// </summary>
    internal static string ToHexStringOrNull(object value)
    {
        if ((value != null) && (value is Int32))
        {
            return NumberParser.ᜀ((int)value);
        }
        return null;
    }

    internal static int ParseHexIntValue(string text)
    {
        return NumberParser.ᜃ(text);
    }

    internal static int ParseFlexibleInt(string text)
    {
        return NumberParser.ᜄ(text);
    }

    internal static int ParseHexOrDecimal(string text)
    {
        if (ArgumentValidator.ᜅ(text))
        {
            // The mask keeps only the low 32 bits before the cast, so 0x100000001 becomes 1.
            return (int)(NumberParser.ᜅ(text) & 0x00000000FFFFFFFF);
        }
        else if (text.Length == 8)
        {
            return ParseFlexibleInt(text);
        }
        else
        {
            return ParseFlexibleInt(text);
        }
    }

    /// <summary>
    /// Parses bytes from a hex string
    /// </summary>
    /// <param name="data">A hex string</param>
    /// <param name="bytes">Output byte array</param>
    /// <param name="startIndex">Starting index</param>
    internal static void ReadHexBytesForward(string data, byte[] bytes, int startIndex)
    {
        // Consumes two characters per byte and writes to increasing positions from startIndex;
        // data must have even length, or the last Substring(i, 2) throws
        // ArgumentOutOfRangeException.
        for (int i = 0; i < data.Length; )
        {
            bytes[startIndex++] = (byte)NumberParser.ᜄ(data.Substring(i, 2));
            i += 2;
        }
    }

    /// <summary>
    /// Parses bytes from a hex string, in reverse order
    /// </summary>
    /// <param name="data">A hex string</param>
    /// <param name="bytes">Output byte array</param>
    /// <param name="startIndex">Starting index (the end from were the parsing starts)</param>
    internal static void ReadHexBytesBackward(string data, byte[] bytes, int startIndex)
    {
        // Moves to the last of the data.Length / 2 target positions, so a 6-character string at 2
        // fills positions 4, 3 and 2 and the first pair lands last.
        startIndex = startIndex + data.Length / 2 - 1;
        for (int i = 0; i < data.Length; )
        {
            bytes[startIndex--] = (byte)NumberParser.ᜄ(data.Substring(i, 2));
            i += 2;
        }
    }

    internal static string ColorToHex(Color color)
    {
        if (color.IsEmpty)
            return string.Empty;
        return NumberParser.ᜀ(color.ToArgb()).Substring(2);
    }

    internal static Color ParseColor(string text)
    {
        // Lowercasing first lets "/NIL" match the marker and makes the hex check see one letter
        // case.
        text = text.ToLower();
        if (text == ("/nil"))
            return Color.Empty;

        text = text.Trim(TrimChars);

        if (IsHexColor(text))
            return ParseRgb(text);

        return Color.FromName(text);
    }

    private static Color ParseRgb(string text)
    {
        int value = ParseFlexibleInt(text);

        // A parsed value of 0x12AB34 gives red 0x12, green 0xAB and blue 0x34; FromArgb with three
        // arguments makes the color fully opaque.
        int red = ((value & 0xFF0000) >> 16);
        int green = ((value & 0x00FF00) >> 8);
        int blue = (value & 0x0000FF);

        return Color.FromArgb(red, green, blue);
    }

    private static bool IsHexColor(string text)
    {
        if (text.Length != 6)
            return false;

        for (int n = 0; n < text.Length; n++)
        {
            if (!ArgumentValidator.ᜀ(text[n]))
                return false;
        }
        return true;
    }

    internal static string FormatPackedPair(int value)
    {
        // For a negative value, >> keeps the sign and % gives a remainder of zero or less, so both
        // parts can be negative.
        int high = value >> 16;
        int low = value % 65536;

        string result = NumberParser.ᜍ(high);
        result = string.Format("{0}.{1}", result, NumberParser.ᜉ(low));
        return result;
    }
    /// <summary>
    /// Text that fails the ArgumentValidator.ᜋ check gives 0; otherwise parts that parse to 3 and 5
    /// give (3 &lt;&lt; 16) | 5 = 196613, and parts after the second dot are ignored.
    /// </summary>
    internal static int ParseVersion(string text)
    {
        int major = 0;
        int minor = 0;
        if (ArgumentValidator.ᜋ(text))
        {
            string[] parts = text.Split(new char[] { '.' });
            major = NumberParser.ᜐ(parts[0]);
            minor = (parts.Length > 1) ? NumberParser.ᜐ(parts[1]) : 0;
        }
        return ((major << 16) | minor);
    }

    internal static string FormatBytesWithDelimiter(byte[] data)
    {
        return sprᩚ.ᜀ(data, "X2");
    }

    internal static int ParseIntSafe(string text)
    {
        int index;
        if (ArgumentValidator.ᜋ(text))
        {
            // Walks back from the end over the trailing run of '0' to '9' characters and passes
            // only that suffix on, so "item42" passes "42" and "123" passes the whole string.
            index = text.Length - 1;
            while (index >= 0)
            {
                if ((text[index] < '0') || (text[index] > '9'))
                    break;
                index--;
            }
        }
        else
        {
            return int.MinValue;
        }
        return NumberParser.ᜊ(text.Substring(index + 1));
    }

    #endregion
}
