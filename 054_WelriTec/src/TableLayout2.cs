/*
 * Collects table rows of layout cells, derives one width summary per column from them, and
 * redistributes column widths so the table fits a given width. Rows enter through UpdateRow, which
 * also keeps running table-wide flags and counts that later decide which fitting paths apply.
 * Columns() rebuilds the Column2 summaries on demand through BuildColumn and MergeCellWidth, which
 * fold every row's cells at a column into maxima. The fitting methods (LayoutTable, FitToWidth,
 * ShrinkSlots, ScaleColumns, AdjustWidth, AutoFitColumns) read those summaries and write results
 * through SetColumnWidth, which changes the cells in every row rather than the summaries. Boundary
 * lists built from column widths or cell layout widths turn widths into spans and spans back into
 * widths.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using Spire.Layouting;

/// <summary>
/// Keeps the rows keyed by the index given to UpdateRow together with the column summaries derived
/// from them; Dispose disposes every row collection it holds.
/// </summary>
[global::System.Reflection.DefaultMember("Item")]
internal class TableLayout2 : IDisposable
{
    /// <summary>
    /// Per-column summaries, refilled by RebuildColumns and read through Columns(), which decides
    /// when a rebuild is due.
    /// </summary>
    private List<Column2> columns = new List<Column2>();

    /// <summary>
    /// The columns whose IsMarked flag was set at the last rebuild, that is, every contributing
    /// cell had zero content width; DistributeEvenly shares width among them.
    /// </summary>
    private List<Column2> pendingColumns = new List<Column2>();

    /// <summary>
    /// Turns false once a row's GetWidth differs from the largest row width seen before it; the
    /// check only starts after a positive width has been seen. ApplyRowSpans needs it true.
    /// </summary>
    private bool uniformRowWidth = true;

    /// <summary>
    /// Turns false once a row's cell count differs from the largest cell count seen before it.
    /// </summary>
    private bool consistentCellCount = true;

    /// <summary>
    /// Turns false once a row's rounded width differs from the first row's; rows whose rounded
    /// width is 1 are ignored.
    /// </summary>
    private bool minimumWidthConsistent = true;

    /// <summary>
    /// Recomputed for every added row, so it reflects only the state after the latest UpdateRow.
    /// </summary>
    private bool fixedWidthSet;

    /// <summary>
    /// Turns false once a row's total span differs from the largest total span seen before it.
    /// </summary>
    private bool widthRule = true;

    /// <summary>
    /// Stays true only while every added row reports GetSpanning.
    /// </summary>
    private bool widthSpecified = true;

    /// <summary>
    /// Stays true only while every added row reports GetAutoWidth; ArrangeWidths does nothing once
    /// it is false.
    /// </summary>
    private bool mergeAllowed = true;

    /// <summary>
    /// Stays true only while every added row reports GetEmptyCell.
    /// </summary>
    private bool splitAllowed = true;

    /// <summary>
    /// Most methods read rows[i] for i from 0 to Count-1, so the keys must be exactly 0 through
    /// Count-1.
    /// </summary>
    private Dictionary<int, LayoutCellCollection> rows;

    /// <summary>
    /// Set once any row reports GetNoWrap and never reset.
    /// </summary>
    private bool allowAutoFit;

    /// <summary>
    /// Holds the largest GetWidth of any added row; FitToWidth can raise it further.
    /// </summary>
    private float minimumRowWidth;

    /// <summary>
    /// float.MaxValue marks that no row has been added yet; the first row's rounded width replaces
    /// it.
    /// </summary>
    internal float minimumWidth = float.MaxValue;

    /// <summary>
    /// Largest cell count of any added row; RebuildColumns builds this many summaries.
    /// </summary>
    private ushort columnCount;

    /// <summary>
    /// Set once any row reports GetFixed; RebuildColumnLayout runs only when it is true.
    /// </summary>
    private bool isSealed;

    /// <summary>
    /// Largest total span of any added row. Columns() rebuilds whenever the summary list is shorter
    /// than this.
    /// </summary>
    private ushort maxRowCells;

    /// <summary>
    /// Snapshot filled only by CacheBoundaries; the span methods here compute a fresh list instead
    /// of reading it.
    /// </summary>
    internal ArrayList columnBoundaries = new ArrayList();

    /// <summary>
    /// Setting this forces the next Columns() call to rebuild; the flag is one-shot.
    /// </summary>
    internal bool needsRelayout;

    /// <summary>
    /// Decides which collapsed columns HasNarrowColumn and LayoutCells pick up.
    /// </summary>
    private LayoutType layout = LayoutType.AutoFit;

    public TableLayout2()
    {
        this.rows = new Dictionary<int, LayoutCellCollection>();
    }

    internal List<Column2> Columns()
    {
        // Dispose leaves the field null, so a new list is made for the rebuild to fill.
        if (this.columns == null)
        {
            this.columns = new List<Column2>();
        }
        // Rebuilds when the list is empty, shorter than the largest total span, or flagged.
        // Summaries are built per cell count, so when spans exceed cell counts the list stays
        // short and every call rebuilds: a row of 3 cells with one spanning 2 gives columnCount 3
        // and maxRowCells 4.
        if (this.columns.Count <= 0 || this.columns.Count < this.maxRowCells || this.needsRelayout)
        {
            // Cleared before rebuilding so a single request causes a single rebuild.
            this.needsRelayout = false;
            this.RebuildColumns();
        }
        return this.columns;
    }

    internal ushort ColumnCount()
    {
        return this.columnCount;
    }

    public bool WidthSpecified()
    {
        return this.widthSpecified;
    }

    public bool MergeAllowed()
    {
        return this.mergeAllowed;
    }

    public bool SplitAllowed()
    {
        return this.splitAllowed;
    }

    public int RowCount()
    {
        return this.rows.Count;
    }

    public bool AllowAutoFit()
    {
        return this.allowAutoFit;
    }

    public bool HasUnresolvedColumn()
    {
        // Each Columns() call may rebuild; IsActive is set by BuildColumn when no cell of the
        // column has a Point or Percentage width type.
        for (int i = 0; i < this.Columns().Count; i++)
        {
            if (!this.Columns()[i].IsVisible() && this.Columns()[i].IsActive())
            {
                return true;
            }
        }
        return false;
    }

    public bool HasPendingColumn()
    {
        // IsMarked is set by BuildColumn when every cell of the column has zero content width.
        for (int i = 0; i < this.Columns().Count; i++)
        {
            if (!this.Columns()[i].IsVisible() && this.Columns()[i].IsMarked())
            {
                return true;
            }
        }
        return false;
    }

    public ArrayList ColumnBoundaries()
    {
        // Computed fresh on each call from the current summaries, not from the cached
        // columnBoundaries field.
        return this.ComputeColumnBoundaries();
    }

    public bool ConsistentCellCount()
    {
        return this.consistentCellCount;
    }

    public bool UniformRowWidth()
    {
        return this.uniformRowWidth;
    }

    public bool HasMinimumWidth()
    {
        // Before any row is added, minimumWidth is float.MaxValue and the flag is still true, so
        // this returns true on an empty layout.
        return this.minimumWidthConsistent && this.minimumWidth > 0f;
    }

    public bool HasWidthRule()
    {
        return this.widthRule;
    }

    public bool FixedWidthSet()
    {
        return this.fixedWidthSet;
    }

    public bool IsSealed()
    {
        return this.isSealed;
    }

    public LayoutType Layout()
    {
        return this.layout;
    }

    public void SetLayout(LayoutType A_0)
    {
        this.layout = A_0;
    }

    public bool ColumnsFit()
    {
        // The returned sum is discarded; the call goes through Columns() and can trigger a rebuild
        // before the loop reads summaries.
        this.TotalWidth();
        for (int i = 0; i < this.ColumnCount(); i++)
        {
            // PosY holds the largest GetMaximumWidth of the column's cells; the method is true
            // when any column's PosY exceeds the largest row width.
            if (this.Columns()[i].PosY() > this.MinimumRowWidth())
            {
                return true;
            }
        }
        return false;
    }

    public float TotalWidth()
    {
        // Sums PosX over all summaries, so it reflects cell widths only as of the last rebuild.
        return this.SumColumnWidths();
    }

    public float MinimumRowWidth()
    {
        // Returns the largest row width recorded by UpdateRow or FitToWidth.
        return this.minimumRowWidth;
    }

    public float MaximumWidth()
    {
        // Largest sum of cell GetWidth values over all rows.
        return this.MaxRowWidth();
    }

    public int MaxRowCells()
    {
        return this.maxRowCells;
    }

    public LayoutCellCollection GetRow(int A_0)
    {
        // Throws KeyNotFoundException, from the Dictionary indexer, when no row has that key.
        return this.RowAt(A_0);
    }

    /// <summary>
    /// After Dispose the rows and columns fields are null, so methods that read rows cannot be used
    /// again.
    /// </summary>
    public void Dispose()
    {
        if (this.columns != null)
        {
            this.columns.Clear();
            this.columns = null;
        }
        if (this.columnBoundaries != null)
        {
            this.columnBoundaries.Clear();
            this.columnBoundaries = null;
        }
        if (this.rows != null)
        {
            foreach (KeyValuePair<int, LayoutCellCollection> item in this.rows)
            {
                if (item.Value != null)
                {
                    item.Value.Dispose();
                }
            }
            this.rows.Clear();
            this.rows = null;
        }
    }

    /// <summary>
    /// Passes keepWidths true, so widths change only when the summed column widths exceed A_0.
    /// </summary>
    public void ArrangeWidths(float A_0)
    {
        if (this.MergeAllowed())
        {
            this.FitToWidth(A_0, this, true);
        }
    }

    /// <summary>
    /// Gathers per-row offsets from source, then, if source's columns exceed width, picks columns
    /// to shrink and passes them to ShrinkSlots; otherwise, unless keepWidths, rescales every
    /// column proportionally to fill width. Widths are written to this layout while summaries are
    /// read from source.
    /// </summary>
    private float FitToWidth(float width, TableLayout2 source, bool keepWidths)
    {
        // Stays 0 when the columns already fit and keepWidths is true.
        float result = 0f;
        Dictionary<int, LayoutOffset> slots = new Dictionary<int, LayoutOffset>();
        int rowCount = this.RowCount();
        for (int i = 0; i < rowCount; i++)
        {
            // Rows are counted on this layout but read from source, so source must hold keys 0
            // through this.RowCount()-1.
            LayoutCellCollection row = source.rows[i];
            // Only offsets that carry a code, which acts as a column key, take part in shrinking.
            LayoutOffset slot = row.CreateScaledSet(width);
            if (slot.HasCode())
            {
                // Only one slot is kept per key. When two rows give the same key, the slot with
                // the larger OffsetY value wins.
                if (!slots.ContainsKey(slot.Code().Value))
                {
                    slots.Add(slot.Code().Value, slot);
                }
                else
                {
                    LayoutOffset existing = slots[slot.Code().Value];
                    if (existing.OffsetY() < slot.OffsetY())
                    {
                        // Only OffsetY, Ratio and Threshold are copied; the kept slot keeps its
                        // own Bias.
                        existing.OffsetY(slot.OffsetY());
                        existing.Ratio(slot.Ratio());
                        existing.Threshold(slot.Threshold());
                    }
                }
            }
            // Raises source's running largest row width with each row's width.
            source.minimumRowWidth = Math.Max(source.minimumRowWidth, row.GetWidth());
        }
        float total = source.TotalWidth();
        if (total > width)
        {
            List<Column2> list = new List<Column2>();
            list.AddRange(source.Columns());
            // share is the width each column would get in an even split and half is half of it.
            // With width 300 and 4 columns, share is 75 and half 37.5.
            float share = width / list.Count;
            float half = share / 2f;
            float excess = total - width;
            Dictionary<int, LayoutOffset> resolved;
            // Excess up to half (37.5 above) targets only the widest column; up to three halves
            // (112.5) the widest plus later columns wider than share; beyond that every column
            // wider than share.
            if (excess <= half)
            {
                resolved = this.CreateSlots(list);
            }
            else if (excess <= half * 3f)
            {
                resolved = this.CreateSlots(list, share);
            }
            else
            {
                resolved = this.CreateSlots(list, share, true);
            }
            // Row slots whose key is already chosen mark that slot ready; the rest join the chosen
            // set. If no column was chosen, the row slots alone are shrunk.
            if (resolved.Count > 0 || slots.Count > 0)
            {
                List<LayoutOffset> candidates = new List<LayoutOffset>();
                if (resolved.Count > 0)
                {
                    if (slots.Count > 0)
                    {
                        foreach (KeyValuePair<int, LayoutOffset> item in slots)
                        {
                            if (resolved.ContainsKey(item.Key))
                            {
                                resolved[item.Key].IsReady(true);
                            }
                            else
                            {
                                resolved.Add(item.Key, item.Value);
                            }
                        }
                    }
                    candidates.AddRange(resolved.Values);
                }
                else
                {
                    candidates.AddRange(slots.Values);
                }
                // ShrinkSlots writes through this layout's SetColumnWidth, using the slot codes as
                // cell positions.
                this.ShrinkSlots(candidates, excess, share);
                candidates.Clear();
            }
            resolved.Clear();
            list.Clear();
            // The result is source's summed PosX values as read by this call.
            result = source.TotalWidth();
        }
        else if (!keepWidths)
        {
            // When the columns fit and keepWidths is false, every column is scaled to fill width.
            // Example: PosX 50 and 150 with width 400 give 100 and 300.
            result = width;
            float sum = 0f;
            for (int i = 0; i < source.Columns().Count; i++)
            {
                sum += source.Columns()[i].PosX();
            }
            int count = source.ColumnCount();
            for (int i = 0; i < count; i++)
            {
                float columnWidth = source.Columns()[i].PosX() / sum * width;
                // A zero sum yields NaN from 0/0, which is replaced by 0.
                if (float.IsNaN(columnWidth))
                {
                    columnWidth = 0f;
                }
                // Writes at the column's Index value, not at its list position.
                this.SetColumnWidth((ushort)source.Columns()[i].Index(), columnWidth);
            }
        }
        slots.Clear();
        return result;
    }

    /// <summary>
    /// Splits every row into a sub-layout of columns with IsActive set and one of the rest, sizes
    /// the rest first, fits the IsActive columns into what is left, and gives any leftover to the
    /// widest remaining column.
    /// </summary>
    public void LayoutTable(float A_0)
    {
        int index = 0;
        TableLayout2 autoLayout = new TableLayout2();
        TableLayout2 fixedLayout = new TableLayout2();
        foreach (KeyValuePair<int, LayoutCellCollection> item in this.rows)
        {
            // The clones receive cells through AddCell, numbered from zero within each sub-layout.
            LayoutCellCollection autoRow = item.Value.Clone();
            LayoutCellCollection fixedRow = item.Value.Clone();
            int autoCount = 0;
            int fixedCount = 0;
            // Each cell goes to the auto or the non-auto sub-layout by its column's IsActive flag. Both
            // sub-layouts keep the row index.
            for (int i = 0; i < item.Value.GetCount(); i++)
            {
                LayoutGridCell cell = item.Value.GetCell(i);
                // Uses the cell position as the column position, so the summary list must be at
                // least as long as each row.
                if (this.Columns()[i].IsActive())
                {
                    autoRow.AddCell(autoCount, cell);
                    autoCount++;
                }
                else
                {
                    fixedRow.AddCell(fixedCount, cell);
                    fixedCount++;
                }
            }
            // UpdateRow also updates each sub-layout's flags, counts and largest row width.
            autoLayout.UpdateRow(index, autoRow);
            fixedLayout.UpdateRow(index, fixedRow);
            index++;
        }
        // Example: A_0 500, fixed columns sized to 200, IsActive minimum 250. Since 300 exceeds
        // 250 the fixed sizing stays; had it been 260, the fixed columns would be resized from
        // Weight and PosY.
        float fixedWidth = this.AdjustWidth(A_0, AdjustType.AdjustBasedOnCellWidth, fixedLayout);
        float minimum = this.SumMinimumWidths(autoLayout);
        if (A_0 - fixedWidth <= minimum)
        {
            fixedWidth = this.AdjustWidth(A_0, AdjustType.AdjustBasedOnTextWidth, fixedLayout);
        }
        // keepWidths is false, so the IsActive columns either fill A_0 - fixedWidth exactly or are
        // shrunk and report their summed width.
        float autoWidth = this.FitToWidth(A_0 - fixedWidth, autoLayout, false);
        // Any width still unused is added to one column chosen by AdjustBasedOnMaxCellWidth;
        // AdjustWidth returns 0 in that mode, so the return value is not needed.
        if (A_0 - fixedWidth - autoWidth > 0f)
        {
            this.AdjustWidth(A_0 - fixedWidth - autoWidth, AdjustType.AdjustBasedOnMaxCellWidth, fixedLayout);
        }
    }

    /// <summary>
    /// Shrinks or grows the column summaries' PosX values toward A_0, working on columns whose
    /// IsVisible flag is off and only when the summary count equals the largest total span. The
    /// changes stay in the summaries and are not written to cells.
    /// </summary>
    public void ScaleColumns(float A_0)
    {
        int count = this.Columns().Count;
        if (count != this.MaxRowCells())
        {
            // Returns without changes when the summary count differs from the largest total span.
            return;
        }
        List<Column2> equal = new List<Column2>();
        List<Column2> narrower = new List<Column2>();
        List<Column2> wider = new List<Column2>();
        for (int i = 0; i < count; i++)
        {
            Column2 column = this.Columns()[i];
            if (column.IsVisible())
            {
                continue;
            }
            // Columns are grouped by PosX against PosY: above, below or equal.
            if (column.PosX() > column.PosY())
            {
                wider.Add(column);
            }
            else if (column.PosX() < column.PosY())
            {
                narrower.Add(column);
            }
            else
            {
                equal.Add(column);
            }
        }
        float total = this.TotalWidth();
        if (total > A_0)
        {
            float excess = total - A_0;
            if (wider.Count > 0)
            {
                // Order comes from Column2's own comparison; the loop takes columns in that order.
                wider.Sort();
                List<Column2> shrunk = new List<Column2>();
                for (int i = 0; i < wider.Count; i++)
                {
                    Column2 column = wider[i];
                    float floor;
                    // A column may first drop to its Weight width when that lies between its minimum
                    // PosY and its current width. Such columns are remembered so they can later
                    // fall further, to PosY.
                    if (column.PosX() > column.Weight() && column.PosX() > column.PosY() && column.Weight() > column.PosY())
                    {
                        floor = column.Weight();
                        shrunk.Add(column);
                    }
                    else
                    {
                        floor = column.PosY();
                    }
                    // Example: PosX 120, floor 80, excess 30 gives spare 40, so the column ends at
                    // 90 and shrinking stops. With excess 50 it drops to 80 and 10 remains.
                    float spare = column.PosX() - floor;
                    if (spare > excess)
                    {
                        column.PosX(floor + (spare - excess));
                        excess = 0f;
                        break;
                    }
                    column.PosX(floor);
                    excess -= spare;
                }
                // Columns that stopped at Weight in the first pass may now drop further, to PosY.
                if (excess > 0f && shrunk.Count > 0)
                {
                    for (int i = 0; i < shrunk.Count; i++)
                    {
                        Column2 column = shrunk[i];
                        float minimum = column.PosY();
                        float spare = column.PosX() - minimum;
                        if (spare > excess)
                        {
                            column.PosX(minimum + (spare - excess));
                            excess = 0f;
                            break;
                        }
                        column.PosX(minimum);
                        excess -= spare;
                    }
                }
                shrunk.Clear();
                // Whatever is left is taken from every column, including those skipped above, in
                // proportion to PosX. Example: excess 20, total 200, a column of 50 loses 5.
                if (excess > 0f)
                {
                    float current = this.TotalWidth();
                    for (int i = 0; i < count; i++)
                    {
                        Column2 column = this.Columns()[i];
                        column.PosX(column.PosX() - excess * (column.PosX() / current));
                    }
                }
            }
        }
        else
        {
            // This branch also covers a total exactly equal to A_0, where remaining starts at 0.
            float remaining = A_0 - total;
            if (narrower.Count > 0)
            {
                narrower.Sort();
                // Spare room first lifts the columns that sit below their PosY minimum, going
                // through the sorted list from the end.
                for (int i = narrower.Count - 1; i >= 0; i--)
                {
                    Column2 column = narrower[i];
                    // gap is how far the column sits below PosY. Example: PosX 40, PosY 70,
                    // remaining 20 gives PosX 60 and stops.
                    float gap = column.PosY() - column.PosX();
                    if (gap > remaining)
                    {
                        column.PosX(column.PosX() + remaining);
                        remaining = 0f;
                        break;
                    }
                    column.PosX(column.PosY());
                    remaining -= gap;
                }
            }
            if (remaining > 0f)
            {
                // Second stage: columns with PosX below Weight grow toward Weight; the others can
                // only receive the final proportional share.
                ArrayList growable = new ArrayList();
                ArrayList others = new ArrayList();
                for (int i = 0; i < count; i++)
                {
                    Column2 column = this.Columns()[i];
                    if (column.IsVisible())
                    {
                        continue;
                    }
                    if (column.PosX() < column.Weight())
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
                    // Ordered by DistanceComparer; the loop then serves the list from its end.
                    growable.Sort(new DistanceComparer());
                    for (int i = growable.Count - 1; i >= 0; i--)
                    {
                        Column2 column = growable[i] as Column2;
                        // Example: Weight 90, PosX 70, remaining 50 lifts the column to 90 and
                        // leaves 30.
                        float gap = column.Weight() - column.PosX();
                        if (gap > remaining)
                        {
                            column.PosX(column.PosX() + remaining);
                            remaining = 0f;
                            break;
                        }
                        column.PosX(column.Weight());
                        remaining -= gap;
                    }
                }
                if (remaining > 0f)
                {
                    // When columns could grow toward Weight, the rest is shared only among the other
                    // columns, in proportion to their widths. Otherwise it is shared across all
                    // columns.
                    if (growable.Count > 0)
                    {
                        float sum = 0f;
                        for (int i = 0; i < others.Count; i++)
                        {
                            sum += (others[i] as Column2).PosX();
                        }
                        for (int i = 0; i < others.Count; i++)
                        {
                            Column2 column = others[i] as Column2;
                            column.PosX(column.PosX() + remaining * (column.PosX() / sum));
                        }
                    }
                    else
                    {
                        // Example: remaining 30, total 300, a column of 100 gains 10.
                        float current = this.TotalWidth();
                        for (int i = 0; i < count; i++)
                        {
                            Column2 column = this.Columns()[i];
                            column.PosX(column.PosX() + remaining * (column.PosX() / current));
                        }
                    }
                }
                growable.Clear();
            }
        }
        equal.Clear();
        narrower.Clear();
        wider.Clear();
    }

    public bool HasColumnsToFit()
    {
        // HasArrived is not set by BuildColumn; it comes from the Column2 objects themselves.
        int count = this.Columns().Count;
        for (int i = 0; i < count; i++)
        {
            if (this.Columns()[i].HasArrived())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Widens every column with HasArrived set to its PosY and takes the added width evenly from
    /// the other columns, keeping each at or above its PosY. Widths go to cells through
    /// SetColumnWidth, while the summaries' PosX values are read as they stand.
    /// </summary>
    public void AutoFitColumns()
    {
        if (!this.HasColumnsToFit())
        {
            return;
        }
        List<Column2> fitted = new List<Column2>();
        List<Column2> others = new List<Column2>();
        float shrink = 0f;
        for (int i = 0; i < this.Columns().Count; i++)
        {
            Column2 column = this.Columns()[i];
            if (column.HasArrived())
            {
                fitted.Add(column);
            }
            else
            {
                others.Add(column);
            }
        }
        if (fitted.Count > 0)
        {
            float growth = 0f;
            foreach (Column2 column in fitted)
            {
                // The difference is rounded per column. Example: PosY 100.4, PosX 80 adds 20.
                growth += (float)Math.Round(column.PosY() - column.PosX());
                this.SetColumnWidth((ushort)column.Index(), column.PosY());
            }
            // Example: growth 30 over 3 other columns takes 10 from each. With no other columns
            // the float division gives infinity, and the next check skips the loop.
            shrink = growth / others.Count;
        }
        if (others.Count > 0 && shrink != 0f)
        {
            int count = others.Count;
            for (int i = 0; i < count; i++)
            {
                float newWidth = others[i].PosX() - shrink;
                if (newWidth >= others[i].PosY())
                {
                    this.SetColumnWidth((ushort)others[i].Index(), newWidth);
                }
                else
                {
                    // A column that would fall below PosY keeps its width and its share is spread
                    // over the columns after it. Example: shrink 10 with 3 columns; if the first
                    // cannot give, the next two give 15 each.
                    shrink += shrink / (count - (i + 1));
                }
            }
        }
        fitted.Clear();
        others.Clear();
    }

    public void DistributeEvenly(float A_0)
    {
        // Reads pendingColumns as the last rebuild left it, so Columns() must have run first.
        // Example: 90 over 3 pending columns adds 30 to each.
        float share = A_0 / this.pendingColumns.Count;
        for (int i = 0; i < this.pendingColumns.Count; i++)
        {
            // The true flag adds the share to each cell's existing width instead of replacing it.
            this.SetColumnWidth((ushort)this.pendingColumns[i].Index(), share, true);
        }
    }

    /// <summary>
    /// Sets this layout's column widths from A_2's summaries in one of four modes and returns the
    /// summed widths it set or counted. The max-cell-width mode adds nothing to the total and
    /// returns 0.
    /// </summary>
    public float AdjustWidth(float A_0, AdjustType A_1, TableLayout2 A_2)
    {
        float total = 0f;
        float width = 0f;
        // The sum is discarded; the call can rebuild A_2's summaries before they are read.
        A_2.TotalWidth();
        switch (A_1)
        {
            case AdjustType.AdjustBasedOnCellWidth:
                {
                    // Iterates A_2's columns but writes to this layout at each column's Index
                    // value.
                    int count = A_2.ColumnCount();
                    for (int i = 0; i < count; i++)
                    {
                        Column2 column = A_2.Columns()[i];
                        // An auto-width column whose text is narrower than Weight or PosY is sized to
                        // the larger of those two.
                        if (column.IsSelected() && (column.Depth() < column.Weight() || column.Depth() < column.PosY()))
                        {
                            width = column.Weight() > column.PosY() ? column.Weight() : column.PosY();
                        }
                        else
                        {
                            // Example: Depth 0, Scale 50, Weight 40, PosY 60. Scale over Depth
                            // sets 40, Weight over Depth sets 60, and Depth 0 keeps 60. With Depth
                            // 80 and PosY 60 the result is 80.
                            float textWidth = column.Depth();
                            if (column.Scale() > textWidth)
                            {
                                width = column.Weight();
                            }
                            // These checks run in order and a later one overrides an earlier one.
                            // Any non-zero text width finally wins, raised to at least PosY.
                            if (column.Weight() > textWidth)
                            {
                                width = column.PosY();
                            }
                            if (textWidth != 0f)
                            {
                                width = column.PosY() > textWidth ? column.PosY() : textWidth;
                            }
                        }
                        this.SetColumnWidth((ushort)column.Index(), width);
                        total += width;
                    }
                    break;
                }
            case AdjustType.AdjustBasedOnTextWidth:
                {
                    int count = A_2.ColumnCount();
                    for (int i = 0; i < count; i++)
                    {
                        Column2 column = A_2.Columns()[i];
                        // Weight holds the largest cell GetMinimumWidth and PosY the largest
                        // GetMaximumWidth; the larger of the two is used.
                        width = column.Weight() > column.PosY() ? column.Weight() : column.PosY();
                        this.SetColumnWidth((ushort)column.Index(), width);
                        total += width;
                    }
                    break;
                }
            case AdjustType.AdjustBasedOnMaxCellWidth:
                {
                    // The first column seeds the comparison with PosX if marked, else Depth; later
                    // columns win only when unmarked with a larger Depth. Example: unmarked Depths
                    // 50, 90, 70 pick the second column.
                    float widest = A_2.Columns()[0].IsMarked() ? A_2.Columns()[0].PosX() : A_2.Columns()[0].Depth();
                    int widestIndex = 0;
                    for (int i = 1; i < A_2.Columns().Count; i++)
                    {
                        if (A_2.Columns()[i].Depth() > widest && !A_2.Columns()[i].IsMarked())
                        {
                            widest = A_2.Columns()[i].Depth();
                            widestIndex = i;
                        }
                    }
                    // The true flag adds A_0 to the chosen column's cell widths.
                    this.SetColumnWidth((ushort)A_2.Columns()[widestIndex].Index(), A_0, true);
                    break;
                }
            case AdjustType.AdjustBasedOnEmptyCol:
                {
                    int count = A_2.ColumnCount();
                    for (int i = 0; i < count; i++)
                    {
                        Column2 column = A_2.Columns()[i];
                        // Columns whose Weight exceeds Depth, or marked ones, are set to the
                        // larger of Weight and PosY; the others count at their current PosX.
                        if (column.Weight() > column.Depth() || column.IsMarked())
                        {
                            width = Math.Max(column.Weight(), column.PosY());
                            this.SetColumnWidth((ushort)column.Index(), width);
                            total += width;
                        }
                        else
                        {
                            total += column.PosX();
                        }
                    }
                    break;
                }
        }
        return total;
    }

    /// <summary>
    /// Sums the Width values, each column's largest GetMaxWordWidth, for the cell positions present
    /// in the first row that has cells, and returns there. Summaries are indexed by cell position.
    /// </summary>
    private float SumMinimumWidths(TableLayout2 source)
    {
        float total = 0f;
        // The sum is discarded; the call can rebuild source's summaries first.
        source.TotalWidth();
        for (int i = 0; i < source.RowCount(); i++)
        {
            LayoutCellCollection row = source.rows[i];
            int cellCount = row.GetCount();
            for (int j = 0; j < cellCount; j++)
            {
                if (row.ContainsCell(j))
                {
                    total += source.Columns()[j].Width();
                }
            }
            if (row.GetCount() != 0)
            {
                return total;
            }
        }
        return total;
    }

    /// <summary>
    /// Removes excess width from the given slots. Each slot carries its column key as Code, current
    /// width as OffsetY, and Ratio, Threshold and Bias from the column's PosY, Width and Height.
    /// </summary>
    private void ShrinkSlots(List<LayoutOffset> slots, float excess, float share)
    {
        if (slots.Count <= 0)
        {
            return;
        }
        // Small excess is taken in proportion to OffsetY. Example: OffsetY 200 and 100 with excess
        // 30 become 180 and 90.
        if (excess <= share)
        {
            float sum = 0f;
            for (int i = 0; i < slots.Count; i++)
            {
                sum += slots[i].OffsetY();
            }
            for (int i = 0; i < slots.Count; i++)
            {
                LayoutOffset slot = slots[i];
                float newWidth = slot.OffsetY() - excess * (slot.OffsetY() / sum);
                this.SetColumnWidth(slot.Code().Value, newWidth);
            }
            return;
        }
        // Kept aside because the loop below reduces excess; the later pass needs the full amount.
        float remaining = excess;
        // Order comes from LayoutOffset's own comparison.
        slots.Sort();
        float width = 0f;
        float limit = 0f;
        int count = slots.Count;
        // Larger excess is removed in sorted order. Each slot drops to its Ratio value, and the last
        // slot absorbs whatever is left. The loop stops once a slot would fall to its Threshold limit or
        // below.
        for (int i = 0; i < count; i++)
        {
            LayoutOffset slot = slots[i];
            width = 0f;
            if (i == count - 1)
            {
                width = slot.OffsetY() - excess;
            }
            else
            {
                excess -= slot.OffsetY() - slot.Ratio();
                width = slot.Ratio();
            }
            // A break leaves width reduced by Bias and limit set to Threshold, so the check below
            // always holds after a break.
            if (width - slot.Bias <= slot.Threshold())
            {
                width -= slot.Bias;
                limit = slot.Threshold();
                break;
            }
            this.SetColumnWidth(slot.Code().Value, width);
        }
        // Once a limit is hit, slots whose Ratio is at most a share are pinned to it. The other
        // slots are scaled by one common ratio, so their Ratio values together cover what still has
        // to go.
        if (width <= limit)
        {
            List<LayoutOffset> flexible = new List<LayoutOffset>();
            float minimumSum = 0f;
            float widthSum = 0f;
            for (int i = 0; i < slots.Count; i++)
            {
                LayoutOffset slot = slots[i];
                // Slots whose Ratio is at most share are pinned to Ratio, and what they give up is
                // taken off remaining.
                if (slot.Ratio() <= share)
                {
                    remaining -= slot.OffsetY() - slot.Ratio();
                    this.SetColumnWidth(slot.Code().Value, slot.Ratio());
                }
                else
                {
                    minimumSum += slot.Ratio();
                    widthSum += slot.OffsetY();
                    flexible.Add(slot);
                }
            }
            if (flexible.Count > 0)
            {
                // Example: flexible Ratios sum 200, their OffsetY sum 260, remaining 100. Dropping
                // to Ratio already frees 60, so 40 more must go: ratio (200 - 40) / 200 = 0.8, and
                // each flexible slot gets 0.8 times its Ratio.
                float ratio = (minimumSum - (remaining - (widthSum - minimumSum))) / minimumSum;
                for (int i = 0; i < flexible.Count; i++)
                {
                    LayoutOffset slot = flexible[i];
                    this.SetColumnWidth(slot.Code().Value, slot.Ratio() * ratio);
                }
            }
        }
    }

    /// <summary>
    /// Picks the column with the largest PosX; on ties the first one stays because the test is
    /// strict. The slot is keyed by the column's Index value.
    /// </summary>
    private Dictionary<int, LayoutOffset> CreateSlots(List<Column2> A_0)
    {
        LayoutOffset widest = new LayoutOffset();
        for (int i = 0; i < A_0.Count; i++)
        {
            if (!widest.HasCode() || widest.OffsetY() < A_0[i].PosX())
            {
                widest.Code(new ushort?((ushort)A_0[i].Index()));
                widest.OffsetY(A_0[i].PosX());
                widest.Ratio(A_0[i].PosY());
                widest.Threshold(A_0[i].Width());
                widest.Bias = A_0[i].Height();
            }
        }
        Dictionary<int, LayoutOffset> result = new Dictionary<int, LayoutOffset>();
        if (widest.HasCode())
        {
            result.Add(widest.Code().Value, widest);
        }
        return result;
    }

    /// <summary>
    /// Picks the widest column as above but keyed by list position, then adds every later position
    /// whose PosX exceeds A_1. Example: PosX 40, 120, 90, 30 with A_1 75 give keys 1 and 2; columns
    /// before the widest are never added.
    /// </summary>
    private Dictionary<int, LayoutOffset> CreateSlots(List<Column2> A_0, float A_1)
    {
        LayoutOffset widest = new LayoutOffset();
        for (int i = 0; i < A_0.Count; i++)
        {
            if (!widest.HasCode() || widest.OffsetY() < A_0[i].PosX())
            {
                widest.Code(new ushort?((ushort)i));
                widest.OffsetY(A_0[i].PosX());
                widest.Ratio(A_0[i].PosY());
                widest.Threshold(A_0[i].Width());
                widest.Bias = A_0[i].Height();
            }
        }
        Dictionary<int, LayoutOffset> result = new Dictionary<int, LayoutOffset>();
        if (!widest.HasCode())
        {
            return result;
        }
        result.Add(widest.Code().Value, widest);
        for (int i = widest.Code().Value + 1; i < A_0.Count; i++)
        {
            if (A_0[i].PosX() > A_1)
            {
                LayoutOffset slot = new LayoutOffset();
                slot.Code(new ushort?((ushort)i));
                slot.OffsetY(A_0[i].PosX());
                slot.Ratio(A_0[i].PosY());
                slot.Threshold(A_0[i].Width());
                slot.Bias = A_0[i].Height();
                result.Add(slot.Code().Value, slot);
            }
        }
        return result;
    }

    /// <summary>
    /// With A_2 true every column wider than A_1 becomes a slot, keyed by list position; with false
    /// the two-argument form is used.
    /// </summary>
    private Dictionary<int, LayoutOffset> CreateSlots(List<Column2> A_0, float A_1, bool A_2)
    {
        if (!A_2)
        {
            return this.CreateSlots(A_0, A_1);
        }
        Dictionary<int, LayoutOffset> result = new Dictionary<int, LayoutOffset>();
        for (int i = 0; i < A_0.Count; i++)
        {
            if (A_0[i].PosX() > A_1)
            {
                LayoutOffset slot = new LayoutOffset();
                slot.Code(new ushort?((ushort)i));
                slot.OffsetY(A_0[i].PosX());
                slot.Ratio(A_0[i].PosY());
                slot.Threshold(A_0[i].Width());
                slot.Bias = A_0[i].Height();
                result.Add(slot.Code().Value, slot);
            }
        }
        return result;
    }

    public void RefreshLayout()
    {
        // Runs only when every row reported GetSpanning and some row reported GetFixed.
        if (this.WidthSpecified() && this.IsSealed())
        {
            this.RebuildColumnLayout();
        }
    }

    /// <summary>
    /// Applies the same widen-and-take-back steps as AutoFitColumns, over the first ColumnCount
    /// summaries and only on a sealed layout.
    /// </summary>
    public void RebuildColumnLayout()
    {
        if (!this.IsSealed())
        {
            return;
        }
        List<Column2> fitted = new List<Column2>();
        List<Column2> others = new List<Column2>();
        int count = this.ColumnCount();
        float shrink = 0f;
        for (int i = 0; i < count; i++)
        {
            Column2 column = this.Columns()[i];
            if (column.HasArrived())
            {
                fitted.Add(column);
            }
            else
            {
                others.Add(column);
            }
        }
        if (fitted.Count > 0)
        {
            float growth = 0f;
            foreach (Column2 column in fitted)
            {
                growth += (float)Math.Round(column.PosY() - column.PosX());
                this.SetColumnWidth((ushort)column.Index(), column.PosY());
            }
            // Example: growth 24 over 4 other columns takes 6 from each.
            shrink = growth / others.Count;
        }
        if (others.Count > 0 && shrink != 0f)
        {
            int otherCount = others.Count;
            for (int i = 0; i < otherCount; i++)
            {
                float newWidth = others[i].PosX() - shrink;
                if (newWidth >= others[i].PosY())
                {
                    this.SetColumnWidth((ushort)others[i].Index(), newWidth);
                }
                else
                {
                    // A column that would drop below PosY keeps its width and its share moves to
                    // the columns after it.
                    shrink += shrink / (otherCount - (i + 1));
                }
            }
        }
        fitted.Clear();
        others.Clear();
    }

    /// <summary>
    /// Disposes each row collection but leaves the entries in the dictionary.
    /// </summary>
    public void ReleaseRows(bool A_0)
    {
        foreach (KeyValuePair<int, LayoutCellCollection> item in this.rows)
        {
            item.Value.Dispose();
        }
    }

    /// <summary>
    /// Passes both values to ScaleCells of every row, in key order 0 to Count-1.
    /// </summary>
    public void SetRowWidth(float A_0, float A_1)
    {
        int count = this.RowCount();
        for (int i = 0; i < count; i++)
        {
            LayoutCellCollection row = this.rows[i];
            row.ScaleCells(A_0, A_1);
        }
    }

    /// <summary>
    /// Sets each cell's scale to the width its span covers in the cell-layout boundaries;
    /// GetColumnBoundaries is recomputed for every cell.
    /// </summary>
    public void ResolveRows()
    {
        for (int i = 0; i < this.rows.Count; i++)
        {
            LayoutCellCollection row = this.rows[i];
            int cellCount = row.GetCount();
            for (int j = 0; j < cellCount; j++)
            {
                LayoutGridCell cell = row.GetCell(j);
                cell.SetScale(this.SpanWidth(j, cell));
            }
        }
    }

    /// <summary>
    /// Builds running sums of the summaries' PosX, rounded to 2 places, starting at 0, so the list
    /// has one more entry than columns. Negative widths count as 1. Example: PosX 50, -2, 30.25
    /// give 0, 50, 51, 81.25.
    /// </summary>
    private ArrayList ComputeColumnBoundaries()
    {
        ArrayList arrayList = new ArrayList();
        float num = 0f;
        arrayList.Add(num);
        foreach (Column2 item in this.Columns())
        {
            float num2 = item.PosX() >= 0f ? item.PosX() : 1f;
            float d = num2;
            num = (float)Math.Round(num + d, 2);
            arrayList.Add(num);
        }
        arrayList.Sort();
        return arrayList;
    }

    /// <summary>
    /// Builds running sums of cell layout widths per row, each row restarting at 0, rounded to 4
    /// places, with duplicates dropped and the result sorted. Example: rows 100,100 and 50,150 give
    /// 0, 50, 100, 200.
    /// </summary>
    internal ArrayList GetColumnBoundaries()
    {
        ArrayList arrayList = new ArrayList();
        float num = 0f;
        arrayList.Add(num);
        int index = 0;
        for (int count = this.rows.Count; index < count; ++index)
        {
            LayoutCellCollection row = this.rows[index];
            for (int index2 = 0; index2 < row.GetCount(); ++index2)
            {
                num = (float)Math.Round(num + row.FindCell(index2).GetLayoutWidth(), 4);
                if (!arrayList.Contains(num))
                    arrayList.Add(num);
            }
            num = 0.0f;
        }
        arrayList.Sort();
        return arrayList;
    }

    public void CacheBoundaries()
    {
        this.columnBoundaries = this.ComputeColumnBoundaries();
    }

    public LayoutCellCollection RowAt(int A_0)
    {
        // Throws KeyNotFoundException, from the Dictionary indexer, when the key is absent.
        return this.rows[A_0];
    }

    public float GetColumnWidth(int A_0)
    {
        // The sum is discarded; the call can rebuild the summaries before they are read.
        this.TotalWidth();
        float width = 0f;
        // When the summaries cover every span, the column's PosX is returned directly; otherwise
        // the cells are scanned.
        if (this.Columns().Count > A_0 && this.Columns().Count == this.maxRowCells)
        {
            return this.Columns()[A_0].PosX();
        }
        foreach (KeyValuePair<int, LayoutCellCollection> item in this.rows)
        {
            if (!item.Value.ContainsCell(A_0))
            {
                continue;
            }
            LayoutGridCell cell = item.Value.FindCell(A_0);
            // Merged, multi-span and vertically continued cells are left out, so only single cells
            // set the width.
            if (cell.GetHorizontalMerge() != CellMerge.None || cell.GetSpan() != 1 || cell.GetVerticalMerge() == CellMerge.Continue)
            {
                continue;
            }
            if (cell.GetWidth() != 0f)
            {
                // An explicit width wins; auto or unspecified cells use the larger of their
                // minimum and maximum widths, and other cells their minimum width.
                width = Math.Max(width, cell.GetWidth());
            }
            else if (cell.GetWidthType() == FtsWidth.Auto || cell.GetWidthType() == FtsWidth.None)
            {
                width = Math.Max(width, Math.Max(cell.GetMinimumWidth(), cell.GetMaximumWidth()));
            }
            else
            {
                width = Math.Max(width, cell.GetMinimumWidth());
            }
        }
        return width;
    }

    /// <summary>
    /// Folds every row's cell at column A_0 into one summary. Cells go to separate accumulators by
    /// merge state, and plain cells take priority over merge-start cells, which take priority over
    /// merge-continue cells.
    /// </summary>
    private Column2 BuildColumn(int A_0)
    {
        Column2 column = new Column2();
        Column2 startColumn = new Column2();
        Column2 continueColumn = new Column2();
        Column2 spanColumn = new Column2();
        bool noRelativeWidth = true;
        bool flagged = false;
        bool noSpacing = true;
        bool marked = false;
        bool? autoWidth = null;
        foreach (KeyValuePair<int, LayoutCellCollection> item in this.rows)
        {
            if (!item.Value.ContainsCell(A_0))
            {
                continue;
            }
            int cellIndex = 0;
            int position = 0;
            // Without spans, or at column 0, the cell index equals the column. Otherwise spans are
            // summed until they reach A_0. Example: spans 2, 1, 1 map column 2 to cell 1; column 1
            // is never reached exactly.
            if (item.Value.GetTotalSpan() == item.Value.GetCount() || A_0 == 0)
            {
                cellIndex = A_0;
            }
            else
            {
                for (int i = 1; i <= A_0; i++)
                {
                    position += item.Value.GetCell(i - 1).GetSpan();
                    if (position == A_0)
                    {
                        cellIndex = i;
                        break;
                    }
                }
            }
            // Rows with no cell starting exactly at this column are skipped.
            if (cellIndex != A_0 && cellIndex == 0)
            {
                continue;
            }
            LayoutGridCell cell = item.Value.FindCell(cellIndex);
            // The flags are read before continued cells are skipped, so vertically continued cells
            // still set them.
            if (cell.IsTopEdge())
            {
                flagged = true;
            }
            if (cell.GetContentWidth() != 0f)
            {
                noSpacing = false;
            }
            if (cell.IsFixed())
            {
                marked = true;
            }
            if (cell.GetWidthType() == FtsWidth.Point || cell.GetWidthType() == FtsWidth.Percentage)
            {
                noRelativeWidth = false;
            }
            if (cell.GetVerticalMerge() == CellMerge.Continue)
            {
                continue;
            }
            // Single-span cells go to an accumulator chosen by horizontal merge, continued cells
            // with span below 1 to the continue accumulator, and multi-span merge-start cells only
            // to spanColumn.
            if (cell.GetSpan() == 1)
            {
                switch (cell.GetHorizontalMerge())
                {
                    case CellMerge.None:
                        this.MergeCellWidth(cell, ref column, ref autoWidth);
                        break;
                    case CellMerge.Start:
                        this.MergeCellWidth(cell, ref startColumn, ref autoWidth);
                        break;
                    case CellMerge.Continue:
                        this.MergeCellWidth(cell, ref continueColumn, ref autoWidth);
                        break;
                }
            }
            else if (cell.IsContinued() && cell.GetSpan() < 1)
            {
                this.MergeCellWidth(cell, ref continueColumn, ref autoWidth);
            }
            else if (cell.GetSpan() > 1 && cell.GetHorizontalMerge() == CellMerge.Start)
            {
                this.MergeCellWidth(cell, ref spanColumn, ref autoWidth);
            }
        }
        // When plain cells gave no positive width, the merge-start accumulator's width replaces it
        // and every other value takes the larger of the two.
        if (column.PosX() <= 0f)
        {
            column.PosX(startColumn.PosX());
            column.PosY(Math.Max(column.PosY(), startColumn.PosY()));
            column.Width(Math.Max(column.Width(), startColumn.Width()));
            column.Height(Math.Max(column.Height(), startColumn.Height()));
            column.Depth(Math.Max(column.Depth(), startColumn.Depth()));
            column.Weight(Math.Max(column.Weight(), startColumn.Weight()));
            column.Scale(Math.Max(column.Scale(), startColumn.Scale()));
            if (column.Index() == 0 && startColumn.Index() > 0)
            {
                column.Index(startColumn.Index());
            }
        }
        if (column.PosX() <= 0f)
        {
            column.PosX(continueColumn.PosX());
            column.PosY(Math.Max(column.PosY(), continueColumn.PosY()));
            column.Width(Math.Max(column.Width(), continueColumn.Width()));
            column.Height(Math.Max(column.Height(), continueColumn.Height()));
            column.Depth(Math.Max(column.Depth(), continueColumn.Depth()));
            column.Weight(Math.Max(column.Weight(), continueColumn.Weight()));
            column.Scale(Math.Max(column.Scale(), continueColumn.Scale()));
            if (column.Index() == 0 && continueColumn.Index() > 0)
            {
                column.Index(continueColumn.Index());
            }
        }
        // spanColumn supplies only an Index value; its widths are never copied.
        if (column.PosX() <= 0f && column.Index() == 0 && spanColumn.Index() > 0)
        {
            column.Index(spanColumn.Index());
        }
        // IsActive means no Point or Percentage cell, IsSelected some IsTopEdge cell, IsMarked all
        // content widths zero, and IsPaused some IsFixed cell.
        column.IsActive(noRelativeWidth);
        column.IsSelected(flagged);
        column.IsMarked(noSpacing);
        column.IsPaused(marked);
        return column;
    }

    /// <summary>
    /// Maps column A_0 to a cell index the same way BuildColumn does and returns the first row's
    /// cell there whose span equals A_1, or null.
    /// </summary>
    private LayoutGridCell FindSpanningCell(int A_0, int A_1)
    {
        foreach (KeyValuePair<int, LayoutCellCollection> item in this.rows)
        {
            if (!item.Value.ContainsCell(A_0))
            {
                continue;
            }
            int cellIndex = 0;
            int position = 0;
            if (item.Value.GetTotalSpan() == item.Value.GetCount() || A_0 == 0)
            {
                cellIndex = A_0;
            }
            else
            {
                for (int i = 1; i <= A_0; i++)
                {
                    position += item.Value.GetCell(i - 1).GetSpan();
                    if (position == A_0)
                    {
                        cellIndex = i;
                        break;
                    }
                }
            }
            if (cellIndex != A_0 && cellIndex == 0)
            {
                continue;
            }
            LayoutGridCell cell = item.Value.FindCell(cellIndex);
            if (cell.GetSpan() == A_1)
            {
                return cell;
            }
        }
        return null;
    }

    /// <summary>
    /// A_2 records the width kind seen so far: null for none, true after an auto cell set the
    /// width, false after a Point or Percentage cell. Example: auto content 80 sets 80; a Point
    /// cell of 60 then sets 60; a later auto cell of 100 keeps 60.
    /// </summary>
    private void MergeCellWidth(LayoutGridCell A_0, ref Column2 A_1, ref bool? A_2)
    {
        if (A_0 == null)
        {
            return;
        }
        // Overwritten by every merged cell, so the last merged cell's column index remains.
        A_1.Index(A_0.GetColumnIndex());
        bool autoCandidate = A_0.GetWidth() == 0f && (A_0.GetWidthType() == FtsWidth.Auto || A_0.GetWidthType() == FtsWidth.None);
        if (autoCandidate && (!A_2.HasValue || A_2.Value))
        {
            float contentWidth = Math.Max(A_0.GetMinimumWidth(), A_0.GetMaximumWidth());
            if (A_1.PosX() < contentWidth)
            {
                A_1.PosX(contentWidth);
                A_2 = true;
            }
        }
        else if (A_0.GetWidthType() == FtsWidth.Point || A_0.GetWidthType() == FtsWidth.Percentage)
        {
            if (!A_2.HasValue || A_2.Value)
            {
                // The first Point or Percentage cell replaces an auto-derived width; later ones
                // only raise it.
                A_1.PosX(A_0.GetWidth());
            }
            else
            {
                A_1.PosX(Math.Max(A_1.PosX(), A_0.GetWidth()));
            }
            A_2 = false;
        }
        else
        {
            A_1.PosX(Math.Max(A_1.PosX(), A_0.GetWidth()));
        }
        // These maxima accumulate from every merged cell whatever width kind it had.
        A_1.PosY(Math.Max(A_1.PosY(), A_0.GetMaximumWidth()));
        A_1.Width(Math.Max(A_1.Width(), A_0.GetMaxWordWidth()));
        A_1.Height(Math.Max(A_1.Height(), A_0.GetMargins()));
        A_1.Depth(Math.Max(A_1.Depth(), A_0.GetPreferredWidth()));
        A_1.Weight(Math.Max(A_1.Weight(), A_0.GetMinimumWidth()));
        A_1.Scale(Math.Max(A_1.Scale(), A_0.GetContentWidth()));
    }

    internal void LayoutWidth(float A_0)
    {
        this.LayoutCells(A_0, true);
    }

    /// <summary>
    /// Repairs collapsed summaries, those with PosX below 0.3, by deriving their width from a cell
    /// that spans from an earlier column through this one. Only the summaries' PosX changes.
    /// </summary>
    internal void LayoutCells(float A_0, bool A_1)
    {
        if (!this.HasNarrowColumn())
        {
            return;
        }
        this.TotalWidth();
        List<Column2> list = new List<Column2>();
        int count = this.Columns().Count;
        for (int i = 0; i < count; i++)
        {
            Column2 column = this.Columns()[i];
            // Columns narrower than 0.3 count as collapsed. In fixed layout every such column is
            // repaired. In auto-fit only those whose IsVisible flag is off are repaired.
            if ((this.Layout() == LayoutType.Fixed || (!column.IsVisible() && this.Layout() == LayoutType.AutoFit)) && column.PosX() < 0.3f)
            {
                list.Add(column);
            }
        }
        for (int i = 0; i < list.Count; i++)
        {
            Column2 column = list[i];
            int index = column.Index();
            // Column 0 has no earlier columns to span from.
            if (index <= 0)
            {
                continue;
            }
            float preceding = 0f;
            int span = 2;
            // span starts at 2 and grows as the walk moves left, so each step looks for a cell
            // that starts at j and ends exactly at this column.
            for (int j = index - 1; j >= 0; j--, span++)
            {
                preceding += this.Columns()[j].PosX();
                LayoutGridCell cell = this.FindSpanningCell(j, span);
                if (cell == null)
                {
                    continue;
                }
                // This column's width is the spanning cell's width less the widths already taken
                // by the columns it covers. Example: a span of 120 over a preceding 80 leaves 40.
                // If the result is negative, the cell's GetMargins value is used.
                float width = (cell.GetPreferredWidth() == 0f ? cell.GetWidth() : cell.GetPreferredWidth()) - preceding;
                column.PosX(width >= 0f ? width : cell.GetMargins());
                break;
            }
        }
        list.Clear();
    }

    private bool HasNarrowColumn()
    {
        int count = this.Columns().Count;
        for (int i = 0; i < count; i++)
        {
            Column2 column = this.Columns()[i];
            if (column.PosX() < 0.3f && (this.Layout() == LayoutType.Fixed || (!column.IsVisible() && this.Layout() == LayoutType.AutoFit)))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Sets spans for rows whose cells are wider than one column, using the summaries' boundaries.
    /// Runs only when all rows share one width but their cell counts differ.
    /// </summary>
    public void ApplyRowSpans()
    {
        if (!this.uniformRowWidth || this.consistentCellCount)
        {
            return;
        }
        ArrayList arrayList = this.ComputeColumnBoundaries();
        int count = arrayList.Count;
        if (count <= this.ColumnCount())
        {
            return;
        }
        for (int j = 0; j < this.rows.Count; j++)
        {
            LayoutCellCollection row = this.rows[j];
            int num2 = 0;
            int num3 = 0;
            int num4 = row.GetCount();
            while (num3 < num4)
            {
                LayoutGridCell cell = row.FindCell(num3);
                // Each cell starts at its position plus the extra columns taken by earlier spans
                // in this row.
                int num6 = num3 + num2;
                int num7 = num6;
                float num5 = (float)arrayList[num6];
                // Walks boundaries until the distance from the cell's start equals its width at 2
                // places. Example: boundaries 0, 50, 100, 150 and a cell of 100 at the start give
                // span 2, and the next cell starts one boundary later.
                while (num7 < count && Math.Round((float)arrayList[num7] - num5, 2) != Math.Round(cell.GetWidth(), 2))
                {
                    num7++;
                }
                int num9 = num7 - num6;
                if (num9 > 1)
                {
                    cell.SetSpan(num9);
                    num2 += num9 - 1;
                }
                num3++;
            }
        }
    }

    public float GetSpanWidth(int A_0, LayoutGridCell A_1)
    {
        ArrayList arrayList = this.ComputeColumnBoundaries();
        int num = arrayList.Count;
        // Returns the distance between the boundaries the span covers; when the span runs past the
        // list, the cell's own width is returned.
        if (A_0 + A_1.GetSpan() < num)
        {
            return (float)arrayList[A_0 + A_1.GetSpan()] - (float)arrayList[A_0];
        }
        return A_1.GetWidth();
    }

    public float SpanWidth(int A_0, LayoutGridCell A_1)
    {
        ArrayList arrayList = this.GetColumnBoundaries();
        int num = arrayList.Count;
        // Same as GetSpanWidth, but over cell-layout boundaries rounded to 4 places, falling back
        // to GetLayoutWidth.
        if (A_0 + A_1.GetSpan() < num)
        {
            return (float)Math.Round((float)arrayList[A_0 + A_1.GetSpan()] - (float)arrayList[A_0], 4);
        }
        return A_1.GetLayoutWidth();
    }

    private float SumColumnWidths()
    {
        float num = 0f;
        foreach (Column2 item in this.Columns())
        {
            num += item.PosX();
        }
        return num;
    }

    private void RebuildColumns()
    {
        // pendingColumns is refilled alongside, so both lists always come from the same rebuild.
        this.columns.Clear();
        this.pendingColumns.Clear();
        // One summary per column up to the largest cell count, not the largest total span.
        for (int i = 0; i < this.ColumnCount(); i++)
        {
            Column2 column = this.BuildColumn(i);
            this.columns.Add(column);
            if (column.IsMarked())
            {
                this.pendingColumns.Add(column);
            }
        }
    }

    public float MaxRowWidth()
    {
        float result = 0f;
        foreach (KeyValuePair<int, LayoutCellCollection> item in this.rows)
        {
            float num = 0f;
            for (int i = 0; i < item.Value.GetCount(); i++)
            {
                num += item.Value.GetCell(i).GetWidth();
            }
            result = Math.Max(result, num);
        }
        return result;
    }

    public void ApplyRow(LayoutCellCollection A_0, Dictionary<int, LayoutCellCollection> A_1)
    {
        // For each vertically continued cell, copies width data from the nearest earlier row whose
        // cell at the same position is not itself a continuation. position is the running span
        // total including the current cell.
        int position = 0;
        int cellCount = A_0.GetCount();
        for (int i = 0; i < cellCount; i++)
        {
            LayoutGridCell cell = A_0.GetCell(i);
            // Cells with negative span are skipped and do not advance position.
            if (cell.GetSpan() < 0)
            {
                continue;
            }
            position += cell.GetSpan();
            if (cell.GetVerticalMerge() != CellMerge.Continue)
            {
                continue;
            }
            // A_1 is read by keys Count-1 down to 0, so it must hold exactly those keys; the
            // search goes upward from the latest row.
            for (int j = A_1.Count - 1; j >= 0; j--)
            {
                LayoutGridCell above = A_1[j].FindCellByColumn(position);
                if (above.GetVerticalMerge() == CellMerge.Continue)
                {
                    continue;
                }
                // A percentage cell above a non-percentage cell passes only its layout width as
                // scale, margins, type and word width; otherwise the full width set, span
                // included, is copied.
                if (above.GetWidthType() == FtsWidth.Percentage && cell.GetWidthType() != FtsWidth.Percentage)
                {
                    cell.SetScale(above.GetLayoutWidth());
                    cell.SetMargins(above.GetMargins());
                    cell.SetWidthType(above.GetWidthType());
                    cell.SetMaxWordWidth(above.GetMaxWordWidth());
                }
                else
                {
                    cell.SetWidth(above.GetWidth());
                    cell.SetMinimumWidth(above.GetMinimumWidth());
                    cell.SetMaximumWidth(above.GetMaximumWidth());
                    cell.SetMargins(above.GetMargins());
                    cell.SetSpan(above.GetSpan());
                    cell.SetWidthType(above.GetWidthType());
                    cell.SetMaxWordWidth(above.GetMaxWordWidth());
                }
                break;
            }
        }
    }

    public void UpdateRow(int A_0, LayoutCellCollection A_1)
    {
        // Runs against the rows added so far, before this row joins them, so the cells above are
        // already present.
        if (A_1.GetRightEdge())
        {
            this.ApplyRow(A_1, this.rows);
        }
        if (this.minimumRowWidth > 0f && this.uniformRowWidth)
        {
            // Compares against the largest width before this row is counted. Example: widths 100,
            // 100, 120 turn the flag false at the third row.
            this.uniformRowWidth = this.minimumRowWidth == A_1.GetWidth();
        }
        // fixedWidthSet ends up true only while the running minimum and the newest row's GetWidth are
        // both zero.
        this.fixedWidthSet = this.minimumRowWidth == 0f && A_1.GetWidth() == 0f;
        this.minimumRowWidth = Math.Max(this.minimumRowWidth, A_1.GetWidth());
        if (this.ColumnCount() > 0 && this.consistentCellCount)
        {
            this.consistentCellCount = this.ColumnCount() == A_1.GetCount();
        }
        // columnCount keeps the largest GetCount seen across rows. consistentCellCount turns false as
        // soon as a row differs from it.
        this.columnCount = (ushort)Math.Max(this.ColumnCount(), A_1.GetCount());
        // Once set, isSealed stays true for later rows.
        if (!this.isSealed && A_1.GetFixed())
        {
            this.isSealed = true;
        }
        if (this.widthRule && this.maxRowCells > 0 && this.maxRowCells != A_1.GetTotalSpan())
        {
            this.widthRule = false;
        }
        // maxRowCells is raised only after the comparison above has used the previous value.
        this.maxRowCells = (ushort)Math.Max(this.maxRowCells, A_1.GetTotalSpan());
        float rowMinimum = A_1.GetRoundedWidth();
        if (this.minimumWidth == float.MaxValue)
        {
            this.minimumWidth = rowMinimum;
        }
        // The first row seeds minimumWidth, and rows whose rounded width is 1 never break
        // consistency.
        if (this.minimumWidth != rowMinimum && rowMinimum != 1f)
        {
            this.minimumWidthConsistent = false;
        }
        if (this.widthSpecified && !A_1.GetSpanning())
        {
            this.widthSpecified = false;
        }
        if (this.mergeAllowed && !A_1.GetAutoWidth())
        {
            this.mergeAllowed = false;
        }
        if (this.splitAllowed && !A_1.GetEmptyCell())
        {
            this.splitAllowed = false;
        }
        if (!this.allowAutoFit && A_1.GetNoWrap())
        {
            this.allowAutoFit = true;
        }
        // Dictionary.Add throws ArgumentException on a duplicate key, after the flags above have
        // already been updated.
        this.rows.Add(A_0, A_1);
    }

    /// <summary>
    /// Adjust cell width
    /// </summary>
    private void SetColumnWidth(ushort A_0, float A_1)
    {
        // Replaces the width of the cell at position A_0 in every row.
        this.SetColumnWidth(A_0, A_1, false);
    }

    /// <summary>
    /// Writes to the cell at position A_0 in every row long enough to have one; A_2 true adds A_1
    /// to the cell's width instead of replacing it. The Column2 summaries are not updated; they
    /// change only when Columns() rebuilds.
    /// </summary>
    private void SetColumnWidth(ushort A_0, float A_1, bool A_2)
    {
        int count = this.rows.Count;
        for (int i = 0; i < count; i++)
        {
            LayoutCellCollection row = this.rows[i];
            if (A_0 >= row.GetCount())
            {
                continue;
            }
            if (A_2)
            {
                LayoutGridCell cell = row.GetCell(A_0);
                cell.SetWidth(cell.GetWidth() + A_1);
            }
            else
            {
                row.GetCell(A_0).SetWidth(A_1);
            }
        }
    }
}
