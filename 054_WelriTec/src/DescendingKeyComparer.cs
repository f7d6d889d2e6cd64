/*
 * Sorts KeyedItem values by descending key: comparing y's key to x's puts 5 before 3.
 */
using System;
using System.Collections.Generic;

internal class DescendingKeyComparer : System.Collections.Generic.IComparer<KeyedItem>
{
    public int Compare(KeyedItem x, KeyedItem y)
    {
        KeyedItem first = x;
        KeyedItem second = y;
        return second.GetKey().CompareTo(first.GetKey());
    }
}
