/*
 * Converts between color strings and System.Drawing.Color values in both directions. ParseColor
 * runs one regex and checks its capture groups in a fixed order: encoded form, name, hex, plain
 * hex, then short hex. Encoded colors are carried as alpha 239, with red holding a target code
 * (240–243), green a mode (1–3) and blue a parsed integer. FormatColorCore reverses that packing.
 * Other colors become a table name where one exists, otherwise hex, which can be shortened or
 * upper-cased.
 */
using System;
using System.Text;
using System.Drawing;
using System.Text.RegularExpressions;

internal class ColorStringConverter
{
    /// <summary>
    /// Capture group indexes into ColorPattern; the groups between them are not read here.
    /// </summary>
    private const int EncodedGroup = 2;
    private const int EncodedTargetGroup = 3;
    private const int EncodedModeGroup = 4;
    private const int EncodedValueGroup = 5;
    private const int HexGroup = 6;
    private const int NameGroup = 8;
    private const int PlainHexGroup = 10;
    private const int ShortHexGroup = 12;

    /// <summary>
    /// Built once and shared by every call; matching ignores case.
    /// </summary>
    private static readonly Regex ColorPattern = new Regex(
        Spire.CompoundFile.Doc.ClipboardData.b("", 19),
        RegexOptions.IgnoreCase | RegexOptions.Compiled);

    private ColorStringConverter()
    {
    }

    #region Color

    /// <summary>
    /// The first non-empty group wins, so a match that fills several groups resolves as encoded,
    /// name, hex, plain hex, short hex. When nothing matches, every group is empty and the final
    /// throw is reached.
    /// </summary>
    internal static Color ParseColor(string value)
    {
        Match match = ColorPattern.Match(value);
        string encoded = match.Groups[EncodedGroup].Value;
        string name = match.Groups[NameGroup].Value;
        string hex = match.Groups[HexGroup].Value;
        string plainHex = match.Groups[PlainHexGroup].Value;
        string shortHex = match.Groups[ShortHexGroup].Value;

        if (StringUtil.IsNotEmpty(encoded))
        {
            string target = match.Groups[EncodedTargetGroup].Value;
            int red;
            // Each recognised target maps to a red code 240–243, the same codes FormatColorCore
            // switches on; any other target text throws.
            if (target == Spire.CompoundFile.Doc.ClipboardData.b("", 2))
                red = 240;
            else if (target == Spire.CompoundFile.Doc.ClipboardData.b("", 2))
                red = 241;
            else if (target == Spire.CompoundFile.Doc.ClipboardData.b("", 2))
                red = 242;
            else if (target == Spire.CompoundFile.Doc.ClipboardData.b("", 2))
                red = 243;
            else
                throw new InvalidOperationException(CreateErrorMessage(value));

            // The mode becomes green 1–3, which FormatColorCore reads back; an unknown mode
            // throws.
            string mode = match.Groups[EncodedModeGroup].Value;
            int green;
            if (mode == Spire.CompoundFile.Doc.ClipboardData.b("", 2))
                green = 1;
            else if (mode == Spire.CompoundFile.Doc.ClipboardData.b("", 2))
                green = 2;
            else if (mode == Spire.CompoundFile.Doc.ClipboardData.b("", 2))
                green = 3;
            else
                throw new InvalidOperationException(CreateErrorMessage(value));

            // Alpha 239 marks the color as encoded for FormatColorCore; Color.FromArgb throws if
            // the parsed blue is outside 0–255.
            int blue = DoubleParser.ParseInt32(match.Groups[EncodedValueGroup].Value);
            return Color.FromArgb(239, red, green, blue);
        }

        // Three names map to fixed values: one to the encoded marker with red 17, which
        // FormatColorCore writes back as a single fixed string; one to Black; and one to
        // Color.Empty. Any other name goes to ColorNameTable.
        if (StringUtil.IsNotEmpty(name))
        {
            if (name == Spire.CompoundFile.Doc.ClipboardData.b("", 2))
                return Color.FromArgb(239, 17, 0, 0);
            if (name == Spire.CompoundFile.Doc.ClipboardData.b("", 2))
                return Color.Black;
            if (name == Spire.CompoundFile.Doc.ClipboardData.b("", 2))
                return Color.Empty;
            return ColorNameTable.ColorForName(name);
        }

        if (StringUtil.IsNotEmpty(hex))
            return HexConverter.ParseColor(hex);

        if (StringUtil.IsNotEmpty(plainHex))
            return HexConverter.ParseColor(plainHex);

        if (StringUtil.IsNotEmpty(shortHex))
        {
            // Each digit is doubled, so "a3f" becomes "aa33ff", the six-digit form HexConverter
            // parses; the capacity of 6 fits three digits.
            StringBuilder expanded = new StringBuilder(6);
            for (int i = 0; i < shortHex.Length; i++)
            {
                char digit = shortHex[i];
                expanded.Append(digit);
                expanded.Append(digit);
            }
            return HexConverter.ParseColor(expanded.ToString());
        }

        throw new InvalidOperationException(CreateErrorMessage(value));
    }

    /// <summary>
    /// Allows the short hex form and does not force upper case.
    /// </summary>
    internal static string ToColorString(Color value)
    {
        return FormatColorCore(value, true, false);
    }

    //  Converts a System.Drawing.Color value to a string.
    //
    //  useShortHex - if #aabbcc will output as #abc (reduces size)
    //  upperCase - output in upper case
    internal static string FormatColorCore(Color value, bool useShortHex, bool upperCase)
    {
        // Color.Empty is handled before the name lookup and gets its own fixed string.
        if (value.IsEmpty)
            return Spire.CompoundFile.Doc.ClipboardData.b("", 0);
        else if (value.A == 239)
        {
            StringBuilder value2 = new StringBuilder();

            // Red selects the target text. Red 1, 244 and 247 return null rather than a string.
            // Red 17 returns one fixed string with no mode or value. Any other red throws.
            switch (value.R)
            {
                case 1:
                case 244:
                case 247:
                    return null;
                case 17:
                    value2.Append(Spire.CompoundFile.Doc.ClipboardData.b("", 0));
                    return value2.ToString();
                case 240:
                    value2.Append(Spire.CompoundFile.Doc.ClipboardData.b("", 0));
                    break;
                case 241:
                    value2.Append(Spire.CompoundFile.Doc.ClipboardData.b("", 0));
                    break;
                case 242:
                    value2.Append(Spire.CompoundFile.Doc.ClipboardData.b("", 0));
                    break;
                case 243:
                    value2.Append(Spire.CompoundFile.Doc.ClipboardData.b("", 0));
                    break;
                default:
                    throw new InvalidOperationException(CreateErrorMessage(value));
            }

            // Green picks the mode text; values outside 1–3 throw.
            switch (value.G)
            {
                case 1:
                    value2.Append(Spire.CompoundFile.Doc.ClipboardData.b("", 0));
                    break;
                case 2:
                    value2.Append(Spire.CompoundFile.Doc.ClipboardData.b("", 0));
                    break;
                case 3:
                    value2.Append(Spire.CompoundFile.Doc.ClipboardData.b("", 0));
                    break;
                default:
                    throw new InvalidOperationException(CreateErrorMessage(value));
            }

            // Blue is written as the numeric value through the format string.
            value2.AppendFormat(Spire.CompoundFile.Doc.ClipboardData.b("", 0), value.B);
            return value2.ToString();
        }

        // A table name takes priority over hex; an empty string means no entry.
        string name = ColorNameTable.NameForColor(value);
        if (name != "")
            return name;

        // Only opaque colors whose channels each have two equal nibbles qualify: 0xAA, 0x33, 0xFF
        // gives three digits, while 0xAB fails IsReallyHex. This branch returns before the
        // upperCase step.
        if (useShortHex && value.A == 255
            && IsReallyHex(value.R) && IsReallyHex(value.G) && IsReallyHex(value.B))
        {
            return string.Format(Spire.CompoundFile.Doc.ClipboardData.b("", 0),
                ToShortHex(value.R), ToShortHex(value.G), ToShortHex(value.B));
        }

        // The full form writes only R, G and B, so alpha is not part of the output.
        string hex = string.Format(Spire.CompoundFile.Doc.ClipboardData.b("", 0),
            ToHex(value.R), ToHex(value.G), ToHex(value.B));

        if (upperCase)
            return hex.ToUpper();

        return hex;
    }

    #endregion

    #region Private Methods

    private static string CreateErrorMessage(Color value)
    {
        return string.Format(Spire.CompoundFile.Doc.ClipboardData.b("", 17), value.ToString());
    }

    private static string CreateErrorMessage(string value)
    {
        return string.Format(Spire.CompoundFile.Doc.ClipboardData.b("", 2), value);
    }

    private static string ToHex(int value)
    {

        return DoubleParser.ToHexString(value);
    }

    private static string ToShortHex(int value)
    {

        // Takes the low nibble. When IsReallyHex holds, the high nibble equals it, so one digit
        // stands for both.
        return DoubleParser.ToHexDigit(value % 16);
    }

    private static bool IsReallyHex(int value)
    {

        // 0x77 (119) gives 7 and 7, so true; 0x78 (120) gives 7 and 8, so false.
        return ((int)value / 16) == ((int)value % 16);
    }

    #endregion

}
