/*
 * Supports Unicode normalization of single UTF-16 chars. Canonical combining classes and canonical
 * pair composition come from two-level paged tables indexed by a char's high and low byte. Hangul
 * syllables are composed and decomposed arithmetically from jamo offsets. A sorted equivalence
 * table maps some chars to replacement strings.
 */
using System.Text;

internal partial class CharNormalizer
{
    /// <summary>
    /// NCount is VCount * TCount (21 * 28 = 588) and SCount is LCount * NCount (19 * 588 = 11172).
    /// </summary>
    private const int SBase = 0xAC00, LBase = 0x1100, VBase = 0x1161, TBase = 0x11A7,
        LCount = 19, VCount = 21, TCount = 28, NCount = 588, SCount = 11172;
    private static readonly uint[][] combiningClassPages;
    private static readonly uint[] combiningClassIndex;
    private static readonly uint[][] compositionPages;
    private static readonly uint[] compositionIndex;
    private static readonly ushort[][] singleFirstTable;
    private static readonly ushort[][] singleSecondTable;
    private static readonly ushort[][] pairTable;
    private static readonly ushort singleFirstStart, singleSecondStart, pairSecondStart;
    private static readonly string[] Voc;
    /// <summary>
    /// Flat pairs of (char code, index into Voc), which must be sorted by code for the binary
    /// search.
    /// </summary>
    private static readonly int[] Eqv;

    /// <summary>
    /// Binary search over the pairs, returning -1 when the char is absent; once n reaches min, the
    /// one remaining candidate has just been checked.
    /// </summary>
    private static int Equiv(char c)
    {
        var min = 0;
        var max = Eqv.Length / 2;
        int n, p;
        while (true)
        {
            n = (min + max) / 2;
            p = (char)Eqv[n * 2];
            if (c == p)
                return Eqv[n * 2 + 1];
            if (n == min)
                return -1;
            if (c < p)
                max = n;
            else
                min = n;
        }
    }

    internal static string Equivalent(char c)
    {
        var eq = Equiv(c);
        return eq != -1 ? Voc[eq] : c.ToString();
    }

    internal static int GetCombiningClass(char c)
    {
        // The high byte picks a page and the low byte an entry; a negative page number means class
        // 0.
        int page = c >> 8, low = c & 255, v = (int)combiningClassIndex[page];
        return v > -1 ? (int)combiningClassPages[v][low] : 0;
    }

    private static int CompositionIndex(char c)
    {
        // Chars beyond the index table have no composition entry.
        if (c >> 8 >= compositionIndex.Length)
            return -1;
        var page = (int)compositionIndex[c >> 8];
        return page != -1 ? (int)compositionPages[page][c & 255] : -1;
    }

    /// <summary>
    /// Index ranges, in order: pairTable rows, then pairTable columns, then chars with one partner
    /// as first, then one partner as second; returns the composite or -1.
    /// </summary>
    internal static int ComposePair(char first, char second)
    {
        var result = -1;
        var firstIndex = CompositionIndex(first);
        var secondIndex = CompositionIndex(second);

        if (firstIndex >= singleFirstStart && firstIndex < singleSecondStart)
        {
            if (second == singleFirstTable[firstIndex - singleFirstStart][0])
                result = singleFirstTable[firstIndex - singleFirstStart][1];
            else
                result = -1;
        }

        if (result == -1)
        {
            secondIndex = CompositionIndex(second);
            if (secondIndex >= singleSecondStart)
            {
                if (first == singleSecondTable[secondIndex - singleSecondStart][0])
                    result = singleSecondTable[secondIndex - singleSecondStart][1];
                else
                    result = -1;
            }
        }

        if (result != -1)
            return result;
        if (firstIndex < 0 || firstIndex >= pairSecondStart)
            return result;
        if (secondIndex < pairSecondStart || secondIndex >= singleFirstStart)
            return result;

        var row = pairTable[firstIndex];
        if (secondIndex - pairSecondStart >= row.Length)
            return result;
        var composed = (char)row[secondIndex - pairSecondStart];
        // A zero cell marks a pair that does not compose.
        return composed == 0 ? -1 : composed;
    }

    /// <summary>
    /// LV example: 0x1100 + 0x1161 gives l=0, v=0, so 0xAC00; adding trailing 0x11A8 gives t=1, so
    /// 0xAC01.
    /// </summary>
    internal static int ComposeHangul(char first, char second)
    {
        var l = first - LBase;
        if (0 <= l && l < LCount)
        {
            var v = second - VBase;
            if (0 <= v && v < VCount)
                return SBase + (l * VCount + v) * TCount;
        }

        var s = first - SBase;
        if (0 > s || s >= SCount || s % TCount != 0)
            return -1;
        var t = second - TBase;
        // t must exceed 0 because TBase itself is not a trailing consonant.
        if (0 >= t || t >= TCount)
            return -1;
        return first + t;
    }

    /// <summary>
    /// Example: 0xAC01 gives s=1, so 0x1100, 0x1161, 0x11A8.
    /// </summary>
    internal static string DecomposeHangul(char c)
    {
        var s = c - SBase;
        if (s < 0 || s >= SCount)
            return c.ToString();

        var sb = new StringBuilder();
        var l = LBase + s / NCount;
        var v = VBase + s % NCount / TCount;
        var t = TBase + s % TCount;
        sb.Append((char)l);
        sb.Append((char)v);
        if (t != TBase)
            sb.Append((char)t);
        return sb.ToString();
    }

    internal static bool IsHangulSyllable(char c)
    {
        // Bounds are SBase and SBase + SCount - 1.
        return c >= 44032 && c <= 55215;
    }
}
