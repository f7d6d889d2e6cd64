/*
 * Orders strings for sorting through the shared Instance: Normalize ranks 32 listed symbols by
 * list position and places case-folded letters and digits above them, and Compare walks both
 * strings in step, returning the first rank difference or, for a prefix, the length difference.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 比较含有符号的字符串
/// </summary>
internal class SymbolComparer : IComparer
{
    /// <summary>
    /// 比较字符串
    /// </summary>
    public static readonly IComparer Instance;

    /// <summary>
    /// 存储符号字符和其排序序号的键值对
    /// </summary>
    static readonly Hashtable ahch;

    /// <summary>
    /// 存储符号字符的数组
    /// </summary>
    static readonly int[] ahci;

    static SymbolComparer()
    {
        Instance = new SymbolComparer();
        ahch = new Hashtable();
        ahci = new int[]{'!', '"', '#', '$', '%', '&', '(', ')', '*', ',', '.', '/', ':', ';', '?', '@', '[', '\\', '\'', '-', ']', '^', '_', '`', '{', '|', '}', '~', '+', '<', '=', '>' };
        foreach (int i in ahci)
        {
            // Rank is the count before insertion, so '!' gets 0 and '>' gets 31.
            ahch.Add(i, ahch.Count);
        }
    }

    private SymbolComparer()
    {

    }

    /// <summary>
    /// IComparer的实现方法,用来比较两字符串的大小
    /// </summary>
    /// <returns>The compare.</returns>
    /// <param name="A_0">The 0th value.</param>
    /// <param name="A_1">The 1th value.</param>
    public int Compare(object A_0, object A_1)
    {
        // Same reference or two nulls give 0, and null sorts before any string.
        if (A_0 == A_1)
            return 0;
        if (A_0 == null)
            return -1;
        if (A_1 == null)
            return 1;

        var l = (string)A_0;
        var r = (string)A_1;
        var m = l.Length;
        var n = r.Length;
        var i = 0;
        var j = 0;
        while (i < m && j < n)
        {
            var x = Normalize(l[i]);
            var y = Normalize(r[j]);
            if (x != y)
                return x - y;
            i++;
            j++;
        }
        return m - n;
    }


    /// <summary>
    /// Normalize the specified A_0.
    /// </summary>
    /// <param name="A_0">The 0th value.</param>
    static int Normalize(char A_0)
    {
        if (!char.IsLetterOrDigit(A_0))
        {
            object o = ahch[(int)A_0];
            // Unlisted symbols such as a space share rank 0 with '!'.
            if (o == null)
                return 0;
            return (int)o;
        }
        // '0' becomes 32 and both 'a' and 'A' become 81; "a-b" against "a_b" gives 19 - 22 = -3.
        return char.ToLower(A_0) - 48 + ahch.Count;
    }
}
