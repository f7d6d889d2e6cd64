/*
 * Matches elements by the inherited nth logic, counting position with NthType.Any and
 * Direction.Backward, so every jmx link is counted.
 */
using System.Collections.Generic;

internal class DescendantSelector : NthChildSelector
{
	public DescendantSelector(CssToken attributeToken, IList<CssToken> relativeSelector)
		: base(attributeToken, relativeSelector)
	{
	}

	internal override bool Matches(ContextScope element)
	{
		return this.MatchesNth(element.GetScope(), NthChildSelector.NthType.Any, NthChildSelector.Direction.Backward);
	}
}
