/*
 * Padding-right property holding a PropertyValue, built from tokens or from a given value, with no
 * parsing override of its own.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class PaddingRightProperty : PropertyBase<PropertyValue>
{
    internal PaddingRightProperty(CssTerm current, IList<CssTerm> tokens)
        : base(PropertyType.PaddingRight, current, tokens)
    {
    }
    internal PaddingRightProperty(PropertyValue cssValue)
        : base(PropertyType.PaddingRight, cssValue)
    {
    }
    private PaddingRightProperty()
    {
    }
    protected override PropertyBase<PropertyValue> CreateInstance()
    {
        return new PaddingRightProperty();
    }

    public static PaddingRightProperty CreateDefault()
    {
        // The default pairs the ykm() term with a length of 0 in CssUnitType.Number, a unitless
        // zero rather than zero of some unit.
        return new PaddingRightProperty(new PropertyValue(CssTerm.ykm(),
                                                          new CssLength(0, CssUnitType.Number)));
    }
}
