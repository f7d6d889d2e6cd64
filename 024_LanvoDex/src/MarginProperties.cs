using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// CSS style declaration that relates to margins.
/// </summary>
internal class MarginProperties : StyleBase
{
    #region Constructors
    internal MarginProperties(StyleContext context)
        : base(context)
    { }
    #endregion

    #region Members

    /// <summary>
    /// Gets the computed width of the top margin.
    /// </summary>
    public virtual Margin MarginTop
    {
        get { return GetCalculatedProperty(PropertyType.MarginTop, MarginTopProperty.Initial).Header(); }
    }

    /// <summary>
    /// Gets the computed width of the right margin.
    /// </summary>
    public virtual Margin MarginRight
    {
        get { return GetCalculatedProperty(PropertyType.MarginRight, MarginRightProperty.Initial).Header(); }
    }

    /// <summary>
    /// Gets the computed width of the bottom margin.
    /// </summary>
    public virtual Margin MarginBottom
    {
        get { return GetCalculatedProperty(PropertyType.MarginBottom, MarginBottomProperty.CreateDefault()).Header(); }
    }

    /// <summary>
    /// Gets the computed width of the left margin.
    /// </summary>
    public virtual Margin MarginLeft
    {
        get { return GetCalculatedProperty(PropertyType.MarginLeft, MarginLeftProperty.Initial).Header(); }
    }
    #endregion
}
