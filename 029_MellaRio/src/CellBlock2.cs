/*
 * Holds the cell data of one worksheet as a sparse array of row records indexed by zero-based row,
 * and tracks the first and last row that has a record so that many whole-block operations only
 * walk that span. Rows are filled either by streaming cell records from a binary reader
 * (InitializeTable, or Initialize, which walks DBCell blocks with their row and cell records) or
 * on demand through SetValue and GetOrCreate. Shared formulas met while reading are kept in a
 * dictionary keyed by cell until ApplySharedFormulas expands them and drops the dictionary.
 * Reference updates, index remapping, searching and cloning loop over rows and hand the work to
 * each RecordTableWriter. GetValue, SetValue and HasValue take zero-based indices, while most
 * accessors in the Data Access region take one-based row and column and subtract one.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Security;

/// <summary>
/// Owns one RecordTableWriter per populated row; the row records are disposed by Dispose,
/// DisposeCells and TruncateAt, and deep-copied by Clone.
/// </summary>
internal class CellBlock2 : ICloneable, IDisposable
{
    /// <summary>
    /// Row capacity; GetValue, SetValue and HasValue treat any row at or beyond it as out of range.
    /// Dispose sets it to -1.
    /// </summary>
    private int m_maxIndex;
    /// <summary>
    /// Makes Dispose idempotent, so a later finalizer call or a second explicit call returns at
    /// once.
    /// </summary>
    private bool m_disposed;
    /// <summary>
    /// Created lazily by GetSharedFormulas and keyed by CellKeyHelper.GetCellKey(column, row); set
    /// back to null by ApplySharedFormulas and Dispose, and passed by reference to ReadCellRecords.
    /// </summary>
    private Dictionary<long, SharedFormulaRecord2> m_sharedFormulas;
    private XlsWorkbook m_book;
    private IInternalWorksheet m_sheet;
    /// <summary>
    /// Null after Dispose, which is why several members test it before looping.
    /// </summary>
    private RecordArray m_records = new RecordArray();
    /// <summary>
    /// Both bounds are -1 while no row has been registered; ExpandRange widens them and TruncateAt
    /// narrows them. Rows inside the span may still be null.
    /// </summary>
    private int m_firstDefinedRow = -1;
    private int m_lastDefinedRow = -1;

    #region Constructors

    internal CellBlock2(int count, IInternalWorksheet sheet)
    {
        // Starts with no defined rows; the workbook is taken from the sheet so heap handles and
        // default formats come from the same book.
        m_sheet = sheet;
        m_book = sheet.ParentWorkbook;
        m_maxIndex = count;
    }

    internal CellBlock2(CellBlock2 table, bool copyRecords, IInternalWorksheet sheet)
    {
        // Copies the capacity always, but the defined-row bounds only when records are copied, so
        // copyRecords false yields an empty block of the same size.
        m_maxIndex = table.m_maxIndex;
        m_sheet = sheet;
        m_book = sheet.ParentWorkbook;
        if (copyRecords)
        {
            m_firstDefinedRow = table.m_firstDefinedRow;
            m_lastDefinedRow = table.m_lastDefinedRow;
            // Walks the whole capacity rather than the defined span and clones each present row
            // onto this block's workbook heap, so the copy and the source own separate row
            // records.
            for (int i = 0; i < m_maxIndex; i++)
            {
                RecordTableWriter curRecord = table.GetCells().GetRecord(i);
                if (curRecord == null)
                    continue;

                m_records.SetRecord(i, (RecordTableWriter)curRecord.CloneWithHandle(m_book.HeapHandle));
            }
        }
    }

    #endregion Constructors

    #region IDisposable implementation

    public void Dispose()
    {
        // Also called from the finalizer, so the flag keeps row records from being disposed twice.
        if (m_disposed)
            return;

        if (m_firstDefinedRow >= 0)
        {
            // Only the defined span is visited, since rows outside it are never registered through
            // ExpandRange.
            for (int i = m_firstDefinedRow; i <= m_lastDefinedRow; i++)
            {
                RecordTableWriter record = m_records.GetRecord(i);
                if (record != null)
                    record.Dispose();
            }
        }

        m_firstDefinedRow = -1;
        m_lastDefinedRow = -1;
        m_maxIndex = -1;
        m_records = null;
        m_disposed = true;
        m_book = null;

        if (m_sharedFormulas != null)
        {
            m_sharedFormulas.Clear();
            m_sharedFormulas = null;
        }

        // The explicit call has already released everything, so the finalizer is not needed
        // afterwards.
        GC.SuppressFinalize(this);
    }

    ~CellBlock2()
    {
        Dispose();
    }

    #endregion

    #region ICloneable implementation

    public virtual object Clone()
    {
        // Deep copy bound to the same sheet; rows are cloned through the copy constructor with
        // copyRecords true.
        return new CellBlock2(this, true, m_sheet);
    }

    public virtual object Clone(IInternalWorksheet sheet)
    {
        // Same deep copy, but the clone belongs to the given sheet and takes its heap handle from
        // that sheet's workbook.
        return new CellBlock2(this, true, sheet);
    }

    #endregion

    #region Properties

    internal IApplicationContext GetApplication()
    {
        return m_book.AppImplementation;
    }

    public RecordArray GetCells()
    {
        return m_records;
    }

    public int GetRowCount()
    {
        return m_maxIndex;
    }

    public void SetRowCount(int value)
    {
        // Resizes the row array and clamps both bounds with Math.Min; an empty block keeps -1
        // because Math.Min(-1, value) is -1 for any non-negative value.
        m_maxIndex = value;
        m_records.Resize(value);
        m_lastDefinedRow = Math.Min(m_lastDefinedRow, value);
        m_firstDefinedRow = Math.Min(m_firstDefinedRow, value);
    }

    /// <summary>
    /// Gets first rows index
    /// </summary>
    /// <returns>Index of first row or -1 if no record</returns>
    public int GetFirstIndex()
    {
        // Also -1 after Dispose; a non-negative result does not mean the row at that index is
        // non-null.
        return m_firstDefinedRow;
    }

    /// <summary>
    /// Gets last row index
    /// </summary>
    /// <returns>Index of last row</returns>
    public int GetLastIndex()
    {
        return m_lastDefinedRow;
    }

    public object GetValue(int row, int column)
    {
        // Zero-based row; out-of-range rows and rows without a record both yield null instead of
        // throwing.
        if (row >= m_maxIndex || row < 0)
            return null;

        RecordTableWriter record = GetCells().GetRecord(row);
        if (record == null)
            return null;

        // The application's Decimals setting is passed on every read so numeric conversion in the
        // row record follows it.
        return record.ReadRecord(column, GetApplication().Decimals());
    }

    public void SetValue(int row, int column, object value)
    {
        // Unlike GetValue, an out-of-range row throws here.
        if (row >= m_maxIndex || row < 0)
            throw new ArgumentOutOfRangeException("index");

        // A row is only created when value is non-null, so setting null on a missing row returns
        // without allocating anything.
        RecordTableWriter record = GetOrCreate(row, m_sheet.DefaultPrintRowHeight, value != null, m_book.Version);
        if (record == null)
            return;

        // The row record is bound to this workbook and sheet before writing, since the write may
        // need either of them.
        record.SetWorkbook(m_book, row);
        record.SetWorksheet(m_sheet);
        // A non-null value that is not a BiffRecord3 makes this cast throw InvalidCastException.
        record.WriteRecord(column, (BiffRecord3)value, GetApplication().Decimals());
    }

    public Dictionary<long, SharedFormulaRecord2> GetSharedFormulas()
    {
        // Lazy creation means callers always get a live dictionary; after ApplySharedFormulas this
        // creates a new, empty one.
        if (m_sharedFormulas == null)
            m_sharedFormulas = new Dictionary<long, SharedFormulaRecord2>();
        return m_sharedFormulas;
    }

    private int SharedFormulaCount
    {
        get
        {
            // Reports zero without allocating the dictionary, unlike GetSharedFormulas.
            if (m_sharedFormulas == null)
                return 0;
            return m_sharedFormulas.Count;
        }
    }

    public XlsWorkbook GetWorkbook()
    {
        return m_book;
    }

    #endregion

    #region Public members

    public void DisposeCells()
    {
        // Nothing to do while no row has been registered.
        if (m_firstDefinedRow == -1)
            return;

        for (int i = m_firstDefinedRow; i <= m_lastDefinedRow; i++)
        {
            // Each slot is cleared before its record is disposed; the defined-row bounds are left
            // as they were.
            RecordTableWriter record = m_records.GetRecord(i);
            m_records.SetRecord(i, null);
            if (record != null)
                record.Dispose();
        }
    }

    public virtual RecordTableWriter CreateRow(int row, int height, ExcelVersion version)
    {
        // New rows start with the workbook's default XF index and the given height.
        RecordTableWriter record = new RecordTableWriter(row, height, m_book.DefaultXFIndex);
        switch (version)
        {
            // The versions take different values for the first argument of SetVersionRange; any
            // version not listed throws ArgumentOutOfRangeException.
            case ExcelVersion.Version97to2003:
                record.SetVersionRange(4, GetApplication().Decimals(), version);
                break;
            case ExcelVersion.Version2007:
            case ExcelVersion.Version2010:
            case ExcelVersion.Version2013:
            case ExcelVersion.Version2016:
                record.SetVersionRange(8, GetApplication().Decimals(), version);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        return record;
    }

    public bool HasValue(int row, int column)
    {
        // Returns false for out-of-range rows, after Dispose and for missing rows instead of
        // throwing.
        if (row < 0 || row >= m_maxIndex)
            return false;
        if (m_records == null)
            return false;

        RecordTableWriter record = m_records.GetRecord(row);
        if (record == null)
            return false;

        return record.ContainsRecord(column);
    }

    [CLSCompliant(false)]
    internal ArrayFormulaRecord GetArrayRecord(BiffRecord3 record)
    {
        // Only a formula record whose token list is exactly one SharedAreaPtg leads to a result;
        // every other shape returns null.
        if (record == null)
            throw new ArgumentNullException("record");
        if (record.TypeCode != TBIFFRecord.Formula)
            return null;

        FormulaRecord formula = (FormulaRecord)record;
        Ptg[] tokens = formula.Tokens();
        if (tokens == null)
            return null;
        if (tokens.Length != 1)
            return null;

        SharedAreaPtg ptg = tokens[0] as SharedAreaPtg;
        if (ptg == null)
            return null;

        // The row and column stored in the token locate the row record whose structure at that
        // column is returned.
        int row = ptg.Row;
        int column = ptg.Column;
        RecordTableWriter rowRecord = GetCells().GetRecord(row);
        if (rowRecord == null)
            return null;

        return rowRecord.ReadStructureAt(column);
    }

    public void ExpandRange(int row)
    {
        // The first registered row sets both bounds. Afterwards the span only grows: bounds 5..9
        // with row 2 become 2..9, with row 12 become 5..12.
        if (m_firstDefinedRow < 0)
        {
            m_firstDefinedRow = row;
            m_lastDefinedRow = row;
            return;
        }
        m_firstDefinedRow = Math.Min(m_firstDefinedRow, row);
        m_lastDefinedRow = Math.Max(m_lastDefinedRow, row);
    }

    public void SetRecord(int index, RecordTableWriter record)
    {
        // The index widens the defined span even when record is null.
        GetCells().SetRecord(index, record);
        ExpandRange(index);
    }

    public void UpdateReferences(int sourceSheetIndex, int sourceBookIndex, Rectangle sourceRange, int destSheetIndex, Rectangle destRange)
    {
        // Nothing to update while no row is registered or after Dispose.
        if (m_firstDefinedRow < 0)
            return;
        if (m_records == null)
            return;

        // Decimals is read once and reused for every row.
        int decimals = GetApplication().Decimals();
        for (int i = m_firstDefinedRow; i <= m_lastDefinedRow; i++)
        {
            RecordTableWriter record = m_records.GetRecord(i);
            if (record != null)
                record.OffsetFormulas(sourceSheetIndex, sourceBookIndex, sourceRange, destSheetIndex, destRange, decimals, m_book);
        }
    }

    public void ApplyRowFormat(int index)
    {
        if (m_records == null)
            return;

        // Each defined row gets ShiftData over the column pair index and index + 1.
        int decimals = m_book.AppImplementation.Decimals();
        for (int i = m_firstDefinedRow; i <= m_lastDefinedRow; i++)
        {
            RecordTableWriter record = m_records.GetRecord(i);
            if (record != null)
                record.ShiftData(index, index + 1, decimals);
        }
    }

    public void TruncateAt(int index)
    {
        if (m_records == null)
            return;

        // Disposes and clears the row, then rescans the span inward to find the new bounds.
        RecordTableWriter record = m_records.GetRecord(index);
        if (record != null)
            record.Dispose();

        SetRecord(index, null);

        // Example: rows 2, 5 and 9 with bounds 2..9 and TruncateAt(9): the forward scan stops at
        // 2, the backward scan skips 9 through 6 and stops at 5, giving bounds 2..5.
        bool found = false;
        for (int i = m_firstDefinedRow; i <= m_lastDefinedRow; i++)
        {
            if (m_records.GetRecord(i) != null)
            {
                found = true;
                m_firstDefinedRow = i;
                break;
            }
        }

        for (int i = m_lastDefinedRow; i >= m_firstDefinedRow; i--)
        {
            if (m_records.GetRecord(i) != null)
            {
                found = true;
                m_lastDefinedRow = i;
                break;
            }
        }

        // No remaining row in the old span resets the block to the empty state.
        if (!found)
        {
            m_firstDefinedRow = -1;
            m_lastDefinedRow = -1;
        }
    }

    public void UpdateIndexes(XlsWorkbook book, int[] indexes)
    {
        // The array overload passes indexes to RemapFormulas for every present row in the defined
        // span.
        if (indexes == null)
            throw new ArgumentNullException("indexes");
        if (m_firstDefinedRow < 0)
            return;

        int decimals = GetApplication().Decimals();
        for (int i = m_firstDefinedRow; i <= m_lastDefinedRow; i++)
        {
            RecordTableWriter record = m_records.GetRecord(i);
            if (record != null)
                record.RemapFormulas(book, indexes, decimals);
        }
    }

    public void UpdateIndexes(XlsWorkbook book, IDictionary<int, int> indexes)
    {
        // Same walk as the array overload, with a dictionary mapping for RemapFormulas.
        if (indexes == null)
            throw new ArgumentNullException("indexes");
        if (m_firstDefinedRow < 0)
            return;

        int decimals = GetApplication().Decimals();
        for (int i = m_firstDefinedRow; i <= m_lastDefinedRow; i++)
        {
            RecordTableWriter record = m_records.GetRecord(i);
            if (record != null)
                record.RemapFormulas(book, indexes, decimals);
        }
    }

    public void ApplySharedFormulas(XlsWorkbook book)
    {
        // Each key is split back into the row and column of the anchor cell, and that cell's
        // formula is expanded over its row span.
        if (SharedFormulaCount > 0)
        {
            foreach (KeyValuePair<long, SharedFormulaRecord2> pair in GetSharedFormulas())
            {
                long key = pair.Key;
                SharedFormulaRecord2 formula = pair.Value;
                int row = CellKeyHelper.GetRow(key);
                int column = CellKeyHelper.GetColumn(key);
                ApplySharedFormula(book, row, column, formula);
            }
        }
        // The dictionary is dropped even when it was empty, so this runs once after all rows are
        // loaded; a later GetSharedFormulas starts over empty.
        m_sharedFormulas = null;
    }

    [CLSCompliant(false)]
    internal void ApplySharedFormula(XlsWorkbook book, int row, int column, SharedFormulaRecord2 formula)
    {
        // Visits every row from the formula's first to last row inclusive and lets each present
        // row convert its own cells that refer to the anchor.
        int first = formula.GetFirstRow();
        int last = formula.GetLastRow();
        for (int i = first; i <= last; i++)
        {
            RecordTableWriter record = m_records.GetRecord(i);
            if (record != null)
                record.ConvertSharedFormula(book, row, column, formula);
        }
    }

    public void MeasureRecords(List<int> sizes)
    {
        // A null list throws; an empty block leaves the list untouched.
        if (sizes == null)
            throw new ArgumentNullException("sizes");
        if (m_firstDefinedRow < 0)
            return;

        // Each present row appends its own sizes, so the list order follows ascending row order.
        for (int i = m_firstDefinedRow; i <= m_lastDefinedRow; i++)
        {
            RecordTableWriter record = m_records.GetRecord(i);
            if (record != null)
                record.MeasureRecords(sizes);
        }
    }

    public void CopyFrom(CellBlock2 source, SSTDictionary sourceSst, SSTDictionary destSst, Dictionary<int, int> styleIndexes, Dictionary<string, string> names, Dictionary<int, int> fontIndexes, Dictionary<int, int> formatIndexes, Dictionary<int, int> extendedIndexes)
    {
        // Adopts the source bounds and starts a fresh record array before copying, so rows are
        // placed at the same indices as in the source.
        m_firstDefinedRow = source.m_firstDefinedRow;
        m_lastDefinedRow = source.m_lastDefinedRow;
        m_records = new RecordArray();
        if (source.m_firstDefinedRow < 0)
            return;

        for (int i = m_firstDefinedRow; i <= m_lastDefinedRow; i++)
        {
            RecordTableWriter record = source.m_records.GetRecord(i);
            if (record == null)
                continue;

            // Each row is cloned with shared strings moved from the source table to the
            // destination table and with style, name, font, format and extended indexes remapped
            // through the given maps.
            RecordTableWriter copy = record.CloneWithSharedStrings(sourceSst, destSst, styleIndexes, names, fontIndexes, formatIndexes, extendedIndexes);
            SetRecord(i, copy);
        }

        // Calling GetSharedFormulas on the source creates an empty dictionary there when it had
        // none.
        if (source.GetSharedFormulas().Count <= 0)
            return;

        // Dictionary.Add throws ArgumentException when this block already holds the same cell key.
        foreach (KeyValuePair<long, SharedFormulaRecord2> pair in source.GetSharedFormulas())
            GetSharedFormulas().Add(pair.Key, pair.Value);
    }

    public List<long> FindAll(IXLSRange range, string findValue, FindType flags, bool findFirst, XlsWorkbook book)
    {
        // Same search with ExcelFindOptions.None.
        return FindAll(range, findValue, flags, ExcelFindOptions.None, findFirst, book);
    }

    public List<long> FindAll(IXLSRange range, string findValue, FindType flags, ExcelFindOptions findOptions, bool findFirst, XlsWorkbook book)
    {
        if (range == null)
            throw new ArgumentNullException("range");
        // A null or empty search string returns null, not an empty list.
        if (findValue == null || findValue.Length == 0)
            return null;

        bool isErrorName = FormulaUtil.ErrorNameToCode.ContainsKey(findValue);
        bool findText = (flags & FindType.Text) == FindType.Text;
        bool findError = (flags & FindType.Error) == FindType.Error;
        bool findFormula = (flags & FindType.Formula) == FindType.Formula;
        bool findFormulaString = (flags & FindType.FormulaStringValue) == FindType.FormulaStringValue;

        // At least one of Text, Error, Formula or FormulaStringValue must be set, otherwise
        // ArgumentException.
        if (!findText && !findFormula && !findError && !findFormulaString)
            throw new ArgumentException("flags");

        int errorCode = 0;
        // The error search only counts when findValue is a known error name; then its code is
        // passed to each row, otherwise the code stays 0.
        findError = findError ? isErrorName : false;
        List<long> result = new List<long>();
        if (findError)
            errorCode = FormulaUtil.ErrorNameToCode[findValue];

        // The range is one-based and is converted to zero-based rows and columns for the row
        // records.
        int firstColumn = range.Column - 1;
        int lastColumn = range.LastColumn - 1;
        if (m_records != null)
        {
            int firstRow = range.Row - 1;
            int lastRow = range.LastRow - 1;
            // findFirst is passed down to each row; this loop itself does not stop after the first
            // match.
            for (int i = firstRow; i <= lastRow; i++)
            {
                RecordTableWriter record = m_records.GetRecord(i);
                if (record != null)
                    result.AddRange(record.FindMatches(firstColumn, lastColumn, findValue, flags, findOptions, errorCode, findFirst, book));
            }
        }

        // Cleared after every string search, whether or not anything matched.
        book.IsStartsOrEndsWith = null;
        return result;
    }

    public List<long> FindAll(IXLSRange range, double findValue, FindType flags, bool findFirst, XlsWorkbook book)
    {
        if (range == null)
            throw new ArgumentNullException("range");

        // At least one of FormulaValue or Number must be set, otherwise ArgumentException.
        bool findFormulaValue = (flags & FindType.FormulaValue) != 0;
        bool findNumber = (flags & FindType.Number) != 0;
        if (!findFormulaValue && !findNumber)
            throw new ArgumentException("flags");

        List<long> result = new List<long>();
        int firstColumn = range.Column - 1;
        int lastColumn = range.LastColumn - 1;
        if (m_records == null)
            return result;

        int firstRow = range.Row - 1;
        int lastRow = range.LastRow - 1;
        for (int i = firstRow; i <= lastRow; i++)
        {
            RecordTableWriter record = m_records.GetRecord(i);
            if (record == null)
                continue;

            result.AddRange(record.NumericMatches(firstColumn, lastColumn, findValue, flags, findFirst, book));
            // With findFirst the search returns as soon as any row has produced a match.
            if (findFirst && result.Count > 0)
                return result;
        }
        return result;
    }

    public List<long> FindAll(IXLSRange range, byte findValue, bool isError, bool findFirst, XlsWorkbook book)
    {
        if (range == null)
            throw new ArgumentNullException("range");

        List<long> result = new List<long>();
        int firstColumn = range.Column - 1;
        int lastColumn = range.LastColumn - 1;
        if (m_records == null)
            return result;

        int firstRow = range.Row - 1;
        int lastRow = range.LastRow - 1;
        // Each present row in the one-based range is searched; isError and findFirst are passed
        // through to the row.
        for (int i = firstRow; i <= lastRow; i++)
        {
            RecordTableWriter record = m_records.GetRecord(i);
            if (record != null)
                result.AddRange(record.TypedMatches(firstColumn, lastColumn, findValue, isError, findFirst, book));
        }
        return result;
    }

    /// <summary>
    /// Gets first column index in the range.
    /// </summary>
    public int GetFirstColumn(int firstRow, int lastRow)
    {
        bool found = false;
        int firstCol = int.MaxValue;
        if (m_records == null)
            return -1;

        // Takes the minimum FirstIndex over rows in the inclusive range that hold at least one
        // cell; -1 when none do or after Dispose.
        for (int i = firstRow; i <= lastRow; i++)
        {
            RecordTableWriter row = m_records.GetRecord(i);
            if (row == null || row.Count <= 0)
                continue;

            firstCol = Math.Min(firstCol, row.FirstIndex);
            found = true;
        }

        if (found)
            return firstCol;
        return -1;
    }

    /// <summary>
    /// Gets last column index in the range.
    /// </summary>
    public int FindLastRowIndex(int firstRow, int lastRow)
    {
        bool found = false;
        int lastCol = int.MinValue;
        if (m_records == null)
            return -1;

        // Returns the largest LastIndex among non-empty rows in the inclusive range, or -1 when no
        // row qualifies.
        for (int i = firstRow; i <= lastRow; i++)
        {
            RecordTableWriter row = m_records.GetRecord(i);
            if (row == null || row.Count <= 0)
                continue;

            lastCol = Math.Max(lastCol, row.LastIndex);
            found = true;
        }

        if (found)
            return lastCol;
        return -1;
    }

    public bool HasCellAt(int index)
    {
        // True only for a non-null row inside the defined span; false after Dispose.
        if (m_records == null)
            return false;
        if (index < m_firstDefinedRow)
            return false;
        if (index > m_lastDefinedRow)
            return false;
        return m_records.GetRecord(index) != null;
    }

    public List<long> CollectAddresses(Dictionary<int, object> values)
    {
        // A null or empty map, or a disposed block, yields an empty list rather than null.
        List<long> result = new List<long>();
        if (values == null)
            return result;
        if (values.Count == 0)
            return result;
        if (m_records == null)
            return result;

        // Each present row appends its matching addresses to the shared result list.
        for (int i = m_firstDefinedRow; i <= m_lastDefinedRow; i++)
        {
            RecordTableWriter record = m_records.GetRecord(i);
            if (record != null)
                record.CollectAddresses(values, result);
        }
        return result;
    }

    /// <summary>
    /// Clones table in the specified range only
    /// </summary>
    /// <returns>Clone of this table</returns>
    public CellBlock2 Clone(Rectangle range, int deltaRow, int deltaCol, ref int maxRow, ref int maxColumn)
    {
        // The result has the same capacity and sheet but starts empty.
        CellBlock2 result = new CellBlock2(m_maxIndex, m_sheet);

        // Only rows both inside the Rectangle's Y..Bottom and inside the defined span are visited;
        // X..Right gives the column span.
        int firstRow = Math.Max(range.Y, m_firstDefinedRow);
        int lastRow = Math.Min(range.Bottom, m_lastDefinedRow);
        int firstCol = range.X;
        int lastCol = range.Right;
        int decimals = GetApplication().Decimals();
        for (int i = firstRow; i <= lastRow; i++)
        {
            RecordTableWriter rec = m_records.GetRecord(i);
            if (rec == null)
                continue;

            // The slice is moved by the deltas and the source row gets ShiftData over the copied
            // columns.
            RecordTableWriter slice = rec.CreateSlice(firstCol, lastCol, decimals);
            if (slice != null)
            {
                slice.OffsetRecords(deltaRow, deltaCol, decimals);
                rec.ShiftData(firstCol, lastCol, decimals);
                // maxRow and maxColumn are only ever raised, so the caller's starting values act
                // as a floor.
                maxRow = Math.Max(maxRow, i + deltaRow);
                maxColumn = Math.Max(maxColumn, slice.LastIndex);
            }
            // Stored at the shifted row even when the slice is null.
            result.SetRecord(i + deltaRow, slice);
        }
        // Bounds are set from the whole shifted range: Y 2 and Height 3 give Bottom 5, and
        // deltaRow 10 gives bounds 12..15, whether or not those rows hold slices.
        result.m_firstDefinedRow = range.Y + deltaRow;
        result.m_lastDefinedRow = range.Bottom + deltaRow;
        return result;
    }

    public void RemapIndexes(Dictionary<int, int> indexes)
    {
        if (m_records == null)
            return;
        if (m_firstDefinedRow < 0)
            return;

        // The dictionary overload calls RemapRecordIndexes on every present row in the defined
        // span.
        for (int i = m_firstDefinedRow; i <= m_lastDefinedRow; i++)
        {
            RecordTableWriter record = m_records.GetRecord(i);
            if (record != null)
                record.RemapRecordIndexes(indexes, GetApplication().Decimals());
        }
    }

    public void RemapIndexes(int[] indexes)
    {
        if (m_records == null)
            return;
        if (m_firstDefinedRow < 0)
            return;

        // The array overload calls RemapRecordIndexesArray on every present row in the defined
        // span.
        for (int i = m_firstDefinedRow; i <= m_lastDefinedRow; i++)
        {
            RecordTableWriter record = m_records.GetRecord(i);
            if (record != null)
                record.RemapRecordIndexesArray(indexes, GetApplication().Decimals());
        }
    }

    public void CopyRecordRange(int index)
    {
        if (m_records == null)
            return;
        if (m_firstDefinedRow < 0)
            return;

        // The default XF index is read once and passed with index to every present row.
        int defaultXFIndex = m_book.DefaultXFIndex;
        for (int i = m_firstDefinedRow; i <= m_lastDefinedRow; i++)
        {
            RecordTableWriter record = m_records.GetRecord(i);
            if (record != null)
                record.CopyRecordRange(index, defaultXFIndex);
        }
    }

    internal void ForEachMappedRecord(Dictionary<int, int> indexes, IndexChangedHandler handler)
    {
        if (m_records == null)
            return;

        // The handler is passed to each present row together with the index map.
        for (int i = m_firstDefinedRow; i <= m_lastDefinedRow; i++)
        {
            RecordTableWriter record = m_records.GetRecord(i);
            if (record != null)
                record.ForEachMappedRecord(indexes, handler);
        }
    }

    [CLSCompliant(false)]
    internal void InitializeTable(BiffRecordReader2 reader, bool copyRowRecords, SSTDictionary sstCache, XlsWorksheet worksheet, IDecryptor decryptor)
    {
        // Reads records one after another until one is not a cell, row or related record; the
        // stream is then put back at that record's start so the caller can read it.
        if (reader == null)
            throw new ArgumentNullException("reader");

        BinaryReader binaryReader = reader.Reader;
        Stream sourceStream = binaryReader.BaseStream;
        byte[] buffer = reader.Buffer;
        RecordTableWriter current = null;
        int currentRow = -1;
        int row = 0;
        int column = 0;
        DataProvider provider = new ByteArrayDataProvider(buffer);

        while (true)
        {
            // Each record starts with a 4-byte header, a 16-bit type code followed by a 16-bit
            // length.
            long position = sourceStream.Position;
            sourceStream.Read(buffer, 0, 4);
            short code = BitConverter.ToInt16(buffer, 0);
            TBIFFRecord type = (TBIFFRecord)code;
            short length = BitConverter.ToInt16(buffer, 2);
            // A type code of 0 throws, as does a length that is negative or does not fit the
            // buffer after the header; the signed read makes lengths above 32767 negative, so they
            // are rejected too.
            if (code == 0)
                throw new ArgumentOutOfRangeException("type");
            if (length < 0 || length > buffer.Length - 4)
                throw new ArgumentOutOfRangeException("length");

            switch (type)
            {
                case TBIFFRecord.Formula:
                case TBIFFRecord.RString:
                case TBIFFRecord.LabelSST:
                case TBIFFRecord.Blank:
                case TBIFFRecord.Number:
                case TBIFFRecord.Label:
                case TBIFFRecord.BoolErr:
                case TBIFFRecord.RK:
                    // The body is read behind the header; after the length grows by 4 it covers
                    // header plus body, and decryption starts at the body's stream offset.
                    sourceStream.Read(buffer, 4, length);
                    length += 4;
                    if (decryptor != null)
                        decryptor.Decrypt(provider, 4, length, position + 4);

                    // Row and column are unsigned 16-bit values at buffer offsets 4 and 6; the
                    // sheet's column range is widened to the one-based column.
                    row = BitConverter.ToUInt16(buffer, 4);
                    column = BitConverter.ToUInt16(buffer, 6);
                    WorksheetHelper.SetColumnRange(m_sheet, column + 1);
                    // Consecutive cells of one row reuse the cached row record instead of looking
                    // it up again.
                    if (currentRow != row)
                    {
                        int height = m_sheet.DefaultPrintRowHeight;
                        current = GetOrCreate(row, height, true, ExcelVersion.Version97to2003);
                        currentRow = row;
                    }

                    // Shared-string cells increase the count in sstCache for the 32-bit index read
                    // at buffer offset 10.
                    if (type == TBIFFRecord.LabelSST)
                    {
                        int sstIndex = BitConverter.ToInt32(buffer, 10);
                        sstCache.AddIncrease(sstIndex);
                    }

                    // A cell at or before the row's last column is inserted in place; otherwise it
                    // is appended.
                    if (current.LastIndex >= column)
                        current.InsertBytes(column, length, buffer, GetApplication().Decimals());
                    else
                        current.WriteBytesRecord(length, buffer, GetApplication().Decimals());

                    current.UpdateRowBounds(column, column);
                    break;

                case TBIFFRecord.MulRK:
                case TBIFFRecord.MulBlank:
                    // Here the body is decrypted before the length grows by 4, and the last column
                    // is then read from the final 16 bits of the body.
                    sourceStream.Read(buffer, 4, length);
                    if (decryptor != null)
                        decryptor.Decrypt(provider, 4, length, position + 4);

                    row = BitConverter.ToUInt16(buffer, 4);
                    column = BitConverter.ToUInt16(buffer, 6);
                    length += 4;
                    int lastColumn = BitConverter.ToUInt16(buffer, length - 2);
                    WorksheetHelper.SetColumnRange(m_sheet, lastColumn + 1);
                    if (currentRow != row)
                    {
                        // Rows created by these records use height 0, unlike single-cell records,
                        // which use the sheet's default height.
                        current = GetOrCreate(row, 0, true, ExcelVersion.Version97to2003);
                        currentRow = row;
                    }

                    current.HasMultiRkBlank = true;
                    // The row is flagged before this check, so NotSupportedException leaves that
                    // flag set on the row.
                    if (copyRowRecords)
                        throw new NotSupportedException();

                    if (current.LastIndex >= column)
                        current.InsertBytes(column, length, buffer, GetApplication().Decimals());
                    else
                        current.WriteBytesRecord(length, buffer, GetApplication().Decimals());

                    current.UpdateRowBounds(column, lastColumn);
                    break;

                case TBIFFRecord.DBCell:
                    // DBCell records are skipped without being parsed.
                    sourceStream.Position += length;
                    break;

                case TBIFFRecord.String:
                case TBIFFRecord.Array:
                    // These records extend the previous cell, so one must have been read first.
                    if (current == null)
                        throw new ArgumentNullException("current");

                    sourceStream.Read(buffer, 4, length);
                    length += 4;
                    if (decryptor != null)
                        decryptor.Decrypt(provider, 4, length, position + 4);

                    current.WriteBytesRecord(length, buffer, GetApplication().Decimals());
                    break;

                case TBIFFRecord.Row:
                    sourceStream.Read(buffer, 4, length);
                    if (decryptor != null)
                        decryptor.Decrypt(provider, 4, length, position + 4);

                    // The parsed row record is applied to the worksheet; no row record is created
                    // in this block for it.
                    RowRecord rowRecord = (RowRecord)RecordFactory.CreateRecord(TBIFFRecord.Row);
                    rowRecord.ParseStructure(provider, 4, 0, ExcelVersion.Version97to2003);
                    worksheet.ApplyRowRecord(rowRecord, copyRowRecords);
                    break;

                case TBIFFRecord.SharedFormula2:
                    // The stream is rewound so the reader can read and decrypt the whole record
                    // itself.
                    sourceStream.Position = position;
                    SharedFormulaRecord2 sharedFormula = (SharedFormulaRecord2)reader.ReadDecryptedRecord(decryptor);
                    // Stored under the row and column of the last cell record read before it.
                    AddSharedFormula(row, column, sharedFormula);
                    break;

                default:
                    sourceStream.Position = position;
                    return;
            }
        }
    }

    internal void AddSharedFormula(int row, int column, SharedFormulaRecord2 formula)
    {
        // Column comes first in the key; a second formula for the same cell throws
        // ArgumentException from Dictionary.Add.
        long key = CellKeyHelper.GetCellKey(column, row);
        GetSharedFormulas().Add(key, formula);
    }

    [CLSCompliant(false)]
    internal bool Initialize(IndexRecord indexRecord, BiffRecordReader2 reader, bool copyRowRecords, SSTDictionary sst, XlsWorksheet worksheet)
    {
        // A missing index record returns false before the reader is checked.
        if (indexRecord == null)
            return false;
        if (reader == null)
            throw new ArgumentNullException("reader");

        Stream sourceStream = reader.BaseStream;
        long startPosition = sourceStream.Position;
        DataProvider provider = reader.DataProvider;
        byte[] buffer = reader.Buffer;
        DbCellRecord dbCell = (DbCellRecord)RecordFactory.CreateRecord(TBIFFRecord.DBCell);
        bool result = true;
        int[] offsets = indexRecord.DbCellOffsets;

        // Stops at the first failing block, so later DBCell offsets are not read.
        for (int index = 0, count = offsets.Length; index < count && result; index++)
        {
            int pos = offsets[index];
            sourceStream.Position = pos;
            sourceStream.Read(buffer, 0, 4);
            int type = BitConverter.ToInt16(buffer, 0);
            int length = BitConverter.ToInt16(buffer, 2);
            // Each offset must point at a DBCell header whose length fits the buffer, otherwise
            // the load fails.
            if (type != (int)TBIFFRecord.DBCell)
            {
                result = false;
                break;
            }
            if (length < 0 || length > buffer.Length - 4)
            {
                result = false;
                break;
            }

            sourceStream.Read(buffer, 4, length);
            dbCell.Length = length;
            dbCell.ParseStructure(provider, 4, length, ExcelVersion.Version97to2003);
            // The record's own stream position is kept because ReadDbCellBlock locates the rows
            // relative to it.
            dbCell.StreamPos = pos;
            result = ReadDbCellBlock(dbCell, reader, copyRowRecords, sst, worksheet);
        }

        // On failure the stream goes back to where it was on entry and every loaded row is
        // disposed, so a fallback reader can start clean.
        if (!result)
        {
            sourceStream.Position = startPosition;
            DisposeCells();
        }
        return result;
    }

    public RecordTableWriter GetOrCreate(int row, int height, bool create, ExcelVersion version)
    {
        // With create false a missing row yields null and nothing changes.
        RecordTableWriter record = GetCells().GetRecord(row);
        if (record == null && create)
        {
            // A new row widens the defined span and the sheet's row range, the latter one-based.
            m_records.SetRecord(row, record = CreateRow(row, height, version));
            ExpandRange(row);
            WorksheetHelper.SetRowRange(m_sheet, row + 1);
        }

        // A row without a data provider gets one on the workbook heap whenever create is true, for
        // existing rows as well.
        if (record != null && create && record.DataProvider == null)
            record.OpenDataProvider(m_book.HeapHandle);

        return record;
    }

    public void RemoveRow(int count)
    {
        // Only makes the array hold at least count rows; no row is removed.
        m_records.EnsureCapacity(count);
    }

    public void InsertRows(int index, int count)
    {
        // Inserting past the last defined row changes nothing.
        if (index > m_lastDefinedRow)
            return;

        // Example: last row 9, index 4, count 2 ensures 12 slots, passes OpenGap the 6 rows from 4
        // to 9, and sets the last row to 11.
        RemoveRow(m_lastDefinedRow + count + 1);
        m_records.OpenGap(index, count, m_lastDefinedRow - index + 1);
        m_lastDefinedRow += count;
    }

    private bool ReadDbCellBlock(DbCellRecord dbCell, BiffRecordReader2 reader, bool copyRowRecords, SSTDictionary sst, XlsWorksheet worksheet)
    {
        if (dbCell == null)
            throw new ArgumentNullException("dbCell");
        if (reader == null)
            throw new ArgumentNullException("reader");

        RowRecord row = (RowRecord)RecordFactory.CreateRecord(TBIFFRecord.Row);
        // Returns true without reading anything when the DBCell lists no cell offsets.
        ushort[] offsets = dbCell.GetCellOffsets();
        int count = offsets.Length;
        if (count == 0)
            return true;

        // The first row record lies the DBCell's row offset before the DBCell record itself.
        long rowPosition = dbCell.StreamPos - dbCell.GetRowOffset();
        byte[] buffer = reader.Buffer;
        DataProvider provider = reader.DataProvider;
        Stream stream = reader.BaseStream;
        // Cells of the first row start the first cell offset plus a fixed 20 bytes past that row
        // position.
        long cellPosition = rowPosition + offsets[0] + 16L + 4L;
        bool result = true;
        int length;

        // The loop reads rows up to the next-to-last; offsets[i] is the byte length of the cells
        // following the row being read, and each row record's body plus its 4-byte header advances
        // rowPosition to the next row.
        for (int i = 1; i < count && result; i++)
        {
            stream.Position = rowPosition;
            int rowSize = ReadRowRecord(row, stream, buffer, provider);
            if (rowSize < 0)
                return false;

            rowPosition += rowSize + 4;
            worksheet.ApplyRowRecord(row, copyRowRecords);
            stream.Position = cellPosition;
            length = offsets[i];
            cellPosition += length;
            result = ReadCells(row, stream, length, buffer, sst);
        }

        if (!result)
            return result;

        // The final row has no next offset, so its cell length is the distance from endPosition to
        // the DBCell record's own position; with a single offset endPosition is rowPosition + 16 +
        // 4.
        long endPosition = count > 1 ? stream.Position : rowPosition + 16L + 4L;
        length = (int)(dbCell.StreamPos - endPosition);
        stream.Position = rowPosition;
        int size = ReadRowRecord(row, stream, buffer, provider);
        // The final row record must report a positive length, otherwise the block fails.
        result &= size > 0;
        if (!result)
            return result;

        worksheet.ApplyRowRecord(row, copyRowRecords);
        stream.Position = cellPosition;
        result &= ReadCells(row, stream, length, buffer, sst);
        return result;
    }

    private int ReadRowRecord(RowRecord row, Stream stream, byte[] buffer, DataProvider provider)
    {
        // Reads 20 bytes at once, then only the part of the body beyond 16 bytes; returns the body
        // length, or -1 for a wrong type or a length that does not fit.
        stream.Read(buffer, 0, 20);
        int type = BitConverter.ToInt16(buffer, 0);
        int length = BitConverter.ToInt16(buffer, 2);
        if (type != (int)TBIFFRecord.Row)
            return -1;
        if (length < 0 || length > buffer.Length - 4)
            return -1;

        if (length > 16)
            stream.Read(buffer, 20, length - 16);

        row.ParseStructure(provider, 4, length, ExcelVersion.Version97to2003);
        return length;
    }

    private bool ReadCells(RowRecord row, Stream stream, int length, byte[] buffer, SSTDictionary sst)
    {
        bool result = true;
        // A zero or negative length succeeds without creating the row record.
        if (length <= 0)
            return result;

        RecordTableWriter record = GetOrCreate(row.GetRowIndex(), 0, true, ExcelVersion.Version97to2003);
        // Row settings are loaded before the cell bytes so the row record holds both before
        // parsing.
        record.LoadRowInfo(row, GetApplication().IsDirty());
        int bufferLength = buffer.Length;
        while (length > 0)
        {
            // The cell bytes are copied in chunks no larger than the buffer, so rows longer than
            // the buffer are still read whole.
            int size = Math.Min(length, bufferLength);
            stream.Read(buffer, 0, size);
            record.WriteBytesRecord(size, buffer, GetApplication().Decimals());
            length -= size;
        }

        // The field is passed by reference so the call can create or replace the shared-formula
        // dictionary while parsing the cells.
        result = record.ReadCellRecords(sst, ref m_sharedFormulas);
        return result;
    }

    internal void FlushCells()
    {
        // Asks every present row in the defined span to parse its stored records.
        for (int i = m_firstDefinedRow; i <= m_lastDefinedRow; i++)
        {
            RecordTableWriter record = m_records.GetRecord(i);
            if (record != null)
                record.ParseRecords();
        }
    }

    #endregion

    #region Data Access

    public int GetRowOffset(int row, int column)
    {
        // One-based row and column; returns ReadBoolErrValue of the cell, or 0 when the row has no
        // record.
        RecordTableWriter record = m_records.GetRecord(row - 1);
        if (record != null)
            return record.ReadBoolErrValue(column - 1);
        return 0;
    }

    public int GetCellLength(int row, int column)
    {
        // One-based; returns ReadFormulaType of the cell, or 0 when the row has no record.
        RecordTableWriter record = m_records.GetRecord(row - 1);
        if (record != null)
            return record.ReadFormulaType(column - 1);
        return 0;
    }

    public string GetStringValue(int row, int column)
    {
        // One-based; returns ReadBoolErrText of the cell, or null when the row has no record.
        RecordTableWriter record = GetCells().GetRecord(row - 1);
        if (record != null)
            return record.ReadBoolErrText(column - 1);
        return null;
    }

    internal string GetString(byte row, int column)
    {
        RecordTableWriter rec = GetCells().GetRecord(column - 1);
        if (rec != null)
            return rec.GetErrorName(row & 0xFF);
        return null;
    }

    public string GetCellText(int row, int column)
    {
        // One-based; null when the row has no record, otherwise the formula text read from the
        // cell.
        RecordTableWriter rec = GetCells().GetRecord(row - 1);
        if (rec == null)
            return null;
        return rec.ReadFormulaText(column - 1);
    }

    public double GetNumber(int row, int column)
    {
        // One-based; NaN marks a missing row so it can be told apart from a real zero.
        RecordTableWriter rec = m_records.GetRecord(row - 1);
        if (rec == null)
            return double.NaN;

        // The row is bound to the workbook and sheet before the read, since reading the number may
        // need them.
        rec.SetWorkbook(m_book, row);
        rec.SetWorksheet(m_sheet);
        return rec.ReadCellNumber(column - 1);
    }

    /// <summary>
    /// Gets double value
    /// </summary>
    /// <param name="row">row index</param>
    /// <param name="column">colomn index</param>
    /// <returns>double value from (column,row)</returns>
    public double GetDoubleValue(int row, int column)
    {
        // NaN for a missing row, without binding workbook or sheet as GetNumber does.
        RecordTableWriter rec = m_records.GetRecord(row - 1);
        if (rec == null)
            return double.NaN;
        return rec.ReadDoubleCell(column - 1);
    }

    /// <summary>
    /// Gets boolean value
    /// </summary>
    /// <param name="row">row index</param>
    /// <param name="column">colomn index</param>
    /// <returns>bool value from (column,row)</returns>
    public bool GetBoolValue(int row, int column)
    {
        // Returns IsFormulaCell of the cell, and false when the row has no record.
        RecordTableWriter rec = GetCells().GetRecord(row - 1);
        if (rec != null)
            return rec.IsFormulaCell(column - 1);
        return false;
    }

    /// <summary>
    /// Gets string value
    /// </summary>
    /// <param name="row">row index</param>
    /// <param name="column">colomn index</param>
    /// <param name="sst">shared string table</param>
    /// <returns>string value from (column,row)</returns>
    public string GetSharedString(int row, int column, SSTDictionary sst)
    {
        // Reads through the given table; null when the row has no record.
        RecordTableWriter rec = m_records.GetRecord(row - 1);
        if (rec != null)
            return rec.ReadSharedString(column - 1, sst);
        return null;
    }

    public string GetString(int row, int column, SSTDictionary sst)
    {
        // Returns ReadStringValue of the cell, or null when the row has no record.
        RecordTableWriter rec = m_records.GetRecord(row - 1);
        if (rec != null)
            return rec.ReadStringValue(column - 1);
        return null;
    }

    public Ptg[] GetFormulaTokens(int row, int column)
    {
        // One-based; null when the row has no record.
        RecordTableWriter rec = m_records.GetRecord(row - 1);
        if (rec != null)
            return rec.ReadFormulaTokens(column - 1);
        return null;
    }

    /// <summary>
    /// Gets Cell Flag
    /// </summary>
    public bool GetCellFlag(int index, int column)
    {
        // Unlike its neighbours this takes zero-based row and column and passes them unchanged;
        // returns IsArrayFormula, or false for a missing row.
        RecordTableWriter rec = GetCells().GetRecord(index);
        if (rec != null)
            return rec.IsArrayFormula(column);
        return false;
    }

    /// <summary>
    /// Gets range value type
    /// </summary>
    /// <param name="row">starting row index</param>
    /// <param name="column">starting colomn index</param>
    /// <param name="isString">Force string value</param>
    /// <returns>XlsWorksheet.TRangeValueType value from (column,row) </returns>
    public XlsWorksheet.TRangeValueType GetRangeValueType(int row, int column, bool isString)
    {
        // A missing row reports Blank for every column.
        RecordTableWriter rec = GetCells().GetRecord(row - 1);
        if (rec == null)
            return XlsWorksheet.TRangeValueType.Blank;

        return rec.GetValueType(column - 1, isString);
    }

    /// <summary>
    /// Sets Number Value
    /// </summary>
    [CLSCompliant(false)]
    internal void SetNumberValue(int row, int column, double value, StringRecord3 stringRecord)
    {
        // Writes into an existing row only; a missing row throws ApplicationException instead of
        // being created.
        RecordTableWriter rec = m_records.GetRecord(row - 1);
        if (rec == null)
        {
            throw new ApplicationException("Shared formulas only");
        }

        rec.WriteRecord(column - 1, value, stringRecord, GetApplication().Decimals());
    }

    /// <summary>
    /// Sets values for bool flags
    /// </summary>
    internal void SetCellNullFlagArray(bool[] nullFlags)
    {
        // The same flag array is handed to every present row in the defined span.
        for (int i = m_firstDefinedRow; i <= m_lastDefinedRow; i++)
        {
            RecordTableWriter record = m_records.GetRecord(i);
            if (record == null)
                continue;

            record.WriteBoolArray(nullFlags);
        }
    }

    internal void WriteRowIndices(int[] values)
    {
        // The same array is handed to every present row in the defined span.
        for (int i = m_firstDefinedRow; i <= m_lastDefinedRow; i++)
        {
            RecordTableWriter record = m_records.GetRecord(i);
            if (record == null)
                continue;

            record.WriteIntArray(values);
        }
    }

    #endregion
}
