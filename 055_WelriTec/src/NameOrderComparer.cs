/*
 * Ranks strings by their 1-based position in a fixed table built once by the static constructor
 * and shared by all instances. Names missing from the table rank after every listed name, and two
 * missing names are ordered with string.CompareTo. Compare only reads the table after
 * construction.
 */
using System;
using System.Collections;

/// <summary>
/// Orders names by their position in a fixed list; names outside the list
/// come last and are ordered among themselves alphabetically.
/// </summary>
internal class NameOrderComparer : IComparer
{
    /// <summary>
    /// Maps each listed name to its 1-based position; Compare uses it as the sort key.
    /// </summary>
    private static readonly SortedList orderTable;
    /// <summary>
    /// Read only by the static constructor to fill orderTable; its array order defines the ranking.
    /// </summary>
    private static readonly string[] orderedNames;

    static NameOrderComparer()
    {
        orderedNames = new string[]
        {
            WelriTec.BookmarkStart.b("", 14), WelriTec.BookmarkStart.b("", 14), WelriTec.BookmarkStart.b("", 14),
            WelriTec.BookmarkStart.b("", 14), WelriTec.BookmarkStart.b("", 14), WelriTec.BookmarkStart.b("", 14),
            WelriTec.BookmarkStart.b("", 14), WelriTec.BookmarkStart.b("", 14), WelriTec.BookmarkStart.b("", 14),
            WelriTec.BookmarkStart.b("", 14), WelriTec.BookmarkStart.b("", 14), WelriTec.BookmarkStart.b("", 14),
            WelriTec.BookmarkStart.b("", 14), WelriTec.BookmarkStart.b("", 14), WelriTec.BookmarkStart.b("", 14),
            WelriTec.BookmarkStart.b("", 14), WelriTec.BookmarkStart.b("", 14), WelriTec.BookmarkStart.b("", 14),
            WelriTec.BookmarkStart.b("", 14), WelriTec.BookmarkStart.b("", 14), WelriTec.BookmarkStart.b("", 14),
            WelriTec.BookmarkStart.b("", 14), WelriTec.BookmarkStart.b("", 14), WelriTec.BookmarkStart.b("", 14),
            WelriTec.BookmarkStart.b("", 14), WelriTec.BookmarkStart.b("", 14), WelriTec.BookmarkStart.b("", 14),
            WelriTec.BookmarkStart.b("", 14), WelriTec.BookmarkStart.b("", 14), WelriTec.BookmarkStart.b("", 14),
            WelriTec.BookmarkStart.b("", 14), WelriTec.BookmarkStart.b("", 14), WelriTec.BookmarkStart.b("", 14),
            WelriTec.BookmarkStart.b("", 14), WelriTec.BookmarkStart.b("", 14), WelriTec.BookmarkStart.b("", 14),
            WelriTec.BookmarkStart.b("", 14), WelriTec.BookmarkStart.b("", 14), WelriTec.BookmarkStart.b("", 14),
            WelriTec.BookmarkStart.b("", 14), WelriTec.BookmarkStart.b("", 14), WelriTec.BookmarkStart.b("", 14),
            WelriTec.BookmarkStart.b("", 14), WelriTec.BookmarkStart.b("", 14), WelriTec.BookmarkStart.b("", 14),
            WelriTec.BookmarkStart.b("", 14), WelriTec.BookmarkStart.b("", 14), WelriTec.BookmarkStart.b("", 14),
            WelriTec.BookmarkStart.b("", 14), WelriTec.BookmarkStart.b("", 14), WelriTec.BookmarkStart.b("", 14),
            WelriTec.BookmarkStart.b("", 14), WelriTec.BookmarkStart.b("", 14), WelriTec.BookmarkStart.b("", 14),
            WelriTec.BookmarkStart.b("", 14), WelriTec.BookmarkStart.b("", 14), WelriTec.BookmarkStart.b("", 14),
            WelriTec.BookmarkStart.b("", 14), WelriTec.BookmarkStart.b("", 14), WelriTec.BookmarkStart.b("", 14),
            WelriTec.BookmarkStart.b("", 14)
        };
        // SortedList.Add throws ArgumentException on a duplicate key, so the listed names must be
        // distinct for the type to initialise.
        orderTable = new SortedList();
        int order = 0;
        foreach (string name in orderedNames)
        {
            // Incrementing before Add makes the first name position 1, the second 2, and so on.
            order = order + 1;
            orderTable.Add(name, order);
        }
    }

    public int Compare(object x, object y)
    {
        string first = (string)x;
        string second = (string)y;
        // The SortedList indexer returns null for a key it does not hold, which marks an unlisted
        // name.
        object firstOrder = orderTable[first];
        object secondOrder = orderTable[second];
        // int.MaxValue stands for unlisted because no real position comes near it. For example,
        // position 3 against an unlisted name compares 3 with int.MaxValue, so the listed name
        // sorts first.
        int firstIndex = firstOrder != null ? (int)firstOrder : int.MaxValue;
        int secondIndex = secondOrder != null ? (int)secondOrder : int.MaxValue;
        if (firstIndex == int.MaxValue && secondIndex == int.MaxValue)
        {
            // Both names are unlisted, so their equal sentinels cannot order them; the strings'
            // own comparison decides instead.
            return first.CompareTo(second);
        }
        return firstIndex.CompareTo(secondIndex);
    }
}
