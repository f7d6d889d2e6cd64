/*
 * Orders strings by a per-character rank that ignores letter case. Listed symbols rank by their
 * position in a table, and letters and digits rank above all of them. One shared instance serves
 * every caller.
 */
using System.Collections;

/// <summary>
/// Compares strings character by character, ranking punctuation before digits and letters.
/// </summary>
internal class CharSortComparer : IComparer
{
    public static readonly IComparer Instance;

    private static readonly Hashtable symbolRanks;

    private static readonly int[] symbolOrder;

    static CharSortComparer()
    {
        Instance = new CharSortComparer();
        symbolRanks = new Hashtable();
        // Character codes in ranking order, where each code's position becomes its rank, so the 32
        // entries rank 0 to 31.
        symbolOrder = new int[] { 33, 34, 35, 36, 37, 38, 40, 41, 42, 44, 46, 47, 58, 59, 63, 64, 91, 92, 39, 45, 93, 94, 95, 96, 123, 124, 125, 126, 43, 60, 61, 62 };
        foreach (int symbol in symbolOrder)
        {
            symbolRanks.Add(symbol, symbolRanks.Count);
        }
    }

    private CharSortComparer()
    {
    }

    public int Compare(object x, object y)
    {
        // Reference-equal inputs, including two nulls, compare as equal, and null sorts before any
        // string. A non-string argument throws at the cast below.
        if (x == y)
        {
            return 0;
        }

        if (x == null)
        {
            return -1;
        }

        if (y == null)
        {
            return 1;
        }

        string first = (string)x;
        string second = (string)y;
        int firstLength = first.Length;
        int secondLength = second.Length;
        int firstIndex = 0;
        int secondIndex = 0;
        while (firstIndex < firstLength && secondIndex < secondLength)
        {
            int firstRank = GetRank(first[firstIndex]);
            int secondRank = GetRank(second[secondIndex]);
            if (firstRank != secondRank)
            {
                return firstRank - secondRank;
            }

            firstIndex++;
            secondIndex++;
        }

        // All compared characters matched, so the shorter string sorts first; for example, "ab"
        // against "abc" gives 2 - 3 = -1.
        return firstLength - secondLength;
    }

    private static int GetRank(char ch)
    {
        if (char.IsLetterOrDigit(ch))
        {
            // Lowercasing folds case, and the offset puts '0' at 48 - 48 + 32 = 32, just past the
            // symbols, and 'a' at 97 - 48 + 32 = 81.
            return char.ToLower(ch) - 48 + symbolRanks.Count;
        }

        object rank = symbolRanks[(int)ch];
        if (rank == null)
        {
            // Characters in neither group share rank 0 with the table's first entry.
            return 0;
        }

        return (int)rank;
    }
}
