/*
 * Accepts an element only when the ᜋ() of its ᜎ() style context is among the position types given
 * at construction; if none were given, nothing matches.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal partial class PositionTypeFilter : ElementMatcher, Combinator2<DomElement>
{
    public PositionTypeFilter(params PositionType[] A_0)
    {
        tma = new List<PositionType>(A_0);
    }
    public override bool Accepts(DomElement A_0)
    {
        return tma.Contains((A_0.ᜎ() as StyleContext).ᜋ());
    }
}
