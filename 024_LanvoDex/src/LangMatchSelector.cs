/*
 * Gets the element's language from Selector helpers on the element, or from the context's
 * LanguageTag when joc reports false. It then compares that language, ignoring case, with only the
 * first range that jpc() returns.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Matches an element whose language equals the given language range
/// or starts with it followed by a hyphen.
/// </summary>
class LangMatchSelector : AttributeSelector
{
    public LangMatchSelector(CssTokenReader s1, IList<CssTokenReader> selectors)
        : base(s1, selectors)
    {
    }

    internal override bool MatchesLanguage(SelectorContext context)
    {
        DomNode2 element = context.Element;
        string language = string.Empty;

        if (Selector.joc(element, ""))
        {
            language = Selector.__n7902699be42c8a8e46fbbb45(element, "");
        }
        else
        {
            language = context.LanguageTag.vis();
        }

        if (language == null)
        {
            return false;
        }

        string range = jpc()[0];
        // A shorter language cannot match, and this check also keeps the index read on the final
        // line inside the string.
        if (language.Length < range.Length)
        {
            return false;
        }

        if (language.Length == range.Length)
        {
            return language.Equals(range, StringComparison.OrdinalIgnoreCase);
        }

        if (!language.StartsWith(range, StringComparison.OrdinalIgnoreCase))
        {
            return false;
        }

        // For range en, the language en-US passes the prefix check and has '-' at index 2, so it
        // matches; english fails because index 2 holds 'g'.
        return language[range.Length] == '-';
    }
}
