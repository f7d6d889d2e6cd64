/// <summary>
/// Box-sizing property storing a BoxSizing enum value through CssStructValue, either built by the
/// base class from tokens or given directly. Create gives ContentBox as the default. CreateInstance
/// supplies a bare instance for the base class to fill.
/// </summary>
internal class BoxSizingProperty : CssStructValue<LanvoDex.General.Paper.Css.Model.BoxSizing> {
    internal BoxSizingProperty(Token token, System.Collections.Generic.IList<Token> values)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.BoxSizing, token, values)
    {
    }

    internal BoxSizingProperty(LanvoDex.General.Paper.Css.Model.BoxSizing value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.BoxSizing, value)
    {
    }

    private BoxSizingProperty()
        : base()
    {
    }

    protected override CssPropertyValue<StructValue<LanvoDex.General.Paper.Css.Model.BoxSizing>> CreateInstance()
    {
        return new BoxSizingProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static BoxSizingProperty Create()
    {
        return new BoxSizingProperty(LanvoDex.General.Paper.Css.Model.BoxSizing.ContentBox);
    }
}
