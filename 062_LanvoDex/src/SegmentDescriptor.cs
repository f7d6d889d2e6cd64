/// <summary>
/// Reads and writes a fixed binary record: a RecordHeader followed by six 32-bit unsigned values,
/// kept in long fields so the full unsigned range fits. Read and Write use the same field order,
/// and the two must stay in step for a written record to read back. The properties are plain
/// storage with no checks.
/// </summary>
internal class SegmentDescriptor : BinaryRecord {
    private RecordHeader header;
    private long offset;
    private long size;
    private long start;
    private long end;
    private long checksum;
    private long version;

    internal RecordHeader Header {
        get { return header; }
    }

    public long Offset {
        get { return offset; }
        set { offset = value; }
    }

    public long Size {
        get { return size; }
        set { size = value; }
    }

    public long Start {
        get { return start; }
        set { start = value; }
    }

    public long End {
        get { return end; }
        set { end = value; }
    }

    public long Checksum {
        get { return checksum; }
        set { checksum = value; }
    }

    public long Version {
        get { return version; }
        set { version = value; }
    }

    public SegmentDescriptor() {
        header = new RecordHeader();
    }

    /// <summary>
    /// Fields are read in the order Offset, Size, Start, End, Checksum, Version, matching Write.
    /// </summary>
    protected override void Read(System.IO.BinaryReader reader) {
        Header.ReadFrom(reader);
        Offset = BinaryHelper.ReadUInt32(reader);
        Size = BinaryHelper.ReadUInt32(reader);
        Start = BinaryHelper.ReadUInt32(reader);
        End = BinaryHelper.ReadUInt32(reader);
        Checksum = BinaryHelper.ReadUInt32(reader);
        Version = BinaryHelper.ReadUInt32(reader);
    }

    protected override void Write(System.IO.BinaryWriter writer) {
        Header.WriteTo(writer);
        BinaryHelper.WriteUInt32(writer, Offset);
        BinaryHelper.WriteUInt32(writer, Size);
        BinaryHelper.WriteUInt32(writer, Start);
        BinaryHelper.WriteUInt32(writer, End);
        BinaryHelper.WriteUInt32(writer, Checksum);
        BinaryHelper.WriteUInt32(writer, Version);
    }
}
