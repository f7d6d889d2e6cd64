/*
 * Matches a target by regular expression. The target element must have a given name and a
 * non-empty pattern attribute. The pattern is then run against a second attribute's text, and an
 * invalid pattern is logged and counts as no match.
 */
using System;
using System.Text.RegularExpressions;

internal class RegexMatchRule : ActionBase
{
    public RegexMatchRule(ComponentValue2 value) : base(value)
    {
    }

    internal override bool Matches(ActionTarget target)
    {
        if (!target.aixe().ivj().Equals(LanvoDex.Actions.PdfNamedAction.b("", 13)))
        {
            return false;
        }
        if (!ActionHelper.iwv(target.aixe(), LanvoDex.Actions.PdfNamedAction.b("", 13)))
        {
            return false;
        }
        string pattern = ActionHelper.__n7902699be42c8a8e46fbbb45(target.aixe(), LanvoDex.Actions.PdfNamedAction.b("", 13));
        if (string.IsNullOrEmpty(pattern))
        {
            return false;
        }
        // A missing or empty input attribute counts as a match, so only a present, non-empty value
        // can fail the test.
        if (!ActionHelper.iwv(target.aixe(), LanvoDex.Actions.PdfNamedAction.b("", 13)))
        {
            return true;
        }
        string input = ActionHelper.__n7902699be42c8a8e46fbbb45(target.aixe(), LanvoDex.Actions.PdfNamedAction.b("", 13));
        if (string.IsNullOrEmpty(input))
        {
            return true;
        }
        bool matched;
        try
        {
            // Building the Regex here means an invalid pattern throws ArgumentException, which is
            // logged and turned into false instead of escaping the rule check.
            Regex regex = new Regex(pattern);
            matched = regex.Match(input).Success;
        }
        catch (ArgumentException ex)
        {
            ErrorLog.siy(ex);
            matched = false;
        }
        return matched;
    }
}
