/*
 * Selector that compares an element's language value with the first argument text, matching it
 * exactly or as a prefix followed by a hyphen, ignoring case.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;

internal class LanguageMatcher : CssSelectorList
{
    public LanguageMatcher(CssToken token, IList<CssToken> arguments) : base(token, arguments)
    {
    }

    internal override bool Matches(MatchContext context)
    {
        ElementNode2 element = context.Current;
        string language = string.Empty;

        // Without the attribute, the selector's own text is used instead.
        if (!ActionFilterBase.HasAttribute(element, PdfNamedAction.b("", 1)))
        {
            language = context.Selector.Text;
        }
        else
        {
            language = ActionFilterBase.GetAttributeValue(element, PdfNamedAction.b("", 1));
        }

        if (language == null)
        {
            return false;
        }

        string expected = ChildTexts[0];
        if (language.Length < expected.Length)
        {
            return false;
        }
        if (language.Length == expected.Length)
        {
            return language.Equals(expected, StringComparison.OrdinalIgnoreCase);
        }
        // Longer values match only when a hyphen follows the prefix: with expected "en", "en-GB"
        // passes and "english" fails at index 2.
        if (!language.StartsWith(expected, StringComparison.OrdinalIgnoreCase))
        {
            return false;
        }
        return language[expected.Length] == '-';
    }
}
