/*
 * Holds an anchor as four column or row values, each with an offset, plus a 16-bit flag word, and
 * converts it to and from a record body. WriteContent(Stream, ...) packs each value pair into one
 * 32-bit word and writes an 18-byte long form or an 8-byte short form, chosen by ajba.
 * WriteContent(Stream) reads the body back and picks the form from m_iLength. GetStoreSize reports
 * the same 18 or 8, so it has to agree with the bytes written.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio;
using MellaRio.Core;

[MsoRecordsAttribute(MsoRecords.msofbtClientAnchor), CLSCompliant(false)]
internal partial class ClientAnchor2 : EscherRecord
{
    /// <summary>
    /// Raw flag word; on a long-form write bits 0 and 1 are overwritten from ajay and ajaz, so
    /// values set here in those bits do not survive.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    public ushort GetAnchorFlags()
    {
        return ajax;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public void SetAnchorFlags(ushort value)
    {
        ajax = value;
    }

    /// <summary>
    /// Stored inverted: ajaz is true when the anchor does not move with cells, so the getter and
    /// setter both negate it.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    public bool GetMoveWithCells()
    {
        return !ajaz;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public void SetMoveWithCells(bool value)
    {
        ajaz = !value;
    }

    /// <summary>
    /// Stored inverted like the move flag, so SetSizeWithCells(true) clears ajay.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    public bool GetSizeWithCells()
    {
        return !ajay;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public void SetSizeWithCells(bool value)
    {
        ajay = !value;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public int GetRightColumn()
    {
        return ajbf;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public void SetRightColumn(int value)
    {
        ajbf = value;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public int GetBottomRow()
    {
        return ajbh;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public void SetBottomRow(int value)
    {
        ajbh = value;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public int GetLeftColumn()
    {
        return ajbb;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public void SetLeftColumn(int value)
    {
        ajbb = value;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public int GetTopRow()
    {
        return ajbd;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public void SetTopRow(int value)
    {
        ajbd = value;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public int GetRightOffset()
    {
        return ajbg;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public void SetRightOffset(int value)
    {
        ajbg = value;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public int GetLeftOffset()
    {
        return ajbc;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public void SetLeftOffset(int value)
    {
        ajbc = value;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public int GetBottomOffset()
    {
        return ajbi;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public void SetBottomOffset(int value)
    {
        ajbi = value;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public int GetTopOffset()
    {
        return ajbe;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public void SetTopOffset(int value)
    {
        ajbe = value;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public bool IsShortForm()
    {
        return ajba;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public void SetShortForm(bool value)
    {
        ajba = value;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public bool GetUnusedFlag()
    {
        return ajbj;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public void SetUnusedFlag(bool value)
    {
        ajbj = value;
    }

    public ClientAnchor2(EscherRecord parent) : base(parent)
    {
    }

    public ClientAnchor2(EscherRecord parent, byte[] data, int offset) : base(parent, data, offset)
    {
    }

    public override void WriteContent(Stream stream, int offset, List<int> breaks, List<List<BiffRecordRaw>> records)
    {
        // One word per pair: num holds left column and offset, num2 top row and offset, num3 right
        // column and offset, and num4 bottom row and offset.
        uint num = 0u;
        uint num2 = 0u;
        uint num3 = 0u;
        uint num4 = 0u;
        // Each word keeps its column or row in the low 16 bits and its offset in the high 16 bits.
        // For example, left column 3 with left offset 256 gives num = 3 + 256 * 65536 = 16777219.
        BiffRecordRaw.SetBits(ref num, 65535u, (uint)this.ajbb);
        BiffRecordRaw.SetBits(ref num, 4294901760u, (uint)(this.ajbc << 16));
        BiffRecordRaw.SetBits(ref num2, 65535u, (uint)this.ajbd);
        BiffRecordRaw.SetBits(ref num2, 4294901760u, (uint)(this.ajbe << 16));
        BiffRecordRaw.SetBits(ref num3, 65535u, (uint)this.ajbf);
        BiffRecordRaw.SetBits(ref num3, 4294901760u, (uint)(this.ajbg << 16));
        BiffRecordRaw.SetBits(ref num4, 65535u, (uint)this.ajbh);
        BiffRecordRaw.SetBits(ref num4, 4294901760u, (uint)(this.ajbi << 16));
        if (!this.ajba)
        {
            this.m_iLength = 18;
            // Bits 0 and 1 of the flag word are refreshed from ajay and ajaz before it is written;
            // these are the same bits the reader splits back out.
            SetBitInVar(ref this.ajax, this.ajay, 0);
            SetBitInVar(ref this.ajax, this.ajaz, 1);
            EscherRecord.WriteUInt16(stream, this.ajax);
            // Long-form order is the flag word, then the right, left, bottom and top words: 2 + 4
            // * 4 = 18 bytes, matching m_iLength.
            EscherRecord.WriteUInt32(stream, num3);
            EscherRecord.WriteUInt32(stream, num);
            EscherRecord.WriteUInt32(stream, num4);
            EscherRecord.WriteUInt32(stream, num2);
            return;
        }
        // Short form writes only the right and left words, 8 bytes in all, with no flag word.
        this.m_iLength = 8;
        EscherRecord.WriteUInt32(stream, num3);
        EscherRecord.WriteUInt32(stream, num);
    }

    /// <summary>
    /// Despite its name, this overload reads the body, undoing the writer above.
    /// </summary>
    public override void WriteContent(Stream stream)
    {
        uint num = 0u;
        uint num2 = 0u;
        uint num3 = 0u;
        uint num4 = 0u;
        // The form is inferred from the length already set on the record: exactly 8 means short
        // form, and any other length reads the long layout.
        this.ajba = (this.m_iLength == 8);
        if (this.ajba)
        {
            // In short form num4 and num2 stay 0, so the bottom and top values and offsets all
            // come out as 0, and the flag word keeps its previous value.
            num3 = EscherRecord.ReadUInt32(stream);
            num = EscherRecord.ReadUInt32(stream);
        }
        else
        {
            this.ajax = EscherRecord.ReadUInt16(stream);
            this.ajay = BiffRecordRaw.GetBitFromVar(this.ajax, 0);
            this.ajaz = BiffRecordRaw.GetBitFromVar(this.ajax, 1);
            num3 = EscherRecord.ReadUInt32(stream);
            num = EscherRecord.ReadUInt32(stream);
            num4 = EscherRecord.ReadUInt32(stream);
            num2 = EscherRecord.ReadUInt32(stream);
        }
        // Each word is split back into its low 16 bits and its high 16 bits shifted down, undoing
        // the packing done by the writer.
        this.ajbb = (int)BiffRecordRaw.GetBits(num, 65535u);
        this.ajbc = (int)(BiffRecordRaw.GetBits(num, 4294901760u) >> 16);
        this.ajbd = (int)BiffRecordRaw.GetBits(num2, 65535u);
        this.ajbe = (int)(BiffRecordRaw.GetBits(num2, 4294901760u) >> 16);
        this.ajbf = (int)BiffRecordRaw.GetBits(num3, 65535u);
        this.ajbg = (int)(BiffRecordRaw.GetBits(num3, 4294901760u) >> 16);
        this.ajbh = (int)BiffRecordRaw.GetBits(num4, 65535u);
        this.ajbi = (int)(BiffRecordRaw.GetBits(num4, 4294901760u) >> 16);
    }

    public override int GetStoreSize(ExcelVersion version)
    {
        if (!this.ajba)
        {
            return 18;
        }
        return 8;
    }
}
