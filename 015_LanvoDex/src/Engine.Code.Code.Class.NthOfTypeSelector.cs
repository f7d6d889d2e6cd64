/*
 * Pseudo-class selector that passes the element to the base MatchesNth with NthType.Type and
 * forward direction, so positions are counted only among siblings of the same type.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css;

internal class NthOfTypeSelector : PseudoSelector
{
    public NthOfTypeSelector(CssToken token, IList<CssToken> arguments)
		: base(token, arguments)
    {
    }

    internal override bool Matches(MatchContext context)
    {
        return this.MatchesNth(context.Element(), PseudoSelector.NthType.Type, PseudoSelector.Direction.Forward);
    }
}
