/*
 * Selector that matches by passing the request's ᜁ() result to the inherited ᜁ check, with
 * NthType.Any and forward direction.
 */
using System.Collections.Generic;

internal class AnyNthSelector : SelectorBase
{
    public AnyNthSelector(TokenReader token, IList<TokenReader> tokens) : base(token, tokens)
    {
    }

    internal override bool Matches(ActionRequest request)
    {
        return ᜁ(request.ᜁ(), SelectorBase.NthType.Any, SelectorBase.Direction.Forward);
    }
}
