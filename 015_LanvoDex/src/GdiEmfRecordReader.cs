/*
 * Reads one EMF record header at a time from a shared reader and remembers where that record ends,
 * so callers can skip its body. ReadHeader must run before SkipRecord. SkipRecord jumps to the
 * header's start position plus the size, so the size covers the 8 header bytes too: a record at
 * 100 of size 24 ends at 124. Dispose hands control back to the reader through ReadBufferPos.
 */
using System;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class GdiEmfRecordReader : IDisposable
{
    #region Init

    private readonly GdiEmfReader gdiEmfReader;

    private long streamPositionEnd;
    private long length;
    private GdiEmfRecordType recordType;

    public GdiEmfRecordReader(GdiEmfReader gdiEmfReader)
    {
        this.gdiEmfReader = gdiEmfReader;
    }

    #endregion

    #region Properties

    public GdiEmfRecordType RecordType
    {
        get { return recordType; }
    }

    public long RecordSize
    {
        get { return length; }
    }

    #endregion

    #region Methods

    public void ReadHeader()
    {
        var streamPosition = gdiEmfReader.BaseStream.Position;
        recordType = (GdiEmfRecordType)gdiEmfReader.ReadInt32();
        length = gdiEmfReader.ReadUInt32();
        streamPositionEnd = streamPosition + length;
    }

    public void SkipRecord()
    {
        gdiEmfReader.BaseStream.Position = streamPositionEnd;
    }

    public void Dispose()
    {
        gdiEmfReader.ReadBufferPos();
    }

    #endregion
}
