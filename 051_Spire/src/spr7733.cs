using Spire.DataExport.XLS.Formula;
using MellaRio.File;
using System;
using System.Runtime.InteropServices;

internal class UnsignedWordToken : FormulaToken
{
    private ushort value;

    public UnsignedWordToken(FormulaTokenCode code) : 
        base(code, 5, FormulaTokenType.Operand)
    {
    }

    public override void SetArguments(object[] args)
    {
        args[0] = args[1];
    }

    public override void Read(byte[] buffer, int offset)
    {
        value = BitConverter.ToUInt16(buffer, 1 + offset);
    }

    public override byte[] ToBytes()
    {
        byte[] result = base.ToBytes();
        BitConverter.GetBytes(value).CopyTo(result, 1);
        return result;
    }

    public override string ToFormulaString()
    {
        return "";
    }
}

internal class BoolToken : FormulaToken
{
    public static string TrueText;
    public static string FalseText;
    private bool value;

    static BoolToken()
    {
        TrueText = "";
        FalseText = "";
    }

    public BoolToken() : 
        base((FormulaTokenCode)29, 2, FormulaTokenType.Operand)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool Value()
    {
        return value;
    }

    public override void SetArguments(object[] args)
    {
        value = (bool)args[0];
    }

    public override void Read(byte[] buffer, int offset)
    {
        value = BitConverter.ToBoolean(buffer, offset);
    }

    public override byte[] ToBytes()
    {
        byte[] result = base.ToBytes();
        BitConverter.GetBytes(value).CopyTo(result, 1);
        return result;
    }

    public override string ToFormulaString()
    {
        if (!value)
        {
            return FalseText;
        }
        return TrueText;
    }
}

internal class DimensionsRecord : BiffRecord
{
    public DimensionsRecord(DataSourceSession session, ushort code, ushort length, byte[] data) : 
        base(session, code, length, data)
    {
    }
}

internal class WindowRecord : BiffRecord
{
    public WindowRecord(DataSourceSession session, ushort code, ushort length, byte[] data) : 
        base(session, code, length, data)
    {
    }
}

internal class ColumnInfoRecord : BiffRecord
{
    public ColumnInfoRecord(DataSourceSession session, ushort code, ushort length, byte[] data) : 
        base(session, code, length, data)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ushort FirstWord()
    {
        return CellBinaryUtils.ReadUInt16(Data(), 0);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ushort SecondWord()
    {
        return CellBinaryUtils.ReadUInt16(Data(), 2);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ushort ThirdWord()
    {
        return Data()[4];
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ushort FourthWord()
    {
        return Data()[5];
    }

    [System.Runtime.CompilerServices.SpecialName]
    public uint CombinedValue()
    {
        return CellBinaryUtils.ReadUInt16(Data(), 0) | (uint)Data()[4] << 16;
    }
}

internal class NumberToken : FormulaToken
{
    private double value;

    [System.Runtime.CompilerServices.SpecialName]
    public double Value()
    {
        return value;
    }

    public NumberToken() : 
        base((FormulaTokenCode)31, 9, FormulaTokenType.Operand)
    {
    }

    public override void SetArguments(object[] args)
    {
        value = (double)args[0];
    }

    public override void Read(byte[] buffer, int offset)
    {
        value = BitConverter.ToDouble(buffer, offset);
    }

    public override byte[] ToBytes()
    {
        byte[] result = base.ToBytes();
        BitConverter.GetBytes(value).CopyTo(result, 1);
        return result;
    }

    public override string ToFormulaString()
    {
        return value.ToString();
    }
}

internal class IntegerToken : FormulaToken
{
    private ushort value;

    [System.Runtime.CompilerServices.SpecialName]
    public ushort Value()
    {
        return value;
    }

    public IntegerToken() : 
        base((FormulaTokenCode)30, 3, FormulaTokenType.Operand)
    {
    }

    public override void SetArguments(object[] args)
    {
        value = (ushort)args[0];
    }

    public override void Read(byte[] buffer, int offset)
    {
        value = BitConverter.ToUInt16(buffer, offset);
    }

    public override byte[] ToBytes()
    {
        byte[] result = base.ToBytes();
        BitConverter.GetBytes(Value()).CopyTo(result, 1);
        return result;
    }

    public override string ToFormulaString()
    {
        return value.ToString();
    }
}

internal partial class RangeRecord : RecordBase
{
    private ushort firstRow;

    private ushort lastRow;

    public RangeRecord(ushort code, ushort options, ushort first, ushort last) : 
        base(code, options)
    {
        firstRow = first;
        lastRow = last;
    }

    public override void WriteTo(TransferStream stream)
    {
        RangeData data = default(RangeData);
        data.FirstPart = firstRow;
        data.SecondPart = lastRow;
        CellBinaryUtils.WriteCellRecord(61450, GetCode(), GetOptions(), GetPayloadSize(), stream);
        byte[] array = RangeData.ToBytes(data);
        stream.Write(array, GetPayloadSize());
    }

    public override void WriteTo(byte[] buffer, ref int offset)
    {
        RangeData data = default(RangeData);
        data.FirstPart = firstRow;
        data.SecondPart = lastRow;
        CellBinaryUtils.WriteCellRecord(61450, GetCode(), GetOptions(), GetPayloadSize(), buffer, ref offset);
        byte[] array = RangeData.ToBytes(data);
        Array.Copy(array, 0, buffer, offset, GetPayloadSize());
        offset += GetPayloadSize();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override int GetTotalSize()
    {
        return RangeData.SizeOf() + BiffHeader.SizeOf();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ushort FirstRow()
    {
        return firstRow;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void FirstRow(ushort value)
    {
        firstRow = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ushort LastRow()
    {
        return lastRow;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void LastRow(ushort value)
    {
        lastRow = value;
    }

    private partial struct RangeData
    {
        public uint FirstPart;

        public uint SecondPart;

        [DllImport("kernel32", EntryPoint = "CopyMemory")]
        private static extern void CopyMemory(IntPtr destination, IntPtr source, int length);

        [System.Runtime.CompilerServices.SpecialName]
        public static unsafe int SizeOf()
        {
            return sizeof(RangeData);
        }
    }
}

internal class RowRecord : BiffRecord
{
    public RowRecord(DataSourceSession session, ushort code, ushort length, byte[] data) : 
        base(session, code, length, data)
    {
    }
}

internal class FontRecord : BiffRecord
{
    public FontRecord(DataSourceSession session, ushort code, ushort length, byte[] data) : 
        base(session, code, length, data)
    {
    }
}

internal class BoundSheetRecord : BiffRecord
{
    public BoundSheetRecord(DataSourceSession session, ushort code, ushort length, byte[] data) : 
        base(session, code, length, data)
    {
    }
}

internal class StyleRecord : BiffRecord
{
    public StyleRecord(DataSourceSession session, ushort code, ushort length, byte[] data) : 
        base(session, code, length, data)
    {
    }
}

[System.Reflection.DefaultMember("Item")]
internal class RecordCollection3 : RecordCollection2
{
    public RecordCollection3(WorkbookWriter writer) : 
        base(writer)
    {
    }

    public int IndexOf(ExtendedFormatRecord record)
    {
        return AddRecord(record);
    }

    public void ReplaceAt(int index, ExtendedFormatRecord record)
    {
        SetRecord(index, record);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ExtendedFormatRecord GetItem(int index)
    {
        return GetRecord(index) as ExtendedFormatRecord;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetItem(int index, ExtendedFormatRecord record)
    {
        UpdateRecord(index, record);
    }
}

internal class DateCell : BiffCell
{
    public DateCell(DataSourceSession session, ushort code, ushort length, byte[] data) : 
        base(session, code, length, data)
    {
    }

    private bool IsDateFormat()
    {
        int index = ResolvedFormatIndex();
        if (index <= CellColorNames.Names.GetUpperBound(0))
        {
            return index >= 14 && index <= 22;
        }
        index -= CellColorNames.Names.GetUpperBound(0);
        if (index <= 0)
        {
            return false;
        }
        if (index > Formats().GetCount())
        {
            return false;
        }
        string text = Formats().GetFormatString(index - 1);
        if (text.IndexOf('y') > -1 || text.IndexOf('m') > -1 || text.IndexOf('d') > -1 || text.IndexOf('h') > -1)
        {
            return true;
        }
        return text.IndexOf('s') > -1;
    }

    protected override BiffCellType GetCellType()
    {
        if (IsDateFormat())
        {
            return BiffCellType.DateTime;
        }
        return BiffCellType.Numeric;
    }

    protected override object GetValue()
    {
        return GetDoubleValue();
    }

    protected override void SetValue(object value)
    {
        SetDoubleValue((double)value);
    }

    protected override string GetStringValue()
    {
        return GetDoubleValue().ToString();
    }

    protected override void SetStringValue(string value)
    {
        double num = double.Parse(value);
        SetDoubleValue(num);
    }

    protected override DateTime GetDateValue()
    {
        return new DateTime((long)GetDoubleValue());
    }

    protected override void SetDateValue(DateTime value)
    {
        TimeSpan timeSpan = value - DateTime.MinValue;
        SetDoubleValue((double)timeSpan.Ticks);
    }
}

internal class NameRecord : BiffRecord
{
    public NameRecord(DataSourceSession session, ushort code, ushort length, byte[] data) : 
        base(session, code, length, data)
    {
    }
}

internal struct WordTriple
{
    public ushort FirstValue;

    public ushort SecondValue;

    public ushort ThirdValue;

    [DllImport("kernel32", EntryPoint = "CopyMemory")]
    private static extern void CopyMemory(IntPtr destination, IntPtr source, int length);

    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe int SizeOf()
    {
        return sizeof(WordTriple);
    }
}

[StructLayout(LayoutKind.Sequential, Pack = 2)]
internal struct BiffHeader
{
    public ushort Code;

    public ushort Length;

    public uint Payload;

    [DllImport("kernel32", EntryPoint = "CopyMemory")]
    private static extern void CopyMemory(IntPtr destination, IntPtr source, int length);

    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe int SizeOf()
    {
        return sizeof(BiffHeader);
    }
}

internal struct ExtendedHeader
{
    public ushort Flags;

    public ushort Reserved1;

    public ushort Reserved2;

    public ushort Reserved3;

    public ushort Reserved4;

    public ushort Reserved5;

    public ushort Reserved6;

    public ushort Reserved7;

    public ushort Reserved8;

    [DllImport("kernel32", EntryPoint = "CopyMemory")]
    private static extern void CopyMemory(IntPtr destination, IntPtr source, int length);

    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe int SizeOf()
    {
        return sizeof(ExtendedHeader);
    }
}
