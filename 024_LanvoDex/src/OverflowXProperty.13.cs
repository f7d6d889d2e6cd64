/// <summary>
/// Models the CSS overflow-x property, built either from parsed terms or from a given Overflow
/// value.
/// </summary>
internal class OverflowXProperty : CssPropertyBase<LanvoDex.General.Paper.Css.Model.Overflow>
{
    internal OverflowXProperty(CssTerm term, System.Collections.Generic.IList<CssTerm> terms) : base(LanvoDex.General.Paper.Css.Model.PropertyType.OverflowX, term, terms)
    {
    }
    internal OverflowXProperty(LanvoDex.General.Paper.Css.Model.Overflow overflow) : base(LanvoDex.General.Paper.Css.Model.PropertyType.OverflowX, overflow)
    {
    }
    private OverflowXProperty()
    {
    }
    /// <summary>
    /// Returns a new instance with no property type or value passed in, through the private
    /// constructor.
    /// </summary>
    protected override CssValue<CssTypedValue<LanvoDex.General.Paper.Css.Model.Overflow>> __n5feceb66ffc86f38d952786c()
    {
        return new OverflowXProperty();
    }
    /// <summary>
    /// Each call builds a separate property holding Overflow.Visible.
    /// </summary>
    public static OverflowXProperty CreateVisible()
    {
        return new OverflowXProperty(LanvoDex.General.Paper.Css.Model.Overflow.Visible);
    }
}
