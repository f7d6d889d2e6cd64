/*
 * Record tagged msofbtDg whose 8-byte body is an unsigned drawing id followed by a signed shape
 * count. The writer emits the id and then the count, and the reader takes them in the same order.
 * GetStoreSize reports 8 for every ExcelVersion. A new record starts with Instance 1, while the
 * parsing constructor leaves it to the base class.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio;
using MellaRio.Core;

[MsoRecordsAttribute(MsoRecords.msofbtDg), CLSCompliant(false)]
internal partial class MsoDrawingRecord : EscherRecord
{
    private uint ajao;

    private int ajap;

    public MsoDrawingRecord(EscherRecord parent) : base(parent)
    {
        this.Instance = 1;
    }

    public MsoDrawingRecord(EscherRecord parent, byte[] data, int offset) : base(parent, data, offset)
    {
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public uint GetDrawingId()
    {
        return ajao;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public void SetDrawingId(uint value)
    {
        ajao = value;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public int GetShapeCount()
    {
        return ajap;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public void SetShapeCount(int value)
    {
        ajap = value;
    }

    public override void WriteContent(Stream stream, int offset, List<int> breaks, List<List<BiffRecordRaw>> records)
    {
        // The length is fixed at 8, two 32-bit values, whatever the field contents are.
        this.m_iLength = 8;
        EscherRecord.WriteUInt32(stream, this.ajao);
        EscherRecord.WriteInt32(stream, this.ajap);
    }

    public override void WriteContent(Stream stream)
    {
        // Despite its name, this overload reads the body, so its order must mirror the writer.
        this.ajao = EscherRecord.ReadUInt32(stream);
        this.ajap = EscherRecord.ReadInt32(stream);
    }

    public override int GetStoreSize(ExcelVersion version)
    {
        return 8;
    }
}
