/*
 * Selector condition that matches only an element whose parent is the document object itself, not
 * an element, and whose tag name equals a fixed name obtained from PdfNamedAction.b, ignoring
 * case.
 */
using System;
using LanvoDex.Actions;

internal class NameMatchCondition : SelectorList
{
    public NameMatchCondition(TokenReader reader)
        : base(reader)
    { }

    internal override bool Matches(ActionContext context)
    {
        if (!ReferenceEquals(context.Element.Parent, context.Element.Document))
            return false;

        return context.Element.TagName.Equals(PdfNamedAction.b("", 15), StringComparison.OrdinalIgnoreCase);
    }
}
