/*
 * Keeps the body of a drawing record of unrecognised type as raw bytes so it can be written back
 * as read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Defines record type  msoUnknown .
/// </summary>
[CLSCompliant(false)]
[MsoRecordAttribute(MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoRecords.msoUnknown)]
internal class MsoUnknownRecord : MsoRecordBase
{


    public MsoUnknownRecord(MsoRecordBase parent)
        : base(parent)
    {
    }


    public MsoUnknownRecord(MsoRecordBase parent, byte[] record, Int32 offset)
        : base(parent, record, offset)
    {
    }


    /// <summary>
    /// Deserialize record data.
    /// </summary>
    override public void Deserialize(Stream T)
    {
        // The body length comes from m_iLength; at zero or less nothing is read and m_data stays
        // as it was.
        if (m_iLength > 0)
        {
            m_data = new byte[m_iLength];
            T.Read(m_data, 0, m_iLength);
        }
    }


    override public void Serialize(Stream stream, Int32 offset, List<Int32> recordOffsets, List<List<BiffRecordRaw>> recordCache)
    {
        // Writes back exactly m_iLength bytes of m_data, so Deserialize must have filled it first.
        if (m_iLength > 0)
            stream.Write(m_data, 0, m_iLength);
    }


    /// <summary>
    /// Returns true for every instance.
    /// </summary>
    public override bool Default
    {
        get
        {
            return true;
        }
    }
}
