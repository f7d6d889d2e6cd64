using System;
using System.Collections;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using Spire.Layouting;

[global::System.Reflection.DefaultMember("Item")]
internal class TableLayout2 : IDisposable
{
    private List<Column2> columns = new List<Column2>();

    private List<Column2> pendingColumns = new List<Column2>();

    private bool uniformRowWidth = true;

    private bool consistentCellCount = true;

    private bool minimumWidthConsistent = true;

    private bool fixedWidthSet;

    private bool widthRule = true;

    private bool widthSpecified = true;

    private bool mergeAllowed = true;

    private bool splitAllowed = true;

    private Dictionary<int, CellGrid> rows;

    private bool allowAutoFit;

    private float minimumRowWidth;

    internal float minimumWidth = float.MaxValue;

    private ushort columnCount;

    private bool isSealed;

    private ushort maxRowCells;

    internal ArrayList columnBoundaries = new ArrayList();

    internal bool needsRelayout;

    private LayoutType layout = LayoutType.AutoFit;

    public TableLayout2()
    {
        this.rows = new Dictionary<int, CellGrid>();
    }

    internal List<Column2> Columns()
    {
        if (this.columns == null)
        {
            this.columns = new List<Column2>();
        }
        // Columns are rebuilt lazily when none exist, when fewer exist than the widest row's cell
        // count, or when a relayout was requested.
        if (this.columns.Count <= 0 || this.columns.Count < this.maxRowCells || this.needsRelayout)
        {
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
        for (int i = 0; i < this.Columns().Count; i++)
        {
            if (!this.Columns()[i].qiy() && this.Columns()[i].qjj())
            {
                return true;
            }
        }
        return false;
    }

    public bool HasPendingColumn()
    {
        for (int i = 0; i < this.Columns().Count; i++)
        {
            if (!this.Columns()[i].qiy() && this.Columns()[i].qjl())
            {
                return true;
            }
        }
        return false;
    }

    public ArrayList ColumnBoundaries()
    {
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
        this.TotalWidth();
        for (int i = 0; i < this.ColumnCount(); i++)
        {
            if (this.Columns()[i].qjf() > this.MinimumRowWidth())
            {
                return true;
            }
        }
        return false;
    }

    public float TotalWidth()
    {
        return this.SumColumnWidths();
    }

    public float MinimumRowWidth()
    {
        return this.minimumRowWidth;
    }

    public float MaximumWidth()
    {
        return this.MaxRowWidth();
    }

    public int MaxRowCells()
    {
        return this.maxRowCells;
    }

    public CellGrid GetRow(int A_0)
    {
        return this.RowAt(A_0);
    }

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
            foreach (KeyValuePair<int, CellGrid> item in this.rows)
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

    public void ArrangeWidths(float A_0)
    {
        if (this.MergeAllowed())
        {
            this.FitToWidth(A_0, this, true);
        }
    }

    private float FitToWidth(float width, TableLayout2 source, bool keepWidths)
    {
        float result = 0f;
        Dictionary<int, Slot> slots = new Dictionary<int, Slot>();
        int rowCount = this.RowCount();
        for (int i = 0; i < rowCount; i++)
        {
            CellGrid row = source.rows[i];
            Slot slot = row.qgl(width);
            if (slot.qkd())
            {
                // Only one slot is kept per key. When two rows give the same key, the slot with
                // the larger qjx value wins.
                if (!slots.ContainsKey(slot.qkb().Value))
                {
                    slots.Add(slot.qkb().Value, slot);
                }
                else
                {
                    Slot existing = slots[slot.qkb().Value];
                    if (existing.qjx() < slot.qjx())
                    {
                        existing.qjy(slot.qjx());
                        existing.qjx(slot.qjz());
                        existing.qkb(slot.qka());
                    }
                }
            }
            // Tracks the largest row minimum seen in this pass on the layout being fitted.
            source.minimumRowWidth = Math.Max(source.minimumRowWidth, row.qgh());
        }
        float total = source.TotalWidth();
        if (total > width)
        {
            List<Column2> list = new List<Column2>();
            list.AddRange(source.Columns());
            // The overrun is judged against an even share per column. Within half a share, only
            // the widest column shrinks. Within one and a half shares, the widest column and the
            // wide ones after it shrink. Beyond that, every column wider than a share shrinks.
            // Example: width 300 over 3 columns gives share 100 and half 50, so an excess of 60
            // takes the middle path.
            float share = width / list.Count;
            float half = share / 2f;
            float excess = total - width;
            Dictionary<int, Slot> resolved;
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
            if (resolved.Count > 0 || slots.Count > 0)
            {
                List<Slot> candidates = new List<Slot>();
                if (resolved.Count > 0)
                {
                    if (slots.Count > 0)
                    {
                        foreach (KeyValuePair<int, Slot> item in slots)
                        {
                            // A slot found both by the row pass and by the column pass is marked
                            // rather than added twice.
                            if (resolved.ContainsKey(item.Key))
                            {
                                resolved[item.Key].qjx(true);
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
                this.ShrinkSlots(candidates, excess, share);
                candidates.Clear();
            }
            resolved.Clear();
            list.Clear();
            result = source.TotalWidth();
        }
        else if (!keepWidths)
        {
            result = width;
            float sum = 0f;
            for (int i = 0; i < source.Columns().Count; i++)
            {
                sum += source.Columns()[i].qjd();
            }
            int count = source.ColumnCount();
            for (int i = 0; i < count; i++)
            {
                float columnWidth = source.Columns()[i].qjd() / sum * width;
                // An all-zero column set gives 0/0, which would be NaN, so zero is used instead.
                if (float.IsNaN(columnWidth))
                {
                    columnWidth = 0f;
                }
                this.SetColumnWidth((ushort)source.Columns()[i].qjk(), columnWidth);
            }
        }
        slots.Clear();
        return result;
    }

    public void LayoutTable(float A_0)
    {
        int index = 0;
        TableLayout2 autoLayout = new TableLayout2();
        TableLayout2 fixedLayout = new TableLayout2();
        foreach (KeyValuePair<int, CellGrid> item in this.rows)
        {
            CellGrid autoRow = item.Value.qgn();
            CellGrid fixedRow = item.Value.qgn();
            int autoCount = 0;
            int fixedCount = 0;
            // Each cell goes to the auto or the non-auto sub-layout by its column's qjj flag. Both
            // sub-layouts keep the row index.
            for (int i = 0; i < item.Value.qfy(); i++)
            {
                Cell cell = item.Value.qgl(i);
                if (this.Columns()[i].qjj())
                {
                    autoRow.qgd(autoCount, cell);
                    autoCount++;
                }
                else
                {
                    fixedRow.qgd(fixedCount, cell);
                    fixedCount++;
                }
            }
            autoLayout.UpdateRow(index, autoRow);
            fixedLayout.UpdateRow(index, fixedRow);
            index++;
        }
        // Non-auto columns are sized first from cell widths. If the auto columns' minimums would
        // not fit in what remains, the non-auto columns are resized from text widths instead.
        float fixedWidth = this.AdjustWidth(A_0, AdjustType.AdjustBasedOnCellWidth, fixedLayout);
        float minimum = this.SumMinimumWidths(autoLayout);
        if (A_0 - fixedWidth <= minimum)
        {
            fixedWidth = this.AdjustWidth(A_0, AdjustType.AdjustBasedOnTextWidth, fixedLayout);
        }
        float autoWidth = this.FitToWidth(A_0 - fixedWidth, autoLayout, false);
        // Any width still left over goes to the widest non-pending column of the non-auto layout.
        if (A_0 - fixedWidth - autoWidth > 0f)
        {
            this.AdjustWidth(A_0 - fixedWidth - autoWidth, AdjustType.AdjustBasedOnMaxCellWidth, fixedLayout);
        }
    }

    public void ScaleColumns(float A_0)
    {
        int count = this.Columns().Count;
        // Scaling needs one column per cell of the widest row. In any other case nothing changes.
        if (count != this.MaxRowCells())
        {
            return;
        }
        List<Column2> equal = new List<Column2>();
        List<Column2> narrower = new List<Column2>();
        List<Column2> wider = new List<Column2>();
        for (int i = 0; i < count; i++)
        {
            Column2 column = this.Columns()[i];
            if (column.qiy())
            {
                continue;
            }
            if (column.qjd() > column.qjf())
            {
                wider.Add(column);
            }
            else if (column.qjd() < column.qjf())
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
                wider.Sort();
                List<Column2> shrunk = new List<Column2>();
                for (int i = 0; i < wider.Count; i++)
                {
                    Column2 column = wider[i];
                    float floor;
                    // A column may first drop to its qjb width when that lies between its minimum
                    // qjf and its current width. Such columns are remembered so they can later
                    // fall further, to qjf.
                    if (column.qjd() > column.qjb() && column.qjd() > column.qjf() && column.qjb() > column.qjf())
                    {
                        floor = column.qjb();
                        shrunk.Add(column);
                    }
                    else
                    {
                        floor = column.qjf();
                    }
                    float spare = column.qjd() - floor;
                    if (spare > excess)
                    {
                        column.qje(floor + (spare - excess));
                        excess = 0f;
                        break;
                    }
                    column.qje(floor);
                    excess -= spare;
                }
                if (excess > 0f && shrunk.Count > 0)
                {
                    for (int i = 0; i < shrunk.Count; i++)
                    {
                        Column2 column = shrunk[i];
                        float minimum = column.qjf();
                        float spare = column.qjd() - minimum;
                        if (spare > excess)
                        {
                            column.qje(minimum + (spare - excess));
                            excess = 0f;
                            break;
                        }
                        column.qje(minimum);
                        excess -= spare;
                    }
                }
                shrunk.Clear();
                // Any excess left after every column has reached its floor is taken from all
                // columns in proportion to width.
                if (excess > 0f)
                {
                    float current = this.TotalWidth();
                    for (int i = 0; i < count; i++)
                    {
                        Column2 column = this.Columns()[i];
                        column.qje(column.qjd() - excess * (column.qjd() / current));
                    }
                }
            }
        }
        else
        {
            float remaining = A_0 - total;
            if (narrower.Count > 0)
            {
                narrower.Sort();
                // Spare room first lifts the columns that sit below their qjf minimum, going
                // through the sorted list from the end.
                for (int i = narrower.Count - 1; i >= 0; i--)
                {
                    Column2 column = narrower[i];
                    float gap = column.qjf() - column.qjd();
                    if (gap > remaining)
                    {
                        column.qje(column.qjd() + remaining);
                        remaining = 0f;
                        break;
                    }
                    column.qje(column.qjf());
                    remaining -= gap;
                }
            }
            if (remaining > 0f)
            {
                ArrayList growable = new ArrayList();
                ArrayList others = new ArrayList();
                for (int i = 0; i < count; i++)
                {
                    Column2 column = this.Columns()[i];
                    if (column.qiy())
                    {
                        continue;
                    }
                    if (column.qjd() < column.qjb())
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
                    growable.Sort(new ColumnComparer());
                    for (int i = growable.Count - 1; i >= 0; i--)
                    {
                        Column2 column = growable[i] as Column2;
                        float gap = column.qjb() - column.qjd();
                        if (gap > remaining)
                        {
                            column.qje(column.qjd() + remaining);
                            remaining = 0f;
                            break;
                        }
                        column.qje(column.qjb());
                        remaining -= gap;
                    }
                }
                if (remaining > 0f)
                {
                    // When columns could grow toward qjb, the rest is shared only among the other
                    // columns, in proportion to their widths. Otherwise it is shared across all
                    // columns.
                    if (growable.Count > 0)
                    {
                        float sum = 0f;
                        for (int i = 0; i < others.Count; i++)
                        {
                            sum += (others[i] as Column2).qjd();
                        }
                        for (int i = 0; i < others.Count; i++)
                        {
                            Column2 column = others[i] as Column2;
                            column.qje(column.qjd() + remaining * (column.qjd() / sum));
                        }
                    }
                    else
                    {
                        float current = this.TotalWidth();
                        for (int i = 0; i < count; i++)
                        {
                            Column2 column = this.Columns()[i];
                            column.qje(column.qjd() + remaining * (column.qjd() / current));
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
        int count = this.Columns().Count;
        for (int i = 0; i < count; i++)
        {
            if (this.Columns()[i].qja())
            {
                return true;
            }
        }
        return false;
    }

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
            if (column.qja())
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
                growth += (float)Math.Round(column.qjf() - column.qjd());
                this.SetColumnWidth((ushort)column.qjk(), column.qjf());
            }
            // The width the fitted columns gained is taken in equal parts from the others. With no
            // others, this divides by zero and gives infinity or NaN.
            shrink = growth / others.Count;
        }
        if (others.Count > 0 && shrink != 0f)
        {
            int count = others.Count;
            for (int i = 0; i < count; i++)
            {
                float newWidth = others[i].qjd() - shrink;
                if (newWidth >= others[i].qjf())
                {
                    this.SetColumnWidth((ushort)others[i].qjk(), newWidth);
                }
                else
                {
                    // A column that would fall below its minimum keeps its width, and its share is
                    // spread over the columns still to come. For the last column this divides by
                    // zero.
                    shrink += shrink / (count - (i + 1));
                }
            }
        }
        fitted.Clear();
        others.Clear();
    }

    public void DistributeEvenly(float A_0)
    {
        float share = A_0 / this.pendingColumns.Count;
        for (int i = 0; i < this.pendingColumns.Count; i++)
        {
            this.SetColumnWidth((ushort)this.pendingColumns[i].qjk(), share, true);
        }
    }

    public float AdjustWidth(float A_0, AdjustType A_1, TableLayout2 A_2)
    {
        float total = 0f;
        float width = 0f;
        A_2.TotalWidth();
        switch (A_1)
        {
            case AdjustType.AdjustBasedOnCellWidth:
                {
                    int count = A_2.ColumnCount();
                    for (int i = 0; i < count; i++)
                    {
                        Column2 column = A_2.Columns()[i];
                        // An auto-width column whose text is narrower than qjb or qjf is sized to
                        // the larger of those two.
                        if (column.qjg() && (column.qiz() < column.qjb() || column.qiz() < column.qjf()))
                        {
                            width = column.qjb() > column.qjf() ? column.qjb() : column.qjf();
                        }
                        else
                        {
                            float textWidth = column.qiz();
                            if (column.qjc() > textWidth)
                            {
                                width = column.qjb();
                            }
                            // These checks run in order and a later one overrides an earlier one.
                            // Any non-zero text width finally wins, raised to at least qjf.
                            if (column.qjb() > textWidth)
                            {
                                width = column.qjf();
                            }
                            if (textWidth != 0f)
                            {
                                width = column.qjf() > textWidth ? column.qjf() : textWidth;
                            }
                        }
                        this.SetColumnWidth((ushort)column.qjk(), width);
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
                        width = column.qjb() > column.qjf() ? column.qjb() : column.qjf();
                        this.SetColumnWidth((ushort)column.qjk(), width);
                        total += width;
                    }
                    break;
                }
            case AdjustType.AdjustBasedOnMaxCellWidth:
                {
                    // Column 0 starts as the default choice even when it is pending. Later columns
                    // replace it only if they are not pending.
                    float widest = A_2.Columns()[0].qjl() ? A_2.Columns()[0].qjd() : A_2.Columns()[0].qiz();
                    int widestIndex = 0;
                    for (int i = 1; i < A_2.Columns().Count; i++)
                    {
                        if (A_2.Columns()[i].qiz() > widest && !A_2.Columns()[i].qjl())
                        {
                            widest = A_2.Columns()[i].qiz();
                            widestIndex = i;
                        }
                    }
                    // The extra width is added to the column's current width, not set in its
                    // place.
                    this.SetColumnWidth((ushort)A_2.Columns()[widestIndex].qjk(), A_0, true);
                    break;
                }
            case AdjustType.AdjustBasedOnEmptyCol:
                {
                    int count = A_2.ColumnCount();
                    for (int i = 0; i < count; i++)
                    {
                        Column2 column = A_2.Columns()[i];
                        if (column.qjb() > column.qiz() || column.qjl())
                        {
                            width = Math.Max(column.qjb(), column.qjf());
                            this.SetColumnWidth((ushort)column.qjk(), width);
                            total += width;
                        }
                        else
                        {
                            total += column.qjd();
                        }
                    }
                    break;
                }
        }
        return total;
    }

    private float SumMinimumWidths(TableLayout2 source)
    {
        float total = 0f;
        source.TotalWidth();
        for (int i = 0; i < source.RowCount(); i++)
        {
            CellGrid row = source.rows[i];
            int cellCount = row.qfy();
            for (int j = 0; j < cellCount; j++)
            {
                if (row.qgb(j))
                {
                    total += source.Columns()[j].qjh();
                }
            }
            // Only the first row that has cells is counted.
            if (row.qfy() != 0)
            {
                return total;
            }
        }
        return total;
    }

    private void ShrinkSlots(List<Slot> slots, float excess, float share)
    {
        if (slots.Count <= 0)
        {
            return;
        }
        // A small excess is taken from all slots in proportion to their widths. Example: slots 100
        // and 300 losing 40 become 90 and 270.
        if (excess <= share)
        {
            float sum = 0f;
            for (int i = 0; i < slots.Count; i++)
            {
                sum += slots[i].qjx();
            }
            for (int i = 0; i < slots.Count; i++)
            {
                Slot slot = slots[i];
                float newWidth = slot.qjx() - excess * (slot.qjx() / sum);
                this.SetColumnWidth(slot.qkb().Value, newWidth);
            }
            return;
        }
        float remaining = excess;
        slots.Sort();
        float width = 0f;
        float limit = 0f;
        int count = slots.Count;
        // Larger excess is removed in sorted order. Each slot drops to its qjz value, and the last
        // slot absorbs whatever is left. The loop stops once a slot would fall to its qka limit or
        // below.
        for (int i = 0; i < count; i++)
        {
            Slot slot = slots[i];
            width = 0f;
            if (i == count - 1)
            {
                width = slot.qjx() - excess;
            }
            else
            {
                excess -= slot.qjx() - slot.qjz();
                width = slot.qjz();
            }
            if (width - slot.qjt <= slot.qka())
            {
                width -= slot.qjt;
                limit = slot.qka();
                break;
            }
            this.SetColumnWidth(slot.qkb().Value, width);
        }
        // Once a limit is hit, slots whose qjz is at most a share are pinned to it. The other
        // slots are scaled by one common ratio, so their qjz values together cover what still has
        // to go.
        if (width <= limit)
        {
            List<Slot> flexible = new List<Slot>();
            float minimumSum = 0f;
            float widthSum = 0f;
            for (int i = 0; i < slots.Count; i++)
            {
                Slot slot = slots[i];
                if (slot.qjz() <= share)
                {
                    remaining -= slot.qjx() - slot.qjz();
                    this.SetColumnWidth(slot.qkb().Value, slot.qjz());
                }
                else
                {
                    minimumSum += slot.qjz();
                    widthSum += slot.qjx();
                    flexible.Add(slot);
                }
            }
            if (flexible.Count > 0)
            {
                float ratio = (minimumSum - (remaining - (widthSum - minimumSum))) / minimumSum;
                for (int i = 0; i < flexible.Count; i++)
                {
                    Slot slot = flexible[i];
                    this.SetColumnWidth(slot.qkb().Value, slot.qjz() * ratio);
                }
            }
        }
    }

    private Dictionary<int, Slot> CreateSlots(List<Column2> A_0)
    {
        Slot widest = new Slot();
        for (int i = 0; i < A_0.Count; i++)
        {
            if (!widest.qkd() || widest.qjx() < A_0[i].qjd())
            {
                widest.qjx(new ushort?((ushort)A_0[i].qjk()));
                widest.qjy(A_0[i].qjd());
                widest.qjx(A_0[i].qjf());
                widest.qkb(A_0[i].qjh());
                widest.qjt = A_0[i].qix();
            }
        }
        Dictionary<int, Slot> result = new Dictionary<int, Slot>();
        if (widest.qkd())
        {
            result.Add(widest.qkb().Value, widest);
        }
        return result;
    }

    private Dictionary<int, Slot> CreateSlots(List<Column2> A_0, float A_1)
    {
        Slot widest = new Slot();
        for (int i = 0; i < A_0.Count; i++)
        {
            if (!widest.qkd() || widest.qjx() < A_0[i].qjd())
            {
                widest.qjx(new ushort?((ushort)i));
                widest.qjy(A_0[i].qjd());
                widest.qjx(A_0[i].qjf());
                widest.qkb(A_0[i].qjh());
                widest.qjt = A_0[i].qix();
            }
        }
        Dictionary<int, Slot> result = new Dictionary<int, Slot>();
        if (!widest.qkd())
        {
            return result;
        }
        result.Add(widest.qkb().Value, widest);
        for (int i = widest.qkb().Value + 1; i < A_0.Count; i++)
        {
            if (A_0[i].qjd() > A_1)
            {
                Slot slot = new Slot();
                slot.qjx(new ushort?((ushort)i));
                slot.qjy(A_0[i].qjd());
                slot.qjx(A_0[i].qjf());
                slot.qkb(A_0[i].qjh());
                slot.qjt = A_0[i].qix();
                result.Add(slot.qkb().Value, slot);
            }
        }
        return result;
    }

    private Dictionary<int, Slot> CreateSlots(List<Column2> A_0, float A_1, bool A_2)
    {
        if (!A_2)
        {
            return this.CreateSlots(A_0, A_1);
        }
        Dictionary<int, Slot> result = new Dictionary<int, Slot>();
        for (int i = 0; i < A_0.Count; i++)
        {
            if (A_0[i].qjd() > A_1)
            {
                Slot slot = new Slot();
                slot.qjx(new ushort?((ushort)i));
                slot.qjy(A_0[i].qjd());
                slot.qjx(A_0[i].qjf());
                slot.qkb(A_0[i].qjh());
                slot.qjt = A_0[i].qix();
                result.Add(slot.qkb().Value, slot);
            }
        }
        return result;
    }

    public void RefreshLayout()
    {
        if (this.WidthSpecified() && this.IsSealed())
        {
            this.RebuildColumnLayout();
        }
    }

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
            if (column.qja())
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
                growth += (float)Math.Round(column.qjf() - column.qjd());
                this.SetColumnWidth((ushort)column.qjk(), column.qjf());
            }
            shrink = growth / others.Count;
        }
        if (others.Count > 0 && shrink != 0f)
        {
            int otherCount = others.Count;
            for (int i = 0; i < otherCount; i++)
            {
                float newWidth = others[i].qjd() - shrink;
                if (newWidth >= others[i].qjf())
                {
                    this.SetColumnWidth((ushort)others[i].qjk(), newWidth);
                }
                else
                {
                    shrink += shrink / (otherCount - (i + 1));
                }
            }
        }
        fitted.Clear();
        others.Clear();
    }

    public void ReleaseRows(bool A_0)
    {
        foreach (KeyValuePair<int, CellGrid> item in this.rows)
        {
            item.Value.qgo();
        }
    }

    public void SetRowWidth(float A_0, float A_1)
    {
        int count = this.RowCount();
        for (int i = 0; i < count; i++)
        {
            CellGrid row = this.rows[i];
            row.qgd(A_0, A_1);
        }
    }

    public void ResolveRows()
    {
        for (int i = 0; i < this.rows.Count; i++)
        {
            CellGrid row = this.rows[i];
            int cellCount = row.qfy();
            for (int j = 0; j < cellCount; j++)
            {
                Cell cell = row.qgl(j);
                cell.qht(this.SpanWidth(j, cell));
            }
        }
    }

    private ArrayList ComputeColumnBoundaries()
    {
        ArrayList arrayList = new ArrayList();
        float num = 0f;
        arrayList.Add(num);
        foreach (Column2 item in this.Columns())
        {
            // A negative width is counted as 1 so the boundaries still rise across each column.
            float num2 = item.qjd() >= 0f ? item.qjd() : 1f;
            float d = num2;
            // Rounding to 2 decimals keeps float drift from making edges that ought to be equal
            // look different to the span matching above.
            num = (float)Math.Round(num + d, 2);
            arrayList.Add(num);
        }
        arrayList.Sort();
        return arrayList;
    }

    internal ArrayList GetColumnBoundaries()
    {
        ArrayList arrayList = new ArrayList();
        float num = 0f;
        arrayList.Add((object)num);
        int index = 0;
        for (int count = this.rows.Count; index < count; ++index)
        {
            CellGrid row = this.rows[index];
            for (int index2 = 0; index2 < row.qfy(); ++index2)
            {
                // Runs the cell widths up per row, rounded to 4 decimals, and adds each distinct
                // edge once. The result is the union of every row's cell edges. Example: rows
                // 30+70 and 50+50 give 0, 30, 50, 100.
                num = (float)Math.Round(num + row.qgd(index2).qif(), 4);
                if (!arrayList.Contains((object)num))
                    arrayList.Add((object)num);
            }
            // Each row's running edge restarts at the table's left edge.
            num = 0.0f;
        }
        arrayList.Sort();
        return arrayList;
    }

    public void CacheBoundaries()
    {
        this.columnBoundaries = this.ComputeColumnBoundaries();
    }

    public CellGrid RowAt(int A_0)
    {
        return this.rows[A_0];
    }

    public float GetColumnWidth(int A_0)
    {
        this.TotalWidth();
        float width = 0f;
        if (this.Columns().Count > A_0 && this.Columns().Count == this.maxRowCells)
        {
            return this.Columns()[A_0].qjd();
        }
        foreach (KeyValuePair<int, CellGrid> item in this.rows)
        {
            if (!item.Value.qgb(A_0))
            {
                continue;
            }
            Cell cell = item.Value.qgd(A_0);
            if (cell.qhu() != CellMerge.None || cell.qhr() != 1 || cell.qhw() == CellMerge.Continue)
            {
                continue;
            }
            if (cell.qhl() != 0f)
            {
                width = Math.Max(width, cell.qhl());
            }
            else if (cell.qih() == FtsWidth.Auto || cell.qih() == FtsWidth.None)
            {
                width = Math.Max(width, Math.Max(cell.qhp(), cell.qhx()));
            }
            else
            {
                width = Math.Max(width, cell.qhp());
            }
        }
        return width;
    }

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
        foreach (KeyValuePair<int, CellGrid> item in this.rows)
        {
            if (!item.Value.qgb(A_0))
            {
                continue;
            }
            int cellIndex = 0;
            int position = 0;
            // When a row's two cell counts agree, or this is column 0, the column index is the
            // cell index. Otherwise the spans of earlier cells are added up to find the cell that
            // begins at this column.
            if (item.Value.qfz() == item.Value.qfy() || A_0 == 0)
            {
                cellIndex = A_0;
            }
            else
            {
                for (int i = 1; i <= A_0; i++)
                {
                    position += item.Value.qgl(i - 1).qhr();
                    if (position == A_0)
                    {
                        cellIndex = i;
                        break;
                    }
                }
            }
            // No cell begins exactly at this column in this row, because the column falls inside a
            // spanning cell, so the row adds nothing.
            if (cellIndex != A_0 && cellIndex == 0)
            {
                continue;
            }
            Cell cell = item.Value.qgd(cellIndex);
            if (cell.qho())
            {
                flagged = true;
            }
            if (cell.qie() != 0f)
            {
                noSpacing = false;
            }
            if (cell.qib())
            {
                marked = true;
            }
            if (cell.qih() == FtsWidth.Point || cell.qih() == FtsWidth.Percentage)
            {
                noRelativeWidth = false;
            }
            // Continuation cells still set the flags above, but their widths are not counted.
            if (cell.qhw() == CellMerge.Continue)
            {
                continue;
            }
            if (cell.qhr() == 1)
            {
                switch (cell.qhu())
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
            else if (cell.qhq() && cell.qhr() < 1)
            {
                this.MergeCellWidth(cell, ref continueColumn, ref autoWidth);
            }
            else if (cell.qhr() > 1 && cell.qhu() == CellMerge.Start)
            {
                this.MergeCellWidth(cell, ref spanColumn, ref autoWidth);
            }
        }
        // A column whose plain cells gave no width takes its values from merge-start cells first,
        // then from continuation cells. It falls back to a spanning cell's index only when both
        // are empty.
        if (column.qjd() <= 0f)
        {
            column.qje(startColumn.qjd());
            column.qjg(Math.Max(column.qjf(), startColumn.qjf()));
            column.qji(Math.Max(column.qjh(), startColumn.qjh()));
            column.qiy(Math.Max(column.qix(), startColumn.qix()));
            column.qja(Math.Max(column.qiz(), startColumn.qiz()));
            column.qjc(Math.Max(column.qjb(), startColumn.qjb()));
            column.qjb(Math.Max(column.qjc(), startColumn.qjc()));
            if (column.qjk() == 0 && startColumn.qjk() > 0)
            {
                column.qja(startColumn.qjk());
            }
        }
        if (column.qjd() <= 0f)
        {
            column.qje(continueColumn.qjd());
            column.qjg(Math.Max(column.qjf(), continueColumn.qjf()));
            column.qji(Math.Max(column.qjh(), continueColumn.qjh()));
            column.qiy(Math.Max(column.qix(), continueColumn.qix()));
            column.qja(Math.Max(column.qiz(), continueColumn.qiz()));
            column.qjc(Math.Max(column.qjb(), continueColumn.qjb()));
            column.qjb(Math.Max(column.qjc(), continueColumn.qjc()));
            if (column.qjk() == 0 && continueColumn.qjk() > 0)
            {
                column.qja(continueColumn.qjk());
            }
        }
        if (column.qjd() <= 0f && column.qjk() == 0 && spanColumn.qjk() > 0)
        {
            column.qja(spanColumn.qjk());
        }
        column.qje(noRelativeWidth);
        column.qiy(flagged);
        column.qjg(noSpacing);
        column.qja(marked);
        return column;
    }

    private Cell FindSpanningCell(int A_0, int A_1)
    {
        foreach (KeyValuePair<int, CellGrid> item in this.rows)
        {
            if (!item.Value.qgb(A_0))
            {
                continue;
            }
            int cellIndex = 0;
            int position = 0;
            if (item.Value.qfz() == item.Value.qfy() || A_0 == 0)
            {
                cellIndex = A_0;
            }
            else
            {
                for (int i = 1; i <= A_0; i++)
                {
                    position += item.Value.qgl(i - 1).qhr();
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
            Cell cell = item.Value.qgd(cellIndex);
            if (cell.qhr() == A_1)
            {
                return cell;
            }
        }
        return null;
    }

    private void MergeCellWidth(Cell A_0, ref Column2 A_1, ref bool? A_2)
    {
        if (A_0 == null)
        {
            return;
        }
        A_1.qja(A_0.qht());
        bool autoCandidate = A_0.qhl() == 0f && (A_0.qih() == FtsWidth.Auto || A_0.qih() == FtsWidth.None);
        // autoWidth holds the first width kind seen. Null means none yet, true means auto, false
        // means an explicit point or percentage width has been seen. Auto content widths only grow
        // the column until an explicit width appears.
        if (autoCandidate && (!A_2.HasValue || A_2.Value))
        {
            float contentWidth = Math.Max(A_0.qhp(), A_0.qhx());
            if (A_1.qjd() < contentWidth)
            {
                A_1.qje(contentWidth);
                A_2 = true;
            }
        }
        else if (A_0.qih() == FtsWidth.Point || A_0.qih() == FtsWidth.Percentage)
        {
            // The first explicit width replaces whatever auto width came before. Later explicit
            // widths may only widen the column.
            if (!A_2.HasValue || A_2.Value)
            {
                A_1.qje(A_0.qhl());
            }
            else
            {
                A_1.qje(Math.Max(A_1.qjd(), A_0.qhl()));
            }
            A_2 = false;
        }
        else
        {
            A_1.qje(Math.Max(A_1.qjd(), A_0.qhl()));
        }
        A_1.qjg(Math.Max(A_1.qjf(), A_0.qhx()));
        A_1.qji(Math.Max(A_1.qjh(), A_0.qig()));
        A_1.qiy(Math.Max(A_1.qix(), A_0.qic()));
        A_1.qja(Math.Max(A_1.qiz(), A_0.qhn()));
        A_1.qjc(Math.Max(A_1.qjb(), A_0.qhp()));
        A_1.qjb(Math.Max(A_1.qjc(), A_0.qie()));
    }

    internal void LayoutWidth(float A_0)
    {
        this.LayoutCells(A_0, true);
    }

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
            // repaired. In auto-fit only those whose qiy flag is off are repaired.
            if ((this.Layout() == LayoutType.Fixed || (!column.qiy() && this.Layout() == LayoutType.AutoFit)) && column.qjd() < 0.3f)
            {
                list.Add(column);
            }
        }
        for (int i = 0; i < list.Count; i++)
        {
            Column2 column = list[i];
            int index = column.qjk();
            // The first column has nothing to its left, so it cannot be rebuilt from a spanning
            // cell.
            if (index <= 0)
            {
                continue;
            }
            float preceding = 0f;
            int span = 2;
            // Walks left one column at a time and looks for a cell that starts there and spans
            // exactly to this column. span starts at 2 because the nearest left column plus this
            // one makes two.
            for (int j = index - 1; j >= 0; j--, span++)
            {
                preceding += this.Columns()[j].qjd();
                Cell cell = this.FindSpanningCell(j, span);
                if (cell == null)
                {
                    continue;
                }
                // This column's width is the spanning cell's width less the widths already taken
                // by the columns it covers. Example: a span of 120 over a preceding 80 leaves 40.
                // If the result is negative, the cell's qic value is used.
                float width = (cell.qhn() == 0f ? cell.qhl() : cell.qhn()) - preceding;
                column.qje(width >= 0f ? width : cell.qic());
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
            if (column.qjd() < 0.3f && (this.Layout() == LayoutType.Fixed || (!column.qiy() && this.Layout() == LayoutType.AutoFit)))
            {
                return true;
            }
        }
        return false;
    }

    public void ApplyRowSpans()
    {
        // Spans are rebuilt only when every row has the same width but the rows hold different
        // cell counts. Only then do the shared boundaries line up across rows.
        if (!this.uniformRowWidth || this.consistentCellCount)
        {
            return;
        }
        ArrayList arrayList = this.ComputeColumnBoundaries();
        int count = arrayList.Count;
        // If the boundaries give no more columns than the widest row already has, no cell can
        // cover more than one column.
        if (count <= this.ColumnCount())
        {
            return;
        }
        for (int j = 0; j < this.rows.Count; j++)
        {
            CellGrid row = this.rows[j];
            int num2 = 0;
            int num3 = 0;
            int num4 = row.qfy();
            while (num3 < num4)
            {
                Cell cell = row.qgd(num3);
                int num6 = num3 + num2;
                int num7 = num6;
                float num5 = (float)arrayList[num6];
                // Walks the boundary list from this cell's start until the distance between two
                // boundaries matches the cell width to 2 decimals. The number of boundaries
                // crossed becomes the span. Example: boundaries 0, 50, 100, 150 and a cell of
                // width 100 starting at 0 stop at index 2, giving span 2. If no boundary matches,
                // the walk stops at the end of the list.
                while (num7 < count && Math.Round((float)arrayList[num7] - num5, 2) != Math.Round(cell.qhl(), 2))
                {
                    num7++;
                }
                int num9 = num7 - num6;
                if (num9 > 1)
                {
                    cell.qhs(num9);
                    // Later cells in the row start after the extra columns this cell now covers,
                    // so the offset grows by span minus one.
                    num2 += num9 - 1;
                }
                num3++;
            }
        }
    }

    public float GetSpanWidth(int A_0, Cell A_1)
    {
        ArrayList arrayList = this.ComputeColumnBoundaries();
        int num = arrayList.Count;
        // The span must end inside the boundary list. Otherwise the cell's own width is used.
        if (A_0 + A_1.qhr() < num)
        {
            return (float)arrayList[A_0 + A_1.qhr()] - (float)arrayList[A_0];
        }
        return A_1.qhl();
    }

    public float SpanWidth(int A_0, Cell A_1)
    {
        ArrayList arrayList = this.GetColumnBoundaries();
        int num = arrayList.Count;
        if (A_0 + A_1.qhr() < num)
        {
            return (float)Math.Round((float)arrayList[A_0 + A_1.qhr()] - (float)arrayList[A_0], 4);
        }
        return A_1.qif();
    }

    private float SumColumnWidths()
    {
        float num = 0f;
        foreach (Column2 item in this.Columns())
        {
            num += item.qjd();
        }
        return num;
    }

    private void RebuildColumns()
    {
        this.columns.Clear();
        this.pendingColumns.Clear();
        for (int i = 0; i < this.ColumnCount(); i++)
        {
            Column2 column = this.BuildColumn(i);
            this.columns.Add(column);
            if (column.qjl())
            {
                this.pendingColumns.Add(column);
            }
        }
    }

    public float MaxRowWidth()
    {
        float result = 0f;
        foreach (KeyValuePair<int, CellGrid> item in this.rows)
        {
            float num = 0f;
            for (int i = 0; i < item.Value.qfy(); i++)
            {
                num += item.Value.qgl(i).qhl();
            }
            result = Math.Max(result, num);
        }
        return result;
    }

    public void ApplyRow(CellGrid A_0, Dictionary<int, CellGrid> A_1)
    {
        int position = 0;
        int cellCount = A_0.qfy();
        for (int i = 0; i < cellCount; i++)
        {
            Cell cell = A_0.qgl(i);
            // Cells with a negative span are skipped and not counted in the position.
            if (cell.qhr() < 0)
            {
                continue;
            }
            position += cell.qhr();
            if (cell.qhw() != CellMerge.Continue)
            {
                continue;
            }
            for (int j = A_1.Count - 1; j >= 0; j--)
            {
                // Looks upward through earlier rows for the nearest cell at this position that is
                // not itself a continuation, and copies its widths into this cell. When that cell
                // has a percentage width and this cell does not, only the percentage-related
                // values are copied.
                Cell above = A_1[j].qgo(position);
                if (above.qhw() == CellMerge.Continue)
                {
                    continue;
                }
                if (above.qih() == FtsWidth.Percentage && cell.qih() != FtsWidth.Percentage)
                {
                    cell.qht(above.qif());
                    cell.qhp(above.qic());
                    cell.qhs(above.qih());
                    cell.qhr(above.qig());
                }
                else
                {
                    cell.qhm(above.qhl());
                    cell.qhq(above.qhp());
                    cell.qhy(above.qhx());
                    cell.qhp(above.qic());
                    cell.qhs(above.qhr());
                    cell.qhs(above.qih());
                    cell.qhr(above.qig());
                }
                break;
            }
        }
    }

    public void UpdateRow(int A_0, CellGrid A_1)
    {
        if (A_1.qgk())
        {
            this.ApplyRow(A_1, this.rows);
        }
        if (this.minimumRowWidth > 0f && this.uniformRowWidth)
        {
            this.uniformRowWidth = this.minimumRowWidth == A_1.qgh();
        }
        // fixedWidthSet ends up true only while the running minimum and the newest row's qgh are
        // both zero.
        this.fixedWidthSet = this.minimumRowWidth == 0f && A_1.qgh() == 0f;
        this.minimumRowWidth = Math.Max(this.minimumRowWidth, A_1.qgh());
        if (this.ColumnCount() > 0 && this.consistentCellCount)
        {
            this.consistentCellCount = this.ColumnCount() == A_1.qfy();
        }
        // columnCount keeps the largest qfy seen across rows. consistentCellCount turns false as
        // soon as a row differs from it.
        this.columnCount = (ushort)Math.Max((int)this.ColumnCount(), A_1.qfy());
        if (!this.isSealed && A_1.qgi())
        {
            this.isSealed = true;
        }
        if (this.widthRule && this.maxRowCells > 0 && this.maxRowCells != A_1.qfz())
        {
            this.widthRule = false;
        }
        this.maxRowCells = (ushort)Math.Max((int)this.maxRowCells, A_1.qfz());
        float rowMinimum = A_1.qgq();
        // float.MaxValue means no row has been added yet. Rows whose value is 1 do not make the
        // minimum inconsistent.
        if (this.minimumWidth == float.MaxValue)
        {
            this.minimumWidth = rowMinimum;
        }
        if (this.minimumWidth != rowMinimum && rowMinimum != 1f)
        {
            this.minimumWidthConsistent = false;
        }
        if (this.widthSpecified && !A_1.qfu())
        {
            this.widthSpecified = false;
        }
        if (this.mergeAllowed && !A_1.qfv())
        {
            this.mergeAllowed = false;
        }
        if (this.splitAllowed && !A_1.qfw())
        {
            this.splitAllowed = false;
        }
        if (!this.allowAutoFit && A_1.qgf())
        {
            this.allowAutoFit = true;
        }
        // A duplicate row index makes Dictionary.Add throw. Index lookups elsewhere expect keys to
        // run from 0 up to the count minus one.
        this.rows.Add(A_0, A_1);
    }

    /// <summary>
    /// Adjust cell width
    /// </summary>
    private void SetColumnWidth(ushort A_0, float A_1)
    {
        this.SetColumnWidth(A_0, A_1, false);
    }

    private void SetColumnWidth(ushort A_0, float A_1, bool A_2)
    {
        int count = this.rows.Count;
        for (int i = 0; i < count; i++)
        {
            CellGrid row = this.rows[i];
            // Rows too short to reach this column are skipped.
            if (A_0 >= row.qfy())
            {
                continue;
            }
            if (A_2)
            {
                Cell cell = row.qgl((int)A_0);
                cell.qhm(cell.qhl() + A_1);
            }
            else
            {
                row.qgl((int)A_0).qhm(A_1);
            }
        }
    }
}
