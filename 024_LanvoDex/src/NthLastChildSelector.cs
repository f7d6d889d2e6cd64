using System.Collections.Generic;

/// <summary>
/// Matches elements by their position counted from the last sibling.
/// </summary>
internal class NthLastChildSelector : PseudoSelectorBase
{
    #region ctor

    public NthLastChildSelector(CssTokenReader token, IList<CssTokenReader> arguments)
        : base(token, arguments)
    {
    }

    #endregion

    #region Methods

    internal override bool Matches(SelectorContext context)
    {
        return MatchesNth(context.Element, NthType.Any, Direction.Backward);
    }

    #endregion
}
