/// <summary>
/// Classifies characters and bytes by table lookup and bit arithmetic. A char up to 0xFF takes its
/// flag word from CharFlagTable. A higher char gets its flag word from a few range checks in
/// GetUnicodeCharFlags. The many HasFlag helpers then test that word against fixed masks. Other
/// tables convert hex digits and bytes 0x80 to 0x9F, test high bytes against per-code-page bits,
/// and count set bits, while further helpers split and join UTF-16 surrogate pairs and check Hangul
/// ranges. The static constructor fills every table once, and the shown code only reads them
/// afterwards.
/// </summary>
internal static class CharClassifier
{
    /// <summary>
    /// Has 32 entries indexed by the low five bits of a character; slots that no hex digit reaches
    /// hold 255.
    /// </summary>
    private static readonly byte[] HexDigitValues;
    /// <summary>
    /// Has 128 entries indexed by byte minus 0x80; GetCodePageCharSize returns the kinds of bit
    /// masks that are tested against these entries.
    /// </summary>
    private static readonly byte[] LeadByteFlags;
    /// <summary>
    /// Has 32 entries, one for each byte from 0x80 to 0x9F, so any lookup outside that range throws
    /// IndexOutOfRangeException.
    /// </summary>
    private static readonly char[] Windows1252Chars;
    /// <summary>
    /// Has 256 flag words, indexed directly by a byte or by a char value up to 0xFF.
    /// </summary>
    private static readonly AccessMask[] CharFlagTable;
    /// <summary>
    /// Holds the number of set bits in each value from 0 to 15; for example, index 11 (binary 1011)
    /// holds 3.
    /// </summary>
    private static readonly byte[] NibbleBitCounts;

    public static bool HasFlagEight(AccessMask flags)
    {
        return (flags & (AccessMask)8u) != 0;
    }

    /// <summary>
    /// Adds the counts of the two nibbles: 0xB3 gives NibbleBitCounts[3] + NibbleBitCounts[11] = 2
    /// + 3 = 5.
    /// </summary>
    public static int CountBits(byte value)
    {
        return NibbleBitCounts[value & 15] + NibbleBitCounts[value >> 4 & 15];
    }

    public static int CountBits(short value)
    {
        // Casting the shifted value to byte drops any sign-extended bits, so negative inputs still
        // count exactly 16 bits.
        return CountBits((byte)value) + CountBits((byte)(value >> 8));
    }

    public static int CountBits(int value)
    {
        // Splits the value into two 16-bit halves, then each half into bytes, so the result always
        // falls between 0 and 32.
        return CountBits((short)value) + CountBits((short)(value >> 16));
    }

    public static int DecimalDigitValue(char ch)
    {
        // Does no validation: '7' gives 7, but 'A' gives 17, and a char below '0' gives a negative
        // number.
        return ch - '0';
    }

    public static int HexDigitValue(char ch)
    {
        // Masking with 31 folds upper and lower case together: 'B' (0x42) and 'b' (0x62) both
        // reach slot 2, which holds 11, and '5' (0x35) reaches slot 21, which holds 5. Many
        // non-hex characters also land on digit slots, so callers should pass only characters they
        // already know are hex digits.
        return HexDigitValues[ch & 31];
    }

    public static bool HasFlagTwo(AccessMask flags)
    {
        return (flags & (AccessMask)2u) != 0;
    }

    public static bool IsWideChar(char ch)
    {
        // Everything from 0x3000 upward counts as wide, except the three Hangul ranges.
        if (ch >= 0x3000)
        {
            return !IsHangul(ch);
        }
        return false;
    }

    public static AccessMask GetLatin1Flags(byte value)
    {
        return CharFlagTable[value];
    }

    public static AccessMask GetCharFlags(char ch)
    {
        // The table covers only 0 to 0xFF; anything above it falls through to the range checks.
        if (ch <= 0xFF)
        {
            return CharFlagTable[ch];
        }
        return GetUnicodeCharFlags(ch);
    }

    public static byte GetCodePageCharSize(int codePage)
    {
        // Each recognised code page maps to a single-bit byte, and 936, 949 and 950 share one bit.
        // Any other code page returns 0, and MatchesLatinMask returns false for a zero mask.
        switch (codePage)
        {
            case 932:
                return CharFlagConstants.BitThirtyTwo;
            case 936:
            case 949:
            case 950:
                return CharFlagConstants.BitSixtyFour;
            case 1361:
                return CharFlagConstants.BitOne;
            case 10001:
                return CharFlagConstants.BitTwo;
            case 10002:
                return CharFlagConstants.BitFour;
            case 10003:
                return CharFlagConstants.BitEight;
            case 10008:
                return CharFlagConstants.BitSixteen;
            default:
                return 0;
        }
    }

    public static AccessMask GetUnicodeCharFlags(char ch)
    {
        // All chars below 0xFDD0, surrogates included, get flag 1. After that, 0xFDD0 to 0xFDEF,
        // 0xFFF0 to 0xFFF8 and 0xFFFE to 0xFFFF get 0, so 0xFDE0 returns 0 and 0xFE00 returns 1.
        if (ch < 0xFDD0)
        {
            return (AccessMask)1u;
        }
        if (ch >= 0xFFF9 && ch <= 0xFFFD)
        {
            return (AccessMask)1u;
        }
        if (ch >= 0xFDF0 && ch <= 0xFFEF)
        {
            return (AccessMask)1u;
        }
        return (AccessMask)0u;
    }

    private static bool IsHangul(char ch)
    {
        // These three blocks are Hangul Compatibility Jamo, Hangul Syllables and the halfwidth
        // Hangul forms.
        if (ch >= 0x3130 && ch <= 0x318F)
        {
            return true;
        }
        if (ch >= 0xAC00 && ch <= 0xD7A3)
        {
            return true;
        }
        if (ch >= 0xFFA1 && ch <= 0xFFDC)
        {
            return true;
        }
        return false;
    }

    public static bool HasFlagSignBit(AccessMask flags)
    {
        return (flags & (AccessMask)2147483664u) != 0;
    }

    public static char GetHighSurrogate(int codePoint)
    {
        // Expects a code point from 0x10000 up: 0x1F600 minus 0x10000 is 0xF600, shifted right by
        // 10 gives 0x3D, and the result is 0xD83D.
        return (char)(0xD800 + (codePoint - 0x10000 >> 10));
    }

    /// <summary>
    /// Each mask helper below returns true when any bit of its constant is set in the flag word.
    /// HasFlagsAlpha and HasFlagsLetterOrMark use the same constant.
    /// </summary>
    public static bool HasFlagsMaskS(AccessMask flags)
    {
        return (flags & (AccessMask)16776315u) != 0;
    }

    public static bool HasFlagsAlpha(AccessMask flags)
    {
        return (flags & (AccessMask)16718587u) != 0;
    }

    public static bool HasFlagsSpace(AccessMask flags)
    {
        return (flags & (AccessMask)900u) != 0;
    }

    public static bool HasFlagsPunct(AccessMask flags)
    {
        return (flags & (AccessMask)260u) != 0;
    }

    public static bool HasFlagsDigitOrLetter(AccessMask flags)
    {
        return (flags & (AccessMask)772u) != 0;
    }

    public static bool HasFlagsControl(AccessMask flags)
    {
        return (flags & (AccessMask)24u) != 0;
    }

    public static bool HasFlagsSymbol(AccessMask flags)
    {
        return (flags & (AccessMask)132u) != 0;
    }

    public static bool HasFlagsWordChar(AccessMask flags)
    {
        return (flags & (AccessMask)16718971u) != 0;
    }

    public static bool HasFlagsNumberish(AccessMask flags)
    {
        return (flags & (AccessMask)16718847u) != 0;
    }

    public static bool HasFlagsLetterOrMark(AccessMask flags)
    {
        return (flags & (AccessMask)16718587u) != 0;
    }

    public static bool HasFlagsIdentifierPart(AccessMask flags)
    {
        return (flags & (AccessMask)16719035u) != 0;
    }

    public static bool HasFlagsBit30(AccessMask flags)
    {
        return (flags & (AccessMask)1073741824u) != 0;
    }

    public static bool HasFlagsAttributeChar(AccessMask flags)
    {
        return (flags & (AccessMask)16776443u) != 0;
    }

    public static bool HasFlagsTokenChar(AccessMask flags)
    {
        return (flags & (AccessMask)16774075u) != 0;
    }

    public static bool HasNoFlags(AccessMask flags)
    {
        // The mask keeps only the low 24 bits, so a word carrying only high bits counts as
        // flag-free. For example, the entry for 0x00, which is 536870912, returns true here.
        return (flags & (AccessMask)16777215u) == 0;
    }

    public static bool IsLowSurrogate(char ch)
    {
        // Returns true only for 0xD800 to 0xDBFF.
        if (ch < 0xD800)
        {
            return false;
        }
        return ch < 0xDC00;
    }

    public static bool MatchesLatinMask(byte value, byte mask)
    {
        // A zero mask, such as GetCodePageCharSize returns for an unknown code page,
        // short-circuits to false.
        if (mask != 0)
        {
            return TestLeadByteMask(value, mask);
        }
        return false;
    }

    private static bool TestLeadByteMask(byte value, byte mask)
    {
        // Bytes below 0x80 never match, and higher bytes index the 128-entry table after 0x80 is
        // subtracted.
        if (value >= 0x80)
        {
            return (byte)(LeadByteFlags[value - 0x80] & mask) != 0;
        }
        return false;
    }

    public static bool IsAsciiLower(char ch)
    {
        // The unsigned cast makes chars below 'a' wrap to large values, so one comparison checks
        // both bounds; for example, '`' gives 0xFFFFFFFF, which exceeds 25.
        return (uint)(ch - 'a') <= 25;
    }

    public static bool IsSurrogateRange2(char ch)
    {
        // True only for 0xDC00 to 0xDFFF.
        if (ch >= 0xDC00)
        {
            return ch < 0xE000;
        }
        return false;
    }

    public static bool IsAsciiUpper(char ch)
    {
        if (ch < 'A')
        {
            return false;
        }
        return ch <= 'Z';
    }

    public static int GetWindows1252Char(int value)
    {
        return Windows1252Chars[value - 0x80];
    }

    public static char GetLowSurrogate(int codePoint)
    {
        // Keeps the low 10 bits: 0x1F600 gives 0xDC00 + 0x200 = 0xDE00, which pairs with
        // GetHighSurrogate's 0xD83D.
        return (char)(0xDC00 + (codePoint & 0x3FF));
    }

    public static bool HasFlagNonBreakingSpace(AccessMask flags)
    {
        // In CharFlagTable, only the entry for 0xA0 carries this bit.
        return (flags & (AccessMask)2048u) != 0;
    }

    public static bool HasFlagsValueChar(AccessMask flags)
    {
        return (flags & (AccessMask)16775161u) != 0;
    }

    public static bool HasFlagDigit(AccessMask flags)
    {
        return (flags & (AccessMask)16u) != 0;
    }

    public static bool HasFlagsQuote(AccessMask flags)
    {
        return (flags & (AccessMask)57344u) != 0;
    }

    public static bool HasFlagBit29(AccessMask flags)
    {
        return (flags & (AccessMask)536870912u) != 0;
    }

    public static bool HasFlagsUnquotedChar(AccessMask flags)
    {
        return (flags & (AccessMask)16775163u) != 0;
    }

    public static bool HasFlagsReserved(AccessMask flags)
    {
        return (flags & (AccessMask)3917120u) != 0;
    }

    public static bool HasFlagsUrlChar(AccessMask flags)
    {
        return (flags & (AccessMask)12858043u) != 0;
    }

    public static char ToLowerAscii(char ch)
    {
        // Only 'A' to 'Z' change, each shifted up by 0x20, so 'Q' becomes 'q'; every other char is
        // returned unchanged.
        if (!IsAsciiUpper(ch))
        {
            return ch;
        }
        return (char)(ch + (char)0x0020);
    }

    public static string TrimFlaggedEnds(string str)
    {
        // Null and empty strings come back as the same reference.
        if (string.IsNullOrEmpty(str))
        {
            return str;
        }

        int i = 0;
        int endIndex = str.Length;

        while (i < endIndex) // Skip leading white space.
        {
            // Whitespace here means bit 4 of the flag word, which tab, line feed, vertical tab,
            // form feed, carriage return and space carry in the table.
            if (!HasFlagWhitespace(GetCharFlags(str[i])))
            {
                break;
            }
            i++;
        }

        // If every char is whitespace, the result is string.Empty rather than a substring.
        if (i == endIndex)
        {
            return string.Empty;
        }

        // This loop cannot pass i, because str[i] is known to be non-whitespace, so it stops on
        // that char at the latest.
        while (endIndex > i) // Skip trailing white space.
        {
            if (HasFlagWhitespace(GetCharFlags(str[endIndex - 1])))
            {
                endIndex--;
            }
            else
            {
                break;
            }
        }

        // If nothing was trimmed, the original instance is returned. For example, "  ab\t" ends
        // with i = 2 and endIndex = 4, so the result is "ab".
        if (endIndex - i == str.Length)
        {
            return (str);
        }
        return str.Substring(i, endIndex - i);
    }

    public static bool IsBreakBetween(char first, char second)
    {
        // Returns true only when both chars are at 0x3000 or above and neither is Hangul, that is,
        // when IsWideChar holds for both.
        if (first < 0x3000)
        {
            return false;
        }
        if (second < 0x3000)
        {
            return false;
        }
        if (IsHangul(first))
        {
            return false;
        }
        return !IsHangul(second);
    }

    public static int CombineSurrogates(char lowSurrogate, char highSurrogate)
    {
        // The first argument supplies the low 10 bits and the second the next 10 bits, so (0xDE00,
        // 0xD83D) gives 0x200 + 0xF400 + 0x10000 = 0x1F600.
        return (lowSurrogate & 0x3FF) + ((highSurrogate & 0x3FF) << 10) + 0x10000;
    }

    public static bool HasFlagWhitespace(AccessMask flags)
    {
        return (flags & (AccessMask)4u) != 0;
    }

    public static bool IsFlagValue4Char(char ch)
    {
        // Tests the same bit as HasFlagWhitespace but looks up the char's flags first.
        return (GetCharFlags(ch) & (AccessMask)4u) != 0;
    }

    static CharClassifier()
    {
        // Characters '0' to '9' (0x30 to 0x39) reach slots 16 to 25, which hold 0 to 9; 'A' to 'F'
        // and 'a' to 'f' reach slots 1 to 6, which hold 10 to 15.
        HexDigitValues = new byte[]
        {
            255, 10, 11, 12, 13, 14, 15, 255, 255, 255, 255, 255, 255, 255, 255, 255,
            0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 255, 255, 255, 255, 255, 255
        };
        LeadByteFlags = new byte[]
        {
            0, 102, 102, 102, 103, 103, 103, 103, 103, 103, 103, 103, 103, 103, 103, 103,
            103, 103, 103, 103, 103, 103, 103, 103, 103, 103, 103, 103, 103, 103, 103, 103,
            69, 93, 93, 93, 93, 93, 93, 93, 93, 93, 77, 77, 77, 69, 69, 69,
            93, 93, 93, 93, 93, 93, 93, 93, 93, 93, 93, 93, 93, 93, 93, 93,
            93, 93, 93, 93, 93, 93, 93, 93, 93, 85, 93, 93, 93, 93, 93, 93,
            93, 93, 93, 93, 92, 92, 92, 92, 93, 93, 93, 93, 93, 93, 93, 92,
            127, 127, 127, 127, 127, 127, 127, 127, 127, 127, 127, 127, 127, 127, 127, 127,
            127, 127, 127, 127, 127, 127, 127, 127, 111, 111, 110, 110, 110, 72, 64, 0
        };
        Windows1252Chars = new char[]
        {
            '\u20AC', '\u0081', '\u201A', '\u0192', '\u201E', '\u2026', '\u2020', '\u2021',
            '\u02C6', '\u2030', '\u0160', '\u2039', '\u0152', '\u008D', '\u017D', '\u008F',
            '\u0090', '\u2018', '\u2019', '\u201C', '\u201D', '\u2022', '\u2013', '\u2014',
            '\u02DC', '\u2122', '\u0161', '\u203A', '\u0153', '\u009D', '\u017E', '\u0178'
        };
        // The entries above 0x7F are all 1 apart from 0xA0, which matches the flag 1 that
        // GetUnicodeCharFlags gives most higher chars.
        CharFlagTable = new AccessMask[]
        {
            // 0x00 - 0x0F
            (AccessMask)536870912u, (AccessMask)2u, (AccessMask)2u, (AccessMask)2u,
            (AccessMask)2u, (AccessMask)2u, (AccessMask)2u, (AccessMask)2u,
            (AccessMask)2u, (AccessMask)536870916u, (AccessMask)536870916u, (AccessMask)4u,
            (AccessMask)4u, (AccessMask)536870916u, (AccessMask)2u, (AccessMask)2u,
            // 0x10 - 0x1F
            (AccessMask)2u, (AccessMask)2u, (AccessMask)2u, (AccessMask)2u,
            (AccessMask)2u, (AccessMask)2u, (AccessMask)2u, (AccessMask)2u,
            (AccessMask)2u, (AccessMask)2u, (AccessMask)2u, (AccessMask)2u,
            (AccessMask)2u, (AccessMask)2u, (AccessMask)2u, (AccessMask)2u,
            // 0x20 - 0x2F
            (AccessMask)4u, (AccessMask)1u, (AccessMask)16384u, (AccessMask)1u,
            (AccessMask)1u, (AccessMask)1073741825u, (AccessMask)1024u, (AccessMask)8192u,
            (AccessMask)262144u, (AccessMask)262144u, (AccessMask)1u, (AccessMask)1u,
            (AccessMask)4096u, (AccessMask)1073741825u, (AccessMask)1u, (AccessMask)512u,
            // 0x30 - 0x3F
            (AccessMask)16u, (AccessMask)16u, (AccessMask)16u, (AccessMask)16u,
            (AccessMask)16u, (AccessMask)16u, (AccessMask)16u, (AccessMask)16u,
            (AccessMask)16u, (AccessMask)16u, (AccessMask)1u, (AccessMask)1u,
            (AccessMask)64u, (AccessMask)128u, (AccessMask)1073742080u, (AccessMask)1u,
            // 0x40 - 0x4F
            (AccessMask)1u, (AccessMask)2147483656u, (AccessMask)2147483656u, (AccessMask)2147483656u,
            (AccessMask)2147483656u, (AccessMask)2147483656u, (AccessMask)2147483656u, (AccessMask)8u,
            (AccessMask)8u, (AccessMask)8u, (AccessMask)8u, (AccessMask)8u,
            (AccessMask)8u, (AccessMask)8u, (AccessMask)8u, (AccessMask)8u,
            // 0x50 - 0x5F
            (AccessMask)8u, (AccessMask)8u, (AccessMask)8u, (AccessMask)8u,
            (AccessMask)8u, (AccessMask)8u, (AccessMask)8u, (AccessMask)8u,
            (AccessMask)8u, (AccessMask)8u, (AccessMask)8u, (AccessMask)1048576u,
            (AccessMask)536870944u, (AccessMask)1074790400u, (AccessMask)65536u, (AccessMask)1u,
            // 0x60 - 0x6F
            (AccessMask)32768u, (AccessMask)2147483656u, (AccessMask)2147483656u, (AccessMask)2147483656u,
            (AccessMask)2147483656u, (AccessMask)2147483656u, (AccessMask)2147483656u, (AccessMask)8u,
            (AccessMask)8u, (AccessMask)8u, (AccessMask)8u, (AccessMask)8u,
            (AccessMask)8u, (AccessMask)8u, (AccessMask)8u, (AccessMask)8u,
            // 0x70 - 0x7F
            (AccessMask)8u, (AccessMask)8u, (AccessMask)8u, (AccessMask)8u,
            (AccessMask)8u, (AccessMask)8u, (AccessMask)8u, (AccessMask)8u,
            (AccessMask)8u, (AccessMask)8u, (AccessMask)8u, (AccessMask)537395200u,
            (AccessMask)131072u, (AccessMask)537395200u, (AccessMask)2097152u, (AccessMask)2u,
            // 0x80 - 0x8F
            (AccessMask)1u, (AccessMask)1u, (AccessMask)1u, (AccessMask)1u,
            (AccessMask)1u, (AccessMask)1u, (AccessMask)1u, (AccessMask)1u,
            (AccessMask)1u, (AccessMask)1u, (AccessMask)1u, (AccessMask)1u,
            (AccessMask)1u, (AccessMask)1u, (AccessMask)1u, (AccessMask)1u,
            // 0x90 - 0x9F
            (AccessMask)1u, (AccessMask)1u, (AccessMask)1u, (AccessMask)1u,
            (AccessMask)1u, (AccessMask)1u, (AccessMask)1u, (AccessMask)1u,
            (AccessMask)1u, (AccessMask)1u, (AccessMask)1u, (AccessMask)1u,
            (AccessMask)1u, (AccessMask)1u, (AccessMask)1u, (AccessMask)1u,
            // 0xA0 - 0xAF
            (AccessMask)2048u, (AccessMask)1u, (AccessMask)1u, (AccessMask)1u,
            (AccessMask)1u, (AccessMask)1u, (AccessMask)1u, (AccessMask)1u,
            (AccessMask)1u, (AccessMask)1u, (AccessMask)1u, (AccessMask)1u,
            (AccessMask)1u, (AccessMask)1u, (AccessMask)1u, (AccessMask)1u,
            // 0xB0 - 0xBF
            (AccessMask)1u, (AccessMask)1u, (AccessMask)1u, (AccessMask)1u,
            (AccessMask)1u, (AccessMask)1u, (AccessMask)1u, (AccessMask)1u,
            (AccessMask)1u, (AccessMask)1u, (AccessMask)1u, (AccessMask)1u,
            (AccessMask)1u, (AccessMask)1u, (AccessMask)1u, (AccessMask)1u,
            // 0xC0 - 0xCF
            (AccessMask)1u, (AccessMask)1u, (AccessMask)1u, (AccessMask)1u,
            (AccessMask)1u, (AccessMask)1u, (AccessMask)1u, (AccessMask)1u,
            (AccessMask)1u, (AccessMask)1u, (AccessMask)1u, (AccessMask)1u,
            (AccessMask)1u, (AccessMask)1u, (AccessMask)1u, (AccessMask)1u,
            // 0xD0 - 0xDF
            (AccessMask)1u, (AccessMask)1u, (AccessMask)1u, (AccessMask)1u,
            (AccessMask)1u, (AccessMask)1u, (AccessMask)1u, (AccessMask)1u,
            (AccessMask)1u, (AccessMask)1u, (AccessMask)1u, (AccessMask)1u,
            (AccessMask)1u, (AccessMask)1u, (AccessMask)1u, (AccessMask)1u,
            // 0xE0 - 0xEF
            (AccessMask)1u, (AccessMask)1u, (AccessMask)1u, (AccessMask)1u,
            (AccessMask)1u, (AccessMask)1u, (AccessMask)1u, (AccessMask)1u,
            (AccessMask)1u, (AccessMask)1u, (AccessMask)1u, (AccessMask)1u,
            (AccessMask)1u, (AccessMask)1u, (AccessMask)1u, (AccessMask)1u,
            // 0xF0 - 0xFF
            (AccessMask)1u, (AccessMask)1u, (AccessMask)1u, (AccessMask)1u,
            (AccessMask)1u, (AccessMask)1u, (AccessMask)1u, (AccessMask)1u,
            (AccessMask)1u, (AccessMask)1u, (AccessMask)1u, (AccessMask)1u,
            (AccessMask)1u, (AccessMask)1u, (AccessMask)1u, (AccessMask)1u
        };
        NibbleBitCounts = new byte[] { 0, 1, 1, 2, 1, 2, 2, 3, 1, 2, 2, 3, 2, 3, 3, 4 };
    }

    /// <summary>
    /// These are the single-bit values that GetCodePageCharSize returns for its recognised code
    /// pages.
    /// </summary>
    private class CharFlagConstants
    {
        internal const byte BitTwo = 0x2;
        internal const byte BitFour = 0x4;
        internal const byte BitEight = 0x8;
        internal const byte BitSixteen = 0x10;
        internal const byte BitOne = 0x1;
        internal const byte BitThirtyTwo = 0x20;
        internal const byte BitSixtyFour = 0x40;
    }
}
