/*
 * Reads and writes BIFF record types through a DataProvider. Each record parses its fields from an
 * offset in ParseStructure and writes them back in InfillInternalData, which also sets m_iLength
 * to the number of bytes written. MacrosDisableRecord carries no data, and IntPairRecord holds two
 * 32-bit integers. SelectionRecord holds a pane byte, an active cell, an active range index and a
 * variable-length list of row and column ranges. The RecordType attributes tie each class to a
 * TBIFFRecord code, and MsoRecordsAttribute tags a type with an MsoDrawing.MsoRecords kind.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;
using MsoDrawing = MellaRio.Core.Parser.Biff_Records.MsoDrawing;

/// <summary>
/// Empty record: parsing reads nothing, writing emits no bytes and resets the length to 0, and the
/// maximum size is 0.
/// </summary>
[RecordType(TBIFFRecord.UnkMacrosDisable)]
[CLSCompliant(false)]
class MacrosDisableRecord : BiffRecordRaw {
    // Methods
    public MacrosDisableRecord() { }
    public MacrosDisableRecord(Stream iStream, out int iLength) : base(iStream, out iLength) { }
    public MacrosDisableRecord(int iLength) : base(iLength) { }
    public override void ParseStructure(DataProvider iDataProvider, int iOffset, int iContinueOffset, ExcelVersion iVersion) { }
    public override void InfillInternalData(DataProvider dp, int iOffset, ExcelVersion iVersion) { this.m_iLength = 0; }
    // Properties
    public override int MaximumRecordSize => MaxRecordLength;
    public int MaxRecordLength { get { return 0; } }
}

[RecordType(TBIFFRecord.UnkEnd)]
[CLSCompliant(false)]
class IntPairRecord : BiffRecordRaw {
    // Fields
    private const int COMMON_CATEGORY = 0x1c1;
    private const int COMMON_ID = 0x18d54;
    private const int DefaultLen = 8;
    [FieldLayout(0, 4, true)]
    private int _category;
    [FieldLayout(4, 4, true)]
    private int _id;

    // Methods
    public int GetFirstValue() { return this._category; }
    public void SetFirstValue(int value) { this._category = value; }
    public int GetSecondValue() { return this._id; }
    public void SetSecondValue(int value) { this._id = value; }

    /// <summary>
    /// Reads two consecutive 32-bit values, the first at the given offset and the second 4 bytes
    /// later, matching the FieldLayout offsets 0 and 4.
    /// </summary>
    public override void ParseStructure(DataProvider iDataProvider, int record_BIFF8_Code_Offset, int iContinueOffset, ExcelVersion iVersion) {
        this._category = iDataProvider.ReadInt32(record_BIFF8_Code_Offset);
        record_BIFF8_Code_Offset += 4;
        this._id = iDataProvider.ReadInt32(record_BIFF8_Code_Offset);
    }
    /// <summary>
    /// Both fields are overwritten with COMMON_CATEGORY and COMMON_ID before writing, so every
    /// serialized record holds that fixed pair whatever the setters or parsing stored; m_iLength
    /// becomes 8.
    /// </summary>
    public override void InfillInternalData(DataProvider iDataProvider, int iOffset, ExcelVersion iVersion) {
        this._category = 0x1c1;
        this._id = 0x18d54;
        this.m_iLength = 8;
        iDataProvider.WriteInt32(iOffset, this._category);
        iDataProvider.WriteInt32(iOffset + 4, this._id);
    }

    // Constructors
    public IntPairRecord() { }
    public IntPairRecord(Stream iStream, out int iLength) : base(iStream, out iLength) { }
    public IntPairRecord(int iLength) : base(iLength) { }

    // Properties
    public override int MinimumRecordSize => _BIFF8_Code_Length;
    public int _BIFF8_Code_Length { get { return 8; } }
    public override int MaximumRecordSize => GetDataSize();
    public int GetDataSize() { return 8; }
}

/// <summary>
/// Layout: 9 fixed bytes (pane, active row, active column, active range index, range count)
/// followed by 6 bytes per range: first row, last row, first column, last column.
/// </summary>
[RecordType(TBIFFRecord.Selection)]
[CLSCompliant(false)]
class SelectionRecord : BiffRecordRaw, ICloneable, IRecordStorage {
    // Fields
    private const int constDataFixLength = 9;
    private const int DEF_ROW_COL_PAIR_LENGHT = 6;
    [FieldLayout(0, 1)]
    private byte m_pane;
    [FieldLayout(1, 2)]
    private ushort m_rwActive;
    [FieldLayout(3, 2)]
    private ushort m_colActive;
    [FieldLayout(5, 2)]
    private ushort m_irefActive;
    [FieldLayout(7, 2)]
    private ushort m_cref;
    private List<SelectionRange> m_refRcs;

    // Methods
    public byte GetPane() { return this.m_pane; }
    public void SetPane(byte value) { this.m_pane = value; }
    public ushort GetActiveRow() { return this.m_rwActive; }
    public void SetActiveRow(ushort value) { this.m_rwActive = value; }
    public ushort GetActiveColumn() { return this.m_colActive; }
    public void SetActiveColumn(ushort value) { this.m_colActive = value; }
    public ushort GetRefIndex() { return this.m_irefActive; }
    public void SetRefIndex(ushort value) { this.m_irefActive = value; }
    public ushort GetRangeCount() { return this.m_cref; }
    public override int MinimumRecordSize { get { return 9; } }

    /// <summary>
    /// Returns a copy, so changing the array does not alter the record; SetRange or SetRanges
    /// change the stored ranges.
    /// </summary>
    public SelectionRange[] GetRanges() { return this.m_refRcs.ToArray(); }
    /// <summary>
    /// Replaces the list with a copy of the given array and sets the count to match; the ushort
    /// cast keeps only the low 16 bits of counts above 65535.
    /// </summary>
    public void SetRanges(SelectionRange[] value) {
        this.m_refRcs = new List<SelectionRange>(value);
        this.m_cref = (ushort)this.m_refRcs.Count;
    }
    public void SetRange(int index, SelectionRange value) {
        // The index is checked against the stored count m_cref, not against the list length.
        if ((index < 0) || (index >= this.GetRangeCount())) { throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 0x10)); }
        this.m_refRcs[index] = value;
    }

    // C'tors
    public SelectionRecord() {
        this.m_pane = 3;
        this.m_cref = 1;
        SelectionRange[] collection = new SelectionRange[] { new SelectionRange() };
        this.m_refRcs = new List<SelectionRange>(collection);
    }
    public SelectionRecord(int iLength) : base(iLength) {
        this.m_pane = 3;
        this.m_cref = 1;
        SelectionRange[] collection = new SelectionRange[] { new SelectionRange() };
        this.m_refRcs = new List<SelectionRange>(collection);
    }

    // ParseStructure
    public override void ParseStructure(DataProvider iDataProvider, int iOffset, int iContinueOffset, ExcelVersion iVersion) {
        this.m_pane = iDataProvider.ReadByte(iOffset);
        this.m_rwActive = iDataProvider.ReadUInt16(iOffset + 1);
        this.m_colActive = iDataProvider.ReadUInt16(iOffset + 3);
        this.m_irefActive = iDataProvider.ReadUInt16(iOffset + 5);
        this.m_cref = iDataProvider.ReadUInt16(iOffset + 7);
        // The record length must cover the 9 fixed bytes plus 6 per range, e.g. 2 ranges need at
        // least 21 bytes; a shorter record throws TableLoadException after the fixed fields are
        // read but before the old range list is cleared.
        if (this.m_iLength >= (9 + (this.m_cref * 6))) {
            int offsetOfRowColPair = 9;
            // SelectionRange is a struct, so reusing one local works: each Add copies its current
            // values into the list.
            SelectionRange refRrc = new SelectionRange();
            this.m_refRcs.Clear();
            for (int i = 0; i < this.m_cref; i++) {
                refRrc.FirstRow = iDataProvider.ReadUInt16(iOffset + offsetOfRowColPair);
                refRrc.LastRow = iDataProvider.ReadUInt16(((iOffset + offsetOfRowColPair) + 2));
                refRrc.FirstColumn = iDataProvider.ReadByte(((iOffset + offsetOfRowColPair) + 4));
                refRrc.LastColumn = iDataProvider.ReadByte(((iOffset + offsetOfRowColPair) + 5));
                this.m_refRcs.Add(refRrc);
                offsetOfRowColPair += 6;
            }
        } else { throw new TableLoadException(RecordTableEnumerator.b("", 19)); }
    }
    internal struct SelectionRange {
        public ushort FirstRow;
        public ushort LastRow;
        public byte FirstColumn;
        public byte LastColumn;
        public SelectionRange(ushort firstRow, ushort lastRow, byte firstColumn, byte lastColumn) {
            this.FirstRow = firstRow;
            this.LastRow = lastRow;
            this.FirstColumn = firstColumn;
            this.LastColumn = lastColumn;
        }
        public override string ToString() { return string.Format(RecordTableEnumerator.b("", 4), new object[] { this.FirstRow, this.LastRow, this.FirstColumn, this.LastColumn }); }
    }
    /// <summary>
    /// Size comes from the list's count, not m_cref: 2 ranges give 9 + 12 = 21 bytes.
    /// </summary>
    public override int GetStoreSize(ExcelVersion version) { return (9 + (this.m_refRcs.Count * 6)); }
    public override void InfillInternalData(DataProvider dp, int iOffset, ExcelVersion iVersion) {
        // m_iLength serves as the running write position relative to iOffset. It starts past the 9
        // fixed bytes, grows by 6 per range and ends as the total written, e.g. 21 for two ranges;
        // the loop runs m_cref times over the list.
        this.m_iLength = 9;
        dp.WriteByte(iOffset, this.m_pane);
        dp.WriteUInt16(iOffset + 1, this.m_rwActive);
        dp.WriteUInt16(iOffset + 3, this.m_colActive);
        dp.WriteUInt16(iOffset + 5, this.m_irefActive);
        dp.WriteUInt16(iOffset + 7, this.m_cref);
        for (int i = 0; i < this.m_cref; i++) {
            SelectionRange refRrc = this.m_refRcs[i];
            dp.WriteUInt16(iOffset + this.m_iLength, refRrc.FirstRow);
            dp.WriteUInt16(((iOffset + this.m_iLength) + 2), refRrc.LastRow);
            dp.WriteByte(((iOffset + this.m_iLength) + 4), refRrc.FirstColumn);
            dp.WriteByte(((iOffset + this.m_iLength) + 5), refRrc.LastColumn);
            this.m_iLength += 6;
        }
    }
    /// <summary>
    /// MemberwiseClone would share the list reference, so a new list is built; since SelectionRange
    /// is a struct its elements are copied by value and the clone's ranges are independent.
    /// </summary>
    public object Clone() {
        SelectionRecord clonedPane = (SelectionRecord)this.MemberwiseClone();
        clonedPane.m_refRcs = new List<SelectionRange>(this.m_refRcs);
        return clonedPane;
    }
}

/// <summary>
/// Stores one MsoDrawing.MsoRecords value, read back with GetRecordKind; the private parameterless
/// constructor leaves the one-argument constructor as the only public way to create it.
/// </summary>
class MsoRecordsAttribute : Attribute {
    // Fields
    private MsoDrawing.MsoRecords axcd;

    // Methods
    private MsoRecordsAttribute() { }

    // Constructors
    public MsoRecordsAttribute(MsoDrawing.MsoRecords msorecord) { this.axcd = msorecord; }

    public MsoDrawing.MsoRecords GetRecordKind() { return this.axcd; }

}
