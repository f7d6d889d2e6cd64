/*
 * Stores one row's cell records as a packed byte buffer in a DataProvider, and tracks the first
 * and last column held and the number of bytes in use. Reads find a record by column with
 * SeekRecord and then parse the 2-byte id, the 2-byte length and the body that follows. Calls that
 * read or change cells first call FlushBlock when the HasMultiRkBlank flag is set, so the buffer
 * is up to date before it is searched. The clone and slice methods copy raw bytes into a new
 * provider and copy the row settings across. Dispose releases the provider and marks the instance
 * so that later calls do nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class RecordTableWriter : IDisposable, IRecordStorage, ICloneableCell
{
    #region Constants

    private const int ChunkLength = 0x0080;

    private const int ItemStride = 6;
    private const int TypeCount = 2;

    private static readonly short[] CellRecordIds;
    private static readonly TBIFFRecord[] RecordTypes;

    #endregion


    #region Private Members

    /// <summary>
    /// Lowest column index held in the buffer, or -1 when the row is empty; ReadRecord and
    /// ShiftData treat a negative value as no data.
    /// </summary>
    private int minOffset = -1;
    private int lastIndex = -1;

    /// <summary>
    /// Number of bytes of the provider in use, not a count of records; Count returns it, and
    /// GetRecordAt and ReadStructure use it as the upper bound for byte positions.
    /// </summary>
    private int dataLength;
    private DataProvider dataProvider;

    /// <summary>
    /// Bit flags for the RK/blank state and for disposal, kept together in one field; the clone
    /// methods copy it as a whole.
    /// </summary>
    private StorageOptions Options;

    private int LastRowIndex = -1;

    private int LastColIndex = -1;

    /// <summary>
    /// Chooses the header size reported by GetHeaderSize and is passed to every record parse and
    /// size calculation.
    /// </summary>
    private ExcelVersion excelVersion = ExcelVersion.Version97to2003;

    /// <summary>
    /// Workbook reference
    /// </summary>
    MellaRio.Core.Spreadsheet.XlsWorkbook workbook;

    /// <summary>
    /// Worksheet reference
    /// </summary>
    IInternalWorksheet worksheet;

    private int SheetIndex;

    private string[] placeholderStrings;

    private bool hasPendingData;

    private ushort DefaultRowHeight;

    private RowRecord.OptionFlags RowOptionFlags;

    private ushort DefaultXfIndex;

    private ushort RowIndex;
    #endregion Private Members


    #region Construction
    /// <summary>
    /// Initializes a new instance of the RecordTableWriter class.
    /// </summary>
    public RecordTableWriter(int row, int rowHeight, int xfIndex)
    {
        placeholderStrings = new string[]{
                "formshline",
                "ShtMapRowInsert",
                "ShtMapRowDelete",
                "ShtMapRowCopy",
                "ivdir",
                "ShtMapRowApprove"
            };

        RowOptionFlags = RowRecord.OptionFlags.ShowOutlineGroups;
        // The casts truncate, so a row of 70000 is stored as 4464.
        RowIndex = (ushort)row;
        DefaultRowHeight = (ushort)rowHeight;
        SetFormatIndex((ushort)xfIndex);
    }

    #endregion Construction


    #region ICloneableCell Members

    /// <summary>
    /// The cloneable index is the row number, so a clone made with row 0 can be moved to its real
    /// row through SetIndex.
    /// </summary>
    ushort ICloneableCell.GetIndex()
    {
        return RowIndex;
    }

    void ICloneableCell.SetIndex(ushort value)
    {
        RowIndex = value;
    }

    #endregion ICloneableCell Members


    #region IDisposable Members

    public void Dispose()
    {
        // The Disposed bit makes a second call, including the one from the finalizer, return at
        // once.
        if (!IsDisposed)
        {
            if (dataProvider != null)
            {
                dataProvider.Dispose();
                dataProvider = null;

                minOffset = -1;
                lastIndex = -1;
                // Count reports -1 after disposal rather than 0.
                dataLength = -1;
            }

            SetDisposed(true);
            // After an explicit Dispose the finalizer does not run again.
            GC.SuppressFinalize(this);
        }
    }

    #endregion IDisposable Members


    #region Destructor

    ~RecordTableWriter()
    {
        Dispose();
    }

    #endregion Destructor


    #region IRecordStorage Members

    public int FirstIndex
    {
        get { return minOffset; }
        set { minOffset = value; }
    }

    public int LastIndex
    {
        get { return lastIndex; }
        set { lastIndex = value; }
    }

    /// <summary>
    /// Reports the bytes in use; it is 0 after Reset and -1 after Dispose.
    /// </summary>
    public int Count
    {
        get { return dataLength; }
    }

    public int Capacity
    {
        // Reports 0 while no provider has been allocated.
        get { return dataProvider == null ? 0 : dataProvider.Capacity; }
    }

    public bool HasRkBlank
    {
        get { return (Options & StorageOptions.HasRKBlank) != 0; }
        set { if (value) Options |= StorageOptions.HasRKBlank; else Options &= ~StorageOptions.HasRKBlank; }
    }

    public bool HasMultiRkBlank
    {
        get { return (Options & StorageOptions.HasMultiRKBlank) != 0; }
        set { if (value) Options |= StorageOptions.HasMultiRKBlank; else Options &= ~StorageOptions.HasMultiRKBlank; }
    }

    private bool IsDisposed
    {
        get { return (Options & StorageOptions.Disposed) != 0; }
    }

    private void SetDisposed(bool value)
    {
        if (value)
            Options |= StorageOptions.Disposed;
        else
            Options &= ~StorageOptions.Disposed;

    }
    #endregion


    #region Implementation

    #region IRecordStorage Implementation

    public DataProvider DataProvider
    {
        get { return dataProvider; }
    }

    /// <summary>
    /// Returns 4 bytes for the 97–2003 format and 8 for any other version.
    /// </summary>
    public int GetHeaderSize()
    {
        if (excelVersion == ExcelVersion.Version97to2003)
        {
            return 4;
        }
        else
        {
            return 8;
        }
    }

    public ExcelVersion ExcelVersion
    {
        get { return excelVersion; }
    }

    internal bool HasPendingData
    {
        get
        {
            return hasPendingData;
        }
        set
        {
            hasPendingData = value;
        }
    }

    /// <summary>
    /// The main enumerator for the Row storage.
    /// </summary>
    public IEnumerator GetEnumerator(RecordExtractor extractor)
    {
        if (extractor == null)
            throw new ArgumentNullException();

        return new RowStorageEnumerator(this, extractor);
    }

    /// <summary>
    /// Sets the format index of the cell at the given column, and creates a Blank record for it if
    /// no record is stored there.
    /// </summary>
    public void ProcessCellRecord(int row, int column, int xfIndex, int block)
    {
        bool found;
        int pos = SeekRecord(column, out found);

        if (!found)
        {
            // When the column has no record, a new Blank cell is built with the xf index stored in
            // ShortValue and written through WriteRecord, which flushes first.
            BiffRecord3 blankRecord = UtilityMethods.CreateCellRecord(row, column, TBIFFRecord.Blank);
            ((ChartCoordinateRecordBase)blankRecord).ShortValue = (ushort)xfIndex;

            WriteRecord(column, blankRecord, block);
            return;
        }

        TBIFFRecord ID = (TBIFFRecord)dataProvider.ReadInt16(pos);

        // The strides 6 and 2 match the per-column entry sizes of BIFF MulRK (xf plus RK value)
        // and MulBlank (xf only), so the right entry inside the shared record is changed.
        if (ID == TBIFFRecord.MulRK)
        {
            WriteRecordAt(pos, (ushort)xfIndex, column, 6);
            return;
        }

        if (ID == TBIFFRecord.MulBlank)
        {
            WriteRecordAt(pos, (ushort)xfIndex, column, 2);
            return;
        }

        // Any other single-cell record is passed to WriteRecordCode at its position with the new
        // xf index.
        WriteRecordCode(pos, (ushort)xfIndex);
    }

    /// <summary>Reads the record stored at the given position</summary>
    /// <param name="index">Position of the needed record (zero based)</param>
    /// <returns>The needed BIFF record</returns>
    [CLSCompliant(false)]
    public BiffRecordRaw GetRecordAt(int index)
    {
        // Here index is a byte position in the buffer, not a column. With dataLength 40, index 40
        // throws.
        if (index < 0 || index >= dataLength)
            throw new ArgumentOutOfRangeException();

        return RecordFactory.ParseRecord(dataProvider, index, ExcelVersion);
    }

    [CLSCompliant(false)]
    public BiffRecord3 ReadRecord(int index, int block)
    {
        if (HasMultiRkBlank)
            FlushBlock(false, block);

        // Returns null for an empty row or for a column outside the stored range, before any
        // search.
        if (minOffset < 0 || index < minOffset || index > lastIndex)
            return null;

        bool exact;
        int pos = SeekRecord(index, out exact);
        BiffRecordRaw rec = null;

        // The body starts 4 bytes after the record start, after the id and the length fields. A
        // column with no exact match returns null.
        if (exact)
        {
            int id = dataProvider.ReadInt16(pos);
            int length = dataProvider.ReadInt16(pos + 2);

            rec = RecordFactory.CreateRecord(id);
            rec.Length = length;
            rec.ParseStructure(dataProvider, pos + 4, length, ExcelVersion);
        }

        // The as cast also returns null when the parsed record is not a BiffRecord3.
        return rec as BiffRecord3;
    }

    [CLSCompliant(false)]
    public BiffRecord3 ReadRecordWithExtractor(int index, int block, RecordExtractor extractor)
    {
        if (HasMultiRkBlank)
            FlushBlock(false, block);

        if (minOffset < 0 || index < minOffset || index > lastIndex)
            return null;

        bool exact;
        int pos = SeekRecord(index, out exact);
        BiffRecordRaw rec = null;

        if (exact)
        {
            int id = dataProvider.ReadInt16(pos);
            int length = dataProvider.ReadInt16(pos + 2);

            // The same as ReadRecord, except that the extractor supplies the record instance for
            // the id.
            rec = extractor.GetRecord(id);
            rec.Length = length;
            rec.ParseStructure(dataProvider, pos + 4, length, ExcelVersion);
        }

        return rec as BiffRecord3;
    }

    [CLSCompliant(false)]
    public void WriteRecord(int column, BiffRecord3 record, int block)
    {
        // Flushing before the write keeps the new record from being mixed into a block that has
        // not yet been split.
        if (HasMultiRkBlank)
            FlushBlock(false, block);

        WriteRecords(column, record, block);
    }

    /// <summary>Clears the storage </summary>
    public void Reset()
    {
        // Only the bookkeeping is cleared. The provider and its capacity stay allocated for reuse,
        // and the format index goes back to 0.
        minOffset = -1;
        lastIndex = -1;

        dataLength = 0;

        SetFormatIndex(0);
    }

    public void WriteString(int column, string text, int block)
    {
        int formulaOffset;
        // The lookup runs before the null check, so a null text still performs the search but
        // writes nothing.
        int pos = FindRecordOffset(column, out formulaOffset);

        if (text == null)
            return;

        // A negative position means no place was found for the string, and the call fails.
        if (pos < 0)
            throw new NotSupportedException();

        // The timestamp is written into the formula record at formulaOffset before the String
        // record is added.
        FormulaRecord.WriteStoredTimestamp(dataProvider, formulaOffset, ExcelVersion);

        StringRecord3 stringRecord = (StringRecord3)RecordFactory.CreateRecord(TBIFFRecord.String);
        stringRecord.SetText(text);

        // Adds 4 bytes for the id and length header to the body size.
        int size = stringRecord.GetStoreSize(ExcelVersion) + 4;
        ReplaceRecordData(pos, 0, size, stringRecord, block);
    }

    [CLSCompliant(false)]
    internal void WriteStructure(int column, ArrayFormulaRecord record, int block)
    {
        bool exact;
        int pos = SeekRecord(column, out exact);

        // The column must hold a Formula record exactly; an array record can only follow a
        // formula.
        if (!exact)
            throw new ArgumentOutOfRangeException();

        TBIFFRecord ID = (TBIFFRecord)dataProvider.ReadInt16(pos);
        if (ID != TBIFFRecord.Formula)
            throw new ArgumentOutOfRangeException();

        pos = SkipRecord(pos);

        // An existing Array record right after the formula is removed first, so the formula is
        // followed by at most one.
        if (pos < dataLength)
        {
            ID = (TBIFFRecord)dataProvider.ReadInt16(pos);
            if (ID == TBIFFRecord.Array)
                RemoveRecord(pos);
        }

        // A null record therefore only removes the existing array part.
        if (record == null)
            return;

        // The new Array record goes at the position just after the formula, with 4 header bytes
        // added to its size.
        int size = 4 + record.GetStoreSize(ExcelVersion);
        ReplaceRecordData(pos, 0, size, record, block);
    }

    /// <summary>
    /// Gets a raw array record
    /// </summary>
    /// <param name="pos">Position of the formula record</param>
    /// <returns>The needed raw array record</returns>
    [CLSCompliant(false)]
    public ArrayFormulaRecord ReadStructure(int pos)
    {
        TBIFFRecord ID = (TBIFFRecord)dataProvider.ReadInt16(pos);

        if (ID != TBIFFRecord.Formula)
            return null;

        // pos is a byte position. The result is non-null only when a Formula at pos is followed
        // directly by an Array record inside the used bytes.
        pos = SkipRecord(pos);

        if (pos >= dataLength)
            return null;

        ID = (TBIFFRecord)dataProvider.ReadInt16(pos);

        if (ID != TBIFFRecord.Array)
            return null;
        else
            return (ArrayFormulaRecord)RecordFactory.ParseRecord(dataProvider, pos, ExcelVersion);
    }

    /// <summary>
    /// Gets a raw array record
    /// </summary>
    /// <param name="column">Column of the starting cell of the array formula</param>
    /// <returns>The needed raw array record</returns>
    [CLSCompliant(false)]
    internal ArrayFormulaRecord ReadStructureAt(int column)
    {
        bool exact;
        int loc = SeekRecord(column, out exact);
        // Throws when the column has no record of its own, rather than returning null.
        if (!exact)
            throw new ArgumentOutOfRangeException();

        return ReadStructure(loc);
    }

    #endregion


    #region IRecordStorage Modification

    public object Clone()
    {
        // The clone allocates on the same heap as this instance, or with IntPtr.Zero when the
        // provider is not a HeapOwner.
        IntPtr hProvider = GetHeapHandle();
        return CloneWithHandle(hProvider);
    }

    /// <summary>
    /// Gets the heap handle of the provider.
    /// </summary>
    private IntPtr GetHeapHandle()
    {
        HeapOwner owner = dataProvider as HeapOwner;
        if (owner == null)
            return IntPtr.Zero;

        return owner.acte();
    }


    public object CloneWithHandle(IntPtr handle)
    {
        // The clone starts with row 0, and its caller sets the real row index.
        RecordTableWriter recClone = new RecordTableWriter(0, DefaultRowHeight, DefaultXfIndex);

        // Bytes are copied only when there is data; otherwise the clone has no provider but gets
        // the same bounds and flags.
        if (dataProvider != null && dataLength > 0 && minOffset >= 0)
        {
            recClone.dataProvider = UnitConverter.CreateDataProvider(handle);
            // Reserves at least the source capacity, so the copy of dataLength bytes fits.
            recClone.ReserveCapacity(Capacity, 1);
            dataProvider.CopyTo(0, recClone.dataProvider, 0, dataLength);
        }

        recClone.minOffset = minOffset;
        recClone.lastIndex = lastIndex;
        recClone.dataLength = dataLength;
        recClone.Options = Options;
        recClone.RowOptionFlags = RowOptionFlags;
        recClone.excelVersion = excelVersion;
        recClone.DefaultXfIndex = DefaultXfIndex;
        // The worksheet and workbook references are shared with the source, not duplicated.
        recClone.worksheet = worksheet;
        recClone.workbook = workbook;

        return recClone;
    }

    /// <summary>
    /// Creates a cloned record storage which contains only part of
    /// the data.
    /// </summary>
    /// <param name="start">Index of the starting cell</param>
    /// <param name="end">Index of the ending cell</param>
    public RecordTableWriter CreateSlice(int start, int end, int block)
    {
        RecordTableWriter clone = new RecordTableWriter(0, DefaultRowHeight, DefaultXfIndex);
        clone.Options = Options;
        clone.RowOptionFlags = RowOptionFlags;
        clone.excelVersion = excelVersion;
        clone.DefaultXfIndex = DefaultXfIndex;

        if (dataLength > 0)
        {
            // Clamps the request to the stored columns. With columns 2..10 held, a slice of 5..20
            // becomes 5..10, and a slice of 12..20 returns null.
            start = Math.Max(minOffset, start);
            end = Math.Min(lastIndex, end);

            if (start > end)
                return null;

            FlushBlock(false, block);
            // GetBounds gives the byte range in X and Y and adjusts start and end to the columns
            // it actually covers. A negative start means nothing was found.
            Point bounds = GetBounds(start, end, out start, out end);

            if (start < 0)
                return null;

            int first = bounds.X;
            int last = bounds.Y;
            int length = last - first;

            // Only a non-empty byte range gets a provider and a copy; the slice's bytes begin at
            // offset 0.
            if (length > 0)
            {
                clone.OpenDataProvider(GetHeapHandle());
                clone.ReserveCapacity(length, block);
                dataProvider.CopyTo(first, clone.dataProvider, 0, length);
            }

            clone.minOffset = start;
            clone.lastIndex = end;
            clone.dataLength = length;
        }

        // The last-access row and column in the slice are reset to -1.
        clone.LastRowIndex = -1;
        clone.LastColIndex = -1;
        clone.worksheet = worksheet;
        clone.workbook = workbook;

        return clone;
    }

    public RecordTableWriter CloneWithSharedStrings(SSTDictionary sourceStrings, SSTDictionary targetStrings, Dictionary<int, int> indexMap, Dictionary<string, string> nameMap, Dictionary<int, int> fontMap, Dictionary<int, int> formatMap, Dictionary<int, int> styleMap)
    {
        RecordTableWriter clone = new RecordTableWriter(0, DefaultRowHeight, DefaultXfIndex);
        clone.minOffset = minOffset;
        clone.lastIndex = lastIndex;
        clone.dataLength = dataLength;
        clone.Options = Options;
        clone.DefaultRowHeight = DefaultRowHeight;
        clone.RowOptionFlags = RowOptionFlags;
        clone.excelVersion = excelVersion;
        clone.DefaultXfIndex = DefaultXfIndex;

        if (dataProvider != null && dataLength > 0 && minOffset >= 0)
        {
            // The copy is placed on the target workbook's heap, because the clone belongs to that
            // workbook.
            clone.dataProvider = UnitConverter.CreateDataProvider(targetStrings.Workbook.HeapHandle);
            clone.dataProvider.EnsureCapacity(dataLength);
            dataProvider.CopyTo(0, clone.dataProvider, 0, dataLength);
        }

        // After the raw copy, RemapCellRecords rewrites the records through the given string,
        // name, font, format and style maps.
        clone.RemapCellRecords(sourceStrings, targetStrings, indexMap, nameMap, fontMap, formatMap, styleMap);
        clone.LastRowIndex = -1;
        clone.LastColIndex = -1;

        return clone;
    }

    /// <summary>Removes all records, located in the given cell(s)</summary>
    /// <param name="start">Index of the first cell to remove from</param>
    /// <param name="end">Index of the last cell to remove from</param>
    public void ShiftData(int start, int end, int block)
    {
        // An empty row has nothing to remove.
        if (minOffset < 0)
            return;

        start = Math.Max(minOffset, start);
        end = Math.Min(lastIndex, end);

        if (start > end)
            return;

        FlushBlock(false, block);
        // Column bounds are turned into a byte range. For example, with dataLength 100 and a range
        // of 20..50, 30 bytes are removed, the 50 tail bytes move from 50 to 20, and dataLength
        // becomes 70.
        Point bounds = GetBounds(start, end, out start, out end);

        int first = bounds.X;
        int last = bounds.Y;
        int removed = last - first;

        if (removed <= 0)
            return;

        // The tail is moved only when records follow the removed range; removing up to the end
        // just shortens the length.
        int tail = dataLength - last;
        if (tail > 0)
            dataProvider.MoveMemory(first, last, tail);

        dataLength -= removed;
        // The row blocks are scanned again after the buffer shrinks.
        ScanRowBlocks();
    }

    #endregion

    #endregion
}
