/*
 * Turns a Table into a grid of slots, one RowEntry per table row, so cells can be walked and
 * measured by grid column. The constructor loads the table's column grid into gridColumns, then
 * BuildGrid adds a slot per cell plus continuation slots for grid spans. Each slot takes border
 * and padding attributes from the cells on the matching edge of its merged region. When _modified
 * is set, ImplantBorders then fills the empty slots at each row's ends with borders from their
 * neighbours. Callers use a row/cell cursor that skips merge continuations, and get column widths
 * as differences between consecutive gridColumns keys.
 */
using System;
using System.Collections.Generic;

using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;

/// <summary>
/// Holds the grid model of one table. Every grid query below depends on the construction order in
/// the constructor.
/// </summary>
internal class TableLayout
{
    #region 字段
    /// <summary>
    /// Cache for ColumnWidths; filled from the table on first read.
    /// </summary>
    private List<float> stdGrid;
    private readonly Table target;
    /// <summary>
    /// inheritBorders and inheritPaddings choose between inherited and directly set attribute
    /// values when slots are filled; implantBorders enables reading the table-level border flags in
    /// ImplantBorders.
    /// </summary>
    private readonly bool inheritBorders, implantBorders, inheritPaddings;

    /// <summary>
    /// Border flags read from the first row's RowFormat in ImplantBorders; they decide which edges
    /// of empty slots get _singleBorder.
    /// </summary>
    private bool _hasLeftBorder;
    private bool _hasRightBorder;
    private bool _hasTopBorder;
    private bool _hasBottomBorder;
    private bool _hasInsideHBorder;
    private bool _hasInsideVBorder;
    /// <summary>
    /// Border with style None, zero width and empty colour, or null when no table-level border key
    /// is present; null makes ApplyBorders stop after copying vertical neighbours.
    /// </summary>
    private Border _singleBorder;
    /// <summary>
    /// Cursor position: row indexes GridRowsCollection and gridCell indexes the current row's
    /// slots.
    /// </summary>
    private int row;
    private int gridCell;
    private bool _hasSpanningCells;
    private bool _modified;
    private bool _layoutDirty;
    /// <summary>
    /// Keys are column boundary positions in ascending index order, so N keys describe N-1 columns.
    /// </summary>
    private readonly GridColumnSet gridColumns = new GridColumnSet();
    /// <summary>
    /// One RowEntry per table row, in table order.
    /// </summary>
    private readonly RowEntryList GridRowsCollection = new RowEntryList();
    #endregion

    #region 构造函数
    internal TableLayout(Table target, bool inheritBorders, bool implantBorders, bool inheritPaddings)
    {
        this.target = target;
        this.inheritBorders = inheritBorders;
        this.implantBorders = implantBorders;
        this.inheritPaddings = inheritPaddings;

        // BuildStdGrid must run first, because building the grid reads column positions from
        // gridColumns.
        BuildStdGrid();
        BuildGrid();
        // _modified is only set while outer slots are filled, so ImplantBorders runs only when a
        // row had slots outside the table's own columns.
        if (_modified)
        {
            this.ImplantBorders();
        }
    }
    #endregion

    #region 方法

    /// <summary>
    /// Resets only the row; call ResetCellIndex afterwards, because gridCell keeps its value from
    /// the previous row.
    /// </summary>
    internal void ResetRowIndex()
    {
        row = 0;
    }


    internal void AdvanceRowIndex()
    {
        row++;
    }

    /// <summary>
    /// Starts at -1 so the advance lands on slot 0, or on the first slot after it that is not a
    /// merge continuation.
    /// </summary>
    internal void ResetCellIndex()
    {
        gridCell = -1;
        AdvanceCellIndex();
    }


    /// <summary>
    /// Moves forward at least once, then keeps moving past slots whose horizontal or vertical merge
    /// is Continue. It stops at a real cell or when CurrentCell becomes null, at the end of the row
    /// or at a null slot.
    /// </summary>
    internal void AdvanceCellIndex()
    {
        do
        {
            gridCell++;
        }
        while (CurrentCell != null
            && (CurrentCell.CellFormat.HorizontalMerge == CellMerge.Continue
                || CurrentCell.CellFormat.VerticalMerge == CellMerge.Continue));
    }


    internal int GetSpanWidth(int gridIndex)
    {
        return this.GetWidthInStd(gridIndex, 1);
    }

    /// <summary>
    /// Width of stdWidth columns starting at gridIndex; with keys 0, 1440, 2880, GetWidthInStd(0,
    /// 2) = 2880 - 0 = 2880.
    /// </summary>
    private int GetWidthInStd(int gridIndex, int stdWidth)
    {
        return GetColumnPosition(gridIndex + stdWidth) - GetColumnPosition(gridIndex);
    }

    /// <summary>
    /// Returns one width per column, so the array length is ColumnCount; with keys 0, 1440, 3600 it
    /// gives [1440, 2160].
    /// </summary>
    internal int[] GetColumnOffsets()
    {
        int[] offset = new int[gridColumns.Count - 1];
        for (int i = 0; i < offset.Length; i++)
        {
            offset[i] = this.GetSpanWidth(i);
        }
        return offset;
    }

    internal int GetColumnPosition(int index)
    {
        return gridColumns.GetKey(index);
    }


    internal Table Table
    {
        get { return target; }
    }


    /// <summary>
    /// One fewer than the number of keys, because each column lies between two boundaries.
    /// </summary>
    internal int ColumnCount
    {
        get { return gridColumns.Count - 1; }
    }

    /// <summary>
    /// Distance from the first key to the last key, for example 3600 for keys 0, 1440, 3600.
    /// </summary>
    internal int TotalWidth
    {
        get { return this.GetWidthInStd(0, ColumnCount); }
    }


    /// <summary>
    /// Returns null once the cursor has moved past the last row, so callers can loop until null.
    /// </summary>
    internal RowEntry CurrentRow
    {
        get
        {
            if (row >= GridRowsCollection.Count)
            {
                return null;
            }
            return GridRowsCollection.Item(row);
        }
    }


    /// <summary>
    /// Returns null when there is no current row or gridCell is past the row's slot count; it does
    /// not check for a negative index.
    /// </summary>
    internal CellSlot CurrentCell
    {
        get
        {
            if (CurrentRow == null)
            {
                return null;
            }
            if (gridCell >= CurrentRow.GridCellsCollection.Count)
            {
                return null;
            }
            return CurrentRow.GridCellsCollection[gridCell];
        }
    }


    /// <summary>
    /// Loaded lazily from target.GetGridConfiguration() and cached, so later changes to the table's
    /// grid are not seen here.
    /// </summary>
    internal List<float> ColumnWidths
    {
        get
        {
            if (stdGrid == null)
            {
                stdGrid = target.GetGridConfiguration();
            }
            return stdGrid;
        }
    }
    #endregion

    #region 私有方法
    /// <summary>
    /// Each value is cut to an int and added as a key with no value; everything else in the class
    /// reads these keys as column boundaries.
    /// </summary>
    private void BuildStdGrid()
    {
        gridColumns.Clear();
        int count = ColumnWidths.Count;
        for (int i = 0; i < count; i++)
        {
            gridColumns.Add((int)ColumnWidths[i], null);
        }
    }

    /// <summary>
    /// Places slots by grid column: each row's RowEntry is sized to ColumnCount, and each cell is
    /// stored at the index of its left boundary. gridIndex follows the current grid column and can
    /// differ from cellIndex.
    /// </summary>
    private void BuildPositionedGrid()
    {
        RowCollection rows = target.Rows;
        int rowCount = rows.Count;
        for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
        {
            RowEntry entry = new RowEntry(ColumnCount, rows[rowIndex]);
            GridRowsCollection.Add(entry);
            FillOuterSlots(entry);
            CellCollection cells = entry.ParentRow.Cells;
            int cellCount = cells.Count;
            int gridIndex = 0;
            for (int cellIndex = 0; cellIndex < cellCount; cellIndex++, gridIndex++)
            {
                TableCell cell = cells[cellIndex];
                CellFormat format = cell.CellFormat;
                // A horizontal continuation with zero point width takes no grid column: gridIndex
                // is decremented so that the next cell maps to the same column.
                if (format.HorizontalMerge == CellMerge.Continue && format.WidthUnit == FtsWidth.Point && format.CellWidth == 0f)
                {
                    entry.GridCellsCollection[cellIndex] = CellSlot.FromCell(format, cell);
                    gridIndex--;
                    continue;
                }

                CellSlot slot = CellSlot.FromCell(format, cell);
                int position = gridColumns.GetKey(gridIndex);
                // extraSpan turns GridSpanEx into the extra columns covered. For a cell at column
                // 1 with GridSpanEx 3, endPosition is key 4, so endIndex - startIndex = 3.
                int startIndex = gridColumns.IndexOfKey(position);
                int extraSpan = 0;
                if (cell.GridSpanEx > 1)
                {
                    extraSpan = cell.GridSpanEx - 1;
                }
                int endPosition = gridColumns.GetKey(startIndex + 1 + extraSpan);
                int endIndex = gridColumns.IndexOfKey(endPosition);
                entry.GridCellsCollection[startIndex] = slot;

                TableCell lastCell = cell;
                TableCell bottomCell = cell;
                // lastCell becomes the last consecutive Continue cell to the right; its right
                // border is used for the whole merged region.
                if (format.HorizontalMerge == CellMerge.Start)
                {
                    for (int next = cellIndex + 1; next < cellCount; next++)
                    {
                        TableCell nextCell = cells[next];
                        if (nextCell.CellFormat.HorizontalMerge != CellMerge.Continue)
                        {
                            break;
                        }
                        lastCell = nextCell;
                    }
                }
                // Walks down rows, matching by exact left edge position through GetCellAtPosition;
                // bottomCell is the lowest Continue cell, and its bottom border is used.
                if (format.VerticalMerge == CellMerge.Start)
                {
                    for (int next = rowIndex + 1; next < rowCount; next++)
                    {
                        TableCell below = GetCellAtPosition(rows[next], position);
                        if (below == null || below.CellFormat.VerticalMerge != CellMerge.Continue)
                        {
                            break;
                        }
                        bottomCell = below;
                    }
                }

                CellFormat slotFormat = slot.CellFormat;
                // 3110 and 3130 are used as top and bottom (ApplyBorders pairs each with the other
                // in the neighbouring row), and 3120 and 3140 as left and right. So bottom and
                // right come from the far cells of the merge, and the other keys come from the
                // start cell.
                CopyBorderAttr(slotFormat, cell, 3110);
                CopyBorderAttr(slotFormat, cell, 3120);
                CopyBorderAttr(slotFormat, bottomCell, 3130);
                CopyBorderAttr(slotFormat, lastCell, 3140);
                CopyBorderAttr(slotFormat, cell, 3150);
                CopyBorderAttr(slotFormat, cell, 3160);
                CopyPaddingAttr(slotFormat, cell, 3070);
                CopyPaddingAttr(slotFormat, cell, 3090);
                CopyPaddingAttr(slotFormat, cell, 3080);
                CopyPaddingAttr(slotFormat, cell, 3100);

                // Fills the extra spanned columns with continuation slots that share this slot's
                // format, and moves gridIndex past them so the next cell starts after the span.
                if (cell.GridSpanEx > 1)
                {
                    int index = gridIndex + 1;
                    for (int i = 0; i < cell.GridSpanEx - 1; i++)
                    {
                        entry.GridCellsCollection[index] = CellSlot.CreateContinuation(slotFormat, new TableCell(entry.ParentRow.Document));
                        index++;
                        gridIndex++;
                    }
                }
                if (endIndex - startIndex > 1)
                {
                    _hasSpanningCells = true;
                }
            }
        }
    }

    /// <summary>
    /// Appends slots in cell order rather than by position, so a row's slot count is its visible
    /// cells plus one extra per column that GridSpanEx adds.
    /// </summary>
    private void BuildGrid()
    {
        foreach (TableRow row in target.Rows)
        {
            RowEntry gridRow = new RowEntry(row.Cells.Count, row);
            GridRowsCollection.Add(gridRow);
            foreach (TableCell cell in row.Cells)
            {
                CellFormat format = cell.CellFormat;
                // Zero-width point continuations get no slot at all here.
                if (format.HorizontalMerge == CellMerge.Continue && format.WidthUnit == FtsWidth.Point && format.CellWidth == 0f)
                {
                    continue;
                }

                CellSlot slot = CellSlot.FromCell(format, cell);
                gridRow.GridCellsCollection.Add(slot);
                TableCell lastCell = cell;
                TableCell bottomCell = cell;

                // Counts the merged columns: each following Continue cell adds 1, or its GridSpan
                // when that is above 1. Start + Continue(GridSpan 2) + Continue(GridSpan 1) gives
                // 1 + 2 + 1 = 4.
                if (format.HorizontalMerge == CellMerge.Start)
                {
                    int span = 1;
                    for (TableCell next = (TableCell)cell.NextSibling; next != null; next = (TableCell)next.NextSibling)
                    {
                        if (next.CellFormat.HorizontalMerge != CellMerge.Continue)
                        {
                            break;
                        }
                        lastCell = next;
                        if (next.GridSpan <= 1)
                        {
                            span++;
                        }
                        else
                        {
                            span += next.GridSpan;
                        }
                    }
                    slot.SetColumnSpan(span);
                }

                // Matches cells in later rows by the same cell index, not by position, and counts
                // consecutive Continue cells; a missing cell ends the run.
                if (format.VerticalMerge == CellMerge.Start)
                {
                    int rowSpan = 1;
                    int cellIndex = row.GetCellIndex(cell);
                    TableRow nextRow = (TableRow)row.NextSibling;
                    while (nextRow != null)
                    {
                        TableCell below = nextRow.GetCellAt(cellIndex);
                        if (below == null || below.CellFormat.VerticalMerge != CellMerge.Continue)
                        {
                            break;
                        }
                        bottomCell = below;
                        rowSpan++;
                        nextRow = (TableRow)nextRow.NextSibling;
                    }
                    slot.SetRowSpan(rowSpan);
                }

                CellFormat slotFormat = slot.CellFormat;
                CopyBorderAttr(slotFormat, cell, 3110);
                CopyBorderAttr(slotFormat, cell, 3120);
                CopyBorderAttr(slotFormat, bottomCell, 3130);
                CopyBorderAttr(slotFormat, lastCell, 3140);
                CopyBorderAttr(slotFormat, cell, 3150);
                CopyBorderAttr(slotFormat, cell, 3160);
                CopyPaddingAttr(slotFormat, cell, 3070);
                CopyPaddingAttr(slotFormat, cell, 3090);
                CopyPaddingAttr(slotFormat, cell, 3080);
                CopyPaddingAttr(slotFormat, cell, 3100);

                // When the cell has its own GridSpanEx above 1, that value replaces any span set
                // by the horizontal merge above.
                if (cell.GridSpanEx > 1)
                {
                    for (int i = 0; i < cell.GridSpanEx - 1; i++)
                    {
                        gridRow.GridCellsCollection.Add(CellSlot.CreateContinuation(slotFormat, new TableCell(cell.Document)));
                    }
                    slot.SetColumnSpan((int)cell.GridSpanEx);
                }
            }
        }
    }

    private void CopyBorderAttr(CellFormat format, TableCell source, int attr)
    {
        CopyAttr(inheritBorders, format, source, attr);
    }

    private void CopyPaddingAttr(CellFormat format, TableCell source, int attr)
    {
        CopyAttr(inheritPaddings, format, source, attr);
    }

    /// <summary>
    /// A null value is not written, so whatever the slot format already holds for that key stays as
    /// it is.
    /// </summary>
    private static void CopyAttr(bool inherited, CellFormat format, TableCell source, int attr)
    {
        object value = inherited
            ? source.CellFormat.GetInheritedAttrValue(attr)
            : source.CellFormat.GetAttrValue(attr);
        if (value != null)
        {
            format.SetAttr(attr, value);
        }
    }

    /// <summary>
    /// Puts empty slots in the columns before the first key's index and from the last grid entry's
    /// index up to ColumnCount. If any were placed, the row counts as spanning and modified.
    /// </summary>
    private void FillOuterSlots(RowEntry entry)
    {
        int first = gridColumns.IndexOfKey(gridColumns.GetKey(0));
        for (int i = 0; i < first; i++)
        {
            entry.GridCellsCollection[i] = CellSlot.CreateEmpty();
        }
        int last = gridColumns.IndexOfKey(gridColumns.GetKey(ColumnWidths.Count - 1));
        for (int i = last; i < ColumnCount; i++)
        {
            entry.GridCellsCollection[i] = CellSlot.CreateEmpty();
        }
        if (first > 0 || last < ColumnCount)
        {
            _hasSpanningCells = true;
            _modified = true;
        }
    }

    /// <summary>
    /// For each row, scans right to left and counts Continue slots. The None or Start slot that
    /// ends the run takes the total as its column span, and the width of those columns in twips.
    /// [Start, Continue, Continue] gives span 3 and width key[3] - key[0]. A null slot resets the
    /// count.
    /// </summary>
    private void ApplyColumnSpans()
    {
        for (int i = 0; i < GridRowsCollection.Count; i++)
        {
            int span = 1;
            for (int j = ColumnCount - 1; j >= 0; j--)
            {
                CellSlot slot = GridRowsCollection.Item(i).GridCellsCollection[j];
                if (slot == null)
                {
                    span = 1;
                    continue;
                }
                switch (slot.CellFormat.HorizontalMerge)
                {
                    case CellMerge.None:
                    case CellMerge.Start:
                        // Requires every row to hold ColumnCount indexable slots, because j runs
                        // over all grid columns.
                        slot.CellFormat.TwipCellWidth = this.GetWidthInStd(j, span);
                        slot.SetColumnSpan(span);
                        span = 1;
                        break;
                    case CellMerge.Continue:
                        span++;
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Same as ApplyColumnSpans, but runs down each column from bottom to top using VerticalMerge,
    /// so a Start slot above two Continue slots gets row span 3.
    /// </summary>
    private void ApplyRowSpans()
    {
        for (int j = 0; j < ColumnCount; j++)
        {
            int span = 1;
            for (int i = GridRowsCollection.Count - 1; i >= 0; i--)
            {
                CellSlot slot = GridRowsCollection.Item(i).GridCellsCollection[j];
                if (slot == null)
                {
                    span = 1;
                    continue;
                }
                switch (slot.CellFormat.VerticalMerge)
                {
                    case CellMerge.None:
                    case CellMerge.Start:
                        slot.SetRowSpan(span);
                        span = 1;
                        break;
                    case CellMerge.Continue:
                        span++;
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Rows are walked inward from both ends; each walk stops at the first non-empty slot, so only
    /// the empty padding slots at the row ends are changed.
    /// </summary>
    private void ImplantBorders()
    {
        if (implantBorders)
        {
            // Only the first row's format is read; its keys stand for the whole table's outer and
            // inside borders.
            RowFormat format = target.FirstRow.RowFormat;
            _hasLeftBorder = format.HasKey(4060);
            _hasRightBorder = format.HasKey(4080);
            _hasTopBorder = format.HasKey(4050);
            _hasBottomBorder = format.HasKey(4070);
            _hasInsideHBorder = format.HasKey(4090);
            _hasInsideVBorder = format.HasKey(4100);
            Border nullBorder = new Border();
            nullBorder.BorderType = BorderStyle.None;
            nullBorder.LineWidth = 0f;
            nullBorder.Color = System.Drawing.Color.Empty;

            bool hasBorders = _hasLeftBorder || _hasRightBorder || _hasTopBorder
                || _hasBottomBorder || _hasInsideHBorder || _hasInsideVBorder;
            // With no border key present, _singleBorder stays null, and ApplyBorders then only
            // copies borders from the rows above and below.
            _singleBorder = hasBorders ? nullBorder : null;
        }

        for (int i = 0; i < GridRowsCollection.Count; i++)
        {
            RowEntry gr = GridRowsCollection.Item(i);
            int j = 0;
            while (ApplyBorders(gr.GridCellsCollection[j], i, j))
            {
                j++;
            }
            j = ColumnCount - 1;
            while (ApplyBorders(gr.GridCellsCollection[j], i, j))
            {
                j--;
            }
        }
    }

    /// <summary>
    /// Returns false for a real cell, which ends the caller's walk. For an empty slot it takes the
    /// top and bottom borders from the facing edges of the slots above and below, then applies
    /// _singleBorder where the table defines that edge.
    /// </summary>
    private bool ApplyBorders(CellSlot slot, int rowIndex, int columnIndex)
    {
        if (!slot.IsEmpty)
        {
            return false;
        }

        CellFormat format = slot.CellFormat;
        bool isFirstRow = rowIndex == 0;
        bool isLastRow = rowIndex == GridRowsCollection.Count - 1;
        bool hasTop = isFirstRow
            ? false
            : CopyAttr(format, 3110, GridRowsCollection.Item(rowIndex - 1).GridCellsCollection[columnIndex].CellFormat, 3130);
        bool hasBottom = isLastRow
            ? false
            : CopyAttr(format, 3130, GridRowsCollection.Item(rowIndex + 1).GridCellsCollection[columnIndex].CellFormat, 3110);

        if (_singleBorder == null)
        {
            return true;
        }

        // At the table's outer edge the table flag decides; inside, the none border is set only
        // when inside horizontal borders exist and no neighbour border was copied.
        if (isFirstRow ? _hasTopBorder : (_hasInsideHBorder && !hasTop))
        {
            format.SetAttr(3110, _singleBorder);
        }
        if (isLastRow ? _hasBottomBorder : (_hasInsideHBorder && !hasBottom))
        {
            format.SetAttr(3130, _singleBorder);
        }

        bool isFirstColumn = columnIndex == 0;
        bool isLastColumn = columnIndex == ColumnCount - 1;
        // Left and right neighbours are only read when _singleBorder is set, because of the early
        // return above.
        bool hasLeft = isFirstColumn
            ? false
            : CopyAttr(format, 3120, GridRowsCollection.Item(rowIndex).GridCellsCollection[columnIndex - 1].CellFormat, 3140);
        bool hasRight = isLastColumn
            ? false
            : CopyAttr(format, 3140, GridRowsCollection.Item(rowIndex).GridCellsCollection[columnIndex + 1].CellFormat, 3120);

        if (isFirstColumn ? _hasLeftBorder : (_hasInsideVBorder && !hasLeft))
        {
            format.SetAttr(3120, _singleBorder);
        }
        if (isLastColumn ? _hasRightBorder : (_hasInsideVBorder && !hasRight))
        {
            format.SetAttr(3140, _singleBorder);
        }
        return true;
    }

    /// <summary>
    /// Unlike the other CopyAttr overload, this reads only directly set values, and it reports
    /// whether anything was copied so the caller can skip the table default.
    /// </summary>
    private static bool CopyAttr(CellFormat target, int attr, CellFormat source, int sourceAttr)
    {
        object value = source.GetAttrValue(sourceAttr);
        bool found = value != null;
        if (found)
        {
            target.SetAttr(attr, value);
        }
        return found;
    }

    /// <summary>
    /// IndentFromLeft minus the table's left padding times 20, which converts points to twips, plus
    /// GridBefore. For example 720 - 5.4 * 20 = 612, then + 0 gives 612.
    /// </summary>
    private static int GetRowIndent(TableRow row)
    {
        RowFormat format = row.RowFormat;
        return (int)(row.ParentTable.IndentFromLeft - row.ParentTable.TableFormat.Paddings.Left * 20f) + format.GridBefore;
    }

    /// <summary>
    /// Left edge of the cell at cellIndex: the row indent plus the widths of all earlier cells.
    /// </summary>
    private static int GetCellPosition(TableRow row, int cellIndex)
    {
        int position = GetRowIndent(row);
        Section section = row.OwnerTable.GetOwnerSection();
        CellCollection cells = row.Cells;
        for (int i = 0; i < cellIndex; i++)
        {
            TableCell cell = cells[i];
            // An auto-width cell that is not a merge continuation gets an equal share of the
            // available width. With 468 available and 4 cells it adds 468 / 4 * 20 = 2340. Auto
            // cells that are continuations fall to the next branch and use CellWidthEx.
            if (cell.CellWidthType == CellWidthType.Auto
                && cell.CellFormat.HorizontalMerge != CellMerge.Continue
                && cell.CellFormat.VerticalMerge != CellMerge.Continue)
            {
                position += (int)(GetAvailableWidth(row, section) / cells.Count * 20f);
            }
            else if (cell.CellWidthType != CellWidthType.Percentage)
            {
                position += (int)(cell.CellFormat.CellWidthEx * 20f);
            }
            else
            {
                // A percentage cell uses Scaling percent of the available width; 25 percent of 468
                // gives 117 * 20 = 2340.
                position += (int)(cell.Scaling * GetAvailableWidth(row, section) / 100f * 20f);
            }
        }
        return position;
    }

    /// <summary>
    /// Gives the width in points that a row can fill. Percentage widths scale the page's
    /// ClientWidth, and auto widths subtract the table padding; a table inside a cell uses the
    /// owner cell instead. Other width types return the preferred value unchanged.
    /// </summary>
    private static float GetAvailableWidth(TableRow row, Section section)
    {
        FtsWidth widthType = row.OwnerTable.PreferredTableWidth.GetWidthType();
        if (widthType == FtsWidth.Percentage)
        {
            if (!row.OwnerTable.IsInCell)
            {
                return section.PageSetup.ClientWidth * row.OwnerTable.PreferredTableWidth.GetWidthValue() / 100f;
            }
            return GetOwnerCellWidth(row, section);
        }
        if (widthType == FtsWidth.Auto)
        {
            if (!row.OwnerTable.IsInCell)
            {
                return section.PageSetup.ClientWidth - row.OwnerTable.TableFormat.Paddings.PaddingWidth;
            }
            return GetOwnerCellWidth(row, section);
        }
        return row.OwnerTable.PreferredTableWidth.GetWidthValue();
    }

    /// <summary>
    /// Only reached when IsInCell is true, since the result of the cast to TableCell is used
    /// without a null check. A percentage owner uses Scaling of ClientWidth minus padding, taking
    /// the outer table's padding when SamePaddingsAsTable is set.
    /// </summary>
    private static float GetOwnerCellWidth(TableRow row, Section section)
    {
        TableCell owner = row.OwnerTable.Owner as TableCell;
        if (owner.CellWidthType == CellWidthType.Percentage)
        {
            float padding = owner.CellFormat.SamePaddingsAsTable
                ? owner.OwnerRow.OwnerTable.TableFormat.Paddings.PaddingWidth
                : owner.CellFormat.Paddings.PaddingWidth;
            return owner.Scaling / 100f * section.PageSetup.ClientWidth - padding;
        }
        if (owner.CellWidthType != CellWidthType.Auto)
        {
            return owner.Width;
        }
        return section.PageSetup.ClientWidth - row.OwnerTable.TableFormat.Paddings.PaddingWidth;
    }

    /// <summary>
    /// Finds the cell whose left edge is exactly columnPosition, adding CellWidth * 20 per cell
    /// from the row indent. It returns null when the indent is already past the position or no edge
    /// matches.
    /// </summary>
    private static TableCell GetCellAtPosition(TableRow row, int columnPosition)
    {
        int position = GetRowIndent(row);
        if (position > columnPosition)
        {
            return null;
        }
        foreach (TableCell cell in row.Cells)
        {
            if (position == columnPosition)
            {
                return cell;
            }
            position += (int)(cell.CellFormat.CellWidth * 20f);
        }
        return null;
    }
    #endregion

    #region 属性

    internal bool HasSpanningCells
    {
        get { return _hasSpanningCells; }
    }

    /// <summary>
    /// Only changed through SetLayoutDirty; nothing in this class sets it on its own.
    /// </summary>
    internal bool IsLayoutDirty
    {
        get { return _layoutDirty; }
    }

    internal void SetLayoutDirty(bool value)
    {
        _layoutDirty = value;
    }
    #endregion
}
