/*
 * Builds a layout model of a Table. The table's grid widths become integer boundary keys in
 * gridColumns, and each table row becomes a jf in rows that holds xe entries. Each xe exposes a
 * CellFormat through ᜂ(), into which border and format attributes are copied from the source cell,
 * or from the far cell of a horizontal or vertical merge. The constructor runs BuildGrid, then
 * BuildRows, and only when padding cells were recorded ApplyEdgeBorders, which reads both rows and
 * grid. Callers then walk the model with a cursor: MoveFirstRow or MoveNextRow picks the row,
 * MoveFirstCell and MoveNextCell step through its cells skipping merge continuations, and
 * CurrentRow and CurrentCell read the position.
 */
using System.Collections.Generic;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;
using System.Drawing;

#pragma warning disable 1591
#pragma warning disable 1570
#pragma warning disable 472
#pragma warning disable 169
#pragma warning disable 649
#pragma warning disable 1998
internal class TableLayout
{
    /// <summary>
    /// Filled lazily from table.ᜤ() on the first GridWidths read, then reused, so later changes to
    /// the table's grid are not seen.
    /// </summary>
    private List<float> gridWidths;
    private readonly Table table;
    private readonly bool inheritBorders;
    private readonly bool applyTableBorders;
    private readonly bool inheritCellAttributes;
    private bool hasLeftBorder;
    private bool hasRightBorder;
    private bool hasTopBorder;
    private bool hasBottomBorder;
    private bool hasHorizontalBorder;
    private bool hasVerticalBorder;
    /// <summary>
    /// A Border with style None, zero width and Color.Empty, set only when applyTableBorders is on
    /// and the first row defines at least one of the six edge keys; while it stays null,
    /// ApplyCellEdgeBorders only copies borders from the neighbours above and below.
    /// </summary>
    private Border clearBorder;
    /// <summary>
    /// Keys are the grid widths truncated to int; KeyAt(i) is the position of boundary i, so n keys
    /// describe n - 1 columns and width is the difference of neighbouring keys.
    /// </summary>
    private readonly sprᴆ gridColumns = new sprᴆ();
    /// <summary>
    /// One jf per table row, in table order, indexed by currentRowIndex.
    /// </summary>
    private readonly RowList rows = new RowList();
    /// <summary>
    /// Row cursor; CurrentRow turns null once it reaches rows.Count rather than wrapping.
    /// </summary>
    private int currentRowIndex;
    /// <summary>
    /// Cell cursor within the current row; it is -1 only briefly inside MoveFirstCell before the
    /// first step.
    /// </summary>
    private int currentCellIndex;
    /// <summary>
    /// Set when a cell covers more than one grid boundary or when PadRow had to add slots; exposed
    /// through IsIrregular.
    /// </summary>
    private bool isIrregular;
    /// <summary>
    /// Gates the ApplyEdgeBorders pass at the end of the constructor.
    /// </summary>
    private bool hasPaddingCells;
    private bool useDefaultBorders;

    internal TableLayout(Table table, bool inheritBorders, bool applyTableBorders, bool inheritCellAttributes)
    {
        this.table = table;
        this.inheritBorders = inheritBorders;
        this.applyTableBorders = applyTableBorders;
        this.inheritCellAttributes = inheritCellAttributes;

        // BuildGrid must run first because ColumnCount and all column positions read gridColumns,
        // and the rows must exist before edge borders are applied.
        this.BuildGrid();
        this.BuildRows();
        if (this.hasPaddingCells)
        {
            this.ApplyEdgeBorders();
        }
    }

    internal void MoveFirstRow()
    {
        this.currentRowIndex = 0;
    }

    internal void MoveNextRow()
    {
        this.currentRowIndex++;
    }

    internal void MoveFirstCell()
    {
        // Starting one before the first slot lets MoveNextCell's do-while land on slot 0, or on
        // the first slot that is not a merge continuation.
        this.currentCellIndex = -1;
        this.MoveNextCell();
    }

    /// <summary>
    /// Advances at least once, then keeps going while the slot exists and its CellFormat marks a
    /// horizontal or vertical Continue. Example: slots Start, Continue, None from index 0 move to
    /// 1, which is skipped, and stop at 2; past the last slot CurrentCell is null and the loop
    /// ends.
    /// </summary>
    internal void MoveNextCell()
    {
        // Skip cells covered by a merge
        do
        {
            this.currentCellIndex++;
        }
        while (this.CurrentCell != null
            && (this.CurrentCell.ᜂ().HorizontalMerge == CellMerge.Continue
                || this.CurrentCell.ᜂ().VerticalMerge == CellMerge.Continue));
    }

    internal int GetColumnWidth(int column)
    {
        return this.GetSpanWidth(column, 1);
    }

    /// <summary>
    /// Subtracts two boundary keys, so column + span must be a valid key index. Example: keys 0,
    /// 1440, 2880 give GetSpanWidth(0, 2) = 2880 and GetColumnWidth(1) = 1440.
    /// </summary>
    private int GetSpanWidth(int column, int span)
    {
        return this.GetColumnPosition(column + span) - this.GetColumnPosition(column);
    }

    internal int[] GetColumnWidths()
    {
        // The array has ColumnCount entries, one fewer than the keys; a grid with a single key
        // yields an empty array.
        int[] array = new int[this.gridColumns.Count() - 1];
        for (int i = 0; i < array.Length; i++)
        {
            array[i] = this.GetColumnWidth(i);
        }
        return array;
    }

    internal int GetColumnPosition(int index)
    {
        return this.gridColumns.KeyAt(index);
    }

    internal Table SourceTable
    {
        get { return this.table; }
    }

    internal int ColumnCount
    {
        get { return this.gridColumns.Count() - 1; }
    }

    internal int TotalWidth
    {
        // Spans from the first boundary to the last, so a grid that does not start at 0 gives last
        // key minus first key, not the last key.
        get { return this.GetSpanWidth(0, this.ColumnCount); }
    }

    internal jf CurrentRow
    {
        get
        {
            if (this.currentRowIndex >= this.rows.Count)
            {
                return null;
            }
            return this.rows.ᜀ(this.currentRowIndex);
        }
    }

    internal xe CurrentCell
    {
        get
        {
            // Null when there is no current row or when the cell cursor has run past that row's
            // list.
            return (this.CurrentRow == null) ? null : (this.currentCellIndex >= this.CurrentRow.ᜀ().Count ? null : this.CurrentRow.ᜀ()[this.currentCellIndex]);
        }
    }

    internal List<float> GridWidths
    {
        get
        {
            if (this.gridWidths == null)
            {
                // Cached on first use, so BuildGrid and PadRow both see the same list instance.
                this.gridWidths = this.table.ᜤ();
            }
            return this.gridWidths;
        }
    }

    private void BuildGrid()
    {
        // Clearing first keeps a rebuild from mixing keys from an earlier grid.
        this.gridColumns.Clear();
        List<float> widths = this.GridWidths;
        int end = widths.Count;
        for (int i = 0; i < end; i++)
        {
            // The fractional part of each width is dropped by the int cast, and the stored value
            // is null because only the keys are used.
            this.gridColumns.Add((int)widths[i], null);
        }
    }

    /// <summary>
    /// Places cells by grid slot instead of appending them: each jf gets ColumnCount slots, PadRow
    /// fills any edge slots, and gridIndex tracks the grid column apart from the cell index c.
    /// </summary>
    private void BuildRowsFromGrid()
    {
        RowCollection tableRows = this.table.Rows;
        int rowCount = tableRows.Count;

        for (int r = 0; r < rowCount; r++)
        {
            jf model = new jf(this.ColumnCount, tableRows[r]);
            this.rows.Add(model);
            this.PadRow(model);
            CellCollection cells = model.ᜁ().Cells;
            int cellCount = cells.Count;
            int gridIndex = 0;

            for (int c = 0; c < cellCount; c++, gridIndex++)
            {
                TableCell cell = cells[c];
                CellFormat format = cell.CellFormat;

                // A continued merge cell with point width 0 takes no grid column; it is stored at
                // slot c and gridIndex is decremented so the loop's increment leaves it unchanged.
                if (format.HorizontalMerge == CellMerge.Continue
                    && format.WidthUnit == FtsWidth.Point
                    && format.CellWidth == 0f)
                {
                    model.ᜀ()[c] = xe.ᜁ(format, cell);
                    gridIndex--;
                    continue;
                }

                xe item = xe.ᜁ(format, cell);
                // The position is the boundary key at gridIndex; IndexOfKey turns it back into a
                // slot index, and the end boundary lies GridSpanEx columns further on. Example:
                // gridIndex 1 with GridSpanEx 3 gives extraSpan 2, endIndex 4, so the span check
                // marks the table irregular.
                int position = this.gridColumns.KeyAt(gridIndex);
                int startIndex = this.gridColumns.IndexOfKey(position);
                int extraSpan = 0;
                if (cell.GridSpanEx > 1)
                {
                    extraSpan = cell.GridSpanEx - 1;
                }
                int endPosition = this.gridColumns.KeyAt(startIndex + 1 + extraSpan);
                int endIndex = this.gridColumns.IndexOfKey(endPosition);
                model.ᜀ()[startIndex] = item;

                TableCell rightSource = cell;
                TableCell bottomSource = cell;
                // For a horizontal merge start, the border under key 3140 is later copied from the
                // last consecutive Continue cell to its right instead of from the start cell
                // itself.
                if (format.HorizontalMerge == CellMerge.Start)
                {
                    for (int next = c + 1; next < cellCount; next++)
                    {
                        TableCell nextCell = cells[next];
                        if (nextCell.CellFormat.HorizontalMerge != CellMerge.Continue)
                        {
                            break;
                        }
                        rightSource = nextCell;
                    }
                }

                // For a vertical merge start, later rows are searched for a cell starting at the
                // same position; the first row with no such cell, or whose cell is not a Continue,
                // ends the run, and the last match supplies key 3130.
                if (format.VerticalMerge == CellMerge.Start)
                {
                    for (int below = r + 1; below < rowCount; below++)
                    {
                        TableCell belowCell = TableLayout.FindCellAt(tableRows[below], position);
                        if (belowCell == null || belowCell.CellFormat.VerticalMerge != CellMerge.Continue)
                        {
                            break;
                        }
                        bottomSource = belowCell;
                    }
                }

                CellFormat itemFormat = item.ᜂ();
                // Border keys use inheritBorders and format keys use inheritCellAttributes to
                // choose how the value is read from the source.
                this.CopyBorderAttr(itemFormat, cell, 3110);
                this.CopyBorderAttr(itemFormat, cell, 3120);
                this.CopyBorderAttr(itemFormat, bottomSource, 3130);
                this.CopyBorderAttr(itemFormat, rightSource, 3140);
                this.CopyBorderAttr(itemFormat, cell, 3150);
                this.CopyBorderAttr(itemFormat, cell, 3160);
                this.CopyFormatAttr(itemFormat, cell, 3070);
                this.CopyFormatAttr(itemFormat, cell, 3090);
                this.CopyFormatAttr(itemFormat, cell, 3080);
                this.CopyFormatAttr(itemFormat, cell, 3100);

                // Each extra spanned slot gets an xe built from the same itemFormat and a new
                // empty TableCell, and gridIndex moves past them so the next source cell lands
                // after the span.
                if (cell.GridSpanEx > 1)
                {
                    int target = gridIndex + 1;
                    for (int k = 0; k < cell.GridSpanEx - 1; k++)
                    {
                        model.ᜀ()[target] = xe.ᜀ(itemFormat, new TableCell(model.ᜁ().Document));
                        target++;
                        gridIndex++;
                    }
                }

                if (endIndex - startIndex > 1)
                {
                    this.isIrregular = true;
                }
            }
        }
    }

    /// <summary>
    /// Variant used by the constructor: each jf is sized by the row's own cell count and its cells
    /// are appended in order, so slot positions follow the cell order rather than the grid.
    /// </summary>
    private void BuildRows()
    {
        foreach (TableRow row in this.table.Rows)
        {
            jf model = new jf(row.Cells.Count, row);
            this.rows.Add(model);
            foreach (TableCell cell in row.Cells)
            {
                CellFormat format = cell.CellFormat;
                // Zero-width point continuation cells are dropped here entirely, unlike the
                // grid-based build, which keeps them in a slot.
                if (format.HorizontalMerge == CellMerge.Continue
                    && format.WidthUnit == FtsWidth.Point
                    && format.CellWidth == 0f)
                {
                    continue;
                }

                xe item = xe.ᜁ(format, cell);
                model.ᜀ().Add(item);
                TableCell rightSource = cell;
                TableCell bottomSource = cell;

                // The span counts the start cell as 1 plus each following Continue sibling, adding
                // its GridSpan when above 1 and otherwise 1. Example: Start, Continue with
                // GridSpan 2, then Continue gives 1 + 2 + 1 = 4.
                if (format.HorizontalMerge == CellMerge.Start)
                {
                    int span = 1;
                    for (TableCell next = (TableCell)cell.NextSibling;
                        next != null && next.CellFormat.HorizontalMerge == CellMerge.Continue;
                        next = (TableCell)next.NextSibling)
                    {
                        rightSource = next;
                        if (next.GridSpan > 1)
                        {
                            span += next.GridSpan;
                        }
                        else
                        {
                            span++;
                        }
                    }
                    item.ᜀ(span);
                }

                if (format.VerticalMerge == CellMerge.Start)
                {
                    int rowSpan = 1;
                    // The cell's index within its row, from row.ᜀ, is looked up in each following
                    // row through ᜁ; the row span is 1 plus the number of consecutive Continue
                    // cells found there.
                    int cellIndex = row.ᜀ(cell);
                    for (TableRow nextRow = (TableRow)row.NextSibling; nextRow != null; nextRow = (TableRow)nextRow.NextSibling)
                    {
                        TableCell below = nextRow.ᜁ(cellIndex);
                        if (below == null || below.CellFormat.VerticalMerge != CellMerge.Continue)
                        {
                            break;
                        }
                        bottomSource = below;
                        rowSpan++;
                    }
                    item.ᜁ(rowSpan);
                }

                CellFormat itemFormat = item.ᜂ();
                this.CopyBorderAttr(itemFormat, cell, 3110);
                this.CopyBorderAttr(itemFormat, cell, 3120);
                this.CopyBorderAttr(itemFormat, bottomSource, 3130);
                this.CopyBorderAttr(itemFormat, rightSource, 3140);
                this.CopyBorderAttr(itemFormat, cell, 3150);
                this.CopyBorderAttr(itemFormat, cell, 3160);
                this.CopyFormatAttr(itemFormat, cell, 3070);
                this.CopyFormatAttr(itemFormat, cell, 3090);
                this.CopyFormatAttr(itemFormat, cell, 3080);
                this.CopyFormatAttr(itemFormat, cell, 3100);

                // Filler entries share itemFormat with the real cell; item.ᜀ receives GridSpanEx
                // after any merge count above, so when both apply the GridSpanEx value is passed
                // last.
                if (cell.GridSpanEx > 1)
                {
                    for (int i = 0; i < cell.GridSpanEx - 1; i++)
                    {
                        model.ᜀ().Add(xe.ᜀ(itemFormat, new TableCell(cell.Document)));
                    }
                    item.ᜀ((int)cell.GridSpanEx);
                }
            }
        }
    }

    private void CopyBorderAttr(CellFormat target, TableCell source, int key)
    {
        TableLayout.CopyCellAttr(this.inheritBorders, target, source, key);
    }

    private void CopyFormatAttr(CellFormat target, TableCell source, int key)
    {
        TableLayout.CopyCellAttr(this.inheritCellAttributes, target, source, key);
    }

    /// <summary>
    /// The flag chooses bou over ᜐ for reading the source value; a null result leaves the target's
    /// attribute as it was instead of clearing it.
    /// </summary>
    private static void CopyCellAttr(bool inherited, CellFormat target, TableCell source, int key)
    {
        object obj = inherited ? source.CellFormat.bou(key) : source.CellFormat.ᜐ(key);
        if (obj != null)
        {
            target.SetAttr(key, obj);
        }
    }

    /// <summary>
    /// Fills slots before the index of the first key, and from the index of the key at
    /// GridWidths.Count - 1 up to ColumnCount, with xe.ᜀ(); if either range is non-empty the row
    /// counts as padded and the table as irregular.
    /// </summary>
    private void PadRow(jf row)
    {
        int columnIndex = this.gridColumns.KeyAt(0);
        int firstIndex = this.gridColumns.IndexOfKey(columnIndex);
        for (int i = 0; i < firstIndex; i++)
        {
            row.ᜀ()[i] = xe.ᜀ();
        }

        int lastColumn = this.gridColumns.KeyAt(this.GridWidths.Count - 1);
        int lastIndex = this.gridColumns.IndexOfKey(lastColumn);
        for (int j = lastIndex; j < this.ColumnCount; j++)
        {
            row.ᜀ()[j] = xe.ᜀ();
        }

        if (firstIndex > 0 || lastIndex < this.ColumnCount)
        {
            this.isIrregular = true;
            this.hasPaddingCells = true;
        }
    }

    /// <summary>
    /// Scans each row from right to left, counting Continue slots; the next None or Start slot to
    /// the left gets the twip width of its own column plus all counted columns and that count
    /// through ᜀ. Example: Start, Continue, Continue, None gives the None slot width 1 and the
    /// Start slot GetSpanWidth(0, 3). A null slot resets the count.
    /// </summary>
    private void UpdateHorizontalSpans()
    {
        for (int rowIndex = 0; rowIndex < this.rows.Count; rowIndex++)
        {
            int width = 1;
            for (int column = this.ColumnCount - 1; column >= 0; column--)
            {
                xe cell = this.rows.ᜀ(rowIndex).ᜀ()[column];
                if (cell == null)
                {
                    width = 1;
                    continue;
                }
                CellMerge mergeState = cell.ᜂ().HorizontalMerge;
                switch (mergeState)
                {
                    case CellMerge.None:
                    case CellMerge.Start:
                        cell.ᜂ().TwipCellWidth = this.GetSpanWidth(column, width);
                        cell.ᜀ(width);
                        width = 1;
                        break;
                    case CellMerge.Continue:
                        width++;
                        break;
                    default:
                        break;
                }
            }
        }
    }

    /// <summary>
    /// The same scan per column from bottom to top: Continue slots raise the height, and the None
    /// or Start slot above them receives it through ᜁ.
    /// </summary>
    private void UpdateVerticalSpans()
    {
        for (int column = 0; column < this.ColumnCount; column++)
        {
            int height = 1;
            for (int rowIndex = this.rows.Count - 1; rowIndex >= 0; rowIndex--)
            {
                xe cell = this.rows.ᜀ(rowIndex).ᜀ()[column];
                if (cell == null)
                {
                    height = 1;
                    continue;
                }
                CellMerge mergeState = cell.ᜂ().VerticalMerge;
                switch (mergeState)
                {
                    case CellMerge.None:
                    case CellMerge.Start:
                        cell.ᜁ(height);
                        height = 1;
                        break;
                    case CellMerge.Continue:
                        height++;
                        break;
                    default:
                        break;
                }
            }
        }
    }

    private void ApplyEdgeBorders()
    {
        if (this.applyTableBorders)
        {
            // The six flags are read from the first row's RowFormat only, and they apply to every
            // row.
            RowFormat rowFormat = this.table.FirstRow.RowFormat;
            this.hasLeftBorder = rowFormat.HasKey(4060);
            this.hasRightBorder = rowFormat.HasKey(4080);
            this.hasTopBorder = rowFormat.HasKey(4050);
            this.hasBottomBorder = rowFormat.HasKey(4070);
            this.hasHorizontalBorder = rowFormat.HasKey(4090);
            this.hasVerticalBorder = rowFormat.HasKey(4100);
            Border border = new Border();
            border.BorderType = BorderStyle.None;
            border.LineWidth = 0f;
            border.Color = Color.Empty;

            bool hasAnyBorder = this.hasLeftBorder || this.hasRightBorder || this.hasTopBorder
                || this.hasBottomBorder || this.hasHorizontalBorder || this.hasVerticalBorder;
            this.clearBorder = hasAnyBorder ? border : null;
        }

        // For each row, leading slots are processed from column 0 while ApplyCellEdgeBorders
        // reports true, then trailing slots from the last column inward.
        for (int i = 0; i < this.rows.Count; i++)
        {
            jf model = this.rows.ᜀ(i);

            // leading padding cells
            int p = 0;
            while (this.ApplyCellEdgeBorders(model.ᜀ()[p], i, p))
            {
                p++;
            }

            // trailing padding cells
            int s = this.ColumnCount - 1;
            while (this.ApplyCellEdgeBorders(model.ᜀ()[s], i, s))
            {
                s--;
            }
        }
    }

    /// <summary>
    /// Returns cell.ᜄ() and changes the format only when it is true. The slot first takes key 3110
    /// from the row above's 3130 and key 3130 from the row below's 3110. With no clearBorder it
    /// stops there, so left and right neighbours are copied only when clearBorder exists.
    /// </summary>
    private bool ApplyCellEdgeBorders(xe cell, int rowIndex, int columnIndex)
    {
        bool result = cell.ᜄ();
        if (result)
        {
            CellFormat cellFormat = cell.ᜂ();
            bool firstRow = rowIndex == 0;
            bool lastRow = rowIndex == this.rows.Count - 1;
            bool topCopied = !firstRow
                && TableLayout.CopyAttr(cellFormat, 3110, this.rows.ᜀ(rowIndex - 1).ᜀ()[columnIndex].ᜂ(), 3130);
            bool bottomCopied = !lastRow
                && TableLayout.CopyAttr(cellFormat, 3130, this.rows.ᜀ(rowIndex + 1).ᜀ()[columnIndex].ᜂ(), 3110);

            if (this.clearBorder == null)
            {
                return result;
            }

            // A table edge gets clearBorder when its flag is set; an inner side gets it only when
            // the inner flag is set and nothing was copied from the neighbour.
            if ((firstRow && this.hasTopBorder) || (!firstRow && this.hasHorizontalBorder && !topCopied))
            {
                cellFormat.SetAttr(3110, this.clearBorder);
            }
            if ((lastRow && this.hasBottomBorder) || (!lastRow && this.hasHorizontalBorder && !bottomCopied))
            {
                cellFormat.SetAttr(3130, this.clearBorder);
            }

            bool firstColumn = columnIndex == 0;
            bool lastColumn = columnIndex == this.ColumnCount - 1;
            bool leftCopied = !firstColumn
                && TableLayout.CopyAttr(cellFormat, 3120, this.rows.ᜀ(rowIndex).ᜀ()[columnIndex - 1].ᜂ(), 3140);
            bool rightCopied = !lastColumn
                && TableLayout.CopyAttr(cellFormat, 3140, this.rows.ᜀ(rowIndex).ᜀ()[columnIndex + 1].ᜂ(), 3120);

            if ((firstColumn && this.hasLeftBorder) || (!firstColumn && this.hasVerticalBorder && !leftCopied))
            {
                cellFormat.SetAttr(3120, this.clearBorder);
            }
            if ((lastColumn && this.hasRightBorder) || (!lastColumn && this.hasVerticalBorder && !rightCopied))
            {
                cellFormat.SetAttr(3140, this.clearBorder);
            }
        }
        return result;
    }

    /// <summary>
    /// Moves a value between different keys of two formats, reading the source with ᜐ, and reports
    /// whether anything was copied so the caller can decide about clearBorder.
    /// </summary>
    private static bool CopyAttr(CellFormat target, int targetKey, CellFormat source, int sourceKey)
    {
        object obj = source.ᜐ(sourceKey);
        bool flag = obj != null;
        if (flag)
        {
            target.SetAttr(targetKey, obj);
        }
        return flag;
    }

    internal bool IsIrregular
    {
        get { return this.isIrregular; }
    }

    internal bool UseDefaultBorders
    {
        get { return this.useDefaultBorders; }
        set { this.useDefaultBorders = value; }
    }

    /// <summary>
    /// The table indent minus the left table padding times 20, truncated, plus GridBefore. Example:
    /// indent 100 and padding 5 give 0, and GridBefore 2 makes it 2.
    /// </summary>
    private static int GetRowStart(TableRow row)
    {
        RowFormat rowFormat = row.RowFormat;
        return (int)(row.ParentTable.IndentFromLeft - row.ParentTable.TableFormat.Paddings.Left * 20f) + rowFormat.GridBefore;
    }

    /// <summary>
    /// Adds up widths of the first cellCount cells from the row start: fixed cells add CellWidthEx
    /// times 20, percentage cells add Scaling percent of the client width, and unmerged auto cells
    /// add the client width divided by the row's total cell count. Example: client width 400 and 4
    /// cells add 2000 per auto cell.
    /// </summary>
    private static int GetCellStart(TableRow row, int cellCount)
    {
        int position = TableLayout.GetRowStart(row);
        float clientWidth = 0f;
        Section ownerSection = row.OwnerTable.ᝎ();
        CellCollection cells = row.Cells;
        for (int i = 0; i < cellCount; i++)
        {
            TableCell cell = cells[i];
            bool autoWidth = cell.CellWidthType == CellWidthType.Auto
                && cell.CellFormat.HorizontalMerge != CellMerge.Continue
                && cell.CellFormat.VerticalMerge != CellMerge.Continue;

            // An auto cell that continues a merge is not treated as auto here, so it takes the
            // fixed branch with its own CellWidthEx.
            if (!autoWidth && cell.CellWidthType != CellWidthType.Percentage)
            {
                position += (int)(cell.CellFormat.CellWidthEx * 20f);
                continue;
            }

            Table ownerTable = row.OwnerTable;
            // The client width comes from the preferred table width when that is neither
            // percentage nor auto, otherwise from the page client width, or, inside a cell, from
            // the owning cell's percentage, auto or fixed width.
            FtsWidth widthType = ownerTable.PreferredTableWidth.ᜁ();
            if (widthType != FtsWidth.Percentage && widthType != FtsWidth.Auto)
            {
                clientWidth = ownerTable.PreferredTableWidth.ᜃ();
            }
            else if (!ownerTable.IsInCell)
            {
                clientWidth = widthType == FtsWidth.Percentage
                    ? ownerSection.PageSetup.ClientWidth * ownerTable.PreferredTableWidth.ᜃ() / 100f
                    : ownerSection.PageSetup.ClientWidth - ownerTable.TableFormat.Paddings.PaddingWidth;
            }
            else
            {
                TableCell ownerCell = ownerTable.Owner as TableCell;
                if (ownerCell.CellWidthType == CellWidthType.Percentage)
                {
                    float padding = ownerCell.CellFormat.SamePaddingsAsTable
                        ? ownerCell.OwnerRow.OwnerTable.TableFormat.Paddings.PaddingWidth
                        : ownerCell.CellFormat.Paddings.PaddingWidth;
                    clientWidth = ownerCell.Scaling / 100f * ownerSection.PageSetup.ClientWidth - padding;
                }
                else if (ownerCell.CellWidthType == CellWidthType.Auto)
                {
                    clientWidth = ownerSection.PageSetup.ClientWidth - ownerTable.TableFormat.Paddings.PaddingWidth;
                }
                else
                {
                    clientWidth = ownerCell.Width;
                }
            }

            if (autoWidth)
            {
                position += (int)(clientWidth / cells.Count * 20f);
            }
            else
            {
                position += (int)(cell.Scaling * clientWidth / 100f * 20f);
            }
        }
        return position;
    }

    /// <summary>
    /// Walks the row's cells from the row start, adding each CellWidth times 20, and returns the
    /// cell whose start equals the position exactly; a row starting past the position, or no exact
    /// match, gives null.
    /// </summary>
    private static TableCell FindCellAt(TableRow row, int position)
    {
        int current = TableLayout.GetRowStart(row);
        if (current > position)
        {
            return null;
        }
        foreach (TableCell tableCell in row.Cells)
        {
            if (current == position)
            {
                return tableCell;
            }
            current += (int)(tableCell.CellFormat.CellWidth * 20f);
        }
        return null;
    }
}
