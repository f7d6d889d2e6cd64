/// <summary>
/// Serializes a RecordBase4 table whose values are longs and whose records are ContentItem objects,
/// supplying the read and write hooks the base class calls.
/// </summary>
internal class ReferenceTable : RecordBase4
{
    internal ReferenceTable(long value) : base(value)
    {
        this.iov(8L);
    }
    internal ReferenceTable()
    {
    }
    internal int Size
    {
        get
        {
            // Counts 4 bytes per entry and 8 per key: 3 entries and 2 keys give 28.
            return (int)(this.Entries.Count * (long)0x4 + this.Keys.Count * (long)0x8);
        }
    }
    internal System.Collections.ArrayList Entries
    {
        get
        {
            return this.ioq;
        }
    }
    internal System.Collections.ArrayList Keys
    {
        get
        {
            return this.ios;
        }
    }
    protected override object ReadValue(System.IO.BinaryReader reader)
    {
        return BinaryHelper.iqi(reader);
    }
    protected override object ReadRecord(System.IO.BinaryReader reader)
    {
        long start;
        ContentItem item;
        start = reader.BaseStream.Position;
        item = new ContentItem();
        item.__n5feceb66ffc86f38d952786c(reader);
        // Moves to start plus iou() after reading, so each record takes that fixed span however
        // many bytes ContentItem consumed.
        reader.BaseStream.Position = start + this.iou();
        return item;
    }
    protected override void WriteValue(System.IO.BinaryWriter writer, object value)
    {
        BinaryHelper.iqh(writer, (long)value);
    }
    protected override void WriteRecord(System.IO.BinaryWriter writer, object value)
    {
        ContentItem item;
        item = (ContentItem)value;
        item.__n06de973bb45531d52cdbd483(writer);
    }
}
