/*
 * Matches a language pseudo-class by comparing the element's language with the first argument,
 * either exactly or as a prefix followed by a hyphen.
 */
using System;
using System.Collections.Generic;

internal class LanguageSelector : PseudoClassSelector
{
	public LanguageSelector(TokenReader reader, IList<TokenReader> arguments)
		: base(reader, arguments)
	{
	}

	internal override bool Matches(DisposableScope scope)
	{
		DomElement element = scope.Origin();
		string language = string.Empty;
		// The element's own "@language" attribute takes precedence; only without it is the scope
		// target's language used.
		if (SelectorBase.HasAttribute(element, "@language"))
		{
			language = SelectorBase.GetAttribute(element, "@language");
		}
		else
		{
			language = scope.Target().GetLanguage();
		}
		if (language == null)
		{
			return false;
		}
		string expected = Arguments()[0];
		if (language.Length < expected.Length)
		{
			return false;
		}
		if (language.Length == expected.Length)
		{
			return language.Equals(expected, StringComparison.OrdinalIgnoreCase);
		}
		if (!language.StartsWith(expected, StringComparison.OrdinalIgnoreCase))
		{
			return false;
		}
		// With the argument "en", both "en" and "en-US" match, but "english" does not because the
		// character at index 2 must be '-'.
		return language[expected.Length] == '-';
	}
}
