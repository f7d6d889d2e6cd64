/*
 * Reads EMF record headers from a BinaryReader2 and remembers where each record ends, so
 * SeekToRecordEnd can skip any payload left unread. ReadHeader must run first, since recordEnd
 * starts at zero.
 */
using System;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class EmfRecordReader : IDisposable
{
    private readonly BinaryReader2 reader;
    private long recordEnd;

    private long recordSize;

    private GdiEmfRecordType recordType;

    public GdiEmfRecordType RecordType()
    {
        return recordType;
    }

    public long RecordSize()
    {
        return recordSize;
    }

    public EmfRecordReader(BinaryReader2 reader)
    {
        this.reader = reader;
    }

    public void ReadHeader()
    {
        long position = reader.BaseStream.Position;

        recordType = (GdiEmfRecordType)reader.ReadInt32();
        recordSize = reader.ReadUInt32();
        // The size is counted from the record's first byte, before the type and size fields. A
        // record at offset 100 with size 24 ends at 124.
        recordEnd = position + recordSize;
    }

    public void SeekToRecordEnd()
    {
        reader.BaseStream.Position = recordEnd;
    }

    public void Dispose()
    {
        reader.aorn();
    }
}
