/*
 * Orders strings by comparing each character's rank instead of its code. The static constructor
 * fills SymbolRanks so that each listed code ranks by its position in Symbols, and GetRank places
 * letters and digits after every listed symbol, ignoring case. Compare walks both strings in step
 * and returns the first rank difference, or else the length difference. Because the constructor is
 * private, the shared Instance is the only comparer.
 */
using System;
using System.Collections;

internal class SymbolOrderComparer : IComparer {
    public static readonly IComparer Instance;

    /// <summary>
    /// Maps a boxed int character code to its position in Symbols. Its Count, 32 once filled, is
    /// the offset that puts letters and digits after every symbol.
    /// </summary>
    private static readonly Hashtable SymbolRanks;

    private static readonly int[] Symbols;

    private static int GetRank(char value)
	{
        object index = null;
        if (char.IsLetterOrDigit(value))
        {
            // For example, 'A' and 'a' both give 'a' - '0' + 32 = 49 + 32 = 81, 'b' gives 82, and
            // digits land at 32 to 41.
            return char.ToLower(value) - '0' + SymbolRanks.Count;
        }

        index = SymbolRanks[(int)value];
        if (index == null)
        {
            // Characters that are not letters, digits or listed codes get 0, the first entry's
            // rank, so they compare equal to it.
            return 0;
        }

        return (int)index;
    }

    static SymbolOrderComparer()
    {
        Instance = new SymbolOrderComparer();
        SymbolRanks = new Hashtable();
        // Array order, not numeric value, sets each rank: 33 ranks 0 and the last entry, 62, ranks
        // 31. Entries must stay distinct because Hashtable.Add throws on a duplicate key.
        Symbols = new int[]
        {
            33,
            34,
            35,
            36,
            37,
            38,
            40,
            41,
            42,
            44,
            46,
            47,
            58,
            59,
            63,
            64,
            91,
            92,
            39,
            45,
            93,
            94,
            95,
            96,
            123,
            124,
            125,
            126,
            43,
            60,
            61,
            62
        };

        int[] array = SymbolOrderComparer.Symbols;
        for (int i = 0; i < array.Length; i++)
        {
            int key = array[i];
            SymbolOrderComparer.SymbolRanks.Add(key, SymbolOrderComparer.SymbolRanks.Count);
        }
    }

    private SymbolOrderComparer()
    {
    }

    public int Compare(object x, object y) {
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

        // Non-string arguments throw InvalidCastException here. A null x sorts before a non-null
        // y, and two nulls return 0 above.
        string text = (string)x;
        string text2 = (string)y;
        int length = text.Length;
        int length2 = text2.Length;
        int i = 0;
        int j = 0;
        while (i < length && j < length2)
        {
            int num = SymbolOrderComparer.GetRank(text[i]);
            int num2 = SymbolOrderComparer.GetRank(text2[j]);
            if (num != num2)
            {
                // For example, "abc" against "ABD" ties at 81 and 82, then returns 83 - 84 = -1.
                return num - num2;
            }

            i++;
            j++;
        }

        // Reached when the shorter string matches the longer one by rank: "ab" against "abc"
        // returns 2 - 3 = -1, while "A" against "a" returns 0.
        return length - length2;
    }
}
