/*
 * Holds a timestamp and a RecordOptions as a Node, and serializes them as the options block
 * followed by the timestamp.
 */
using System.IO;

internal class SnapshotRecord : Node
{
    private long timestamp;
    private RecordOptions options;

    public long Timestamp
    {
        get
        {
            return timestamp;
        }
        set
        {
            timestamp = value;
        }
    }

    public RecordOptions Options
    {
        get
        {
            return options;
        }
        set
        {
            options = value;
        }
    }

    public SnapshotRecord()
        : base()
    {
        // Options is created in both constructors, so Read can fill it without creating it first.
        options = new RecordOptions();
    }

    public SnapshotRecord(long timestamp, int value, bool enabled, bool flag)
        : base()
    {
        options = new RecordOptions();
        this.timestamp = timestamp;
        options.tiq(value);
        options.tis(enabled);
        options.tiq(flag);
    }

    protected override void Read(BinaryReader reader)
    {
        // Options are read before the timestamp, matching the order Write uses; swapping either
        // side would misalign the stream.
        Options.__n5feceb66ffc86f38d952786c(reader);
        Timestamp = BinaryHelper.hxh(reader);
    }

    protected override void Write(BinaryWriter writer)
    {
        Options.__n06de973bb45531d52cdbd483(writer);
        BinaryHelper.hxg(writer, Timestamp);
    }
}
