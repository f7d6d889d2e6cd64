/*
 * Collects PropertyValue items in an array that starts with four slots and doubles when full; the
 * fifth Add grows it from 4 to 8. Drain hands back a copy of the filled part. Clear passes each
 * item whose kkv() is true to Sink.hwm. Both reset Count but keep the array.
 */
using System;

/// <summary>
/// Because this is a struct, a copy shares Items with the original but keeps its own Count, so
/// items added through a copy are not counted by the original.
/// </summary>
internal struct ResponseBuffer
{
    internal Book Sink;
    internal PropertyValue[] Items;
    internal int Count;

    internal ResponseBuffer(Book sink)
    {
        Sink = sink;
        Items = null;
        Count = 0;
    }

    internal int GetCount()
    {
        return Count;
    }

    internal PropertyValue this[int index]
    {
        get { return Items[index]; }
    }

    internal void Add(PropertyValue value)
    {
        if (Items == null)
        {
            Items = new PropertyValue[4];
        }
        else if (Count == Items.Length)
        {
            PropertyValue[] grown = new PropertyValue[Count * 2];
            Array.Copy(Items, 0, grown, 0, Count);
            Items = grown;
        }
        Items[Count++] = value;
    }

    internal PropertyValue[] Drain()
    {
        // An empty buffer returns null, not an empty array.
        if (Count == 0)
            return null;

        PropertyValue[] result = new PropertyValue[Count];
        Array.Copy(Items, 0, result, 0, Count);
        Count = 0;
        return result;
    }

    internal void Clear()
    {
        for (int i = 0; i < Count; i++)
        {
            if (Items[i].kkv())
                Sink.hwm(Items[i]);
        }
        Count = 0;
    }
}
