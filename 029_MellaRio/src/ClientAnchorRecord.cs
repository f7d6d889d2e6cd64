/*
 * Holds the four 32-bit anchor values of a drawing record, Left, Top, Right and Bottom, in fields
 * anmq to anmt, and moves them to and from a stream as a fixed 16-byte body. ParseBody and
 * WriteBody use the same field order, which is what lets a parsed anchor be written back
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

[MsoRecordsAttribute(MsoRecords.msofbtAnchor)]
[CLSCompliant(false)]
internal partial class ClientAnchorRecord : EscherRecord
{
    [SpecialName]
    public int Left()
    {
        return anmq; 
    }

    [SpecialName]
    public void SetLeft(int value)
    {
        anmq = value;  
    }

    [SpecialName]
    public int Top()
    {
        return anmr;
    }

    [SpecialName]
    public void SetTop(int value)
    {
        anmr = value;
    }

    [SpecialName]
    public int Right()
    {
        return anms;
    }

    [SpecialName]
    public void SetRight(int value)
    {
        anms = value;
    }

    [SpecialName]
    public int Bottom()
    {
        return anmt;
    }

    [SpecialName]
    public void SetBottom(int value)
    {
        anmt = value;
    }

    #region Constructors
    public ClientAnchorRecord(EscherRecord parent)
        : base(parent)
    {
    }

    public ClientAnchorRecord(EscherRecord parent, byte[] data, int iOffset)
        : base(parent, data, iOffset)
    {
    }
    #endregion

    #region Methods

    #region Public

    public override void WriteBody(System.IO.Stream arrData, int offset, List<int> arrOffsetPos, List<List<BiffRecordRaw>> arrIMDATA)
    {
        // The body length is fixed at four Int32 values, 4 × 4 = 16 bytes, and is set before
        // writing; the offset and list arguments are not used here.
        m_iLength = 16;

        EscherRecord.WriteInt32(arrData, anmq);
        EscherRecord.WriteInt32(arrData, anmr);
        EscherRecord.WriteInt32(arrData, anms);
        EscherRecord.WriteInt32(arrData, anmt);
    }

    public override void ParseBody(System.IO.Stream arrData)
    {
        // Read order must mirror WriteBody: left, top, right, bottom.
        anmq = ReadInt32(arrData);
        anmr = ReadInt32(arrData);
        anms = ReadInt32(arrData);
        anmt = ReadInt32(arrData);
    }

    public override int GetSize(ExcelVersion excelVersion)
    {
        return 16;
    }
    #endregion
    #endregion
}
