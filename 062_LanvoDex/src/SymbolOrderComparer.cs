/*
 * Orders strings one character at a time by a rank. Listed punctuation codes rank by their
 * position in the symbols table, from 0 to 31, and letters and digits rank above all of them
 * without regard to case.
 */
using System;

#pragma warning disable 1591 // Missing XML comment for publicly visible type or member

/// <summary>
/// Compares strings character by character, ranking punctuation by a fixed order
/// ahead of letters and digits.
/// </summary>
class SymbolOrderComparer : System.Collections.IComparer
{
    static readonly public System.Collections.IComparer Instance = new SymbolOrderComparer();
    static readonly System.Collections.Hashtable symbolRanks;
    static readonly int[] symbols;

    static SymbolOrderComparer()
    {
        symbolRanks = new System.Collections.Hashtable();
        symbols = new int[] { 33, 34, 35, 36, 37, 38, 40, 41, 42, 44, 46, 47, 58, 59, 63, 64, 91, 92, 39, 45, 93, 94, 95, 96, 123, 124, 125, 126, 43, 60, 61, 62 };
        foreach (int b in symbols)
            symbolRanks.Add(b, symbolRanks.Count);
    }

    private SymbolOrderComparer()
    {
    }

    public int Compare(object x, object y)
    {
        // A null string sorts before any other, and when one string is a prefix of the other, the
        // shorter one comes first.
        if (x == y)
            return 0;
        if (x == null)
            return -1;
        if (y == null)
            return 1;

        string first = (string)x;
        string second = (string)y;
        int len1 = first.Length;
        int len2 = second.Length;
        for (int i = 0; i < len1 && i < len2; i++)
        {
            int rank1 = GetRank(first[i]);
            int rank2 = GetRank(second[i]);
            if (rank1 != rank2)
                return rank1 - rank2;
        }
        return len1 - len2;
    }

    private static int GetRank(char c)
    {
        // Ranks start at 32 for '0', and 'a' and 'A' both give 97 - 48 + 32 = 81. Characters that
        // are neither listed nor letters or digits get 0, which ties them with the first listed
        // symbol.
        if (char.IsLetterOrDigit(c))
            return char.ToLower(c) - 48 + symbolRanks.Count;
        object rank = symbolRanks[(int)c];
        if (rank == null)
            return 0;
        return (int)rank;
    }
}

#pragma warning restore 1591
