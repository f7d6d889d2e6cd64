/*
 * Converts between color text and System.Drawing.Color in both directions. ParseColor runs one
 * compiled, case-insensitive regex and takes the first non-empty capture in this order: a special
 * form, a name, two full hex forms, then a short hex form. FormatColor turns a Color back into
 * text. Both methods use an alpha of 239 as a tag: ParseColor packs the special form's kind (240
 * to 243), variant (1 to 3) and number into R, G and B, and FormatColor reads them back from any
 * color with that alpha. Named colors go through ColorNameTable in both directions.
 */
using System;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;

internal class CssColorCodec
{
    /// <summary>
    /// Indexes of capture groups in ColorPattern, numbered by the order of the pattern's opening
    /// parentheses, so they must change whenever the pattern does.
    /// </summary>
    private const int SpecialGroup = 2;
    private const int SpecialKindGroup = 3;
    private const int SpecialVariantGroup = 4;
    private const int SpecialValueGroup = 5;
    private const int HexGroup = 6;
    private const int NameGroup = 8;
    private const int AlternateHexGroup = 10;
    private const int ShortHexGroup = 12;

    private static readonly Regex ColorPattern =
        new Regex(WelriTec.BookmarkStart.b("", 11), RegexOptions.IgnoreCase | RegexOptions.Compiled);

    /// <summary>
    /// Every member is static, so the private constructor keeps the class from being instantiated.
    /// </summary>
    private CssColorCodec()
    {
    }

    internal static Color ParseColor(string value)
    {
        // A null value makes Regex.Match throw ArgumentNullException. A failed match leaves every
        // group value empty, so each branch below is skipped and the call ends in the throw before
        // the short-hex expansion.
        Match match = ColorPattern.Match(value);
        string special = match.Groups[SpecialGroup].Value;
        string name = match.Groups[NameGroup].Value;
        string hex = match.Groups[HexGroup].Value;
        string alternateHex = match.Groups[AlternateHexGroup].Value;
        string shortHex = match.Groups[ShortHexGroup].Value;

        if (!string.IsNullOrEmpty(special))
        {
            // The kind text becomes an R value from 240 to 243, and text matching none of the
            // compared strings throws. The variant below works the same way.
            int kind;
            string kindText = match.Groups[SpecialKindGroup].Value;
            if (kindText == WelriTec.BookmarkStart.b("", 9))
            {
                kind = 240;
            }
            else if (kindText == WelriTec.BookmarkStart.b("", 9))
            {
                kind = 241;
            }
            else if (kindText == WelriTec.BookmarkStart.b("", 9))
            {
                kind = 242;
            }
            else if (kindText == WelriTec.BookmarkStart.b("", 9))
            {
                kind = 243;
            }
            else
            {
                throw new InvalidOperationException(InvalidColorMessage(value));
            }

            int variant;
            string variantText = match.Groups[SpecialVariantGroup].Value;
            if (variantText == WelriTec.BookmarkStart.b("", 9))
            {
                variant = 1;
            }
            else if (variantText == WelriTec.BookmarkStart.b("", 9))
            {
                variant = 2;
            }
            else if (variantText == WelriTec.BookmarkStart.b("", 9))
            {
                variant = 3;
            }
            else
            {
                throw new InvalidOperationException(InvalidColorMessage(value));
            }

            // The number goes into the blue channel, so FromArgb throws ArgumentException unless
            // it lies from 0 to 255.
            int number = NumberParser.adfw(match.Groups[SpecialValueGroup].Value);
            return Color.FromArgb(239, kind, variant, number);
        }

        if (!string.IsNullOrEmpty(name))
        {
            if (name == WelriTec.BookmarkStart.b("", 9))
            {
                // FormatColor maps (239, 17, 0, 0) back to a fixed text in its R == 17 branch.
                return Color.FromArgb(239, 17, 0, 0);
            }
            if (name == WelriTec.BookmarkStart.b("", 9))
            {
                return Color.Black;
            }
            if (name == WelriTec.BookmarkStart.b("", 9))
            {
                return Color.Empty;
            }
            // Names other than the three checked above are looked up in ColorNameTable.
            return ColorNameTable.ColorForName(name);
        }

        if (!string.IsNullOrEmpty(hex))
        {
            return MeasureConverter.dip(hex);
        }

        if (!string.IsNullOrEmpty(alternateHex))
        {
            return MeasureConverter.dip(alternateHex);
        }

        if (string.IsNullOrEmpty(shortHex))
        {
            throw new InvalidOperationException(InvalidColorMessage(value));
        }

        // Each short-hex digit is doubled before going to dip like the full forms, so "f0a"
        // becomes "ff00aa".
        StringBuilder expanded = new StringBuilder(6);
        foreach (char digit in shortHex)
        {
            expanded.Append(digit);
            expanded.Append(digit);
        }
        return MeasureConverter.dip(expanded.ToString());
    }

    internal static string ToCssString(Color color)
    {
        // Allows the three-digit form and leaves the hex case as NumberParser produces it.
        return FormatColor(color, true, false);
    }

    internal static string FormatColor(Color color, bool allowShortForm, bool upperCase)
    {
        // Color.Empty, which ParseColor returns for one name, gets its own fixed text.
        if (color.IsEmpty)
        {
            return WelriTec.BookmarkStart.b("", 12);
        }

        if (color.A == 239)
        {
            StringBuilder builder = new StringBuilder();
            // Below 240, only R values 1 and 17 are accepted: 1 yields null, 17 yields a fixed
            // string, and any other value throws.
            if (color.R < 240)
            {
                if (color.R == 1)
                {
                    return null;
                }
                if (color.R != 17)
                {
                    throw new InvalidOperationException(UnsupportedColorMessage(color));
                }
                builder.Append(WelriTec.BookmarkStart.b("", 12));
                return builder.ToString();
            }

            // R and G each add one piece of text when they hold a value ParseColor can produce,
            // and other values add nothing. R values 244 and 247 return null instead. For example,
            // (239, 241, 2, 5) appends the pieces for 241 and 2, then B formatted as 5.
            switch (color.R)
            {
                case 240:
                    builder.Append(WelriTec.BookmarkStart.b("", 12));
                    break;
                case 241:
                    builder.Append(WelriTec.BookmarkStart.b("", 12));
                    break;
                case 242:
                    builder.Append(WelriTec.BookmarkStart.b("", 12));
                    break;
                case 243:
                    builder.Append(WelriTec.BookmarkStart.b("", 12));
                    break;
                case 244:
                    return null;
                case 247:
                    return null;
            }

            switch (color.G)
            {
                case 1:
                    builder.Append(WelriTec.BookmarkStart.b("", 12));
                    break;
                case 2:
                    builder.Append(WelriTec.BookmarkStart.b("", 12));
                    break;
                case 3:
                    builder.Append(WelriTec.BookmarkStart.b("", 12));
                    break;
            }

            builder.AppendFormat(WelriTec.BookmarkStart.b("", 12), (object)color.B);
            return builder.ToString();
        }

        // NameForColor signals that no name was found with an empty string, which falls through to
        // the hex forms.
        string name = ColorNameTable.NameForColor(color);
        if (name != "")
        {
            return name;
        }

        // The three-digit form needs full opacity and equal high and low nibbles in every channel.
        // Both hex forms carry only R, G and B.
        if (allowShortForm && color.A == 255
            && IsRepeatedHexDigit(color.R) && IsRepeatedHexDigit(color.G) && IsRepeatedHexDigit(color.B))
        {
            return string.Format(WelriTec.BookmarkStart.b("", 12), (object)FormatHexDigit(color.R), (object)FormatHexDigit(color.G), (object)FormatHexDigit(color.B));
        }

        string hex = string.Format(WelriTec.BookmarkStart.b("", 12), (object)FormatHexByte(color.R), (object)FormatHexByte(color.G), (object)FormatHexByte(color.B));
        // Only the six-digit form is upper-cased; the short form keeps the case that ToHexDigit
        // gives.
        return upperCase ? hex.ToUpper() : hex;
    }

    private static string UnsupportedColorMessage(Color color)
    {
        return string.Format(WelriTec.BookmarkStart.b("", 7), (object)color.ToString());
    }

    private static string InvalidColorMessage(string value)
    {
        return string.Format(WelriTec.BookmarkStart.b("", 13), (object)value);
    }

    private static string FormatHexByte(int value)
    {
        return NumberParser.ToHexString(value);
    }

    private static string FormatHexDigit(int value)
    {
        // Only the low nibble is used, which equals the high nibble whenever IsRepeatedHexDigit
        // has passed.
        return NumberParser.ToHexDigit(value % 16);
    }

    private static bool IsRepeatedHexDigit(int value)
    {
        // True when both nibbles match: 0x33 (51) gives 3 and 3, while 0x34 (52) gives 3 and 4.
        return value / 16 == value % 16;
    }
}
