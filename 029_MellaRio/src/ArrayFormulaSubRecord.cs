/*
 * Holds an array of parsed formula tokens and converts it from and to a byte layout. The layout is
 * a 16-bit token byte count, a 4-byte field, the token bytes, then one trailing zero byte. The
 * parameterless constructor fixes the sub-record type, while the other passes the type, length and
 * raw bytes to the base.
 */
using System;

internal class ArrayFormulaSubRecord : ObjSubRecordBase, FormulaRecord6
{
    private MellaRio.Core.Parser.Biff_Records.Formula.Ptg[] formula = default;
    public ArrayFormulaSubRecord() : base(MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjSubRecordType.ftCblsFmla)
    {
    }
    public ArrayFormulaSubRecord(MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjSubRecordType type, ushort length, byte[] data) : base(type, length, data)
    {
    }
    public MellaRio.Core.Parser.Biff_Records.Formula.Ptg[] Formula
    {
        get
        {
            return formula;
        }
        set
        {
            formula = value;
        }
    }
    protected override void ParseBits(byte[] data)
    {
        var offset = 0;
        // The first two bytes give the byte size of the token stream; the following four bytes are
        // read and discarded, so tokens start at offset 6.
        var formulaSize = BitConverter.ToInt16(data, offset);
        offset = offset + 2;
        BitConverter.ToInt32(data, offset);
        offset = offset + 4;
        var reader = new BiffDataReader(data);
        int tokenSize;
        formula = MellaRio.Core.Spreadsheet.FormulaUtil.ckc(reader, offset, formulaSize, out tokenSize, MellaRio.ExcelVersion.Version97to2003);
    }
    public override void WriteBody(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset)
    {
        // Tokens are encoded first so that the length prefix written next matches the real byte
        // count.
        byte[] cblsfmla_rgb = MellaRio.Core.Spreadsheet.FormulaUtil.ckc(formula, MellaRio.ExcelVersion.Version97to2003);
        int bytelength = cblsfmla_rgb.Length;
        provider.WriteInt16(offset, (short)bytelength);
        offset += 2;
        // The 4-byte field skipped while parsing is always written as zero.
        provider.WriteInt32(offset, 0);
        offset += 4;
        provider.WriteBytes(offset, cblsfmla_rgb);
        offset += bytelength;
        provider.WriteByte(offset, 0);
    }
    public override int GetStoreSize(MellaRio.ExcelVersion version)
    {
        // Token size from GetPtgsSize plus 11 fixed bytes.
        return DataValidationRecord.GetPtgsSize(formula, version, true) + 4 + 2 + 4 + 1;
    }
}
