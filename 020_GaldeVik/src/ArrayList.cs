/*
 * A list of Slot entries, each pairing an integer Index with a SlotContent, with helpers that find
 * the largest and smallest Index and collect the entries that share one Index. Each helper makes a
 * single linear pass over the list.
 */
using System;
using System.Collections.Generic;

internal class SlotList : List<Slot>
{
    internal SlotList() { }

    internal SlotList(int capacity) : base(capacity) { }

    internal Slot this[int index]
    {
        get
        {
            return base[index];
        }
        set
        {
            base[index] = (Slot)(object)value;
        }
    }

    public int MaxKey()
    {
        // On an empty list no item is seen, so int.MinValue comes back unchanged.
        int max = int.MinValue;
        foreach (Slot item in this)
        {
            if (item.Index > max)
                max = item.Index;
        }
        return max;
    }

    public int MinKey()
    {
        // On an empty list int.MaxValue is returned unchanged.
        int min = int.MaxValue;
        foreach (Slot item in this)
        {
            if (item.Index < min)
                min = item.Index;
        }
        return min;
    }

    public SlotList FilterByKey(int key)
    {
        // Matches keep their list order, and a key with no entries yields an empty list, not null.
        SlotList result = new SlotList();
        foreach (Slot item in this)
        {
            if (item.Index == key)
                result.Add(item);
        }
        return result;
    }
}

internal class Slot
{
    public int Index;
    public SlotContent Content;

    public Slot(int index, SlotContent content)
    {
        Index = index;
        Content = content;
    }
}
