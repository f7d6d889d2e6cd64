/*
 * Answers questions about the cell records held in a byte buffer read through dataProvider, and
 * keeps a row's options packed into RowOptionFlags. Cell lookups start with SeekRecord, which
 * turns a cell index into a buffer position and reports whether a record exists there. Each record
 * is read as a 2-byte type followed by a 2-byte length and then its body, so the next record
 * starts at position + 4 + length. Value-type checks read a formula's trailing Array or String
 * records this way, and WriteRecord rewrites them.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core;

internal partial class RecordTableWriter : IOutlineItem
{
    #region CustomTypes
    /// <summary>
    /// Callback shape that receives a record's type, its buffer position and a decoded value.
    /// </summary>
    public delegate void RecordHandler(
        TBIFFRecord type, int recordPosition, object value
        );
    private delegate int KeySelector(object arg);
    private class IndexPair
    {
        public int First;
        public int Last;
    }
    private class IndexBounds
    {
        public int Start;
        public int End;
    }
    /// <summary>
    /// Each member is a distinct bit, so the options combine with | and are tested with &amp;.
    /// </summary>
    [Flags]
    private enum StorageOptions
    {
        None = 0,
        HasRKBlank = 1,
        HasMultiRKBlank = 2,
        Disposed = 4
    }
    #endregion CustomTypes
    #region Ctor
    /// <summary>
    /// Fills the two static record-type tables once, before any instance is used; the cell table
    /// holds only the two multi-cell record ids.
    /// </summary>
    static RecordTableWriter()
    {
        CellRecordIds = new short[]
                            {
                                (short)
                           TBIFFRecord.MulBlank,
                                (short)
                           TBIFFRecord.MulRK
                            };
        RecordTypes =
            new TBIFFRecord[]
                {
                    TBIFFRecord.MulBlank, TBIFFRecord.Blank,
                    TBIFFRecord.MulRK, TBIFFRecord.RK
                };
    }
    #endregion Ctor
    #region Methods
    /// <summary>
    /// A missing cell and an unrecognised record type both come back as Blank, so callers cannot
    /// tell them apart.
    /// </summary>
    public XlsWorksheet.TRangeValueType GetValueType(int index, bool isArray)
    {
        bool found;
        int position = SeekRecord(index, out found);
        if (!found)
            return XlsWorksheet.TRangeValueType.Blank;
        TBIFFRecord record;
        record = (TBIFFRecord)dataProvider.ReadInt16(position);
        switch (record)
        {
            case TBIFFRecord.LabelSST:
            case TBIFFRecord.Label:
            case TBIFFRecord.RString:
                return XlsWorksheet.TRangeValueType.String;

            case TBIFFRecord.Number:
            case TBIFFRecord.RK:
            case TBIFFRecord.MulRK:
                return XlsWorksheet.TRangeValueType.Number;

            // The high byte of the stored short decides the case: 0x0001 has a zero high byte and
            // gives Boolean, while 0x0100 gives Error.
            case TBIFFRecord.BoolErr:
                {
                    int value = BoolErrRecord.ReadShortAt(dataProvider, position, ExcelVersion);
                    if ((value & 0xFF00) == 0)
                        return XlsWorksheet.TRangeValueType.Boolean;
                    return XlsWorksheet.TRangeValueType.Error;
                }

            // Only when isArray is set is the cached result inspected; otherwise the cell is
            // reported as a plain Formula.
            case TBIFFRecord.Formula:
                if (isArray)
                    return ResolveValueType(position);
                return XlsWorksheet.TRangeValueType.Formula;

            default:
                return XlsWorksheet.TRangeValueType.Blank;
        }
    }
    /// <summary>
    /// Starts from Formula and ORs in at most one more flag, so the caller gets Formula combined
    /// with the kind of the cached result.
    /// </summary>
    private XlsWorksheet.TRangeValueType ResolveValueType(int index)
    {
        // determine if formula result is Number, Boolean or String
        XlsWorksheet.TRangeValueType result = XlsWorksheet.TRangeValueType.Formula;
        ulong currentValue = (ulong)FormulaRecord.ReadStoredValue(dataProvider, index, ExcelVersion);
        // Keeps only the top two bytes and the lowest byte of the stored 64-bit value, which are
        // the parts the comparisons below test.
        currentValue = currentValue & 0xFFFF0000000000FFUL;

        if (currentValue == 0xFFFF000000000001UL)
        {
            result |= XlsWorksheet.TRangeValueType.Boolean;
        }
        else if (currentValue == 0xFFFF000000000002UL)
        {
            result |= XlsWorksheet.TRangeValueType.Error;
        }
        else if (currentValue != 0xFFFF000000000003UL)
        {
            int index2;
            index2 = this.dataProvider.ReadInt16(index + 2);
            // Skips this record's 4-byte header and its body to reach the next record; for a body
            // length of 20 at position 100, the next record starts at 124.
            index2 = index + 4 + index2;
            bool flag;
            // Keeps the read inside the buffer when the formula is the last record.
            flag = index2 < this.dataLength;
            if (flag)
                flag = this.dataProvider.ReadInt16(index2) == (int)TBIFFRecord.String;
            if (flag)
                result |= XlsWorksheet.TRangeValueType.String;
            else
                result |= XlsWorksheet.TRangeValueType.Number;
        }
        return result;
    }
    public bool IsFormulaCell(int index)
    {
        bool found;
        TBIFFRecord record;
        index = SeekRecord(index, out found);
        if (!found)
            return false;
        record = (TBIFFRecord)dataProvider.ReadInt16(index);
        if (record == TBIFFRecord.Formula)
            return true;
        return false;
    }
    /// <summary>
    /// True only when a Formula record is directly followed by an Array record; the end-of-data
    /// check avoids reading past the buffer.
    /// </summary>
    public bool IsArrayFormula(int index)
    {
        bool found;
        TBIFFRecord record;
        index = SeekRecord(index, out found);
        if (!found)
            return false;
        record = (TBIFFRecord)dataProvider.ReadInt16(index);
        if (record != TBIFFRecord.Formula)
            return false;
        index = SkipRecord(index);
        if (index >= this.dataLength)
            return false;
        record = (TBIFFRecord)dataProvider.ReadInt16(index);
        if (record != TBIFFRecord.Array)
            return false;
        return true;
    }
    /// <summary>
    /// Returns null for a code that is not in the error table.
    /// </summary>
    internal string GetErrorName(int formulaResult)
    {
        IDictionary err = FormulaUtil.ErrorCodeToName;
        if (err.Contains(formulaResult))
            return (string)err[formulaResult];
        return null;
    }
    /// <summary>
    /// The string-table index passed in is stored as SheetIndex.
    /// </summary>
    internal void SetWorkbook(XlsWorkbook workbook, int stringTableIndex)
    {
        this.workbook = workbook;
        this.SheetIndex = stringTableIndex;
    }
    internal void SetWorksheet(IInternalWorksheet parent)
    {
        this.worksheet = parent;
    }
    /// <summary>
    /// Writes v into the formula's cached value, drops any String record that follows the formula,
    /// skipping past an Array record if there is one, and then inserts stringRecord at that spot
    /// when it is not null.
    /// </summary>
    [CLSCompliant(false)]
    internal void WriteRecord(int index, double v, StringRecord3 stringRecord, int position)
    {
        int recordPosition;
        bool flag;
        int recordType;
        recordPosition = SeekRecord(index, out flag);
        // The cell must already hold a record, so a missing cell throws instead of creating one.
        if (!flag)
        {
            string v2 = RecordTableEnumerator.b("RaÙN·öL", 19);
            throw new ApplicationException(v2);
        }
        FormulaRecord.WriteDoubleValue(dataProvider, recordPosition, ExcelVersion, v);
        // Moves past the formula record so that any records attached to it can be examined.
        recordPosition += this.dataProvider.ReadInt16(recordPosition + 2) + 4;
        if (recordPosition < this.dataLength)
        {
            recordType = this.dataProvider.ReadInt16(recordPosition);
            if (recordType == (int)TBIFFRecord.Array)
            {
                recordPosition = SkipRecord(recordPosition);
                recordType = this.dataProvider.ReadInt16(recordPosition);
            }
            if (recordType == (int)TBIFFRecord.String)
                RemoveRecord(recordPosition);
        }
        if (stringRecord == null)
            return;
        // Four bytes are added to the stored size for the record header; when no String record
        // followed, the new record is inserted where it would have started.
        int size = stringRecord.GetStoreSize(ExcelVersion) + 4;
        ReplaceRecordData(recordPosition, 0, size, stringRecord, position);
    }
    #endregion Methods

    #region IRecordStorage Members
    public ushort RowHeight
    {
        get { return DefaultRowHeight; }
        set
        {
            // Values above 8190 are rejected before anything is stored.
            if (value > 8190)
            {
                string excep = RecordTableEnumerator.b("³8â­½³kÛБ²80ØпÕí·í·", 13);
                throw new ArgumentOutOfRangeException(excep);
            }
            DefaultRowHeight = value;
        }
    }
    public ushort GetFormatIndex()
    {
        return DefaultXfIndex;
    }
    /// <summary>
    /// Any value other than 15 sets IsFormatted, but setting 15 does not clear it, so the flag only
    /// switches on here.
    /// </summary>
    public void SetFormatIndex(ushort value)
    {
        DefaultXfIndex = value;
        if (value != 15)
            IsFormatted = true;
    }
    public ushort OutlineLevel
    {
        // The level lives in the lowest three bits, so it is always in the range 0 to 7.
        get { return (ushort)((int)RowOptionFlags & 7); }
        set
        {
            if (value > 7)
            {
                throw new ArgumentOutOfRangeException();
            }

            // Clears the three level bits before ORing in the new level, so the other flags
            // survive: with flags 0xA3, setting level 5 gives 0xA5.
            int result = (int)RowOptionFlags;
            result &= ~7;
            result |= value & 7;
            this.RowOptionFlags = (RowRecord.OptionFlags)result;
        }
    }
    public bool GetCollapsed()
    {
        return (RowOptionFlags & RowRecord.OptionFlags.Colapsed) != 0;
    }
    /// <summary>
    /// Despite its name, this sets or clears the collapsed bit and does not query it.
    /// </summary>
    public void IsCollapsed(bool value)
    {
        if (value == true)
        {
            RowOptionFlags |= RowRecord.OptionFlags.Colapsed;
            return;
        }
        RowOptionFlags &= ~RowRecord.OptionFlags.Colapsed;
    }
    // The row as an outline item: its level, hidden (zero height) and collapsed flags.
    ushort IOutlineItem.GetOutlineLevel()
    {
        return OutlineLevel;
    }
    void IOutlineItem.SetOutlineLevel(ushort value)
    {
        OutlineLevel = value;
    }
    bool IOutlineItem.GetHidden()
    {
        return HasZeroHeight;
    }
    void IOutlineItem.SetHidden(bool value)
    {
        HasZeroHeight = value;
    }
    void IOutlineItem.SetCollapsed(bool value)
    {
        IsCollapsed(value);
    }
    /// <summary>
    /// This and the flag properties that follow share one pattern: setting ORs in a single bit,
    /// clearing ANDs with its complement, and all other bits of RowOptionFlags stay unchanged.
    /// </summary>
    public bool HasZeroHeight
    {
        get
        {
            return (RowOptionFlags & RowRecord.OptionFlags.ZeroHeight) != 0;
        }
        set
        {
            if (value == true)
            {
                RowOptionFlags |= RowRecord.OptionFlags.ZeroHeight;
                return;
            }
            RowOptionFlags &= ~RowRecord.OptionFlags.ZeroHeight;
        }
    }
    public bool HasBadFontHeight
    {
        get
        {
            return (RowOptionFlags & RowRecord.OptionFlags.BadFontHeight) != 0;
        }
        set
        {
            if (value == true)
            {
                RowOptionFlags |= RowRecord.OptionFlags.BadFontHeight;
                return;
            }
            RowOptionFlags &= ~RowRecord.OptionFlags.BadFontHeight;
        }
    }
    public bool IsFormatted
    {
        get
        {
            return (RowOptionFlags & RowRecord.OptionFlags.Formatted) != 0;
        }
        set
        {
            if (value == true)
            {
                RowOptionFlags |= RowRecord.OptionFlags.Formatted;
                return;
            }
            RowOptionFlags &= ~RowRecord.OptionFlags.Formatted;
        }
    }
    public bool HasSpaceAbove
    {
        get
        {
            return (RowOptionFlags & RowRecord.OptionFlags.SpaceAbove) != 0;
        }
        set
        {
            if (value == true)
            {
                this.RowOptionFlags |= RowRecord.OptionFlags.SpaceAbove;
                return;
            }
            RowOptionFlags &= ~RowRecord.OptionFlags.SpaceAbove;
        }
    }
    public bool HasSpaceBelow
    {
        get
        {
            return (RowOptionFlags & RowRecord.OptionFlags.SpaceBelow) != 0;
        }
        set
        {
            if (value == true)
            {
                RowOptionFlags |= RowRecord.OptionFlags.SpaceBelow;
                return;
            }
            RowOptionFlags &= ~RowRecord.OptionFlags.SpaceBelow;
        }
    }
    public bool ShowOutlineGroups
    {
        get
        {
            return (RowOptionFlags & RowRecord.OptionFlags.ShowOutlineGroups) != 0;
        }
        set
        {
            if (value == true)
            {
                this.RowOptionFlags |= RowRecord.OptionFlags.ShowOutlineGroups;
                return;
            }
            RowOptionFlags &= ~RowRecord.OptionFlags.ShowOutlineGroups;
        }
    }
    #endregion IRecordStorage Members
}
