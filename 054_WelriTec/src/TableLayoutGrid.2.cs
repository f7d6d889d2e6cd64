/*
 * Computes table column widths from the table's rows. AddRow stores each row and folds its traits
 * into shared state: grid width, grid column count, largest row width, and the stability,
 * uniformity, merge and permission flags. The Columns property builds one LayoutColumn per grid
 * position by taking the maximum metrics of the cells at that position. The fitting methods decide
 * target widths from those columns and write them back into the cells through SetColumnWidth. The
 * cells, not the column objects, hold the widths, so the columns must be rebuilt before the new
 * values show. Edge helpers turn widths into sorted cumulative positions, which are used to derive
 * spans.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using Spire.Layouting;

/// <summary>
/// The grid owns its rows: Dispose disposes every row and then nulls the collections, so members
/// that read rows cannot be used afterwards.
/// </summary>
internal class TableLayoutGrid : IDisposable
{
    /// <summary>
    /// Derived from the cells by RebuildColumns, with one entry per grid position up to GridWidth;
    /// never edited by AddRow.
    /// </summary>
    private List<LayoutColumn> columns = new List<LayoutColumn>();
    /// <summary>
    /// Holds the built columns whose IsEmpty is set. It is refilled on every rebuild and read by
    /// DistributePendingWidth.
    /// </summary>
    private List<LayoutColumn> emptyColumns = new List<LayoutColumn>();
    /// <summary>
    /// Maps the Index of a merge-start column to the largest MinWidth seen on its horizontally
    /// merging start cells. RebuildColumns spreads this width over the merged columns that follow.
    /// </summary>
    private Dictionary<int, float> mergedWidths = new Dictionary<int, float>();
    /// <summary>
    /// Stays true while each added row's RowWidth equals the largest width seen so far. The first
    /// row is never tested, because maxRowWidth is still zero then.
    /// </summary>
    private bool isStable = true;
    /// <summary>
    /// Stays true while every added row has as many cells as the widest row before it. The first
    /// row only sets GridWidth.
    /// </summary>
    private bool isUniform = true;
    /// <summary>
    /// Cleared once a row's MinimumWidth differs from the first row's, unless that row reports
    /// exactly 1.
    /// </summary>
    private bool hasMinimumWidth = true;
    /// <summary>
    /// Reflects only the last AddRow: true when both the running maximum and that row's width are
    /// zero.
    /// </summary>
    private bool isFixedWidth;
    /// <summary>
    /// Keyed by the index passed to AddRow. Most loops read rows[0] to rows[Count-1], so the keys
    /// must run from 0 to Count-1 with no gaps.
    /// </summary>
    private Dictionary<int, LayoutRow> rows = new Dictionary<int, LayoutRow>();
    private bool autoFitEnabled;
    /// <summary>
    /// Cleared when a row's GridColumnCount differs from the largest count seen so far.
    /// </summary>
    private bool allowsAdjust = true;
    /// <summary>
    /// This flag and the next two are the logical AND of the matching flags of all rows added so
    /// far.
    /// </summary>
    private bool allowsResizing = true;
    private bool allowsSplitting = true;
    private bool allowsMerging = true;
    /// <summary>
    /// Largest RowWidth seen by AddRow; DistributeWidth can also raise it.
    /// </summary>
    private float maxRowWidth;
    /// <summary>
    /// Largest CellCount of any row. This is the number of columns RebuildColumns builds.
    /// </summary>
    private ushort gridWidth;
    private bool hasMergedCells;
    /// <summary>
    /// Largest GridColumnCount of any row. Columns rebuilds whenever its list is shorter than this.
    /// </summary>
    private ushort gridColumnCount;
    /// <summary>
    /// Picks which narrow columns LayoutTableCore and NeedsWidthCorrection treat as needing a
    /// width.
    /// </summary>
    private LayoutType tableLayoutType = LayoutType.AutoFit;

    /// <summary>
    /// float.MaxValue means no row has been added yet. AddRow sets it once, to the first row's
    /// MinimumWidth.
    /// </summary>
    internal float lowestWidth = float.MaxValue;
    /// <summary>
    /// Filled by RefreshColumnWidths with cumulative column edge positions, not with per-column
    /// widths.
    /// </summary>
    internal ArrayList cachedColumnWidths = new ArrayList();
    /// <summary>
    /// Forces the next read of Columns to rebuild; the getter clears it again.
    /// </summary>
    internal bool needsRebuild;
    /// <summary>
    /// When set, BuildColumn maps grid column n straight to cell n and skips the GridSpan walk.
    /// ApplyRowSpans sets it on its flexible sub-grid.
    /// </summary>
    private bool isSuspended;

    public TableLayoutGrid()
    {
        this.rows = new Dictionary<int, LayoutRow>();
    }

    /// <summary>
    /// Columns are rebuilt lazily from the current cells. Any read can replace the list with new
    /// LayoutColumn objects, so keep no column references across calls that may trigger a rebuild.
    /// </summary>
    internal List<LayoutColumn> Columns
    {
        get
        {
            if (this.columns == null)
                this.columns = new List<LayoutColumn>();
            // RebuildColumns makes GridWidth columns. When gridColumnCount is larger than
            // GridWidth, this test holds on every read, and each read rebuilds.
            if (this.columns.Count <= 0 || this.columns.Count < this.gridColumnCount || this.needsRebuild)
            {
                this.RebuildColumns();
                this.needsRebuild = false;
            }
            return this.columns;
        }
    }

    internal ushort GridWidth
    {
        get { return this.gridWidth; }
    }

    public bool AllowsResizing
    {
        get { return this.allowsResizing; }
    }

    public bool AllowsSplitting
    {
        get { return this.allowsSplitting; }
    }

    public bool AllowsMerging
    {
        get { return this.allowsMerging; }
    }

    public int RowCount
    {
        get { return this.rows.Count; }
    }

    public bool AutoFitEnabled
    {
        get { return this.autoFitEnabled; }
    }

    /// <summary>
    /// True when any wrapping column (IsNoWrap not set) has IsFixed set.
    /// </summary>
    public bool ValidateColumns
    {
        get
        {
            for (int index = 0; index < this.Columns.Count; ++index)
            {
                if (!this.Columns[index].IsNoWrap && this.Columns[index].IsFixed)
                    return true;
            }
            return false;
        }
    }

    /// <summary>
    /// True when any wrapping column has IsEmpty set.
    /// </summary>
    public bool ValidateRows
    {
        get
        {
            for (int index = 0; index < this.Columns.Count; ++index)
            {
                if (!this.Columns[index].IsNoWrap && this.Columns[index].IsEmpty)
                    return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Returns cumulative edge positions: a leading 0, then one running total per column. It does
    /// not return the individual widths.
    /// </summary>
    public ArrayList ColumnWidths
    {
        get { return this.ComputeColumnEdges(); }
    }

    public bool IsUniform
    {
        get { return this.isUniform; }
    }

    public bool IsStable
    {
        get { return this.isStable; }
    }

    /// <summary>
    /// lowestWidth holds the first row's MinimumWidth, so this requires every row to agree with it
    /// and that value to be positive.
    /// </summary>
    public bool HasMinimumWidth
    {
        get
        {
            if (!this.hasMinimumWidth)
                return false;
            return this.lowestWidth > 0f;
        }
    }

    public bool AllowsAdjust
    {
        get { return this.allowsAdjust; }
    }

    public bool FixedWidth
    {
        get { return this.isFixedWidth; }
    }

    public bool HasMergedCells
    {
        get { return this.hasMergedCells; }
    }

    public LayoutType TableLayoutType
    {
        get { return this.tableLayoutType; }
        set { this.tableLayoutType = value; }
    }

    /// <summary>
    /// Returns true when at least one column's MinWidth exceeds the largest row width, meaning that
    /// column cannot fit. The sum is discarded; the call only makes sure Columns has been read.
    /// </summary>
    public bool ColumnsFitWithin
    {
        get
        {
            this.SumColumnWidths();
            for (int index = 0; index < this.GridWidth; ++index)
            {
                if (this.Columns[index].MinWidth > this.MaxRowWidth)
                    return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Computed from the column objects on every read, so it lags behind SetColumnWidth until
    /// Columns is rebuilt.
    /// </summary>
    public float TotalWidth
    {
        get { return this.SumColumnWidths(); }
    }

    public float MaxRowWidth
    {
        get { return this.maxRowWidth; }
    }

    /// <summary>
    /// Sums the raw cell widths of each row, rather than the column widths, and returns the largest
    /// sum.
    /// </summary>
    public float LargestRowWidth
    {
        get { return this.ComputeMaxRowWidth(); }
    }

    public int GridColumnCount
    {
        get { return this.gridColumnCount; }
    }

    public LayoutRow GetRow(int index)
    {
        return this.RowAt(index);
    }

    public bool IsSuspended
    {
        get { return this.isSuspended; }
        set { this.isSuspended = value; }
    }

    public void Dispose()
    {
        if (this.rows != null)
        {
            foreach (KeyValuePair<int, LayoutRow> pair in this.rows)
            {
                if (pair.Value != null)
                    pair.Value.Dispose();
            }
            this.rows.Clear();
            this.rows = null;
        }
        if (this.columns != null)
        {
            this.columns.Clear();
            this.columns = null;
        }
        if (this.cachedColumnWidths != null)
        {
            this.cachedColumnWidths.Clear();
            this.cachedColumnWidths = null;
        }
        if (this.emptyColumns != null)
        {
            this.emptyColumns.Clear();
            this.emptyColumns = null;
        }
        if (this.mergedWidths != null)
        {
            this.mergedWidths.Clear();
            this.mergedWidths = null;
        }
    }

    /// <summary>
    /// Only shrinks: with skipWhenFitting true, a grid that already fits within width is left
    /// unchanged. Nothing happens when any row forbids splitting.
    /// </summary>
    public void ApplyLayoutWidth(float width)
    {
        if (this.AllowsSplitting)
            this.DistributeWidth(width, this, true);
    }

    /// <summary>
    /// Fits the columns of grid into width and returns the width it ends with. Widths are written
    /// into this grid's rows at each column's Index. When the grid is too wide, the widest columns
    /// shrink. When it fits and skipWhenFitting is false, every column is scaled to fill width.
    /// </summary>
    private float DistributeWidth(float width, TableLayoutGrid grid, bool skipWhenFitting)
    {
        float result = 0f;
        Dictionary<int, ColumnSlot> rowSlots = new Dictionary<int, ColumnSlot>();
        int rowCount = this.RowCount;
        // The loop count comes from this grid but the rows come from grid. Callers pass a grid
        // with at least as many rows, as ApplyRowSpans does.
        for (int index = 0; index < rowCount; index++)
        {
            LayoutRow row = grid.rows[index];
            ColumnSlot slot = row.GetSlot(width);
            // Each row may offer a slot keyed by rank. For a rank offered by several rows, only
            // the values from the slot with the largest Top are kept.
            if (slot.HasRank())
            {
                int rank = slot.Rank.Value;
                if (rowSlots.ContainsKey(rank))
                {
                    ColumnSlot existing = rowSlots[rank];
                    if (existing.Top < slot.Top)
                    {
                        rowSlots[rank].Top = slot.Top;
                        rowSlots[rank].Width = slot.Width;
                        rowSlots[rank].Height = slot.Height;
                    }
                }
                else
                {
                    rowSlots.Add(rank, slot);
                }
            }
            grid.maxRowWidth = Math.Max(grid.maxRowWidth, row.RowWidth);
        }

        float currentWidth = grid.TotalWidth;
        if (currentWidth > width)
        {
            List<LayoutColumn> gridColumns = new List<LayoutColumn>();
            gridColumns.AddRange(grid.Columns);
            // Example: width 300 over 3 columns gives average 100 and half 50. An excess of 40 (≤
            // 50) shrinks only the widest column. An excess of 120 (≤ 150) also shrinks the
            // columns after it that are wider than 100. An excess of 200 shrinks every column
            // wider than 100.
            float average = width / gridColumns.Count;
            float half = average / 2f;
            float excess = currentWidth - width;
            Dictionary<int, ColumnSlot> slots;
            if (excess <= half)
                slots = this.BuildSlots(gridColumns);
            else if (excess <= half * 3f)
                slots = this.BuildSlots(gridColumns, average);
            else
                slots = this.BuildSlots(gridColumns, average, true);

            if (slots.Count > 0 || rowSlots.Count > 0)
            {
                List<ColumnSlot> merged = new List<ColumnSlot>();
                if (slots.Count > 0)
                {
                    // Ranks that are both column slots and row slots are kept once and marked
                    // visible. Ranks offered only by rows are added, so ShrinkSlots sees both
                    // sources.
                    foreach (KeyValuePair<int, ColumnSlot> pair in rowSlots)
                    {
                        if (slots.ContainsKey(pair.Key))
                            slots[pair.Key].IsVisible = true;
                        else
                            slots.Add(pair.Key, pair.Value);
                    }
                    merged.AddRange(slots.Values);
                }
                else
                {
                    merged.AddRange(rowSlots.Values);
                }
                this.ShrinkSlots(merged, excess, average);
                merged.Clear();
            }
            slots.Clear();
            gridColumns.Clear();
            // ShrinkSlots wrote to the cells, so grid's columns are rebuilt before the new total
            // is read.
            grid.RebuildColumns();
            result = grid.TotalWidth;
        }
        else if (!skipWhenFitting)
        {
            result = width;
            float columnsWidth = 0f;
            for (int index = 0; index < grid.Columns.Count; index++)
                columnsWidth += grid.Columns[index].Width;
            int columnCount = grid.GridWidth;
            for (int index = 0; index < columnCount; index++)
            {
                float columnWidth;
                // If every column is zero wide, the width is split evenly. Otherwise each column
                // keeps its proportion: widths 50 and 150 fitted to 300 become 75 and 225.
                if (columnsWidth <= 0f)
                    columnWidth = width / columnCount;
                else
                    columnWidth = grid.Columns[index].Width / columnsWidth * width;
                // A NaN share, for example from infinite widths, is written as 0 rather than
                // stored in the cells.
                if (float.IsNaN(columnWidth))
                    columnWidth = 0f;
                this.SetColumnWidth((ushort)grid.Columns[index].Index, columnWidth);
            }
        }
        rowSlots.Clear();
        return result;
    }

    /// <summary>
    /// Splits the table into a fixed sub-grid and a flexible sub-grid, using each column's IsFixed.
    /// Each cell goes to the sub-grid that matches this grid's column at the same cell index. The
    /// flexible columns are sized first. The fixed columns get what is left, and any surplus goes
    /// to the flexible column with the widest content.
    /// </summary>
    public void ApplyRowSpans(float width)
    {
        int rowIndex = 0;
        TableLayoutGrid fixedGrid = new TableLayoutGrid();
        TableLayoutGrid flexibleGrid = new TableLayoutGrid();
        // Suspending makes the flexible grid map cell n to column n, since its cells were packed
        // without regard to GridSpan.
        flexibleGrid.IsSuspended = true;
        foreach (KeyValuePair<int, LayoutRow> pair in this.rows)
        {
            LayoutRow fixedRow = pair.Value.CloneEmpty();
            LayoutRow flexibleRow = pair.Value.CloneEmpty();
            int fixedIndex = 0;
            int flexibleIndex = 0;
            for (int cellIndex = 0; cellIndex < pair.Value.CellCount; cellIndex++)
            {
                LayoutCell cell = pair.Value.GetCell(cellIndex);
                if (this.Columns[cellIndex].IsFixed)
                {
                    fixedRow.AddCell(fixedIndex, cell);
                    fixedIndex++;
                }
                else
                {
                    flexibleRow.AddCell(flexibleIndex, cell);
                    flexibleIndex++;
                }
            }
            fixedGrid.AddRow(rowIndex, fixedRow);
            flexibleGrid.AddRow(rowIndex, flexibleRow);
            rowIndex++;
        }

        // First pass sizes the flexible columns from their content. If the space left is less than
        // the fixed columns' preferred total, beyond a tolerance of 1, they are resized from
        // natural and minimum widths instead.
        float usedWidth = this.AdjustColumnWidth(width, AdjustType.AdjustBasedOnCellWidth, flexibleGrid);
        float preferredWidth = this.SumPreferredWidths(fixedGrid);
        if (FloatComparer.Compare(width - usedWidth, preferredWidth, 1d) < 0)
            usedWidth = this.AdjustColumnWidth(width, AdjustType.AdjustBasedOnTextWidth, flexibleGrid);
        // No room is left for the fixed columns, so they keep their widths.
        if (FloatComparer.Compare(width - usedWidth, 0d, 1d) < 0)
            return;
        // Example: width 500 with flexible columns using 280 leaves 220 for the fixed grid. If
        // those columns shrink to 210, the remaining 10 is added to the widest flexible column.
        float distributed = this.DistributeWidth(width - usedWidth, fixedGrid, false);
        if (FloatComparer.Compare(width - usedWidth - distributed, 0d, 1d) > 0)
            this.AdjustColumnWidth(width - usedWidth - distributed, AdjustType.AdjustBasedOnMaxCellWidth, flexibleGrid);
    }

    /// <summary>
    /// Fits the columns into width by assigning LayoutColumn.Width directly. When too wide, it
    /// first cuts wide columns to their natural or minimum widths, then takes any remaining excess
    /// from all columns in proportion. When there is room, it first raises columns toward their
    /// minimums, then spreads the rest. It does nothing unless every grid column has been built.
    /// </summary>
    public void ResizeColumns(float width)
    {
        int columnCount = this.Columns.Count;
        if (columnCount != this.GridColumnCount)
            return;

        List<LayoutColumn> narrowColumns = new List<LayoutColumn>();
        List<LayoutColumn> wideColumns = new List<LayoutColumn>();
        bool sameWidth = true;
        float firstWidth = float.MinValue;
        // No-wrap columns are never moved. Wide means above MinWidth and narrow means below it;
        // columns exactly at MinWidth are in neither list.
        for (int index = 0; index < columnCount; index++)
        {
            LayoutColumn column = this.Columns[index];
            if (column.IsNoWrap)
                continue;
            if (column.Width > column.MinWidth)
            {
                wideColumns.Add(column);
                if (firstWidth == float.MinValue)
                    firstWidth = column.Width;
                // sameWidth stays true only while every wide column is within 0.05 of the first
                // one. This decides which sort order is used below.
                if (sameWidth && FloatComparer.Compare(firstWidth, column.Width, 0.05f) != 0)
                    sameWidth = false;
            }
            else if (column.Width < column.MinWidth)
            {
                narrowColumns.Add(column);
            }
        }

        float totalWidth = this.TotalWidth;
        if (totalWidth > width)
        {
            float excess = totalWidth - width;
            if (wideColumns.Count > 0)
            {
                if (sameWidth)
                    wideColumns.Sort();
                else
                    wideColumns.Sort(new ColumnOrderComparer());

                List<LayoutColumn> shrunk = new List<LayoutColumn>();
                // Walks the sorted wide columns from the end. A column whose natural width lies
                // between its minimum and its current width first drops to the natural width; any
                // other column drops to MinWidth. A column with no positive minimum is not reduced
                // at all.
                for (int index = wideColumns.Count - 1; index >= 0; index--)
                {
                    LayoutColumn column = wideColumns[index];
                    float target = 0f;
                    if (column.Width > column.NaturalWidth && column.Width > column.MinWidth && column.NaturalWidth > column.MinWidth)
                    {
                        target = column.NaturalWidth;
                        shrunk.Add(column);
                    }
                    else
                    {
                        target = column.MinWidth <= 0f ? column.Width : column.MinWidth;
                    }

                    float reducible = column.Width - target;
                    // This column can absorb the rest of the excess, so the loop stops after it.
                    // Anything it did not need to give up is left on it, or handed to other
                    // columns as described below.
                    if (reducible > excess)
                    {
                        float remainder = reducible - excess;
                        excess = 0f;
                        // The leftover goes elsewhere only if this column is not first in the
                        // sorted list, the leftover is over 1, and the column's InitialWidth
                        // matches its LayoutWidth. It is then split evenly among columns from this
                        // position onward whose two widths differ.
                        if (index > 0 && remainder > 1f
                            && FloatComparer.Compare((float)column.InitialWidth, (float)column.LayoutWidth, 0.005f) == 0)
                        {
                            List<LayoutColumn> others = new List<LayoutColumn>();
                            for (int other = index; other < wideColumns.Count; other++)
                            {
                                LayoutColumn candidate = wideColumns[other];
                                if (FloatComparer.Compare((float)candidate.InitialWidth, (float)candidate.LayoutWidth, 0.005f) != 0)
                                    others.Add(candidate);
                            }
                            if (others.Count > 0)
                            {
                                column.Width = target;
                                float share = remainder / others.Count;
                                for (int other = 0; other < others.Count; other++)
                                {
                                    LayoutColumn candidate = others[other];
                                    candidate.Width = candidate.Width + share;
                                }
                            }
                            else
                            {
                                column.Width = target + remainder;
                            }
                        }
                        else
                        {
                            column.Width = target + remainder;
                        }
                        break;
                    }
                    column.Width = target;
                    excess -= reducible;
                }

                // Excess still left after the first pass is taken from columns that stopped at
                // their natural width, lowering them further toward MinWidth in list order.
                if (excess > 0f && shrunk.Count > 0)
                {
                    for (int index = 0; index < shrunk.Count; index++)
                    {
                        LayoutColumn column = shrunk[index];
                        float minWidth = column.MinWidth;
                        float reducible = column.Width - minWidth;
                        if (reducible > excess)
                        {
                            column.Width = minWidth + (reducible - excess);
                            excess = 0f;
                            break;
                        }
                        column.Width = minWidth;
                        excess -= reducible;
                    }
                }
                shrunk.Clear();

                // Any excess still left is removed in proportion to width. With a total of 400 and
                // an excess of 40, a 100-wide column loses 10.
                if (excess > 0f)
                {
                    float total = this.TotalWidth;
                    for (int index = 0; index < columnCount; index++)
                    {
                        LayoutColumn column = this.Columns[index];
                        column.Width = column.Width - excess * (column.Width / total);
                    }
                }
            }
        }
        else
        {
            float remaining = width - totalWidth;
            if (narrowColumns.Count > 0)
            {
                // Narrow columns are raised to their MinWidth from the end of the sorted list. The
                // last one reached gets only what remains.
                narrowColumns.Sort();
                for (int index = narrowColumns.Count - 1; index >= 0; index--)
                {
                    LayoutColumn column = narrowColumns[index];
                    float needed = column.MinWidth - column.Width;
                    if (needed > remaining)
                    {
                        column.Width = column.Width + remaining;
                        remaining = 0f;
                        break;
                    }
                    column.Width = column.MinWidth;
                    remaining -= needed;
                }
            }

            if (remaining > 0f)
            {
                // Splits the wrapping columns into those still below MinWidth (growable) and all
                // the rest.
                ArrayList growable = new ArrayList();
                ArrayList others = new ArrayList();
                for (int index = 0; index < columnCount; index++)
                {
                    LayoutColumn column = this.Columns[index];
                    if (column.IsNoWrap)
                        continue;
                    if (column.Width < column.MinWidth)
                        growable.Add(column);
                    else
                        others.Add(column);
                }

                if (growable.Count > 0)
                {
                    growable.Sort(new SlotOrderComparer());
                    for (int index = growable.Count - 1; index >= 0; index--)
                    {
                        LayoutColumn column = growable[index] as LayoutColumn;
                        // Growable columns are moved to their NaturalWidth while space remains.
                        float gap = column.NaturalWidth - column.Width;
                        if (gap > remaining)
                        {
                            column.Width = column.Width + remaining;
                            remaining = 0f;
                            break;
                        }
                        column.Width = column.NaturalWidth;
                        remaining -= gap;
                    }
                }

                // Any surplus is split in proportion to width: over the non-growable columns when
                // growable ones exist, otherwise over every column. For example, 30 over widths
                // 100 and 200 adds 10 and 20.
                if (remaining > 0f)
                {
                    if (growable.Count > 0)
                    {
                        float othersWidth = 0f;
                        for (int index = 0; index < others.Count; index++)
                        {
                            LayoutColumn column = others[index] as LayoutColumn;
                            othersWidth += column.Width;
                        }
                        for (int index = 0; index < others.Count; index++)
                        {
                            LayoutColumn column = others[index] as LayoutColumn;
                            column.Width = column.Width + remaining * (column.Width / othersWidth);
                        }
                    }
                    else
                    {
                        float total = this.TotalWidth;
                        for (int index = 0; index < columnCount; index++)
                        {
                            LayoutColumn column = this.Columns[index];
                            column.Width = column.Width + remaining * (column.Width / total);
                        }
                    }
                }
                growable.Clear();
            }
        }
        narrowColumns.Clear();
        wideColumns.Clear();
    }

    /// <summary>
    /// True when any built column has IsAutoWidth set.
    /// </summary>
    public bool HasUnsizedColumns()
    {
        int count = this.Columns.Count;
        for (int index = 0; index < count; index++)
        {
            if (this.Columns[index].IsAutoWidth)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Raises every auto-width column to its MinWidth, rounding the growth. It then takes the same
    /// total evenly from the sized columns, which are the columns with a positive Width or
    /// MinWidth.
    /// </summary>
    public void NormalizeColumns()
    {
        if (!this.HasUnsizedColumns())
            return;
        List<LayoutColumn> list1 = new List<LayoutColumn>();
        List<LayoutColumn> list2 = new List<LayoutColumn>();
        float num2 = 0.0f;
        for (int index = 0; index < this.Columns.Count; index++)
        {
            LayoutColumn v = this.Columns[index];
            if (v.IsAutoWidth)
                list1.Add(v);
            else if (v.Width > 0f || v.MinWidth > 0f)
                list2.Add(v);
        }
        if (list1.Count > 0)
        {
            float sum = 0f;
            foreach (LayoutColumn v in list1)
            {
                sum += (float)Math.Round((double)(v.MinWidth - v.Width));
                this.SetColumnWidth((ushort)v.Index, v.MinWidth);
            }
            // Example: auto columns growing by 10 and 20 give a share of 10 for each of three
            // sized columns. A negative sum, from auto columns that were wider than their minimum,
            // makes the sized columns grow instead.
            num2 = sum / list2.Count;
        }
        if (list2.Count > 0 && num2 != 0f)
        {
            int count = list2.Count;
            for (int index = 0; index < count; index++)
            {
                float num4 = list2[index].Width - num2;
                // A column that would drop below its MinWidth is left alone. Its share is spread
                // over the columns still to come, so with two left a share of 10 becomes 15.
                if (num4 >= list2[index].MinWidth)
                    this.SetColumnWidth((ushort)list2[index].Index, num4);
                else
                    num2 += num2 / (count - (index + 1));
            }
        }
        list1.Clear();
        list2.Clear();
    }

    /// <summary>
    /// Splits width evenly over the empty columns and adds each share to the cells' current widths.
    /// With no empty columns, nothing is written.
    /// </summary>
    public void DistributePendingWidth(float width)
    {
        float share = width / this.emptyColumns.Count;
        for (int index = 0; index < this.emptyColumns.Count; index++)
            this.SetColumnWidth((ushort)this.emptyColumns[index].Index, share, true);
    }

    /// <summary>
    /// Reads column metrics from grid, writes the chosen widths into this grid's cells at each
    /// column's Index, and returns the total written. The max-cell-width mode only adds to one
    /// column and returns 0.
    /// </summary>
    public float AdjustColumnWidth(float width, AdjustType adjustType, TableLayoutGrid grid)
    {
        float total = 0f;
        // The sum is discarded; the call only makes sure grid's Columns are current before they
        // are read.
        grid.SumColumnWidths();
        switch (adjustType)
        {
            case AdjustType.AdjustBasedOnCellWidth:
            {
                int count = grid.GridWidth;
                for (int index = 0; index < count; index++)
                {
                    LayoutColumn column = grid.Columns[index];
                    float columnWidth = 0f;
                    // A column whose content is narrower than its natural or minimum width takes
                    // the larger of those two.
                    if (column.HasContent && (column.ContentWidth < column.NaturalWidth || column.ContentWidth < column.MinWidth))
                    {
                        columnWidth = column.NaturalWidth > column.MinWidth ? column.NaturalWidth : column.MinWidth;
                    }
                    else
                    {
                        // Otherwise, later checks override earlier ones. A nonzero content width
                        // ends up as MinWidth if the minimum is larger, otherwise content capped
                        // at width. For example, content 80, minimum 40 and width 70 give 70. With
                        // zero content, the object and natural-width checks decide, defaulting to
                        // 0.
                        float contentWidth = column.ContentWidth;
                        if (column.ObjectWidth > contentWidth)
                            columnWidth = column.NaturalWidth;
                        if (column.NaturalWidth > contentWidth)
                            columnWidth = column.MinWidth;
                        if (contentWidth != 0f)
                        {
                            if (column.MinWidth > contentWidth)
                                columnWidth = column.MinWidth;
                            else if (contentWidth > width)
                                columnWidth = width;
                            else
                                columnWidth = contentWidth;
                        }
                    }
                    this.SetColumnWidth((ushort)column.Index, columnWidth);
                    total += columnWidth;
                }
                break;
            }
            case AdjustType.AdjustBasedOnTextWidth:
            {
                int count = grid.GridWidth;
                for (int index = 0; index < count; index++)
                {
                    LayoutColumn column = grid.Columns[index];
                    float columnWidth = column.NaturalWidth > column.MinWidth ? column.NaturalWidth : column.MinWidth;
                    this.SetColumnWidth((ushort)column.Index, columnWidth);
                    total += columnWidth;
                }
                break;
            }
            case AdjustType.AdjustBasedOnMaxCellWidth:
            {
                // Picks the non-empty column with the largest content width, taking the first on
                // ties; column 0 is the seed even when it is empty. The whole width is added to
                // that column.
                LayoutColumn first = grid.Columns[0];
                float widest = first.IsEmpty ? first.Width : first.ContentWidth;
                int widestIndex = 0;
                for (int index = 1; index < grid.Columns.Count; index++)
                {
                    LayoutColumn column = grid.Columns[index];
                    if (column.ContentWidth > widest && !column.IsEmpty)
                    {
                        widest = column.ContentWidth;
                        widestIndex = index;
                    }
                }
                this.SetColumnWidth((ushort)grid.Columns[widestIndex].Index, width, true);
                break;
            }
            case AdjustType.AdjustBasedOnEmptyCol:
            {
                int count = grid.GridWidth;
                for (int index = 0; index < count; index++)
                {
                    LayoutColumn column = grid.Columns[index];
                    // Columns whose natural width exceeds their content, or which are empty, take
                    // the larger of natural and minimum. Other columns keep their width and only
                    // count toward the total.
                    if (column.NaturalWidth > column.ContentWidth || column.IsEmpty)
                    {
                        float columnWidth = Math.Max(column.NaturalWidth, column.MinWidth);
                        this.SetColumnWidth((ushort)column.Index, columnWidth);
                        total += columnWidth;
                    }
                    else
                    {
                        total += column.Width;
                    }
                }
                break;
            }
        }
        return total;
    }

    /// <summary>
    /// Sums the preferred widths of the columns covered by the first row that has any cells; later
    /// rows are not read.
    /// </summary>
    private float SumPreferredWidths(TableLayoutGrid grid)
    {
        float total = 0f;
        grid.SumColumnWidths();
        for (int rowIndex = 0; rowIndex < grid.RowCount; rowIndex++)
        {
            LayoutRow row = grid.rows[rowIndex];
            int cellCount = row.CellCount;
            for (int index = 0; index < cellCount; index++)
            {
                if (row.HasColumn(index))
                {
                    LayoutColumn column = grid.Columns[index];
                    total += column.PreferredWidth;
                }
            }
            if (row.CellCount != 0)
                break;
        }
        return total;
    }

    /// <summary>
    /// For slots built by BuildSlots, Top is the current width, Width the minimum, Height the
    /// preferred width and Weight the column weight. Small excesses are shared in proportion to
    /// Top. Larger ones push columns to their minimums in sorted order, with a proportional
    /// fallback when a result would fall below the preferred width.
    /// </summary>
    private void ShrinkSlots(List<ColumnSlot> slots, float excess, float average)
    {
        if (slots.Count <= 0)
            return;

        if (excess <= average)
        {
            // Example: tops 200 and 100 with an excess of 30 become 180 and 90.
            float totalTop = 0f;
            for (int index = 0; index < slots.Count; index++)
                totalTop += slots[index].Top;
            for (int index = 0; index < slots.Count; index++)
            {
                ColumnSlot slot = slots[index];
                float slotWidth = slot.Top - excess * (slot.Top / totalTop);
                this.SetColumnWidth(slot.Rank.Value, slotWidth);
            }
            return;
        }

        float remaining = excess;
        slots.Sort();
        int count = slots.Count;
        for (int index = 0; index < count; index++)
        {
            ColumnSlot slot = slots[index];
            float slotWidth = 0f;
            // Every slot but the last drops to its minimum, and the excess is reduced by what it
            // gave up. The last slot takes what is still owed. For example, tops 200 and 180 with
            // minimums 150 and 100 and an excess of 100 end at 150 and 130.
            if (index == count - 1)
            {
                slotWidth = slot.Top - excess;
            }
            else
            {
                excess -= slot.Top - slot.Width;
                slotWidth = slot.Width;
            }

            // Once a result minus its weight is no more than the preferred width, this branch ends
            // the method. Slots with minimums at or below average are set to their minimums. The
            // rest are scaled together so their combined width absorbs what remains.
            if (slotWidth - slot.Weight <= slot.Height)
            {
                slotWidth -= slot.Weight;
                float limit = slot.Height;
                if (slotWidth <= limit)
                {
                    List<ColumnSlot> adjustable = new List<ColumnSlot>();
                    float adjustableWidth = 0f;
                    float adjustableTop = 0f;
                    for (int other = 0; other < count; other++)
                    {
                        ColumnSlot candidate = slots[other];
                        if (candidate.Width <= average)
                        {
                            remaining -= candidate.Top - candidate.Width;
                            this.SetColumnWidth(candidate.Rank.Value, candidate.Width);
                        }
                        else
                        {
                            adjustableWidth += candidate.Width;
                            adjustableTop += candidate.Top;
                            adjustable.Add(candidate);
                        }
                    }
                    if (adjustable.Count > 0)
                    {
                        // Example: one adjustable slot with Width 150, Top 200 and 80 remaining.
                        // Dropping to 150 covers 50, so 30 more comes out: ratio (150 − 30) / 150
                        // = 0.8, giving 120.
                        float ratio = (adjustableWidth - (remaining - (adjustableTop - adjustableWidth))) / adjustableWidth;
                        for (int other = 0; other < adjustable.Count; other++)
                        {
                            ColumnSlot candidate = adjustable[other];
                            this.SetColumnWidth(candidate.Rank.Value, candidate.Width * ratio);
                        }
                    }
                }
                return;
            }
            this.SetColumnWidth(slot.Rank.Value, slotWidth);
        }
    }

    /// <summary>
    /// Returns a single slot for the widest column, the first one on ties, keyed by that column's
    /// Index. An empty list gives an empty map.
    /// </summary>
    private Dictionary<int, ColumnSlot> BuildSlots(List<LayoutColumn> gridColumns)
    {
        ColumnSlot widest = new ColumnSlot();
        for (int index = 0; index < gridColumns.Count; index++)
        {
            if (!widest.HasRank() || widest.Top < gridColumns[index].Width)
            {
                widest.Rank = (ushort)gridColumns[index].Index;
                widest.Top = gridColumns[index].Width;
                widest.Width = gridColumns[index].MinWidth;
                widest.Height = gridColumns[index].PreferredWidth;
                widest.Weight = gridColumns[index].Weight;
            }
        }
        Dictionary<int, ColumnSlot> slots = new Dictionary<int, ColumnSlot>();
        if (widest.HasRank())
            slots.Add(widest.Rank.Value, widest);
        return slots;
    }

    /// <summary>
    /// Returns the widest column plus every later column wider than average. The later ones are
    /// keyed by their list position, while the widest is keyed by its column Index.
    /// </summary>
    private Dictionary<int, ColumnSlot> BuildSlots(List<LayoutColumn> gridColumns, float average)
    {
        ColumnSlot widest = new ColumnSlot();
        for (int index = 0; index < gridColumns.Count; index++)
        {
            if (!widest.HasRank() || widest.Top < gridColumns[index].Width)
            {
                widest.Rank = (ushort)gridColumns[index].Index;
                widest.Top = gridColumns[index].Width;
                widest.Width = gridColumns[index].MinWidth;
                widest.Height = gridColumns[index].PreferredWidth;
                widest.Weight = gridColumns[index].Weight;
            }
        }
        Dictionary<int, ColumnSlot> slots = new Dictionary<int, ColumnSlot>();
        if (!widest.HasRank())
            return slots;
        slots.Add(widest.Rank.Value, widest);
        // The scan starts at the widest column's Index plus one, so earlier columns are never
        // added.
        for (int index = widest.Rank.Value + 1; index < gridColumns.Count; index++)
        {
            if (gridColumns[index].Width > average)
            {
                ColumnSlot slot = new ColumnSlot();
                slot.Rank = (ushort)index;
                slot.Top = gridColumns[index].Width;
                slot.Width = gridColumns[index].MinWidth;
                slot.Height = gridColumns[index].PreferredWidth;
                slot.Weight = gridColumns[index].Weight;
                slots.Add(slot.Rank.Value, slot);
            }
        }
        return slots;
    }

    /// <summary>
    /// With allAboveAverage set, returns every column wider than average, keyed by column Index.
    /// Otherwise it falls back to the widest-and-following rule.
    /// </summary>
    private Dictionary<int, ColumnSlot> BuildSlots(List<LayoutColumn> gridColumns, float average, bool allAboveAverage)
    {
        if (!allAboveAverage)
            return this.BuildSlots(gridColumns, average);
        Dictionary<int, ColumnSlot> slots = new Dictionary<int, ColumnSlot>();
        for (int index = 0; index < gridColumns.Count; index++)
        {
            if (gridColumns[index].Width > average)
            {
                ColumnSlot slot = new ColumnSlot();
                slot.Rank = (ushort)gridColumns[index].Index;
                slot.Top = gridColumns[index].Width;
                slot.Width = gridColumns[index].MinWidth;
                slot.Height = gridColumns[index].PreferredWidth;
                slot.Weight = gridColumns[index].Weight;
                slots.Add(slot.Rank.Value, slot);
            }
        }
        return slots;
    }

    /// <summary>
    /// Runs ArrangeColumns only when every row allows resizing and some row has merged cells.
    /// </summary>
    public void ProcessLayout()
    {
        if (this.AllowsResizing && this.HasMergedCells)
            this.ArrangeColumns();
    }

    /// <summary>
    /// Same redistribution as NormalizeColumns, with two differences. It needs merged cells, and it
    /// treats every non-auto column as sized, including zero-width ones.
    /// </summary>
    public void ArrangeColumns()
    {
        if (!this.HasMergedCells)
            return;
        List<LayoutColumn> list1 = new List<LayoutColumn>();
        List<LayoutColumn> list2 = new List<LayoutColumn>();
        int index1 = this.GridWidth;
        float num1 = 0.0f;
        for (int index2 = 0; index2 < index1; index2++)
        {
            LayoutColumn v = this.Columns[index2];
            if (v.IsAutoWidth)
                list1.Add(v);
            else
                list2.Add(v);
        }
        if (list1.Count > 0)
        {
            float sum = 0f;
            foreach (LayoutColumn v in list1)
            {
                sum += (float)Math.Round((double)(v.MinWidth - v.Width));
                this.SetColumnWidth((ushort)v.Index, v.MinWidth);
            }
            num1 = sum / list2.Count;
        }
        if (list2.Count > 0 && num1 != 0f)
        {
            int count = list2.Count;
            for (int index = 0; index < count; index++)
            {
                float num4 = list2[index].Width - num1;
                if (num4 >= list2[index].MinWidth)
                    this.SetColumnWidth((ushort)list2[index].Index, num4);
                else
                    num1 += num1 / (count - (index + 1));
            }
        }
        list1.Clear();
        list2.Clear();
    }

    /// <summary>
    /// Resets each row in dictionary order.
    /// </summary>
    public void ResetRows(bool force)
    {
        foreach (KeyValuePair<int, LayoutRow> pair in this.rows)
            pair.Value.Reset();
    }

    /// <summary>
    /// Lays out rows 0 to RowCount−1 with the same width and height.
    /// </summary>
    public void LayoutRows(float width, float height)
    {
        int count = this.RowCount;
        for (int index = 0; index < count; index++)
        {
            LayoutRow row = this.rows[index];
            row.Layout(width, height);
        }
    }

    /// <summary>
    /// Each cell's SpanWidth is replaced from positions recomputed from all current span widths.
    /// The positions are rebuilt for every cell, so later cells see the values already written for
    /// earlier ones.
    /// </summary>
    public void MergeRowSpans()
    {
        int count = this.rows.Count;
        for (int index = 0; index < count; index++)
        {
            LayoutRow row = this.rows[index];
            int cellCount = row.CellCount;
            for (int cellIndex = 0; cellIndex < cellCount; cellIndex++)
            {
                LayoutCell cell = row.GetCell(cellIndex);
                cell.SpanWidth = this.GetCellSpanWidth(cellIndex, cell);
            }
        }
    }

    /// <summary>
    /// Builds cumulative edge positions, rounded to 2 decimals. A NaN or negative width counts as
    /// 1. Widths 10.004 and 20 give 0, 10 and 30.
    /// </summary>
    private ArrayList ComputeColumnEdges()
    {
        ArrayList edges = new ArrayList();
        float position = 0f;
        edges.Add(position);
        foreach (LayoutColumn column in this.Columns)
        {
            float width = 1f;
            if (!float.IsNaN(column.Width) && column.Width >= 0f)
                width = column.Width;
            position = (float)Math.Round((double)(position + width), 2);
            edges.Add(position);
        }
        edges.Sort();
        return edges;
    }

    /// <summary>
    /// Walks backwards, dropping any edge within 0.5 of the one before it. Going backwards keeps
    /// unvisited indices stable. For example, 0, 10, 10.3, 10.6 becomes 0, 10.
    /// </summary>
    private void RemoveCloseEdges(ArrayList edges)
    {
        for (int index = edges.Count - 1; index > 0; index--)
        {
            if (Math.Abs((float)edges[index] - (float)edges[index - 1]) <= 0.5f)
                edges.RemoveAt(index);
        }
    }

    /// <summary>
    /// Groups consecutive rows with equal cell counts, computes edges per group and returns the
    /// sorted union of all groups' edges.
    /// </summary>
    private ArrayList ComputeGroupedEdges()
    {
        ArrayList edges = new ArrayList();
        float position = 0f;
        edges.Add(position);
        List<List<LayoutRow>> groups = new List<List<LayoutRow>>();
        List<LayoutRow> group = new List<LayoutRow>();
        int count = this.rows.Count;
        for (int index = 0; index < count; index++)
        {
            // Short-circuiting on an empty group keeps the first row from reading rows[-1].
            if (group.Count == 0 || this.rows[index - 1].CellCount == this.rows[index].CellCount)
            {
                group.Add(this.rows[index]);
            }
            else
            {
                groups.Add(group);
                group = new List<LayoutRow>();
                group.Add(this.rows[index]);
            }
        }
        if (group.Count > 0)
        {
            groups.Add(group);
            group = null;
        }
        if (groups.Count > 0)
        {
            foreach (List<LayoutRow> rowGroup in groups)
            {
                ArrayList groupEdges = this.ComputeEdges(rowGroup);
                foreach (object edge in groupEdges)
                {
                    if (!edges.Contains(edge))
                        edges.Add(edge);
                }
            }
        }
        edges.Sort();
        return edges;
    }

    private ArrayList ComputeRowEdges()
    {
        return this.ComputeEdges(this.rows);
    }

    /// <summary>
    /// Collects the distinct cumulative SpanWidth positions of every row, rounded to 4 decimals,
    /// plus 0, in sorted order. Rows with spans 50 and 50, and a row with span 100, give 0, 50,
    /// 100.
    /// </summary>
    internal ArrayList CollectWidths()
    {
        ArrayList widths = new ArrayList();
        float position = 0f;
        int count = this.rows.Count;
        for (int index = 0; index < count; index++)
        {
            LayoutRow row = this.rows[index];
            position = 0f;
            int cellCount = row.CellCount;
            for (int cellIndex = 0; cellIndex < cellCount; cellIndex++)
            {
                LayoutCell cell = row.CellAt(cellIndex);
                position = (float)Math.Round((double)(position + cell.SpanWidth), 4);
                if (!widths.Contains(position))
                    widths.Add(position);
            }
        }
        position = 0f;
        if (!widths.Contains(position))
            widths.Add(position);
        widths.Sort();
        return widths;
    }

    public void RefreshColumnWidths()
    {
        this.cachedColumnWidths = this.ComputeColumnEdges();
    }

    public LayoutRow RowAt(int index)
    {
        return this.rows[index];
    }

    /// <summary>
    /// When the column list is complete, returns the built width. Otherwise it takes the widest
    /// single-span cell at that cell index that is not horizontally merged and does not continue a
    /// vertical merge.
    /// </summary>
    public float GetColumnWidth(int columnIndex)
    {
        this.SumColumnWidths();
        float width = 0f;
        if (this.Columns.Count > columnIndex && this.Columns.Count == this.gridColumnCount)
        {
            width = this.Columns[columnIndex].Width;
            return width;
        }
        foreach (KeyValuePair<int, LayoutRow> pair in this.rows)
        {
            if (!pair.Value.HasColumn(columnIndex))
                continue;
            LayoutCell cell = pair.Value.CellAt(columnIndex);
            if (cell.HorizontalMerge != CellMerge.None)
                continue;
            if (cell.GridSpan != 1)
                continue;
            if (cell.VerticalMerge == CellMerge.Continue)
                continue;
            // An explicit width wins. With no width, auto or unset types use the larger of natural
            // and minimum, and other types use the natural width.
            if (cell.Width != 0f)
                width = Math.Max(width, cell.Width);
            else if (cell.WidthType == FtsWidth.Auto || cell.WidthType == FtsWidth.None)
                width = Math.Max(width, Math.Max(cell.NaturalWidth, cell.MinWidth));
            else
                width = Math.Max(width, cell.NaturalWidth);
        }
        return width;
    }

    /// <summary>
    /// Builds one column by folding in every row's cell at that grid position. Cells are sorted
    /// into four accumulators: plain, merge start, merge continue, and multi-span start. The plain
    /// result wins, with start and continue results as fallbacks when its width is still not
    /// positive. No-wrap, text-only, nested-table and auto-width flags are collected across all
    /// matching cells.
    /// </summary>
    private LayoutColumn BuildColumn(int columnIndex)
    {
        LayoutColumn column = new LayoutColumn();
        LayoutColumn startColumn = new LayoutColumn();
        LayoutColumn continueColumn = new LayoutColumn();
        LayoutColumn spanColumn = new LayoutColumn();
        bool isAutoWidth = true;
        bool isNoWrap = false;
        bool isTextOnly = true;
        bool hasNestedTable = false;
        bool? autoSized = null;
        foreach (KeyValuePair<int, LayoutRow> pair in this.rows)
        {
            LayoutRow row = pair.Value;
            if (!row.HasColumn(columnIndex))
                continue;
            int cellIndex = 0;
            // Maps a grid column to a cell index. The mapping is direct when suspended, when the
            // row's grid count is unset or equals its cell count, or for column 0. Otherwise it
            // sums GridSpan until the sum hits the column. With spans 2 and 1, column 2 maps to
            // cell 1.
            if (this.IsSuspended || row.GridColumnCount <= 0 || row.GridColumnCount == row.CellCount || columnIndex == 0)
            {
                cellIndex = columnIndex;
            }
            else
            {
                int span = 0;
                for (int position = 1; position <= columnIndex; position++)
                {
                    span += row.GetCell(position - 1).GridSpan;
                    if (span == columnIndex)
                    {
                        cellIndex = position;
                        break;
                    }
                }
            }
            // With spans 2 and 1, column 1 never matches a sum: it lies inside the first cell's
            // span, so this row is skipped.
            if (cellIndex != columnIndex && cellIndex == 0)
                continue;

            LayoutCell cell = row.CellAt(cellIndex);
            if (cell.IsNoWrap)
                isNoWrap = true;
            if (cell.ObjectWidth != 0f)
                isTextOnly = false;
            if (cell.HasNestedTable)
                hasNestedTable = true;
            // A point or percentage cell clears the auto-width flag if it has a single span or a
            // width above 0, within a tolerance of 5.
            if (cell.WidthType == FtsWidth.Point || cell.WidthType == FtsWidth.Percentage)
            {
                if (FloatComparer.Compare(cell.Width, 0d, 5d) > 0 || cell.GridSpan == 1)
                    isAutoWidth = false;
            }
            // Cells continuing a vertical merge still count toward the flags above but add no
            // metrics.
            if (cell.VerticalMerge == CellMerge.Continue)
                continue;
            if (cell.GridSpan == 1)
            {
                switch (cell.HorizontalMerge)
                {
                    case CellMerge.None:
                        this.ApplyCellToColumn(cell, ref column, ref autoSized);
                        break;
                    case CellMerge.Start:
                        this.ApplyCellToColumn(cell, ref startColumn, ref autoSized);
                        break;
                    case CellMerge.Continue:
                        this.ApplyCellToColumn(cell, ref continueColumn, ref autoSized);
                        break;
                }
            }
            else if (cell.IsFitText && cell.GridSpan < 1)
            {
                this.ApplyCellToColumn(cell, ref continueColumn, ref autoSized);
            }
            else if (cell.GridSpan > 1 && cell.HorizontalMerge == CellMerge.Start)
            {
                this.ApplyCellToColumn(cell, ref spanColumn, ref autoSized);
            }
        }

        if (column.Width <= 0f)
        {
            column.Width = startColumn.Width;
            column.MinWidth = Math.Max(column.MinWidth, startColumn.MinWidth);
            column.PreferredWidth = Math.Max(column.PreferredWidth, startColumn.PreferredWidth);
            column.Weight = Math.Max(column.Weight, startColumn.Weight);
            column.ContentWidth = Math.Max(column.ContentWidth, startColumn.ContentWidth);
            column.NaturalWidth = Math.Max(column.NaturalWidth, startColumn.NaturalWidth);
            column.ObjectWidth = Math.Max(column.ObjectWidth, startColumn.ObjectWidth);
            if (column.Index <= 0 && startColumn.Index > 0)
                column.Index = startColumn.Index;
        }
        if (column.Width <= 0f)
        {
            column.Width = continueColumn.Width;
            column.MinWidth = Math.Max(column.MinWidth, continueColumn.MinWidth);
            column.PreferredWidth = Math.Max(column.PreferredWidth, continueColumn.PreferredWidth);
            column.Weight = Math.Max(column.Weight, continueColumn.Weight);
            column.ContentWidth = Math.Max(column.ContentWidth, continueColumn.ContentWidth);
            column.NaturalWidth = Math.Max(column.NaturalWidth, continueColumn.NaturalWidth);
            column.ObjectWidth = Math.Max(column.ObjectWidth, continueColumn.ObjectWidth);
            if (column.Index <= 0 && continueColumn.Index > 0)
                column.Index = continueColumn.Index;
        }
        if (column.Width <= 0f && column.Index <= 0 && spanColumn.Index > 0)
            column.Index = spanColumn.Index;

        int index = column.Index;
        if (index > -1)
        {
            // An accumulator's Index is set by ApplyCellToColumn. A start accumulator above -1
            // marks the column as a merge start and records the start cells' minimum for
            // RebuildColumns.
            if (startColumn.Index > -1)
            {
                column.IsMergeStart = true;
                this.mergedWidths.Add(index, startColumn.MinWidth);
            }
            if (continueColumn.Index > -1)
                column.IsMerged = true;
        }
        column.IsAutoWidth = isAutoWidth;
        column.IsNoWrap = isNoWrap;
        column.IsTextOnly = isTextOnly;
        column.HasNestedTable = hasNestedTable;
        return column;
    }

    /// <summary>
    /// Uses the same grid-to-cell mapping as BuildColumn, ignoring IsSuspended. Returns the first
    /// cell at the column whose GridSpan equals span, or null.
    /// </summary>
    private LayoutCell FindCell(int columnIndex, int span)
    {
        foreach (KeyValuePair<int, LayoutRow> pair in this.rows)
        {
            LayoutRow row = pair.Value;
            if (!row.HasColumn(columnIndex))
                continue;
            int cellIndex = 0;
            if (row.GridColumnCount == row.CellCount || columnIndex == 0)
            {
                cellIndex = columnIndex;
            }
            else
            {
                int covered = 0;
                for (int position = 1; position <= columnIndex; position++)
                {
                    covered += row.GetCell(position - 1).GridSpan;
                    if (covered == columnIndex)
                    {
                        cellIndex = position;
                        break;
                    }
                }
            }
            if (cellIndex != columnIndex && cellIndex == 0)
                continue;
            LayoutCell cell = row.CellAt(cellIndex);
            if (cell.GridSpan == span)
                return cell;
        }
        return null;
    }

    /// <summary>
    /// Folds one cell into an accumulator, keeping the maximum of each metric. autoSized is null
    /// until a cell applies; true after an auto cell sets the width; false after a point or
    /// percentage cell. While false, auto cells no longer widen the column.
    /// </summary>
    private void ApplyCellToColumn(LayoutCell cell, ref LayoutColumn column, ref bool? autoSized)
    {
        if (cell == null)
            return;
        column.Index = cell.ColumnIndex;
        // Auto means no width together with an Auto or None width type. Such a cell asks for the
        // larger of its natural and minimum widths.
        bool isAutoWidth = cell.Width == 0f && (cell.WidthType == FtsWidth.Auto || cell.WidthType == FtsWidth.None);
        if (isAutoWidth && (!autoSized.HasValue || autoSized.Value))
        {
            float width = Math.Max(cell.NaturalWidth, cell.MinWidth);
            if (column.Width < width)
            {
                column.Width = width;
                autoSized = true;
            }
        }
        else if (cell.WidthType == FtsWidth.Point || cell.WidthType == FtsWidth.Percentage)
        {
            column.Width = Math.Max(column.Width, cell.Width);
            autoSized = false;
        }
        else
        {
            column.Width = Math.Max(column.Width, cell.Width);
        }
        column.MinWidth = Math.Max(column.MinWidth, cell.MinWidth);
        column.PreferredWidth = Math.Max(column.PreferredWidth, cell.PreferredWidth);
        column.Weight = Math.Max(column.Weight, cell.Weight);
        column.ContentWidth = Math.Max(column.ContentWidth, cell.ContentWidth);
        column.NaturalWidth = Math.Max(column.NaturalWidth, cell.NaturalWidth);
        column.ObjectWidth = Math.Max(column.ObjectWidth, cell.ObjectWidth);
    }

    internal void LayoutTable(float width)
    {
        this.LayoutTableCore(width, true);
    }

    /// <summary>
    /// Gives near-zero columns (under 0.3) a width taken from a spanning cell that ends at them.
    /// Only columns that qualify under the layout type are changed, and column 0 is skipped.
    /// </summary>
    internal void LayoutTableCore(float width, bool force)
    {
        if (!this.NeedsWidthCorrection())
            return;
        this.SumColumnWidths();
        List<LayoutColumn> narrow = new List<LayoutColumn>();
        int count = this.Columns.Count;
        for (int index = 0; index < count; index++)
        {
            LayoutColumn column = this.Columns[index];
            bool check = this.TableLayoutType == LayoutType.Fixed
                || (!column.IsNoWrap && this.TableLayoutType == LayoutType.AutoFit);
            if (check && column.Width < 0.3f)
                narrow.Add(column);
        }
        for (int index = 0; index < narrow.Count; index++)
        {
            LayoutColumn column = narrow[index];
            int columnIndex = column.Index;
            if (columnIndex <= 0)
                continue;
            float precedingWidth = 0f;
            int span = 2;
            // Walks left from the column, adding up the preceding widths, and looks for a cell
            // that starts there and spans exactly to this column. Example: column 1 is 40 wide and
            // a 2-span cell at column 1 has content 100, so column 2 becomes 60.
            for (int previous = columnIndex - 1; previous >= 0; previous--)
            {
                precedingWidth += this.Columns[previous].Width;
                LayoutCell cell = this.FindCell(previous, span);
                if (cell != null)
                {
                    float extra;
                    if (cell.ContentWidth == 0f)
                        extra = cell.Width - precedingWidth;
                    else
                        extra = cell.ContentWidth - precedingWidth;
                    // When the preceding columns already cover the cell, the column takes the
                    // cell's weight instead.
                    column.Width = extra >= 0f ? extra : cell.Weight;
                    break;
                }
                span++;
            }
        }
        narrow.Clear();
    }

    /// <summary>
    /// Uses the same test as LayoutTableCore. A column under 0.3 needs correction in Fixed layout,
    /// or in AutoFit layout when it wraps.
    /// </summary>
    private bool NeedsWidthCorrection()
    {
        int count = this.Columns.Count;
        for (int index = 0; index < count; index++)
        {
            LayoutColumn column = this.Columns[index];
            if (column.Width < 0.3f)
            {
                if (!column.IsNoWrap && this.TableLayoutType == LayoutType.AutoFit)
                    return true;
                if (this.TableLayoutType == LayoutType.Fixed)
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True when any column is empty, merged or a merge start.
    /// </summary>
    internal bool AreColumnsLocked()
    {
        int count = this.Columns.Count;
        for (int index = 0; index < count; index++)
        {
            LayoutColumn column = this.Columns[index];
            if (column.IsEmpty || column.IsMerged || column.IsMergeStart)
                return true;
        }
        return false;
    }

    private int MaxGridColumnCount()
    {
        int result = 0;
        int count = this.rows.Count;
        for (int index = 0; index < count; index++)
        {
            LayoutRow row = this.rows[index];
            result = Math.Max(result, row.GridColumnCount);
        }
        return result;
    }

    private bool AnyRowHasMergedCells()
    {
        int count = this.rows.Count;
        for (int index = 0; index < count; index++)
        {
            if (this.rows[index].HasMergedCells)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Runs only when all rows have equal width but differ in cell count. Sets each cell's GridSpan
    /// to the number of column edges its width covers.
    /// </summary>
    public void ReflowWidths()
    {
        if (!this.isStable || this.isUniform)
            return;
        ArrayList edges = this.ComputeColumnEdges();
        int edgeCount = edges.Count;
        if (edgeCount <= this.GridWidth)
            return;
        int rowCount = this.rows.Count;
        for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
        {
            LayoutRow row = this.rows[rowIndex];
            int offset = 0;
            int cellCount = row.CellCount;
            for (int cellIndex = 0; cellIndex < cellCount; cellIndex++)
            {
                LayoutCell cell = row.CellAt(cellIndex);
                int start = cellIndex + offset;
                if (start >= edgeCount)
                    break;
                int end = start;
                float startEdge = (float)edges[start];
                // Advances until the edge distance from the cell's start equals its width at 2
                // decimals. With edges 0, 30, 60, 100, a 60-wide cell at 0 gets span 2 and the
                // next cell starts from edge 2.
                while (end < edgeCount
                    && Math.Round((double)((float)edges[end] - startEdge), 2) != Math.Round((double)cell.Width, 2))
                {
                    end++;
                }
                int span = end - start;
                if (span > 1)
                {
                    cell.GridSpan = span;
                    offset += span - 1;
                }
            }
        }
    }

    /// <summary>
    /// Returns the width between the cell's first and last column edges. If the span runs past the
    /// edges, it returns the cell's own width.
    /// </summary>
    public float GetCellExtraWidth(int index, LayoutCell cell)
    {
        ArrayList edges = this.ComputeColumnEdges();
        int count = edges.Count;
        if (index + cell.ColumnSpan < count)
            return (float)edges[index + cell.ColumnSpan] - (float)edges[index];
        return cell.Width;
    }

    /// <summary>
    /// Same idea using the span positions from CollectWidths, with the cell index as the start
    /// position, rounded to 4 decimals. Out of range, it returns the current SpanWidth.
    /// </summary>
    public float GetCellSpanWidth(int index, LayoutCell cell)
    {
        ArrayList widths = this.CollectWidths();
        int count = widths.Count;
        if (index + cell.GridSpan < count)
            return (float)Math.Round((double)((float)widths[index + cell.GridSpan] - (float)widths[index]), 4);
        return cell.SpanWidth;
    }

    private float SumColumnWidths()
    {
        float total = 0f;
        foreach (LayoutColumn column in this.Columns)
            total += column.Width;
        return total;
    }

    internal float SumMinimumWidths()
    {
        float total = 0f;
        foreach (LayoutColumn column in this.Columns)
            total += column.MinWidth;
        return total;
    }

    /// <summary>
    /// Rebuilds every column from the cells, then makes sure the recorded minimum of each
    /// horizontal merge fits across the start column and the merged columns after it.
    /// </summary>
    private void RebuildColumns()
    {
        this.columns.Clear();
        this.emptyColumns.Clear();
        this.mergedWidths.Clear();
        for (int index = 0; index < this.GridWidth; index++)
        {
            LayoutColumn column = this.BuildColumn(index);
            this.columns.Add(column);
            if (column.IsEmpty)
                this.emptyColumns.Add(column);
        }
        if (this.mergedWidths.Count <= 0)
            return;

        foreach (KeyValuePair<int, float> pair in this.mergedWidths)
        {
            int key = pair.Key;
            float mergedWidth = pair.Value;
            List<LayoutColumn> merged = new List<LayoutColumn>();
            // Followers are the consecutive merged columns after the start. Empty columns are
            // skipped, and the run stops at another start or an unmerged column.
            for (int index = key + 1; index < this.columns.Count; index++)
            {
                LayoutColumn column = this.columns[index];
                if (column.IsEmpty)
                    continue;
                if (column.IsMergeStart || !column.IsMerged)
                    break;
                merged.Add(column);
            }
            if (merged.Count <= 0)
                continue;
            LayoutColumn startColumn = this.FindColumn(this.columns, key);
            if (startColumn == null)
                continue;
            float widths = 0f;
            float minWidths = 0f;
            this.SumWidths(merged, out widths, out minWidths);
            // When the recorded width exceeds either the summed widths or the summed minimums,
            // beyond 0.01, the minimum shortfall is split evenly. Example: 120 recorded over
            // minimums 30, 20 and 10 adds 20 each.
            if (FloatComparer.Compare(mergedWidth, widths + startColumn.Width, 0.01f) == 1
                || FloatComparer.Compare(mergedWidth, minWidths + startColumn.MinWidth, 0.01f) == 1)
            {
                float missing = mergedWidth - (startColumn.MinWidth + minWidths);
                if (missing > 0f)
                {
                    float share = missing / (merged.Count + 1);
                    startColumn.MinWidth = startColumn.MinWidth + share;
                    foreach (LayoutColumn column in merged)
                        column.MinWidth = column.MinWidth + share;
                }
            }
        }
    }

    /// <summary>
    /// Both sums are 0 for a null or empty list.
    /// </summary>
    private void SumWidths(List<LayoutColumn> list, out float widths, out float minWidths)
    {
        widths = 0.0f;
        minWidths = 0.0f;
        if (list == null)
            return;
        if (list.Count <= 0)
            return;
        foreach (LayoutColumn v in list)
        {
            widths += v.Width;
            minWidths += v.MinWidth;
        }
    }

    /// <summary>
    /// Returns the first column whose Index matches, or null for a null list, a negative index or
    /// no match.
    /// </summary>
    private LayoutColumn FindColumn(List<LayoutColumn> list, int index)
    {
        if (list == null)
            return null;
        if (index < 0)
            return null;
        foreach (LayoutColumn v in list)
        {
            if (v.Index == index)
                return v;
        }
        return null;
    }

    public float ComputeMaxRowWidth()
    {
        float num = 0.0f;
        foreach (KeyValuePair<int, LayoutRow> keyValuePair in this.rows)
        {
            float rowWidth = 0.0f;
            for (int index = 0; index < keyValuePair.Value.CellCount; index++)
                rowWidth += keyValuePair.Value.GetCell(index).Width;
            num = Math.Max(num, rowWidth);
        }
        return num;
    }

    /// <summary>
    /// Edges use the first row's cell count and the widest cell at each position across rows,
    /// rounded to 2 decimals, with duplicates dropped. The list must not be empty, and every row
    /// needs at least as many cells as the first.
    /// </summary>
    private ArrayList ComputeEdges(List<LayoutRow> rowList)
    {
        ArrayList arrayList = new ArrayList();
        float f = 0.0f;
        arrayList.Add(f);
        LayoutRow firstRow = rowList[0];
        int cellCount = firstRow.CellCount;
        for (int cellIndex = 0; cellIndex < cellCount; ++cellIndex)
        {
            float widest = firstRow.GetCell(cellIndex).Width;
            for (int rowIndex = 0; rowIndex < rowList.Count; ++rowIndex)
                widest = Math.Max(widest, rowList[rowIndex].GetCell(cellIndex).Width);
            f = (float)Math.Round((double)(f + widest), 2);
            if (!arrayList.Contains(f))
                arrayList.Add(f);
        }
        arrayList.Sort();
        return arrayList;
    }

    private ArrayList ComputeEdges(Dictionary<int, LayoutRow> rowMap)
    {
        List<LayoutRow> rowList = new List<LayoutRow>();
        foreach (KeyValuePair<int, LayoutRow> keyValuePair in rowMap)
            rowList.Add(keyValuePair.Value);
        ArrayList result = this.ComputeEdges(rowList);
        rowList.Clear();
        return result;
    }

    /// <summary>
    /// Gives each cell that continues a vertical merge the widths of the nearest earlier row's cell
    /// at the same grid position that does not itself continue. Cells with GridSpan 0 or less are
    /// skipped and do not move the position.
    /// </summary>
    public void MergeRowCells(LayoutRow row, Dictionary<int, LayoutRow> previousRows)
    {
        int gridPosition = 0;
        int cellCount = row.CellCount;
        for (int index = 0; index < cellCount; index++)
        {
            LayoutCell cell = row.GetCell(index);
            if (cell.GridSpan <= 0)
                continue;
            // The position includes this cell's own span, so the lookup uses the grid position
            // where this cell ends.
            gridPosition += cell.GridSpan;
            if (cell.VerticalMerge != CellMerge.Continue)
                continue;
            for (int rowIndex = previousRows.Count - 1; rowIndex >= 0; rowIndex--)
            {
                LayoutCell source = previousRows[rowIndex].CellAtGrid(gridPosition);
                if (source.VerticalMerge == CellMerge.Continue)
                    continue;
                // A percentage source copied into a non-percentage cell passes on only span width,
                // weight, type and preferred width. Otherwise width, natural, minimum, span,
                // weight, type and preferred width are all copied.
                if (source.WidthType == FtsWidth.Percentage && cell.WidthType != FtsWidth.Percentage)
                {
                    cell.SpanWidth = source.SpanWidth;
                    cell.Weight = source.Weight;
                    cell.WidthType = source.WidthType;
                    cell.PreferredWidth = source.PreferredWidth;
                }
                else
                {
                    cell.Width = source.Width;
                    cell.NaturalWidth = source.NaturalWidth;
                    cell.MinWidth = source.MinWidth;
                    cell.Weight = source.Weight;
                    cell.GridSpan = source.GridSpan;
                    cell.WidthType = source.WidthType;
                    cell.PreferredWidth = source.PreferredWidth;
                }
                break;
            }
        }
    }

    /// <summary>
    /// Continuation rows are merged before any of the row's values are read or the row is stored.
    /// Dictionary.Add throws on a duplicate index. This method does not touch needsRebuild or
    /// columns already built.
    /// </summary>
    public void AddRow(int index, LayoutRow row)
    {
        if (row.IsContinuation)
            this.MergeRowCells(row, this.rows);
        // Example: row widths 500, 500, 480 leave the grid stable after two rows and unstable
        // after the third.
        if (this.maxRowWidth > 0f && this.isStable)
            this.isStable = this.maxRowWidth == row.RowWidth;
        if (this.maxRowWidth == 0f && row.RowWidth == 0f)
            this.isFixedWidth = true;
        else
            this.isFixedWidth = false;
        this.maxRowWidth = Math.Max(this.maxRowWidth, row.RowWidth);
        if (this.GridWidth > 0 && this.isUniform)
            this.isUniform = this.GridWidth == row.CellCount;
        this.gridWidth = (ushort)Math.Max((int)this.GridWidth, row.CellCount);
        if (!this.hasMergedCells && row.HasMergedCells)
            this.hasMergedCells = true;
        if (this.allowsAdjust && this.gridColumnCount > 0 && this.gridColumnCount != row.GridColumnCount)
            this.allowsAdjust = false;
        this.gridColumnCount = (ushort)Math.Max((int)this.gridColumnCount, row.GridColumnCount);
        float minimumWidth = row.MinimumWidth;
        if (this.lowestWidth == float.MaxValue)
            this.lowestWidth = minimumWidth;
        // A MinimumWidth of exactly 1 never clears the flag.
        if (this.lowestWidth != minimumWidth && minimumWidth != 1f)
            this.hasMinimumWidth = false;
        if (this.allowsResizing && !row.AllowsResizing)
            this.allowsResizing = false;
        if (this.allowsSplitting && !row.AllowsSplitting)
            this.allowsSplitting = false;
        if (this.allowsMerging && !row.AllowsMerging)
            this.allowsMerging = false;
        if (!this.autoFitEnabled && row.IsAutoFit)
            this.autoFitEnabled = true;
        this.rows.Add(index, row);
    }

    private void SetColumnWidth(ushort columnIndex, float width)
    {
        this.SetColumnWidth(columnIndex, width, false);
    }

    /// <summary>
    /// Writes width into the cell at this index in every row long enough to have one; when append
    /// is set, it adds to the current width. Column objects are not updated until Columns is
    /// rebuilt.
    /// </summary>
    private void SetColumnWidth(ushort columnIndex, float width, bool append)
    {
        int count = this.rows.Count;
        for (int index = 0; index < count; index++)
        {
            LayoutRow row = this.rows[index];
            if ((int)columnIndex >= row.CellCount)
                continue;
            if (append)
            {
                LayoutCell cell = row.GetCell((int)columnIndex);
                cell.Width = cell.Width + width;
            }
            else
            {
                row.GetCell((int)columnIndex).Width = width;
            }
        }
    }
}
