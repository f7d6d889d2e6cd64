/*
 * Delegates MatchTypeBackward to the base MatchesNth, asking for the type-based count taken in the
 * backward direction.
 */
using System;
using System.Collections.Generic;

internal class TypeBackwardFinder : PseudoSelectorBase
{
	public TypeBackwardFinder(CssTokenReader reader, IList<CssTokenReader> arguments)
		: base(reader, arguments)
	{
	}

	internal override bool MatchTypeBackward(SelectorContext context)
	{
		return MatchesNth(context.Element, PseudoSelectorBase.NthType.Type, PseudoSelectorBase.Direction.Backward);
	}
}
