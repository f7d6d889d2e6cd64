internal class WhiteSpaceProperty : CssPropertyBase<LanvoDex.General.Paper.Css.Model.WhiteSpace> {
    internal WhiteSpaceProperty(CssTerm term, System.Collections.Generic.IList<CssTerm> terms) : base(LanvoDex.General.Paper.Css.Model.PropertyType.WhiteSpace, term, terms)
    {
    }

    internal WhiteSpaceProperty(LanvoDex.General.Paper.Css.Model.WhiteSpace value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.WhiteSpace, value)
    {
    }

    /// <summary>
    /// Private and parameterless, so code outside this class cannot create an instance without a
    /// term or a value.
    /// </summary>
    private WhiteSpaceProperty()
    {
    }

    /// <summary>
    /// Returns a new instance made by the private constructor, so no term, term list or value
    /// reaches the base.
    /// </summary>
    protected override CssValue<CssTypedValue<LanvoDex.General.Paper.Css.Model.WhiteSpace>> __n5feceb66ffc86f38d952786c()
    {
        return new WhiteSpaceProperty();
    }

    public static WhiteSpaceProperty Default
    {
        // Each read builds a new instance holding WhiteSpace.Normal, so callers never share one
        // default object.
        get
        {
            return new WhiteSpaceProperty(LanvoDex.General.Paper.Css.Model.WhiteSpace.Normal);
        }
    }
}
