/*
 * Models outline-style over the BorderStyle values, with no term-parsing override of its own, and
 * Initial defaults to BorderStyle.None.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class OutlineStyleProperty : CssPropertyBase<BorderStyle>
{
    internal OutlineStyleProperty(CssTerm term, IList<CssTerm> terms) : base(PropertyType.OutlineStyle, term, terms)
    {
    }

    internal OutlineStyleProperty(BorderStyle value) : base(PropertyType.OutlineStyle, value)
    {
    }

    private OutlineStyleProperty()
    {
    }

    protected override CssValue<CssTypedValue<BorderStyle>> __n5feceb66ffc86f38d952786c()
    {
        // Gives an instance that holds no value, through the private constructor.
        return new OutlineStyleProperty();
    }

    public static OutlineStyleProperty Initial()
    {
        return new OutlineStyleProperty(BorderStyle.None);
    }
}
