/*
 * Keeps two integer-keyed string dictionaries in a per-thread singleton reached through Instance;
 * callers fill and read them directly, and ContainsValue searches only the primary one.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal class StringTable
{
    #region properties and members

    /// <summary>
    /// Each thread gets its own table, created on first Instance access, so entries added on one
    /// thread are not seen on another.
    /// </summary>
    [ThreadStatic]
    private static StringTable instance;
    private Dictionary<int, string> primaryStrings;
    private Dictionary<int, string> secondaryStrings;

    #endregion

    private StringTable()
    {
        primaryStrings = new Dictionary<int, string>();
        secondaryStrings = new Dictionary<int, string>();
    }

    #region accessors

    internal static StringTable Instance
    {
        get { return instance ?? (instance = new StringTable()); }
    }

    internal Dictionary<int, string> PrimaryStrings
    {
        get { return primaryStrings; }
    }

    internal Dictionary<int, string> SecondaryStrings
    {
        get { return secondaryStrings; }
    }

    #endregion

    #region accesory functions

    internal bool ContainsValue(string FontName)
    {
        // Linear scan that compares values and ignores keys.
        IDictionaryEnumerator FontEnumerator = primaryStrings.GetEnumerator();
        while (FontEnumerator.MoveNext())
            if (FontEnumerator.Value.Equals(FontName))
                return true;
        return false;
    }
    #endregion
}
