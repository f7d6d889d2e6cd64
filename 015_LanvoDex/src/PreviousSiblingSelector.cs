/*
 * Matches an element by its position among siblings of any type, counted backward; NthSelectorBase
 * performs the position test.
 */
using System.Collections.Generic;

internal class PreviousSiblingSelector : NthSelectorBase
{
    public PreviousSiblingSelector(TokenReader token, IList<TokenReader> arguments) : base(token, arguments)
    {
    }

    internal override bool Matches(ActionContext context)
    {
        return MatchesPosition(context.Element(), NthSelectorBase.NthType.Any, NthSelectorBase.Direction.Backward);
    }
}
