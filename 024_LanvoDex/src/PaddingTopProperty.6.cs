/*
 * Models padding-top as a LengthValue2, with no term-parsing override of its own.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class PaddingTopProperty : CssValue<LengthValue2>
{
    internal PaddingTopProperty(CssTerm term, IList<CssTerm> terms) : base(PropertyType.PaddingTop, term, terms)
    {
    }

    internal PaddingTopProperty(LengthValue2 value) : base(PropertyType.PaddingTop, value)
    {
    }

    private PaddingTopProperty()
    {
    }

    protected override CssValue<LengthValue2> __n5feceb66ffc86f38d952786c()
    {
        return new PaddingTopProperty();
    }

    public static PaddingTopProperty Initial()
    {
        // The default is a length of 0 in CssUnitType.Number, paired with the term from
        // CssTerm.wis(), so the initial padding is zero.
        return new PaddingTopProperty(new LengthValue2(CssTerm.wis(), new CssLength(0f, CssUnitType.Number)));
    }
}
