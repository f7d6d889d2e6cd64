/*
 * Expands an overflow declaration into a horizontal and a vertical overflow declaration, added to
 * the list the caller passes in. The number of terms decides how they are split.
 * DefaultDeclarations supplies the same pair with default values.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Summary description for OverflowXProperty
/// </summary>
internal class OverflowXProperty : PropertyListBuilder
{
    /// <summary>
    /// Initializes a new instance of the OverflowXProperty class
    /// </summary>
    internal OverflowXProperty(CssTerm token, System.Collections.Generic.IList<CssTerm> values)
        : base(PropertyType.OverflowX, token, values)
    { }
    private OverflowXProperty() : base() { }
    ///<inheritdoc/>
#pragma warning disable
    protected override ComponentList Expand(IList<CssTerm> values, ComponentList result)
#pragma warning restore
    {
        switch (values.Count)
        {
            case 1:
                // With one term, both declarations get the same term list.
                result.Add(new HorizontalOverflowDeclaration(GetPropertyTerm(), values));
                result.Add(new VerticalOverflowDeclaration(GetPropertyTerm(), values));
                return result;
            case 2:
                CssValueResolver v = new CssValueResolver(GetPropertyTerm(), values);
                // Two terms that the resolver reports as a global value collapse to its first
                // value for both sides, and the second term is dropped.
                if (v.IsGlobalValue())
                {
                    result.Add(new HorizontalOverflowDeclaration(GetPropertyTerm(), new CssTerm[] { v.GetFirstValue() }));
                    result.Add(new VerticalOverflowDeclaration(GetPropertyTerm(), new CssTerm[] { v.GetFirstValue() }));
                    return result;
                }
                else
                {
                    // Otherwise the pair is split: for example, the terms hidden and scroll give
                    // hidden to the horizontal declaration and scroll to the vertical one.
                    result.Add(new HorizontalOverflowDeclaration(GetPropertyTerm(), new CssTerm[] { values[0] }));
                    result.Add(new VerticalOverflowDeclaration(GetPropertyTerm(), new CssTerm[] { values[1] }));
                    return result;
                }
            // Three or more terms fail, with the third term reported as the error.
            default:
                throw new ParseException(values[2]);
        }
    }
    /// <summary>
    /// Builds a new list on each call, horizontal first and then vertical, in the same order Expand
    /// uses.
    /// </summary>
    protected override ComponentList DefaultDeclarations()
    {
        ComponentList result = new ComponentList();
        result.Add(HorizontalOverflowDeclaration.Default());
        result.Add(VerticalOverflowDeclaration.Default());
        return result;
    }
    protected override CssProperty<CssParser> CreateInstance()
    {
        return new OverflowXProperty();
    }
}
