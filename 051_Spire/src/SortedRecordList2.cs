/*
 * Keeps SortableRange items in an ObjectCollection and binary-searches them by MinKey. AddItem and
 * InsertItem clear isSorted, and FindIndex sorts through Sort3 only while isSorted is false. The
 * search works like SortableRange.FindPosition: it stops at the first probed match or returns the
 * insertion point.
 */
using System.Collections.Generic;
using System.Reflection;

//Implements simple SortedList
[DefaultMember("Item")]
internal class SortedRecordList2 : ObjectCollection
{

    //Contains 'true' if the collection is currently sorted
    private bool isSorted;
    public SortedRecordList2(WorkbookWriter writer) : base(writer)
    {
    }

    public int AddItem(SortableRange item)
    {
        this.isSorted = false;
        return this.Add(item);
    }

    public void InsertItem(int index, SortableRange item)
    {
        this.isSorted = false;
        Insert(index, item);
    }

    public bool FindIndex(int key, ref int index)
    {
        if (!isSorted)
        {
            // An empty list still goes through Sort3; the search then returns index 0 and false.
            Sort3();
        }

        bool model_HasBeenFound = false;
        int model_LeftBound = 0;
        int model_RightBound = GetCount() - 1;
        int model_CompareResult = 0;

        while (model_LeftBound <= model_RightBound)
        {
            int model_Mid = model_LeftBound + model_RightBound >> 1;

            if (GetAt(model_Mid).get_MinKey() < key)
            {
                model_CompareResult = -1;
            }
            else if (GetAt(model_Mid).get_MinKey() > key)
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
                    // This ends the loop at once, so when several ranges share a MinKey, any one
                    // of them may be returned.
                    model_LeftBound = model_Mid;
                }
            }
        }

        index = model_LeftBound;
        return model_HasBeenFound;
    }

    public void Sort3()
    {
        SortWith(new SortedRecordList2.ItemComparer());
        this.isSorted = true;
    }

    public SortableRange GetAt(int index)
    {
        // The as cast yields null, instead of throwing, when the stored item is not a
        // SortableRange.
        return ba(index) as SortableRange;
    }

    public void SetAt(int index, SortableRange item)
    {
        // Unlike AddItem and InsertItem, this leaves isSorted unchanged.
        bc(index, item);
    }

    private class ItemComparer : System.Collections.IComparer
    {
        int System.Collections.IComparer.Compare(object x, object y)
        {
            // x and y must be SortableRange instances; any other object makes the as cast null and
            // the call throws NullReferenceException.
            if ((x as SortableRange).get_MinKey() < (y as SortableRange).get_MinKey())
            {
                return -1;
            }

            if ((x as SortableRange).get_MinKey() > (y as SortableRange).get_MinKey())
            {
                return 1;
            }

            return 0;
        }
    }
}
