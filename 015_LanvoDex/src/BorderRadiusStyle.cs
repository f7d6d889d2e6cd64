internal class BorderRadiusStyle : ComputedStyleAccessor
{
    internal BorderRadiusStyle(StyleContext domNode) : base(domNode) { }

    /// <summary>
    /// Gets the border radius at the top left corner of a border box
    /// </summary>
    public BorderRadius2 TopLeftRadius
    {
        get { return this.GetProperty<BorderTopLeftRadius2>(LanvoDex.General.Paper.Css.Model.PropertyType.BorderTopLeftRadius, BorderTopLeftRadius2.CreateDefault()).Value; }
    }

    /// <summary>
    /// Gets the border radius at the top right corner of a border box
    /// </summary>
    public BorderRadius2 TopRightRadius
    {
        get { return this.GetProperty<BorderTopRightRadius2>(LanvoDex.General.Paper.Css.Model.PropertyType.BorderTopRightRadius, BorderTopRightRadius2.CreateDefault()).Value; }
    }

    /// <summary>
    /// Gets the border radius at the bottom right corner of a border box
    /// </summary>
    public BorderRadius2 BottomRightRadius
    {
        get { return this.GetProperty<BorderBottomRightRadius2>(LanvoDex.General.Paper.Css.Model.PropertyType.BorderBottomRightRadius, BorderBottomRightRadius2.CreateDefault()).Value; }
    }

    /// <summary>
    /// Gets the border radius at the bottom left corner of a border box
    /// </summary>
    public BorderRadius2 BottomLeftRadius
    {
        get { return this.GetProperty<BorderBottomLeftRadius2>(LanvoDex.General.Paper.Css.Model.PropertyType.BorderBottomLeftRadius, BorderBottomLeftRadius2.CreateDefault()).Value; }
    }
}
