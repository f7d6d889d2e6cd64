/*
 * Matches by calling the inherited innerIs on the context's element, with the type-based mode and
 * the backward direction.
 */
using System.Runtime.CompilerServices;

internal class LastOfTypeSelector : NthChildSelector
{
	public LastOfTypeSelector(CssTerm subselector, System.Collections.Generic.IList<CssTerm> simpleSelectors) : base(subselector, simpleSelectors)
	{
	}

	internal override bool MatchesElement(ActionContext2 element)
	{
		return innerIs(element.GetElement(), NthChildSelector.NthType.Type, NthChildSelector.Direction.Backward);
	}
}
