/*
 * Holds nav-index as a NavIndexValue. ParseValue wraps the resolver's current term and rejects any
 * number that is zero or below. Default builds an auto value on an empty term through the private
 * value constructor, so the positive check applies only to parsed input.
 */
using System.Collections.Generic;

internal class NavIndexProperty : CssProperty<NavIndexValue>
{
    internal NavIndexProperty(CssTerm nameTerm, IList<CssTerm> terms) : base(LanvoDex.General.Paper.Css.Model.PropertyType.NavIndex, nameTerm, terms)
    {
    }

    private NavIndexProperty(NavIndexValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.NavIndex, value)
    {
    }

    private NavIndexProperty()
    {
    }

    internal override NavIndexValue ParseValue(IList<CssTerm> terms)
    {
        CssValueResolver resolver = new CssValueResolver(GetNameTerm(), terms);
        NavIndexValue navIndex = new NavIndexValue(resolver.Current());
        // For example, 3 passes, while 0 or -1 fails with the error reported at the current term.
        if (navIndex.GetNumber().GetValue() <= 0.0)
        {
            throw new ParseException(resolver.Current());
        }
        return navIndex;
    }

    protected override CssProperty<NavIndexValue> CreateEmpty()
    {
        return new NavIndexProperty();
    }

    internal static NavIndexProperty Default()
    {
        return new NavIndexProperty(new NavIndexValue(CssTerm.Empty(), NumericDefaults.Auto()));
    }
}
