/*
 * Holds a two-byte protection flag. ParseStructure reads the flag as an unsigned 16-bit value at
 * the given offset. InfillInternalData writes it back at the same offset and sets the stored
 * length to 2. IsProtected turns the raw value into a bool.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[RecordType(TBIFFRecord.Protect)]
[CLSCompliant(false)]
internal class ProtectRecord : BiffRecordRaw
{
    [FieldLayout(0, 2)]
    private ushort protection;
    public bool IsProtected
    {
        // Only a raw value of exactly 1 reads as protected, so any other nonzero value reads as
        // false; the setter always stores 0 or 1.
        get { return protection == 1; }
        set { protection = (ushort)(value ? 1 : 0); }
    }
    public override int MinimumRecordSize => RecordLength;
    public int RecordLength
    {
        get { return 2; }
    }
    public override int MaximumRecordSize => DataLength;
    public int DataLength
    {
        get { return 2; }
    }
    public ProtectRecord()
    {
    }
    public ProtectRecord(Stream A_0, out int A_1) : base(A_0, out A_1)
    {
    }
    public ProtectRecord(int A_0) : base(A_0)
    {
    }
    public override void ParseStructure(DataProvider A_0, int A_1, int A_2, ExcelVersion A_3)
    {
        protection = A_0.ReadUInt16(A_1);
    }
    public override void InfillInternalData(DataProvider A_0, int A_1, ExcelVersion A_2)
    {
        A_0.WriteUInt16(A_1, protection);
        m_iLength = 2;
    }
}
