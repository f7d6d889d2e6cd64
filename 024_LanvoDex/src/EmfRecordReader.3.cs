/*
 * Reads EMF record headers from a MetaReader32 and moves between records. ReadHeader must be
 * called at the start of each record. It stores the record's type and length and works out where
 * the next record begins. SkipRecord then seeks there, however much of the body was read.
 */
using System;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class EmfRecordReader : IDisposable
{
    private readonly MetaReader32 reader;

    private long nextRecordPosition;

    private long recordLength;

    private GdiEmfRecordType recordType;

    public GdiEmfRecordType RecordType()
    {
        return recordType;
    }

    public long RecordLength()
    {
        return recordLength;
    }

    public EmfRecordReader(MetaReader32 reader)
    {
        this.reader = reader;
    }

    public void ReadHeader()
    {
        long position = reader.BaseStream.Position;
        recordType = (GdiEmfRecordType)reader.ReadInt32();
        recordLength = reader.ReadUInt32();
        // The length counts from the record's first byte, header included: a record at offset 100
        // with length 24 ends at 124.
        nextRecordPosition = position + recordLength;
    }

    public void SkipRecord()
    {
        reader.BaseStream.Position = nextRecordPosition;
    }

    public void Dispose()
    {
        reader.anym();
    }
}
