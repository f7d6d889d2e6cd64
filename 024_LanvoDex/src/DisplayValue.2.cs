/// <summary>
/// Ties the CSS display property to DisplayType values, passing PropertyType.Display to the base
/// and supplying the factories it uses to build values and blank instances.
/// </summary>
internal class DisplayValue : CssProperty<DisplayType>
{
    internal DisplayValue(CssValue value, System.Collections.Generic.IList<CssValue> values) 
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.Display, value, values)
    {
    }

    internal DisplayValue(DisplayType display) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Display, display)
    {
    }

    /// <summary>
    /// Only reached through CreateEmpty.
    /// </summary>
    private DisplayValue()
    {
    }

    /// <summary>
    /// Wraps the whole value list in a DisplayType.
    /// </summary>
    internal override DisplayType CreateFromList(System.Collections.Generic.IList<CssValue> values)
    {
        return new DisplayType(values);
    }

    protected override CssProperty<DisplayType> CreateEmpty()
    {
        return new DisplayValue();
    }

    /// <summary>
    /// Uses DisplayType's own default.
    /// </summary>
    public static DisplayValue CreateDefault()
    {
        return new DisplayValue(DisplayType.CreateDefault());
    }
}
