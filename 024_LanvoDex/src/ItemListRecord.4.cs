/*
 * Reads and writes a list record laid out as flags (UInt16), item count (Int32), item size, and
 * then that many items, each serialized at the shared item size. Read rejects a negative count,
 * and an item size below the minimum for the record kind, before any item is read. Write emits the
 * fields in the same order. UpdateAlignedSize resets the item size from the kind's minimum.
 */
using LanvoDex.Actions;

class ItemListRecord : RecordBase3
{
    /// <summary>
    /// kind is supplied by the caller and is not read from the stream; it selects the minimum item
    /// size and how each item is parsed.
    /// </summary>
    internal static ItemListRecord Read(ByteReader reader,
             System.Int32 kind)
    {
        ItemListRecord record = new ItemListRecord();
        record.kind = kind;
        record.flags = reader.ReadUInt16();
        System.Int32 count = reader.ReadInt32();
        record.itemSize = reader.ReadSize();
        // A negative count is rejected before the list is built.
        if (count < 0)
        {
            throw new System.InvalidOperationException(PdfNamedAction.GetString("", 15));
        }
        // Each item must fit at least the minimum layout for this kind.
        if (record.itemSize < ItemRecord.GetMinimumSize(kind))
        {
            throw new System.InvalidOperationException(PdfNamedAction.GetString("", 15));
        }
        System.Collections.Generic.List<ItemRecord> list = new System.Collections.Generic.List<ItemRecord>();
        for (System.Int32 i = 0; i < count; ++i)
        {
            list.Add(ItemRecord.Read(reader, kind, record.itemSize));
        }
        record.items = list.ToArray();
        return record;
    }

    /// <summary>
    /// Field order must match Read; the count comes from items.Length, so it always agrees with the
    /// items written.
    /// </summary>
    internal override void Write(ByteWriter writer)
    {
        writer.WriteUInt16((System.Int32)flags);
        writer.WriteInt32(items.Length);
        writer.WriteSize(itemSize);
        for (System.Int32 i = 0; i < items.Length; ++i)
        {
            items[i].Write(writer, itemSize);
        }
    }

    /// <summary>
    /// Sets itemSize to the kind's minimum item size aligned to a boundary of 4.
    /// </summary>
    internal void UpdateAlignedSize()
    {
        itemSize = AlignmentUtil.Align(
        (System.Int64)ItemRecord.GetMinimumSize(kind), 4);
    }

    public ItemListRecord()
    {
    }

    System.Int32 kind;
    System.UInt16 flags;
    System.Int64 itemSize;
    ItemRecord[] items;
}
