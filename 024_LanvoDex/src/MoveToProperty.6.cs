/*
 * Models the move-to property as a MoveToValue, built from parsed terms or a ready value, with
 * Initial taking its default from MoveToValue.qxd().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class MoveToProperty : CssValue<MoveToValue>
{
    internal MoveToProperty(CssTerm term, IList<CssTerm> terms) : base(PropertyType.MoveTo, term, terms)
    {
    }

    private MoveToProperty()
    {
    }

    internal MoveToProperty(MoveToValue value) : base(PropertyType.MoveTo, value)
    {
    }

    internal override MoveToValue __n5feceb66ffc86f38d952786c(IList<CssTerm> terms)
    {
        // The ValueParser gets the whole term list. aaom() is called before the term from aaok()
        // is wrapped in a MoveToValue.
        ValueParser parser = new ValueParser(ini(), terms);
        parser.aaom();
        return new MoveToValue(parser.aaok());
    }

    protected override CssValue<MoveToValue> __n5feceb66ffc86f38d952786c()
    {
        return new MoveToProperty();
    }

    public static MoveToProperty Initial()
    {
        return new MoveToProperty(MoveToValue.qxd());
    }
}
