internal partial class ColorParser2
{
    // Fields
    private const int QualifiedGroup = 2;
    /// <summary>
    /// Capture-group numbers in colorPattern that ParseColor reads. Group 2 decides between the
    /// qualified path and the plain forms. Groups 3 to 5 feed the qualified path, and groups 6, 8,
    /// 10 and 12 are tried in that order for the plain forms.
    /// </summary>
    private const int FirstPartGroup = 3;
    private const int SecondPartGroup = 4;
    private const int IndexGroup = 5;
    private const int HexGroup = 6;
    private const int NameGroup = 8;
    private const int AlternateHexGroup = 10;
    private const int ShortHexGroup = 12;
    /// <summary>
    /// Shared by every ParseColor call, and built once in the static constructor so the pattern is
    /// parsed and compiled only when the type loads.
    /// </summary>
    private static readonly System.Text.RegularExpressions.Regex colorPattern;

    // Static constructor
    static ColorParser2()
    {
        // IgnoreCase lets the pattern match in any letter case, but the captured text keeps the
        // input's case for the string comparisons in ParseColor.
        colorPattern = new System.Text.RegularExpressions.Regex(WelriTec.Collections.ColumnCollection.b("", 6), System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled);
    }

    // Constructor
    private ColorParser2()
    {
    }

    // Methods
    internal static System.Drawing.Color ParseColor(string value)
    {
        // The match is not checked for success. On a failed match every group's Value is an empty
        // string, so control falls through to the short-hex check and throws
        // InvalidOperationException. A null value makes Regex.Match throw ArgumentNullException.
        System.Text.RegularExpressions.Match match = colorPattern.Match(value);
        string qualified = match.Groups[QualifiedGroup].Value;
        string name = match.Groups[NameGroup].Value;
        string hex = match.Groups[HexGroup].Value;
        string alternateHex = match.Groups[AlternateHexGroup].Value;
        string shortHex = match.Groups[ShortHexGroup].Value;

        // An empty qualified group selects the plain forms, tried in the order name, hex,
        // alternate hex, short hex; the first non-empty group decides the result.
        if (string.IsNullOrEmpty(qualified))
        {
            if (!string.IsNullOrEmpty(name))
            {
                // Three fixed names are handled before the general lookup. They give the alpha
                // 239, red 17 value that FormatColor recognises, opaque black, and Color.Empty.
                if (name == WelriTec.Collections.ColumnCollection.b("", 8))
                {
                    return System.Drawing.Color.FromArgb(239, 17, 0, 0);
                }

                if (name == WelriTec.Collections.ColumnCollection.b("", 8))
                {
                    return System.Drawing.Color.Black;
                }

                if (name == WelriTec.Collections.ColumnCollection.b("", 8))
                {
                    return System.Drawing.Color.Empty;
                }

                // Any other name is resolved by ColorConverter2.hvm.
                return ColorConverter2.hvm(name);
            }

            if (!string.IsNullOrEmpty(hex))
            {
                return HexConverter.ParseColor(hex);
            }

            if (!string.IsNullOrEmpty(alternateHex))
            {
                return HexConverter.ParseColor(alternateHex);
            }

            if (string.IsNullOrEmpty(shortHex))
            {
                throw new System.InvalidOperationException(GetInvalidValueMessage(value));
            }

            // Each short-hex digit is written twice, so three digits fill the capacity of 6. For
            // example, abc becomes aabbcc before it is parsed as full hex.
            System.Text.StringBuilder builder = new System.Text.StringBuilder(6);
            for (int index = 0; index < shortHex.Length; index++)
            {
                char digit = shortHex[index];
                builder.Append(digit);
                builder.Append(digit);
            }

            return HexConverter.ParseColor(builder.ToString());
        }

        // Qualified values are encoded in a Color instead of being resolved. Alpha 239 marks the
        // encoding, red 240 to 243 records the first part, green 1 to 3 records the second part,
        // and blue holds the index; FormatColor reverses this mapping.
        int alpha = 239;
        int red;
        int green;

        string firstPart = match.Groups[FirstPartGroup].Value;
        if (firstPart == null)
        {
            throw new System.InvalidOperationException(GetInvalidValueMessage(value));
        }

        // A first or second part that matches none of the listed strings throws
        // InvalidOperationException, with the input text in the message.
        if (firstPart == WelriTec.Collections.ColumnCollection.b("", 8))
        {
            red = 240;
        }
        else if (firstPart == WelriTec.Collections.ColumnCollection.b("", 8))
        {
            red = 241;
        }
        else if (firstPart == WelriTec.Collections.ColumnCollection.b("", 8))
        {
            red = 242;
        }
        else if (firstPart == WelriTec.Collections.ColumnCollection.b("", 8))
        {
            red = 243;
        }
        else
        {
            throw new System.InvalidOperationException(GetInvalidValueMessage(value));
        }

        string secondPart = match.Groups[SecondPartGroup].Value;
        if (secondPart == null)
        {
            throw new System.InvalidOperationException(GetInvalidValueMessage(value));
        }

        if (secondPart == WelriTec.Collections.ColumnCollection.b("", 8))
        {
            green = 1;
        }
        else if (secondPart == WelriTec.Collections.ColumnCollection.b("", 8))
        {
            green = 2;
        }
        else if (secondPart == WelriTec.Collections.ColumnCollection.b("", 8))
        {
            green = 3;
        }
        else
        {
            throw new System.InvalidOperationException(GetInvalidValueMessage(value));
        }

        // Color.FromArgb throws ArgumentException if the parsed index is outside 0 to 255, so only
        // indexes that fit in a byte can be stored.
        int blue = NumberParser.waq(match.Groups[IndexGroup].Value);
        return System.Drawing.Color.FromArgb(alpha, red, green, blue);
    }

    internal static string FormatColor(System.Drawing.Color color)
    {
        // Allows the short hex form and keeps lowercase.
        return FormatColor(color, true, false);
    }

    internal static string FormatColor(System.Drawing.Color color, bool allowShortForm, bool upperCase)
    {
        // Checked first because Color.Empty has alpha 0 and would otherwise reach the hex
        // formatting below.
        if (color.IsEmpty)
        {
            return WelriTec.Collections.ColumnCollection.b("", 7);
        }

        // Alpha 239 is the encoding ParseColor produces, and it is decoded here instead of being
        // written as hex.
        if (color.A == 239)
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();

            // Below 240 only two reds are accepted: red 1 yields null and red 17 yields fixed
            // text. Any other red below 240 throws.
            if (color.R < 240)
            {
                byte code = color.R;
                if (code == 1)
                {
                    return null;
                }

                if (code != 17)
                {
                    throw new System.InvalidOperationException(GetInvalidColorMessage(color));
                }

                builder.Append(WelriTec.Collections.ColumnCollection.b("", 7));
                return builder.ToString();
            }

            // Red 240 to 243 and green 1 to 3 each append one piece of text, then blue is
            // formatted in. For example, red 241, green 3, blue 5 appends the piece for 241, then
            // the piece for 3, then 5. Red 244 or 247 returns null.
            switch (color.R)
            {
                case 240:
                    builder.Append(WelriTec.Collections.ColumnCollection.b("", 7));
                    break;
                case 241:
                    builder.Append(WelriTec.Collections.ColumnCollection.b("", 7));
                    break;
                case 242:
                    builder.Append(WelriTec.Collections.ColumnCollection.b("", 7));
                    break;
                case 243:
                    builder.Append(WelriTec.Collections.ColumnCollection.b("", 7));
                    break;
                case 244:
                    return null;
                case 247:
                    return null;
                default:
                    throw new System.InvalidOperationException(GetInvalidColorMessage(color));
            }

            switch (color.G)
            {
                case 1:
                    builder.Append(WelriTec.Collections.ColumnCollection.b("", 7));
                    break;
                case 2:
                    builder.Append(WelriTec.Collections.ColumnCollection.b("", 7));
                    break;
                case 3:
                    builder.Append(WelriTec.Collections.ColumnCollection.b("", 7));
                    break;
                default:
                    throw new System.InvalidOperationException(GetInvalidColorMessage(color));
            }

            builder.AppendFormat(WelriTec.Collections.ColumnCollection.b("", 7), color.B);
            return builder.ToString();
        }

        // A non-empty result from ColorConverter2.hvm is returned instead of hex; an empty string
        // means there is no name.
        string knownName = ColorConverter2.hvm(color);
        if (knownName != "")
        {
            return knownName;
        }

        // The short form needs full opacity and equal high and low hex digits in every channel.
        // Alpha is not passed as a format argument in either form.
        if (allowShortForm && color.A == 255 && HasRepeatedDigits((int)color.R) && HasRepeatedDigits((int)color.G) && HasRepeatedDigits((int)color.B))
        {
            return string.Format(WelriTec.Collections.ColumnCollection.b("", 7),
                 (object)FormatNibble((int)color.R), (object)FormatNibble((int)color.G), (object)FormatNibble((int)color.B));
        }

        // Only this long form is upper-cased; the short form above is returned exactly as
        // formatted.
        string hex = string.Format(WelriTec.Collections.ColumnCollection.b("", 7), FormatByte(color.R), FormatByte(color.G), FormatByte(color.B));

        if (upperCase)
        {
            return hex.ToUpper();
        }

        return hex;
    }

    private static string GetInvalidColorMessage(System.Drawing.Color color)
    {
        return string.Format(WelriTec.Collections.ColumnCollection.b("", 18), color.ToString());
    }

    private static string GetInvalidValueMessage(string value)
    {
        return string.Format(WelriTec.Collections.ColumnCollection.b("", 5), value);
    }

    private static string FormatByte(int value)
    {
        return NumberParser.ToHexString(value);
    }

    private static string FormatNibble(int value)
    {
        // For a repeated-digit byte the low digit equals the high one, so value % 16 gives the
        // single digit needed: 170 gives 10.
        return NumberParser.ToHexDigit(value % 16);
    }

    /// <summary>
    /// True when both hex digits of the byte are equal. 170 gives 170 / 16 = 10 and 170 % 16 = 10,
    /// so true; 171 gives 10 and 11, so false.
    /// </summary>
    private static bool HasRepeatedDigits(int value)
    {
        return value / 16 == value % 16;
    }
}
