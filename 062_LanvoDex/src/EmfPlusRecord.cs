/*
 * Reads one record header from a shared reader and remembers where the record ends, so callers can
 * count the bytes left or jump past unread data.
 */
using System;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class EmfPlusRecord
{
    private readonly sprἾ reader;
    private readonly sprẇ headerFields = new sprẇ();
    private int flags;
    private long endPosition;
    private int dataSize;
    private GdiEmfPlusRecordType recordType;

    public EmfPlusRecord(sprἾ reader)
    {
        this.reader = reader;
    }

    public sprẇ HeaderFields
    {
        get { return headerFields; }
    }

    public int Flags
    {
        get { return flags; }
    }

    public GdiEmfPlusRecordType RecordType
    {
        get { return recordType; }
    }

    public long EndPosition
    {
        get { return endPosition; }
    }

    public int DataSize
    {
        get { return dataSize; }
    }

    public sprἾ Reader
    {
        get { return reader; }
    }

    public int RemainingBytes
    {
        get { return (int)(endPosition - reader.BaseStream.Position); }
    }

    public void ReadHeader()
    {
        // The start is captured before the header, so dataSize counts from the record's first
        // byte: a record at 100 with size 40 ends at 140.
        long position = Reader.BaseStream.Position;

        recordType = (GdiEmfPlusRecordType)(reader.ReadInt16());

        headerFields.Read(reader);

        dataSize = reader.ReadInt32();

        flags = reader.ReadInt32();

        endPosition = position + dataSize;
    }

    public void SkipRecord()
    {
        // Seeks to the end even if only part of the body was read. Call ReadHeader first, because
        // endPosition is otherwise 0.
        reader.BaseStream.Position = endPosition;
    }
}
