/*
 * Computes table column widths. RegisterCell collects each entry's cell measurements and keeps
 * running aggregate flags. BuildColumns folds the cells of every entry into one LayoutColumn per
 * grid column. The fitting methods (DistributeWidth, AdjustColumnWidths, RebalanceWidths,
 * ApplyAdjustment and the redistribution helpers) compare column widths with an available width
 * and change them. Most changes are written back into the cells through SetColumnWidth, so they
 * survive a later rebuild; RebalanceWidths, ApplyWidthWithFlag and the merge step of BuildColumns
 * edit LayoutColumn fields directly, and those edits last only until the next rebuild. The
 * boundary helpers turn widths into sorted cumulative positions, and after Dispose the instance
 * can no longer be used.
 */
using WelriTec;
using WelriTec.Documents;
using Spire.Layouting;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Holds the registered entries keyed by int, the aggregates RegisterCell derives from them, and a
/// lazily built list of LayoutColumn objects that every width calculation reads.
/// </summary>
internal class TableLayoutGrid : IDisposable
{
    /// <summary>
    /// Recomputed on every registration: true only while the running maximum TotalWidth is still
    /// zero and the new entry's TotalWidth is also zero.
    /// </summary>
    private bool isFixedLayout;
    private bool isMergeActive;
    /// <summary>
    /// Largest TotalWidth seen so far. RegisterCell raises it, and DistributeWidth also raises it
    /// on the grid passed to it.
    /// </summary>
    private float maxCellWidth;
    /// <summary>
    /// Largest CellCount among registered entries. BuildColumns creates exactly this many columns,
    /// and several loops index Columns up to this bound.
    /// </summary>
    private ushort maxColumnCount;
    private bool isPercentWidth;
    /// <summary>
    /// Largest GridColumnCount among entries. The Columns getter rebuilds whenever its list is
    /// shorter than this value.
    /// </summary>
    private ushort columnCount;
    /// <summary>
    /// Setting this forces the next read of Columns to rebuild from the cells. The getter clears it
    /// again after rebuilding.
    /// </summary>
    internal bool needsLayout;
    /// <summary>
    /// When set, BuildColumn maps grid column i straight to cell position i and skips the span
    /// walk. AdjustColumnWidths sets it on the grid that holds the inactive cells.
    /// </summary>
    private bool isFrozen;
    private List<LayoutColumn> columns = new List<LayoutColumn>();
    /// <summary>
    /// The columns whose IsMarked flag is set, refilled on every BuildColumns. SpreadAcrossRows
    /// divides width over this list.
    /// </summary>
    private List<LayoutColumn> markedColumns = new List<LayoutColumn>();
    /// <summary>
    /// Filled by BuildColumn with column Index mapped to the PosY of that column's Start-merged
    /// cell, and consumed at the end of the same BuildColumns pass.
    /// </summary>
    private Dictionary<int, float> verticalMergeEnds = new Dictionary<int, float>();
    /// <summary>
    /// These seven flags start true, and RegisterCell can only turn them false, so each records
    /// whether every entry registered so far agreed on one property.
    /// </summary>
    private bool isWidthSet = true;
    private bool isSpanUniform = true;
    private bool hasMinimumWidth = true;
    private bool isAutoWidth = true;
    private bool isPadded = true;
    private bool isWidthFixed = true;
    private bool hasBorders = true;
    /// <summary>
    /// Entries keyed by int. Many loops read cells[i] for i from 0 to Count-1, so keys must run
    /// contiguously from zero.
    /// </summary>
    private Dictionary<int, TableCell2> cells = new Dictionary<int, TableCell2>();
    /// <summary>
    /// float.MaxValue marks that no entry has been registered yet. The first registration replaces
    /// it with that entry's MinimumWidth.
    /// </summary>
    internal float minimumWidth = float.MaxValue;
    /// <summary>
    /// Cumulative column positions stored by RefreshColumnWidths, starting at 0 and boxed as
    /// floats.
    /// </summary>
    internal ArrayList gridWidths = new ArrayList();
    /// <summary>
    /// Read by NeedsWidthApplication and ApplyWidthWithFlag to decide which near-zero columns get
    /// their width recomputed.
    /// </summary>
    private LayoutType layoutType = LayoutType.AutoFit;

    /// <summary>
    /// Starts with an empty entry map. Every other collection comes from its field initializer.
    /// </summary>
    public TableLayoutGrid()
    {
        this.cells = new Dictionary<int, TableCell2>();
    }

    /// <summary>
    /// Builds the column list on demand when it is empty, shorter than columnCount, or flagged by
    /// needsLayout. A rebuild creates fresh LayoutColumn objects from the cell data, so PosX or
    /// PosY values set directly on old columns are discarded, while widths written into cells are
    /// picked up.
    /// </summary>
    internal List<LayoutColumn> Columns
    {
        get
        {
            if (this.columns == null)
            {
                this.columns = new List<LayoutColumn>();
            }
            if (this.columns.Count <= 0 || this.columns.Count < this.columnCount || this.needsLayout)
            {
                this.BuildColumns();
                this.needsLayout = false;
            }
            return this.columns;
        }
    }

    internal ushort MaxColumnCount
    {
        get { return this.maxColumnCount; }
    }

    public bool IsPadded
    {
        get { return this.isPadded; }
    }

    public bool IsWidthFixed
    {
        get { return this.isWidthFixed; }
    }

    public bool HasBorders
    {
        get { return this.hasBorders; }
    }

    public int CellEntryCount
    {
        get { return this.cells.Count; }
    }

    public bool IsMergeActive
    {
        get { return this.isMergeActive; }
    }

    /// <summary>
    /// True when some column is not IsVisible but IsActive. BuildColumn sets IsActive only when
    /// none of the column's cells carries a positive point or percentage width.
    /// </summary>
    public bool HasEmptyCells
    {
        get
        {
            for (int i = 0; i < this.Columns.Count; i++)
            {
                if (!this.Columns[i].IsVisible && this.Columns[i].IsActive)
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// True when some column is not IsVisible but IsMarked. BuildColumn sets IsMarked when none of
    /// the column's cells has a non-zero Spacing.
    /// </summary>
    public bool HasUnresolvedCells
    {
        get
        {
            for (int i = 0; i < this.Columns.Count; i++)
            {
                if (!this.Columns[i].IsVisible && this.Columns[i].IsMarked)
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Returns cumulative boundaries, not individual widths. For example, columns with PosX 10 and
    /// 20.5 give [0, 10, 30.5].
    /// </summary>
    public ArrayList GetColumnWidths()
    {
        return this.BuildColumnBoundaries();
    }

    public bool IsSpanUniform
    {
        get { return this.isSpanUniform; }
    }

    public bool IsWidthSet
    {
        get { return this.isWidthSet; }
    }

    /// <summary>
    /// Also requires a positive stored minimum. With no entries registered the stored value is
    /// still float.MaxValue, so this reports true.
    /// </summary>
    public bool HasMinimumWidth
    {
        get { return this.hasMinimumWidth && this.minimumWidth > 0f; }
    }

    public bool IsAutoWidth
    {
        get { return this.isAutoWidth; }
    }

    public bool IsFixedLayout
    {
        get { return this.isFixedLayout; }
    }

    public bool IsPercentWidth
    {
        get { return this.isPercentWidth; }
    }

    public LayoutType GetLayoutType()
    {
        return this.layoutType;
    }

    public void SetLayoutType(LayoutType value)
    {
        this.layoutType = value;
    }

    /// <summary>
    /// The GetPreferredWidth call is made only so that Columns is built; its result is discarded.
    /// Each of the first MaxColumnCount columns then has its PosY compared with the largest entry
    /// TotalWidth.
    /// </summary>
    public bool HasCellsExceedingWidth
    {
        get
        {
            this.GetPreferredWidth();
            for (int i = 0; i < this.MaxColumnCount; i++)
            {
                if (this.Columns[i].PosY > this.MaxCellWidth)
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Sums PosX over all columns. Several methods call it only to force the column list to be
    /// built.
    /// </summary>
    public float GetPreferredWidth()
    {
        return this.SumColumnPositions();
    }

    public float MaxCellWidth
    {
        get { return this.maxCellWidth; }
    }

    public float GetMaxRowWidth()
    {
        return this.CalculateMaxRowWidth();
    }

    public int ColumnCount
    {
        get { return this.columnCount; }
    }

    /// <summary>
    /// Reads through the dictionary indexer, so a key that was never registered throws
    /// KeyNotFoundException.
    /// </summary>
    public TableCell2 GetCell(int index)
    {
        return this.FindCell(index);
    }

    public bool IsFrozen()
    {
        return this.isFrozen;
    }

    public void SetFrozen(bool value)
    {
        this.isFrozen = value;
    }

    /// <summary>
    /// Disposes every non-null entry, then clears and nulls all collections. Most members
    /// dereference these fields without null checks, so the instance must not be used afterwards.
    /// </summary>
    public void Dispose()
    {
        if (this.cells != null)
        {
            foreach (KeyValuePair<int, TableCell2> current in this.cells)
            {
                if (current.Value != null)
                {
                    current.Value.Dispose();
                }
            }
            this.cells.Clear();
            this.cells = null;
        }
        if (this.columns != null)
        {
            this.columns.Clear();
            this.columns = null;
        }
        if (this.gridWidths != null)
        {
            this.gridWidths.Clear();
            this.gridWidths = null;
        }
        if (this.markedColumns != null)
        {
            this.markedColumns.Clear();
            this.markedColumns = null;
        }
        if (this.verticalMergeEnds != null)
        {
            this.verticalMergeEnds.Clear();
            this.verticalMergeEnds = null;
        }
    }

    /// <summary>
    /// Acts only when every registered entry reported IsWidthFixed. It uses the shrink-only path,
    /// so nothing changes when the columns already fit.
    /// </summary>
    public void Relayout(float width)
    {
        if (this.IsWidthFixed)
        {
            this.DistributeWidth(width, this, true);
        }
    }

    /// <summary>
    /// Fits the columns of grid into width. If their PosX sum exceeds width, it picks columns to
    /// shrink, merges them with the span hints the entries report, shrinks them through
    /// ShrinkSpans, rebuilds, and returns the new preferred width. Otherwise, unless onlyShrink is
    /// set, it scales columns proportionally to fill width exactly and returns width. Writes always
    /// go through this instance's SetColumnWidth using each column's Index.
    /// </summary>
    private float DistributeWidth(float width, TableLayoutGrid grid, bool onlyShrink)
    {
        float result = 0f;
        // Span hints from the entries, one per column code. Only the hint with the largest OffsetY
        // is kept for each code.
        Dictionary<int, ColumnSpanInfo> spans = new Dictionary<int, ColumnSpanInfo>();
        // The bound comes from this instance but the entries are read from grid. The grids built
        // by AdjustColumnWidths hold one entry per entry here, so the counts match.
        for (int i = 0, count = this.CellEntryCount; i < count; i++)
        {
            TableCell2 row = grid.cells[i];
            ColumnSpanInfo span = row.GetSpanInfo(width);
            if (span.HasCode)
            {
                int key = span.Code.Value;
                if (spans.ContainsKey(key))
                {
                    ColumnSpanInfo existing = spans[key];
                    // A later hint with a larger OffsetY updates the stored object in place,
                    // copying OffsetY, Ratio and Threshold; Bias keeps its first value.
                    if (existing.OffsetY < span.OffsetY)
                    {
                        existing.OffsetY = span.OffsetY;
                        existing.Ratio = span.Ratio;
                        existing.Threshold = span.Threshold;
                    }
                }
                else
                {
                    spans.Add(key, span);
                }
            }
            grid.maxCellWidth = Math.Max(grid.maxCellWidth, row.TotalWidth);
        }
        float preferred = grid.GetPreferredWidth();
        if (preferred > width)
        {
            List<LayoutColumn> list = new List<LayoutColumn>();
            list.AddRange(grid.Columns);
            // The excess is judged against the average column width. Example: width 300 over 4
            // columns gives average 75 and half 37.5. Preferred 330 (excess 30) shrinks only the
            // widest column; preferred 380 (excess 80, at most 112.5) also takes later columns
            // wider than 75; anything larger takes every column wider than 75.
            float average = width / list.Count;
            float half = average / 2f;
            float excess = preferred - width;
            Dictionary<int, ColumnSpanInfo> candidates;
            if (excess <= half)
            {
                candidates = this.CollectWidestSpan(list);
            }
            else if (excess <= half * 3f)
            {
                candidates = this.CollectWideSpans(list, average);
            }
            else
            {
                candidates = this.CollectSpans(list, average, true);
            }
            // Entry hints that already match a chosen column only get IsReady set; the others join
            // the candidates. When no column was chosen, the entry hints alone are shrunk.
            if (candidates.Count > 0 || spans.Count > 0)
            {
                List<ColumnSpanInfo> shrinkList = new List<ColumnSpanInfo>();
                if (candidates.Count > 0)
                {
                    if (spans.Count > 0)
                    {
                        foreach (KeyValuePair<int, ColumnSpanInfo> item in spans)
                        {
                            if (candidates.ContainsKey(item.Key))
                            {
                                candidates[item.Key].IsReady = true;
                            }
                            else
                            {
                                candidates.Add(item.Key, item.Value);
                            }
                        }
                    }
                    shrinkList.AddRange(candidates.Values);
                }
                else
                {
                    shrinkList.AddRange(spans.Values);
                }
                this.ShrinkSpans(shrinkList, excess, average);
                shrinkList.Clear();
            }
            candidates.Clear();
            list.Clear();
            // The shrink wrote new widths into the cells, so the columns are rebuilt before the
            // result is measured.
            grid.BuildColumns();
            result = grid.GetPreferredWidth();
        }
        else if (!onlyShrink)
        {
            result = width;
            float total = 0f;
            for (int i = 0; i < grid.Columns.Count; i++)
            {
                total += grid.Columns[i].PosX;
            }
            int count = grid.MaxColumnCount;
            for (int i = 0; i < count; i++)
            {
                // Proportional fill. Example: PosX 50 and 150 with width 400 give 100 and 300.
                // When all PosX are zero, every column gets width divided by the column count.
                float columnWidth = total <= 0f ? width / count : grid.Columns[i].PosX / total * width;
                // A NaN PosX would otherwise be written into every cell of that column.
                if (float.IsNaN(columnWidth))
                {
                    columnWidth = 0f;
                }
                this.SetColumnWidth((ushort)grid.Columns[i].Index, columnWidth);
            }
        }
        spans.Clear();
        return result;
    }

    /// <summary>
    /// Splits each entry's cells by the IsActive flag of the column at the same position into an
    /// active grid and an inactive grid. The inactive columns are sized first, by cell width and
    /// then by text width if too little room is left for the active columns' natural width. The
    /// remainder is distributed over the active columns, and any width still unused goes to a
    /// single inactive column.
    /// </summary>
    public void AdjustColumnWidths(float width)
    {
        int index = 0;
        TableLayoutGrid activeGrid = new TableLayoutGrid();
        TableLayoutGrid inactiveGrid = new TableLayoutGrid();
        // Frozen, so the compacted inactive entries are read position by position without the span
        // walk.
        inactiveGrid.SetFrozen(true);
        foreach (KeyValuePair<int, TableCell2> current in this.cells)
        {
            TableCell2 activeRow = current.Value.CloneEmpty();
            TableCell2 inactiveRow = current.Value.CloneEmpty();
            int activeIndex = 0;
            int inactiveIndex = 0;
            for (int i = 0; i < current.Value.CellCount; i++)
            {
                CellRange cell = current.Value.GetCell(i);
                // Cell position i is paired with column i of this grid, so an entry's cell order
                // must follow the grid's column order.
                if (this.Columns[i].IsActive)
                {
                    activeRow.AddCell(activeIndex, cell);
                    activeIndex++;
                }
                else
                {
                    inactiveRow.AddCell(inactiveIndex, cell);
                    inactiveIndex++;
                }
            }
            activeGrid.RegisterCell(index, activeRow);
            inactiveGrid.RegisterCell(index, inactiveRow);
            index++;
        }
        float adjusted = this.ApplyAdjustment(width, AdjustType.AdjustBasedOnCellWidth, inactiveGrid);
        float natural = this.SumColumnWidths(activeGrid);
        // If the room left after the inactive columns is less than the active columns' summed
        // Width (compared with tolerance argument 1), the inactive columns are retried at their
        // text widths.
        if (FloatComparer.Compare((double)(width - adjusted), (double)natural, 1d) < 0)
        {
            adjusted = this.ApplyAdjustment(width, AdjustType.AdjustBasedOnTextWidth, inactiveGrid);
        }
        // Nothing is left for the active columns, so the method stops with the inactive widths
        // already written.
        if (FloatComparer.Compare((double)(width - adjusted), 0d, 1d) < 0)
        {
            return;
        }
        // Uses the proportional path: when the active columns fit, this returns the full remaining
        // width and the next test stops the method. Leftover width only appears when the shrink
        // path ends below its target.
        float distributed = this.DistributeWidth(width - adjusted, activeGrid, false);
        if (FloatComparer.Compare((double)(width - adjusted - distributed), 0d, 1d) <= 0)
        {
            return;
        }
        // In this mode ApplyAdjustment adds the leftover to the inactive column with the largest
        // Depth.
        this.ApplyAdjustment(width - adjusted - distributed, AdjustType.AdjustBasedOnMaxCellWidth, inactiveGrid);
    }

    /// <summary>
    /// Adjusts PosX directly on the current LayoutColumn objects, without writing to the cells, and
    /// only when the column list is complete. Non-visible columns are split into wider (PosX above
    /// PosY) and narrower (PosX below PosY). Overflow is taken from wider columns first, and spare
    /// width goes to narrower columns first. Any rebuild of Columns afterwards discards these
    /// edits.
    /// </summary>
    public void RebalanceWidths(float width)
    {
        int count = this.Columns.Count;
        if (count != this.ColumnCount)
        {
            return;
        }
        List<LayoutColumn> narrower = new List<LayoutColumn>();
        List<LayoutColumn> wider = new List<LayoutColumn>();
        bool widerUniform = true;
        bool narrowerUniform = true;
        float firstWider = float.MinValue;
        float firstNarrower = float.MinValue;
        for (int i = 0; i < count; i++)
        {
            LayoutColumn column = this.Columns[i];
            if (column.IsVisible)
            {
                continue;
            }
            if (column.PosX > column.PosY)
            {
                wider.Add(column);
                if (firstWider == float.MinValue)
                {
                    firstWider = column.PosX;
                }
                // Stays true only while every wider column's PosX is within 0.05 of the first one.
                // That choice picks the default sort or ColumnOrderComparer below.
                if (widerUniform && FloatComparer.Compare(firstWider, column.PosX, 0.05f) != 0)
                {
                    widerUniform = false;
                }
            }
            else if (column.PosX < column.PosY)
            {
                narrower.Add(column);
                if (firstNarrower == float.MinValue)
                {
                    firstNarrower = column.PosX;
                }
                if (narrowerUniform && FloatComparer.Compare(firstNarrower, column.PosX, 0.05f) != 0)
                {
                    narrowerUniform = false;
                }
            }
        }
        float preferred = this.GetPreferredWidth();
        if (preferred > width)
        {
            float excess = preferred - width;
            if (wider.Count > 0)
            {
                if (widerUniform)
                {
                    wider.Sort();
                }
                else
                {
                    wider.Sort(new ColumnOrderComparer());
                }
                List<LayoutColumn> shrunk = new List<LayoutColumn>();
                // Walks the sorted wider columns from the end. Each column drops to Weight when
                // Weight lies between PosY and PosX (such columns are remembered in shrunk),
                // otherwise to PosY. A non-positive PosY leaves the column unchanged. A reduction
                // that fits inside the excess is taken whole.
                for (int i = wider.Count - 1; i >= 0; i--)
                {
                    LayoutColumn column = wider[i];
                    float target;
                    if (column.PosX > column.Weight && column.PosX > column.PosY && column.Weight > column.PosY)
                    {
                        target = column.Weight;
                        shrunk.Add(column);
                    }
                    else
                    {
                        target = column.PosY <= 0f ? column.PosX : column.PosY;
                    }
                    float reduction = column.PosX - target;
                    if (!(reduction > excess))
                    {
                        column.PosX = target;
                        excess -= reduction;
                        continue;
                    }
                    // The column reduced more than needed by rest. Normally it keeps the extra
                    // (ends at PosX minus the excess). When the column is not the first, rest
                    // exceeds 1 and its DistanceX equals DistanceY, the column goes fully to
                    // target and rest is shared among later columns whose DistanceX differs from
                    // DistanceY.
                    float rest = reduction - excess;
                    excess = 0f;
                    if (i <= 0 || !(rest > 1f) || FloatComparer.Compare((float)column.DistanceX, (float)column.DistanceY, 0.005f) != 0)
                    {
                        column.PosX = target + rest;
                    }
                    else
                    {
                        List<LayoutColumn> receivers = new List<LayoutColumn>();
                        for (int j = i; j < wider.Count; j++)
                        {
                            LayoutColumn candidate = wider[j];
                            if (FloatComparer.Compare((float)candidate.DistanceX, (float)candidate.DistanceY, 0.005f) != 0)
                            {
                                receivers.Add(candidate);
                            }
                        }
                        if (receivers.Count <= 0)
                        {
                            column.PosX = target + rest;
                        }
                        else
                        {
                            column.PosX = target;
                            float share = rest / receivers.Count;
                            for (int j = 0; j < receivers.Count; j++)
                            {
                                LayoutColumn receiver = receivers[j];
                                receiver.PosX = receiver.PosX + share;
                            }
                        }
                    }
                    break;
                }
                // Excess remains, so the columns that stopped at Weight are squeezed further
                // toward PosY, in list order, until the excess is used up.
                if (excess > 0f && shrunk.Count > 0)
                {
                    for (int i = 0; i < shrunk.Count; i++)
                    {
                        LayoutColumn column = shrunk[i];
                        float minimum = column.PosY;
                        float available = column.PosX - minimum;
                        if (available > excess)
                        {
                            column.PosX = minimum + (available - excess);
                            excess = 0f;
                            break;
                        }
                        column.PosX = minimum;
                        excess -= available;
                    }
                }
                shrunk.Clear();
                // Any excess still left is taken from every column in proportion to PosX. Example:
                // total 500 and excess 50 take 10 from a column of 100.
                if (excess > 0f)
                {
                    float total = this.GetPreferredWidth();
                    for (int i = 0; i < count; i++)
                    {
                        LayoutColumn column = this.Columns[i];
                        column.PosX = column.PosX - excess * (column.PosX / total);
                    }
                }
            }
        }
        else
        {
            // Spare width first lifts narrower columns to their PosY, largest sort position first.
            // Example: 50 spare and a column with PosX 80 and PosY 100 leave the column at 100 and
            // 30 spare.
            float remaining = width - preferred;
            if (narrower.Count > 0)
            {
                narrower.Sort();
                for (int i = narrower.Count - 1; i >= 0; i--)
                {
                    LayoutColumn column = narrower[i];
                    float gap = column.PosY - column.PosX;
                    if (gap > remaining)
                    {
                        column.PosX = column.PosX + remaining;
                        remaining = 0f;
                        break;
                    }
                    column.PosX = column.PosY;
                    remaining -= gap;
                }
            }
            // Leftover width next raises columns still below PosY toward their Weight, ordered by
            // WidthComparer. Any remainder then goes proportionally to the other columns if
            // growable ones existed, and to all columns otherwise.
            if (remaining > 0f)
            {
                ArrayList growable = new ArrayList();
                ArrayList others = new ArrayList();
                for (int i = 0; i < count; i++)
                {
                    LayoutColumn column = this.Columns[i];
                    if (column.IsVisible)
                    {
                        continue;
                    }
                    if (column.PosX < column.PosY)
                    {
                        growable.Add(column);
                    }
                    else
                    {
                        others.Add(column);
                    }
                }
                if (growable.Count > 0)
                {
                    growable.Sort(new WidthComparer());
                    for (int i = growable.Count - 1; i >= 0; i--)
                    {
                        LayoutColumn column = growable[i] as LayoutColumn;
                        float gap = column.Weight - column.PosX;
                        if (gap > remaining)
                        {
                            column.PosX = column.PosX + remaining;
                            remaining = 0f;
                            break;
                        }
                        column.PosX = column.Weight;
                        remaining -= gap;
                    }
                }
                if (remaining > 0f)
                {
                    if (growable.Count > 0)
                    {
                        float total = 0f;
                        for (int i = 0; i < others.Count; i++)
                        {
                            total += (others[i] as LayoutColumn).PosX;
                        }
                        for (int i = 0; i < others.Count; i++)
                        {
                            LayoutColumn column = others[i] as LayoutColumn;
                            column.PosX = column.PosX + remaining * (column.PosX / total);
                        }
                    }
                    else
                    {
                        float total = this.GetPreferredWidth();
                        for (int i = 0; i < count; i++)
                        {
                            LayoutColumn column = this.Columns[i];
                            column.PosX = column.PosX + remaining * (column.PosX / total);
                        }
                    }
                }
                growable.Clear();
            }
        }
        narrower.Clear();
        wider.Clear();
    }

    /// <summary>
    /// True when any column has HasArrived set. LayoutRowHeights uses it as its early-exit test.
    /// </summary>
    public bool HasUnfilledColumns()
    {
        for (int i = 0; i < this.Columns.Count; i++)
        {
            if (this.Columns[i].HasArrived)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Sets each HasArrived column's cell width to its PosY, and sums the rounded growth. The
    /// growth is then taken back evenly from the other columns that have a non-zero PosX or PosY. A
    /// column that would fall below its PosY is skipped and its share is spread over the rest.
    /// Example: growth 30 over 3 columns gives 10 each; if the first cannot give 10, the next two
    /// give 15.
    /// </summary>
    public void LayoutRowHeights()
    {
        if (!this.HasUnfilledColumns())
        {
            return;
        }
        List<LayoutColumn> arrived = new List<LayoutColumn>();
        List<LayoutColumn> others = new List<LayoutColumn>();
        float share = 0f;
        for (int i = 0; i < this.Columns.Count; i++)
        {
            LayoutColumn column = this.Columns[i];
            if (column.HasArrived)
            {
                arrived.Add(column);
            }
            else if (column.PosX > 0f || column.PosY > 0f)
            {
                others.Add(column);
            }
        }
        if (arrived.Count > 0)
        {
            float overflow = 0f;
            foreach (LayoutColumn column in arrived)
            {
                overflow += (float)Math.Round(column.PosY - column.PosX);
                this.SetColumnWidth((ushort)column.Index, column.PosY);
            }
            // Divides by the number of other columns; the result is used only when that list is
            // non-empty.
            share = overflow / others.Count;
        }
        if (others.Count > 0 && share != 0f)
        {
            for (int i = 0, count = others.Count; i < count; i++)
            {
                // Compares the PosX values read before any writes, since SetColumnWidth changes
                // only the cells, not these column objects.
                float reduced = others[i].PosX - share;
                if (reduced >= others[i].PosY)
                {
                    this.SetColumnWidth((ushort)others[i].Index, reduced);
                }
                else
                {
                    share += share / (count - (i + 1));
                }
            }
        }
        arrived.Clear();
        others.Clear();
    }

    /// <summary>
    /// Adds an equal share of width to the cells of every marked column. Example: 30 over 3 marked
    /// columns adds 10 to each.
    /// </summary>
    public void SpreadAcrossRows(float width)
    {
        float share = width / this.markedColumns.Count;
        for (int i = 0; i < this.markedColumns.Count; i++)
        {
            this.SetColumnWidth((ushort)this.markedColumns[i].Index, share, true);
        }
    }

    /// <summary>
    /// Writes widths for grid's columns into this instance's cells by each column's Index, chosen
    /// by adjustType. Returns the sum of the widths written or counted; in MaxCellWidth mode it
    /// returns 0. The GetPreferredWidth call only ensures grid's columns exist.
    /// </summary>
    public float ApplyAdjustment(float width, AdjustType adjustType, TableLayoutGrid grid)
    {
        float total = 0f;
        grid.GetPreferredWidth();
        switch (adjustType)
        {
            case AdjustType.AdjustBasedOnCellWidth:
                for (int i = 0, count = grid.MaxColumnCount; i < count; i++)
                {
                    LayoutColumn column = grid.Columns[i];
                    float columnWidth = 0f;
                    // Columns with a spanned cell whose Depth is below Weight or PosY take the
                    // larger of Weight and PosY.
                    if (column.IsSelected && (column.Depth < column.Weight || column.Depth < column.PosY))
                    {
                        columnWidth = column.Weight > column.PosY ? column.Weight : column.PosY;
                    }
                    else
                    {
                        // A chain of ifs where later tests win. With Depth zero, a positive Weight
                        // gives PosY, otherwise a Scale above zero gives Weight, otherwise 0. With
                        // non-zero Depth the result is PosY if PosY exceeds Depth, else Depth
                        // capped at width. Example: Depth 120, PosY 80 and width 100 give 100.
                        float limit = column.Depth;
                        if (column.Scale > limit)
                        {
                            columnWidth = column.Weight;
                        }
                        if (column.Weight > limit)
                        {
                            columnWidth = column.PosY;
                        }
                        if (limit != 0f)
                        {
                            if (column.PosY > limit)
                            {
                                columnWidth = column.PosY;
                            }
                            else
                            {
                                columnWidth = limit > width ? width : limit;
                            }
                        }
                    }
                    this.SetColumnWidth((ushort)column.Index, columnWidth);
                    total += columnWidth;
                }
                break;
            case AdjustType.AdjustBasedOnTextWidth:
                for (int i = 0, count = grid.MaxColumnCount; i < count; i++)
                {
                    LayoutColumn column = grid.Columns[i];
                    float columnWidth = column.Weight > column.PosY ? column.Weight : column.PosY;
                    this.SetColumnWidth((ushort)column.Index, columnWidth);
                    total += columnWidth;
                }
                break;
            case AdjustType.AdjustBasedOnMaxCellWidth:
                {
                    // Picks the column with the largest Depth among unmarked columns. Column 0 is
                    // always the starting candidate and is seeded with PosX when marked. The whole
                    // width is then added to that column's cells.
                    float widest = grid.Columns[0].IsMarked ? grid.Columns[0].PosX : grid.Columns[0].Depth;
                    int widestIndex = 0;
                    for (int i = 1; i < grid.Columns.Count; i++)
                    {
                        if (grid.Columns[i].Depth > widest && !grid.Columns[i].IsMarked)
                        {
                            widest = grid.Columns[i].Depth;
                            widestIndex = i;
                        }
                    }
                    this.SetColumnWidth((ushort)grid.Columns[widestIndex].Index, width, true);
                    break;
                }
            case AdjustType.AdjustBasedOnEmptyCol:
                for (int i = 0, count = grid.MaxColumnCount; i < count; i++)
                {
                    LayoutColumn column = grid.Columns[i];
                    // Columns whose text is wider than Depth, or that are marked, are widened to
                    // the larger of Weight and PosY. The rest keep their PosX, which still counts
                    // toward the total.
                    if (column.Weight > column.Depth || column.IsMarked)
                    {
                        float columnWidth = Math.Max(column.Weight, column.PosY);
                        this.SetColumnWidth((ushort)column.Index, columnWidth);
                        total += columnWidth;
                    }
                    else
                    {
                        total += column.PosX;
                    }
                }
                break;
        }
        return total;
    }

    /// <summary>
    /// Sums the LayoutColumn Width for each position of an entry that has a column there. It
    /// returns after the first entry with a non-zero CellCount, so only that entry's positions
    /// count.
    /// </summary>
    private float SumColumnWidths(TableLayoutGrid grid)
    {
        float total = 0f;
        grid.GetPreferredWidth();
        for (int i = 0; i < grid.CellEntryCount; i++)
        {
            TableCell2 row = grid.cells[i];
            for (int j = 0, count = row.CellCount; j < count; j++)
            {
                if (row.HasColumn(j))
                {
                    LayoutColumn column = grid.Columns[j];
                    total += column.Width;
                }
            }
            if (row.CellCount != 0)
            {
                return total;
            }
        }
        return total;
    }

    /// <summary>
    /// Reduces the given spans by excess. A small excess is taken from every span in proportion to
    /// OffsetY. A larger one lowers the sorted spans to their Ratio one by one, with the last span
    /// taking what remains. If a span would reach its Threshold, a fallback sets small spans to
    /// Ratio and scales the rest together.
    /// </summary>
    private void ShrinkSpans(List<ColumnSpanInfo> spans, float excess, float average)
    {
        if (spans.Count <= 0)
        {
            return;
        }
        // Example: OffsetY 200 and 100 with excess 30 become 180 and 90.
        if (excess <= average)
        {
            float sum = 0f;
            for (int i = 0, count = spans.Count; i < count; i++)
            {
                sum += spans[i].OffsetY;
            }
            for (int i = 0, count = spans.Count; i < count; i++)
            {
                ColumnSpanInfo span = spans[i];
                float reduced = span.OffsetY - excess * (span.OffsetY / sum);
                this.SetColumnWidth(span.Code.Value, reduced);
            }
            return;
        }
        float remaining = excess;
        spans.Sort();
        float current = 0f;
        float threshold = 0f;
        for (int i = 0, count = spans.Count; i < count; i++)
        {
            ColumnSpanInfo span = spans[i];
            current = 0f;
            // Spans before the last drop to Ratio and reduce the excess by the amount removed. The
            // last span absorbs whatever excess is left.
            if (i == count - 1)
            {
                current = span.OffsetY - excess;
            }
            else
            {
                excess -= span.OffsetY - span.Ratio;
                current = span.Ratio;
            }
            // A span whose result less Bias would reach its Threshold is not written; the loop
            // stops, and the fallback below runs. Spans written before this keep their new widths.
            if (current - span.Bias <= span.Threshold)
            {
                current -= span.Bias;
                threshold = span.Threshold;
                break;
            }
            this.SetColumnWidth(span.Code.Value, current);
        }
        if (!(current <= threshold))
        {
            return;
        }
        List<ColumnSpanInfo> flexible = new List<ColumnSpanInfo>();
        float ratioSum = 0f;
        float offsetSum = 0f;
        for (int i = 0, count = spans.Count; i < count; i++)
        {
            ColumnSpanInfo span = spans[i];
            if (span.Ratio <= average)
            {
                remaining -= span.OffsetY - span.Ratio;
                this.SetColumnWidth(span.Code.Value, span.Ratio);
            }
            else
            {
                ratioSum += span.Ratio;
                offsetSum += span.OffsetY;
                flexible.Add(span);
            }
        }
        if (flexible.Count <= 0)
        {
            return;
        }
        // Scales the flexible spans so that, together with the fixed ones, the original excess is
        // removed. Example: two spans with Ratio 100 and OffsetY 150 and 120 left give factor (200
        // - (120 - 100)) / 200 = 0.9, so each becomes 90.
        float factor = (ratioSum - (remaining - (offsetSum - ratioSum))) / ratioSum;
        for (int i = 0, count = flexible.Count; i < count; i++)
        {
            ColumnSpanInfo span = flexible[i];
            this.SetColumnWidth(span.Code.Value, span.Ratio * factor);
        }
    }

    /// <summary>
    /// Returns only the column with the largest PosX; the first wins a tie. Its PosX, PosY, Width
    /// and Height are copied to OffsetY, Ratio, Threshold and Bias under its Index. An empty list
    /// gives an empty map.
    /// </summary>
    private Dictionary<int, ColumnSpanInfo> CollectWidestSpan(List<LayoutColumn> list)
    {
        ColumnSpanInfo span = new ColumnSpanInfo();
        for (int i = 0, count = list.Count; i < count; i++)
        {
            if (!span.HasCode || span.OffsetY < list[i].PosX)
            {
                span.Code = (ushort)list[i].Index;
                span.OffsetY = list[i].PosX;
                span.Ratio = list[i].PosY;
                span.Threshold = list[i].Width;
                span.Bias = list[i].Height;
            }
        }
        Dictionary<int, ColumnSpanInfo> result = new Dictionary<int, ColumnSpanInfo>();
        if (span.HasCode)
        {
            result.Add(span.Code.Value, span);
        }
        return result;
    }

    /// <summary>
    /// Takes the widest column as in CollectWidestSpan, plus every column after it whose PosX
    /// exceeds limit.
    /// </summary>
    private Dictionary<int, ColumnSpanInfo> CollectWideSpans(List<LayoutColumn> list, float limit)
    {
        ColumnSpanInfo span = new ColumnSpanInfo();
        for (int i = 0, count = list.Count; i < count; i++)
        {
            if (!span.HasCode || span.OffsetY < list[i].PosX)
            {
                span.Code = (ushort)list[i].Index;
                span.OffsetY = list[i].PosX;
                span.Ratio = list[i].PosY;
                span.Threshold = list[i].Width;
                span.Bias = list[i].Height;
            }
        }
        Dictionary<int, ColumnSpanInfo> result = new Dictionary<int, ColumnSpanInfo>();
        if (span.HasCode)
        {
            result.Add(span.Code.Value, span);
            // The scan starts at the widest column's Index plus one and keys later columns by list
            // position. That matches the widest column's key only while each Index equals its
            // position in the list.
            for (int i = span.Code.Value + 1, count = list.Count; i < count; i++)
            {
                if (list[i].PosX > limit)
                {
                    span = new ColumnSpanInfo();
                    span.Code = (ushort)i;
                    span.OffsetY = list[i].PosX;
                    span.Ratio = list[i].PosY;
                    span.Threshold = list[i].Width;
                    span.Bias = list[i].Height;
                    result.Add(span.Code.Value, span);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// With allAboveLimit, takes every column whose PosX exceeds limit, keyed by Index. Two such
    /// columns with the same Index would make Dictionary.Add throw.
    /// </summary>
    private Dictionary<int, ColumnSpanInfo> CollectSpans(List<LayoutColumn> list, float limit, bool allAboveLimit)
    {
        if (!allAboveLimit)
        {
            return this.CollectWideSpans(list, limit);
        }
        Dictionary<int, ColumnSpanInfo> result = new Dictionary<int, ColumnSpanInfo>();
        for (int i = 0, count = list.Count; i < count; i++)
        {
            if (list[i].PosX > limit)
            {
                ColumnSpanInfo span = new ColumnSpanInfo();
                span.Code = (ushort)list[i].Index;
                span.OffsetY = list[i].PosX;
                span.Ratio = list[i].PosY;
                span.Threshold = list[i].Width;
                span.Bias = list[i].Height;
                result.Add(span.Code.Value, span);
            }
        }
        return result;
    }

    /// <summary>
    /// Runs only when every entry is padded and at least one entry uses percentage widths.
    /// </summary>
    public void UpdateLayout()
    {
        if (this.IsPadded && this.IsPercentWidth)
        {
            this.RecalculateColumns();
        }
    }

    /// <summary>
    /// Same redistribution as LayoutRowHeights, but limited to the first MaxColumnCount columns and
    /// only for percentage tables. Every non-arrived column shares the reduction, including columns
    /// with zero PosX and PosY.
    /// </summary>
    public void RecalculateColumns()
    {
        if (!this.IsPercentWidth)
        {
            return;
        }
        List<LayoutColumn> arrived = new List<LayoutColumn>();
        List<LayoutColumn> others = new List<LayoutColumn>();
        float share = 0f;
        for (int i = 0; i < this.MaxColumnCount; i++)
        {
            LayoutColumn column = this.Columns[i];
            if (column.HasArrived)
            {
                arrived.Add(column);
            }
            else
            {
                others.Add(column);
            }
        }
        if (arrived.Count > 0)
        {
            float overflow = 0f;
            foreach (LayoutColumn column in arrived)
            {
                overflow += (float)Math.Round(column.PosY - column.PosX);
                this.SetColumnWidth((ushort)column.Index, column.PosY);
            }
            share = overflow / others.Count;
        }
        if (others.Count > 0 && share != 0f)
        {
            for (int i = 0, count = others.Count; i < count; i++)
            {
                float reduced = others[i].PosX - share;
                if (reduced >= others[i].PosY)
                {
                    this.SetColumnWidth((ushort)others[i].Index, reduced);
                }
                else
                {
                    share += share / (count - (i + 1));
                }
            }
        }
        arrived.Clear();
        others.Clear();
    }

    /// <summary>
    /// Calls Release on each registered entry.
    /// </summary>
    public void ReleaseCells(bool value)
    {
        foreach (KeyValuePair<int, TableCell2> current in this.cells)
        {
            current.Value.Release();
        }
    }

    /// <summary>
    /// Passes both spacings to every entry in key order.
    /// </summary>
    public void ApplyCellSpacing(float horizontal, float vertical)
    {
        for (int i = 0, count = this.CellEntryCount; i < count; i++)
        {
            TableCell2 row = this.cells[i];
            row.ApplyCellSpacing(horizontal, vertical);
        }
    }

    /// <summary>
    /// Sets each cell's GridWidth to the boundary distance its ColumnSpan covers. Boundaries are
    /// rebuilt from the current GridWidth values on every call, so cells updated earlier in the
    /// loop affect the boundaries used for later ones.
    /// </summary>
    public void NormalizeCells()
    {
        for (int i = 0, count = this.cells.Count; i < count; i++)
        {
            TableCell2 row = this.cells[i];
            for (int j = 0, cellCount = row.CellCount; j < cellCount; j++)
            {
                CellRange cell = row.GetCell(j);
                cell.GridWidth = this.GetSpanBoundaryWidth(j, cell);
            }
        }
    }

    /// <summary>
    /// Running sum of column PosX values, rounded to two decimals, starting at 0. A NaN or negative
    /// PosX counts as 1. Every step adds a non-negative width, so the list is already in order
    /// before the sort.
    /// </summary>
    private ArrayList BuildColumnBoundaries()
    {
        ArrayList boundaries = new ArrayList();
        float position = 0f;
        boundaries.Add(position);
        foreach (LayoutColumn column in this.Columns)
        {
            float columnWidth = (float.IsNaN(column.PosX) || column.PosX < 0f) ? 1f : column.PosX;
            position = (float)Math.Round(position + columnWidth, 2);
            boundaries.Add(position);
        }
        boundaries.Sort();
        return boundaries;
    }

    /// <summary>
    /// Walks backwards and drops each value within 0.5 of its predecessor; the input is expected to
    /// be sorted. Chains collapse to their first value: [0, 0.4, 0.8] becomes [0].
    /// </summary>
    private void RemoveCloseValues(ArrayList values)
    {
        for (int i = values.Count - 1; i > 0; i--)
        {
            if (Math.Abs((float)values[i] - (float)values[i - 1]) <= 0.5f)
            {
                values.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Groups consecutive entries with the same CellCount and unions each group's boundaries,
    /// sorted. Example: counts 3, 3, 2 form groups of two entries and one entry. The group.Count
    /// test keeps index 0 from reading entry -1.
    /// </summary>
    private ArrayList GroupRowBoundaries()
    {
        ArrayList boundaries = new ArrayList();
        float position = 0f;
        boundaries.Add(position);
        List<List<TableCell2>> groups = new List<List<TableCell2>>();
        List<TableCell2> group = new List<TableCell2>();
        for (int i = 0, count = this.cells.Count; i < count; i++)
        {
            if (group.Count == 0 || this.cells[i - 1].CellCount == this.cells[i].CellCount)
            {
                group.Add(this.cells[i]);
            }
            else
            {
                groups.Add(group);
                group = new List<TableCell2>();
                group.Add(this.cells[i]);
            }
        }
        if (group.Count > 0)
        {
            groups.Add(group);
        }
        if (groups.Count > 0)
        {
            foreach (List<TableCell2> rows in groups)
            {
                ArrayList rowBoundaries = this.GetBoundaries(rows);
                foreach (object value in rowBoundaries)
                {
                    if (!boundaries.Contains(value))
                    {
                        boundaries.Add(value);
                    }
                }
            }
        }
        boundaries.Sort();
        return boundaries;
    }

    /// <summary>
    /// Treats all entries as one group, so each entry is read at every cell position of the first
    /// entry.
    /// </summary>
    private ArrayList GetRowBoundaries()
    {
        return this.GetBoundaries(this.cells);
    }

    /// <summary>
    /// Builds the union of every entry's running GridWidth sums, rounded to four decimals, plus 0,
    /// sorted. Example: entries with GridWidth 50, 50 and 30, 70 give [0, 30, 50, 100].
    /// </summary>
    internal ArrayList GetColumnBoundaries()
    {
        ArrayList boundaries = new ArrayList();
        float position = 0f;
        for (int i = 0, count = this.cells.Count; i < count; i++)
        {
            TableCell2 row = this.cells[i];
            position = 0f;
            for (int j = 0, cellCount = row.CellCount; j < cellCount; j++)
            {
                CellRange cell = row.GetCellAt(j);
                position = (float)Math.Round(position + cell.GridWidth, 4);
                if (!boundaries.Contains(position))
                {
                    boundaries.Add(position);
                }
            }
        }
        position = 0f;
        if (!boundaries.Contains(position))
        {
            boundaries.Add(position);
        }
        boundaries.Sort();
        return boundaries;
    }

    public void RefreshColumnWidths()
    {
        this.gridWidths = this.BuildColumnBoundaries();
    }

    public TableCell2 FindCell(int index)
    {
        return this.cells[index];
    }

    /// <summary>
    /// When the column list is complete, returns the column's PosX. Otherwise it takes the maximum
    /// over plain single-span cells at that position. An explicit Width wins; auto or unset widths
    /// use the larger of TextWidth and PreferredWidth; other width types use TextWidth. Returns 0
    /// when no cell qualifies.
    /// </summary>
    public float GetColumnWidth(int index)
    {
        this.GetPreferredWidth();
        float width = 0f;
        if (this.Columns.Count > index && this.Columns.Count == this.columnCount)
        {
            return this.Columns[index].PosX;
        }
        foreach (KeyValuePair<int, TableCell2> current in this.cells)
        {
            if (!current.Value.HasColumn(index))
            {
                continue;
            }
            CellRange cell = current.Value.GetCellAt(index);
            if (cell.HorizontalMerge != CellMerge.None || cell.ColumnSpan != 1 || cell.VerticalMerge == CellMerge.Continue)
            {
                continue;
            }
            if (cell.Width != 0f)
            {
                width = Math.Max(width, cell.Width);
            }
            else if (cell.WidthType == FtsWidth.Auto || cell.WidthType == FtsWidth.None)
            {
                width = Math.Max(width, Math.Max(cell.TextWidth, cell.PreferredWidth));
            }
            else
            {
                width = Math.Max(width, cell.TextWidth);
            }
        }
        return width;
    }

    /// <summary>
    /// Folds every entry's cell at grid column index into one LayoutColumn. Metrics are kept
    /// separately for unmerged, merge-start, merge-continue and multi-span cells. The unmerged
    /// result is the base, with the other groups as fallbacks when it has no width. Flags from all
    /// cells, including vertically continued ones, set IsActive, IsSelected, IsMarked and IsPaused.
    /// </summary>
    private LayoutColumn BuildColumn(int index)
    {
        LayoutColumn single = new LayoutColumn();
        LayoutColumn start = new LayoutColumn();
        LayoutColumn continued = new LayoutColumn();
        LayoutColumn spanning = new LayoutColumn();
        bool hasNoFixedWidth = true;
        bool isSelected = false;
        bool hasNoSpacing = true;
        bool isPaused = false;
        bool? widthFound = null;
        foreach (KeyValuePair<int, TableCell2> current in this.cells)
        {
            TableCell2 row = current.Value;
            if (!row.HasColumn(index))
            {
                continue;
            }
            int cellIndex = 0;
            if (this.IsFrozen() || row.GridColumnCount <= 0 || row.GridColumnCount == row.CellCount || index == 0)
            {
                cellIndex = index;
            }
            else
            {
                // Finds the cell that starts at grid column index by adding up preceding
                // ColumnSpans. Example: spans [2, 1, 1] and index 3 reach 3 at i = 2. Index 1 is
                // never reached exactly, so the entry has no cell starting there and is skipped.
                int spanned = 0;
                for (int i = 1; i <= index; i++)
                {
                    spanned += row.GetCell(i - 1).ColumnSpan;
                    if (spanned == index)
                    {
                        cellIndex = i;
                        break;
                    }
                }
            }
            if (cellIndex != index && cellIndex == 0)
            {
                continue;
            }
            CellRange cell = row.GetCellAt(cellIndex);
            if (cell.IsSpanned)
            {
                isSelected = true;
            }
            if (cell.Spacing != 0f)
            {
                hasNoSpacing = false;
            }
            if (cell.IsFitText)
            {
                isPaused = true;
            }
            // A point or percentage width counts as fixed when the cell is single-span or its
            // width is above zero (tolerance argument 5). Any such cell makes the column inactive.
            if ((cell.WidthType == FtsWidth.Point || cell.WidthType == FtsWidth.Percentage)
                && (FloatComparer.Compare((double)cell.Width, 0d, 5d) > 0 || cell.ColumnSpan == 1))
            {
                hasNoFixedWidth = false;
            }
            // Vertically continued cells count toward the flags above but contribute no metrics.
            if (cell.VerticalMerge == CellMerge.Continue)
            {
                continue;
            }
            if (cell.ColumnSpan == 1)
            {
                switch (cell.HorizontalMerge)
                {
                    case CellMerge.None:
                        this.MergeCellMetrics(cell, ref single, ref widthFound);
                        break;
                    case CellMerge.Start:
                        this.MergeCellMetrics(cell, ref start, ref widthFound);
                        break;
                    case CellMerge.Continue:
                        this.MergeCellMetrics(cell, ref continued, ref widthFound);
                        break;
                }
            }
            else if (cell.NoWrap && cell.ColumnSpan < 1)
            {
                this.MergeCellMetrics(cell, ref continued, ref widthFound);
            }
            else if (cell.ColumnSpan > 1 && cell.HorizontalMerge == CellMerge.Start)
            {
                this.MergeCellMetrics(cell, ref spanning, ref widthFound);
            }
        }
        // With no unmerged width, the merge-start metrics fill in, then the merge-continue ones.
        // Spanning cells can only supply the Index.
        if (single.PosX <= 0f)
        {
            single.PosX = start.PosX;
            single.PosY = Math.Max(single.PosY, start.PosY);
            single.Width = Math.Max(single.Width, start.Width);
            single.Height = Math.Max(single.Height, start.Height);
            single.Depth = Math.Max(single.Depth, start.Depth);
            single.Weight = Math.Max(single.Weight, start.Weight);
            single.Scale = Math.Max(single.Scale, start.Scale);
            if (single.Index <= 0 && start.Index > 0)
            {
                single.Index = start.Index;
            }
        }
        if (single.PosX <= 0f)
        {
            single.PosX = continued.PosX;
            single.PosY = Math.Max(single.PosY, continued.PosY);
            single.Width = Math.Max(single.Width, continued.Width);
            single.Height = Math.Max(single.Height, continued.Height);
            single.Depth = Math.Max(single.Depth, continued.Depth);
            single.Weight = Math.Max(single.Weight, continued.Weight);
            single.Scale = Math.Max(single.Scale, continued.Scale);
            if (single.Index <= 0 && continued.Index > 0)
            {
                single.Index = continued.Index;
            }
        }
        if (single.PosX <= 0f && single.Index <= 0 && spanning.Index > 0)
        {
            single.Index = spanning.Index;
        }
        int columnIndex = single.Index;
        // A column with a merge-start accumulator is frozen and records that accumulator's PosY,
        // which BuildColumns later spreads over the following hidden columns. A continue
        // accumulator makes the column hidden.
        if (columnIndex > -1)
        {
            if (start.Index > -1)
            {
                single.IsFrozen = true;
                this.verticalMergeEnds.Add(columnIndex, start.PosY);
            }
            if (continued.Index > -1)
            {
                single.IsHidden = true;
            }
        }
        single.IsActive = hasNoFixedWidth;
        single.IsSelected = isSelected;
        single.IsMarked = hasNoSpacing;
        single.IsPaused = isPaused;
        return single;
    }

    /// <summary>
    /// Uses the same span walk as BuildColumn but without the frozen shortcut, and returns the
    /// first cell starting at grid column column whose ColumnSpan equals span. Returns null when no
    /// entry has one.
    /// </summary>
    private CellRange FindSpanningCell(int column, int span)
    {
        foreach (KeyValuePair<int, TableCell2> current in this.cells)
        {
            TableCell2 row = current.Value;
            if (!row.HasColumn(column))
            {
                continue;
            }
            int cellIndex = 0;
            if (row.GridColumnCount == row.CellCount || column == 0)
            {
                cellIndex = column;
            }
            else
            {
                int spanned = 0;
                for (int i = 1; i <= column; i++)
                {
                    spanned += row.GetCell(i - 1).ColumnSpan;
                    if (spanned == column)
                    {
                        cellIndex = i;
                        break;
                    }
                }
            }
            if (cellIndex != column && cellIndex == 0)
            {
                continue;
            }
            CellRange cell = row.GetCellAt(cellIndex);
            if (cell.ColumnSpan == span)
            {
                return cell;
            }
        }
        return null;
    }

    /// <summary>
    /// Raises each column metric to the cell's value: PosY from PreferredWidth, Width from
    /// MaximumWidth, Height from ContentWidth, Depth from FixedWidth, Weight from TextWidth and
    /// Scale from Spacing. Index takes the latest cell's ColumnIndex. PosX follows the tri-state
    /// widthFound: once a point or percentage cell sets it false, auto cells no longer raise PosX.
    /// Example: auto 40, then point 30, then auto 80 gives PosX 40.
    /// </summary>
    private void MergeCellMetrics(CellRange cell, ref LayoutColumn column, ref bool? widthFound)
    {
        if (cell == null)
        {
            return;
        }
        column.Index = cell.ColumnIndex;
        bool useContentWidth = cell.Width == 0f
            && (cell.WidthType == FtsWidth.Auto || cell.WidthType == FtsWidth.None)
            && (!widthFound.HasValue || widthFound.Value);
        if (useContentWidth)
        {
            float contentWidth = Math.Max(cell.TextWidth, cell.PreferredWidth);
            if (column.PosX < contentWidth)
            {
                column.PosX = contentWidth;
                widthFound = true;
            }
        }
        else if (cell.WidthType == FtsWidth.Point || cell.WidthType == FtsWidth.Percentage)
        {
            column.PosX = Math.Max(column.PosX, cell.Width);
            widthFound = false;
        }
        else
        {
            column.PosX = Math.Max(column.PosX, cell.Width);
        }
        column.PosY = Math.Max(column.PosY, cell.PreferredWidth);
        column.Width = Math.Max(column.Width, cell.MaximumWidth);
        column.Height = Math.Max(column.Height, cell.ContentWidth);
        column.Depth = Math.Max(column.Depth, cell.FixedWidth);
        column.Weight = Math.Max(column.Weight, cell.TextWidth);
        column.Scale = Math.Max(column.Scale, cell.Spacing);
    }

    /// <summary>
    /// Delegates with the flag set.
    /// </summary>
    internal void ApplyWidth(float width)
    {
        this.ApplyWidthWithFlag(width, true);
    }

    /// <summary>
    /// Recomputes columns narrower than 0.3 that are eligible (non-visible under AutoFit, or any
    /// column under Fixed). For each, it looks left for a cell that spans from an earlier column up
    /// to this one and gives the column that cell's width minus the columns already covered.
    /// Example: a span-2 cell of Width 100 starting at a column of PosX 40 leaves 60. A negative
    /// result uses the cell's ContentWidth.
    /// </summary>
    internal void ApplyWidthWithFlag(float width, bool flag)
    {
        if (!this.NeedsWidthApplication())
        {
            return;
        }
        this.GetPreferredWidth();
        List<LayoutColumn> narrow = new List<LayoutColumn>();
        for (int i = 0, count = this.Columns.Count; i < count; i++)
        {
            LayoutColumn column = this.Columns[i];
            if (((!column.IsVisible && this.GetLayoutType() == LayoutType.AutoFit) || this.GetLayoutType() == LayoutType.Fixed)
                && column.PosX < 0.3f)
            {
                narrow.Add(column);
            }
        }
        for (int i = 0, count = narrow.Count; i < count; i++)
        {
            LayoutColumn column = narrow[i];
            int columnIndex = column.Index;
            // Column 0 has no earlier column that could span into it.
            if (columnIndex <= 0)
            {
                continue;
            }
            float covered = 0f;
            // The span needed grows by one for each step back: the cell at the previous column
            // must span 2, the one before that 3, and so on.
            int span = 2;
            for (int previous = columnIndex - 1; previous >= 0; previous--)
            {
                covered += this.Columns[previous].PosX;
                CellRange cell = this.FindSpanningCell(previous, span);
                if (cell != null)
                {
                    // FixedWidth is preferred as the spanning cell's total; a zero FixedWidth
                    // falls back to Width.
                    float remaining = cell.FixedWidth == 0f ? cell.Width - covered : cell.FixedWidth - covered;
                    column.PosX = remaining >= 0f ? remaining : cell.ContentWidth;
                    break;
                }
                span++;
            }
        }
        narrow.Clear();
    }

    /// <summary>
    /// Applies the same eligibility test as ApplyWidthWithFlag, so that method returns early when
    /// no column qualifies.
    /// </summary>
    private bool NeedsWidthApplication()
    {
        for (int i = 0, count = this.Columns.Count; i < count; i++)
        {
            LayoutColumn column = this.Columns[i];
            if (column.PosX < 0.3f
                && ((!column.IsVisible && this.GetLayoutType() == LayoutType.AutoFit) || this.GetLayoutType() == LayoutType.Fixed))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True when any column is marked, hidden or frozen.
    /// </summary>
    internal bool HasVisibleCells()
    {
        for (int i = 0, count = this.Columns.Count; i < count; i++)
        {
            LayoutColumn column = this.Columns[i];
            if (column.IsMarked || column.IsHidden || column.IsFrozen)
            {
                return true;
            }
        }
        return false;
    }

    private int GetMaxGridColumnCount()
    {
        int result = 0;
        for (int i = 0, count = this.cells.Count; i < count; i++)
        {
            TableCell2 row = this.cells[i];
            result = Math.Max(result, row.GridColumnCount);
        }
        return result;
    }

    private bool HasPercentRows()
    {
        for (int i = 0, count = this.cells.Count; i < count; i++)
        {
            TableCell2 row = this.cells[i];
            if (row.IsPercentWidth)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Runs only when all entries share one TotalWidth but their cell counts differ. For each cell,
    /// it walks the column boundaries from its start until the distance equals the cell Width at
    /// two decimals, and sets ColumnSpan to the steps taken. Later cells shift by the extra columns
    /// covered. Example: boundaries [0, 50, 100, 150] and a first cell of Width 100 give span 2,
    /// and the next cell starts at boundary 2.
    /// </summary>
    public void RebuildSpanMap()
    {
        if (!this.isWidthSet || this.isSpanUniform)
        {
            return;
        }
        ArrayList boundaries = this.BuildColumnBoundaries();
        int boundaryCount = boundaries.Count;
        if (boundaryCount <= this.MaxColumnCount)
        {
            return;
        }
        for (int i = 0, count = this.cells.Count; i < count; i++)
        {
            TableCell2 row = this.cells[i];
            int offset = 0;
            for (int j = 0, cellCount = row.CellCount; j < cellCount; j++)
            {
                CellRange cell = row.GetCellAt(j);
                int first = j + offset;
                if (first >= boundaryCount)
                {
                    break;
                }
                int last = first;
                float start = (float)boundaries[first];
                while (last < boundaryCount)
                {
                    if (Math.Round((double)((float)boundaries[last] - start), 2) == Math.Round((double)cell.Width, 2))
                    {
                        break;
                    }
                    last++;
                }
                // When no boundary matches, last runs to the end of the list and the span becomes
                // the remaining boundary count.
                int span = last - first;
                if (span > 1)
                {
                    cell.ColumnSpan = span;
                    offset += span - 1;
                }
            }
        }
    }

    /// <summary>
    /// Distance between the column boundary at index and the one GridSpan further. Example:
    /// boundaries [0, 50, 120], index 0 and GridSpan 2 give 120. Out of range, it falls back to the
    /// cell's Width.
    /// </summary>
    public float GetSpanWidth(int index, CellRange cell)
    {
        ArrayList boundaries = this.BuildColumnBoundaries();
        int count = boundaries.Count;
        if (index + cell.GridSpan < count)
        {
            return (float)boundaries[index + cell.GridSpan] - (float)boundaries[index];
        }
        return cell.Width;
    }

    /// <summary>
    /// Like GetSpanWidth but uses GridWidth-based boundaries and ColumnSpan, rounded to four
    /// decimals. It falls back to GridWidth.
    /// </summary>
    public float GetSpanBoundaryWidth(int index, CellRange cell)
    {
        ArrayList boundaries = this.GetColumnBoundaries();
        int count = boundaries.Count;
        if (index + cell.ColumnSpan < count)
        {
            return (float)Math.Round((double)((float)boundaries[index + cell.ColumnSpan] - (float)boundaries[index]), 4);
        }
        return cell.GridWidth;
    }

    private float SumColumnPositions()
    {
        float total = 0f;
        foreach (LayoutColumn column in this.Columns)
        {
            total += column.PosX;
        }
        return total;
    }

    /// <summary>
    /// Sum of PosY over all columns.
    /// </summary>
    internal float SumMinimumWidths()
    {
        float total = 0f;
        foreach (LayoutColumn column in this.Columns)
        {
            total += column.PosY;
        }
        return total;
    }

    /// <summary>
    /// Rebuilds all columns and the marked list from the cells. For each recorded merge start, it
    /// collects the following hidden columns (skipping marked ones, stopping at a frozen or
    /// non-hidden one). When FloatComparer reports the recorded PosY above the group's PosX or PosY
    /// sum, the shortfall against the PosY sum is split evenly over the start and following
    /// columns. Example: 300 against PosY 100 + 50 + 50 adds 33.33 to each.
    /// </summary>
    private void BuildColumns()
    {
        // verticalMergeEnds must be cleared before BuildColumn runs, because BuildColumn adds to
        // it with Dictionary.Add.
        this.columns.Clear();
        this.markedColumns.Clear();
        this.verticalMergeEnds.Clear();
        for (int i = 0; i < this.MaxColumnCount; i++)
        {
            LayoutColumn column = this.BuildColumn(i);
            this.columns.Add(column);
            if (column.IsMarked)
            {
                this.markedColumns.Add(column);
            }
        }
        if (this.verticalMergeEnds.Count <= 0)
        {
            return;
        }
        foreach (KeyValuePair<int, float> current in this.verticalMergeEnds)
        {
            int columnIndex = current.Key;
            float mergeEnd = current.Value;
            List<LayoutColumn> following = new List<LayoutColumn>();
            for (int i = columnIndex + 1, count = this.columns.Count; i < count; i++)
            {
                LayoutColumn next = this.columns[i];
                if (next.IsMarked)
                {
                    continue;
                }
                if (next.IsFrozen)
                {
                    break;
                }
                if (!next.IsHidden)
                {
                    break;
                }
                following.Add(next);
            }
            if (following.Count <= 0)
            {
                continue;
            }
            LayoutColumn mergeStart = this.FindColumnByIndex(this.columns, columnIndex);
            if (mergeStart == null)
            {
                continue;
            }
            float positions = 0f;
            float minimums = 0f;
            this.SumColumns(following, out positions, out minimums);
            if (FloatComparer.Compare(mergeEnd, positions + mergeStart.PosX, 0.01f) != 1
                && FloatComparer.Compare(mergeEnd, minimums + mergeStart.PosY, 0.01f) != 1)
            {
                continue;
            }
            float extra = mergeEnd - (mergeStart.PosY + minimums);
            if (extra > 0f)
            {
                float share = extra / (following.Count + 1);
                mergeStart.PosY = mergeStart.PosY + share;
                foreach (LayoutColumn column in following)
                {
                    column.PosY = column.PosY + share;
                }
            }
        }
    }

    /// <summary>
    /// Returns zero sums for a null or empty list.
    /// </summary>
    private void SumColumns(List<LayoutColumn> list, out float positions, out float minimums)
    {
        positions = 0f;
        minimums = 0f;
        if (list == null || list.Count <= 0)
        {
            return;
        }
        foreach (LayoutColumn column in list)
        {
            positions = positions + column.PosX;
            minimums = minimums + column.PosY;
        }
    }

    /// <summary>
    /// Matches on Index, not list position, and returns the first match or null.
    /// </summary>
    private LayoutColumn FindColumnByIndex(List<LayoutColumn> list, int index)
    {
        if (list == null || index < 0)
        {
            return null;
        }
        foreach (LayoutColumn column in list)
        {
            if (column.Index == index)
            {
                return column;
            }
        }
        return null;
    }

    /// <summary>
    /// Largest sum of cell Width over any single entry; 0 with no entries.
    /// </summary>
    public float CalculateMaxRowWidth()
    {
        float result = 0f;
        foreach (KeyValuePair<int, TableCell2> current in this.cells)
        {
            float rowWidth = 0f;
            for (int i = 0; i < current.Value.CellCount; i++)
            {
                rowWidth += current.Value.GetCell(i).Width;
            }
            result = Math.Max(result, rowWidth);
        }
        return result;
    }

    /// <summary>
    /// Takes the first row's cell count. At each position it uses the widest cell Width across all
    /// rows, adds it to a running sum rounded to two decimals, and keeps distinct values. rows must
    /// be non-empty. Example: rows [40, 60] and [50, 30] give [0, 50, 110].
    /// </summary>
    private ArrayList GetBoundaries(List<TableCell2> rows)
    {
        ArrayList boundaries = new ArrayList();
        float position = 0f;
        boundaries.Add(position);
        TableCell2 first = rows[0];
        for (int i = 0, count = first.CellCount; i < count; i++)
        {
            float widest = first.GetCell(i).Width;
            for (int j = 0, rowCount = rows.Count; j < rowCount; j++)
            {
                widest = Math.Max(widest, rows[j].GetCell(i).Width);
            }
            position = (float)Math.Round(position + widest, 2);
            if (!boundaries.Contains(position))
            {
                boundaries.Add(position);
            }
        }
        boundaries.Sort();
        return boundaries;
    }

    /// <summary>
    /// Copies the entries in dictionary enumeration order, then reuses the list overload.
    /// </summary>
    private ArrayList GetBoundaries(Dictionary<int, TableCell2> rowMap)
    {
        List<TableCell2> rows = new List<TableCell2>();
        foreach (KeyValuePair<int, TableCell2> current in rowMap)
        {
            rows.Add(current.Value);
        }
        ArrayList boundaries = this.GetBoundaries(rows);
        rows.Clear();
        return boundaries;
    }

    /// <summary>
    /// For each vertically continued cell, copies width data from the nearest earlier entry whose
    /// cell at the same column is not itself a continuation. A percentage source paired with a
    /// non-percentage cell copies only GridWidth, ContentWidth, WidthType and MaximumWidth. Any
    /// other pair also copies Width, TextWidth, PreferredWidth and ColumnSpan.
    /// </summary>
    public void MergeCellInto(TableCell2 row, Dictionary<int, TableCell2> previousRows)
    {
        int column = 0;
        for (int i = 0, count = row.CellCount; i < count; i++)
        {
            CellRange cell = row.GetCell(i);
            if (cell.ColumnSpan <= 0)
            {
                continue;
            }
            // column is advanced before the lookup, so GetCellAtColumn receives a total that
            // already includes this cell's span. Cells with a non-positive span are skipped and do
            // not advance it.
            column += cell.ColumnSpan;
            if (cell.VerticalMerge != CellMerge.Continue)
            {
                continue;
            }
            // previousRows is read by key from Count-1 down to 0, so its keys must be contiguous
            // from zero.
            for (int j = previousRows.Count - 1; j >= 0; j--)
            {
                CellRange source = previousRows[j].GetCellAtColumn(column);
                if (source.VerticalMerge == CellMerge.Continue)
                {
                    continue;
                }
                if (source.WidthType == FtsWidth.Percentage && cell.WidthType != FtsWidth.Percentage)
                {
                    cell.GridWidth = source.GridWidth;
                    cell.ContentWidth = source.ContentWidth;
                    cell.WidthType = source.WidthType;
                    cell.MaximumWidth = source.MaximumWidth;
                }
                else
                {
                    cell.Width = source.Width;
                    cell.TextWidth = source.TextWidth;
                    cell.PreferredWidth = source.PreferredWidth;
                    cell.ContentWidth = source.ContentWidth;
                    cell.ColumnSpan = source.ColumnSpan;
                    cell.WidthType = source.WidthType;
                    cell.MaximumWidth = source.MaximumWidth;
                }
                break;
            }
        }
    }

    /// <summary>
    /// Fills merged cells from earlier entries first, then updates every aggregate, and adds the
    /// entry last. A duplicate key makes Dictionary.Add throw after the aggregates have already
    /// changed.
    /// </summary>
    public void RegisterCell(int key, TableCell2 row)
    {
        if (row.IsMerged)
        {
            this.MergeCellInto(row, this.cells);
        }
        // Compared before the maximum is raised. Example: TotalWidths 500, 500, 480 clear the flag
        // on the third entry. The first entry is never tested because the maximum is still 0.
        if (this.maxCellWidth > 0f && this.isWidthSet)
        {
            this.isWidthSet = this.maxCellWidth == row.TotalWidth;
        }
        this.isFixedLayout = this.maxCellWidth == 0f && row.TotalWidth == 0f;
        this.maxCellWidth = Math.Max(this.maxCellWidth, row.TotalWidth);
        // Same pattern for cell counts: an entry whose CellCount differs from the largest so far
        // clears the flag.
        if (this.MaxColumnCount > 0 && this.isSpanUniform)
        {
            this.isSpanUniform = this.MaxColumnCount == row.CellCount;
        }
        this.maxColumnCount = (ushort)Math.Max(this.MaxColumnCount, row.CellCount);
        if (!this.isPercentWidth && row.IsPercentWidth)
        {
            this.isPercentWidth = true;
        }
        if (this.isAutoWidth && this.columnCount > 0 && this.columnCount != row.GridColumnCount)
        {
            this.isAutoWidth = false;
        }
        this.columnCount = (ushort)Math.Max(this.columnCount, row.GridColumnCount);
        float rowMinimum = row.MinimumWidth;
        if (this.minimumWidth == float.MaxValue)
        {
            this.minimumWidth = rowMinimum;
        }
        // A minimum of exactly 1 is tolerated and never clears the flag.
        if (this.minimumWidth != rowMinimum && rowMinimum != 1f)
        {
            this.hasMinimumWidth = false;
        }
        if (this.isPadded && !row.IsPadded)
        {
            this.isPadded = false;
        }
        if (this.isWidthFixed && !row.IsWidthFixed)
        {
            this.isWidthFixed = false;
        }
        if (this.hasBorders && !row.HasBorders)
        {
            this.hasBorders = false;
        }
        if (!this.isMergeActive && row.IsMergeActive)
        {
            this.isMergeActive = true;
        }
        this.cells.Add(key, row);
    }

    private void SetColumnWidth(ushort column, float width)
    {
        this.SetColumnWidth(column, width, false);
    }

    /// <summary>
    /// Writes width to the cell at position column in every entry that has that many cells,
    /// replacing the width or adding to it when add is set. Entries with fewer cells are left
    /// unchanged.
    /// </summary>
    private void SetColumnWidth(ushort column, float width, bool add)
    {
        for (int i = 0, count = this.cells.Count; i < count; i++)
        {
            TableCell2 row = this.cells[i];
            if (column >= row.CellCount)
            {
                continue;
            }
            if (add)
            {
                CellRange cell = row.GetCell(column);
                cell.Width = cell.Width + width;
            }
            else
            {
                row.GetCell(column).Width = width;
            }
        }
    }
}
