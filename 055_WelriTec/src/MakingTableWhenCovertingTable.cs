using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

/// <summary>
/// Provides a cell information
/// </summary>
internal class CellFormat2 : IDisposable
{
    #region Constants
    /// <summary>
    /// Scale of one layout unit
    /// </summary>
    internal const float UnitScale = 1f;
    #endregion

    #region Fields
    /// <summary>
    /// Cell sizes
    /// </summary>
    private float m_width;
    private float m_height;
    private float m_currentWidth;
    private float m_leftIndent;
    private float m_targetWidth;
    private float m_spacing;
    private float m_gap;
    /// <summary>
    /// Owner of the cell
    /// </summary>
    private FleTable m_cell;
    private bool m_locked;
    private bool m_hidden;
    private float m_scale;
    private int m_columnIndex;
    private int m_span;
    private int m_rowSpan;
    /// <summary>
    /// Stores horizontal cell merge type
    /// </summary>
    private CellMerge m_horizontalCellMergeType;
    private bool m_fitted;
    /// <summary>
    /// Stores vertical cell merge type
    /// </summary>
    private CellMerge m_verticalCellMergeType;
    private bool m_selected;
    private float m_padding;
    private FtsWidth m_columnWidthType;
    /// <summary>
    /// The field starts at -1, so a continuing cell whose index was never set also reports -1.
    /// </summary>
    private int m_continueIndex = -1;
    #endregion

    #region Constructor
    /// <summary>
    /// Base constructor
    /// </summary>
    public CellFormat2()
    {
    }

    /// <summary>
    /// Constructor with specific owner
    /// </summary>
    /// <param name="cell">Owner of the cell</param>
    public CellFormat2(FleTable cell)
        : this()
    {
        // The owner is the only link used to reach the parent when the width changes. The base
        // constructor leaves it null.
        this.m_cell = cell;
    }
    #endregion

    #region Disposable
    /// <summary>
    /// Disposables this object
    /// </summary>
    public void Dispose()
    {
    }
    #endregion

    #region Accessors
    /// <summary>
    /// Gets width of cell
    /// </summary>
    public float GetWidth()
    {
        return m_width;
    }

    /// <summary>
    /// Sets width of cell and marks the owner's parent for new layout
    /// </summary>
    public void SetWidth(float value)
    {
        m_width = value;
        // The relayout flag is set only when both the owner and its parent exist. A cell without
        // an owner still stores the width but triggers nothing.
        if (GetOwner() == null)
            return;
        if (GetOwner().GetParent() == null)
            return;
        GetOwner().GetParent().NeedsRelayout = true;
    }

    internal float GetScale()
    {
        return m_scale;
    }

    internal void SetScale(float value)
    {
        m_scale = value;
    }

    /// <summary>
    /// Gets height of cell
    /// </summary>
    public float GetHeight()
    {
        return m_height;
    }

    /// <summary>
    /// Sets height of cell
    /// </summary>
    public void SetHeight(float value)
    {
        m_height = value;
    }

    /// <summary>
    /// Gets column index
    /// </summary>
    public int GetColumnIndex()
    {
        return m_columnIndex;
    }

    /// <summary>
    /// Sets column index
    /// </summary>
    public void SetColumnIndex(int value)
    {
        m_columnIndex = value;
    }

    /// <summary>
    /// Sets column span value
    /// </summary>
    public void SetSpanCount(int value)
    {
        m_span = value;
    }

    /// <summary>
    /// Gets column span value
    /// </summary>
    public int GetSpanCount()
    {
        return m_span;
    }

    /// <summary>
    /// Gets row span value
    /// </summary>
    public int GetRowSpan()
    {
        return m_rowSpan;
    }

    /// <summary>
    /// Sets row span value
    /// </summary>
    public void SetRowSpan(int value)
    {
        m_rowSpan = value;
    }

    /// <summary>
    /// Gets horizontal cell merge type
    /// </summary>
    public CellMerge GetHorizontalMerge()
    {
        return m_horizontalCellMergeType;
    }

    /// <summary>
    /// Sets horizontal cell merge type
    /// </summary>
    public void SetHorizontalMerge(CellMerge value)
    {
        m_horizontalCellMergeType = value;
    }

    /// <summary>
    /// Gets a value whether the cell has percentage width over several columns
    /// </summary>
    public bool IsPercentWidth()
    {
        // A percentage width counts only when the cell covers more than one column. A
        // single-column percentage cell returns false.
        return GetWidthType() == FtsWidth.Percentage ? GetSpanCount() > 1 : false;
    }

    public bool IsFitted()
    {
        return m_fitted;
    }

    public void SetFitted(bool value)
    {
        m_fitted = value;
    }

    /// <summary>
    /// Gets vertical cell merge type
    /// </summary>
    public CellMerge GetVerticalMerge()
    {
        return m_verticalCellMergeType;
    }

    /// <summary>
    /// Sets vertical cell merge type
    /// </summary>
    public void SetVerticalMerge(CellMerge value)
    {
        m_verticalCellMergeType = value;
    }

    public float GetCurrentWidth()
    {
        return m_currentWidth;
    }

    public void SetCurrentWidth(float value)
    {
        m_currentWidth = value;
    }

    /// <summary>
    /// Gets a value whether the cell has no width and its height and current width equal the target width
    /// </summary>
    public bool IsWidthMatched()
    {
        // All three conditions must hold: the width is exactly zero, and both the height and the
        // current width equal the target width exactly. The float comparisons have no tolerance.
        if (m_width != 0f)
            return false;
        if (m_height != m_targetWidth)
            return false;
        return m_currentWidth == m_targetWidth;
    }

    public bool IsLocked()
    {
        return m_locked;
    }

    public void SetLocked(bool value)
    {
        m_locked = value;
    }

    public bool IsHidden()
    {
        return m_hidden;
    }

    public void SetHidden(bool value)
    {
        m_hidden = value;
    }

    /// <summary>
    /// Gets continue index when the cell continues a horizontal merge, otherwise -1
    /// </summary>
    public int GetContinueIndex()
    {
        // The stored index is reported only while the cell continues a horizontal merge. In every
        // other state the result is -1, whatever was set.
        if (GetHorizontalMerge() == CellMerge.Continue)
            return m_continueIndex;
        return -1;
    }

    public void SetContinueIndex(int value)
    {
        m_continueIndex = value;
    }

    public bool IsSelected()
    {
        return m_selected;
    }

    public void SetSelected(bool value)
    {
        m_selected = value;
    }

    /// <summary>
    /// Gets a value whether the single unmerged cell is wider than its width
    /// </summary>
    public bool NeedsResize()
    {
        // Only a positive width, no horizontal merge and a span of exactly one column qualify. A
        // zero or negative width never asks for a resize.
        if (!(GetWidth() > 0f))
            return false;
        if (GetHorizontalMerge() != CellMerge.None)
            return false;
        if (GetSpanCount() != 1)
            return false;
        // The current width must exceed the width by more than one unit. Example: width 100 and
        // current width 101 gives false, while 101.5 gives true.
        return GetCurrentWidth() - GetWidth() > 1f;
    }

    public float GetTargetWidth()
    {
        return m_targetWidth;
    }

    public void SetTargetWidth(float value)
    {
        m_targetWidth = value;
    }

    public float GetPadding()
    {
        return m_padding;
    }

    public void SetPadding(float value)
    {
        m_padding = value;
    }

    public float GetSpacing()
    {
        return m_spacing;
    }

    public void SetSpacing(float value)
    {
        m_spacing = value;
    }

    /// <summary>
    /// Gets the end offset of the cell
    /// </summary>
    public float GetEndOffset()
    {
        // The end offset adds spacing to the target width. Example: spacing 5 and target width 120
        // give 125.
        return m_spacing + m_targetWidth;
    }

    /// <summary>
    /// Gets left indent for the cell
    /// </summary>
    public float GetLeftIndent()
    {
        return m_leftIndent;
    }

    /// <summary>
    /// Sets left indent for the cell
    /// </summary>
    public void SetLeftIndent(float value)
    {
        m_leftIndent = value;
    }

    public float GetGap()
    {
        return m_gap;
    }

    public void SetGap(float value)
    {
        m_gap = value;
    }

    /// <summary>
    /// Gets preferred width type of cell
    /// </summary>
    public FtsWidth GetWidthType()
    {
        return m_columnWidthType;
    }

    /// <summary>
    /// Sets preferred width type of cell
    /// </summary>
    public void SetWidthType(FtsWidth value)
    {
        m_columnWidthType = value;
    }

    /// <summary>
    /// Gets owner of the cell
    /// </summary>
    public FleTable GetOwner()
    {
        return m_cell;
    }
    #endregion
}

/// <summary>
/// Provides row information
/// </summary>
internal class TRInfo : IComparable
{
    #region Fields
    private float m_left;
    private float m_right;
    private float m_top;
    private float m_bottom;
    private float m_height;
    private float m_offset;
    private float m_width;
    private int m_rowIndex;
    private bool m_equalized;
    private bool m_isVerticalMergeFixed;
    private bool m_isVerticalSpanFixed;
    private bool m_isVerticalZeroFixed;
    private bool m_hasSpan;
    private bool m_hasVerticalContent;
    private bool m_hasHorizontalContent;
    /// <summary>
    /// int.MinValue marks both lengths as not yet computed.
    /// </summary>
    private int m_spanLength = int.MinValue;
    private int m_offsetLength = int.MinValue;
    #endregion

    #region Properties
    /// <summary>
    /// Gets or sets bottom
    /// </summary>
    public float Bottom
    {
        get { return m_bottom; }
        set { m_bottom = value; }
    }

    /// <summary>
    /// Gets or sets height
    /// </summary>
    public float Height
    {
        get { return m_height; }
        set { m_height = value; }
    }

    /// <summary>
    /// Gets or sets offset
    /// </summary>
    public float Offset
    {
        get { return m_offset; }
        set { m_offset = value; }
    }

    /// <summary>
    /// gets or sets width
    /// </summary>
    public float Width
    {
        get { return m_width; }
        set { m_width = value; }
    }

    /// <summary>
    /// Gets or sets left
    /// </summary>
    public float Left
    {
        get { return m_left; }
        set { m_left = value; }
    }

    /// <summary>
    /// Gets or sets right bound
    /// </summary>
    public float Right
    {
        get { return m_right; }
        set { m_right = value; }
    }

    /// <summary>
    /// Gets or sets top
    /// </summary>
    public float Top
    {
        get { return m_top; }
        set { m_top = value; }
    }

    /// <summary>
    /// Gets or sets equalized column count
    /// </summary>
    public bool IsColumnsEqualized
    {
        get { return m_equalized; }
        set { m_equalized = value; }
    }

    /// <summary>
    /// Gets or sets row index
    /// </summary>
    public int RowIndex
    {
        get { return m_rowIndex; }
        set { m_rowIndex = value; }
    }

    public bool HasVerticalContent
    {
        get { return this.m_hasVerticalContent; }
        set { this.m_hasVerticalContent = value; }
    }

    public bool HasHorizontalContent
    {
        get { return this.m_hasHorizontalContent; }
        set { this.m_hasHorizontalContent = value; }
    }

    /// <summary>
    /// Gets whether the row spans a range, or sets the flag that forces it
    /// </summary>
    public bool HasSpan
    {
        get
        {
            // A row whose range starts at or before zero and ends past zero counts as spanning
            // even when the flag is unset. Example: Left -5 and Right 3 give true.
            if (!m_hasSpan && Left <= 0f && Right > 0f)
                return true;
            // A row starting past zero needs more than one unit of width to count as spanning.
            // Example: Left 4 and Right 5 gives a width of exactly 1, so the result falls through
            // to the stored flag.
            if (Left > 0f && Right - Left > 1f)
                return true;
            return m_hasSpan;
        }
        set { m_hasSpan = value; }
    }

    /// <summary>
    /// Gets whether left, right and offset are all zero
    /// </summary>
    public bool IsEmpty
    {
        // All three values must be exactly zero. A row with only Top, Bottom or Width set still
        // counts as empty.
        get { return m_left == 0f && m_right == 0f && Offset == 0f; }
    }

    /// <summary>
    /// Gets or sets equalize for column
    /// </summary>
    public bool IsVerticalMergeFixed
    {
        get { return this.m_isVerticalMergeFixed; }
        set { m_isVerticalMergeFixed = value; }
    }

    public bool IsVerticalSpanFixed
    {
        get { return m_isVerticalSpanFixed; }
        set { m_isVerticalSpanFixed = value; }
    }

    public bool IsVerticalZeroFixed
    {
        get { return m_isVerticalZeroFixed; }
        set { m_isVerticalZeroFixed = value; }
    }

    /// <summary>
    /// Gets the distance between left and right, computed once
    /// </summary>
    internal int SpanLength
    {
        get
        {
            // The distance is cached on first read, so later changes to Left or Right leave
            // SpanLength unchanged. int.MinValue marks "not yet computed" because a real result is
            // never negative. Example: Left 10.7 and Right 3.2 give 7.5, which is truncated to 7.
            if (m_spanLength == int.MinValue)
                m_spanLength = (int)Math.Abs(Left - Right);
            return m_spanLength;
        }
    }

    /// <summary>
    /// Gets the distance between left and offset, computed once
    /// </summary>
    internal int OffsetLength
    {
        get
        {
            // Same caching as SpanLength: the first read fixes the value, so set Left and Offset
            // before anything reads or sorts by it. Example: Left 2 and Offset 9.9 give 7.
            if (m_offsetLength == int.MinValue)
                m_offsetLength = (int)Math.Abs(Left - Offset);
            return m_offsetLength;
        }
    }
    #endregion

    #region IComparable Members

    public int CompareTo(object obj)
    {
        TRInfo compareRow = (TRInfo)obj;
        // Rows sort by their cached span length in whole units, so spans of 7.2 and 7.9 compare as
        // equal.
        return this.SpanLength.CompareTo(compareRow.SpanLength);
    }

    #endregion
}

/// <summary>
/// Compares rows by the distance between left and offset
/// </summary>
internal class ColumnSpecComparer : System.Collections.IComparer
{
    #region IComparer Members

    public int Compare(object objectOne, object objectTwo)
    {
        TRInfo row1 = objectOne as TRInfo;
        TRInfo row2 = objectTwo as TRInfo;

        // The as-casts give null for anything that is not a TRInfo, and the next line then throws,
        // so the list being sorted must hold only rows. Ordering uses the cached, truncated
        // OffsetLength.
        return row1.OffsetLength.CompareTo(row2.OffsetLength);
    }

    #endregion
}

/// <summary>
/// Provides border information of a cell
/// </summary>
internal class CellBorder : IComparable
{
    #region Fields
    private float m_top;
    private float m_bottom;
    private ushort? m_colorIndex;
    private float m_left;
    private float m_right;
    public float weight;
    private bool m_visibleEdge;
    private bool m_shadow;
    #endregion

    #region Accessors
    public float GetTop()
    {
        return m_top;
    }

    public void SetTop(float value)
    {
        m_top = value;
    }

    public float GetBottom()
    {
        return m_bottom;
    }

    public void SetBottom(float value)
    {
        m_bottom = value;
    }

    public float GetLeft()
    {
        return m_left;
    }

    public void SetLeft(float value)
    {
        m_left = value;
    }

    public float GetRight()
    {
        return m_right;
    }

    public void SetRight(float value)
    {
        m_right = value;
    }

    public ushort? GetColorIndex()
    {
        return m_colorIndex;
    }

    public void SetColorIndex(ushort? value)
    {
        m_colorIndex = value;
    }

    public bool IsVisibleEdge()
    {
        return m_visibleEdge;
    }

    public void SetVisibleEdge(bool value)
    {
        m_visibleEdge = value;
    }

    public bool IsShadow()
    {
        return m_shadow;
    }

    public void SetShadow(bool value)
    {
        m_shadow = value;
    }

    public bool HasColorIndex()
    {
        // A border has a color only when an index was set. A null index means none.
        return GetColorIndex().HasValue;
    }

    public int GetHashCode2()
    {
        // The hash depends only on the color index, so borders with equal colors share a hash
        // whatever their position.
        return GetColorIndex().GetHashCode();
    }
    #endregion

    #region IComparable Members

    public int CompareTo(object obj)
    {
        CellBorder compareBorder = (CellBorder)obj;
        // The comparison orders borders by their bottom edge.
        if (GetBottom() == compareBorder.GetBottom())
            return IsVisibleEdge().CompareTo(compareBorder.IsVisibleEdge());
        if (compareBorder.IsVisibleEdge() != IsVisibleEdge())
            return IsVisibleEdge() ? 1 : -1;
        // Borders whose bottoms differ and that are both visible edges or both not fall back
        // to plain ordering by bottom.
        float bottom = GetBottom();
        return bottom.CompareTo(compareBorder.GetBottom());
    }
    #endregion
}
