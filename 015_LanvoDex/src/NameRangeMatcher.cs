/*
 * Matches an element only when every test in a chain passes: the tag name, then an attribute's
 * presence, then a value equal to either of two strings, then a second presence test and a final
 * value test. The names and values all come from PdfNamedAction.b, and the first failed test
 * returns false.
 */
using LanvoDex.Actions;

internal class NameRangeMatcher : SelectorList
{
    public NameRangeMatcher(TokenReader token) : base(token)
    {
    }

    internal override bool Matches(ActionContext context)
    {
        if (!context.Element.TagName.Equals(PdfNamedAction.b("", 10)))
        {
            return false;
        }

        if (!CssSelector.HasAttribute(context.Element, PdfNamedAction.b("", 10)))
        {
            return false;
        }

        // Either of the two value comparisons is enough to continue.
        if (!CssSelector.AttributeEquals(context.Element, PdfNamedAction.b("", 10), PdfNamedAction.b("", 10))
            && !CssSelector.AttributeEquals(context.Element, PdfNamedAction.b("", 10), PdfNamedAction.b("", 10)))
        {
            return false;
        }

        if (!CssSelector.HasAttribute(context.Element, PdfNamedAction.b("", 10)))
        {
            return false;
        }

        return CssSelector.AttributeEquals(context.Element, PdfNamedAction.b("", 10), PdfNamedAction.b("", 10));
    }
}
