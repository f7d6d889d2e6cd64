/*
 * Provides Unicode normalization helpers: it looks up canonical combining classes, composes
 * character pairs and maps compatibility strings from shared static tables, and does Hangul
 * composition and decomposition by arithmetic. GetCompositionIndex supplies the class index that
 * ComposePair uses to pick a table.
 */
using System;
using System.Text;

internal partial class HangulComposer
{
    /// <summary>
    /// These are the Unicode Hangul syllable algorithm constants: syllable base, leading, vowel and
    /// trailing jamo bases and counts.
    /// </summary>
    private const int SBase = 0xAC00;
    private const int LBase = 0x1100;
    private const int VBase = 0x1161;
    private const int TBase = 0x11A7;
    private const int LCount = 19;
    private const int VCount = 21;
    private const int TCount = 28;
    private const int NCount = VCount * TCount; // 588
    private const int SCount = LCount * NCount; // 11172

    private static readonly UInt32[][] combiningClassTable;
    private static readonly UInt32[] combiningClassTableOffset;
    private static readonly UInt32[][] compositionIndexTable;
    private static readonly UInt32[] compositionIndexTableOffset;

    private static readonly UInt16[][] singleFirstTable;
    private static readonly UInt16[][] singleSecondTable;
    private static readonly UInt16[][] pairTable;

    private static readonly UInt16 singleFirstStart;
    private static readonly UInt16 singleSecondStart;
    private static readonly UInt16 pairSecondStart;

    private static readonly string[] compatibilityStrings;
    private static readonly int[] compatibilityMappingTable;

    /// <summary>
    /// Binary search over the table read as (char, index) pairs sorted by char, with a half-open
    /// range of pairs; with 3 pairs, mid is 1, then 2, and returns -1 once mid equals left without
    /// a match.
    /// </summary>
    static int GetCompatibilityIndex(char c)
    {
        var left = 0;
        var right = compatibilityMappingTable.Length / 2;

        while (true)
        {
            var mid = (left + right) / 2;
            var midChar = (char)compatibilityMappingTable[mid * 2];

            if (c == midChar)
                return compatibilityMappingTable[mid * 2 + 1];
            if (mid == left)
                return -1;
            if (c > midChar)
                left = mid;
            else
                right = mid;
        }
    }

    internal static string GetCompatibilityString(char c)
    {
        var index = GetCompatibilityIndex(c);

        if (index != -1)
            return compatibilityStrings[index];
        else
            return c.ToString();
    }

    /// <summary>
    /// Two-level lookup: the high byte selects a 256-entry page through the offset table, and the
    /// low byte indexes into that page.
    /// </summary>
    internal static int GetCombiningClass(char y)
    {
        byte hi = (byte)((int)y >> 8);
        byte lo = (byte)((int)y & 0xff);
        int index = (int)combiningClassTableOffset[hi];

        // An offset that reads as negative after the int cast means the page has no entry, so the
        // class is 0.
        if (index < 0)
            return 0;

        return (int)combiningClassTable[index][lo];
    }

    /// <summary>
    /// Uses the same high-byte/low-byte paging as GetCombiningClass, returning -1 past the offset
    /// table or for a page marked -1.
    /// </summary>
    private static int GetCompositionIndex(char y)
    {
        int cp = (int)y;

        if ((cp >> 8) >= compositionIndexTableOffset.Length)
            return -1;

        int index = (int)compositionIndexTableOffset[cp >> 8];
        if (index == -1)
            return -1;

        return (int)compositionIndexTable[index][cp & 0xff];
    }

    internal static int ComposePair(char first, char second)
    {
        int result = -1;
        int firstIndex = GetCompositionIndex(first);
        int secondIndex = GetCompositionIndex(second);

        // The index splits into ranges: [singleFirstStart, singleSecondStart) holds chars that
        // compose only as first with one partner; entry[0] is that partner and entry[1] is the
        // result.
        if (firstIndex >= singleFirstStart && firstIndex < singleSecondStart)
        {
            UInt16[] entry = singleFirstTable[firstIndex - singleFirstStart];
            result = second == entry[0] ? entry[1] : -1;
        }

        if (result == -1 && secondIndex >= singleSecondStart)
        {
            UInt16[] entry = singleSecondTable[secondIndex - singleSecondStart];
            result = first == entry[0] ? entry[1] : -1;
        }

        if (result != -1)
            return result;

        // The pair table is used only when first's index is a row below pairSecondStart and
        // second's index lies in [pairSecondStart, singleFirstStart).
        if (firstIndex < 0 || firstIndex >= pairSecondStart)
            return result;
        if (secondIndex < pairSecondStart || secondIndex >= singleFirstStart)
            return result;

        UInt16[] row = pairTable[firstIndex];
        if (secondIndex - pairSecondStart >= row.Length)
            return result;

        char composed = (char)row[secondIndex - pairSecondStart];
        // A zero cell means the pair does not compose.
        return composed == 0 ? -1 : composed;
    }

    internal static int ComposeJamo(char first, char second)
    {
        // For a leading and vowel jamo pair, U+1100 with U+1161 gives 0xAC00 + (0 * 21 + 0) * 28 =
        // 0xAC00.
        int lIndex = first - LBase;
        if (lIndex >= 0 && lIndex < LCount)
        {
            int vIndex = second - VBase;
            if (vIndex >= 0 && vIndex < VCount)
                return SBase + (lIndex * VCount + vIndex) * TCount;
        }

        int sIndex = first - SBase;
        // Only a syllable with no trailing consonant, where sIndex % 28 is 0, can take one.
        if (sIndex < 0 || sIndex >= SCount || sIndex % TCount != 0)
            return -1;

        int tIndex = second - TBase;
        // A tIndex of 0 is rejected because TBase is not a trailing jamo; 0xAC00 with U+11A8 gives
        // 0xAC01.
        if (tIndex <= 0 || tIndex >= TCount)
            return -1;

        return first + tIndex;
    }

    internal static string DecomposeSyllable(char y)
    {
        int sIndex = y - SBase;
        if (sIndex < 0 || sIndex >= SCount)
            return y.ToString();

        var sb = new StringBuilder();
        // For U+AC01, sIndex is 1, so the result is U+1100, U+1161 and then U+11A8.
        int l = LBase + sIndex / NCount;
        int v = VBase + sIndex % NCount / TCount;
        int t = TBase + sIndex % TCount;
        sb.Append((char)l);
        sb.Append((char)v);
        // The trailing jamo is added only when it is not TBase itself.
        if (t != TBase)
            sb.Append((char)t);
        return sb.ToString();
    }

    internal static bool IsSyllable(char y)
    {
        return y >= SBase && y <= 0xD7AF;
    }
}
