/*
 * Models the box-shadow property as a BoxShadowValue, built either from parsed CSS terms or from a
 * ready value, with Initial taking its default from BoxShadowValue.qyc().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class BoxShadowProperty : CssValue<BoxShadowValue>
{
    internal BoxShadowProperty(CssTerm term, IList<CssTerm> terms) : base(PropertyType.BoxShadow, term, terms)
    {
    }

    internal BoxShadowProperty(BoxShadowValue value) : base(PropertyType.BoxShadow, value)
    {
    }

    private BoxShadowProperty()
    {
    }

    internal override BoxShadowValue __n5feceb66ffc86f38d952786c(IList<CssTerm> terms)
    {
        // An empty term list is rejected with CssParseException, so a BoxShadowValue is only built
        // from at least one term.
        if (terms.Count == 0)
        {
            throw new CssParseException(ini());
        }
        return new BoxShadowValue(terms);
    }

    protected override CssValue<BoxShadowValue> __n5feceb66ffc86f38d952786c()
    {
        return new BoxShadowProperty();
    }

    public static BoxShadowProperty Initial()
    {
        return new BoxShadowProperty(BoxShadowValue.qyc());
    }
}
