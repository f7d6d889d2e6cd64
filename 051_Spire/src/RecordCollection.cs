/*
 * Keeps an ordered list of RowSpan entries and widens them as cells arrive. UpdateSpan uses the
 * linear FindIndex to get the first entry whose Row matches, then stretches that entry's column
 * and index bounds to include the new values. Rows with no entry are ignored, so a span must be
 * added before it can be updated.
 */
using System.Collections;

internal class RecordCollection : System.Collections.IEnumerable
{
    private ArrayList list = new ArrayList();
    public RecordCollection()
    {}
    public IEnumerator GetEnumerator()
    {
        return list.GetEnumerator();
    }
    public int Add(RowSpan value)
    {
        return list.Add(value);
    }
    public void UpdateSpan(int rowIndex, int column, int index)
    {
        int area = FindIndex(rowIndex);
        if (area <= -1)
        {
            return;
        }
        // A bound of -1 counts as unset, so the first value always replaces it; for example,
        // columns 5 then 2 give FirstColumn 2 and LastColumn 5.
        if (column < this[area].FirstColumn || this[area].FirstColumn == -1)
        {
            this[area].FirstColumn = column;
        }
        if (column > this[area].LastColumn || this[area].LastColumn == -1)
        {
            this[area].LastColumn = column;
        }
        if (index < this[area].FirstIndex || this[area].FirstIndex == -1)
        {
            this[area].FirstIndex = index;
        }
        if (index > this[area].LastIndex || this[area].LastIndex == -1)
        {
            this[area].LastIndex = index;
        }
    }

    /// <summary>
    /// Delete the specifyed index from the array. 
    /// </summary>
    /// <param name="index">The index of the element will be removed</param>
    public void RemoveItem(int index)
    {
        list.RemoveAt(index);
    }

    /// <summary>
    /// Gets the index of the span for the specified row.
    /// </summary>
    /// <param name="rowIndex">Row index.</param>
    public int FindIndex(int rowIndex)
    {
        int area = 0;
        while (area < Count)
        {
            if (this[area].Row == rowIndex)
            {
                return area;
            }
            area++;
        }
        return -1;
    }

    public RowSpan this[int index]
    {
        get
        {
            // The as cast yields null for an element that is not a RowSpan.
            return list[index] as RowSpan;
        }
        set
        {
            list[index] = value;
        }
    }
    public int Count
    {
        get
        {
            return list.Count;
        }
    }
}
