/*
 * Matches an element against a language given as the first selector argument. The language comes
 * from ActionHelper.ᜀ when ActionHelper.ᜃ accepts the element with the same key, and otherwise
 * from the context. A null language never matches.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;

internal class LanguageTagMatcher : RuleBase2
{
    public LanguageTagMatcher(TokenReader token, IList<TokenReader> arguments)
        : base(token, arguments)
    {
    }

    internal override bool Matches(MatchContext context)
    {
        ElementNode element = context.ᜁ();
        string language;

        if (ActionHelper.ᜃ(element, PdfNamedAction.b("", 2)))
        {
            language = ActionHelper.ᜀ(element, PdfNamedAction.b("", 2));
        }
        else
        {
            language = context.ᜂ().ᜃ();
        }

        if (language == null)
        {
            return false;
        }

        var temp = ᜁ();

        if (language.Length < temp[0].Length)
        {
            return false;
        }

        // A longer value matches only as the argument followed by '-'. With argument "en", "EN-us"
        // matches but "english" does not.
        if (language.Length != temp[0].Length)
        {
            if (language.StartsWith(temp[0], StringComparison.OrdinalIgnoreCase))
            {
                return language[temp[0].Length] == '-';
            }

            return false;
        }

        return language.Equals(temp[0], StringComparison.OrdinalIgnoreCase);
    }
}
