/// <summary>
/// A growable array of objects whose backing store grows by a fixed step, growBy, and is never
/// shrunk. ReadNext hands out the slot at count and advances it, Pop steps count back, and RemoveAt
/// closes a gap by shifting later items down. Count can also be set directly, so callers own the
/// rule that count stays between 0 and capacity. The indexer getter checks the index against
/// capacity rather than count, so slots past count but inside the array still read back, and
/// anything out of range reads as null.
/// </summary>
internal class ObjectList
{
    private object[] items;

    private int capacity;

    private int count;

    private int growBy;

    public ObjectList(int growBy)
    {
        this.growBy = growBy;
    }

    public int Count
    {
        get
        {
            return count;
        }
        set
        {
            count = value;
        }
    }

    public int Capacity
    {
        get
        {
            return capacity;
        }
    }

    public object this[int index]
    {
        get
        {
            if (index >= 0 && index < capacity)
            {
                return items[index];
            }

            return null;
        }
        set
        {
            items[index] = value;
        }
    }

    public object Pop()
    {
        count--;
        if (count > 0)
        {
            return items[count - 1];
        }

        return null;
    }

    public object ReadNext()
    {
        if (count == capacity)
        {
            int newCapacity = capacity + growBy;
            object[] array = new object[newCapacity];
            if (items != null)
            {
                System.Array.Copy(items, array, capacity);
            }

            capacity = newCapacity;
            items = array;
        }

        return items[count++];
    }

    public void RemoveAt(int index)
    {
        items[index] = null;
        System.Array.Copy(items, index + 1, items, index, count - index - 1);
        count--;
    }
}
