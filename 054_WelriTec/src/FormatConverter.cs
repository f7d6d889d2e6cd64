/*
 * Static helpers that convert list-level definitions, integer arrays, colors, version numbers and
 * hex text to strings and back, mostly by handing the work to NumberText, CommonHelper and
 * HexText. The class keeps no state except the fixed trim set used for colors, and no method needs
 * another to be called first. Level placeholders link the list methods: ExpandLevelPlaceholders
 * and BuildLevelPattern both pass each level index through FormatLevelPlaceholder.
 */
using System;
using System.Drawing;

internal class FormatConverter
{
    /// <summary>
    /// Trim set for ParseColor; Trim removes '#' from both ends of the text.
    /// </summary>
    private static readonly char[] colorPrefix = new char[] { '#' };

    /// <summary>
    /// Private, so the class is only used through its static members.
    /// </summary>
    private FormatConverter()
    { }

    /// <summary>
    /// Replaces each character with code 0 through 8 by the placeholder for that level. For
    /// example, the character with code 2 becomes FormatLevelPlaceholder(2), which is formatted
    /// with 3. Characters with code 9 or higher are left unchanged.
    /// </summary>
    internal static string ExpandLevelPlaceholders(string text)
    {
        for (var level = 0; level < 9; level++)
            text = text.Replace(((Char)level).ToString(), FormatLevelPlaceholder(level));
        return text;
    }

    /// <summary>
    /// Each character read at the head of a group is taken as a level index, whatever its value. It
    /// appends that level's placeholder, then the start value and pattern type at the running
    /// levelIndex. For example, {0,'.',1} yields group 0, '.', then group 1. startValues and
    /// patternTypes need one entry per group.
    /// </summary>
    internal static string BuildLevelPattern(ListLevelDefinition definition)
    {
        var levelText = definition.LevelText;
        var startValues = definition.StartValues;
        var patternTypes = definition.PatternTypes;
        var builder = new System.Text.StringBuilder();
        var textIndex = 0;
        var levelIndex = 0;
        while (textIndex < levelText.Length)
        {
            builder.Append(FormatLevelPlaceholder((Int32)levelText[textIndex++]));
            builder.Append(WelriTec.BookmarkStart.b(string.Empty, 16));
            builder.Append(NumberText.IntToString(startValues[levelIndex]));
            builder.Append(WelriTec.BookmarkStart.b(string.Empty, 16));
            builder.Append(NumberText.IntToString((Int32)patternTypes[levelIndex]));
            builder.Append(WelriTec.BookmarkStart.b(string.Empty, 16));
            if (textIndex < levelText.Length)
            {
                var separator = levelText[textIndex];
                // Codes 0 to 8 are level indices, so only a higher code is copied as a separator;
                // a lower one starts the next group.
                if (separator > 8)
                {
                    builder.Append(separator);
                    textIndex++;
                }
            }
            levelIndex++;
        }
        return builder.ToString();
    }

    internal static string FormatLevelPlaceholder(int level)
    {
        // The level is zero-based, and one is added before it becomes the sole format argument.
        return string.Format(WelriTec.BookmarkStart.b(string.Empty, 16), (Object)(level + 1));
    }

    /// <summary>
    /// Appends each value followed by a comma, then removes the trailing comma. {1,2,3} gives the
    /// three converted values joined by commas.
    /// </summary>
    internal static string JoinValues(Int32[] values)
    {
        var builder = new System.Text.StringBuilder();
        for (var index = 0; index < values.Length; index++)
        {
            builder.Append(NumberText.IntToString(values[index]));
            builder.Append(',');
        }
        // An empty array leaves the builder empty, and reducing its length below zero would throw.
        if (builder.Length > 0)
            --builder.Length;
        return builder.ToString();
    }

    internal static string BytesToHex(Byte[] data, Int32 length)
    {
        return CommonHelper.BytesToHexString(data, length, 4, true);
    }

    internal static string IntToHex(Int32 value)
    {
        return NumberText.IntToHex(value);
    }

    /// <summary>
    /// Returns null for anything that is not a boxed int, including null and boxed long or short.
    /// </summary>
    internal static string ObjectToHex(object value)
    {
        if (value is int)
            return NumberText.IntToHex((int)value);
        return null;
    }

    internal static Int32 ParseInteger(string text)
    {
        return NumberText.ParseInt(text);
    }

    internal static Int32 ParseHex(string text)
    {
        return NumberText.ParseHexInt(text);
    }

    /// <summary>
    /// Eight-character text is always read as hex, and so is any text that is not all ASCII digits.
    /// Other text is parsed as a long and masked to 32 bits, so "4294967295" casts to -1.
    /// </summary>
    internal static Int32 ParseColorNumber(string text)
    {
        if (8 == text.Length)
            return ParseHex(text);
        if (!CommonHelper.IsAllAsciiDigits(text))
            return ParseHex(text);
        return (Int32)(NumberText.ParseLong(text) & 4294967295L);
    }

    internal static void HexToBytes(
        string hex, 
        Byte[] buffer, 
        Int32 offset
    )
    {
        // Each pair of characters fills one byte at rising offsets, so the buffer needs hex.Length
        // / 2 bytes from offset. With odd-length text, the final Substring throws.
        for (var index = 0; index < hex.Length; index += 2)
            buffer[offset++] = (Byte)NumberText.ParseHexInt(hex.Substring(index, 2));
    }

    internal static void HexToBytesReversed(string hex, Byte[] buffer, Int32 offset)
    {
        // Starts at the last byte of the range and fills backward, reversing the byte order.
        // "0A0B" at offset 0 writes the "0B" byte to buffer[1-1] and the "0A" byte to buffer[1].
        offset = offset + hex.Length / 2 - 1;
        for (var index = 0; index < hex.Length; index += 2)
            buffer[offset--] = (Byte)NumberText.ParseHexInt(hex.Substring(index, 2));
    }

    internal static string ColorToHex(System.Drawing.Color color)
    {

        if (color.IsEmpty)
            return WelriTec.BookmarkStart.b(string.Empty, 5);
        // ToArgb puts alpha in the top byte; Substring(2) drops the first two characters of its
        // hex text.
        return NumberText.IntToHex(color.ToArgb()).Substring(2);
    }

    internal static Color ParseColor(string text)
    {
        // Lower-casing first makes the comparison with the fixed text case-insensitive.
        text = text.ToLower();
        if (text == WelriTec.BookmarkStart.b(String.Empty, 0x00000010))
        {
            return Color.Empty;
        }

        // Only exactly six hex digits after trimming '#' are read as RGB. Anything else goes to
        // Color.FromName, which returns an unknown color for unmatched names rather than throwing.
        text = text.Trim(colorPrefix);
        if (!IsHexColor(text))
        {
            return Color.FromName(text);
        }

        return HexToColor(text);
    }

    private static Color HexToColor(string text)
    {
        Int32 value = ParseHex(text);

        // If ParseHex yields 0xFF8000, this gives red 255, green 128 and blue 0, and FromArgb sets
        // alpha to 255.
        Int32 red = (value & 0xFF0000) >> 16;
        Int32 green = (value & 0x00FF00) >> 8;
        Int32 blue = (value & 0x0000FF);

        return Color.FromArgb(red, green, blue);
    }

    private static bool IsHexColor(string text)
    {
        if (text.Length != 6)
        {
            return false;
        }
        for (int index = 0; index < text.Length; index++)
        {
            if (!CommonHelper.IsHexDigit(text[index]))
            {
                return false;
            }
        }
        return true;
    }

    internal static string FormatVersion(int value)
    {
        // The high 16 bits form the major part and the low 16 bits the minor, so 0x00020005 gives
        // 2 and 5, joined by a colon.
        int major = value >> 16;
        int minor = value % 0x10000;

        string text = NumberText.IntToString(major);
        text = string.Format("{0}:{1}", text, NumberText.IntToPaddedString(minor));
        return text;
    }

    /// <summary>
    /// Text that fails IsNotNullOrEmpty returns 0, and a missing minor part stays 0. The major part
    /// goes in the high 16 bits and the minor part is OR-ed into the low 16 bits.
    /// </summary>
    internal static int ParseVersion(string text)
    {
        if (!CommonHelper.IsNotNullOrEmpty(text))
        {
            return 0;
        }
        int major = 0x0;
        int minor = 0x0;
        
        string[] parts = text.Split(new char[] { '.' });
        major = NumberText.ParseIntPart(parts[0]);
        if (parts.Length > 1)
        {
                minor = NumberText.ParseIntPart(parts[1]);
        }
        return (major << 0x10) | minor;
    }

    internal static string BytesToHex(byte[] data)
    {
        return HexText.BytesToHex(data, " ");
    }

    /// <summary>
    /// Null or empty text returns int.MinValue. Otherwise it scans back past ASCII digits and
    /// parses only the trailing run: "item42" passes "42", all-digit text passes the whole string,
    /// and text without a trailing digit passes an empty string.
    /// </summary>
    internal static int ParseTrailingNumber(string text)
    {
        if (!CommonHelper.IsNotNullOrEmpty(text))
            return int.MinValue;

        int index;

        for(index = text.Length - 1; index >= 0; index--)
            if( text[index] < '0' || text[index] > '9')
                break;

        return NumberText.ParseDigits(text.Substring(index + 1)); 
    }


}
