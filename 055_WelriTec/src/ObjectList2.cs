using System;

/// <summary>
/// More efficient variable length array than ArrayList.
/// </summary>
internal class ObjectList2
{
    private object[] items;
    private int size;
    private int position;
    private int increment;

    public ObjectList2(int initialCapacity)
    {
        this.increment = initialCapacity;
    }

    public int Position
    {
        get
        {
            return position;
        }
        set
        {
            position = value;
        }
    }

    public int Count
    {
        get
        {
            return size;
        }
    }

    public object this[int index]
    {
        get
        {
            if (index >= 0)
            {
                if (index < size)
                {
                    return items[index];
                }
            }
            return null;
        }
        set
        {
            items[index] = value;
        }
    }

    /// <summary>
    /// Make last item available for reuse by backing off one.
    /// </summary>
    public object Pop()
    {
        position--;
        if (position > 0)
        {
            return items[position - 1];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Get next item. Expand capacity if necessary.
    /// </summary>
    public object Advance()
    {
        if (position == size)
        {
            int newSize = size + increment;
            object[] newItems = new object[newSize];
            if (items != null)
            {
                Array.Copy(items, newItems, size); 
            }
            size = newSize;
            items = newItems;
        }
        return items[position++];
    }

    /// <summary>
    /// Remove item at given index by shifting all the others
    /// in the array over by one.
    /// </summary>
    public void RemoveAt(int index)
    {
        items[index] = null;
        Array.Copy(items, index + 1, items, index, position - index - 1);
        position--;
    }
}
