/*
 * Keeps one instance per thread, created lazily on first access through Instance and holding two
 * int-keyed string dictionaries that callers fill and read directly. Because the field is
 * ThreadStatic, entries added on one thread are not seen on another. ContainsUnitName scans the
 * values of UnitNames only.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using Image = System.Drawing.Image;
using System.Drawing.Imaging;

internal class UnitNameCache
{
    [ThreadStatic]
    private static UnitNameCache instance;
    private Dictionary<int, string> unitNames;
    private Dictionary<int, string> unitCodes;

    private UnitNameCache()
    {
        unitNames = new Dictionary<int, string>();
        unitCodes = new Dictionary<int, string>();
    }

    internal static UnitNameCache Instance
    {
        get
        {
            if (instance == null)
                instance = new UnitNameCache();

            return instance;
        }
    }

    internal Dictionary<int, string> UnitNames
    {
        get { return unitNames; }
    }

    internal Dictionary<int, string> UnitCodes
    {
        get { return unitCodes; }
    }

    /// <summary>
    /// Linear scan over values, not keys, so the cost grows with the number of entries; it stops at
    /// the first match.
    /// </summary>
    internal bool ContainsUnitName(string unitName)
    {
        bool IsMissed = false;
        IDictionaryEnumerator enumerator = unitNames.GetEnumerator();
        while (enumerator.MoveNext())
        {
            if (enumerator.Value.Equals(unitName))
            {
                IsMissed = true;
                break;
            }
        }
        return IsMissed;
    }

}
