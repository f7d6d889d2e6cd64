/*
 * Keeps a regroup-items drawing record's body as opaque bytes. The reading overload fills a buffer
 * of m_iLength bytes from the stream, and the writing overload writes that buffer back and sets
 * m_iLength from it.
 */
using System.IO;
using System.Collections.Generic;
using System;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

[MsoRecordTypeAttribute(MsoRecords.msofbtRegroupItems), CLSCompliant(false)]
internal class RegroupItemsRecord : MsoRecordBase
{
    private byte[] m_rawdata;

    #region Constructors

    public RegroupItemsRecord(MsoRecordBase parent)
        : base(parent)
    {
    }

    public RegroupItemsRecord(MsoRecordBase parent, byte[] arrData, int iOffset)
        : base(parent, arrData, iOffset)
    {
    }

    #endregion

    public override void WriteContent(Stream stream, int iOffset, List<int> arrWriteOffsets, List<List<BiffRecordRaw>> arrContinues)
    {
        // A record with no buffer, because it was never read, is written with length 0 and no
        // body.
        this.m_iLength = m_rawdata != null ? m_rawdata.Length : 0;
        if (this.m_iLength > 0)
        {
            stream.Write(m_rawdata, 0, m_iLength);
        }
    }

    public override void WriteContent(Stream stream)
    {
        if (m_iLength > 0)
        {
            m_rawdata = new byte[m_iLength];
            stream.Read(m_rawdata, 0, m_iLength);
        }
    }
}
