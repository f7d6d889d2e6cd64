using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Holds the merged cell ranges of a worksheet.
/// </summary>
internal class MergedCellsCollection : XlsObject, ICloneParent
{
    #region Fields and Properties

    private XlsWorksheet mvarWorksheet;
    private List<MergeCellsRecord> innerMergedCells = new List<MergeCellsRecord>();
    private bool m_boolNoInnerMergeStored = true;

    private List<Rectangle> mergedCells = new List<Rectangle>();

    #endregion

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="application">The application context.</param>
    /// <param name="parent">The parent object.</param>
    public MergedCellsCollection(IApplicationContext application, object parent)
        : base(application, parent)
    {
        InitializeWorksheet();
    }

    /// <summary>
    /// Serializes the records into the ArrayList
    /// </summary>
    /// <param name="storage">The destination ArrayList</param>
    public void WriteRecords(RecordArrayList storage)
    {
        int count;

        MergeCellsRecord.CellRange2[] arrAddresses;

        if (m_boolNoInnerMergeStored)
        {

            const int cnAddressCountMax = 1027;

            count = GetMergedCount();
            arrAddresses = new MergeCellsRecord.CellRange2[count];

            for (int iElement = 0; iElement < arrAddresses.Length; iElement++)
            {
                Rectangle mergedCell ;
                mergedCell = mergedCells[iElement];
                arrAddresses[iElement] = ToCellRange( mergedCell );
            }


            int iStartRow = 0;

            int countOfRemainder;

            while ((countOfRemainder = count - iStartRow) > 0)
            {
                int countOfItems = (countOfRemainder > cnAddressCountMax)
                    ? cnAddressCountMax
                    : countOfRemainder;

                var record = (MergeCellsRecord)RecordFactory.CreateRecord(TBIFFRecord.MergeCells);
                record.Initialize(iStartRow, countOfItems, arrAddresses);
                storage.AddRecord(record);

                iStartRow += countOfItems;
            }
        }
        else
        {
            storage.AddRange(innerMergedCells);
        }
    }

    internal int GetMergedCount()
    {
        SyncRecords();
        return mergedCells.Count;
    }

    internal List<Rectangle> GetMergedRectangles()
    {
        SyncRecords();
        return mergedCells;
    }

    /// <summary>
    /// Initializes local variables
    /// </summary>
    private void InitializeWorksheet()
    {
        object worksheet = FindParent(typeof(XlsWorksheet));
        if (worksheet == null)
            throw new ArgumentNullException("worksheet");

        mvarWorksheet = (XlsWorksheet)worksheet;
    }

    internal MergeCellsRecord.CellRange2 LookupRecord(Rectangle rect)
    {
        return FindRecordForRectangle(rect);
    }

    internal Rectangle GetRectangleAt (int index)
    {
        SyncRecords();
        return mergedCells[index];
    }

    /// <summary>
    /// Gets the formats of all merged ranges.
    /// </summary>
    /// <returns>List of formats, one for each merged range.</returns>
    public IList<ExtendedFormat2> GetExtendedFormats()
    {
        SyncRecords();

        IList<ExtendedFormat2> result = new List<ExtendedFormat2>();

        int count = GetMergedCount();
        for (int i = 0; i < count; i++)
        {
            Rectangle rect = mergedCells[i];
            MergeCellsRecord.CellRange2 range = ToCellRange(rect);
            ExtendedFormat2 format = GetRangeFormat(range);
            result.Add(format);
        }

        return result;
    }

    public ExtendedFormat2 GetRangeFormat(MergeCellsRecord.CellRange2 addr)
    {
        XlsWorkbook book = (XlsWorkbook)mvarWorksheet.Workbook;
        XlsCellRecordCollection cells = mvarWorksheet.CellRecords;
        int xfIndex, lastCellXfIndex;

        //get format indexes
        xfIndex = cells.GetExtendedFormatIndex(addr.GetTop() + 1, addr.GetLeft() + 1);
        lastCellXfIndex = cells.GetExtendedFormatIndex( addr.GetBottom() + 1, addr.GetRight() + 1 );
        if (lastCellXfIndex < 0)
        {
            lastCellXfIndex = mvarWorksheet.ParentWorkbook.DefaultXFIndex;
        }
        if (xfIndex < 0)
        {
            xfIndex = book.DefaultXFIndex;
        }
        XfRecordCollection innerExts = book.InnerExtFormats;
        return innerExts.MergeBorders(xfIndex, lastCellXfIndex);
    }


    #region public methods

    /// <summary>
    /// Merges or unmerges the given range
    /// </summary>
    /// <param name="range">Range to operate with.</param>
    /// <param name="opType">Operation to apply.</param>
    public void MergeRange(XlsRange range, MergeOperationType opType)
    {
        int firstRow = range.FirstRow - 1;
        int firstCol = range.FirstColumn - 1;
        int lastRow = range.LastRow - 1;
        int lastCol = range.LastColumn - 1;

        SyncRecords();
        ApplyAreaOperation(firstRow, lastRow, firstCol, lastCol, opType);
    }

    /// <summary>
    /// Merges or unmerges the given range
    /// </summary>
    /// <param name="range">Range to operate with.</param>
    /// <param name="opType">Operation to apply.</param>
    private void Merge(MergeCellsRecord.CellRange2 range, MergeOperationType opType)
    {
        int firstRow = range.GetTop();
        int firstCol = range.GetLeft();
        int lastRow = range.GetBottom();
        int lastCol = range.GetRight();

        ApplyAreaOperation(firstRow, lastRow, firstCol, lastCol, opType);
    }

    /// <summary>
    /// Adds the given area; with <see cref="MergeOperationType.Delete"/> the matching areas are removed first.
    /// </summary>
    /// <param name="firstRow">Index of first row.</param>
    /// <param name="lastRow">Last row's index.</param>
    /// <param name="firstCol">Index of first column.</param>
    /// <param name="lastCol">Last column's index.</param>
    /// <param name="opType">Operation to apply.</param>
    public void ApplyAreaOperation(int firstRow, int lastRow, int firstCol, int lastCol, MergeOperationType opType)
    {
        Rectangle range = new Rectangle(firstCol, firstRow, lastCol - firstCol, lastRow - firstRow);

        if (opType == MergeOperationType.Delete)
        {
            ExcludeRectangle(range);
        }

        mergedCells.Add(range);
    }

    internal void ExcludeRectangle(Rectangle range)
    {
        SyncRecords();

        //Look up items that match the given range
        var rangesToDelete = new List<Rectangle>();
        int count = GetMergedCount();
        for (int i = 0; i < count; i++)
        {
            Rectangle cell = mergedCells[i];
            if (UtilityMethods.Intersects(cell, range))
            {
                rangesToDelete.Add(cell);
            }
        }

        //Remove them from the list
        foreach (var cell in rangesToDelete)
        {
            mergedCells.Remove(cell);
        }
    }

    /// <summary>
    /// Clears all merged ranges.
    /// </summary>
    public void Clear()
    {
        mergedCells.Clear();
        innerMergedCells = null;
        m_boolNoInnerMergeStored = true;
    }

    /// <summary>
    /// Adds new merged cell
    /// </summary>
    /// <param name="cell">Cell record to add.</param>
    public void AddRecord(MergeCellsRecord cell)
    {
        innerMergedCells.Add(cell);
        this.m_boolNoInnerMergeStored = false;
    }

    /// <summary>
    /// Moves the ranges of the stored records into the merged ranges list
    /// </summary>
    public void SyncRecords()
    {
        if (!this.m_boolNoInnerMergeStored)
        {
            foreach (var mergedCell in innerMergedCells)
            {
                MergeCellsRecord.CellRange2[] records = mergedCell.GetRanges();
                int count = records.Length;

                for (int i = 0; i < count; i++)
                {
                    MergeCellsRecord.CellRange2 mergedCellRecord = records[i];
                    Merge(mergedCellRecord, MergeOperationType.Leave);
                }
            }

            this.m_boolNoInnerMergeStored = true;
            innerMergedCells = null;
        }

    }

    /// <summary>
    /// Shifts the merged ranges for one row at the specified position
    /// </summary>
    /// <param name="index">One-based row index.</param>
    public void InsertRow(int index)
    {
        if (index < 1 || index > mvarWorksheet.Workbook.MaxRowCount)
            throw new ArgumentOutOfRangeException("index");

        ShiftRows(index, true, 1);
    }

    /// <summary>
    /// Shifts the merged ranges for several rows at the specified position
    /// </summary>
    /// <param name="index">One-based row index.</param>
    /// <param name="count">Count of rows.</param>
    public void InsertRows(int index, int count)
    {
        if (index < 1 || index > mvarWorksheet.Workbook.MaxRowCount)
            throw new ArgumentOutOfRangeException("index");

        ShiftRows(index, true, count);
    }

    /// <summary>
    /// Shifts the merged ranges for several rows at the specified position
    /// </summary>
    /// <param name="iRow">One-based row index.</param>
    /// <param name="nCount">Count of rows.</param>
    public void DeleteRows(int iRow, int nCount)
    {
        if (iRow < 1 || iRow > mvarWorksheet.Workbook.MaxRowCount)
            throw new ArgumentOutOfRangeException("index");

        ShiftRows(iRow, false, nCount);
    }

    /// <summary>
    /// Shifts the merged ranges for one column at the specified index.
    /// </summary>
    /// <param name="index">Column index.</param>
    public void InsertColumn(int index)
    {
        ShiftColumns(index, true, 1);
    }

    /// <summary>
    /// Shifts the merged ranges for several columns at the specified index.
    /// </summary>
    /// <param name="index">Column index.</param>
    /// <param name="count">Count of columns.</param>
    public void InsertColumns(int index, int count)
    {
        ShiftColumns(index, true, count);
    }

    /// <summary>
    /// Shifts the merged ranges for one column at the specified index.
    /// </summary>
    /// <param name="index">Column index.</param>
    public void DeleteColumn(int index)
    {
        ShiftColumns(index, false, 1);
    }

    /// <summary>
    /// Shifts the merged ranges for several columns at the specified index.
    /// </summary>
    /// <param name="index">Column index.</param>
    /// <param name="nCountToDel">Count of columns.</param>
    public void DeleteColumns(int index, int nCountToDel)
    {
        ShiftColumns(index, false, nCountToDel);
    }

    /// <summary>
    /// Shifts the merged ranges by rows at the specified index.
    /// </summary>
    /// <param name="index">One-based row index.</param>
    /// <param name="toUpdateRanges">Defines the direction of the shift.</param>
    /// <param name="rowcountToDel">Count of rows.</param>
    protected void ShiftRows(int index, bool toUpdateRanges, int rowcountToDel)
    {
        index--;
        if (index < 0 || index > mvarWorksheet.Workbook.MaxRowCount)
            throw new ArgumentOutOfRangeException("index");

        //Update internal collections
        SyncRecords();
        List<Rectangle> oldRanges = mergedCells;
        mergedCells = new List<Rectangle>();
        foreach (var oldRange in oldRanges)
        {
            MergeCellsRecord.CellRange2 range = ToCellRange(oldRange);
            range = ShiftRange(range, index, toUpdateRanges, rowcountToDel, mvarWorksheet.Workbook);
            if (range != null)
            {
                Merge(range, MergeOperationType.Delete);
            }
        }
    }

    /// <summary>
    /// Shifts the merged ranges by columns at the specified index.
    /// </summary>
    /// <param name="index">One-based column index.</param>
    /// <param name="toUpdateColumns">Defines the direction of the shift.</param>
    /// <param name="nCountToDel">Count of columns.</param>
    protected void ShiftColumns(int index, bool toUpdateColumns, int nCountToDel)
    {
        index--;
        if (index < 0 || index >= mvarWorksheet.Workbook.MaxColumnCount)
            throw new ArgumentOutOfRangeException("index");

        if (nCountToDel < 0 || nCountToDel >= mvarWorksheet.Workbook.MaxColumnCount)
            throw new ArgumentOutOfRangeException("nCountToDel");

        //Update internal collections
        SyncRecords();
        var oldRanges = mergedCells;
        mergedCells = new List<Rectangle>();
        foreach (var oldRange in oldRanges)
        {
            var range = ToCellRange(oldRange);
            range = ShiftRangeEdge(range, index, toUpdateColumns, 1, mvarWorksheet.Workbook);

            if (range != null)
            {
                Merge(range, MergeOperationType.Delete);
            }
        }
    }

    /// <summary>
    /// Moves the merged ranges under the last cell by the distance between the two ranges
    /// </summary>
    /// <param name="range">Destination range.</param>
    /// <param name="lastCell">Source range.</param>
    /// <param name="isMerge">Defines whether the source ranges should be removed.</param>
    public void MoveMergedCells(IXLSRange range, IXLSRange lastCell, bool isMerge)
    {
        if (null == range)
        {
            throw new ArgumentNullException("range");
        }
        if (null == lastCell)
        {
            throw new ArgumentNullException("lastCell");
        }

        SyncRecords();

        int newRow = range.Row - lastCell.Row;
        int newColumn = range.Column - lastCell.Column;

        //Find all ranges that belong to the source range.
        List<MergeCellsRecord.CellRange2> rangesToDelete = new List<MergeCellsRecord.CellRange2>();
        CollectMergedCells(lastCell, rangesToDelete);

        if (isMerge)
        {
            RemoveRanges(rangesToDelete);
        }

        XlsWorksheet worksheet = (XlsWorksheet)lastCell.Worksheet;
        worksheet.MergeCells.OffsetRecords(rangesToDelete, newRow, newColumn);
    }

    /// <summary>
    /// Get all ranges that belong to specified range (if we have 2 range 
    /// records within the passed range, function will return both of them.
    /// </summary>
    /// <param name="range">Bounding rectangle</param>
    /// <param name="isCreate">Defines whether the found ranges should be removed.</param>
    /// <returns>List of range.</returns>
    [CLSCompliant(false)]
    public List<MergeCellsRecord.CellRange2> GetMergedCellsIn(IXLSRange range, bool isCreate)
    {
        List<MergeCellsRecord.CellRange2> rangesToDelete = new List<MergeCellsRecord.CellRange2>();

        //Find all ranges that belong to the range.
        CollectMergedCells(range, rangesToDelete);

        if (isCreate)
        {
            RemoveRanges(rangesToDelete);
        }

        return rangesToDelete;
    }

    internal void CollectMergedCells(IXLSRange range, List<MergeCellsRecord.CellRange2> rangesToDelete)
    {
        if (range == null)
        {
            throw new ArgumentNullException("range");
        }

        if (rangesToDelete == null)
        {
            throw new ArgumentNullException("rangesToDelete");
        }

        SyncRecords();

        int firstRow = range.Row - 1;
        int firstCol = range.Column - 1;
        int lastRow = range.LastRow - 1;
        int lastCol = range.LastColumn - 1;

        for (int rowInd = firstRow; rowInd <= lastRow; rowInd++)
        {
            for (int colInd = firstCol; colInd <= lastCol; ++colInd)
            {
                Rectangle lookUpRange = new Rectangle(colInd, rowInd, 0, 0);

                MergeCellsRecord.CellRange2 rangeToDelete = FindRecordForRectangle(lookUpRange);

                if (rangeToDelete != null)
                {
                    if (rangesToDelete.Contains(rangeToDelete))
                        continue;

                    rangesToDelete.Add(rangeToDelete);
                }

            }
        }
    }

    private static void CheckRange(MergeCellsRecord.CellRange2 record, IXLSRange range)
    {
        if (record == null)
        {
            throw new ArgumentNullException("record");
        }

        if (range == null)
        {
            throw new ArgumentNullException("range");
        }

        int firstRow = range.Row;
        int firstCol = range.Column;
        int lastRow = range.LastRow;
        int lastCol = range.LastColumn;

        if (record.GetTop() < firstRow
            || record.GetBottom() > lastRow
            || record.GetLeft() < firstCol
            || record.GetRight() > lastCol)
        {
            throw new ArgumentOutOfRangeException("range");
        }
    }

    private void RemoveRanges(List<MergeCellsRecord.CellRange2> ranges)
    {
        if (null == ranges)
        {
            throw new ArgumentNullException("ranges");
        }

        SyncRecords();

        foreach (MergeCellsRecord.CellRange2 record in ranges)
        {
            Rectangle item = Rectangle.FromLTRB(record.GetLeft(), record.GetTop(), record.GetRight(), record.GetBottom());
            mergedCells.Remove(item);
        }

    }

    /// <summary>
    /// Offsets the given ranges and stores them as merged ranges.
    /// </summary>
    /// <param name="ranges">Ranges to move.</param>
    /// <param name="rowOffset">Row offset.</param>
    /// <param name="columnOffset">Column offset.</param>
    internal void OffsetRecords(List<MergeCellsRecord.CellRange2> ranges, int rowOffset, int columnOffset)
    {
        if (ranges == null)
        {
            throw new ArgumentNullException("ranges");
        }

        SyncRecords();

        foreach (MergeCellsRecord.CellRange2 record in ranges)
        {
            record.Offset(rowOffset, columnOffset);
            Merge(record, MergeOperationType.Delete);
        }
    }

    /// <summary>
    /// Changes row references of all merged ranges after specified row.
    /// </summary>
    /// <param name="rangesCollection">IDictionary&lt;long startAdd, long endAdd&gt;.</param>
    /// <param name="row1">First row of section that changes.</param>
    /// <param name="column1">First column of section that changes</param>
    public void RemoveDictionaryRanges(IDictionary rangesCollection, int row1, int column1)
    {
        if (rangesCollection == null)
        {
            throw new ArgumentNullException("rangesCollection");
        }

        SyncRecords();

        foreach (DictionaryEntry entry in rangesCollection)
        {
            //Get address range
            long startAdd = (long)entry.Key;
            long endAdd = (long)entry.Value;

            int firstRow = CellKeyHelper.iw(startAdd);
            int firstCol = CellKeyHelper.ix(startAdd);
            int lastRow = CellKeyHelper.iw(endAdd);
            int lastCol = CellKeyHelper.ix(endAdd);

            ApplyAreaOperation(firstRow + row1 - 1, lastRow + row1 - 1,
                firstCol + column1 - 1, lastCol + column1 - 1,
                MergeOperationType.Delete);
        }
    }

    /// <summary>
    /// Gets the top left cell of the merged range at specified point.
    /// </summary>
    /// <returns>Top left cell of the range or (-1, -1) if there is no such range.</returns>
    public Rectangle GetMergedOrigin(Rectangle addr)
    {
        MergeCellsRecord.CellRange2 record = FindRecordForRectangle(addr);

        if (null == record)
        {
            return Rectangle.FromLTRB(-1, -1, -1, -1);
        }

        return new Rectangle(record.GetLeft(), record.GetTop(), 0, 0);
    }

    #endregion

    #region ICloneParent Members

    public object Clone(object parent)
    {
        if (parent == null)
        {
            throw new ArgumentNullException("parent");
        }

        MergedCellsCollection clone = (MergedCellsCollection)MemberwiseClone();
        clone.SetParent(parent);
        clone.InitializeWorksheet();

        clone.mergedCells = CloneRangesList(this.mergedCells);
        clone.innerMergedCells = ArrayCloner.CloneList<MergeCellsRecord>(innerMergedCells);

        return clone;
    }

    private List<Rectangle> CloneRangesList(List<Rectangle> rangesList)
    {
        int count = rangesList.Count;
        List<Rectangle> clone = new List<Rectangle>(count);
        for (int i = 0; i < count; i++)
        {
            clone.Add(rangesList[i]);
        }
        return clone;
    }
    #endregion

    #region new methods

    /// <summary>
    /// Changes the dimensions of the merged cells to fit within the dimensions specified.
    /// </summary>
    /// <param name="rowCount">Row count.</param>
    /// <param name="columnCount">Column count.</param>
    public void ClampMergedRanges(int rowCount, int columnCount)
    {
        //rows and columns should start from 0 index
        rowCount--;
        columnCount--;

        this.SyncRecords();
        List<Rectangle> oldRanges = mergedCells;
        mergedCells = new List<Rectangle>();
        foreach (var oldRange in oldRanges)
        {
            MergeCellsRecord.CellRange2 range = ToCellRange(oldRange);
            range.SetBottom(Math.Min(range.GetBottom(), rowCount));
            range.SetRight(Math.Min(range.GetRight(), columnCount));
            if (range.GetCellCount() > 1)
            {
                this.Merge(range, MergeOperationType.Delete);
            }
        }
    }

    [CLSCompliant(false)]
    internal MergeCellsRecord.CellRange2 FindRecordForRectangle(Rectangle rect)
    {
        MergeCellsRecord.CellRange2 retRange = null;
        int i;
        int count;

        i = 0;
        count = GetMergedCount();
        while (i < count)
        {
            var currentRecord = mergedCells[i];

            if (UtilityMethods.Intersects(currentRecord, rect))
            {
                retRange = ToCellRange( currentRecord );
                break;
            }
            ++i;
        }

        return retRange;
    }

    [CLSCompliant(false)]
    internal MergeCellsRecord.CellRange2 ToCellRange(Rectangle oldRange)
    {
        //convert Range to Cell Range Address Record
        int firstCol = oldRange.X;
        int firstRow = oldRange.Y;
        int lastCol = oldRange.Right;
        int lastRow = oldRange.Bottom;
        var range = new MergeCellsRecord.CellRange2(firstRow, lastRow, firstCol, lastCol);

        return range;
    }

    /// <summary>
    /// Moves a range that lies below the specified row.
    /// </summary>
    /// <param name="addr">Range to change.</param>
    /// <param name="reverse">Whether the rows are moved up.</param>
    /// <param name="index">Zero-based row index.</param>
    /// <param name="count">Count of rows.</param>
    /// <param name="book">The workbook.</param>
    /// <returns>New range or null.</returns>
    public static MergeCellsRecord.CellRange2 ShiftRangeRows(MergeCellsRecord.CellRange2 addr, bool reverse,
        int index, int count, IWorkbook book)
    {
        if (count <= 0 || count > book.MaxRowCount)
        {
            throw new ArgumentOutOfRangeException("count");
        }

        int delta = reverse ? -count : count;

        int firstRow = addr.GetTop() + delta;
        if (firstRow >= book.MaxRowCount)
        {
            return null;
        }
        if (firstRow < index)
        {
            firstRow = index;
        }

        int lastRow = addr.GetBottom() + delta;
        if (lastRow < index)
        {
            return null;
        }

        firstRow = ClampRowIndex(firstRow, book);
        lastRow = ClampRowIndex(lastRow, book);

        return new MergeCellsRecord.CellRange2(firstRow, lastRow, addr.GetLeft(), addr.GetRight());
    }

    /// <summary>
    /// Changes a range that starts at the specified row.
    /// </summary>
    /// <param name="addr">Range to change.</param>
    /// <param name="reverse">Whether the rows are moved up.</param>
    /// <param name="count">Count of rows.</param>
    /// <param name="book">The workbook.</param>
    /// <returns>New range or null.</returns>
    public static MergeCellsRecord.CellRange2 AdjustRangeRows(MergeCellsRecord.CellRange2 addr, bool reverse,
        int count, IWorkbook book)
    {
        if (count <= 0 || count > book.MaxRowCount)
        {
            throw new ArgumentOutOfRangeException("count");
        }

        int delta = reverse ? -count : count;

        int lastRow = addr.GetBottom() + delta;
        int firstRow = reverse ? addr.GetTop() : addr.GetTop() + delta;

        if (lastRow < addr.GetTop())
        {
            return null;
        }
        if (firstRow >= book.MaxRowCount)
        {
            return null;
        }

        firstRow = ClampRowIndex(firstRow, book);
        lastRow = ClampRowIndex(lastRow, book);

        return new MergeCellsRecord.CellRange2(firstRow, lastRow, addr.GetLeft(), addr.GetRight());
    }

    /// <summary>
    /// Changes the last row of a range that spans the specified row.
    /// </summary>
    /// <param name="addr">Range to change.</param>
    /// <param name="reverse">Whether the rows are moved up.</param>
    /// <param name="index">Zero-based row index.</param>
    /// <param name="count">Count of rows.</param>
    /// <param name="book">The workbook.</param>
    /// <returns>New range.</returns>
    public static MergeCellsRecord.CellRange2 ResizeRangeRows(MergeCellsRecord.CellRange2 addr, bool reverse,
        int index, int count, IWorkbook book)
    {
        if (count <= 0 || count > book.MaxRowCount)
        {
            throw new ArgumentOutOfRangeException("count");
        }

        int delta = reverse ? -count : count;

        int lastRow = addr.GetBottom() + delta;
        if (lastRow < index)
        {
            lastRow = index - 1;
        }

        lastRow = ClampRowIndex(lastRow, book);

        return new MergeCellsRecord.CellRange2(addr.GetTop(), lastRow, addr.GetLeft(), addr.GetRight());
    }

    /// <summary>
    /// Returns a copy of the range.
    /// </summary>
    public static MergeCellsRecord.CellRange2 CopyRange(MergeCellsRecord.CellRange2 addr, bool reverse, int count)
    {
        return new MergeCellsRecord.CellRange2(addr.GetTop(), addr.GetBottom(), addr.GetLeft(), addr.GetRight());
    }

    /// <summary>
    /// Computes the range after rows were changed at the specified row.
    /// </summary>
    /// <param name="addr">Range to change.</param>
    /// <param name="index">Zero-based row index.</param>
    /// <param name="reverse">Whether the rows are moved up.</param>
    /// <param name="count">Count of rows.</param>
    /// <param name="book">The workbook.</param>
    /// <returns>New range or null.</returns>
    public static MergeCellsRecord.CellRange2 ShiftRange(MergeCellsRecord.CellRange2 addr, int index,
        bool reverse, int count, IWorkbook book)
    {
        //range spans all rows
        if (addr.GetTop() == 0 && addr.GetBottom() == book.MaxRowCount - 1)
        {
            return new MergeCellsRecord.CellRange2(addr.GetTop(), addr.GetBottom(), addr.GetLeft(), addr.GetRight());
        }

        if (addr.GetTop() > index)
        {
            return ShiftRangeRows(addr, reverse, index, count, book);
        }

        if (addr.GetTop() == index)
        {
            return AdjustRangeRows(addr, reverse, count, book);
        }

        if (addr.GetBottom() >= index)
        {
            return ResizeRangeRows(addr, reverse, index, count, book);
        }

        return CopyRange(addr, reverse, count);
    }

    /// <summary>
    /// Moves a range that lies right of the specified column.
    /// </summary>
    /// <param name="addr">Range to change.</param>
    /// <param name="reverse">Whether the columns are moved left.</param>
    /// <param name="index">Zero-based column index.</param>
    /// <param name="count">Count of columns.</param>
    /// <param name="book">The workbook.</param>
    /// <returns>New range or null.</returns>
    public static MergeCellsRecord.CellRange2 ShiftRangeColumns(MergeCellsRecord.CellRange2 addr, bool reverse,
        int index, int count, IWorkbook book)
    {
        if (count <= 0 || count > book.MaxColumnCount)
        {
            throw new ArgumentOutOfRangeException("count");
        }

        int delta = reverse ? -count : count;

        int firstCol = addr.GetLeft() + delta;
        if (firstCol >= book.MaxColumnCount)
        {
            return null;
        }
        if (firstCol < index)
        {
            firstCol = index;
        }

        int lastCol = addr.GetRight() + delta;
        if (lastCol < index)
        {
            return null;
        }

        firstCol = ClampColumnIndex(firstCol, book);
        lastCol = ClampColumnIndex(lastCol, book);

        return new MergeCellsRecord.CellRange2(addr.GetTop(), addr.GetBottom(), firstCol, lastCol);
    }

    /// <summary>
    /// Changes a range that starts at the specified column.
    /// </summary>
    /// <param name="addr">Range to change.</param>
    /// <param name="reverse">Whether the columns are moved left.</param>
    /// <param name="count">Count of columns.</param>
    /// <param name="book">The workbook.</param>
    /// <returns>New range or null.</returns>
    public static MergeCellsRecord.CellRange2 AdjustRangeColumns(MergeCellsRecord.CellRange2 addr, bool reverse,
        int count, IWorkbook book)
    {
        if (count <= 0 || count > book.MaxColumnCount)
        {
            throw new ArgumentOutOfRangeException("count");
        }

        int delta = reverse ? -count : count;

        int lastCol = addr.GetRight() + delta;
        int firstCol = reverse ? addr.GetLeft() : addr.GetLeft() + delta;

        if (lastCol < addr.GetLeft())
        {
            return null;
        }
        if (firstCol >= book.MaxColumnCount)
        {
            return null;
        }

        firstCol = ClampColumnIndex(firstCol, book);
        lastCol = ClampColumnIndex(lastCol, book);

        return new MergeCellsRecord.CellRange2(addr.GetTop(), addr.GetBottom(), firstCol, lastCol);
    }

    /// <summary>
    /// Changes the last column of a range that spans the specified column.
    /// </summary>
    /// <param name="addr">Range to change.</param>
    /// <param name="reverse">Whether the columns are moved left.</param>
    /// <param name="index">Zero-based column index.</param>
    /// <param name="count">Count of columns.</param>
    /// <param name="book">The workbook.</param>
    /// <returns>New range.</returns>
    public static MergeCellsRecord.CellRange2 ResizeRangeColumns(MergeCellsRecord.CellRange2 addr, bool reverse,
        int index, int count, IWorkbook book)
    {
        if (count <= 0 || count > book.MaxColumnCount)
        {
            throw new ArgumentOutOfRangeException("count");
        }

        int delta = reverse ? -count : count;

        int lastCol = addr.GetRight() + delta;
        if (lastCol < index)
        {
            lastCol = index - 1;
        }

        lastCol = ClampColumnIndex(lastCol, book);

        return new MergeCellsRecord.CellRange2(addr.GetTop(), addr.GetBottom(), addr.GetLeft(), lastCol);
    }

    /// <summary>
    /// Returns a copy of the range.
    /// </summary>
    public static MergeCellsRecord.CellRange2 CopyRangeOffset(MergeCellsRecord.CellRange2 addr, bool reverse, int count)
    {
        return new MergeCellsRecord.CellRange2(addr.GetTop(), addr.GetBottom(), addr.GetLeft(), addr.GetRight());
    }

    /// <summary>
    /// Computes the range after columns were changed at the specified column.
    /// </summary>
    /// <param name="addr">Range to change.</param>
    /// <param name="index">Zero-based column index.</param>
    /// <param name="reverse">Whether the columns are moved left.</param>
    /// <param name="count">Count of columns.</param>
    /// <param name="book">The workbook.</param>
    /// <returns>New range or null.</returns>
    public static MergeCellsRecord.CellRange2 ShiftRangeEdge(MergeCellsRecord.CellRange2 addr, int index,
        bool reverse, int count, IWorkbook book)
    {
        //range spans all columns
        if (addr.GetLeft() == 0 && addr.GetRight() == book.MaxColumnCount - 1)
        {
            return new MergeCellsRecord.CellRange2(addr);
        }

        if (addr.GetLeft() > index)
        {
            return ShiftRangeColumns(addr, reverse, index, count, book);
        }

        if (addr.GetLeft() == index)
        {
            return AdjustRangeColumns(addr, reverse, count, book);
        }

        if (addr.GetRight() >= index)
        {
            return ResizeRangeColumns(addr, reverse, index, count, book);
        }

        return CopyRangeOffset(addr, reverse, count);
    }

    /// <summary>
    /// Limits a row index to the rows of the workbook.
    /// </summary>
    public static int ClampRowIndex(int index, IWorkbook book)
    {
        if (index < 0)
        {
            return 0;
        }

        return Math.Min(index, book.MaxRowCount - 1);
    }

    /// <summary>
    /// Limits a column index to the columns of the workbook.
    /// </summary>
    public static int ClampColumnIndex(int index, IWorkbook book)
    {
        if (index < 0)
        {
            return 0;
        }

        return Math.Min(index, book.MaxColumnCount - 1);
    }

    #endregion
}
