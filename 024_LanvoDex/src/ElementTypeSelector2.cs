/*
 * Matches an element that passes IsCandidate and whose name equals the selector value, ignoring
 * case.
 */
using System;

internal class ElementTypeSelector2 : MatchRule
{
	public ElementTypeSelector2(TokenReader reader)
		: base(reader)
	{
	}

	internal override bool Matches(DisposableScope scope)
	{
		DomElement element = scope.Origin();
		if (!IsCandidate(element, scope))
		{
			return false;
		}
		return element.GetName().Equals(SelectorValue(), StringComparison.OrdinalIgnoreCase);
	}
}
