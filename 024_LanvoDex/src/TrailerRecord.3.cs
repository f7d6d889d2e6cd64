/*
 * Serialises six fields in a fixed order: Timestamp, the Counters and Extension children, Size,
 * Revision, Count; BinaryHelper.hnv and hnu read the scalars and hnu writes them, and WriteBody
 * must keep ReadBody's order.
 */
using System.IO;

internal class TrailerRecord :
      RecordBase
{
    public long Timestamp { get; set; }

    internal CounterRecord Counters { get; private set; }

    internal ExtensionRecord Extension { get; private set; }

    public long Size { get; set; }

    public short Revision { get; set; }

    public short Count { get; set; }

    /// <summary>
    /// The constructor is the only place that assigns Counters and Extension, so the bodies can
    /// call them without null checks.
    /// </summary>
    public TrailerRecord()
    {
        Counters = new CounterRecord();
        Extension = new ExtensionRecord();
    }

    protected override void ReadBody(System.IO.BinaryReader reader)
    {
        Timestamp = BinaryHelper.hnv(reader);
        Counters.__n5feceb66ffc86f38d952786c(reader);
        Extension.__n5feceb66ffc86f38d952786c(reader);
        Size = BinaryHelper.hnv(reader);
        Revision = BinaryHelper.hnu(reader);
        Count = BinaryHelper.hnu(reader);
    }

    protected override void WriteBody(System.IO.BinaryWriter writer)
    {
        BinaryHelper.hnu(writer, Timestamp);
        Counters.__n353767b239099863e13ca954(writer);
        Extension.__n353767b239099863e13ca954(writer);
        BinaryHelper.hnu(writer, Size);
        BinaryHelper.hnu(writer, Revision);
        BinaryHelper.hnu(writer, Count);
    }
}
