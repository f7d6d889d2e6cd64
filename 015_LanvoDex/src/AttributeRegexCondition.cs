/*
 * Pseudo-class test that matches an element only when its base URI equals a fixed string, two
 * attributes are present and non-empty, and the second attribute's value is not matched by the
 * regular expression held in the first.
 */
using System;
using System.Text.RegularExpressions;
using LanvoDex.Actions;

/// <summary>
/// Matches an element whose attribute value does not match the pattern given by another attribute.
/// </summary>
internal class AttributeRegexCondition : PseudoClassSelector
{
    public AttributeRegexCondition(Token token) : base(token)
    {
    }

    internal override bool Matches(MatchContext context)
    {
        if (!context.Element.GetBaseUri().Equals(PdfNamedAction.b("", 6)))
        {
            return false;
        }
        if (!AttributeSequence.HasAttribute(context.Element, PdfNamedAction.b("", 6)))
        {
            return false;
        }

        string pattern = AttributeSequence.GetAttributeValue(context.Element, PdfNamedAction.b("", 6));
        if (string.IsNullOrEmpty(pattern))
        {
            return false;
        }
        if (!AttributeSequence.HasAttribute(context.Element, PdfNamedAction.b("", 6)))
        {
            return false;
        }

        string value = AttributeSequence.GetAttributeValue(context.Element, PdfNamedAction.b("", 6));
        if (string.IsNullOrEmpty(value))
        {
            return false;
        }

        bool result;
        try
        {
            // The pattern is compiled on every call with a one-second timeout. An invalid pattern
            // is passed to StyleResolver.ReportError and yields false, and a match that times out
            // also yields false.
            Regex regex = new Regex(pattern, RegexOptions.None, TimeSpan.FromSeconds(1));
            // Success is negated, so the element matches when no part of the value matches. For
            // pattern "a" and value "xyz" the result is true.
            result = !regex.Match(value).Success;
        }
        catch (ArgumentException ex)
        {
            StyleResolver.ReportError(ex);
            result = false;
        }
        catch (RegexMatchTimeoutException)
        {
            result = false;
        }
        return result;
    }
}
