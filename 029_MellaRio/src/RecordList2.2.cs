/// <summary>
/// Keeps Cell4 items in an array that grows on write. The setter calls EnsureCapacity for an index
/// at or past capacity, which grows to double the capacity or to the needed size, whichever is
/// larger: capacity 4 and index 9 give 10 slots. The parameterless constructor starts with no array
/// and capacity 0. Reads outside 0 to capacity-1 return null instead of throwing. SetLength only
/// shrinks, keeping the first length items. ShiftElements copies count items from index to
/// index+offset and, for a positive offset, nulls the slots from index up to index+offset.
/// </summary>
internal class RecordList2
{
    private Cell4[] m_items;
    private int m_capacity;
    //
    // Constructors
    //
    public RecordList2()
    {
    }
    public RecordList2(int capacity)
    {
        if (capacity <= 0)
        {
            throw new System.ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
        }
        m_capacity = capacity;
        m_items = new Cell4[m_capacity];
    }

    #region Accessors
    public Cell4 this[int index]
    {
        get
        {
            if (index >= 0 && index < m_capacity)
            {
                return this.m_items[index];
            }
            return null;
        }
        set
        {
            if (m_capacity <= index)
            {
                EnsureCapacity(index + 1);
            }
            m_items[index] = value;
        }
    }
    #endregion

    public void EnsureCapacity(int capacity)
    {
        if (capacity <= m_capacity)
        {
            return;
        }
        int num = m_capacity * 2;
        m_capacity = ((capacity >= num) ? capacity : num);
        Cell4[] array;
        array = new Cell4[m_capacity];
        if (this.m_items != null)
        {
            m_items.CopyTo(array, 0);
        }
        m_items = array;
    }

    public void SetLength(int length)
    {
        if (length >= 0)
        {
            if (length < m_capacity)
            {
                Cell4[] array;
                array = new Cell4[length];
                System.Array.Copy(m_items, 0, array, 0, length);
                this.m_items = array;
                this.m_capacity = length;
                return;
            }
            return;
        }
        throw new System.ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
    }

    public void ShiftElements(int index, int offset, int count)
    {
        System.Array.Copy(m_items, index, m_items, index + offset, count);
        int end = index + offset;
        for (int i = index; i < end; i++)
        {
            m_items[i] = null;
        }
    }
}
