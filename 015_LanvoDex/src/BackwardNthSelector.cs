using System.Collections.Generic;

/// <summary>
/// Selector evaluated with any nth type, searching backward.
/// </summary>
internal class BackwardNthSelector : SelectorBase
{
    public BackwardNthSelector(TokenReader initial, IList<TokenReader> terms) : base(initial, terms)
    {
    }

    internal override bool ᜀ(ActionRequest request)
    {
        return ᜁ(request.ᜁ(), NthType.Any, Direction.Backward);
    }
}
