/*
 * Elements whose tag differs from a given name always match; elements with that tag match only if
 * they carry a given attribute.
 */
using LanvoDex.Actions;

internal class TagAttributeMatcher : SelectorList
{
    public TagAttributeMatcher(TokenReader token) : base(token)
    {
    }

    internal override bool Matches(ActionContext context)
    {
        if (!context.Element.TagName.Equals(PdfNamedAction.b("", 2)))
        {
            return true;
        }

        return CssSelector.HasAttribute(context.Element, PdfNamedAction.b("", 2));
    }
}
