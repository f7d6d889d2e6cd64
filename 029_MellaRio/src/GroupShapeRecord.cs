/*
 * Holds the four 32-bit edges of a drawing group shape's bounds. The one-argument WriteContent
 * overload reads them from a stream, and the four-argument one writes them back in the same left,
 * top, right, bottom order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

[MsoRecordsAttribute(MsoRecords.msofbtSpgr)]
[CLSCompliant(false)]
internal partial class GroupShapeRecord : EscherRecord
{
    public int Left
    {
        get
        {
            return m_iLeft;
        }
        set
        {
            m_iLeft = value;
        }
    }
    public int Top
    {
        get
        {
            return m_iTop;
        }
        set
        {
            m_iTop = value;
        }
    }
    public int Right
    {
        get
        {
            return m_iRight;
        }
        set
        {
            m_iRight = value;
        }
    }
    public int Bottom
    {
        get
        {
            return m_iBottom;
        }
        set
        {
            m_iBottom = value;
        }
    }
    public GroupShapeRecord(EscherRecord parent) : base(parent)
    {
        // A newly built record gets version 1; the data constructor keeps whatever the base reads.
        Version = 1;
    }
    public GroupShapeRecord(EscherRecord parent, byte[] data, int offset) : base(parent, data, offset)
    {
    }
    public override void WriteContent(Stream stream, int offset, List<int> breaks, List<List<BiffRecordRaw>> records)
    {
        // Four 4-byte integers make the 16-byte content length.
        m_iLength = 16;
        EscherRecord.WriteInt32(stream, m_iLeft);
        EscherRecord.WriteInt32(stream, m_iTop);
        EscherRecord.WriteInt32(stream, m_iRight);
        EscherRecord.WriteInt32(stream, m_iBottom);
    }
    /// <summary>
    /// Despite its name, this overload reads the four edges from the stream into the fields.
    /// </summary>
    public override void WriteContent(Stream stream)
    {
        m_iLeft = EscherRecord.ReadInt32(stream);
        m_iTop = EscherRecord.ReadInt32(stream);
        m_iRight = EscherRecord.ReadInt32(stream);
        m_iBottom = EscherRecord.ReadInt32(stream);
    }
}
