using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// CSS style declaration that deals with grid column placement.
/// </summary>
internal class GridItemProperties : StyleBase
{
    #region Constructors
    internal GridItemProperties(StyleContext context)
        : base(context)
    { }
    #endregion
    #region Members

    /// <summary>
    /// Gets the GridColumnSpan.
    /// </summary>
    public int ColumnSpan
    {
        get { return (int)GetCalculatedProperty(PropertyType.GridColumnSpan, GridColumnSpanProperty.Initial).Header().Number.Value; }
    }

    /// <summary>
    /// Gets the GridColumnAlign.
    /// </summary>
    public GridAlign ColumnAlign
    {
        get { return GetCalculatedProperty(PropertyType.GridColumnAlign, GridColumnAlignProperty.Initial).Header().Value; }
    }

    /// <summary>
    /// Gets the GridColumnSizing.
    /// </summary>
    public GridSizing ColumnSizing
    {
        get { return GetCalculatedProperty(PropertyType.GridColumnSizing, GridColumnSizingProperty.Initial).Header().Value; }
    }
    #endregion
}
