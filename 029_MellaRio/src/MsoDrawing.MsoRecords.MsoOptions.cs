/*
 * Holds a child anchor as four integers, exposed as Left, Top, Right and Bottom, and moves them to
 * and from a stream in that order. The four-argument WriteContent writes the fields and sets the
 * content length to 16 bytes. The single-argument overload reads four integers back into the same
 * fields in the same order, so the two must keep matching orders.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

[CLSCompliant(false)]
[MsoRecordType(MsoRecords.msofbtChildAnchor)]
internal class ChildAnchorRecord : MsoRecordBase
{
    /// <summary>
    /// Backing fields for Left, Top, Right and Bottom in that order; the field order is also the
    /// stream order.
    /// </summary>
    int IntValue1;
    int IntValue2;
    int IntValue3;
    int IntValue4;

    public int Left
    {
        get { return this.IntValue1; }
        set { this.IntValue1 = value; }
    }

    public int Top
    {
        get { return this.IntValue2; }
        set { this.IntValue2 = value; }
    }

    public int Right
    {
        get { return this.IntValue3; }
        set { this.IntValue3 = value; }
    }

    public int Bottom
    {
        get { return this.IntValue4; }
        set { this.IntValue4 = value; }
    }

    public ChildAnchorRecord(MsoRecordBase Parent)
        : base(Parent)
    {
    }

    public ChildAnchorRecord(MsoRecordBase Parent, byte[] Data, int CurrentPosition)
        : base(Parent, Data, CurrentPosition)
    {
    }

    public override void WriteContent(Stream Stream, int CheckSumm, List<int> ChecksummValues, List<List<BiffRecordRaw>> arrContinueRecords)
    {
        base.m_iLength = 0x10;
        MsoRecordBase.WriteInt(Stream, this.IntValue1);
        MsoRecordBase.WriteInt(Stream, this.IntValue2);
        MsoRecordBase.WriteInt(Stream, this.IntValue3);
        MsoRecordBase.WriteInt(Stream, this.IntValue4);
    }

    public override void WriteContent(Stream Stream)
    {
        this.IntValue1 = MsoRecordBase.ReadInt(Stream);
        this.IntValue2 = MsoRecordBase.ReadInt(Stream);
        this.IntValue3 = MsoRecordBase.ReadInt(Stream);
        this.IntValue4 = MsoRecordBase.ReadInt(Stream);
    }
}
