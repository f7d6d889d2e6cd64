/*
 * Orders values with nulls first, then by length, then by content, so "b" sorts before "aa". The
 * non-generic Compare uses ordinal order on ToString text. The generic Compare compares
 * upper-cased text, so equal-length strings that differ only in case count as equal there.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal class LengthFirstStringComparer : IComparer, IComparer<string>
{
    public LengthFirstStringComparer()
    {
    }

    public int Compare(object x, object y)
    {
        if (x == null)
        {
            return y == null ? 0 : -1;
        }

        if (y == null)
        {
            return 1;
        }

        string left = x.ToString();
        string right = y.ToString();
        int result = left.Length - right.Length;
        if (result != 0)
        {
            return result;
        }

        return StringComparer.Ordinal.Compare(left, right);
    }

    public int CompareIgnoreCase(string x, string y)
    {
        if (x == null)
        {
            return y == null ? 0 : -1;
        }

        if (y == null)
        {
            return 1;
        }

        int result = x.Length - y.Length;
        if (result != 0)
        {
            return result;
        }

        return StringComparer.Ordinal.Compare(x.ToUpper(), y.ToUpper());
    }

    int IComparer<string>.Compare(string x, string y)
    {
        return this.CompareIgnoreCase(x, y);
    }
}
