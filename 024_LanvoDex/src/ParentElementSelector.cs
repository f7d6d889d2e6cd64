/*
 * Matches an element when the node from its ᜠ() is an Element-typed DomElement whose
 * __n01485efd6a05ab365aec7ee8() returns this same element, and this element's
 * __n9ba8e90e2376b82eff7294a5() yields null.
 */
using LanvoDex.General.Paper.Dom;

internal class ParentElementSelector : sprọ
{
	public ParentElementSelector(TokenReader reader) : base(reader)
	{
	}

	internal override bool MatchesParentElement(DisposableScope scope)
	{
		DomElement element = scope.Origin();
		// Each check returns false at once, so the cast and later calls run only on an existing
		// Element-typed node.
		if (element.ᜠ() == null)
		{
			return false;
		}
		if (element.ᜠ().ᜁ() != NodeType.Element)
		{
			return false;
		}
		DomElement parentElement = element.ᜠ() as DomElement;
		if (parentElement.__n01485efd6a05ab365aec7ee8() == null)
		{
			return false;
		}
		if (!parentElement.__n01485efd6a05ab365aec7ee8().Equals(element))
		{
			return false;
		}
		return element.__n9ba8e90e2376b82eff7294a5() == null;
	}
}
