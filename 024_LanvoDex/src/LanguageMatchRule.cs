/*
 * Decides whether a target matches a language argument. It takes the language from an attribute on
 * the target element when one is present, and otherwise from another value on the target. It then
 * compares the language with the first argument, ignoring case, either as an exact match or as a
 * prefix followed by a hyphen.
 */
using System;
using System.Collections.Generic;

internal class LanguageMatchRule : ActionBase
{
    public LanguageMatchRule(ComponentValue2 value, IList<ComponentValue2> arguments) : base(value, arguments)
    {
    }

    internal override bool Matches(ActionTarget target)
    {
        Element4 element = target.aixe();
        string language = string.Empty;
        if (ActionHelper.iwv(element, LanvoDex.Actions.PdfNamedAction.b("", 15)))
        {
            language = ActionHelper.__n7902699be42c8a8e46fbbb45(element, LanvoDex.Actions.PdfNamedAction.b("", 15));
        }
        else
        {
            language = target.aixb().uqx();
        }
        if (language == null)
        {
            return false;
        }
        string expected = ixv()[0];
        if (language.Length < expected.Length)
        {
            return false;
        }
        // With expected "en", "EN" matches here, "en-US" matches in the prefix branch because
        // character 2 is '-', and "eng" fails there.
        if (language.Length == expected.Length)
        {
            return language.Equals(expected, StringComparison.OrdinalIgnoreCase);
        }
        if (language.StartsWith(expected, StringComparison.OrdinalIgnoreCase))
        {
            return language[expected.Length] == '-';
        }
        return false;
    }
}
