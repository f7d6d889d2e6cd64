/// <summary>
/// Reads metafile record headers from a MetafileReader's stream. ReadHeader notes the start
/// position, reads a 32-bit size counted in 16-bit words and doubles it to bytes, then reads a
/// 16-bit record type and works out where the record ends. A size of 5 words gives 10 bytes, of
/// which 4 are data after the 6-byte header. RemainingBytes and SkipRecord both depend on that end
/// position, so ReadHeader must run first.
/// </summary>
internal class WmfRecordReader
{
    public const int HeaderSize = 6;

    private readonly MetafileReader reader;

    private long recordEnd;

    private int recordSize;

    private LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType recordType;

    public WmfRecordReader(MetafileReader reader)
    {
        this.reader = reader;
    }

    public LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType RecordType()
    {
        return this.recordType;
    }

    public int RecordSize()
    {
        return this.recordSize;
    }

    public int DataSize()
    {
        return this.recordSize - HeaderSize;
    }

    public int RemainingBytes()
    {
        return (int)(this.recordEnd - this.reader.BaseStream.Position);
    }

    public void ReadHeader()
    {
        long position = this.reader.BaseStream.Position;
        int num = this.reader.ReadInt32();
        this.recordSize = num * 2;
        this.recordType = (LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType)this.reader.ReadUInt16();
        this.recordEnd = position + this.recordSize;
    }

    public void SkipRecord()
    {
        this.reader.BaseStream.Position = this.recordEnd;
    }
}
