/*
 * Holds a macro sub-record's formula as a Ptg token array, in Excel 97–2003 form. The body it
 * parses and writes is a 16-bit formula size, four reserved bytes (written as zeros) and then the
 * token bytes. Clone copies the token array through ArrayCloner so copies don't share it.
 */
using System;
using System.Runtime.CompilerServices;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;
using MellaRio.Core.Spreadsheet;

internal partial class MacroSubRecord : ObjSubRecord, ICloneable
{
    private Ptg[] anmg;

    [SpecialName]
    public Ptg [] MacroFormula()
    {
        return anmg;
    }

    [SpecialName]
    public void SetMacroFormula(Ptg [] value)
    {
        anmg = value;
    }

    public MacroSubRecord()
        : base(TObjSubRecordType.ftMacro)
    {
    }

    [CLSCompliant(false)]
    public MacroSubRecord(ushort length, byte[] data)
        : base(TObjSubRecordType.ftMacro, length, data)
    {
    }

    protected override void ParseBits(byte[] data)
    {
        int iPos = 0;
        // The first UInt16 gives the formula size in bytes; the following 4 bytes are skipped, so
        // tokens start at offset 6.
        int rgbPosStr = BitConverter.ToUInt16(data, iPos); iPos += 2;
        iPos += 4;

        ByteArrayDataProvider dataProvider = new ByteArrayDataProvider(data);

        int count;
        anmg = FormulaUtil.ReadTokensWithOffset(dataProvider,
                                 iPos,
                                 rgbPosStr,
                                 out count,
                                 ExcelVersion.Version97to2003);
    }

    public override void WriteBody(DataProvider provider, int offset)
    {
        byte [] macro = FormulaUtil.ToBytes(anmg, ExcelVersion.Version97to2003);
        int size = macro.Length;

        // The size prefix is taken from the encoded bytes, so it always matches the token bytes
        // that follow.
        provider.WriteUInt16(offset, (ushort)size);
        offset += 2;

        provider.WriteInt32(offset, 0);
        offset += 4;

        provider.WriteBytes(offset, macro);
    }

    public override int GetStoreSize(ExcelVersion version)
    {
        int retval = DataValidationRecord.GetPtgsSize(anmg, version, true);

        // Adds 10 bytes beside the token size, then pads to an even count: a 7-byte formula gives
        // 17, rounded up to 18.
        retval += 4 + 2 + 4;

        int remain = retval % 2;

        if (remain != 0)
        {
            retval++;
        }

        return retval;
    }

    public override object Clone()
    {
        MacroSubRecord retval = (MacroSubRecord)base.Clone();
        retval.anmg = ArrayCloner.ClonePtgArray(anmg);

        return retval;
    }
}
