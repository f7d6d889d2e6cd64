/*
 * Validates an action target as an integer within optional bounds. Three checks on the target must
 * pass first. A missing or unparsable value passes, and a missing or unparsable bound becomes an
 * open end.
 */
using System;
using LanvoDex.Actions;

internal class RangeActionValidator : ActionBase
{
	public RangeActionValidator(ComponentValue2 value)
		: base(value)
	{
	}

	internal override bool Validate(ActionTarget target)
	{
		int value;
		int min;
		int max;
		string text;
		int num = 19;
		if (!target.aixe().ivj().Equals(PdfNamedAction.b("", num)))
		{
			return false;
		}
		if (!ActionHelper.iwv(target.aixe(), PdfNamedAction.b("", num)))
		{
			return false;
		}
		if (!ActionHelper.__n7902699be42c8a8e46fbbb45(target.aixe(), PdfNamedAction.b("", num), PdfNamedAction.b("", num), true))
		{
			return false;
		}
		// With no value to test there is nothing that can fall out of range, so validation
		// succeeds.
		if (!ActionHelper.iwv(target.aixe(), PdfNamedAction.b("", num)))
		{
			return true;
		}
		text = ActionHelper.__n7902699be42c8a8e46fbbb45(target.aixe(), PdfNamedAction.b("", num));
		if (!int.TryParse(text, out value))
		{
			return true;
		}
		if (ActionHelper.iwv(target.aixe(), PdfNamedAction.b("", num)))
		{
			text = ActionHelper.__n7902699be42c8a8e46fbbb45(target.aixe(), PdfNamedAction.b("", num));
			if (!int.TryParse(text, out min))
			{
				// Open lower end: with no usable min, any parsed value passes this side.
				min = int.MinValue;
			}
		}
		else
		{
			min = int.MinValue;
		}
		if (ActionHelper.iwv(target.aixe(), PdfNamedAction.b("", num)))
		{
			text = ActionHelper.__n7902699be42c8a8e46fbbb45(target.aixe(), PdfNamedAction.b("", num));
			if (!int.TryParse(text, out max))
			{
				max = int.MaxValue;
			}
		}
		else
		{
			max = int.MaxValue;
		}
		// Both bounds are inclusive: min 1 and max 10 accept 1 and 10 and reject 0 and 11.
		if (min > value)
		{
			return false;
		}
		return value <= max;
	}
}
