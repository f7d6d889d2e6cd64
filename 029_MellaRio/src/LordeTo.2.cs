/*
 * Defines binary record and formula-token types that share one pattern: ParseStructure reads
 * fields from a DataProvider at fixed byte offsets, InfillInternalData writes them back in the
 * same order and sets m_iLength, and GetStoreSize reports the byte count so the caller can size
 * the buffer before writing. Several of these classes mark fields with FieldLayoutAttribute giving
 * offset and width, and that layout must stay in step with the hand-written read and write
 * offsets. The formula token here stands for a reference that has become invalid, so it ignores
 * moves and yields no range.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;

internal partial class TextHolder
{
    private string text;

    public string Text
    {
        get
        {
            return this.text;
        }
        set
        {
            this.text = value;
        }
    }
}

/// <summary>
/// Holds one 16-bit value in a record whose payload is always exactly 2 bytes, so the minimum,
/// maximum and store sizes all return 2.
/// </summary>
[CLSCompliant(false)]
[RecordTypeAttribute(TBIFFRecord.Precision)]
internal class UShortRecord : BiffRecordRaw, IRecordStorage
{
    private const int DefaultSize = 2;

    [FieldLayoutAttribute(0, 2)]
    private ushort value = 1;

    public ushort Value
    {
        get
        {
            return this.value;
        }
        set
        {
            this.value = value;
        }
    }

    public override int MinimumRecordSize => GetDataLength();
    public int GetDataLength()
    {
        return 2;
    }

    public override int MaximumRecordSize => GetRecordId();
    public int GetRecordId()
    {
        return 2;
    }

    public UShortRecord()
    {
    }

    public UShortRecord(Stream stream, out int bytesreaded) : base(stream, out bytesreaded)
    {
    }

    public UShortRecord(int iLength) : base(iLength)
    {
    }

    public override void ParseStructure(DataProvider data, int iOffset, int iRecordSize, ExcelVersion version)
    {
        this.value = data.ReadUInt16(iOffset);
    }

    public override void InfillInternalData(DataProvider data, int iOffset, ExcelVersion version)
    {
        data.WriteUInt16(iOffset, this.value);
        // The length is set after writing so the caller sees the 2-byte payload size.
        this.m_iLength = 2;
    }

    public override int GetStoreSize(ExcelVersion version)
    {
        return 2;
    }
}

[RecordTypeAttribute(TBIFFRecord.PivotDouble)]
[CLSCompliant(false)]
internal class DoubleRecord2 : BiffRecordRaw, IValueHolder2, IRecordStorage
{
    [FieldLayoutAttribute(0, 8, TFieldType.Float)]
    private double value;

    /// <summary>
    /// Fixed at 8, the width of a double, and used for the minimum, maximum and store sizes alike.
    /// </summary>
    private int recordSize = 8;

    public DoubleRecord2()
    {
    }

    public DoubleRecord2(Stream stream, out int bytesreaded) : base(stream, out bytesreaded)
    {
    }

    public DoubleRecord2(int iLength) : base(iLength)
    {
    }

    public double Value
    {
        get
        {
            return this.value;
        }
        set
        {
            this.value = value;
        }
    }

    public override int MinimumRecordSize => GetDataLength();
    public int GetDataLength()
    {
        return this.recordSize;
    }

    public override int MaximumRecordSize => GetRecordLength();
    public int GetRecordLength()
    {
        return this.recordSize;
    }

    public override void ParseStructure(DataProvider data, int iOffset, int iRecordSize, ExcelVersion version)
    {
        this.value = data.ReadDouble(iOffset);
    }

    public override void InfillInternalData(DataProvider data, int iOffset, ExcelVersion version)
    {
        data.WriteDouble(iOffset, this.value);
        this.m_iLength = this.recordSize;
    }

    public override int GetStoreSize(ExcelVersion version)
    {
        return this.recordSize;
    }

    /// <summary>
    /// Lets generic code read and write the value as an object; the setter unboxes with a cast, so
    /// a boxed int or any non-double throws InvalidCastException.
    /// </summary>
    object IValueHolder2.Value
    {
        get
        {
            return this.Value;
        }
        set
        {
            this.Value = (double)value;
        }
    }
}

[FormulaTokenAttribute(FormulaToken.tRefErr3)]
[FormulaTokenAttribute(FormulaToken.tRefErr1)]
[RecordCodeAttribute2("#REF!", 23)]
[FormulaTokenAttribute(FormulaToken.tRefErr2)]
internal partial class RefErrorPtg : RelativeRefPtg, IRangeResolver
{
    public const string ErrorText = "#REF!";

    static RefErrorPtg()
    {
    }

    public RefErrorPtg()
    {
    }

    public RefErrorPtg(DataProvider data, int offset, ExcelVersion version) : base(data, offset, version)
    {
    }

    public RefErrorPtg(string value, IWorkbook book) : this(value)
    {
    }

    /// <summary>
    /// Turns an existing relative reference into its error form: the token-type index of the source
    /// code is fed to GetErrorToken, so the result keeps the same index but uses the matching
    /// tRefErr token.
    /// </summary>
    public RefErrorPtg(RelativeRefPtg ptg) : base(ptg)
    {
        int index = RelativeRefPtg.GetPtgType(ptg.TokenCode);
        this.TokenCode = RefErrorPtg.GetErrorToken(index);
    }

    public override string ToString()
    {
        return "" + base.ToString() + "";
    }

    /// <summary>
    /// An invalid reference renders as an empty string in this overload, whatever the row, column
    /// and fixed flags are.
    /// </summary>
    public override string ToString(FormulaUtil util, int row, int column, bool fixedRow, NumberFormatInfo numberFormat, bool fixedColumn)
    {
        return "";
    }

    /// <summary>
    /// A broken reference has no cells to shift, so copying or moving a formula returns this same
    /// instance and reports it as not used.
    /// </summary>
    public override Ptg Offset(int iRowOffset, int iColOffset, int lastRow, int lastColumn, Rectangle source, int iColumnCount, Rectangle dest, out bool isUsed, XlsWorkbook connectWorkBook)
    {
        isUsed = false;
        return this;
    }

    /// <summary>
    /// Maps indexes 1, 2 and 3 to tRefErr1, tRefErr2 and tRefErr3; any other index, zero included,
    /// throws ArgumentOutOfRangeException.
    /// </summary>
    public static FormulaToken GetErrorToken(int index)
    {
        switch (index)
        {
            case 1:
                return FormulaToken.tRefErr1;
            case 2:
                return FormulaToken.tRefErr2;
            case 3:
                return FormulaToken.tRefErr3;
        }
        throw new ArgumentOutOfRangeException("");
    }

    /// <summary>
    /// Builds a new error token whose row and column are stored relative to the given cell where
    /// the relative flags are set. For example, Column 5 with ColumnRelative true and column 2
    /// gives 3, while an absolute row is copied as it is.
    /// </summary>
    public override Ptg ConvertPtgToNPtg(IWorkbook book, int row, int column)
    {
        int column2 = this.ColumnRelative ? this.Column - column : this.Column;
        int row2 = this.IsRowRelative ? this.Row - row : this.Row;
        // The value from GetTokenCode must be 1 to 3, or GetErrorToken throws.
        FormulaToken token = RefErrorPtg.GetErrorToken(this.GetTokenCode());
        RefErrorPtg result = (RefErrorPtg)FormulaUtil.CreatePtg(token);
        if (book.Version != ExcelVersion.Version97to2003)
        {
            RelativeRefPtg ptg = result;
            ptg.Row = row2;
            ptg.Column = column2;
        }
        else
        {
            result.Row = row2;
            result.Column = column2;
        }
        // Copies the flag bits so the new token keeps the relative or absolute settings of this
        // one.
        result.Flags2 = this.Flags2;
        return result;
    }

    /// <summary>
    /// There is no range behind an invalid reference, so callers must handle a null result.
    /// </summary>
    public IXLSRange GetRange(IWorkbook book, IWorksheet sheet)
    {
        return null;
    }
}

[CLSCompliant(false)]
[RecordTypeAttribute(TBIFFRecord.CondFMT)]
internal class ConditionalFormatRecord2 : BiffRecordRaw, ICloneable, IRecordStorage
{
    /// <summary>
    /// Byte layout: options at 0, enabled flag at 2, an 8-byte address at 4, the range count at 12,
    /// then 8 bytes for each range from offset 14.
    /// </summary>
    private const ushort MinimumSize = 14;

    private const int FixedSize = 14;

    private const int RangeSize = 8;

    [FieldLayoutAttribute(0, 2)]
    private ushort options;

    /// <summary>
    /// Only the value 1 counts as enabled; any other stored value reads back as false through
    /// Enabled.
    /// </summary>
    [FieldLayoutAttribute(2, 2)]
    private ushort enabled = 1;

    private TAddr address = default(TAddr);

    /// <summary>
    /// Can fall out of step with ranges when the list is edited through Ranges; InfillInternalData
    /// resets it from ranges.Count before writing.
    /// </summary>
    private ushort rangeCount;

    private List<Rectangle> ranges = new List<Rectangle>();

    public ushort Options
    {
        get
        {
            return this.options;
        }
        set
        {
            this.options = value;
        }
    }

    public bool Enabled
    {
        get
        {
            return this.enabled == 1;
        }
        set
        {
            this.enabled = (ushort)(value ? 1 : 0);
        }
    }

    public TAddr Address
    {
        get
        {
            return this.address;
        }
        set
        {
            this.address = value;
        }
    }

    public ushort RangeCount
    {
        get
        {
            return this.rangeCount;
        }
        set
        {
            this.rangeCount = value;
        }
    }

    public List<Rectangle> Ranges
    {
        get
        {
            return this.ranges;
        }
        internal set
        {
            this.ranges = value;
        }
    }

    public override int MinimumRecordSize => GetDataLength();
    public int GetDataLength()
    {
        return 14;
    }

    public ConditionalFormatRecord2()
    {
    }

    public ConditionalFormatRecord2(Stream stream, out int bytesreaded) : base(stream, out bytesreaded)
    {
    }

    public ConditionalFormatRecord2(int iLength) : base(iLength)
    {
    }

    public override void ParseStructure(DataProvider data, int iOffset, int iRecordSize, ExcelVersion version)
    {
        this.options = data.ReadUInt16(iOffset);
        iOffset += 2;
        this.enabled = data.ReadUInt16(iOffset);
        iOffset += 2;
        this.address = data.ReadAddr(iOffset);
        iOffset += 8;
        // ParseRanges appends to the existing list and does not clear it, so parsing into a record
        // that already holds ranges keeps the old entries.
        this.ParseRanges(data, ref iOffset);
    }

    public override void InfillInternalData(DataProvider data, int iOffset, ExcelVersion version)
    {
        // The count is resynced first so that GetStoreSize and the written count both match the
        // list as it stands now.
        this.rangeCount = (ushort)this.ranges.Count;
        this.m_iLength = this.GetStoreSize(version);
        data.WriteUInt16(iOffset, this.options);
        data.WriteUInt16(iOffset + 2, this.enabled);
        iOffset += 4;
        data.WriteAddr(iOffset, this.address.GetRectangle());
        iOffset += 8;
        data.WriteUInt16(iOffset, this.rangeCount);
        iOffset += 2;
        for (int i = 0; i < this.rangeCount; i++)
        {
            Rectangle range = this.ranges[i];
            data.WriteAddr(iOffset, range);
            iOffset += 8;
        }
    }

    private void ParseRanges(DataProvider data, ref int offset)
    {
        this.rangeCount = data.ReadUInt16(offset);
        offset = offset + 2;
        for (int i = 0; i < this.rangeCount; i++)
        {
            Rectangle range = data.ReadAddrAsRectangle(offset);
            this.ranges.Add(range);
            offset = offset + 8;
        }
    }

    /// <summary>
    /// For example, three ranges need 14 + 3 * 8 = 38 bytes.
    /// </summary>
    public override int GetStoreSize(ExcelVersion version)
    {
        return 14 + this.ranges.Count * 8;
    }

    /// <summary>
    /// Keeps rangeCount in step with the list; direct edits through Ranges do not update it.
    /// </summary>
    public void AddRange(Rectangle range)
    {
        this.ranges.Add(range);
        this.rangeCount++;
    }

    public override object Clone()
    {
        ConditionalFormatRecord2 clone = (ConditionalFormatRecord2)base.Clone();
        // Gives the clone its own list so that adding ranges to one record does not change the
        // other; Rectangle is a struct, so each entry is copied by value.
        clone.ranges = new List<Rectangle>(this.ranges.Count);
        int count = this.ranges.Count;
        for (int i = 0; i < count; i++)
        {
            clone.AddRange(this.ranges[i]);
        }
        return clone;
    }
}

[CLSCompliant(false)]
[RecordTypeAttribute(TBIFFRecord.ChartSeriesList)]
internal class SeriesIndexRecord : BiffRecordRaw, IRecordStorage, ICloneable
{
    public const int BaseSize = 2;

    /// <summary>
    /// Read-only from outside; it changes only when Indices is set or the record is parsed.
    /// </summary>
    [FieldLayoutAttribute(0, 2)]
    private ushort count;

    private ushort[] indices;

    public ushort Count
    {
        get
        {
            return this.count;
        }
    }

    public ushort[] Indices
    {
        get
        {
            return this.indices;
        }
        set
        {
            this.indices = value;
            // A null array sets the count to 0; a longer array than ushort can count would wrap
            // the count when cast.
            this.count = (value == null) ? (ushort)0 : (ushort)value.Length;
        }
    }

    public override int MinimumRecordSize => GetDataLength();
    public int GetDataLength()
    {
        return 2;
    }

    public SeriesIndexRecord()
    {
    }

    public SeriesIndexRecord(Stream stream, out int bytesreaded) : base(stream, out bytesreaded)
    {
    }

    public SeriesIndexRecord(int iLength) : base(iLength)
    {
    }

    public override void ParseStructure(DataProvider data, int iOffset, int iRecordSize, ExcelVersion version)
    {
        this.count = data.ReadUInt16(iOffset);
        iOffset += 2;
        // The stated count must match the record length exactly: for example, 3 indices need 3 * 2
        // + 2 = 8 bytes, and any other length throws TableLoadException.
        if (this.count * 2 + 2 != this.m_iLength)
        {
            throw new TableLoadException("");
        }
        this.indices = new ushort[this.count];
        for (int i = 0; i < this.count; i++)
        {
            this.indices[i] = data.ReadUInt16(iOffset);
            iOffset += 2;
        }
    }

    public override void InfillInternalData(DataProvider data, int iOffset, ExcelVersion version)
    {
        data.WriteUInt16(iOffset, this.count);
        // m_iLength starts at the 2-byte count field and grows by 2 for each index, so it serves
        // as both the write offset and the final length. Indices must hold at least count entries.
        this.m_iLength = 2;
        for (int i = 0; i < this.count; i++)
        {
            data.WriteUInt16(iOffset + this.m_iLength, this.indices[i]);
            this.m_iLength += 2;
        }
    }

    public override int GetStoreSize(ExcelVersion version)
    {
        return 2 + 2 * this.count;
    }

    /// <summary>
    /// Two nulls are equal, and one null against a non-null is not. Otherwise the records are equal
    /// when their counts match and every index matches in order; the loop stops at the first
    /// mismatch.
    /// </summary>
    public static bool IsEqual(SeriesIndexRecord left, SeriesIndexRecord right)
    {
        bool leftIsNull = object.Equals(left, null);
        bool rightIsNull = object.Equals(right, null);
        if (leftIsNull)
        {
            return rightIsNull;
        }
        if (rightIsNull)
        {
            return false;
        }
        bool result = left.count == right.count;
        int count = left.count;
        for (int i = 0; i < count && result; i++)
        {
            result = left.indices[i] == right.indices[i];
        }
        return result;
    }

    public static bool IsNotEqual(SeriesIndexRecord left, SeriesIndexRecord right)
    {
        return !SeriesIndexRecord.IsEqual(left, right);
    }

    public override object Clone()
    {
        SeriesIndexRecord clone = (SeriesIndexRecord)base.Clone();
        // Copies the index array so that changes to the clone's indices do not show up in the
        // original.
        clone.indices = ArrayCloner.CloneUInt16Array(this.indices);
        return clone;
    }
}

[RecordTypeAttribute(TBIFFRecord.ChartPlotGrowth)]
[CLSCompliant(false)]
internal class PlotGrowthRecord : BiffRecordRaw, IRecordStorage
{
    public const int FixedSize = 8;

    /// <summary>
    /// Both growth values default to 65536 and are written as unsigned 32-bit values, X at offset 0
    /// and Y at offset 4.
    /// </summary>
    [FieldLayoutAttribute(0, 4)]
    private uint growthX = 65536u;

    [FieldLayoutAttribute(4, 4)]
    private uint growthY = 65536u;

    public uint GrowthX
    {
        get
        {
            return this.growthX;
        }
        set
        {
            this.growthX = value;
        }
    }

    public uint GrowthY
    {
        get
        {
            return this.growthY;
        }
        set
        {
            this.growthY = value;
        }
    }

    public override int MinimumRecordSize => GetDataLength();
    public int GetDataLength()
    {
        return 8;
    }

    public override int MaximumRecordSize => GetRecordLength();
    public int GetRecordLength()
    {
        return 8;
    }

    public PlotGrowthRecord()
    {
    }

    public PlotGrowthRecord(Stream stream, out int bytesreaded) : base(stream, out bytesreaded)
    {
    }

    public PlotGrowthRecord(int iLength) : base(iLength)
    {
    }

    public override void ParseStructure(DataProvider data, int iOffset, int iRecordSize, ExcelVersion version)
    {
        this.growthX = data.ReadUInt32(iOffset);
        iOffset += 4;
        this.growthY = data.ReadUInt32(iOffset);
    }

    public override void InfillInternalData(DataProvider data, int iOffset, ExcelVersion version)
    {
        // The length is set before writing and is always 8, matching the fixed minimum and maximum
        // sizes.
        this.m_iLength = this.GetStoreSize(version);
        data.WriteUInt32(iOffset, this.growthX);
        iOffset += 4;
        data.WriteUInt32(iOffset, this.growthY);
    }

    public override int GetStoreSize(ExcelVersion version)
    {
        return 8;
    }
}
