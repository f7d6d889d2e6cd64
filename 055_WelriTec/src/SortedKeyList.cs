/*
 * Keeps integer keys in keysList beside object values in valuesList, and Search reads each pair of
 * neighbouring keys as a half-open interval. The three-argument Add seeds an extra leading key
 * when Count is 0, and AddKey adds keys alone, so Count may exceed Length. Lookups go through
 * Search, a binary search that returns an index or its bitwise complement.
 */
using System;
using System.Collections;

internal class SortedKeyList
{
    #region Properties

    public int Current
    {
        get
        {
            return keysList.ᜅ(0);
        }
    }

    public int LastIndex
    {
        get
        {
            return keysList.ᜆ() > 0 ? keysList.ᜅ(keysList.ᜆ() - 1) : 0;
        }
        set
        {
            keysList.ᜁ(keysList.ᜆ() - 1, value);
        }
    }

    public int Count
    {
        get
        {
            return keysList.ᜆ();
        }
    }

    public int Length
    {
        get
        {
            return valuesList.Count;
        }
    }

    #endregion

    #region Methods

    readonly ArrayList valuesList = new ArrayList();
    internal readonly IntegerSequence keysList = new IntegerSequence();

    /// <summary>
    /// firstKey is passed to keysList only while Count is 0, ahead of key, and values are
    /// unaffected.
    /// </summary>
    public int Add(int firstKey, int key, object obj)
    {
        if (keysList.ᜆ() == 0)
            keysList.ᜂ(firstKey);

        return Add(key, obj);
    }

    public int Add(int key, object obj)
    {
        keysList.ᜂ(key);
        // ArrayList.Add returns the new value's index, which becomes this method's result.
        return valuesList.Add(obj);
    }

    public void Insert(int pos, int key, object obj)
    {
        keysList.ᜀ(pos, key);
        valuesList.Insert(pos, obj);
    }

    public void AddKey(int key)
    {
        keysList.ᜂ(key);
    }

    public void RemoveAt(int pos)
    {
        keysList.ᜁ(pos);
        valuesList.RemoveAt(pos);
    }

    public void Clear()
    {
        keysList.ᜅ();
        valuesList.Clear();
    }

    /// <summary>
    /// When Search misses, any miss falls back to Count - 2, the start of the last interval. For
    /// example, key 25 with keys 0, 10 and 20 gives 1. With fewer than two keys it throws.
    /// </summary>
    public int FindContaining(int key)
    {
        int index = Search(key, false);

        if (index >= 0)
            return index;

        if (keysList.ᜆ() > 1)
            return (keysList.ᜆ() - 2);

        throw new InvalidOperationException("");
    }

    public int IndexOfKey(int key)
    {
        return Search(key, true);
    }

    public int LookupKey(int key)
    {
        return keysList.ᜈ(key);
    }

    public int GetIndexOfKey(int key)
    {
        int index = IndexOfKey(key);

        if (index < 0)
            throw new InvalidOperationException("");

        return index;
    }

    /// <summary>
    /// Scans linearly for the first key at or above key. When none exists, both index and key are
    /// int.MaxValue.
    /// </summary>
    public ItemRange GetRangeFrom(int key)
    {
        int firstKey = 0;
        int lastKey = keysList.ᜆ();

        while (firstKey < lastKey)
        {
            if (keysList.ᜅ(firstKey) >= key)
                break;

            firstKey++;
        }

        if (firstKey >= keysList.ᜆ())
        {
            return new ItemRange(this, int.MaxValue, int.MaxValue);
        }
        else
        {
            return new ItemRange(this, firstKey, keysList.ᜅ(firstKey));
        }
    }

    public int GetKey(int index)
    {
        return keysList.ᜅ(index);
    }

    public void SetKey(int index, int newKey)
    {
        keysList.ᜁ(index, newKey);
    }

    public object GetValue(int index)
    {
        return valuesList[index];
    }

    public override string ToString()
    {
        return keysList.ToString();
    }

    /// <summary>
    /// Trace with keys 0, 10, 20 and key 15. hi becomes 1, and mid 0 moves lo to 1. Mid 1 then
    /// finds 10 &lt;= 15 &lt; 20 and returns 1, or ~1 (-2) when exact. Starting hi at Count - 2
    /// keeps mid + 1 inside the keys.
    /// </summary>
    private int Search(int key, bool exact)
    {
        int lo = 0;
        int hi = keysList.ᜆ() - 1;

        // probe hi to fail faster when insertion at end
        hi--;

        while (lo <= hi)
        {
            int mid = (lo + hi) >> 1;
            int midK = keysList.ᜅ(mid);
            int midK1 = keysList.ᜅ(mid + 1);

            if (key < midK)
                hi = mid - 1;
            else if (key >= midK1)
                lo = mid + 1;
            else if (key == midK)
                return mid;
            else if (exact)
                return ~lo;
            else
                return mid;
        }

        return ~lo;
    }

    #endregion
}
