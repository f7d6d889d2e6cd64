/// <summary>
/// Models the CSS margin-top property: both public constructors pass PropertyType.MarginTop to the
/// base, from parsed terms or a ready value, and CreateDefault builds one from CssValue2.oqv().
/// </summary>
internal class MarginTopProperty : CssProperty2<CssValue2>
{
    internal MarginTopProperty(CssTerm term, System.Collections.Generic.IList<CssTerm> terms)
    : base(LanvoDex.General.Paper.Css.Model.PropertyType.MarginTop, term, terms)
    {
    }

    internal MarginTopProperty(CssValue2 value)
    : base(LanvoDex.General.Paper.Css.Model.PropertyType.MarginTop, value)
    {
    }

    private MarginTopProperty()
    {
    }
    /// <summary>
    /// Overrides the base factory, returning a blank instance of this subtype built through the
    /// private parameterless constructor.
    /// </summary>
    protected override CssProperty2<CssValue2> CreateInstance() => new MarginTopProperty();

    [System.Runtime.CompilerServices.SpecialName]
    public static MarginTopProperty CreateDefault() => new MarginTopProperty(CssValue2.oqv());
}
