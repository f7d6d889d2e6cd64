/*
 * Converts between Color values and text, where the text is a system-style code, a name, a
 * six-digit hex code or a three-digit hex code. ParseColor runs one compiled ColorRegex match and
 * tries its groups in a fixed order. It reads the argument text first, then the name, then hex,
 * then the alternate hex, then the short hex. If none of them holds text, it throws. Colors with
 * alpha 239 carry word codes in R and G and a number in B. FormatColorOptions turns that encoding
 * back into words, and ColorNameTable and the hex codec handle all other colors.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Drawing;

internal class ColorParser
{
    /// <summary>
    /// Group numbers that ParseColor reads from each ColorRegex match, one for each kind of color
    /// text.
    /// </summary>
    private const int ArgumentIndex = 2;
    private const int RedIndex = 3;
    private const int GreenIndex = 4;
    private const int BlueIndex = 5;
    private const int HexIndex = 6;
    private const int NameIndex = 8;
    private const int AltHexIndex = 10;
    private const int ShortHexIndex = 12;
    /// <summary>
    /// Built once and compiled, and it ignores case. Each ParseColor call reuses it.
    /// </summary>
    private static readonly Regex ColorRegex =
        new Regex(@"#((?<ABCDEF>[0-9a-fA-F]{2}) (?<ABCDEF>[0-9a-fA-F]{2}) (?<ABCDEF>[0-9a-fA-F]{2}) | (?<ABC>[0-9a-fA-F]) (?<ABC>[0-9a-fA-F]) (?<ABC>[0-9a-fA-F]))",
                  RegexOptions.IgnoreCase | RegexOptions.Compiled);

    /// <summary>
    /// No outside code can create an instance, and every shown member is static.
    /// </summary>
    private ColorParser()
    {
    }

    /// <param name="name">Either a  RGB value prefixed with # (#RRGGBB) or a named color.</param>
    internal static Color ParseColor(string name)
    {
        // If the match fails, every group Value is empty, so each branch is skipped and the final
        // check throws.
        Match match = ColorRegex.Match(name);
        string argumentText = match.Groups[ArgumentIndex].Value;
        string knownColorName = match.Groups[NameIndex].Value;
        string hexText = match.Groups[HexIndex].Value;
        string altHexText = match.Groups[AltHexIndex].Value;
        string shortHexText = match.Groups[ShortHexIndex].Value;

        if (!string.IsNullOrEmpty(argumentText))
        {
            // Alpha 239 marks these encoded colors. FormatColorOptions checks A == 239 to rebuild
            // the words.
            int alpha = 239;
            int red;
            int green;

            string redText = match.Groups[RedIndex].Value;
            if (redText == null)
            {
                throw new InvalidOperationException(InvalidColorString(name));
            }
            // The first word maps to red codes 240 to 243. The switch on value.R in
            // FormatColorOptions uses the same table, so both tables must change together.
            if (redText == "buttonface")
            {
                red = 240;
            }
            else if (redText == "windowtext")
            {
                red = 241;
            }
            else if (redText == "buttonshadow")
            {
                red = 242;
            }
            else if (redText == "buttontext")
            {
                red = 243;
            }
            else
            {
                throw new InvalidOperationException(InvalidColorString(name));
            }

            string greenText = match.Groups[GreenIndex].Value;
            if (greenText == null)
            {
                throw new InvalidOperationException(InvalidColorString(name));
            }
            // The second word maps to green codes 1 to 3, which match the switch on value.G in
            // FormatColorOptions.
            if (greenText == "window")
            {
                green = 1;
            }
            else if (greenText == "buttonface")
            {
                green = 2;
            }
            else if (greenText == "buttonshadow")
            {
                green = 3;
            }
            else
            {
                throw new InvalidOperationException(InvalidColorString(name));
            }

            // Blue comes from a strict integer parse of the trailing number, so B holds the
            // literal value, not a code.
            int blue = ValueConverter2.ParseIntegerStrict(match.Groups[BlueIndex].Value);
            return Color.FromArgb(alpha, red, green, blue);
        }

        if (!string.IsNullOrEmpty(knownColorName))
        {
            if (knownColorName == "halftone")
            {
                // Halftone is stored as (239, 17, 0, 0). FormatColorOptions maps R 17 under alpha
                // 239 back to "halftone".
                return Color.FromArgb(239, 17, 0, 0);
            }
            if (knownColorName == "Black")
            {
                return Color.Black;
            }
            if (knownColorName == "")
            {
                return Color.Empty;
            }
            return ColorNameTable.ColorForName(knownColorName);
        }

        if (!string.IsNullOrEmpty(hexText))
        {
            return HtmlColorCodec.ParseColor(hexText);
        }

        if (!string.IsNullOrEmpty(altHexText))
        {
            return HtmlColorCodec.ParseColor(altHexText);
        }

        if (string.IsNullOrEmpty(shortHexText))
        {
            throw new InvalidOperationException(InvalidColorString(name));
        }

        // Each digit is doubled, for example "f0c" becomes "ff00cc". The capacity of 6 fits three
        // input digits.
        StringBuilder expanded = new StringBuilder(6);
        for (int index = 0; index < shortHexText.Length; index++)
        {
            char digit = shortHexText[index];
            expanded.Append(digit);
            expanded.Append(digit);
        }
        return HtmlColorCodec.ParseColor(expanded.ToString());
    }

    /// <summary>
    /// Uses the short form where possible and keeps hex in lower case.
    /// </summary>
    internal static string FormatColor(Color value)
    {
        return FormatColorOptions(value, true, false);
    }

    internal static string FormatColorOptions(Color value, bool allowShort, bool upperCase)
    {
        // An empty color becomes an empty string before any other check.
        if (value.IsEmpty)
        {
            return "";
        }

        if (value.A == 239)
        {
            StringBuilder stringBuilder = new StringBuilder();
            // Below 240, only R decides the result: 1 returns null, 17 returns "halftone", and any
            // other value throws. G and B are not read.
            if (value.R < 240)
            {
                byte red = value.R;
                if (red == 1)
                {
                    return null;
                }
                if (red != 17)
                {
                    throw new InvalidOperationException(InvalidColor(value));
                }
                stringBuilder.Append("halftone");
                return stringBuilder.ToString();
            }

            // Codes 244 and 247 return null instead of a name, and any other code throws before G
            // is read.
            switch (value.R)
            {
                case 240:
                    stringBuilder.Append("buttonface");
                    break;
                case 241:
                    stringBuilder.Append("windowtext");
                    break;
                case 242:
                    stringBuilder.Append("buttonshadow");
                    break;
                case 243:
                    stringBuilder.Append("buttontext");
                    break;
                case 244:
                    return null;
                case 247:
                    return null;
                default:
                    throw new InvalidOperationException(InvalidColor(value));
            }

            switch (value.G)
            {
                case 1:
                    stringBuilder.Append("window");
                    break;
                case 2:
                    stringBuilder.Append("buttonface");
                    break;
                case 3:
                    stringBuilder.Append("buttonshadow");
                    break;
                default:
                    throw new InvalidOperationException(InvalidColor(value));
            }

            // B is appended right after the words with no separator, for example (239, 241, 2, 7)
            // gives "windowtextbuttonface7".
            stringBuilder.AppendFormat("{0}", value.B);
            return stringBuilder.ToString();
        }

        // An empty string from the table means the color has no name, so formatting falls through
        // to hex.
        string knownName = ColorNameTable.NameForColor(value);
        if (knownName != "")
        {
            return knownName;
        }

        // The short form needs full opacity and every component with equal high and low hex
        // digits. For example, 0x33 is 51, and 51/16 = 3 equals 51%16 = 3.
        if (allowShort && value.A == 255
            && IsDoubledDigit(value.R) && IsDoubledDigit(value.G) && IsDoubledDigit(value.B))
        {
            return string.Format("#{0}{1}{2}", FormatShortComponent(value.R), FormatShortComponent(value.G), FormatShortComponent(value.B));
        }

        string str = string.Format("#{0}{1}{2}", FormatComponent(value.R), FormatComponent(value.G), FormatComponent(value.B));
        // Upper case applies only to the six-digit form. Names and short codes are returned before
        // this point.
        if (upperCase)
        {
            return str.ToUpper();
        }
        return str;
    }

    private static string InvalidColor(Color color)
    {
        return string.Format("The color '{0}' is not a valid color.", color.ToString());
    }

    private static string InvalidColorString(string value)
    {
        return string.Format("'{0}' is not a valid color value.", value);
    }

    private static string FormatComponent(int component)
    {
        return ValueConverter2.FormatIntegerWidthNineteen(component);
    }

    private static string FormatShortComponent(int component)
    {
        // Once IsDoubledDigit has passed, the low digit alone stands for the component, for
        // example 51 % 16 = 3.
        return ValueConverter2.FormatIntegerWidthEightAlt(component % 16);
    }

    private static bool IsDoubledDigit(int component)
    {
        // For example, 0x34 is 52, and 52/16 = 3 differs from 52%16 = 4, so 0x34 is not a doubled
        // digit.
        return component / 16 == component % 16;
    }
}
