/*
 * Holds an Escher property list: a 16-bit count, or the 0xFFFF marker followed by the real count,
 * then a 16-bit reserved field and that many property items placed back to back. Deserialize reads
 * each item at the offset where the previous one ended. Size and Serialize use a 4-byte header
 * followed by the items.
 */
using System;

[CLSCompliant(false)]
internal class PropertyList : EscherRecordBase
{
    private ushort m_header;
    private ushort m_count;
    private ushort m_reserved;
    private PropertyItem[] m_items;

    internal override int Size
    {
        get
        {
            // The 4 bytes are the count and reserved fields; slots that are null add nothing.
            int size = 4;
            if (this.m_items != null)
            {
                for (int index = 0; index < this.m_items.Length; index++)
                {
                    if (this.m_items[index] != null)
                        size += this.m_items[index].Size;
                }
            }
            return size;
        }
    }

    internal int Count
    {
        get { return this.m_items != null ? this.m_items.Length : 0; }
        // Setting Count replaces the item array with a new, empty one of that length; every slot
        // must be filled before Serialize, which calls each item.
        set { this.m_items = new PropertyItem[value]; }
    }

    internal PropertyItem[] Items
    {
        get { return this.m_items; }
    }

    /// <summary>
    /// When the first ushort equals this marker, the count is read from the next ushort instead.
    /// </summary>
    private ushort m_extendedCountMarker = ushort.MaxValue;

    internal PropertyList()
    {
    }

    internal override void Deserialize(byte[] data, int offset, int length)
    {
        if (data.Length < 2)
            return;
        ushort value = EscherRecordBase.GetUInt16(data, offset);
        this.m_header = value;
        this.m_count = value;
        offset += 2;
        if (this.m_header == this.m_extendedCountMarker)
            this.m_count = EscherRecordBase.ReadUInt16(data, ref offset);
        this.m_reserved = EscherRecordBase.ReadUInt16(data, ref offset);
        // Each item may read up to the end of the buffer; the remaining length shrinks by each
        // item's Size as items are read.
        length = data.Length - offset;
        this.m_items = new PropertyItem[this.m_count];
        for (int index = 0; index < this.m_count; index++)
        {
            PropertyItem item = new PropertyItem();
            this.m_items[index] = item;
            item.Deserialize(data, offset, length);
            offset += item.Size;
            length -= item.Size;
        }
    }

    internal override int Serialize(byte[] data, int offset)
    {
        int result = 0;
        // The count written is the array length cast to ushort.
        this.m_count = (ushort)this.m_items.Length;
        EscherRecordBase.WriteUInt16(data, this.m_count, ref offset);
        EscherRecordBase.WriteUInt16(data, this.m_reserved, ref offset);
        for (int index = 0; index < this.m_items.Length; index++)
            offset = this.m_items[index].Serialize(data, offset);
        return result;
    }
}
