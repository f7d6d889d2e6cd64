/*
 * Classifies characters by looking up bit flags and testing them against fixed masks, and also
 * does small numeric helpers: nibble-table bit counting, hex and decimal digit values, and UTF-16
 * surrogate arithmetic. GetCharFlags or GetByteFlags turns a character into a WindowStyle flag
 * set, and the Has* predicates then test that set against a mask. For instance, TrimWhitespace
 * uses GetCharFlags with HasWhitespaceFlag. All shared state is static readonly lookup tables, so
 * the call order does not matter. SourceNode is an abstract base whose only abstract member is
 * Flush.
 */
using System;
using System.Runtime.CompilerServices;
internal static partial class CharClassifier
{
    /// <summary>
    /// Indexed by the character's low five bits, so upper and lower case letters share a slot. For
    /// example, '0' (48) lands in slot 16 and gives 0, and both 'a' (97) and 'A' (65) land in slot
    /// 1 and give 10. Slots holding 255 have no digit value.
    /// </summary>
    private static readonly byte[] HexDigitValues = new byte[] { 255, 10, 11, 12, 13, 14, 15, 255, 255, 255, 255, 255, 255, 255, 255, 255, 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 255, 255, 255, 255, 255, 255 };
    /// <summary>
    /// Read only by IsHighByteFlagSet, at index byte minus 128, so it covers bytes 128 and up.
    /// </summary>
    private static readonly byte[] HighByteFlags = new byte[] { 0, 102, 102, 102, 103, 103, 103, 103, 103, 103, 103, 103, 103, 103, 103, 103, 103, 103, 103, 103, 103, 103, 103, 103, 103, 103, 103, 103, 103, 103, 103, 103, 69, 93, 93, 93, 93, 93, 93, 93, 93, 93, 77, 77, 77, 69, 69, 69, 93, 93, 93, 93, 93, 93, 93, 93, 93, 93, 93, 93, 93, 93, 93, 93, 93, 93, 93, 93, 93, 93, 93, 93, 93, 85, 93, 93, 93, 93, 93, 93, 93, 93, 93, 93, 92, 92, 92, 92, 93, 93, 93, 93, 93, 93, 93, 92, 127, 127, 127, 127, 127, 127, 127, 127, 127, 127, 127, 127, 127, 127, 127, 127, 127, 127, 127, 127, 127, 127, 127, 127, 111, 111, 110, 110, 110, 72, 64, 0 };
    /// <summary>
    /// Read by GetHexTableValue at index value minus 128, so only values 128 through 159 are in
    /// range.
    /// </summary>
    private static readonly char[] Cp1252HighChars = new char[] { '€', '\u0081', '‚', 'ƒ', '„', '…', '†', '‡', 'ˆ', '‰', 'Š', '‹', 'Œ', '\u008D', 'Ž', '\u008F', '\u0090', '‘', '’', '“', '”', '•', '–', '—', '˜', '™', 'š', '›', 'œ', '\u009D', 'ž', 'Ÿ' };
    /// <summary>
    /// Holds one entry per byte value (32 rows of 8), read by GetByteFlags and by GetCharFlags for
    /// chars up to U+00FF. As examples, digits carry bit 16, ASCII letters bit 8, tab, line feed,
    /// vertical tab, form feed, carriage return and space carry bit 4, and 0xA0 alone carries bit
    /// 2048.
    /// </summary>
    private static readonly WindowStyle[] CharFlags = new WindowStyle[]
    {
        (WindowStyle)536870912u, (WindowStyle)2u, (WindowStyle)2u, (WindowStyle)2u, (WindowStyle)2u, (WindowStyle)2u, (WindowStyle)2u, (WindowStyle)2u,
        (WindowStyle)2u, (WindowStyle)536870916u, (WindowStyle)536870916u, (WindowStyle)4u, (WindowStyle)4u, (WindowStyle)536870916u, (WindowStyle)2u, (WindowStyle)2u,
        (WindowStyle)2u, (WindowStyle)2u, (WindowStyle)2u, (WindowStyle)2u, (WindowStyle)2u, (WindowStyle)2u, (WindowStyle)2u, (WindowStyle)2u,
        (WindowStyle)2u, (WindowStyle)2u, (WindowStyle)2u, (WindowStyle)2u, (WindowStyle)2u, (WindowStyle)2u, (WindowStyle)2u, (WindowStyle)2u,
        (WindowStyle)4u, (WindowStyle)1u, (WindowStyle)16384u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1073741825u, (WindowStyle)1024u, (WindowStyle)8192u,
        (WindowStyle)262144u, (WindowStyle)262144u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)4096u, (WindowStyle)1073741825u, (WindowStyle)1u, (WindowStyle)512u,
        (WindowStyle)16u, (WindowStyle)16u, (WindowStyle)16u, (WindowStyle)16u, (WindowStyle)16u, (WindowStyle)16u, (WindowStyle)16u, (WindowStyle)16u,
        (WindowStyle)16u, (WindowStyle)16u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)64u, (WindowStyle)128u, (WindowStyle)1073742080u, (WindowStyle)1u,
        (WindowStyle)1u, (WindowStyle)2147483656u, (WindowStyle)2147483656u, (WindowStyle)2147483656u, (WindowStyle)2147483656u, (WindowStyle)2147483656u, (WindowStyle)2147483656u, (WindowStyle)8u,
        (WindowStyle)8u, (WindowStyle)8u, (WindowStyle)8u, (WindowStyle)8u, (WindowStyle)8u, (WindowStyle)8u, (WindowStyle)8u, (WindowStyle)8u,
        (WindowStyle)8u, (WindowStyle)8u, (WindowStyle)8u, (WindowStyle)8u, (WindowStyle)8u, (WindowStyle)8u, (WindowStyle)8u, (WindowStyle)8u,
        (WindowStyle)8u, (WindowStyle)8u, (WindowStyle)8u, (WindowStyle)1048576u, (WindowStyle)536870944u, (WindowStyle)1074790400u, (WindowStyle)65536u, (WindowStyle)1u,
        (WindowStyle)32768u, (WindowStyle)2147483656u, (WindowStyle)2147483656u, (WindowStyle)2147483656u, (WindowStyle)2147483656u, (WindowStyle)2147483656u, (WindowStyle)2147483656u, (WindowStyle)8u,
        (WindowStyle)8u, (WindowStyle)8u, (WindowStyle)8u, (WindowStyle)8u, (WindowStyle)8u, (WindowStyle)8u, (WindowStyle)8u, (WindowStyle)8u,
        (WindowStyle)8u, (WindowStyle)8u, (WindowStyle)8u, (WindowStyle)8u, (WindowStyle)8u, (WindowStyle)8u, (WindowStyle)8u, (WindowStyle)8u,
        (WindowStyle)8u, (WindowStyle)8u, (WindowStyle)8u, (WindowStyle)537395200u, (WindowStyle)131072u, (WindowStyle)537395200u, (WindowStyle)2097152u, (WindowStyle)2u,
        (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u,
        (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u,
        (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u,
        (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u,
        (WindowStyle)2048u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u,
        (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u,
        (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u,
        (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u,
        (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u,
        (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u,
        (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u,
        (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u,
        (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u,
        (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u,
        (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u,
        (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u, (WindowStyle)1u
    };
    /// <summary>
    /// Holds the number of set bits in each 4-bit value from 0 to 15, so counting a byte takes two
    /// lookups.
    /// </summary>
    private static readonly byte[] BitCounts = new byte[] { 0, 1, 1, 2, 1, 2, 2, 3, 1, 2, 2, 3, 2, 3, 3, 4 };
    private class FlagValues
    {
        internal const byte LetterFlagValue = 2;
        internal const byte DigitFlagValue = 4;
        internal const byte ControlFlagValue = 8;
        internal const byte PunctuationFlagValue = 16;
        internal const byte SpaceFlagValue = 1;
        internal const byte SymbolFlagValue = 32;
        internal const byte MarkFlagValue = 64;
    }
    public static bool HasControlFlag(WindowStyle A_0)
    {
        // True when bit 8 is set, which the table sets on every ASCII letter.
        return (A_0 & (WindowStyle)8u) != 0;
    }
    public static int CountBitsInByte(byte A_0)
    {
        // Adds the counts of the low and high nibble. For example, 0xB5 gives BitCounts[5] = 2
        // plus BitCounts[11] = 3, which is 5.
        return CharClassifier.BitCounts[A_0 & (byte)15] + CharClassifier.BitCounts[A_0 >> 4 & (byte)15];
    }
    public static int CountBitsInShort(short A_0)
    {
        // The casts to byte keep only the low 8 bits, so a negative short still counts correctly.
        // For example, -1 gives 8 + 8 = 16.
        return CharClassifier.CountBitsInByte((byte)A_0) + CharClassifier.CountBitsInByte((byte)(A_0 >> 8));
    }
    public static int CountBitsInInt(int A_0)
    {
        // Splits the int into two 16-bit halves, so -1 counts as 32.
        return CharClassifier.CountBitsInShort((short)A_0) + CharClassifier.CountBitsInShort((short)(A_0 >> 16));
    }
    public static int DecimalDigitValue(char A_0)
    {
        // Does no range check: '7' gives 7, but 'a' gives 49.
        return (A_0 - '0');
    }
    public static int HexDigitValue(char A_0)
    {
        // The mask maps every char to one of the 32 slots without checking that it is a hex digit.
        return (int)CharClassifier.HexDigitValues[(int)A_0 & 31];
    }
    public static bool HasSpaceFlag(WindowStyle A_0)
    {
        // True when bit 2 is set, which the table sets on control codes 1–8, 14–31 and 127.
        return (A_0 & (WindowStyle)2u) != 0;
    }
    public static bool IsNonCjkWide(char A_0)
    {
        // True for any char at U+3000 or above that is outside the three ranges IsHangul checks.
        return A_0 >= 12288 && !CharClassifier.IsHangul(A_0);
    }
    public static WindowStyle GetByteFlags(byte A_0)
    {
        return CharClassifier.CharFlags[A_0];
    }
    public static WindowStyle GetCharFlags(char A_0)
    {
        WindowStyle result;
        // Chars up to U+00FF use the 256-entry table, and the rest fall through to range checks.
        if (A_0 <= 'ÿ')
        {
            result = CharClassifier.CharFlags[A_0];
        }
        else
        {
            result = CharClassifier.GetExtendedCharFlags(A_0);
        }
        return result;
    }
    /// <summary>
    /// Returns a different single bit for each listed code page, or 0 for any other code page. A 0
    /// result makes HasByteFlagMask return false.
    /// </summary>
    public static byte GetCodePageCharSize(int A_0)
    {
        switch (A_0)
        {
        case 932:
            return 32;
        case 936:
        case 949:
        case 950:
            return 64;
        case 1361:
            return 1;
        case 10001:
            return 2;
        case 10002:
            return 4;
        case 10003:
            return 8;
        case 10008:
            return 16;
        default:
            return 0;
        }
    }
    public static WindowStyle GetExtendedCharFlags(char A_0)
    {
        // Working through the checks, below U+FDD0 gives 1, U+FDD0–U+FDEF gives 0, U+FDF0–U+FFEF
        // gives 1, U+FFF9–U+FFFD gives 1, and U+FFF0–U+FFF8, U+FFFE and U+FFFF give 0. No char
        // above U+00FF ever gets the whitespace bit 4.
        if (A_0 < '\ufdd0')
        {
            return (WindowStyle)1u;
        }
        if (A_0 >= '\ufff9' && A_0 <= '\ufffd')
        {
            return (WindowStyle)1u;
        }
        if (A_0 < '\ufdf0')
        {
            return 0u;
        }
        if (A_0 <= '\uffef')
        {
            return (WindowStyle)1u;
        }
        return 0u;
    }
    private static bool IsHangul(char A_0)
    {
        return (A_0 >= '\u3130' && A_0 <= '\u318f')
            || (A_0 >= '\uac00' && A_0 <= '\ud7a3')
            || (A_0 >= '\uffa1' && A_0 <= '\uffdc');
    }
    public static bool HasSurrogateFlag(WindowStyle A_0)
    {
        // The mask is bit 31 plus bit 16, so it is true for every digit and for the letters A–F
        // and a–f, which carry 0x80000008.
        return (A_0 & (WindowStyle)2147483664u) != 0;
    }
    public static char ToHighSurrogate(int A_0)
    {
        // Subtraction binds tighter than the shift, so this is (cp − 0x10000) >> 10. For example,
        // 0x1F600 gives 0x3D, so the result is U+D83D.
        return (char)('\ud800' + (A_0 - 65536 >> 10));
    }
    public static bool HasIdentifierFlags(WindowStyle A_0)
    {
        // The mask is all 24 low bits except 4, 128, 256 and 512.
        return (A_0 & (WindowStyle)16776315u) != 0;
    }
    public static bool HasPunctuationFlag(WindowStyle A_0)
    {
        // Uses the same mask as HasControlCharFlag: all 24 low bits except 4, 256, 1024 and the
        // quote-mark bits 0xE000.
        return (A_0 & (WindowStyle)16718587u) != 0;
    }
    public static bool HasQuoteFlag(WindowStyle A_0)
    {
        return (A_0 & (WindowStyle)900u) != 0;
    }
    public static bool HasBracketFlag(WindowStyle A_0)
    {
        return (A_0 & (WindowStyle)260u) != 0;
    }
    public static bool HasOperatorFlag(WindowStyle A_0)
    {
        return (A_0 & (WindowStyle)772u) != 0;
    }
    public static bool HasLetterFlag(WindowStyle A_0)
    {
        // The mask is 8 | 16, so it matches ASCII letters and digits.
        return (A_0 & (WindowStyle)24u) != 0;
    }
    public static bool HasSeparatorFlag(WindowStyle A_0)
    {
        return (A_0 & (WindowStyle)132u) != 0;
    }
    public static bool HasWordFlag(WindowStyle A_0)
    {
        // The mask is all 24 low bits except the quote-mark bits and 4, 128, 256 and 512.
        return (A_0 & (WindowStyle)16718971u) != 0;
    }
    public static bool HasSymbolFlag(WindowStyle A_0)
    {
        // The mask is all 24 low bits except the quote-mark bits and 1024.
        return (A_0 & (WindowStyle)16718847u) != 0;
    }
    public static bool HasControlCharFlag(WindowStyle A_0)
    {
        return (A_0 & (WindowStyle)16718587u) != 0;
    }
    public static bool HasMarkFlag(WindowStyle A_0)
    {
        // The mask is all 24 low bits except the quote-mark bits and 4, 64, 256 and 512.
        return (A_0 & (WindowStyle)16719035u) != 0;
    }
    public static bool HasNonSpacingFlag(WindowStyle A_0)
    {
        // Within the 256-entry table, bit 30 is set on '%', '-', '>' and ']'.
        return (A_0 & (WindowStyle)1073741824u) != 0;
    }
    public static bool HasNonSpaceFlags(WindowStyle A_0)
    {
        // The mask is all 24 low bits except 4, 256 and 512.
        return (A_0 & (WindowStyle)16776443u) != 0;
    }
    public static bool HasTokenFlags(WindowStyle A_0)
    {
        // The mask is all 24 low bits except 4, 64, 1024 and 2048.
        return (A_0 & (WindowStyle)16774075u) != 0;
    }
    public static bool HasNoFlags(WindowStyle A_0)
    {
        // Ignores the top byte. So CharFlags[0] (0x20000000) and the 0 results from
        // GetExtendedCharFlags both count as having no flags.
        return (A_0 & (WindowStyle)16777215u) == 0;
    }
    public static bool IsHighSurrogate(char A_0)
    {
        return A_0 >= '\ud800' && A_0 < '\udc00';
    }
    public static bool HasByteFlagMask(byte A_0, byte A_1)
    {
        // A zero mask returns false before any table read.
        return A_1 != 0 && CharClassifier.IsHighByteFlagSet(A_0, A_1);
    }
    private static bool IsHighByteFlagSet(byte A_0, byte A_1)
    {
        // Bytes below 128 are false. For example, byte 129 reads entry 1 (102), and with mask 32
        // it gives 102 & 32 = 32, so the result is true.
        return A_0 >= 128 && (byte)(CharClassifier.HighByteFlags[A_0 - 128] & A_1) != 0;
    }
    public static bool IsAsciiLetter(char A_0)
    {
        // The unsigned cast makes chars below 'a' wrap to large values, so only lowercase a–z
        // pass. For example, 'A' gives −32, which becomes 4294967264 and fails.
        return (uint)(A_0 - 'a') <= 25u;
    }
    public static bool IsLowSurrogate(char A_0)
    {
        return A_0 >= '\udc00' && A_0 < '\ue000';
    }
    public static bool IsAsciiUpper(char A_0)
    {
        return A_0 >= 'A' && A_0 <= 'Z';
    }
    public static int GetHexTableValue(int A_0)
    {
        // Returns the listed char as an int for inputs 128–159. Any other input throws
        // IndexOutOfRangeException.
        return CharClassifier.Cp1252HighChars[A_0 - 128];
    }
    public static char ToLowSurrogate(int A_0)
    {
        // No 0x10000 needs subtracting here because 0x10000 is a multiple of 0x400. For example,
        // 0x1F600 & 0x3FF is 0x200, which gives U+DE00.
        return (char)('\udc00' + (A_0 & 1023));
    }
    public static bool HasNoBreakSpaceFlag(WindowStyle A_0)
    {
        // Among chars up to U+00FF, only 0xA0 carries this bit.
        return (A_0 & (WindowStyle)2048u) != 0;
    }
    public static bool HasPrintableFlags(WindowStyle A_0)
    {
        // The mask is all 24 low bits except 2, 4 and 2048.
        return (A_0 & (WindowStyle)16775161u) != 0;
    }
    public static bool HasDigitFlag(WindowStyle A_0)
    {
        return (A_0 & (WindowStyle)16u) != 0;
    }
    public static bool HasQuoteMarkFlags(WindowStyle A_0)
    {
        // Bits 13–15 are set only on '\'', '"' and '`' respectively.
        return (A_0 & (WindowStyle)57344u) != 0;
    }
    public static bool HasBreakFlag(WindowStyle A_0)
    {
        // Bit 29 is set in the table on NUL, tab, line feed, carriage return, '\\', '{' and '}'.
        return (A_0 & (WindowStyle)536870912u) != 0;
    }
    public static bool HasContentFlags(WindowStyle A_0)
    {
        // The mask is all 24 low bits except 4 and 2048.
        return (A_0 & (WindowStyle)16775163u) != 0;
    }
    public static bool HasDelimiterFlags(WindowStyle A_0)
    {
        // Covers '<', '>', '&', '"', '`', '^', '|', '{', '}', '[', ']' and '~', but not '(' or
        // ')'.
        return (A_0 & (WindowStyle)3917120u) != 0;
    }
    public static bool HasTextFlags(WindowStyle A_0)
    {
        // Equals the 24-bit mask minus the HasDelimiterFlags bits, 4 and 2048.
        return (A_0 & (WindowStyle)12858043u) != 0;
    }
    public static char ToAsciiLower(char A_0)
    {
        if (!CharClassifier.IsAsciiUpper(A_0))
        {
            return A_0;
        }
        // Only A–Z are changed, by adding 32, so any other char is returned unchanged.
        return (char)(A_0 + 32);
    }
    public static string TrimWhitespace(string A_0)
    {
        // Null and empty input are returned as they are.
        if (string.IsNullOrEmpty(A_0))
        {
            return A_0;
        }
        int start = 0;
        int end = A_0.Length;
        while (start < end && CharClassifier.HasWhitespaceFlag(CharClassifier.GetCharFlags(A_0[start])))
        {
            start++;
        }
        // An all-whitespace string becomes Empty here, before the backward scan.
        if (start == end)
        {
            return string.Empty;
        }
        // Needs no bounds check, because the forward scan stopped on a non-whitespace char at
        // start, so this loop halts at or before it. Only chars with bit 4 are trimmed, so 0xA0
        // and chars above U+00FF stay.
        while (CharClassifier.HasWhitespaceFlag(CharClassifier.GetCharFlags(A_0[end - 1])))
        {
            end--;
        }
        // When nothing was trimmed, the same instance is returned without allocating.
        if (end - start == A_0.Length)
        {
            return A_0;
        }
        return A_0.Substring(start, end - start);
    }
    public static bool IsSurrogatePairSeparator(char A_0, char A_1)
    {
        // Equivalent to IsNonCjkWide holding for both chars.
        return A_0 >= 12288 && A_1 >= 12288 && !CharClassifier.IsHangul(A_0) && !CharClassifier.IsHangul(A_1);
    }
    public static int ToCodePoint(char A_0, char A_1)
    {
        return ((int)A_0 & 1023) + (((int)A_1 & 1023) << 10) + 65536;
    }
    public static bool HasWhitespaceFlag(WindowStyle A_0)
    {
        return (A_0 & (WindowStyle)4u) != 0;
    }
    public static bool IsCharFlagSet(char A_0)
    {
        // Same as HasWhitespaceFlag(GetCharFlags(c)).
        return (CharClassifier.GetCharFlags(A_0) & (WindowStyle)4u) != 0;
    }
}
/// <summary>
/// The base ReadResult/SetListener throw NotImplementedException, so a subclass that can be read must
/// override the one that gets called.
/// </summary>
internal abstract class SourceNode
{
    /// <summary>
    /// This is the only abstract member, so every concrete subclass must implement it, unlike the
    /// two virtual members below.
    /// </summary>
    [SpecialName]
    internal abstract Codec Flush();
    internal virtual SyncState ReadResult()
    {
        throw new NotImplementedException();
    }
    public virtual void SetListener(IFlushable owner)
    {
        throw new NotImplementedException();
    }
}
