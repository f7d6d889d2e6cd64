/*
 * Matches through the inherited MatchNth, using the Type mode and the Forward direction on the
 * context's node.
 */
using System.Collections.Generic;
internal class NthOfTypeSelector : NthChildSelector {
	public NthOfTypeSelector(CssToken token, IList<CssToken> arguments)
		: base(token, arguments)
	{
	}

	internal override bool Matches(MatchContext context)
	{
		return MatchNth(context.aivz(), NthChildSelector.NthType.Type, NthChildSelector.Direction.Forward);
	}
}
