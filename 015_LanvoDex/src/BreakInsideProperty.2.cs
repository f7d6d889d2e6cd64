/*
 * Defines the BreakInside enum property over Break, built either from parser tokens or from a
 * Break value. Auto() returns an instance holding Break.Auto, and CreateInstance returns an empty
 * one.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;

class BreakInsideProperty: EnumProperty<Break>
{
    internal BreakInsideProperty(TokenReader A_0, IList<TokenReader> A_1)
        : base(PropertyType.BreakInside, A_0, A_1)
    {
    }

    internal BreakInsideProperty(Break A_0)
        : base(PropertyType.BreakInside, A_0)
    {
    }

    private BreakInsideProperty()
    {
    }

    protected override TypedStyleProperty<EnumPropertyValue<Break>> CreateInstance()
    {
        return new BreakInsideProperty();
    }

    public static BreakInsideProperty Auto()
    {
        return new BreakInsideProperty(Break.Auto);
    }
}
