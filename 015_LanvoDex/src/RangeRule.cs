/*
 * Matches an element against a pseudo-class: a fixed element name and attribute value must hold,
 * and then an integer attribute must fall within optional inclusive bounds, with missing or
 * unparsable numbers treated leniently.
 */
using System;
using LanvoDex.Actions;

internal class RangeRule : PseudoClassSelector
{
	public RangeRule(Token token) : base(token)
	{
	}

	internal override bool Matches(MatchContext context)
	{
		int key = 14;
		if (!context.afst().igp().Equals(PdfNamedAction.b("", key)))
		{
			return false;
		}
		if (!AttributeSequence.HasAttribute(context.afst(), PdfNamedAction.b("", key)))
		{
			return false;
		}
		if (!AttributeSequence.AttributeEquals(context.afst(), PdfNamedAction.b("", key), PdfNamedAction.b("", key), true))
		{
			return false;
		}
		// An absent or non-numeric value to test counts as a match rather than a failure.
		if (!AttributeSequence.HasAttribute(context.afst(), PdfNamedAction.b("", key)))
		{
			return true;
		}
		int value;
		string text = AttributeSequence.GetAttributeValue(context.afst(), PdfNamedAction.b("", key));
		if (!int.TryParse(text, out value))
		{
			return true;
		}
		// Absent or unparsable bounds widen to int.MinValue and int.MaxValue, so either side can
		// be left open.
		int min;
		if (!AttributeSequence.HasAttribute(context.afst(), PdfNamedAction.b("", key)))
		{
			min = int.MinValue;
		}
		else
		{
			text = AttributeSequence.GetAttributeValue(context.afst(), PdfNamedAction.b("", key));
			if (!int.TryParse(text, out min))
			{
				min = int.MinValue;
			}
		}
		int max;
		if (!AttributeSequence.HasAttribute(context.afst(), PdfNamedAction.b("", key)))
		{
			max = int.MaxValue;
		}
		else
		{
			text = AttributeSequence.GetAttributeValue(context.afst(), PdfNamedAction.b("", key));
			if (!int.TryParse(text, out max))
			{
				max = int.MaxValue;
			}
		}
		// Both bounds are inclusive: for example, value 5 with max 3 fails, while value 5 with min
		// 5 and no max passes.
		if (min > value)
		{
			return false;
		}
		return value <= max;
	}
}
