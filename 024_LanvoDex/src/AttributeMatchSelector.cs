/*
 * Matches an element by testing one of its attribute values against a regular expression taken
 * from another of its attributes. The element's jna must first equal a fixed literal, and both
 * attributes must be present and non-empty. If any of these checks fails, the result is false.
 */
using System;
using System.Text.RegularExpressions;
using LanvoDex.Actions;

internal class AttributeMatchSelector : CompositeSelector
{
    public AttributeMatchSelector(CssToken token)
        : base(token)
    {
    }

    internal override bool Matches
                (ContextScope scope)
    {
        string pattern = null;
        string value = null;

        if (!scope.GetScope().jna().Equals(PdfNamedAction.b("Q~y{`j", 16)))
        {
            return false;
        }

        if (!CssSelector.HasAttribute(scope.GetScope(), PdfNamedAction.b("\x64gue", 16)))
        {
            return false;
        }

        pattern = CssSelector.
                    GetAttributeValue(scope.GetScope(),
                    PdfNamedAction.b("\x64gue", 16));

        if (string.IsNullOrEmpty(pattern))
        {
            return false;
        }

        if (!CssSelector.HasAttribute(scope.GetScope(), PdfNamedAction.b("\x64\x9a\xa0", 16)))
        {
            return false;
        }

        value = CssSelector.
                    GetAttributeValue(scope.GetScope(), PdfNamedAction.b("\x64\x9a\xa0", 16));

        if (string.IsNullOrEmpty(value))
        {
            return false;
        }

        try
        {
            // The pattern text comes from the document's own attribute, so the one-second timeout
            // bounds how long matching can run.
            var regex = new Regex(pattern, RegexOptions.None, TimeSpan.FromSeconds(1));
            // The result is inverted: the selector reports true when the pattern does not match
            // the value.
            return !regex.Match(value).Success;
        }
        catch (ArgumentException error)
        {
            Logger.tau(error);
            return false;
        }
        catch (RegexMatchTimeoutException)
        {
            return false;
        }
    }
}
