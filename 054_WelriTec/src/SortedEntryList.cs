/*
 * Keeps range boundaries in an order-statistic tree next to a parallel list of values, where value
 * i covers keys from boundary i up to boundary i+1. The first AddOrAppend stores a start boundary,
 * and every add then appends an end boundary and a value, so there is one more key than values.
 * Range lookups use a binary search over adjacent boundary pairs, while Seek scans the boundaries
 * linearly.
 */
using System.Collections;
using System;
internal class SortedEntryList
{
    #region Fields (2) 

    private readonly ArrayList values = new ArrayList();

    internal readonly OrderStatisticTree Keys = new OrderStatisticTree();

    #endregion

    #region Properties (4) 

    public int First
    {
        get
        {
            return Keys.GetAt(0);
        }
    }

    /// <summary>
    /// Returns 0 when there are no keys; the setter moves the last boundary.
    /// </summary>
    public int Last
    {
        get
        {
            return Keys.Count() > 0 ? Keys.GetAt(Keys.Count() - 1) : 0;
        }
        set
        {
            Keys.SetAt(Keys.Count() - 1, value);
        }
    }

    public int KeyCount
    {
        get
        {
            return Keys.Count();
        }
    }

    public int ValueCount
    {
        get
        {
            return values.Count;
        }
    }

    #endregion

    #region Public Methods (16) 

    public int AddOrAppend(int start, int end, object value)
    {
        if (Keys.Count() == 0)
        {
            Keys.Append(start);
        }
        return AddWithKey(end, value);
    }

    public int AddWithKey(int key, object value)
    {
        Keys.Append(key);
        return values.Add(value);
    }

    public void InsertAt(int index, int key, object value)
    {
        Keys.Insert(index, key);
        values.Insert(index, value);
    }

    public void RemoveKey(int key)
    {
        Keys.Append(key);
    }

    public void RemoveAt(int index)
    {
        Keys.RemoveAt(index);
        values.RemoveAt(index);
    }

    public void Clear()
    {
        Keys.Clear();
        values.Clear();
    }

    /// <summary>
    /// Returns the range holding key. A key outside every range, below or above, falls back to the
    /// last range, e.g. keys 0,10,20 give 1 for both 25 and -5. Fewer than two keys throws.
    /// </summary>
    public int FindInsertionIndex(int key)
    {
        int index = Search(key, false);
        if (index < 0)
        {
            if (Keys.Count() <= 1)
            {
                throw new InvalidOperationException(WelriTec.BookmarkStart.GetString("", 2));
            }
            index = Keys.Count() - 2;
        }
        return index;
    }

    public int IndexOf(int key)
    {
        return Search(key, true);
    }

    public int CountValue(int key)
    {
        return Keys.IndexOf(key);
    }

    public int IndexOfOrThrow(int key)
    {
        int index = IndexOf(key);
        if (index < 0)
        {
            throw new InvalidOperationException(WelriTec.BookmarkStart.GetString("", 16));
        }
        return index;
    }

    /// <summary>
    /// Returns a cursor at the first boundary not below key, or at int.MaxValue for both index and
    /// key when every boundary is smaller.
    /// </summary>
    public IndexCursor Seek(int key)
    {
        for (int index = 0; index < Keys.Count(); index++)
        {
            if (Keys.GetAt(index) >= key)
            {
                return new IndexCursor(this, index, Keys.GetAt(index));
            }
        }
        return new IndexCursor(this, int.MaxValue, int.MaxValue);
    }

    public int GetKeyAt(int index)
    {
        return Keys.GetAt(index);
    }

    public void SetKey(int index, int key)
    {
        Keys.SetAt(index, key);
    }

    public object GetItem(int index)
    {
        return values[index];
    }

    public override string ToString()
    {
        return Keys.ToString();
    }

    #endregion

    #region Private Methods (1) 

    /// <summary>
    /// Tests range m as [Keys[m], Keys[m+1]), with high starting at Count-2, the last range. For
    /// keys 0,10,20 and key 15, range 0 is passed and range 1 holds 15. A non-exact search then
    /// returns 1, and an exact one returns ~1 since 15 is not a boundary. Misses return ~low.
    /// </summary>
    private int Search(int key, bool exactOnly)
    {
        int low = 0;
        int high = Keys.Count() - 1;
        high--;
        while (low <= high)
        {
            int middle = (low + high) >> 1;
            int lower = Keys.GetAt(middle);
            int upper = Keys.GetAt(middle + 1);
            if (key < lower)
            {
                high = middle - 1;
            }
            else if (key >= upper)
            {
                low = middle + 1;
            }
            else if (key == lower || !exactOnly)
            {
                return middle;
            }
            else
            {
                return ~low;
            }
        }
        return ~low;
    }

    #endregion
}
