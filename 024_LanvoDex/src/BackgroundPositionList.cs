/// <summary>
/// Holds a background-position property value, built either by parsing a list of CSS terms into a
/// CssValue2 or from an existing CssValue2, and offers a default instance.
/// </summary>
internal class BackgroundPositionList : PropertyBase<CssValue2>
{
    private BackgroundPositionList()
    {
    }

    internal BackgroundPositionList(CssTerm term, System.Collections.Generic.IList<CssTerm> terms) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundPosition, term, terms)
    {
    }

    internal BackgroundPositionList(CssValue2 value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundPosition, value)
    {
    }

    internal override CssValue2 CreateValue(System.Collections.Generic.IList<CssTerm> terms)
    {
        // An empty term list cannot form a position, so it is rejected with an exception instead
        // of yielding an empty value.
        if (terms.Count == 0)
        {
            throw new CssValueException(ikh());
        }

        return new CssValue2(terms);
    }

    protected override PropertyBase<CssValue2> CreateValue()
    {
        // Uses the private parameterless constructor, so the new instance carries no property type
        // or value.
        return new BackgroundPositionList();
    }

    public static BackgroundPositionList CreateDefault()
    {
        return new BackgroundPositionList(CssValue2.kvu());
    }
}
