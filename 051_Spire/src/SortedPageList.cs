/*
 * Keeps TextRecord entries in a record collection and looks them up by integer key with a binary
 * search. Add2 and Insert mark the list unsorted, and the next TryBinarySearch sorts it by key
 * with PageComparer before searching, so sorting waits until a lookup needs it. GetTextAt builds
 * on that search and falls back to CellColorNames.Names when no record has the key.
 */
using System.Collections;

/// <summary>
/// Collection of text records kept sorted by their key.
/// </summary>
internal class SortedPageList : RecordCollection2
{
    #region fields

    /// <summary>
    /// False after any Add2 or Insert; only Sort2 sets it back to true.
    /// </summary>
    private bool _isSorted;

    #endregion

    #region .ctor

    public SortedPageList(WorkbookWriter writer)
        : base(writer)
    {
    }

    #endregion

    #region methods

    public int Add2(TextRecord record)
    {
        _isSorted = false;
        return AddRecord(record);
    }

    public void Insert(int index, TextRecord record)
    {
        _isSorted = false;
        SetRecord(index, record);
    }

    ///<summary>
    /// Looks for a record with the given key.
    /// </summary>
    ///<param name="key">key to look for</param>
    ///<param name="index">index of the match, or the insert position</param>
    ///<returns>TRUE - record found</returns>
    public bool TryBinarySearch(int key, ref int index)
    {
        // The search below needs records in ascending key order, so an unsorted list is sorted
        // first.
        if (!_isSorted)
        {
            Sort2();
        }

        bool found = false;
        int low = 0;
        int high = GetCount() - 1;
        int compare = 0;

        while (low <= high)
        {
            int middle = (low + high) >> 1;
            int current = this[middle].GetKey();

            if (current < key)
            {
                compare = -1;
            }
            else if (current > key)
            {
                compare = 1;
            }
            else
            {
                compare = 0;
            }

            if (compare < 0)
            {
                low = middle + 1;
            }
            else
            {
                // On a match, high drops below middle and low is set to middle, so the loop ends
                // at once and index holds the matching position. Without a match, low ends where
                // the key would be inserted to keep the order: keys 2, 5, 9 searched for 6 move
                // low to 2, then high to 1, and index is 2.
                high = middle - 1;
                if (compare == 0)
                {
                    found = true;
                    low = middle;
                }
            }
        }

        index = low;
        return found;
    }

    public void Sort2()
    {
        SortWith(new PageComparer());
        _isSorted = true;
    }

    /// <summary>
    /// Returns the text stored under the key, or a built-in name.
    /// </summary>
    public string GetTextAt(int key)
    {
        int index = 0;
        if (TryBinarySearch(key, ref index))
        {
            return this[index].GetText();
        }

        // An unmatched key inside the bounds of CellColorNames.Names indexes that array directly;
        // keys outside it, including negative ones, yield an empty string.
        if (key < CellColorNames.Names.GetLowerBound(0)
            || key > CellColorNames.Names.GetUpperBound(0))
        {
            return string.Empty;
        }

        return CellColorNames.Names[key];
    }

    #endregion

    #region properties

    public TextRecord this[int index]
    {
        get
        {
            // Yields null when the record at that index is not a TextRecord.
            return GetRecord(index) as TextRecord;
        }
        set
        {
            ReplaceRecord(index, value);
        }
    }

    #endregion

    /// <summary>
    /// Orders records by ascending GetKey, and equal keys compare as 0, so SortWith decides the
    /// order among duplicates.
    /// </summary>
    private class PageComparer : IComparer
    {
        int IComparer.Compare(object x, object y)
        {
            int left = (x as TextRecord).GetKey();
            int right = (y as TextRecord).GetKey();

            if (left < right)
            {
                return -1;
            }
            if (left > right)
            {
                return 1;
            }
            return 0;
        }
    }
}
