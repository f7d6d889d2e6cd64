/*
 * Record list of BiffCell items that sorts by FirstIndex and binary-searches on that key. The item
 * hook keeps maxKey as the smallest FirstIndex it sees and pivotKey as the largest, while
 * OnItemRemoved stores the removed item's LastIndex in minKey. The base list's suppress-events
 * flag doubles as a sorted marker: SortByKey sets it, and FindPosition sorts only while it is
 * clear.
 */
using System.Collections.Generic;

//Implements simple SortedList
internal class SortableRange : ObservableRecordList
{

    /// <summary>
    /// All three start at -1, which the hook treats as unset for maxKey and pivotKey; minKey
    /// changes only in OnItemRemoved.
    /// </summary>
    private int minKey = -1;
    private int maxKey = -1;
    private int pivotKey = -1;
    public SortableRange(WorkbookWriter writer) : base(writer)
    {
    }

    protected override void __n5feceb66ffc86f38d952786c(BiffCell item)
    {
        if (maxKey == -1 || item.FirstIndex() < maxKey)
        {
            maxKey = item.FirstIndex();
        }

        if (pivotKey == -1 || item.FirstIndex() > pivotKey)
        {
            pivotKey = item.FirstIndex();
        }
    }

    protected override void OnItemRemoved(BiffCell item)
    {
        this.minKey = item.LastIndex();
    }

    public bool FindPosition(int key, ref int index)
    {
        if (!GetSuppressEvents())
        {
            SortByKey();
        }

        bool model_HasBeenFound = false;
        int model_LeftBound = 0;
        int model_RightBound = GetCount() - 1;
        int model_CompareResult = 0;

        while (model_LeftBound <= model_RightBound)
        {
            // + binds tighter than >>, so this is (left + right) / 2 rounded down.
            int model_Mid = model_LeftBound + model_RightBound >> 1;

            if (GetTypedItem(model_Mid).FirstIndex() < key)
            {
                model_CompareResult = -1;
            }
            else if (GetTypedItem(model_Mid).FirstIndex() > key)
            {
                model_CompareResult = 1;
            }
            else
            {
                model_CompareResult = 0;
            }

            if (model_CompareResult < 0)
            {
                model_LeftBound = model_Mid + 1;
            }
            else
            {
                model_RightBound = model_Mid - 1;
                if (model_CompareResult == 0)
                {
                    model_HasBeenFound = true;
                    // On a match, left becomes mid while right is mid - 1, which ends the loop, so
                    // the probed match is returned and not necessarily the first of equal keys;
                    // keys 5, 5, 5 searched for 5 give index 1.
                    model_LeftBound = model_Mid;
                }
            }
        }

        // Without a match, index is the insertion point: keys 2, 8 searched for 5 give 1, and an
        // empty list gives 0.
        index = model_LeftBound;
        return model_HasBeenFound;
    }

    /// <summary>
    /// After sorting, the flag stays set, so later FindPosition calls skip sorting until it is
    /// cleared again.
    /// </summary>
    public void SortByKey()
    {
        SortWith(new SortableRange.KeyComparer());
        this.SetSuppressEvents(true);
    }

    public int get_MinKey()
    {
        return this.minKey;
    }

    public int get_MaxKey()
    {
        return maxKey;
    }

    public int get_PivotKey()
    {
        return pivotKey;
    }

    private class KeyComparer : System.Collections.IComparer
    {
        int System.Collections.IComparer.Compare(object x, object y)
        {
            // x and y must be BiffCell instances; any other object makes the as cast null and the
            // call throws NullReferenceException.
            if ((x as BiffCell).FirstIndex() < (y as BiffCell).FirstIndex())
            {
                return -1;
            }

            if ((x as BiffCell).FirstIndex() > (y as BiffCell).FirstIndex())
            {
                return 1;
            }

            return 0;
        }
    }
}
