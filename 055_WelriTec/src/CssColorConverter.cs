/*
 * Turns colour text into Color values and back with one regular expression whose capture groups
 * choose the branch taken. ParseColor tries the special, name, hex, plain hex and short hex groups
 * in that order, and FormatColorCss reverses each case. Special colours carry their kind and
 * variant as fixed channel codes that both methods must agree on. ColorPattern is built once by
 * the static constructor before any method runs.
 */
using System;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// Converts colours between their text notation and <see cref="Color"/> values.
/// Special colours are stored with an alpha of 239; their red, green and blue
/// channels then hold the kind, the variant and the index of the colour.
/// </summary>
internal class CssColorConverter
{
    /// <summary>
    /// These numbers index the captures of ColorPattern, so they must follow the group order of its
    /// pattern; any change to the pattern that shifts groups breaks every branch of ParseColor.
    /// </summary>
    private const int SpecialGroup = 2;
    private const int SpecialKindGroup = 3;
    private const int SpecialVariantGroup = 4;
    private const int SpecialValueGroup = 5;
    private const int HexGroup = 6;
    private const int NameGroup = 8;
    private const int PlainHexGroup = 10;
    private const int ShortHexGroup = 12;
    /// <summary>
    /// FormatColorCss treats any colour with this alpha as special, so an ordinary colour whose
    /// alpha is 239 is never written as hex digits.
    /// </summary>
    private const int SpecialColorAlpha = 239;
    private static readonly System.Text.RegularExpressions.Regex ColorPattern;

    private CssColorConverter()
    {
    }

    /// <summary>
    /// Converts a colour written as a special colour, a colour name or hexadecimal
    /// digits (also in their three-digit short form) to a <see cref="Color"/>.
    /// </summary>
    internal static Color ParseColor(string value)
    {
        // Groups that did not take part in the match give empty strings, so text the pattern does
        // not match falls through every branch to the exception at the end.
        Match match = ColorPattern.Match(value);
        string special = match.Groups[SpecialGroup].Value;
        string name = match.Groups[NameGroup].Value;
        string hex = match.Groups[HexGroup].Value;
        string plainHex = match.Groups[PlainHexGroup].Value;
        string shortHex = match.Groups[ShortHexGroup].Value;

        if (!string.IsNullOrEmpty(special))
        {
            string kind = match.Groups[SpecialKindGroup].Value;
            int kindCode;
            // Kind codes 240 to 243 go into the red channel and must match the cases of the red
            // switch in FormatColorCss.
            if (kind == WelriTec.Collections.ColumnCollection.b("", 13))
                kindCode = 240;
            else if (kind == WelriTec.Collections.ColumnCollection.b("", 13))
                kindCode = 241;
            else if (kind == WelriTec.Collections.ColumnCollection.b("", 13))
                kindCode = 242;
            else if (kind == WelriTec.Collections.ColumnCollection.b("", 13))
                kindCode = 243;
            else
                throw new InvalidOperationException(GetValueErrorMessage(value));

            string variant = match.Groups[SpecialVariantGroup].Value;
            int variantCode;
            // Variant codes 1 to 3 go into the green channel, mirrored by the green switch in
            // FormatColorCss.
            if (variant == WelriTec.Collections.ColumnCollection.b("", 13))
                variantCode = 1;
            else if (variant == WelriTec.Collections.ColumnCollection.b("", 13))
                variantCode = 2;
            else if (variant == WelriTec.Collections.ColumnCollection.b("", 13))
                variantCode = 3;
            else
                throw new InvalidOperationException(GetValueErrorMessage(value));

            // The index becomes the blue channel; Color.FromArgb throws ArgumentException if it
            // lies outside 0 to 255.
            int index = DateFormatter.ToInt32(match.Groups[SpecialValueGroup].Value);
            return Color.FromArgb(SpecialColorAlpha, kindCode, variantCode, index);
        }

        if (!string.IsNullOrEmpty(name))
        {
            // Red 17 marks this name as special; FormatColorCss writes it back through its branch
            // for red values below 240.
            if (name == WelriTec.Collections.ColumnCollection.b("", 13))
                return Color.FromArgb(SpecialColorAlpha, 17, 0, 0);

            if (name == WelriTec.Collections.ColumnCollection.b("", 13))
                return Color.Black;

            // Returning Color.Empty lets FormatColorCss recognise it through IsEmpty before any
            // other test.
            if (name == WelriTec.Collections.ColumnCollection.b("", 13))
                return Color.Empty;

            // Any other captured name is resolved by NamedColors.
            return NamedColors.FromName(name);
        }

        if (!string.IsNullOrEmpty(hex))
            return CellConverter.ParseHexColor(hex);

        if (!string.IsNullOrEmpty(plainHex))
            return CellConverter.ParseHexColor(plainHex);

        // Reached only when none of the earlier groups captured anything.
        if (string.IsNullOrEmpty(shortHex))
            throw new InvalidOperationException(GetValueErrorMessage(value));

        // short form, e.g. "f00" => "ff0000"
        StringBuilder builder = new StringBuilder(6);
        for (int i = 0; i < shortHex.Length; i++)
        {
            char ch = shortHex[i];
            builder.Append(ch);
            builder.Append(ch);
        }
        // Each digit is doubled before parsing, so "a3c" is parsed as "aa33cc".
        return CellConverter.ParseHexColor(builder.ToString());
    }

    /// <summary>
    /// Converts a colour to its text notation, using the short hexadecimal form where possible.
    /// </summary>
    internal static string FormatColor(Color value)
    {
        // Allows the short form and keeps lower case.
        return FormatColorCss(value, true, false);
    }

    /// <summary>
    /// Converts a colour to its text notation: a special colour, a colour name or
    /// hexadecimal digits, optionally in the short form and in upper case.
    /// </summary>
    internal static string FormatColorCss(Color value, bool allowShortForm, bool upperCase)
    {
        // Checked first, so an empty colour always gives the same fixed text whatever the other
        // arguments are.
        if (value.IsEmpty)
            return WelriTec.Collections.ColumnCollection.b("", 3);

        if (value.A == SpecialColorAlpha)
        {
            StringBuilder builder = new StringBuilder();

            // Red values below 240 are not kinds: red 1 gives null, red 17 gives the text
            // ParseColor maps back to red 17, and anything else throws.
            if (value.R < 240)
            {
                if (value.R == 1)
                    return null;

                if (value.R != 17)
                    throw new InvalidOperationException(GetColorErrorMessage(value));

                builder.Append(WelriTec.Collections.ColumnCollection.b("", 3));
                return builder.ToString();
            }

            // Red 240 to 243 reverse the kind codes from ParseColor; 244 and 247 give null, and
            // any other value throws.
            switch (value.R)
            {
                case 240:
                    builder.Append(WelriTec.Collections.ColumnCollection.b("", 3));
                    break;
                case 241:
                    builder.Append(WelriTec.Collections.ColumnCollection.b("", 3));
                    break;
                case 242:
                    builder.Append(WelriTec.Collections.ColumnCollection.b("", 3));
                    break;
                case 243:
                    builder.Append(WelriTec.Collections.ColumnCollection.b("", 3));
                    break;
                case 244:
                case 247:
                    return null;
                default:
                    throw new InvalidOperationException(GetColorErrorMessage(value));
            }

            switch (value.G)
            {
                case 1:
                    builder.Append(WelriTec.Collections.ColumnCollection.b("", 3));
                    break;
                case 2:
                    builder.Append(WelriTec.Collections.ColumnCollection.b("", 3));
                    break;
                case 3:
                    builder.Append(WelriTec.Collections.ColumnCollection.b("", 3));
                    break;
                default:
                    throw new InvalidOperationException(GetColorErrorMessage(value));
            }

            // The blue channel supplies the index written after the kind and variant text.
            builder.AppendFormat(WelriTec.Collections.ColumnCollection.b("", 3), value.B);
            return builder.ToString();
        }

        // A known name wins over hex digits whenever NamedColors returns a non-empty string.
        string name = NamedColors.GetName(value);
        if (name != "")
            return name;

        // The short form needs an opaque colour whose three channels each repeat their digit;
        // neither form writes the alpha, so a non-opaque colour loses it.
        if (allowShortForm && value.A == 255 && HasRepeatedDigits(value.R) && HasRepeatedDigits(value.G) && HasRepeatedDigits(value.B))
            return string.Format(WelriTec.Collections.ColumnCollection.b("", 3),
                                 FormatHexDigit(value.R),
                                 FormatHexDigit(value.G),
                                 FormatHexDigit(value.B));

        string hex = string.Format(WelriTec.Collections.ColumnCollection.b("", 3),
                                   FormatHexByte(value.R),
                                   FormatHexByte(value.G),
                                   FormatHexByte(value.B));

        // Upper case applies only to the full form; names and short forms return as produced.
        if (!upperCase)
            return hex;

        return hex.ToUpper();
    }

    private static string GetColorErrorMessage(Color value)
    {
        return string.Format(WelriTec.Collections.ColumnCollection.b("", 8), value.ToString());
    }

    private static string GetValueErrorMessage(string value)
    {
        return string.Format(WelriTec.Collections.ColumnCollection.b("", 2), value);
    }

    private static string FormatHexByte(int value)
    {
        return DateFormatter.ToHexByte(value);
    }

    private static string FormatHexDigit(int value)
    {
        // The low digit is used, which equals the high one whenever HasRepeatedDigits held.
        return DateFormatter.ToHexDigit(value % 16);
    }

    /// <summary>
    /// Returns whether both hexadecimal digits of a channel are the same.
    /// </summary>
    private static bool HasRepeatedDigits(int value)
    {
        // For 51 (0x33), 51 / 16 = 3 and 51 % 16 = 3, so true; for 52 (0x34) it gives 3 and 4, so
        // false.
        return value / 16 == value % 16;
    }

    static CssColorConverter()
    {
        // IgnoreCase lets upper-case and lower-case input match alike.
        ColorPattern = new Regex(WelriTec.Collections.ColumnCollection.b("", 9), RegexOptions.IgnoreCase | RegexOptions.Compiled);
    }
}
