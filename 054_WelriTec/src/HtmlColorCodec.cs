/// <summary>
/// Static helpers that convert numbers, byte arrays, colors, packed pairs and list-numbering
/// patterns to strings and back, handing per-value formatting and parsing to ValueConverter2 and
/// StringHelper. They share no state. ParseColor runs IsHexColor and then HexToColor.
/// EncodeListPattern and ReplaceControlCharsWithTokens both use FormatIndexLabel to label
/// characters 0 to 8. FormatPackedPair and ParsePackedVersion use one layout: one number in the
/// high 16 bits and one in the low bits.
/// </summary>
internal class HtmlColorCodec
{
    private HtmlColorCodec()
    {
    }

    internal static string ReplaceControlCharsWithTokens(string A_0)
    {
        // Character i becomes the label for i + 1, so character 0 becomes label 1 and character 8
        // becomes label 9.
        int i=0;
        for (; i<9; ++i)
            A_0 = A_0.Replace(((char)i).ToString(), FormatIndexLabel(i));
        return A_0;
    }

    internal static string EncodeListPattern(CountTarget NumValue)
    {
        string number = NumValue.GetNumberText();
        int[] subsect = NumValue.GetLevelNumbers();
        WelriTec.Documents.ListPatternType[] nfc = NumValue.GetPatternTypes();
    
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        int nIndex = 0;
        int tabIndex = 0;
        // Each pass reads one placeholder character and writes its label, that level's number and
        // its pattern type. It then copies at most one following character above 8 as literal
        // text, so a second literal becomes the next placeholder. subsect and nfc need an entry
        // for every pass.
        while (nIndex < number.Length)
        {
            sb.Append(FormatIndexLabel(number[nIndex++]));
            sb.Append(WelriTec.BookmarkStart.b("0001-12-31t00:00:00.0000000", 19));
            sb.Append(ValueConverter2.FormatIntegerDefault(subsect[tabIndex]));
            sb.Append(WelriTec.BookmarkStart.b("0001-12-31t00:00:00.0000000", 19));
            sb.Append(ValueConverter2.FormatIntegerDefault((int)nfc[tabIndex]));
            sb.Append(WelriTec.BookmarkStart.b("0001-12-31t00:00:00.0000000", 19));
            if (nIndex < number.Length && number[nIndex] > 8)
            {
                sb.Append(number[nIndex]);
                nIndex++;
            }
            tabIndex++;
        }
        return sb.ToString();
    }

    internal static string FormatIndexLabel(int A_0)
    {
        return string.Format(WelriTec.BookmarkStart.b("0001-12-31t00:00:00.0000000", 13), A_0 + 1);
    }

    internal static string JoinHexValues(int[] A_0)
    {
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        for (int i=0; i<A_0.Length; ++i)
        {
            stringBuilder.Append(ValueConverter2.FormatIntegerDefault(A_0[i]));
            stringBuilder.Append(',');
        }
        // Drops the trailing comma, and an empty array gives an empty string.
        if (stringBuilder.Length > 0)
            stringBuilder.Length--;
        return stringBuilder.ToString();
    }

    internal static string ToGroupedHex(byte[] A_0, int A_1)
    {
        return StringHelper.ToHexString(A_0, A_1, 4, true);
    }

    internal static string IntToHex(int A_0)
    {
        return ValueConverter2.FormatIntegerPadSeven(A_0);
    }

    internal static string ObjectToHex(object A_0)
    {
        if (A_0 is int)
            return ValueConverter2.FormatIntegerPadSeven((int)A_0);
        return null;
    }

    internal static int ParseHexIntLoose(string A_0)
    {
        return ValueConverter2.ParseHexOrMin(A_0);
    }

    internal static int ParseHexInt(string A_0)
    {
        return ValueConverter2.ParseHexInteger(A_0);
    }

    internal static int ParseHexColorValue(string A_0)
    {
        // Eight characters always go to ParseHexInt, even when all of them are decimal digits.
        if (A_0.Length == 8)
            return ParseHexInt(A_0);
        if (StringHelper.IsNumeric(A_0))
            return (int)(ValueConverter2.ParseLongInvariant(A_0) & 0xffffffffL);
        return ParseHexInt(A_0);
    }

    internal static void DecodeHexForward(string A_0, byte[] A_1, int A_2)
    {
        // Expects an even length and writes one byte per character pair, moving forward from A_2.
        for (int i=0; i<A_0.Length; i += 2)
        {
            A_1[A_2++] = (byte)ValueConverter2.ParseHexInteger(A_0.Substring(i, 2));
        }
    }

    internal static void DecodeHexReversed(string A_0, byte[] A_1, int A_2)
    {
        // Starts at the last byte slot, so with four characters the first pair lands at A_2 + 1
        // and the second at A_2.
        A_2 = A_2 + A_0.Length / 2 - 1;
        for (int i=0; i<A_0.Length; i += 2)
        {
            A_1[A_2--] = (byte)ValueConverter2.ParseHexInteger(A_0.Substring(i, 2));
        }
    }

    internal static string ColorToHex(System.Drawing.Color A_0)
    {
        if (A_0.IsEmpty)
            return WelriTec.BookmarkStart.b("0001-12-31t00:00:00.0000000", 10);
        return ValueConverter2.FormatIntegerPadSeven(A_0.ToArgb()).Substring(2);
    }

    private static readonly char[] HashChars = new char[] { '#' };

    internal static System.Drawing.Color ParseColor(string A_0)
    {
        A_0 = A_0.ToLower();
        if (A_0 == WelriTec.BookmarkStart.b("0001-12-31t00:00:00.0000001", 7))
            return System.Drawing.Color.Empty;
        // Removes every leading and trailing '#', so "##336699" still reaches the hex check.
        A_0 = A_0.Trim(HashChars);
        if (IsHexColor(A_0))
            return HexToColor(A_0);
        return System.Drawing.Color.FromName(A_0);
    }

    private static System.Drawing.Color HexToColor(string A_0)
    {
        int num = ParseHexInt(A_0);
        // A parsed value of 0x336699 gives red 51, green 102 and blue 153, and the three-argument
        // FromArgb sets alpha to 255.
        int red = (num & 0xFF0000) >> 16;
        int green = (num & 0x00FF00) >> 8;
        int blue = (num & 0x0000FF);
        return System.Drawing.Color.FromArgb(red, green, blue);
    }

    private static bool IsHexColor(string A_0)
    {
        int num;
        for (num = 0; num < A_0.Length; num++)
        {
            if (!StringHelper.IsHexDigit(A_0[num]))
            {
                return false;
            }
        }
        // The empty string passes the loop but fails here.
        if (A_0.Length == 6)
        {
            return true;
        }
        return false;
    }

    internal static string FormatPackedPair(int A_0)
    {
        // Both the shift and % keep the sign, so 0x00030005 splits into 3 and 5, while negative
        // input gives negative parts.
        int gr = A_0 >> 16;
        int sb = A_0 % 65536;
        string text = ValueConverter2.FormatIntegerDefault(gr);
        return string.Format(WelriTec.BookmarkStart.b("", 0), text, ValueConverter2.FormatIntegerWidthEight(sb));
    }

    internal static int ParsePackedVersion(string A_0)
    {
        int num = 0;
        if (StringHelper.HasText(A_0))
        {
            string[] array = A_0.Split('.');
            int num2 = ValueConverter2.ParseRoundedInt(array[0]);
            int num3 = 0;
            if (array.Length > 1)
            {
                num3 = ValueConverter2.ParseRoundedInt(array[1]);
            }
            // "3.5" gives 3 << 16 | 5 = 196613. Segments after the second are ignored.
            num = num2 << 16 | num3;
        }
        return num;
    }

    internal static string ToDelimitedHex(byte[] A_0)
    {
        return Base64Lines.WrapBase64(A_0, WelriTec.BookmarkStart.b("0001-12-31t00:00:00.0000000", 9));
    }

    internal static int ParseTrailingNumber(string A_0)
    {
        if (!StringHelper.HasText(A_0))
            return int.MinValue;
        int i = A_0.Length - 1;
        // Walks back over trailing ASCII digits, so "Heading12" passes "12". An all-digit string
        // leaves i at -1 and passes the whole string.
        for (; i >= 0; i--)
        {
            if (A_0[i] < '0' || A_0[i] > '9')
                break;
        }
        return ValueConverter2.ParseIntegerOrMin(A_0.Substring(i + 1));
    }
}
