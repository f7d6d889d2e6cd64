/*
 * Holds one table row's cells keyed by integer position, derives row-wide flags from each cell as
 * it is added, and runs width passes that rewrite cell widths in place through SetWidth. Several
 * passes read cells[i] for i from 0 to Count-1, so keys must run contiguously from zero or a
 * KeyNotFoundException is thrown. GetWidth sums the cells' current widths, so the order in which
 * RedistributeWidths, ScaleWidths, FitToWidth and CreateScaledSet are called changes their
 * results. After Dispose the dictionary is null and every other member that touches it throws.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using WelriTec;
using WelriTec.Documents;

[DefaultMember("Item")]
internal class LayoutCellCollection : IDisposable
{
    /// <summary>
    /// Keyed by cell position; adding a key twice throws ArgumentException from Dictionary.Add.
    /// </summary>
    private Dictionary<int, LayoutGridCell> cells = new Dictionary<int, LayoutGridCell>();
    private float width = 0f;
    private bool isFixed = false;
    /// <summary>
    /// spanning, autoWidth and emptyCell start true and AddCell clears them once any cell has a
    /// different width type, so each stays true only while every added cell is Point, Auto or
    /// Percentage respectively, or the row is empty.
    /// </summary>
    private bool spanning = true;
    /// <summary>
    /// leftEdge, rightEdge, topEdge and noWrap start false and latch true once any added cell
    /// matches their condition; nothing resets them.
    /// </summary>
    private bool leftEdge = false;
    private bool rightEdge = false;
    private bool topEdge = false;
    private bool autoWidth = true;
    private bool emptyCell = true;
    private bool noWrap = false;
    private TableLayout2 rowFormat;
    private int? leftIndent;
    private int? rightIndent;

    public bool GetSpanning()
    {
        return spanning;
    }

    public bool GetAutoWidth()
    {
        return autoWidth;
    }

    public bool GetEmptyCell()
    {
        return emptyCell;
    }

    /// <summary>
    /// Counts only cells whose width is exactly 0; GetCount gives the total number of entries.
    /// </summary>
    public int GetCellCount()
    {
        return CountZeroWidthCells();
    }

    public int GetCount()
    {
        return cells.Count;
    }

    public int GetTotalSpan()
    {
        return ComputeTotalSpan();
    }

    public int? GetLeftIndent()
    {
        return leftIndent;
    }

    public void SetLeftIndent(int? value)
    {
        leftIndent = value;
    }

    public int? GetRightIndent()
    {
        return rightIndent;
    }

    public void SetRightIndent(int? value)
    {
        rightIndent = value;
    }

    public bool HasContinuedCells()
    {
        return AnyContinued();
    }

    public bool GetNoWrap()
    {
        return noWrap;
    }

    public bool GetTopEdge()
    {
        return topEdge;
    }

    public void SetWidth(float value)
    {
        width = value;
    }

    /// <summary>
    /// Sum of current cell widths, or 0 whenever noWrap is set.
    /// </summary>
    public float GetWidth()
    {
        return ComputeWidth();
    }

    public bool GetFixed()
    {
        return isFixed;
    }

    public bool GetRightEdge()
    {
        return rightEdge;
    }

    public bool GetLeftEdge()
    {
        return leftEdge;
    }

    public LayoutGridCell GetCell(int index)
    {
        return FindCell(index);
    }

    public TableLayout2 GetRowFormat()
    {
        return rowFormat;
    }

    public LayoutCellCollection()
    {
        cells = new Dictionary<int, LayoutGridCell>();
    }

    public LayoutCellCollection(TableLayout2 format)
        : this()
    {
        rowFormat = format;
    }

    /// <summary>
    /// Does not chain to this(); cells still exists because of the field initializer.
    /// </summary>
    public LayoutCellCollection(float rowWidth)
    {
        width = rowWidth;
    }

    /// <summary>
    /// A second call does nothing because cells is already null.
    /// </summary>
    public void Dispose()
    {
        if (cells != null)
        {
            foreach (KeyValuePair<int, LayoutGridCell> kvp in cells)
            {
                if (kvp.Value != null)
                {
                    kvp.Value.Dispose();
                }
            }

            cells.Clear();
            cells = null;
        }
    }

    public bool ContainsCell(int key)
    {
        return cells.ContainsKey(key);
    }

    /// <summary>
    /// Copies the format and the flags only; the clone starts with no cells, no indents and zero
    /// width.
    /// </summary>
    public LayoutCellCollection Clone()
    {
        LayoutCellCollection oRow = new LayoutCellCollection(rowFormat);
        oRow.autoWidth = this.GetAutoWidth();
        oRow.emptyCell = this.GetEmptyCell();
        oRow.spanning = this.GetSpanning();
        oRow.isFixed = this.GetFixed();
        oRow.leftEdge = this.GetLeftEdge();
        oRow.rightEdge = this.GetRightEdge();
        oRow.topEdge = this.GetTopEdge();
        oRow.noWrap = this.GetNoWrap();
        return oRow;
    }

    /// <summary>
    /// Runs only when some added cell was fixed. Fixed cells snap to their preferred width and the
    /// rounded growth is spread evenly over the other cells, e.g. a fixed cell going from 80 to 100
    /// with two other cells gives excess 10, so a 150 cell with preferred 120 becomes 140.
    /// </summary>
    public void RedistributeWidths()
    {
        if (!isFixed)
        {
            return;
        }

        List<LayoutGridCell> fixedCells = new List<LayoutGridCell>();
        List<LayoutGridCell> otherCells = new List<LayoutGridCell>();
        int count = cells.Count;
        float excess = 0f;
        for (int i = 0; i < count; i++)
        {
            LayoutGridCell cell = cells[i];
            if (cell.IsFixed())
                fixedCells.Add(cell);
            else
                otherCells.Add(cell);
        }

        if (fixedCells.Count > 0)
        {
            float sum = 0f;
            foreach (LayoutGridCell fixedCell in fixedCells)
            {
                sum += (float)(Math.Round(fixedCell.GetPreferredWidth() - fixedCell.GetWidth()));
                fixedCell.SetWidth(fixedCell.GetPreferredWidth());
            }

            excess = sum / otherCells.Count;
        }

        if (otherCells.Count > 0 && excess != 0f)
        {
            int remaining = otherCells.Count;
            for (int j = 0; j < remaining; j++)
            {
                float reduced = otherCells[j].GetWidth() - excess;
                if (reduced >= otherCells[j].GetPreferredWidth())
                {
                    otherCells[j].SetWidth(reduced);
                }
                else
                {
                    excess += (excess / (remaining - (j + 1)));
                }
            }
        }

        fixedCells.Clear();
        otherCells.Clear();
    }

    /// <summary>
    /// Uniform scaling: current 200 and target 300 give factor 1.5, so a 40 cell becomes 60. A zero
    /// total returns early so the factor is never computed from a zero divisor.
    /// </summary>
    public void ScaleWidths(float targetWidth)
    {
        float current = GetWidth();
        if (current == 0)
        {
            return;
        }

        float factor = targetWidth / current;
        foreach (KeyValuePair<int, LayoutGridCell> kvp in cells)
        {
            kvp.Value.SetWidth(kvp.Value.GetWidth() * factor);
        }
    }

    /// <summary>
    /// Continued cells share whatever width the others leave. Each other cell consumes its width,
    /// else its preferred width, else its minimum; e.g. available 500, one cell at 100, one with
    /// zero width and preferred 150, and two continued cells gives each continued cell 125.
    /// </summary>
    public void FitToWidth(float availableWidth)
    {
        if (!HasContinuedCells())
        {
            return;
        }

        if (GetWidth() == 0)
        {
            return;
        }

        List<LayoutGridCell> continued = new List<LayoutGridCell>();
        int count = cells.Count;
        float remaining = availableWidth;
        LayoutGridCell cell;
        for (int i = 0; i < count; i++)
        {
            cell = cells[i];
            if (cell.IsContinued())
            {
                continued.Add(cell);
                continue;
            }

            if ((cell.GetWidth()) > 0)
            {
                remaining -= cell.GetWidth();
                continue;
            }

            if ((cell.GetPreferredWidth()) > 0)
            {
                remaining -= cell.GetPreferredWidth();
                continue;
            }

            remaining -= cell.GetMinimumWidth();
        }

        if (continued.Count > 0)
        {
            float share = remaining / continued.Count;
            foreach (LayoutGridCell item in continued)
            {
                item.SetWidth(share);
            }
        }

        continued.Clear();
    }

    /// <summary>
    /// Applies the given factor directly, unlike ScaleWidths, which derives it from the current
    /// total.
    /// </summary>
    internal void ScaleCells(float targetWidth, float factor)
    {
        foreach (KeyValuePair<int, LayoutGridCell> kvp in cells)
        {
            kvp.Value.SetWidth(kvp.Value.GetWidth() * factor);
        }
    }

    internal LayoutOffset CreateScaledSet(float availableWidth)
    {
        return BuildScaledSet(cells, availableWidth);
    }

    /// <summary>
    /// Cells whose maximum fits within the average share taken at the start of the pass get their
    /// content width, which is taken out of the pool; the others are retried recursively with the
    /// smaller pool. E.g. available 300 over three cells: one with maximum 80 and content 70 is set
    /// to 70 and the other two recurse with 230, an average of 115.
    /// </summary>
    internal LayoutOffset BuildScaledSet(Dictionary<int, LayoutGridCell> source, float availableWidth)
    {
        LayoutOffset result = new LayoutOffset();
        Dictionary<int, LayoutGridCell> rest = new Dictionary<int, LayoutGridCell>();
        float preferredTotal = 0f;
        float average = availableWidth / source.Count;
        foreach (KeyValuePair<int, LayoutGridCell> entry in source)
        {
            LayoutGridCell cell = entry.Value;
            if (cell.GetMaximumWidth() <= average)
            {
                cell.SetWidth(cell.GetContentWidth());
                availableWidth -= cell.GetContentWidth();
                continue;
            }

            // Only a lone oversize cell is clamped to the average; it is the only case that fills
            // the returned LayoutOffset, otherwise an empty one comes back.
            if (source.Count == 1 && cell.GetContentWidth() > average)
            {
                cell.SetWidth(average);
                result.Code((ushort)entry.Key);
                result.OffsetY(average);
                result.Ratio(cell.GetPreferredWidth());
                result.Threshold(cell.GetMargins());
                result.Bias = cell.GetMargins();
                result.IsLinked(true);
                continue;
            }

            rest.Add(entry.Key, entry.Value);
            preferredTotal += cell.GetPreferredWidth();
        }

        if (rest.Count <= 0)
        {
            return result;
        }

        // Recursion happens only when at least one cell settled, so each call gets strictly fewer
        // cells and the recursion ends.
        if (rest.Count < source.Count)
        {
            result = BuildScaledSet(rest, availableWidth);
            return result;
        }

        // No cell settled in this pass, so the pool is split in proportion to preferred widths,
        // e.g. 200 over preferred 30 and 70 gives 60 and 140, or evenly when all preferred widths
        // are zero.
        foreach (KeyValuePair<int, LayoutGridCell> entry in rest)
        {
            LayoutGridCell cell = entry.Value;
            if (preferredTotal == 0f)
            {
                cell.SetWidth(average);
                continue;
            }

            cell.SetWidth(availableWidth * (cell.GetPreferredWidth() / preferredTotal));
        }

        return result;
    }

    public float GetCellWidth(int key)
    {
        return cells[key].GetWidth();
    }

    public LayoutGridCell FindCell(int key)
    {
        return this.cells[key];
    }

    /// <summary>
    /// Walks the cumulative span and returns the cell whose running total equals column, e.g. spans
    /// 1, 2, 1 and column 3 give cells[1]. When no total matches, cells[0] is returned.
    /// </summary>
    public LayoutGridCell FindCellByColumn(int column)
    {
        if (column == 0)
            return this.cells[0];
        int span = 0;
        for (int i = 0; i < this.cells.Count; i++)
        {
            span += cells[i].GetSpan();
            if (span == column)
            {
                return this.cells[i];
            }
        }
        return this.cells[0];
    }

    /// <summary>
    /// Updates the row flags from the cell before storing it; the flags are only as current as the
    /// cells added through this method.
    /// </summary>
    public void AddCell(int key, LayoutGridCell cell)
    {
        if (!isFixed && cell.IsFixed())
        {
            isFixed = cell.IsFixed();
        }

        if (spanning && cell.GetWidthType() != FtsWidth.Point)
        {
            spanning = false;
        }

        if (autoWidth && cell.GetWidthType() != FtsWidth.Auto)
        {
            autoWidth = false;
        }

        if (emptyCell && cell.GetWidthType() != FtsWidth.Percentage)
        {
            emptyCell = false;
        }

        // An Auto or None cell sets noWrap, which makes GetWidth report 0 and so turns ScaleWidths
        // and FitToWidth into no-ops.
        if (!noWrap && (cell.GetWidthType() == FtsWidth.Auto || cell.GetWidthType() == FtsWidth.None))
        {
            noWrap = true;
        }

        // leftEdge follows a horizontal Continue merge and rightEdge a vertical one.
        if (cell.GetHorizontalMerge() == CellMerge.Continue && !leftEdge)
        {
            leftEdge = true;
        }

        if (cell.GetVerticalMerge() == CellMerge.Continue && !rightEdge)
        {
            rightEdge = true;
        }

        if (cell.IsTopEdge() && !topEdge)
        {
            topEdge = true;
        }

        this.cells.Add(key, cell);
    }

    /// <summary>
    /// Marks the cell merged with the given span but leaves every row flag unchanged.
    /// </summary>
    public void AddMergedCell(int key, LayoutGridCell cell, int span)
    {
        cell.SetMerged(true);
        cell.SetSpan(span);
        cells.Add(key, cell);
    }

    private float ComputeWidth()
    {
        float total = 0f;
        if (!GetNoWrap())
        {
            foreach (KeyValuePair<int, LayoutGridCell> kvp in cells)
            {
                total += kvp.Value.GetWidth();
            }

            return total;
        }

        return total;
    }

    private int CountZeroWidthCells()
    {
        int count = 0;
        foreach (KeyValuePair<int, LayoutGridCell> kvp in cells)
        {
            if ((kvp.Value.GetWidth()) == 0)
            {
                count++;
            }
        }

        return count;
    }

    private int ComputeTotalSpan()
    {
        int total = 0;
        foreach (KeyValuePair<int, LayoutGridCell> kvp in cells)
        {
            total += kvp.Value.GetSpan();
        }

        return total;
    }

    private bool AnyContinued()
    {
        foreach (KeyValuePair<int, LayoutGridCell> kvp in cells)
        {
            if (kvp.Value.IsContinued())
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Uses each cell's layout width rather than its width, ignores noWrap, and rounds the sum to 4
    /// decimal places.
    /// </summary>
    internal float GetRoundedWidth()
    {
        float total = 0f;
        foreach (KeyValuePair<int, LayoutGridCell> kvp in cells)
        {
            total += kvp.Value.GetLayoutWidth();
        }

        return (float)Math.Round(total, 4);
    }
}
