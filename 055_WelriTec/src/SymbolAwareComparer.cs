using System;
using System.Collections;

/// <summary>
/// Compares strings character by character; symbols sort in a fixed order
/// before letters and digits, and ties are broken by length.
/// </summary>
internal class SymbolAwareComparer : IComparer
{
    public static readonly IComparer Instance;

    /// <summary>
    /// Maps a symbol's character code to its position in the sort order.
    /// </summary>
    private static readonly Hashtable symbolOrder;

    /// <summary>
    /// Symbols in their sort order.
    /// </summary>
    private static readonly int[] symbols;

    static SymbolAwareComparer()
    {
        Instance = new SymbolAwareComparer();
        symbolOrder = new Hashtable();
        symbols = new[]
                  {
                      33, 34, 35, 36, 37, 38, 40, 41, 42, 44,
                      46, 47, 58, 59, 63, 64, 91, 92, 39, 45,
                      93, 94, 95, 96, 123, 124, 125, 126, 43, 60,
                      61, 62
                  };

        foreach (int code in symbols)
            symbolOrder.Add(code, symbolOrder.Count);
    }

    private SymbolAwareComparer()
    {
    }

    public int Compare(object a, object b)
    {
        if (a == b)
            return 0;

        if (a == null)
            return -1;

        if (b == null)
            return 1;

        string text1 = (string)a;
        string text2 = (string)b;
        int nA = text1.Length;
        int nB = text2.Length;
        int i = 0;
        int j = 0;

        while (i < nA && j < nB)
        {
            int v1 = GetCharRank(text1[i]),
                v2 = GetCharRank(text2[j]);

            if (v1 != v2)
                return v1 - v2;

            i++;
            j++;
        }

        return nA - nB;
    }

    /// <summary>
    /// Returns the sort rank of a character. Letters and digits rank after
    /// all symbols; other characters rank 0.
    /// </summary>
    private static int GetCharRank(char ch)
    {
        if (char.IsLetterOrDigit(ch))
            return char.ToLower(ch) - '0' + symbolOrder.Count;

        object stored = symbolOrder[(int)ch];

        if (stored == null)
            return 0;

        return (int)stored;
    }
}
