/*
 * Serializes a fixed-layout record: a RecordHeader followed by six values read and written as
 * 32-bit unsigned numbers, in the order offset, size, version, flags, checksum, timestamp.
 * ReadContent and WriteContent walk the same order, so a record read and then written keeps each
 * value in its slot. The values are held as long, so the full unsigned 32-bit range fits without
 * turning negative.
 */
using System.IO;

internal class FileRecord : RecordBase2
{
    /// <summary>
    /// Created in the constructor and never replaced, so GetHeader does not return null, and reads
    /// fill this existing object.
    /// </summary>
    private RecordHeader header;
    private long offset;
    private long size;
    private long version;
    private long flags;
    private long checksum;
    private long timestamp;

    internal RecordHeader GetHeader()
    {
        return header;
    }

    public long GetOffset()
    {
        return offset;
    }

    public void SetOffset(long value)
    {
        offset = value;
    }

    public long GetSize()
    {
        return size;
    }

    public void SetSize(long value)
    {
        size = value;
    }

    public long GetVersion()
    {
        return version;
    }

    public void SetVersion(long value)
    {
        version = value;
    }

    public long GetFlags()
    {
        return flags;
    }

    public void SetFlags(long value)
    {
        flags = value;
    }

    public long GetChecksum()
    {
        return checksum;
    }

    public void SetChecksum(long value)
    {
        checksum = value;
    }

    public long GetTimestamp()
    {
        return timestamp;
    }

    public void SetTimestamp(long value)
    {
        timestamp = value;
    }

    public FileRecord()
    {
        header = new RecordHeader();
    }

    /// <summary>
    /// The order here must match WriteContent exactly; the header comes first, then the six values.
    /// </summary>
    protected override void ReadContent(BinaryReader reader)
    {
        GetHeader().Read(reader);
        SetOffset(ByteUtils.ReadUInt32(reader));
        SetSize(ByteUtils.ReadUInt32(reader));
        SetVersion(ByteUtils.ReadUInt32(reader));
        SetFlags(ByteUtils.ReadUInt32(reader));
        SetChecksum(ByteUtils.ReadUInt32(reader));
        SetTimestamp(ByteUtils.ReadUInt32(reader));
    }

    /// <summary>
    /// Mirrors ReadContent field for field; reordering either method alone breaks round trips.
    /// </summary>
    protected override void WriteContent(BinaryWriter writer)
    {
        GetHeader().Write(writer);
        ByteUtils.WriteUInt32(writer, GetOffset());
        ByteUtils.WriteUInt32(writer, GetSize());
        ByteUtils.WriteUInt32(writer, GetVersion());
        ByteUtils.WriteUInt32(writer, GetFlags());
        ByteUtils.WriteUInt32(writer, GetChecksum());
        ByteUtils.WriteUInt32(writer, GetTimestamp());
    }
}
