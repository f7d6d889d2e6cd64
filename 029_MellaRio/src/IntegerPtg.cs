// Written from its callers (the formula parser, FormulaValueEvaluator, FormulaUtil's tInteger token): the integer constant token (0 to 65535).
using MellaRio.Core.Parser.Biff_Records.Formula;

[FormulaTokenAttribute(FormulaToken.tInteger)]
internal class IntegerPtg : Ptg
{
    private ushort integerValue;

    public IntegerPtg()
        : base()
    {
    }

    public IntegerPtg(ushort value)
    {
        this.TokenCode = FormulaToken.tInteger;
        this.Value = value;
    }

    public IntegerPtg(string value)
        : this(ushort.Parse(value))
    {
    }

    public IntegerPtg(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset, MellaRio.ExcelVersion version)
        : base(provider, offset, version)
    {
    }

    public ushort Value
    {
        get { return integerValue; }
        set { integerValue = value; }
    }

    public override int GetSize(MellaRio.ExcelVersion version)
    {
        return 1 + 2;
    }

    public override string ToString(MellaRio.Core.Spreadsheet.FormulaUtil formulaUtil, int row, int column,
                                    bool isR1C1, System.Globalization.NumberFormatInfo numberFormat,
                                    bool isForSerialization)
    {
        return integerValue.ToString();
    }

    public override string ToString(MellaRio.Core.Spreadsheet.FormulaUtil formulaUtil, int row, int column,
                                    bool isR1C1, System.Globalization.NumberFormatInfo numberFormat)
    {
        return ToString(formulaUtil, row, column, isR1C1, numberFormat, false);
    }

    public override byte[] ToByteArray(MellaRio.ExcelVersion version)
    {
        byte[] result = base.ToByteArray(version);
        System.BitConverter.GetBytes(this.integerValue).CopyTo(result, 1);
        return result;
    }

    public override void InfillPTG(MellaRio.Core.Parser.Biff_Records.DataProvider provider, ref int offset, MellaRio.ExcelVersion version)
    {
        this.integerValue = provider.ReadUInt16(offset);
        offset += 2;
    }
}
