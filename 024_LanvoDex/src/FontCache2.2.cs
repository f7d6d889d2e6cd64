/*
 * Groups CacheKey objects into sublists whose members match under the key's
 * __n5feceb66ffc86f38d952786c test against the sublist's first value, so Intern can hand back an
 * existing representative for a matching key. Lookups scan the sublists in order, and a sublist
 * emptied by Remove is dropped. Two font tables sit beside the groups and are cleared only by
 * ResetCaches(true): a font-to-index map created on first request and a font-to-bytes map.
 */
using System;

using System.Collections.Generic;
using System.Drawing;

internal class FontCache2
{
    /// <summary>
    /// Each dictionary maps a key to itself; its first value is the representative that new keys
    /// are matched against.
    /// </summary>
    private List<Dictionary<object, object>> subLists;
    private Dictionary<Font, Int32> fontIndices;
    private Dictionary<Font, Byte[]> fontData;
    internal FontCache2()
    {
        subLists = new List<Dictionary<object, object>>();
        fontData = new Dictionary<Font, Byte[]>();
    }

    private Dictionary<object, object> this[int index]
    {
        get
        {
            return subLists[index];
        }
    }

    internal Dictionary<Font, Int32> GetFontIndices()
    {
        if (fontIndices == null)
        {
            fontIndices = new Dictionary<Font, Int32>();
        }
        return fontIndices;
    }

    internal Dictionary<Font, Byte[]> GetFontData()
    {
        return fontData;
    }

    /// <summary>
    /// Returns the representative of the group the key matches, or null when no group matches and a
    /// new one is started; the key joins the group unless already present. Example: Intern(a) on an
    /// empty cache returns null and creates {a}; a later Intern(b), with b matching a, returns a
    /// and stores b beside it.
    /// </summary>
    public CacheKey Intern(CacheKey key)
    {
        CacheKey core = null;
        Dictionary<object, object> sublist = FindSubList(key);
        if (sublist == null)
        {
            sublist = NewSubList();
        }
        else if (sublist.Count > 0)
        {
            core = GetFirstKey(sublist);
        }
        if (!sublist.ContainsKey(key))
        {
            sublist.Add(key, key);
        }
        return core;
    }

    /// <summary>
    /// True when any group matches, even if this exact key was never added.
    /// </summary>
    public bool Contains(CacheKey key)
    {
        if (key == null)
        {
            return false;
        }
        return !(FindSubList(key) == null);
    }

    public int CountEntries(CacheKey key)
    {
        int size = 0;
        if (key == null)
        {
            return size;
        }
        Dictionary<object, object> sublist = FindSubList(key);
        if (sublist != null)
        {
            size = sublist.Count;
        }
        return size;
    }

    /// <summary>
    /// Only this exact key leaves its group; an emptied group is discarded so later keys cannot
    /// match it.
    /// </summary>
    public void Remove(CacheKey key)
    {
        if (key == null)
        {
            return;
        }
        Dictionary<object, object> sublist = FindSubList(key);
        if (sublist != null)
        {
            sublist.Remove(key);
            if (sublist.Count == 0)
            {
                RemoveSubList(sublist);
            }
        }
    }

    /// <summary>
    /// Leaves the font tables intact.
    /// </summary>
    public void Clear()
    {
        ResetCaches(false);
    }

    public void ResetCaches(bool clearFontTables)
    {
        if (subLists != null)
        {
            for (int i = 0; i < subLists.Count; i++)
            {
                Dictionary<object, object> sublist = subLists[i];
                sublist.Clear();
            }
            subLists.Clear();
        }

        if (clearFontTables)
        {
            if (fontIndices != null)
            {
                fontIndices.Clear();
            }

            if (fontData != null)
            {
                fontData.Clear();
            }
        }
    }

    private Dictionary<object, object> NewSubList()
    {
        Dictionary<object, object> sublist = new Dictionary<object, object>();
        subLists.Add(sublist);
        return sublist;
    }

    private Dictionary<object, object> FindSubList(CacheKey key)
    {
        Dictionary<object, object> result = null;

        if (key == null)
        {
            return result;
        }

        // Groups are tested in list order and the first match wins; an empty group met on the way
        // is taken out of subLists.
        for (int i = 0; i < subLists.Count; i++)
        {
            Dictionary<object, object> sublist = subLists[i];
            if (sublist.Count > 0)
            {
                CacheKey core = GetFirstKey(sublist);
                if (core != null && key.__n5feceb66ffc86f38d952786c(core))
                {
                    result = sublist;
                    break;
                }
            }
            else
            {
                RemoveSubList(sublist);
            }

        }

        return result;
    }

    private void RemoveSubList(Dictionary<object, object> sublist)
    {
        if (sublist != null)
        {
            subLists.Remove(sublist);
        }
    }

    /// <summary>
    /// Null for an empty dictionary, otherwise the first value the enumeration yields.
    /// </summary>
    private CacheKey GetFirstKey(Dictionary<object, object> sublist)
    {
        CacheKey core = null;
        foreach (object key in sublist.Values)
        {
            core = (CacheKey)key;
            break;
        }
        return core;
    }
}
