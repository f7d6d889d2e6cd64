/*
 * Pseudo-class selector that passes the element to the base MatchesNth with NthType.Any and
 * forward direction, so positions are counted among siblings of any type.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css;

internal class NthChildSelector : PseudoSelector
{
    public NthChildSelector(CssToken token, IList<CssToken> arguments)
		: base(token, arguments)
    {
    }

    internal override bool Matches(MatchContext context)
    {
        return this.MatchesNth(context.Element(), PseudoSelector.NthType.Any, PseudoSelector.Direction.Forward);
    }
}
