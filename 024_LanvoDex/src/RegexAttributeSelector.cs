/*
 * Applies only to "@hyphenate" elements, using their non-empty "@prefix" attribute as a regular
 * expression that is tested against the "@attributeName" attribute.
 */
using System;
using System.Text.RegularExpressions;

internal class RegexAttributeSelector : PseudoClassSelector
{
	public RegexAttributeSelector(TokenReader reader)
		: base(reader)
	{
	}

	internal override bool Matches(DisposableScope scope)
	{
		string pattern = null;
		string text = null;
		if (!scope.Origin().GetName().Equals("@hyphenate"))
		{
			return false;
		}
		if (!SelectorBase.HasAttribute(scope.Origin(), "@prefix"))
		{
			return false;
		}
		pattern = SelectorBase.GetAttribute(scope.Origin(), "@prefix");
		if (string.IsNullOrEmpty(pattern))
		{
			return false;
		}
		// A missing or empty "@attributeName" counts as a match, not a failure.
		if (!SelectorBase.HasAttribute(scope.Origin(), "@attributeName"))
		{
			return true;
		}
		text = SelectorBase.GetAttribute(scope.Origin(), "@attributeName");
		if (string.IsNullOrEmpty(text))
		{
			return true;
		}
		try
		{
			Regex regex = new Regex(pattern);
			return regex.Match(text).Success;
		}
		catch (ArgumentException ex)
		{
			ErrorReporter.Report(ex);
			return false;
		}
	}
}
