/*
 * Matches an element against a language argument. The language is taken from the element's
 * xml:lang attribute or, when that attribute is absent, from the scope's computed value. It
 * matches when it equals the first argument text ignoring case, or starts with that text followed
 * by a hyphen.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Dom;

internal class ClassNameSelector : CompositeSelector
{
	public ClassNameSelector(CssToken token, IList<CssToken> arguments)
		: base(token, arguments)
	{
	}

	internal override bool Matches(ContextScope scope)
	{
		var node = scope.GetScope();
		var language = string.Empty;
		if (!CssSelector.HasAttribute(node, "xml:lang"))
		{
			language = scope.ComputeTau().vis();
		}
		else
		{
			language = CssSelector.GetAttributeValue(node, "xml:lang");
		}
		// A null language, from either source, never matches.
		if (language == null)
		{
			return false;
		}
		var expected = Texts()[0];
		if (language.Length < expected.Length)
		{
			return false;
		}
		if (language.Length == expected.Length)
		{
			return language.Equals(expected, StringComparison.OrdinalIgnoreCase);
		}
		if (language.StartsWith(expected, StringComparison.OrdinalIgnoreCase))
		{
			// Example: expected "en" matches "en-US" because language[2] is '-', but it does not
			// match "english".
			return language[expected.Length] == '-';
		}
		return false;
	}
}
