/*
 * Keeps a worksheet's cell entries in an ordered list and keeps that list in step with the
 * worksheet's shape collection returned by Sorting(). Each entry stores its row in Span and its
 * column in Width, and most lookups scan the list for a matching pair. New entries are rendered
 * and then registered with the shape collection, and deletions go through that collection too. The
 * copy, move and shift methods adjust positions when rows, columns or ranges are inserted,
 * deleted, copied or moved. A hashtable gives a key-to-position index for callers that fill the
 * list through AddCellIndexed.
 */
using System;
using System.Collections;

internal partial class CellRangeCollection2 : System.Collections.CollectionBase
{
    private Worksheet2 worksheet;

    /// <summary>
    /// Maps a caller-supplied key to the list position of a cell. It is created lazily by
    /// AddCellIndexed and dropped by ClearIndex.
    /// </summary>
    private System.Collections.Hashtable cellIndexes;

    internal CellRangeCollection2(Worksheet2 worksheet)
    {
        this.worksheet = worksheet;
    }

    internal Worksheet2 Worksheet
    {
        get
        {
            return this.worksheet;
        }
    }

    /// <summary>
    /// The key is bound to the position the cell took at the end of the list, not to the cell
    /// itself. A repeated key overwrites the earlier position.
    /// </summary>
    internal void AddCellIndexed(CellEntry2 cell, int key)
    {
        this.InnerList.Add(cell);
        if (this.cellIndexes == null)
        {
            this.cellIndexes = new System.Collections.Hashtable();
        }
        this.cellIndexes[key] = this.InnerList.Count - 1;
    }

    internal void ClearIndex()
    {
        this.cellIndexes = null;
    }

    /// <summary>
    /// Looks up the stored position and then reads the list at that position, so the index must
    /// have been filled by AddCellIndexed.
    /// </summary>
    internal CellEntry2 FindCell(int key)
    {
        int index = (int)this.cellIndexes[key];
        return (CellEntry2)this.InnerList[index];
    }

    /// <summary>
    /// Returns the existing index when a cell already sits at this row and column, so repeated
    /// calls never add a duplicate. Otherwise the new entry is rendered, added last and registered,
    /// and its index is Count - 1.
    /// </summary>
    public int AppendCell(int row, int column)
    {
        SpreadsheetUtilities.ValidateCellCoordinates(row, column);
        for (int i = 0; i < this.InnerList.Count; i++)
        {
            CellEntry2 cell = (CellEntry2)this.InnerList[i];
            if (row == cell.Span && column == cell.Width)
            {
                return i;
            }
        }
        CellEntry2 created = new CellEntry2(this, row, column);
        created.Render();
        this.InnerList.Add(created);
        this.worksheet.Sorting().Register(created.Body);
        return this.InnerList.Count - 1;
    }

    public int AppendCellByAddress(string address)
    {
        int row;
        int column;
        FormatDetector.ParseCellAddress(address, out row, out column);
        return this.AppendCell(row, column);
    }

    /// <summary>
    /// Unlike AppendCellByAddress, this skips coordinate validation and the existing-cell scan, so
    /// a second call for the same address adds another entry.
    /// </summary>
    internal int AddCellFromAddress(string address)
    {
        int row;
        int column;
        FormatDetector.ParseCellAddress(address, out row, out column);
        CellEntry2 cell = new CellEntry2(this, row, column);
        cell.Render();
        this.InnerList.Add(cell);
        this.worksheet.Sorting().Register(cell.Body);
        return this.InnerList.Count - 1;
    }

    public CellEntry2 this[int index]
    {
        get
        {
            return (CellEntry2)this.InnerList[index];
        }
    }

    /// <summary>
    /// Parses the address into a row and column and then scans linearly. It returns null when no
    /// entry matches.
    /// </summary>
    public CellEntry2 this[string address]
    {
        get
        {
            int row;
            int column;
            FormatDetector.ParseCellAddress(address, out row, out column);
            for (int i = 0; i < this.InnerList.Count; i++)
            {
                CellEntry2 cell = (CellEntry2)this.InnerList[i];
                if (row == cell.Span && column == cell.Width)
                {
                    return cell;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Validates the coordinates first, then scans like the address indexer and returns null on a
    /// miss.
    /// </summary>
    public CellEntry2 this[int row, int column]
    {
        get
        {
            SpreadsheetUtilities.ValidateCellCoordinates(row, column);
            for (int i = 0; i < this.InnerList.Count; i++)
            {
                CellEntry2 cell = (CellEntry2)this.InnerList[i];
                if (row == cell.Span && column == cell.Width)
                {
                    return cell;
                }
            }
            return null;
        }
    }

    internal void AppendCellRecord(CellEntry2 cell)
    {
        this.InnerList.Add(cell);
    }

    internal void RemoveCellRecord(CellEntry2 cell)
    {
        this.InnerList.Remove(cell);
    }

    /// <summary>
    /// Deletion goes through the worksheet's shape collection using the cell's Body rather than
    /// through this list directly.
    /// </summary>
    public void RemoveCellsByAddress(string address)
    {
        int row;
        int column;
        FormatDetector.ParseCellAddress(address, out row, out column);
        for (int i = 0; i < this.Count; i++)
        {
            CellEntry2 cell = this[i];
            if (cell.Span == row && cell.Width == column)
            {
                this.worksheet.Sorting().Remove(cell.Body);
            }
        }
    }

    public void RemoveCellsAt(int row, int column)
    {
        for (int i = 0; i < this.Count; i++)
        {
            CellEntry2 cell = this[i];
            if (cell.Span == row && cell.Width == column)
            {
                this.worksheet.Sorting().Remove(cell.Body);
            }
        }
    }

    /// <summary>
    /// Empties the list and then drops every shape of kind Comment from the worksheet's shapes. The
    /// walk runs backwards so that RemoveAt never shifts an index still to be visited.
    /// </summary>
    public void RemoveAllCells()
    {
        this.InnerList.Clear();
        ShapeCollection shapes = this.worksheet.Sorting();
        for (int i = shapes.Count - 1; i >= 0; i--)
        {
            if (shapes[i].Mode() == ShapeKind.Comment)
            {
                shapes.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Clears the destination first, then copies each source cell inside the source bounds to the
    /// same offset from the destination's top-left. With transpose, the offsets swap: a source
    /// starting at (2,3) with a cell at (4,3) gives offsets (2,0), and these become (0,2) from the
    /// destination start.
    /// </summary>
    internal void CopyRangeTo(CellRange6 source, CellRange6 destination, bool transpose)
    {
        for (int i = 0; i < this.Count; i++)
        {
            CellEntry2 existing = this[i];
            if (existing.Span < destination.Bounds.FirstX || existing.Span > destination.Bounds.LastX
                || existing.Width < destination.Bounds.FirstY || existing.Width > destination.Bounds.LastY)
            {
                continue;
            }
            this.Worksheet.Sorting().Remove(existing.Body);
            // The counter is stepped back so that, when the removal drops this entry from the
            // list, the entry that moves into slot i is still checked.
            i--;
        }

        for (int i = 0; i < source.SheetData().Rows().Count; i++)
        {
            CellEntry2 cell = source.SheetData().Rows()[i];
            if (cell.Span < source.Bounds.FirstX || cell.Span > source.Bounds.LastX
                || cell.Width < source.Bounds.FirstY || cell.Width > source.Bounds.LastY)
            {
                continue;
            }
            int rowOffset = cell.Span - source.Bounds.FirstX;
            int columnOffset = cell.Width - source.Bounds.FirstY;
            if (transpose)
            {
                int swap = rowOffset;
                rowOffset = columnOffset;
                columnOffset = swap;
            }
            // AppendCell reuses an entry already at the target position, so the copied content
            // lands on one entry per cell.
            int index = this.AppendCell(destination.Bounds.FirstX + rowOffset, destination.Bounds.FirstY + columnOffset);
            CellEntry2 target = this[index];
            target.CopyFrom(cell);
        }
    }

    /// <summary>
    /// Moves a block of count columns by copying only Format. For example, sourceColumn 2, count 3
    /// and destinationColumn 10 map columns 2..4 onto 10..12 in the same rows. Destination columns
    /// are cleared before copying.
    /// </summary>
    internal void MoveCellsFrom(CellRangeCollection2 source, int sourceColumn, int destinationColumn, int count)
    {
        int sourceLast = sourceColumn + count - 1;
        int destinationLast = destinationColumn + count - 1;
        for (int i = 0; i < this.Count; i++)
        {
            CellEntry2 existing = (CellEntry2)this.InnerList[i];
            if (existing.Width < destinationColumn || existing.Width > destinationLast)
            {
                continue;
            }
            this.worksheet.Sorting().Remove(existing.Body);
            i--;
        }

        // The total is taken before the loop because source may be this same collection, whose
        // count grows as AppendCell adds entries.
        int total = source.Count;
        for (int i = 0; i < total; i++)
        {
            CellEntry2 cell = (CellEntry2)source.InnerList[i];
            if (cell.Width < sourceColumn || cell.Width > sourceLast)
            {
                continue;
            }
            int offset = cell.Width - sourceColumn;
            int index = this.AppendCell(cell.Span, destinationColumn + offset);
            CellEntry2 target = this[index];
            target.Format.CopyFrom(cell.Format);
        }
    }

    /// <summary>
    /// A positive count inserts rows at row and a negative count deletes -count rows starting
    /// there; cells above row are untouched. For example, row 5 and count -2 remove cells in rows 5
    /// and 6 and move a cell in row 8 up to 6.
    /// </summary>
    internal void ShiftRows(int row, int count)
    {
        if (count == 0)
        {
            return;
        }
        for (int i = 0; i < this.Count; i++)
        {
            CellEntry2 cell = this[i];
            if (row > cell.Span)
            {
                continue;
            }
            if (count < 0 && cell.Span < row - count)
            {
                this.RemoveAt(i);
                this.worksheet.Sorting().Remove(cell.Body);
                i--;
                continue;
            }
            // Rows are zero-based here with 1048575 as the last allowed row, so a shift past it
            // throws instead of wrapping.
            if (cell.Span + count > 1048575)
            {
                throw new CriteriaException(StatusCode.IndexOutOfRange, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 7));
            }
            cell.Span = cell.Span + count;
            // Only bodies whose State() is 0 get their table Level adjusted by the span length
            // over the shifted rows. The length is added on insert and subtracted on delete.
            if (cell.Body.State() != 0)
            {
                continue;
            }
            ShapeWrapper body = cell.Body;
            int end = count < 0 ? row - count : row + count;
            int length = body.ComputeSpanLength(row, 0, end, 0);
            RowFormat format = cell.Body.Context.Table();
            if (count >= 0)
            {
                format.Level(format.Level() + length);
            }
            else
            {
                format.Level(format.Level() - length);
            }
        }
    }

    /// <summary>
    /// This is the column counterpart of ShiftRows. It moves cells at or right of column by count
    /// and adjusts Index instead of Level. The last allowed column is 16383.
    /// </summary>
    internal void ShiftColumns(int column, int count)
    {
        if (count == 0)
        {
            return;
        }
        for (int i = 0; i < this.Count; i++)
        {
            CellEntry2 cell = this[i];
            if (column > cell.Width)
            {
                continue;
            }
            if (count < 0 && cell.Width < column - count)
            {
                this.RemoveAt(i);
                this.worksheet.Sorting().Remove(cell.Body);
                i--;
            }
            if (cell.Width + count > 16383)
            {
                throw new CriteriaException(StatusCode.IndexOutOfRange, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 11));
            }
            cell.Width = cell.Width + count;
            if (cell.Body.State() != 0)
            {
                continue;
            }
            ShapeWrapper body = cell.Body;
            int end = count < 0 ? column - count : column + count;
            int length = body.SumSpanHeight(column, 0, end, 0);
            RowFormat format = cell.Body.Context.Table();
            if (count >= 0)
            {
                format.Index(format.Index() + length);
            }
            else
            {
                format.Index(format.Index() - length);
            }
        }
    }

    /// <summary>
    /// Sends the shift to the direction-specific helper. ChangeKind.None, and any kind not listed,
    /// leaves the cells as they are.
    /// </summary>
    internal void ShiftCells(RangeBounds bounds, int count, ChangeKind kind)
    {
        switch (kind)
        {
            case ChangeKind.InsertShiftDown:
                this.ShiftCellsDown(bounds, count, kind);
                break;
            case ChangeKind.DeleteShiftLeft:
                this.ShiftCellsLeft(bounds, count, kind);
                break;
            case ChangeKind.None:
                break;
            case ChangeKind.InsertShiftRight:
                this.ShiftCellsRight(bounds, count, kind);
                break;
            case ChangeKind.DeleteShiftUp:
                this.ShiftCellsUp(bounds, count, kind);
                break;
        }
    }

    /// <summary>
    /// Covers cells in rows FirstX..LastX at or right of FirstY. Cells inside the bounds are
    /// removed, and cells right of LastY move left by count. Their Body Top is reduced by the same
    /// amount and clamped at 0.
    /// </summary>
    private void ShiftCellsLeft(RangeBounds bounds, int count, ChangeKind kind)
    {
        for (int i = 0; i < this.Count; i++)
        {
            CellEntry2 cell = this[i];
            int row = cell.Span;
            int column = cell.Width;
            if (row < bounds.FirstX || row > bounds.LastX || column < bounds.FirstY)
            {
                continue;
            }
            if (column > bounds.LastY)
            {
                cell.Width = cell.Width - count;
                int top = cell.Body.Top() - count;
                if (top < 0)
                {
                    top = 0;
                }
                cell.Body.Top(top);
                continue;
            }
            this.worksheet.Sorting().Remove(cell.Body);
            i--;
        }
    }

    /// <summary>
    /// This mirrors ShiftCellsLeft with rows and columns swapped: cells below LastX move up by
    /// count, and Body Left is lowered with a floor of 0.
    /// </summary>
    private void ShiftCellsUp(RangeBounds bounds, int count, ChangeKind kind)
    {
        for (int i = 0; i < this.Count; i++)
        {
            CellEntry2 cell = this[i];
            int row = cell.Span;
            int column = cell.Width;
            if (column < bounds.FirstY || column > bounds.LastY || row < bounds.FirstX)
            {
                continue;
            }
            if (row > bounds.LastX)
            {
                cell.Span = row - count;
                int left = cell.Body.Left() - count;
                if (left < 0)
                {
                    left = 0;
                }
                cell.Body.Left(left);
                continue;
            }
            this.worksheet.Sorting().Remove(cell.Body);
            i--;
        }
    }

    /// <summary>
    /// Every cell in rows FirstX..LastX at or right of FirstY moves right by count. Nothing is
    /// removed and no upper column limit is checked here.
    /// </summary>
    private void ShiftCellsRight(RangeBounds bounds, int count, ChangeKind kind)
    {
        for (int i = 0; i < this.Count; i++)
        {
            CellEntry2 cell = this[i];
            if (cell.Span < bounds.FirstX || cell.Span > bounds.LastX || cell.Width < bounds.FirstY)
            {
                continue;
            }
            cell.Width = cell.Width + count;
            if (cell.Body.State() != 0)
            {
                continue;
            }
            // The span measured is the inserted columns FirstY..FirstY+count, and it is added to
            // the table Index of bodies whose State() is 0.
            int length = cell.Body.SumSpanHeight(bounds.FirstY, 0, bounds.FirstY + count, 0);
            RowFormat format = cell.Body.Context.Table();
            format.Index(format.Index() + length);
        }
    }

    /// <summary>
    /// Every cell in columns FirstY..LastY at or below FirstX moves down by count. When State() is
    /// 0, Level grows by the span length from FirstX to FirstX+count.
    /// </summary>
    private void ShiftCellsDown(RangeBounds bounds, int count, ChangeKind kind)
    {
        for (int i = 0; i < this.Count; i++)
        {
            CellEntry2 cell = this[i];
            if (cell.Span < bounds.FirstX || cell.Width < bounds.FirstY || cell.Width > bounds.LastY)
            {
                continue;
            }
            cell.Span = cell.Span + count;
            if (cell.Body.State() != 0)
            {
                continue;
            }
            int length = cell.Body.ComputeSpanLength(bounds.FirstX, 0, bounds.FirstX + count, 0);
            RowFormat format = cell.Body.Context.Table();
            format.Level(format.Level() + length);
        }
    }
}
