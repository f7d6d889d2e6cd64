/*
 * Two attribute-selector conditions test the element held by a SelectorContext.
 * RegexMatchCondition first requires a tag name and a non-empty pattern attribute. It then counts
 * a missing or empty value attribute as a match, and otherwise runs the pattern against that value
 * with a timeout. ParentElementCondition matches only when the element is the first element child
 * of an element parent.
 */
using System;
using LanvoDex.General.Paper.Dom;
using System.Text.RegularExpressions;
using LanvoDex.Actions;

internal class RegexMatchCondition : AttributeSelector
{
    public RegexMatchCondition(CssTokenReader reader)
        : base(reader)
    {

    }

    internal override bool MatchesUrlPattern(SelectorContext context)
    {
        if (!context.Element().GetTagName().Equals(PdfNamedAction.b("", 12)))
            return false;

        if (!Selector.HasAttribute(context.Element(), PdfNamedAction.b("", 12)))
            return false;

        string pattern = Selector.GetAttribute(context.Element(), PdfNamedAction.b("", 12));
        // An absent or empty pattern rejects the element before any Regex is built.
        if (String.IsNullOrEmpty(pattern))
            return false;

        // Once a pattern exists, having no value to test counts as satisfied rather than failed.
        if (!Selector.HasAttribute(context.Element(), PdfNamedAction.b("", 12)))
            return true;

        string attribute = Selector.GetAttribute(context.Element(), PdfNamedAction.b("", 12));
        if (String.IsNullOrEmpty(attribute))
            return true;

        try
        {
            // The one-second timeout bounds runaway backtracking, and a timeout is caught below
            // and reported as no match.
            Regex regex = new Regex(pattern, RegexOptions.None, TimeSpan.FromSeconds(1));
            return regex.Match(attribute).Success;
        }
        catch (ArgumentException argumentException)
        {
            // A malformed pattern throws ArgumentException, which is passed to
            // StyleResolver.Rethrow; the false below is returned only if that call comes back.
            StyleResolver.Rethrow(argumentException);
            return false;
        }
        catch (RegexMatchTimeoutException)
        {
            return false;
        }
    }
}

internal class ParentElementCondition : AttributeSelector
{
    public ParentElementCondition(CssTokenReader reader)
        : base(reader)
    {
    }

    internal override bool MatchesParentElement(SelectorContext context)
    {
        DomNode2 element = context.Element();
        if (element.GetParentNode() == null)
            return false;

        // A parent such as the document node is not an element, so its child fails here.
        if (element.GetParentNode().GetNodeType() != NodeType.Element)
            return false;

        DomNode2 parent = element.GetParentNode() as DomNode2;
        if (parent.GetFirstElementChild() == null)
            return false;

        return parent.GetFirstElementChild().Equals(element);
    }
}
