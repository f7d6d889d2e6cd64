/*
 * Models the display property as a DisplayValue, built from parsed CSS terms or a ready value,
 * with Initial taking its default from DisplayValue.qxq().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class DisplayProperty : CssValue<DisplayValue>
{
    internal DisplayProperty(CssTerm term, IList<CssTerm> terms) : base(PropertyType.Display, term, terms)
    {
    }

    internal DisplayProperty(DisplayValue value) : base(PropertyType.Display, value)
    {
    }

    private DisplayProperty()
    {
    }

    internal override DisplayValue __n5feceb66ffc86f38d952786c(IList<CssTerm> terms)
    {
        // There is no empty check here, so every term list, empty or not, goes straight to the
        // DisplayValue constructor.
        return new DisplayValue(terms);
    }

    protected override CssValue<DisplayValue> __n5feceb66ffc86f38d952786c()
    {
        return new DisplayProperty();
    }

    public static DisplayProperty Initial()
    {
        return new DisplayProperty(DisplayValue.qxq());
    }
}
