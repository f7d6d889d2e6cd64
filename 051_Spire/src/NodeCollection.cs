/*
 * Keeps Segment objects in the order they were added and finds one by its Start value.
 * UpdateBounds grows the row and column range of the first segment with that Start so that it
 * covers each cell passed in. A value of -1 in any bound means it is not yet set.
 */
using System.Collections;

internal class NodeCollection : IEnumerable
{
    private ArrayList segments = new ArrayList();

    public NodeCollection()
    {
    }

    public IEnumerator GetEnumerator()
    {
        return segments.GetEnumerator();
    }

    public int Add(Segment segment)
    {
        return segments.Add(segment);
    }

    /// <summary>
    /// Does nothing when no segment has this start. Example: all bounds at -1, then (row 5, column
    /// 2) sets rows 5–5 and columns 2–2. A later call with (3, 7) widens this to rows 3–5 and
    /// columns 2–7.
    /// </summary>
    public void UpdateBounds(int start, int row, int column)
    {
        int index = FindIndexByStart(start);
        if (index <= -1)
        {
            return;
        }

        if (row < this[index].FirstRow || this[index].FirstRow == -1)
        {
            this[index].FirstRow = row;
        }

        if (row > this[index].LastRow || this[index].LastRow == -1)
        {
            this[index].LastRow = row;
        }

        if (column < this[index].FirstColumn || this[index].FirstColumn == -1)
        {
            this[index].FirstColumn = column;
        }

        if (column > this[index].LastColumn || this[index].LastColumn == -1)
        {
            this[index].LastColumn = column;
        }
    }

    public void RemoveSegmentAt(int index)
    {
        segments.RemoveAt(index);
    }

    /// <summary>
    /// A linear scan that returns the first match, so a later segment with the same Start is never
    /// updated.
    /// </summary>
    public int FindIndexByStart(int start)
    {
        for (int i = 0; i < Count; i++)
        {
            if (this[i].Start == start)
            {
                return i;
            }
        }

        return -1;
    }

    public Segment this[int index]
    {
        get
        {
            return segments[index] as Segment;
        }
        set
        {
            segments[index] = value;
        }
    }

    public int Count
    {
        get
        {
            return segments.Count;
        }
    }
}
