/*
 * Maps offsets to stored objects by keeping a list of boundary offsets beside an item list, where
 * span i runs from boundary i up to, but not including, boundary i + 1. AddItemChecked seeds the
 * first boundary only when none exist, and each AddItem then appends one boundary and one item, so
 * boundaries normally outnumber items by one. The lookups binary-search these spans and assume the
 * boundaries are ascending, while FindRange scans linearly.
 */
using System;
using System.Collections;
using LanvoDex.Actions;

internal class OffsetList
{
    private readonly ArrayList m_Items = new ArrayList();
    private readonly IntList2 m_Offsets = new IntList2();

    #region  properties
    public int First
    {
        get
        {
            return m_Offsets[0];
        }
    }
    /// <summary>
    /// Returns 0 when there are no boundaries; the setter moves the final boundary, which changes
    /// where the last span ends.
    /// </summary>
    public int Last
    {
        get
        {
            if (m_Offsets.Count > 0)
            {
                return m_Offsets[m_Offsets.Count - 1];
            }
            return 0;
        }
        set
        {
            m_Offsets[m_Offsets.Count - 1] = value;
        }
    }
    /// <summary>
    /// Counts boundaries, including those added by ReserveSlot, whereas Count counts items.
    /// </summary>
    public int Total
    {
        get
        {
            return m_Offsets.Count;
        }
    }
    public int Count
    {
        get
        {
            return m_Items.Count;
        }
    }
    #endregion
    #region methods
    public int AddItemChecked(int startOffset, int offset, object item)
    {
        if (m_Offsets.Count == 0)
        {
            m_Offsets.Add(startOffset);
        }
        return AddItem(offset, item);
    }
    public int AddItem(int offset, object item)
    {
        m_Offsets.Add(offset);
        return m_Items.Add(item);
    }
    /// <summary>
    /// Adds a boundary without an item, so Total and Count drift apart.
    /// </summary>
    public void ReserveSlot(int offset)
    {
        m_Offsets.Add(offset);
    }
    public void RemoveItemAt(int index)
    {
        m_Offsets.RemoveAt(index);
        m_Items.RemoveAt(index);
    }
    public void Clear()
    {
        m_Offsets.Clear();
        m_Items.Clear();
    }
    /// <summary>
    /// Falls back to the last span when no span holds the value; with boundaries [0,10,25], value
    /// 25 yields 1. At least two boundaries are needed.
    /// </summary>
    public int LocateOffset(int offset)
    {
        int result = Search(offset, false);
        if (result >= 0)
        {
            return result;
        }
        if (m_Offsets.Count <= 1)
        {
            throw new InvalidOperationException(PdfNamedAction.b("", 10));
        }
        return m_Offsets.Count - 2;
    }
    /// <summary>
    /// Gives a span index only when the value equals that span's start, otherwise a negative
    /// complement.
    /// </summary>
    public int FindNearest(int offset)
    {
        return Search(offset, true);
    }
    public int ComputeOffset(int offset)
    {
        return m_Offsets.BinarySearch(offset);
    }
    public int ExactIndex(int offset)
    {
        int result = FindNearest(offset);
        if (result < 0)
        {
            throw new InvalidOperationException(PdfNamedAction.b("", 13));
        }
        return result;
    }
    public IndexRange FindRange(int min)
    {
        int index = 0;
        while (index < m_Offsets.Count)
        {
            if (m_Offsets[index] >= min)
            {
                return new IndexRange(this, index, m_Offsets[index]);
            }
            index++;
        }
        // int.MaxValue marks that no boundary reaches min.
        return new IndexRange(this, int.MaxValue, int.MaxValue);
    }
    public int GetOffset(int index)
    {
        return m_Offsets[index];
    }
    public void SetItemOffset(int index, int offset)
    {
        m_Offsets[index] = offset;
    }
    public object ItemAt(int index)
    {
        return m_Items[index];
    }
    public override string ToString()
    {
        return m_Offsets.ToString();
    }
    private int Search(int value, bool startOnly)
    {
        int low = 0;
        int high = m_Offsets.Count - 1;
        // Starts at Count - 2 because each probe also reads boundary middle + 1.
        high--;
        while (low <= high)
        {
            int middle = low + high >> 1;
            int start = m_Offsets[middle];
            int end = m_Offsets[middle + 1];
            if (value < start)
            {
                high = middle - 1;
            }
            else if (value >= end)
            {
                low = middle + 1;
            }
            else
            {
                if (value == start)
                {
                    return middle;
                }
                // With boundaries [0,10,25] and value 12, span 0 moves low to 1 and span 1 holds
                // 12, giving 1, or ~1 (-2) here.
                if (startOnly)
                {
                    return ~low;
                }
                return middle;
            }
        }
        // The complement is always negative, so callers test for a result below zero.
        return ~low;
    }
    #endregion
}
