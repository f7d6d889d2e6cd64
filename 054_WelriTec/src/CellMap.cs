/*
 * Holds a set of table cells keyed by integer, folds their width types and merge states into
 * map-wide flags as they are added, and resizes their widths. SetCell stores each cell and updates
 * the flags that the getters report, while AddCellWithWidth stores a cell with a pinned width and
 * leaves the flags alone. DistributeWidths, ScaleWidths, DistributeRemainder, ScaleCellsBy and
 * BuildLayout all change widths in place through SetWidth, so each one sees what the previous call
 * left. Several methods fetch cells by position 0..Count-1, so keys must run contiguously from
 * zero.
 */
using System;
using System.Collections.Generic;

using WelriTec.Tables;
using WelriTec.Formatting;
using WelriTec.Documents;
using WelriTec.Collections;

internal class CellMap : IDisposable
{
    /// <summary>
    /// Positional loops read cells[0] through cells[Count-1], so a gap in the keys throws
    /// KeyNotFoundException.
    /// </summary>
    Dictionary<Int32, CellFormatBuilder> cells = new Dictionary<Int32, CellFormatBuilder>();
    /// <summary>
    /// These three start true, and SetCell clears each one for good as soon as a cell of a
    /// different width type arrives.
    /// </summary>
    bool canSpanRows = true;
    bool canSpanColumns = true;
    bool canAutoFit = true;
    float cellWidth;
    bool isContinuation;
    bool isVerticalMerged;
    bool isFitted;
    bool isRightToLeft;
    bool isLocked;
    CellGrid format;

    public CellMap()
    {
        cells = new Dictionary<int, CellFormatBuilder>();
    }

    public CellMap(CellGrid tables):this()
    {
        format = tables;
    }

    public CellMap(float fltWidth)
    {
        cellWidth = fltWidth;
    }

    /// <summary>
    /// Disposes every non-null builder and then drops the dictionary, so any member that touches
    /// cells afterwards throws NullReferenceException.
    /// </summary>
    public void Dispose()
    {
        if (cells != null)
        {
            foreach (KeyValuePair<int, CellFormatBuilder> tc in cells)
            {
                if (tc.Value != null)
                    tc.Value.Dispose();
            }
            cells.Clear();
            cells = null;
        }
    }

    public bool HasCell(int key)
    {
        return cells.ContainsKey(key);
    }

    private Nullable<int> topPadding;
    public Nullable<int> TopPadding { get { return this.topPadding; } set { this.topPadding = value; } }

    private Nullable<int> bottomPadding;
    public Nullable<int> BottomPadding { get { return this.bottomPadding; } set { this.bottomPadding = value; } }

    /// <summary>
    /// The copy shares the same grid and copies the flags, but it has no cells, and it does not
    /// carry over the paddings or the stored width.
    /// </summary>
    public CellMap Clone()
    {
        CellMap tcc = new CellMap(format);
        tcc.canSpanColumns = CanSpanColumns;
        tcc.canAutoFit = CanAutoFit;
        tcc.canSpanRows = CanSpanRows;
        tcc.isContinuation = IsContinuation;
        tcc.isVerticalMerged = IsVerticalMerged;
        tcc.isFitted = IsFitted;
        tcc.isRightToLeft = IsRightToLeft;
        tcc.isLocked = IsLocked;
        return tcc;
    }

    public bool CanSpanRows
    {
        get { return canSpanRows; }
    }
    public bool CanSpanColumns
    {
        get { return canSpanColumns; }
    }
    public bool CanAutoFit
    {
        get { return canAutoFit; }
    }

    /// <summary>
    /// Counts the cells whose current width is exactly zero.
    /// </summary>
    public int VisibleCellCount
    {
        get { return CountZeroWidthCells(); }
    }
    public int Count
    {
        get { return this.cells.Count; }
    }
    /// <summary>
    /// Adds up ColumnSpan over all cells.
    /// </summary>
    public int TotalOffset
    {
        get { return SumColumnSpans(); }
    }

    public bool HasExpandableCell
    {
        get { return this.HasAllocatableCell(); }
    }

    public bool IsLocked
    {
        get { return this.isLocked; }
    }
    public bool IsRightToLeft
    {
        get { return this.isRightToLeft; }
    }
    /// <summary>
    /// The getter adds up the live cell widths, or returns 0 when IsLocked is set, so the value
    /// follows later SetWidth calls.
    /// </summary>
    public float CellWidth
    {
        get { return SumWidths(); }
        set { this.cellWidth = value; }
    }
    public bool IsContinuation
    {
        get { return this.isContinuation; }
    }
    public bool IsFitted
    {
        get { return this.isFitted; }
    }
    public bool IsVerticalMerged
    {
        get { return this.isVerticalMerged; }
    }

    public CellFormatBuilder GetCell(int key)
    {
        return this.FindCell(key);
    }

    public CellGrid Format
    {
        get { return this.format; }
    }

    /// <summary>
    /// Runs only after SetCell has seen a fixed cell. Fixed cells grow to their preferred width,
    /// and the rounded growth is taken evenly from the other cells. Example: a fixed cell at 100
    /// with preferred 120 gives 20, and two flexible cells give an average of 10. If the first
    /// flexible cell (55, preferred 50) would drop below its preferred width, it stays at 55 and
    /// the share rises by 10/1 to 20. The second cell (80) then becomes 60.
    /// </summary>
    public void DistributeWidths()
    {
        if (isContinuation)
        {
            List<CellFormatBuilder> minTCells = new List<CellFormatBuilder>();
            List<CellFormatBuilder> leftCellList = new List<CellFormatBuilder>();
            int nColCount = cells.Count;
            float averageWidth = 0;

            int iTCell = 0;
            while (iTCell < nColCount)
            {
                CellFormatBuilder tc = cells[iTCell];
                if (tc.IsFixed == true)
                {
                    minTCells.Add(tc);
                    ++iTCell;
                    continue;
                }
                else
                {
                    leftCellList.Add(tc);
                    ++iTCell;
                    continue;
                }
            }

            if (minTCells.Count > 0)
            {
                float fAvailbleTableWidth = 0;
                foreach (CellFormatBuilder tc in minTCells)
                {
                    // Math.Round rounds to a whole number using the default to-even rule for
                    // midpoints.
                    fAvailbleTableWidth += (float)Math.Round(tc.PreferredWidth - tc.Width);
                    tc.SetWidth(tc.PreferredWidth);
                }

                // With no flexible cells this divides by zero, but the Count > 0 test below keeps
                // that value from being used.
                averageWidth = fAvailbleTableWidth / leftCellList.Count;
            }

            if (leftCellList.Count > 0 && averageWidth != 0)
            {
                int nLeftCount = leftCellList.Count;
                int m = 0;
                while (m < nLeftCount)
                {
                    float fNewWidth = leftCellList[m].Width - averageWidth;
                    if (fNewWidth >= leftCellList[m].PreferredWidth)
                    {
                        leftCellList[m].SetWidth(fNewWidth);
                    }
                    else
                    {
                        // A skipped cell's share is spread over the cells still to come by adding
                        // average/(remaining count) to the amount each of them gives up.
                        averageWidth += averageWidth / (nLeftCount - (m + 1));
                    }
                    ++m;
                }
            }
            leftCellList.Clear();
            minTCells.Clear();
        }
        return;
    }

    /// <summary>
    /// Multiplies each width by available/CellWidth. Example: 600 available over a total of 400
    /// gives 1.5, so a cell at 100 becomes 150. When CellWidth is 0, for instance because IsLocked
    /// is set, the float division gives infinity or NaN.
    /// </summary>
    public void ScaleWidths(float fltAvailblTWidt)
    {
        float expandingFactor = fltAvailblTWidt / CellWidth;
        foreach (KeyValuePair<int, CellFormatBuilder> tc in cells)
        {
            tc.Value.SetWidth(tc.Value.Width * expandingFactor);
        }
    }
    /// <summary>
    /// Runs only when at least one cell is auto-width and the summed width is nonzero. Each other
    /// cell uses up its Width, or else its PreferredWidth, or else its DefaultWidth, and the
    /// remainder is split evenly among the auto cells. Example: 500 available with fixed cells of
    /// 100 and 150 leaves 250, so two auto cells get 125 each. The remainder is not clamped at
    /// zero.
    /// </summary>
    public void DistributeRemainder(float fltAvailblTWidt)
    {
        if (this.HasExpandableCell && this.CellWidth != 0)
        {
            List<CellFormatBuilder> unallocatedCellList = new List<CellFormatBuilder>();
            int totalCellCount = cells.Count;
            int j = 0;
            float availableTableWidth = fltAvailblTWidt;
            CellFormatBuilder tc;
            while (j < totalCellCount)
            {
                tc = cells[j];
                if (tc.IsAutoWidth == true)
                {
                    unallocatedCellList.Add(tc);
                }
                else if (tc.Width > 0)
                {
                    availableTableWidth -= tc.Width;
                }
                else if (tc.PreferredWidth > 0)
                {
                    availableTableWidth -= tc.PreferredWidth;
                }
                else
                {
                    availableTableWidth -= tc.DefaultWidth;
                }

                ++j;
            }

            if (unallocatedCellList.Count > 0)
            {
                float perCellWidth = availableTableWidth / unallocatedCellList.Count;

                foreach (CellFormatBuilder tc1 in unallocatedCellList)
                {
                    tc1.SetWidth(perCellWidth);
                }
            }
            unallocatedCellList.Clear();
        }
    }
    /// <summary>
    /// Only fltFactor affects the widths here.
    /// </summary>
    internal void ScaleCellsBy(float fltAvailblTWidt, float fltFactor)
    {
        foreach (KeyValuePair<int, CellFormatBuilder> tc in cells)
        {
            tc.Value.SetWidth(tc.Value.Width * fltFactor);
        }
    }
    internal RankedItem BuildLayout(float tableWidth)
    {
        return BuildLayoutFor(cells, tableWidth);
    }

    /// <summary>
    /// Cells whose content fits the average width get their MaximumWidth, and that amount is taken
    /// from tableWidth. The rest are laid out again by recursion with a larger average, and
    /// recursion happens only while the set shrinks, so it ends. When no cell settles, the width is
    /// shared in proportion to PreferredWidth. Example: width 300, contents 50/200/250, first cell
    /// max 60: the first cell takes 60, then 240 goes to two cells with preferred 100 and 300,
    /// giving 60 and 180.
    /// </summary>
    internal RankedItem BuildLayoutFor(Dictionary<int, CellFormatBuilder> rowTCells, float tableWidth)
    {
        RankedItem rci = new RankedItem();
        Dictionary<int, CellFormatBuilder> resultTCells = new Dictionary<int, CellFormatBuilder>();
        float totalAvailableWidth = 0;
        // An empty input gives an infinite average, skips the loop and returns an empty
        // RankedItem.
        float fAverageCellWidth = tableWidth / rowTCells.Count;

        foreach (KeyValuePair<int, CellFormatBuilder> kvp in rowTCells)
        {
            CellFormatBuilder tc = kvp.Value;
            if (tc.ContentWidth <= fAverageCellWidth)
            {
                tc.SetWidth(tc.MaximumWidth);
                tableWidth -= tc.MaximumWidth;
            }
            else if (rowTCells.Count == 1 && tc.MaximumWidth > fAverageCellWidth)  //only one cell in the row
            {
                tc.SetWidth(fAverageCellWidth);
                // The RankedItem is filled only in this single-cell case, and a recursive result
                // replaces whatever was filled earlier.
                rci.Tag = (ushort)kvp.Value.ColumnIndex;
                rci.Score = fAverageCellWidth;
                rci.Weight = tc.PreferredWidth;
                rci.Offset = tc.Indent;
                rci.margin = tc.CellMargin;
                rci.IsVisible = true;
            }
            else
            {
                resultTCells.Add(kvp.Key, kvp.Value);
                totalAvailableWidth += tc.PreferredWidth;
            }
        }

        if (resultTCells.Count <= 0)
        {
            return rci;
        }

        if (resultTCells.Count < rowTCells.Count)
        {
            rci = BuildLayoutFor(resultTCells, tableWidth);
        }
        else
        {
            foreach (KeyValuePair<int, CellFormatBuilder> kvp in resultTCells)
            {
                CellFormatBuilder tc = kvp.Value;
                // If no remaining cell has a preferred width, each one gets the plain average
                // instead.
                if (totalAvailableWidth == 0)
                {
                    tc.SetWidth(fAverageCellWidth);
                }
                else
                {
                    tc.SetWidth(tableWidth * (tc.PreferredWidth / totalAvailableWidth));
                }
            }
        }
        return rci;
    }
    public float GetCellWidth(int tTCKey)
    {
        return cells[tTCKey].Width;
    }

    public CellFormatBuilder FindCell(int tTCKey)
    {
        return cells[tTCKey];
    }

    /// <summary>
    /// Walks the running total of ColumnSpan and returns the cell where it first equals tcX.
    /// Example: spans 1, 2, 1 with tcX 3 return the second cell. Zero or an unmatched total such as
    /// 2 falls back to cells[0].
    /// </summary>
    public CellFormatBuilder LocateCell(int tcX)
    {
        int x;
        int iTCIndex;
        if (tcX != 0)
        {
            for (iTCIndex = 0, x = 0; iTCIndex < cells.Count; ++iTCIndex)
            {
                x += cells[iTCIndex].ColumnSpan;
                if (x == tcX)
                    return cells[iTCIndex];
            }
        }
        return cells[0];
    }

    /// <summary>
    /// The flags change before Add, so a duplicate key throws ArgumentException after they have
    /// already been updated.
    /// </summary>
    public void SetCell(int key, CellFormatBuilder tc)
    {
        if (!isContinuation && tc.IsFixed)
            isContinuation = tc.IsFixed;
        if (canSpanRows && tc.WidthType != WidthType2.PREFER_ABSOLUTE)
            canSpanRows = false;
        if (canSpanColumns && tc.WidthType != WidthType2.PREFER_AUTO)
            canSpanColumns = false;
        if (canAutoFit && tc.WidthType != WidthType2.PREFER_PROP)
            canAutoFit = false;
        // Any auto or unset width type sets IsLocked, after which CellWidth reads 0 and
        // DistributeRemainder does nothing.
        if (!isLocked && (tc.WidthType == WidthType2.PREFER_AUTO || tc.WidthType == default(WidthType2)))
            isLocked = true;
        // The horizontal merge state sets isVerticalMerged and the vertical one sets isFitted, as
        // written.
        if (tc.HorizontalMerge == CellMerge.Continue && !isVerticalMerged)
            isVerticalMerged = true;
        if (tc.VerticalMerge == CellMerge.Continue && !isFitted)
            isFitted = true;
        if (tc.IsRightToLeft && !isRightToLeft)
            isRightToLeft = true;
        cells.Add(key, tc);
    }

    /// <summary>
    /// Pins both the maximum and default widths and skips the flag bookkeeping in SetCell.
    /// </summary>
    public void AddCellWithWidth(int key, CellFormatBuilder tc, int pxWidth)
    {
        tc.IsMaximumWidthLocked = true;
        tc.IsDefaultWidthLocked = true;
        tc.SetWidth(pxWidth);
        cells.Add(key, tc);
    }

    #region private members
    private float SumWidths()
    {
        if (IsLocked == false)
        {
            float tWidth = 0;
            foreach (KeyValuePair<int, CellFormatBuilder> tc in this.cells)
            {
                tWidth += tc.Value.Width;
            }
            return tWidth;
        }
        return 0;
    }

    private int CountZeroWidthCells()
    {
        int count = 0;
        foreach (KeyValuePair<int, CellFormatBuilder> tc in this.cells)
        {
            if (tc.Value.Width == 0)
                count++;
        }
        return count;
    }

    private int SumColumnSpans()
    {
        int count = 0;
        foreach (KeyValuePair<int, CellFormatBuilder> tc in this.cells)
        {
            count += tc.Value.ColumnSpan;
        }
        return count;
    }

    /// <summary>
    /// Stops at the first auto-width cell, and an empty map gives false.
    /// </summary>
    private bool HasAllocatableCell()
    {
        bool bPropOrAuto = false;
        foreach (KeyValuePair<int, CellFormatBuilder> tc in cells)
        {
            if (tc.Value.IsAutoWidth == true)
            {
                bPropOrAuto = true;
                break;
            }
        }
        return bPropOrAuto;
    }
    #endregion private members

    /// <summary>
    /// Rounds the sum to four decimals so float drift does not show up in comparisons.
    /// </summary>
    internal float SumMinimumWidths()
    {
        float tWidth = 0;
        foreach (KeyValuePair<int, CellFormatBuilder> tc in this.cells)
        {
            tWidth += tc.Value.MinimumWidth;
        }
        return (float)Math.Round(tWidth, 4);
    }
}
