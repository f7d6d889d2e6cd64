// Written from its callers (the table width model: TableLayoutEngine.ComputeCellWidths,
// which makes one per grid column of a row and measures it, and the layout row LayoutCellCollection (CellCollection.cs),
// which adds, fits and scales them). The callers named it Cell, the name of Cell.cs (an element of the out RTF tree ElementBase2); the
// out renderings of the width model name it CellRange (TableLayoutGrid.cs), LayoutCell (TableLayoutGrid.2.cs) and Cell
// (TableLayout2.cs, RowLayout.cs), none declared.
using System;
using WelriTec;
using WelriTec.Documents;

/// <summary>
/// One grid column of a row in the table width model: the cell's width and preferred width, its measured minimum,
/// maximum and content widths, its padding, its grid position and span, its width type and its merges.
/// </summary>
internal partial class LayoutGridCell : IDisposable
{
    private LayoutCellCollection row;
    private float width;
    private float preferredWidth;
    private float margins;
    private float spacing;
    private float scale = 1f;
    private float minimumWidth;
    private float maximumWidth;
    private float contentWidth;
    private float maxWordWidth;
    private int span = 1;
    private int columnIndex;
    private FtsWidth widthType = FtsWidth.None;
    private CellMerge horizontalMerge = CellMerge.None;
    private CellMerge verticalMerge = CellMerge.None;
    private bool topEdge;
    private bool merged;

    public LayoutGridCell(LayoutCellCollection row)
    {
        this.row = row;
    }

    /// <summary>The width the cell is given (points).</summary>
    public float GetWidth()
    {
        return width;
    }

    public void SetWidth(float value)
    {
        width = value;
    }

    /// <summary>The width the cell asks for (points): its width when it was measured.</summary>
    public float GetPreferredWidth()
    {
        return preferredWidth;
    }

    public void SetPreferredWidth(float value)
    {
        preferredWidth = value;
    }

    /// <summary>The cell's left and right padding and twice the cell spacing (points).</summary>
    public float GetMargins()
    {
        return margins;
    }

    public void SetMargins(float value)
    {
        margins = value;
    }

    public void SetSpacing(float value)
    {
        spacing = value;
    }

    /// <summary>The cell's percentage width as a factor (0.5 for 50 %).</summary>
    public void SetScale(float value)
    {
        scale = value;
    }

    /// <summary>The narrowest the cell's content can be laid out (its widest unbreakable item), padding included.</summary>
    public float GetMinimumWidth()
    {
        return minimumWidth;
    }

    public void SetMinimumWidth(float value)
    {
        minimumWidth = value;
    }

    /// <summary>The widest line of the cell's content, padding included.</summary>
    public float GetMaximumWidth()
    {
        return maximumWidth;
    }

    public void SetMaximumWidth(float value)
    {
        maximumWidth = value;
    }

    /// <summary>The width of the cell's content laid out without breaks.</summary>
    public float GetContentWidth()
    {
        return contentWidth;
    }

    public void SetContentWidth(float value)
    {
        contentWidth = value;
    }

    /// <summary>The widest word of the cell's text.</summary>
    public float GetMaxWordWidth()
    {
        return maxWordWidth;
    }

    public void SetMaxWordWidth(float value)
    {
        maxWordWidth = value;
    }

    /// <summary>The number of grid columns the cell spans.</summary>
    public int GetSpan()
    {
        return span;
    }

    public void SetSpan(int value)
    {
        span = value;
    }

    /// <summary>The grid column the cell starts in.</summary>
    public int GetColumnIndex()
    {
        return columnIndex;
    }

    public void SetColumnIndex(int value)
    {
        columnIndex = value;
    }

    public FtsWidth GetWidthType()
    {
        return widthType;
    }

    public void SetWidthType(FtsWidth value)
    {
        widthType = value;
    }

    public CellMerge GetHorizontalMerge()
    {
        return horizontalMerge;
    }

    public void SetHorizontalMerge(CellMerge value)
    {
        horizontalMerge = value;
    }

    public CellMerge GetVerticalMerge()
    {
        return verticalMerge;
    }

    public void SetVerticalMerge(CellMerge value)
    {
        verticalMerge = value;
    }

    /// <summary>Set for a cell that holds a nested table (TableLayoutEngine.ComputeCellWidths); the row keeps it as its top-edge flag.</summary>
    public bool IsTopEdge()
    {
        return topEdge;
    }

    public void SetTopEdge(bool value)
    {
        topEdge = value;
    }

    /// <summary>Whether the cell only continues another (a grid-before/after placeholder column or a spanned column).</summary>
    public bool IsContinued()
    {
        return merged;
    }

    public void SetMerged(bool value)
    {
        merged = value;
    }

    /// <summary>Whether the cell's width is fixed: given in points.</summary>
    public bool IsFixed()
    {
        return widthType == FtsWidth.Point && preferredWidth > 0f;
    }

    public void Dispose()
    {
        row = null;
    }
}
