/*
 * Derives layout metrics for a chart overlay from the scale factor and resolved font of its
 * CellLayout, and counts the items that are not hidden. Two ColumnSet lists share one ChartData
 * owner. The secondary list controls hiding: when it is empty, nothing is hidden and counts come
 * straight from the owner or series. Its items' alignment also chooses the column width. Every
 * measure returns 0 when no font has been resolved. Dispose releases the layout and the items in
 * both lists once.
 */
using System;
using System.Collections;
using System.Drawing;

internal class ResultSet : IOverlay
{
    #region Fields
    private CellLayout _layout;
    private ChartData _owner;
    private Alignment2 _state;
    private ColumnSet _primaryList;
    private ColumnSet _secondaryList;
    internal bool IsMeasured;
    internal bool IsArranged;
    private bool _disposed;
    internal ArrayList Entries = new ArrayList();
    private bool _isVisible = true;
    private bool _enabled = true;
    #endregion

    #region Constructor
    /// <summary>
    /// The layout and both lists are bound to the same owner, and State starts at
    /// Alignment2.Default.
    /// </summary>
    internal ResultSet(ChartData owner, object source, ShapeKind kind)
    {
        _layout = new CellLayout(owner, source, kind);
        _owner = owner;
        _state = Alignment2.Default;
        _primaryList = new ColumnSet(owner);
        _secondaryList = new ColumnSet(owner);
    }

    /// <summary>
    /// The finalizer passes false, so the layout and list items are not touched from the finalizer
    /// thread.
    /// </summary>
    ~ResultSet()
    {
        Dispose2(false);
    }
    #endregion

    #region Properties
    public CellBase LayoutInfo
    {
        get { return _layout; }
    }

    public Alignment2 State
    {
        get { return _state; }
        set { _state = value; }
    }

    public IItemList Items
    {
        get { return _primaryList; }
    }

    internal bool IsVisible
    {
        get { return _isVisible; }
        set { _isVisible = value; }
    }

    public bool Enabled
    {
        get { return _enabled; }
        set { _enabled = value; }
    }
    #endregion

    #region Methods
    internal ChartData GetOwner()
    {
        return _owner;
    }

    internal CellLayout GetLayout()
    {
        return _layout;
    }

    internal ColumnSet GetSecondaryList()
    {
        return _secondaryList;
    }

    internal ColumnSet GetPrimaryList()
    {
        return _primaryList;
    }

    /// <summary>
    /// An empty secondary list means nothing is hidden, so the full picture-list count is returned.
    /// Otherwise the secondary list's hidden count is subtracted from it.
    /// </summary>
    internal int CountItems()
    {
        if (_secondaryList.Count == 0)
            return GetOwner().GetPictureList().Count;
        return GetOwner().GetPictureList().Count - _secondaryList.CountHidden();
    }

    /// <summary>
    /// Same rule as the overload above, applied to the points of one series instead of the owner's
    /// picture list.
    /// </summary>
    internal int CountItems(DataSeries3 series)
    {
        if (_secondaryList.Count == 0)
            return series.GetPoints().Count;
        return series.GetPoints().Count - _secondaryList.CountHidden();
    }

    /// <summary>
    /// Returns false for an empty secondary list or a null item at the index. Only an item that
    /// exists and reports IsHidden counts as hidden.
    /// </summary>
    internal bool IsItemHidden(int index)
    {
        if (_secondaryList.Count == 0)
            return false;
        ChartItem item = _secondaryList.GetItem(index);
        if (item == null)
            return false;
        return item.IsHidden();
    }

    /// <summary>
    /// Height is the scale factor rounded to an int, and is 0 when no font is resolved.
    /// </summary>
    internal int MeasureHeight()
    {
        if (_layout.ResolvedFont == null)
            return 0;
        return ChartRenderHelper.RoundToNearestInt(_layout.GetScaleFactor());
    }

    /// <summary>
    /// Baseline is 20% of the scale factor; for example, a scale of 20 gives 4.
    /// </summary>
    internal int MeasureBaseline()
    {
        if (_layout.ResolvedFont == null)
            return 0;
        return ChartRenderHelper.RoundToNearestInt(_layout.GetScaleFactor() * 0.2f);
    }

    /// <summary>
    /// Span is 20% of the scale factor with a floor of 4. A scale of 15 gives 3, which is raised to
    /// 4, while a scale of 30 gives 6.
    /// </summary>
    internal int MeasureSpan()
    {
        if (_layout.ResolvedFont == null)
            return 0;
        int span = ChartRenderHelper.RoundToNearestInt(_layout.GetScaleFactor() * 0.2f);
        if (span >= 4)
            return span;
        return 4;
    }

    internal int MeasureLabel()
    {
        if (_layout.ResolvedFont == null)
            return 0;
        // Fonts of size 6 or less take a larger share of the scale. With a scale of 20, a size-10
        // font gives 20 × 0.465 = 9.3, which rounds to 9; anything below 3 is raised to 3.
        float factor = _layout.ResolvedFont.Size <= 6f ? 0.6f : 0.465f;
        int label = ChartRenderHelper.RoundToNearestInt(_layout.GetScaleFactor() * factor);
        if (label >= 3)
            return label;
        return 3;
    }

    /// <summary>
    /// Width is 36 when any visible secondary item has a text alignment other than None, and 27
    /// otherwise.
    /// </summary>
    internal int GetColumnWidth()
    {
        if (HasAlignedItems())
            return 36;
        return 27;
    }

    internal SizeF GetPreferredSize()
    {
        // Unlike MeasureHeight, the height here is the unrounded scale factor.
        return new SizeF(GetColumnWidth(), _layout.GetScaleFactor());
    }

    /// <summary>
    /// Returns a quarter of the scale factor, at least 2, as a negative shift. For example, a scale
    /// of 4 gives 1, which is raised to 2 and returned as −2.
    /// </summary>
    internal float GetOffsetX()
    {
        if (_layout.ResolvedFont == null)
            return 0f;
        float offset = _layout.GetScaleFactor() * 0.25f;
        if (offset < 2f)
            offset = 2f;
        return -offset;
    }

    internal float GetOffsetY()
    {
        if (_layout.ResolvedFont == null)
            return 0f;
        // Fonts of size 6 or less get no vertical shift. A size-10 font gives 0.01 + 10 × 0.02 =
        // 0.21, so a scale of 20 yields −4.2; the magnitude is capped at 10.
        float factor = 0.01f;
        if (_layout.ResolvedFont.Size <= 6f)
            factor = 0f;
        else
            factor += _layout.ResolvedFont.Size * 0.02f;
        float offset = _layout.GetScaleFactor() * factor;
        if (offset > 10f)
            offset = 10f;
        return -offset;
    }

    /// <summary>
    /// Returns on the first qualifying item, so list order only affects how much is scanned.
    /// </summary>
    private bool HasAlignedItems()
    {
        foreach (ChartItem item in GetSecondaryList())
        {
            // Series items are skipped when the series is null, the item is hidden or the series
            // is not shown; only then is the series format's alignment checked.
            if (item.GetKind() == BorderKind.Series)
            {
                DataSeries3 series = item.GetSeries();
                if (series == null || item.IsHidden() || !series.IsShown())
                    continue;
                if (series.GetFormat().GetTextStyle().Alignment != Alignment8.None)
                    return true;
            }
            else
            {
                // Every other kind is checked through its cursor, and is skipped when the cursor
                // is null or the item is hidden.
                Cursor cursor = item.GetCursor();
                if (cursor == null || item.IsHidden())
                    continue;
                if (cursor.GetFormat().GetTextStyle().Alignment != Alignment8.None)
                    return true;
            }
        }
        return false;
    }
    #endregion

    #region IDisposable Members
    public void Dispose()
    {
        Dispose2(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The _disposed flag makes repeated calls do nothing. Managed members are released only on the
    /// explicit path, and the flag is set on both paths.
    /// </summary>
    protected virtual void Dispose2(bool disposing)
    {
        if (_disposed)
            return;
        if (disposing)
        {
            if (_layout != null)
                _layout.Dispose();
            if (_secondaryList != null)
            {
                foreach (ChartItem item in _secondaryList)
                    item.Dispose();
            }
            if (_primaryList != null)
            {
                foreach (ChartItem item in _primaryList)
                    item.Dispose();
            }
        }
        _disposed = true;
    }
    #endregion
}
