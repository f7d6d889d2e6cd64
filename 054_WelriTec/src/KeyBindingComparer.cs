/*
 * Orders KeyEntry items by comparing the values their GetSortKey methods return.
 */
using System;
using System.Collections.Generic;

internal class KeyBindingComparer : IComparer<KeyEntry>
{
    public int Compare(KeyEntry x, KeyEntry y)
    {
        KeyEntry first = x;
        KeyEntry second = y;
        return first.GetSortKey().CompareTo(second.GetSortKey());
    }
}
