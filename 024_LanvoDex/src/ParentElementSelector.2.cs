/*
 * Matches an element only when its parent is an element and that parent's primary child is this
 * same element.
 */
using LanvoDex.General.Paper.Dom;

internal class ParentElementSelector : PseudoClassSelector
{
	public ParentElementSelector(TokenReader reader)
		: base(reader)
	{
	}

	internal override bool Matches(DisposableScope scope)
	{
		DomElement element = scope.Origin();
		if (element.ParentNode() == null)
		{
			return false;
		}
		// A parent that is not an element node gives no match, so the cast below always sees an
		// element.
		if (element.ParentNode().GetNodeType() != NodeType.Element)
		{
			return false;
		}
		DomElement parent = element.ParentNode() as DomElement;
		if (parent.GetPrimaryChild() == null)
		{
			return false;
		}
		return parent.GetPrimaryChild().Equals(element);
	}
}
