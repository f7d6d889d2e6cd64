/*
 * Reads and writes a packed byte block: a count byte followed by that many short values, then a
 * count byte followed by short keys, then one byte per item. Load parses an entry in header,
 * values, keys, items order, and each step relies on the offset set by the step before it. Process
 * builds a new buffer from the arrays and stores it back into the collection at the given index.
 */
using System;

[CLSCompliant(false)]
internal class IndexedValueBlock
{
    private byte itemCount;
    private byte[] data;
    private byte valueCount;
    private int offset;

    internal byte GetSize()
    {
        return itemCount;
    }

    internal short[] GetKeys()
    {
        return keys;
    }

    internal short[] GetValues()
    {
        return values;
    }

    internal void SetValues(short[] A_0)
    {
        values = A_0;
    }

    internal BlockItem[] GetItems()
    {
        return items;
    }

    /// <summary>
    /// These start as empty arrays, so the getters return non-null when the entry has no data and
    /// Load stops early.
    /// </summary>
    private short[] keys = new short[0];
    private short[] values = new short[0];
    private BlockItem[] items = new BlockItem[0];

    internal IndexedValueBlock(byte A_0)
    {
        itemCount = A_0;
        keys = new short[A_0];
        items = new BlockItem[A_0];
    }

    internal IndexedValueBlock(SprmCollection A_0, int A_1)
    {
        Load(A_0.GetEntry(A_1));
    }

    internal IndexedValueBlock(SprmEntry A_0)
    {
        Load(A_0);
    }

    internal void Process(SprmCollection A_0, int A_1)
    {
        bool allocated = Allocate();
        if (data == null) return;
        WriteValues();
        if (allocated)
        {
            WriteKeys();
            WriteItems();
        }

        A_0.SetData(A_1, data);
    }

    private void Load(SprmEntry A_0)
    {
        data = A_0.GetData();
        if (data == null) return;
        ReadHeader();
        ReadValues();
        ReadKeys();
        ReadItems();
    }

    private void ReadHeader()
    {
        valueCount = data[0];
        offset = 0;
    }

    private void ReadValues()
    {
        if (valueCount <= 0) return;
        // Marks the end of the values region, which is two bytes per short after the leading count
        // byte, so the item count sits at offset + 1.
        offset = valueCount * 2;
        values = new short[valueCount];
        if (data.Length <= offset) return;
        Buffer.BlockCopy(data, 1, values, 0, valueCount * 2);
    }

    private void ReadKeys()
    {
        if (data.Length > offset + 1)
        {
            itemCount = data[offset + 1];
            keys = new short[itemCount];
            items = new BlockItem[itemCount];
        }

        if (data.Length <= offset + itemCount * 2 + 1) return;
        Buffer.BlockCopy(data, offset + 2, keys, 0, itemCount * 2);
    }

    private void ReadItems()
    {
        if (data.Length <= offset + (itemCount + 1) * 2) return;
        int position = (itemCount + 1) * 2;
        for (int i = 0; i < itemCount; i++)
        {
            items[i] = new BlockItem(data[position + offset]);
            position++;
        }
    }

    /// <summary>
    /// Sizes the buffer as the value count byte and the values, then the key count byte, then a key
    /// and an item for each entry. For 2 values and 3 items, offset is 4, the key count lands at
    /// byte 5 and the keys fill bytes 6 to 11.
    /// </summary>
    private bool Allocate()
    {
        valueCount = (byte)(values == null ? 0 : values.Length);
        offset = valueCount * 2;
        int size = (valueCount + 1) * 2;
        size += itemCount * (2 + BlockItem.Size);
        if (size == 0) return false;
        data = new byte[size];
        return true;
    }

    private void WriteValues()
    {
        if (data.Length <= offset) return;
        if (valueCount <= 0) return;
        data[0] = valueCount;
        Buffer.BlockCopy(values, 0, data, 1, offset);
    }

    private void WriteKeys()
    {
        if (data.Length <= offset + itemCount * 2 + 1) return;
        data[offset + 1] = itemCount;
        Buffer.BlockCopy(keys, 0, data, offset + 2, itemCount * 2);
    }

    private void WriteItems()
    {
        // Items start after the keys at offset + (itemCount + 1) * 2 and are placed BlockItem.Size
        // bytes apart.
        if (data.Length <= offset + itemCount * (2 + BlockItem.Size) + 1) return;
        int position = (itemCount + 1) * 2;
        for (int i = 0; i < itemCount; i++)
        {
            data[offset + position] = items[i].GetValue();
            position += BlockItem.Size;
        }
    }
}
