/*
 * Stores a table's columns as CellFormatter objects keyed by integer id, and derives table-wide
 * flags and width layouts from them. AddColumn folds each new cell into summary flags, which the
 * getters then report. AddColumnWithWidth stores a cell with a locked width and leaves those flags
 * alone. DistributeWidths, FitToWidth, ScaleWidths and CreateLayout all write widths back into the
 * same stored cells. Several loops read keys 0 to Count-1 by index, so they expect ids that run
 * consecutively from zero.
 */
using System;
using System.Collections.Generic;
using WelriTec.Documents;

internal class ColumnCollection2 : IDisposable
{
    /// <summary>
    /// Set only by SetTotalWidth and the float constructor; GetTotalWidth computes its value from
    /// the cells and does not read this field.
    /// </summary>
    private float totalWidth;
    private bool autoWidth;
    private bool wrapped;
    private bool shaded;
    private bool fixedLayout;
    private bool visible;
    private ColumnTracker owner;
    private int? minWidth;
    private int? maxWidth;

    /// <summary>
    /// The field initializer runs in every constructor, so the float constructor, which does not
    /// chain to this(), still gets an empty dictionary.
    /// </summary>
    Dictionary<int, CellFormatter> items = new Dictionary<int, CellFormatter>();

    /// <summary>
    /// These three start true and AddColumn only ever clears them. Each stays true only while every
    /// added column has the matching image kind (Background, Inline, Floating), so an empty
    /// collection reports all three as true.
    /// </summary>
    private bool resizable = true;
    private bool splittable = true;
    private bool reorderable = true;

    public bool GetResizable()
    {
        return resizable;
    }

    public bool GetSplittable()
    {
        return splittable;
    }

    public bool GetReorderable()
    {
        return reorderable;
    }

    /// <summary>
    /// Counts columns whose width is exactly zero; it does not consult the visible flag.
    /// </summary>
    public int GetVisibleCount()
    {
        return CountUnsizedColumns();
    }

    /// <summary>
    /// 总列数
    /// </summary>
    public int GetCount()
    {
        return items.Count;
    }

    public int GetSpanTotal()
    {
        return SumSpans();
    }

    public int? GetMinWidth()
    {
        return minWidth;
    }

    public void SetMinWidth(int? value)
    {
        minWidth = value;
    }

    public int? GetMaxWidth()
    {
        return maxWidth;
    }

    public void SetMaxWidth(int? value)
    {
        maxWidth = value;
    }

    public bool AnyFixed()
    {
        return HasFixedColumn();
    }

    public bool GetVisible()
    {
        return visible;
    }

    public bool GetFixedLayout()
    {
        return fixedLayout;
    }

    public void SetTotalWidth(float value)
    {
        totalWidth = value;
    }

    public float GetTotalWidth()
    {
        return ComputeTotalWidth();
    }

    public bool GetAutoWidth()
    {
        return autoWidth;
    }

    public bool GetShaded()
    {
        return shaded;
    }

    public bool GetWrapped()
    {
        return wrapped;
    }

    public CellFormatter FindColumn(int ColumnId)
    {
        return GetColumn(ColumnId);
    }

    public ColumnTracker GetOwner()
    {
        return owner;
    }

    /// <summary>
    /// 构造函数
    /// </summary>
    public ColumnCollection2()
    {
        items = new Dictionary<int, CellFormatter>();
    }

    /// <summary>
    /// 构造函数
    /// </summary>
    /// <param name="cp"></param>
    public ColumnCollection2(ColumnTracker cp) : this()
    {
        owner = cp;
    }

    /// <summary>
    /// Leaves owner null, and every flag keeps its default.
    /// </summary>
    public ColumnCollection2(float totalWidth)
    {
        this.totalWidth = totalWidth;
    }

    public void Dispose()
    {
        if (items != null)
        {
            // Each non-null cell is disposed before the dictionary is cleared and set to null. The
            // null check makes a second Dispose do nothing, but members that read items cannot be
            // used afterwards.
            foreach (KeyValuePair<int, CellFormatter> item in items)
            {
                if (item.Value != null)
                    item.Value.Dispose();
            }
            items.Clear();
            items = null;
        }
    }

    public bool ContainsColumn(int columnId)
    {
        return items.ContainsKey(columnId);
    }

    public ColumnCollection2 Clone()
    {
        // The copy shares the owner and takes the flags directly, but starts with no columns;
        // totalWidth, minWidth and maxWidth are not copied.
        ColumnCollection2 result = new ColumnCollection2(owner);
        result.splittable = GetSplittable();
        result.reorderable = GetReorderable();
        result.resizable = GetResizable();
        result.autoWidth = GetAutoWidth();
        result.wrapped = GetWrapped();
        result.shaded = GetShaded();
        result.fixedLayout = GetFixedLayout();
        result.visible = GetVisible();
        return result;
    }

    /// <summary>
    /// Runs only after some auto-fit column was added. Auto-fit cells grow to their preferred
    /// width, and the total growth is taken evenly from the other cells. Example: two auto-fit
    /// cells growing by 10 and 20, with three other cells, take 10 from each of the three.
    /// </summary>
    public void DistributeWidths()
    {
        if (!autoWidth)
        {
            return;
        }

        List<CellFormatter> autoFitCells = new List<CellFormatter>();
        List<CellFormatter> otherCells = new List<CellFormatter>();
        int count = items.Count;
        float reduction = 0f;

        for (int i = 0; i < count; i++)
        {
            CellFormatter cell = items[i];
            if (cell.GetAutoFit())
            {
                autoFitCells.Add(cell);
            }
            else
            {
                otherCells.Add(cell);
            }
        }

        if (autoFitCells.Count > 0)
        {
            float growth = 0f;
            foreach (CellFormatter cell in autoFitCells)
            {
                // Each cell's growth is rounded to a whole number before summing, while the cell
                // itself gets its exact preferred width.
                growth += (float)Math.Round(cell.GetPreferredWidth() - cell.GetWidth());
                cell.SetWidth(cell.GetPreferredWidth());
            }
            // With no other cells this divides by zero and gives infinity or NaN, but the count
            // check below then skips the shrink loop.
            reduction = growth / otherCells.Count;
        }

        if (otherCells.Count > 0 && reduction != 0f)
        {
            int otherCount = otherCells.Count;
            for (int i = 0; i < otherCount; i++)
            {
                float width = otherCells[i].GetWidth() - reduction;
                if (width >= otherCells[i].GetPreferredWidth())
                {
                    otherCells[i].SetWidth(width);
                }
                else
                {
                    // A cell that would drop below its preferred width keeps its width. Its share
                    // is spread over the cells still to come by raising the reduction. Example: a
                    // reduction of 10 at i = 0 with four cells becomes 10 + 10/3 ≈ 13.33.
                    reduction += reduction / (otherCount - (i + 1));
                }
            }
        }

        autoFitCells.Clear();
        otherCells.Clear();
    }

    public void ScaleWidths(float width)
    {
        // The ratio is target over current total, so a target of 300 over a total of 200
        // multiplies every width by 1.5. GetTotalWidth returns 0 when visible is set, which makes
        // the ratio infinite or NaN.
        float ratio = width / GetTotalWidth();
        foreach (KeyValuePair<int, CellFormatter> item in items)
        {
            item.Value.SetWidth(item.Value.GetWidth() * ratio);
        }
    }

    public void FitToWidth(float width)
    {
        // Proceeds only when at least one cell is fixed and the computed total width is non-zero.
        if (!AnyFixed() || GetTotalWidth() == 0f)
        {
            return;
        }

        List<CellFormatter> fixedCells = new List<CellFormatter>();
        int count = items.Count;
        float remaining = width;

        // Each non-fixed cell takes its width from the target, or its preferred width when its
        // width is not positive, or else its default width. What is left is split evenly among the
        // fixed cells: target 500 with non-fixed widths 100 and 150 gives two fixed cells 125
        // each.
        for (int i = 0; i < count; i++)
        {
            CellFormatter cell = items[i];
            if (cell.IsFixed())
            {
                fixedCells.Add(cell);
            }
            else if (cell.GetWidth() > 0f)
            {
                remaining -= cell.GetWidth();
            }
            else if (cell.GetPreferredWidth() > 0f)
            {
                remaining -= cell.GetPreferredWidth();
            }
            else
            {
                remaining -= cell.GetDefaultWidth();
            }
        }

        if (fixedCells.Count > 0)
        {
            float share = remaining / fixedCells.Count;
            foreach (CellFormatter cell in fixedCells)
            {
                cell.SetWidth(share);
            }
        }

        fixedCells.Clear();
    }

    /// <summary>
    /// Multiplies every width by the given ratio directly, without deriving it from the current
    /// total as the one-argument overload does.
    /// </summary>
    internal void ScaleWidths(float width, float ratio)
    {
        foreach (KeyValuePair<int, CellFormatter> item in items)
        {
            item.Value.SetWidth(item.Value.GetWidth() * ratio);
        }
    }

    internal CellLayout3 CreateLayout(float width)
    {
        return CreateLayout(items, width);
    }

    /// <summary>
    /// The budget is split evenly into a share. Cells whose minimum content width fits the share
    /// take their natural width, which is then subtracted from the budget. A lone cell wider than
    /// the share gets the share and is recorded in the returned layout as resolved. Leftover cells
    /// are collected, and their preferred widths are summed.
    /// </summary>
    internal CellLayout3 CreateLayout(Dictionary<int, CellFormatter> cells, float width)
    {
        CellLayout3 layout = new CellLayout3();
        Dictionary<int, CellFormatter> remaining = new Dictionary<int, CellFormatter>();
        float preferredTotal = 0f;
        // An empty dictionary makes the share infinite or NaN; the loop does nothing and an empty
        // layout is returned.
        float share = width / cells.Count;

        foreach (KeyValuePair<int, CellFormatter> item in cells)
        {
            CellFormatter cell = item.Value;
            if (cell.GetMinContentWidth() <= share)
            {
                cell.SetWidth(cell.GetNaturalWidth());
                width -= cell.GetNaturalWidth();
            }
            else if (cells.Count == 1 && cell.GetNaturalWidth() > share)
            {
                cell.SetWidth(share);
                layout.SetColumnIndex(new ushort?((ushort)item.Value.GetColumnIndex()));
                layout.SetWidth(share);
                layout.SetPreferredWidth(cell.GetPreferredWidth());
                layout.SetAlignment(cell.GetAlignment());
                layout.Format = cell.GetFormat();
                layout.SetResolved(true);
            }
            else
            {
                remaining.Add(item.Key, item.Value);
                preferredTotal += cell.GetPreferredWidth();
            }
        }

        if (remaining.Count > 0)
        {
            if (remaining.Count < cells.Count)
            {
                // At least one cell was placed in this pass, so each recursion works on fewer
                // cells and ends. The recursive result replaces this pass's layout.
                layout = CreateLayout(remaining, width);
            }
            else
            {
                foreach (KeyValuePair<int, CellFormatter> item in remaining)
                {
                    CellFormatter cell = item.Value;
                    if (preferredTotal == 0f)
                    {
                        cell.SetWidth(share);
                    }
                    else
                    {
                        // Leftover cells split the budget by preferred width: a budget of 300 with
                        // preferences 100 and 200 gives 100 and 200. If the preferences sum to
                        // zero, each cell gets the share.
                        cell.SetWidth(width * (cell.GetPreferredWidth() / preferredTotal));
                    }
                }
            }
        }

        return layout;
    }

    /// <summary>
    /// 获取某列的列宽（不能使用此属性来改变其列宽）
    /// </summary>
    /// <param name="ColumnIndex">列值</param>
    /// <returns></returns>
    public float GetColumnWidth(int ColumnIndex)
    {
        // Throws KeyNotFoundException for an unknown id; ContainsColumn can check first.
        return items[ColumnIndex].GetWidth();
    }

    /// <summary>
    /// 获取列
    /// </summary>
    /// <param name="ColumnId"></param>
    /// <returns></returns>
    public CellFormatter GetColumn(int ColumnId)
    {
        return items[ColumnId];
    }

    /// <summary>
    /// Walks keys from 0, summing spans, and returns the column whose running total equals
    /// position. With spans 2, 1, 3, position 3 maps to column 1. Position 0, and any position the
    /// running total never hits exactly, returns column 0.
    /// </summary>
    public CellFormatter GetColumnAt(int position)
    {
        if (position == 0)
        {
            return items[0];
        }

        int span = 0;
        for (int i = 0; i < items.Count; i++)
        {
            span += items[i].GetSpan();
            if (span == position)
            {
                return items[i];
            }
        }
        return items[0];
    }

    /// <summary>
    /// 添加列，此列排列可以不按顺序
    /// </summary>
    /// <param name="ColumnId"></param>
    /// <param name="item"></param>
    public void AddColumn(int ColumnId, CellFormatter item)
    {
        // Each flag below only moves one way: later columns can never undo a change made by an
        // earlier column.
        if (!autoWidth && item.GetAutoFit())
        {
            autoWidth = item.GetAutoFit();
        }
        if (resizable && item.GetImageKind() != ImageKind.Background)
        {
            resizable = false;
        }
        if (splittable && item.GetImageKind() != ImageKind.Inline)
        {
            splittable = false;
        }
        if (reorderable && item.GetImageKind() != ImageKind.Floating)
        {
            reorderable = false;
        }
        // visible turns on once any column has image kind Inline or None.
        if (!visible && (item.GetImageKind() == ImageKind.Inline || item.GetImageKind() == ImageKind.None))
        {
            visible = true;
        }
        // wrapped records a vertical merge continuation, and shaded a horizontal one.
        if (item.GetVerticalMerge() == CellMerge.Continue && !wrapped)
        {
            wrapped = true;
        }
        if (item.GetHorizontalMerge() == CellMerge.Continue && !shaded)
        {
            shaded = true;
        }
        if (item.IsFixedLayout() && !fixedLayout)
        {
            fixedLayout = true;
        }
        // A duplicate id makes Dictionary.Add throw ArgumentException after the flags have already
        // been updated.
        items.Add(ColumnId, item);
    }

    /// <summary>
    /// Marks the cell's width as locked and specified, sets it to the given default, and stores it
    /// without AddColumn's flag updates.
    /// </summary>
    public void AddColumnWithWidth(int ColumnId, CellFormatter item, int DefaultCellWidth)
    {
        item.SetWidthLocked(true);
        item.SetWidthSpecified(true);
        item.SetWidth(DefaultCellWidth);
        items.Add(ColumnId, item);
    }

    private float ComputeTotalWidth()
    {
        float result = 0f;
        // When visible is set the total is reported as 0, without summing.
        if (GetVisible())
        {
            return result;
        }
        foreach (KeyValuePair<int, CellFormatter> item in items)
        {
            result += item.Value.GetWidth();
        }
        return result;
    }

    private int CountUnsizedColumns()
    {
        int result = 0;
        foreach (KeyValuePair<int, CellFormatter> item in items)
        {
            // Only an exact zero counts; any other width, negative ones included, does not.
            if (item.Value.GetWidth() == 0f)
            {
                result++;
            }
        }
        return result;
    }

    private int SumSpans()
    {
        int result = 0;
        foreach (KeyValuePair<int, CellFormatter> item in items)
        {
            result += item.Value.GetSpan();
        }
        return result;
    }

    private bool HasFixedColumn()
    {
        bool result = false;
        foreach (KeyValuePair<int, CellFormatter> item in items)
        {
            // Stops at the first fixed cell found.
            if (item.Value.IsFixed())
            {
                result = true;
                break;
            }
        }
        return result;
    }

    internal float SumRoundedWidths()
    {
        float result = 0f;
        foreach (KeyValuePair<int, CellFormatter> item in items)
        {
            result += item.Value.GetRoundedWidth();
        }
        // The sum of each cell's rounded width is itself rounded to four decimal places.
        return (float)Math.Round(result, 4);
    }
}
