/*
 * Keeps the body of a drawing record as opaque bytes. The parse-side WriteContent(Stream) fills a
 * buffer with m_iLength bytes from the stream, and the save-side overload writes that buffer back,
 * taking the length from the buffer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

[MsoRecord(MsoRecords.msofbtRegroupItems)]
[CLSCompliant(false)]
internal class RawBodyRecord : MsoRecordBase
{
    #region Fields
    private byte[] RawData;
    #endregion

    #region Constructors
    public RawBodyRecord(MsoRecordBase parent)
        : base(parent)
    { }

    public RawBodyRecord(MsoRecordBase parent, byte[] data, int iPos)
        : base(parent, data, iPos)
    { }
    #endregion

    #region Methods

    #region Save
    public override void WriteContent(Stream stream, int pos, List<int> arrOffset,
        List<List<BiffRecordRaw>> arrContinue)
    {
        RawBodyRecord record = this;
        // A missing buffer is saved as a zero-length body, and no bytes are written.
        if (RawData != null)
            record.m_iLength = RawData.Length;
        else
            record.m_iLength = 0;

        if (this.m_iLength > 0)
            stream.Write(RawData, 0, m_iLength);
    }
    #endregion

    #region Parse

    public override void WriteContent(Stream stream)
    {
        // With a zero length, RawData stays null, which saving treats as an empty body.
        if (m_iLength > 0)
        {
            RawData = new byte[m_iLength];
            stream.Read(RawData, 0, m_iLength);
        }
    }
    #endregion

    #endregion
}
