/*
 * Checks the context's element for an expected name and attributes. It then requires one attribute
 * to parse as an integer and passes only when that integer falls outside bounds read from optional
 * attributes. Any failed check returns false.
 */
using LanvoDex.Actions;
using System;

internal class PageRuleValidator : RuleBase
{
	public PageRuleValidator(ComponentValue value) : base(value)
	{
	}

	internal override bool Validate(ActionContext2 context)
	{
		int key = 5;
		if (!context.GetElement().GetName().Equals(PdfNamedAction.GetString(string.Empty, key)))
		{
			return false;
		}
		if (!ActionHelper.HasKey(context.GetElement(), PdfNamedAction.GetString(string.Empty, key)))
		{
			return false;
		}
		if (!ActionHelper.Matches(context.GetElement(), PdfNamedAction.GetString(string.Empty, key), PdfNamedAction.GetString(string.Empty, key), true))
		{
			return false;
		}
		if (!ActionHelper.HasKey(context.GetElement(), PdfNamedAction.GetString(string.Empty, key)))
		{
			return false;
		}
		string text = ActionHelper.GetValue(context.GetElement(), PdfNamedAction.GetString(string.Empty, key));
		int value;
		if (!int.TryParse(text, out value))
		{
			return false;
		}
		// A missing or unparsable lower bound becomes int.MinValue, so nothing falls below it; the
		// upper bound likewise defaults to int.MaxValue.
		int lower;
		if (ActionHelper.HasKey(context.GetElement(), PdfNamedAction.GetString(string.Empty, key)))
		{
			text = ActionHelper.GetValue(context.GetElement(), PdfNamedAction.GetString(string.Empty, key));
			if (!int.TryParse(text, out lower))
			{
				lower = int.MinValue;
			}
		}
		else
		{
			lower = int.MinValue;
		}
		int upper;
		if (ActionHelper.HasKey(context.GetElement(), PdfNamedAction.GetString(string.Empty, key)))
		{
			text = ActionHelper.GetValue(context.GetElement(), PdfNamedAction.GetString(string.Empty, key));
			if (!int.TryParse(text, out upper))
			{
				upper = int.MaxValue;
			}
		}
		else
		{
			upper = int.MaxValue;
		}
		// With lower 1 and upper 10, values 0 or 11 return true and 5 returns false.
		if (value < lower)
		{
			return true;
		}
		return upper < value;
	}
}
