/*
 * Pseudo-class selector that matches only when the context element's base URI equals a fixed
 * string and a chain of attribute checks all pass. The chain tests for attribute presence and for
 * one of two attribute values, then lower-cases a final attribute value and compares it with two
 * accepted strings.
 */
using System;
using LanvoDex.Actions;

internal class SelectorMatcher : PseudoClassSelector
{
	public SelectorMatcher(Token token)
		: base(token)
	{
	}

	internal override bool Matches(MatchContext context)
	{
		int key = 7;
		if (!context.afst().GetBaseUri().Equals(PdfNamedAction.b("", key)))
		{
			return false;
		}
		if (!AttributeSequence.HasAttribute(context.afst(), PdfNamedAction.b("", key)))
		{
			return false;
		}
		// The check fails only when both value comparisons fail, so either value is enough to
		// continue.
		if (!AttributeSequence.AttributeEquals(context.afst(), PdfNamedAction.b("", key), PdfNamedAction.b("", key))
			&& !AttributeSequence.AttributeEquals(context.afst(), PdfNamedAction.b("", key), PdfNamedAction.b("", key)))
		{
			return false;
		}
		if (!AttributeSequence.HasAttribute(context.afst(), PdfNamedAction.b("", key)))
		{
			return false;
		}
		// Lower-casing happens before both comparisons below, so the attribute's letter case does
		// not affect the comparison.
		string value = AttributeSequence.GetAttributeValue(context.afst(), PdfNamedAction.b("", key)).ToLower();
		if (value.Equals(PdfNamedAction.b("", key)))
		{
			return true;
		}
		return value.Equals(PdfNamedAction.b("", key));
	}
}
