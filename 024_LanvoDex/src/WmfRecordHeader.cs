/*
 * Reads the six-byte header of a record, made of a size in 16-bit words and a type, and remembers
 * where the record ends. ReadHeader must run first; Remaining and SeekToEnd then measure from that
 * end and jump to it, however much record data a caller has read.
 */
using System;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class WmfRecordHeader
{
    public const int HeaderSize = 6;

    private readonly MetafileReader reader;
    private long end;
    private int size;
    private GdiWmfRecordType recordType;

    public WmfRecordHeader(MetafileReader reader)
    {
        this.reader = reader;
    }

    public GdiWmfRecordType RecordType
    {
        get { return recordType; }
    }

    public int Size
    {
        get { return size; }
    }

    public int DataSize
    {
        get { return size - HeaderSize; }
    }

    public int Remaining
    {
        get { return (int)(end - reader.BaseStream.Position); }
    }

    public void ReadHeader()
    {
        long start = reader.BaseStream.Position;
        // Example: 10 words give 20 bytes and a DataSize of 14. With only 12 bytes left in the
        // stream, size becomes 12, and 0 words still give 6.
        long byteSize = (long)reader.ReadInt32() * 2;
        long available = Math.Min(reader.BaseStream.Length - start, (long)int.MaxValue);
        size = (int)Math.Max((long)HeaderSize, Math.Min(byteSize, available));
        recordType = (GdiWmfRecordType)reader.ReadUInt16();
        end = start + size;
    }

    public void SeekToEnd()
    {
        reader.BaseStream.Position = end;
    }
}
