/*
 * Overrides MatchNamedActionSequence as a chain of early exits: the element name, an attribute
 * presence check, one of two attribute values, a second presence check and a final value test must
 * all pass.
 */
using System;

internal class NamedActionSequenceMatcher : AttributeSelector
{
	public NamedActionSequenceMatcher(CssTokenReader reader)
		: base(reader)
	{
	}

	internal override bool MatchNamedActionSequence(SelectorContext context)
	{
		if (!context.Element.Name.Equals(""))
		{
			return false;
		}
		if (!Selector.HasAttribute(context.Element, ""))
		{
			return false;
		}
		// Passing either equality test is enough to continue.
		if (!Selector.AttributeEquals(context.Element, "", "") && !Selector.AttributeEquals(context.Element, "", ""))
		{
			return false;
		}
		if (!Selector.HasAttribute(context.Element, ""))
		{
			return false;
		}
		return Selector.AttributeEquals(context.Element, "", "");
	}
}
