/*
 * Reads the header of one metafile record from a shared stream and remembers where that record
 * ends. Callers call ReadHeader, then read the payload against RemainingBytes, then call SeekToEnd
 * to land on the next record.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class MetafileRecordReader
{
    /// <summary>
    /// A 4-byte size plus a 2-byte type, so DataSize is the record size without these 6 bytes.
    /// </summary>
    public const int HeaderSize = 6;

    private readonly MetafileStream stream;
    private long recordEnd;
    private int recordSize;
    private GdiWmfRecordType recordType;

    public MetafileRecordReader(MetafileStream stream)
    {
        this.stream = stream;
    }

    public GdiWmfRecordType RecordType
    {
        get { return recordType; }
    }

    public int RecordSize
    {
        get { return recordSize; }
    }

    public int DataSize
    {
        get { return recordSize - HeaderSize; }
    }

    public int RemainingBytes
    {
        // Shrinks as the payload is read, and goes negative if reading runs past the record end.
        get { return (int)(recordEnd - stream.BaseStream.Position); }
    }

    public void ReadHeader()
    {
        // The position is taken before the size field, so recordEnd is measured from the record
        // start and includes the header.
        long position = stream.BaseStream.Position;
        int sizeInWords = stream.ReadInt32();
        // The size is stored in 16-bit words, so 5 words gives 10 bytes and an end 10 bytes after
        // the start.
        recordSize = sizeInWords * 2;
        recordType = (GdiWmfRecordType)stream.ReadUInt16();
        recordEnd = position + recordSize;
    }

    public void SeekToEnd()
    {
        // Only meaningful after ReadHeader, and it skips any payload left unread.
        stream.BaseStream.Position = recordEnd;
    }
}
