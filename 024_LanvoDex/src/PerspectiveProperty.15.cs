/// <summary>
/// Models the CSS perspective property, whose value is a CssValue2 built either from parsed terms
/// or passed in directly. Parsing reads the terms through a ComponentValueReader. The base class
/// gets empty instances from an override, and xoe builds one from CssValue2.jnl().
/// </summary>
internal class PerspectiveProperty : PropertyBase<CssValue2>
{
    internal PerspectiveProperty(CssTerm term, System.Collections.Generic.IList<CssTerm> terms) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Perspective, term, terms)
    {
    }

    internal PerspectiveProperty(CssValue2 value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Perspective, value)
    {
    }

    private PerspectiveProperty()
    {
    }

    internal override CssValue2 __n6b86b273ff34fce19d6b804e(System.Collections.Generic.IList<CssTerm> terms)
    {
        ComponentValueReader reader = new ComponentValueReader(jlt(), terms);
        // The single abth() result from the reader becomes the whole value.
        return new CssValue2(reader.abth());
    }

    protected override PropertyBase<CssValue2> __n6b86b273ff34fce19d6b804e()
    {
        // Gives the base class an empty instance of this concrete type through the private
        // constructor.
        return new PerspectiveProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static PerspectiveProperty xoe()
    {
        return new PerspectiveProperty(CssValue2.jnl());
    }
}
