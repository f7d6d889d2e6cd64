/*
 * Selector rule that matches only an element whose name is in the current document context's
 * supported set and that carries a given attribute with a given value.
 */
using System;

internal class ElementAttributeRule : RuleBase2
{
    public ElementAttributeRule(TokenReader token)
        : base(token)
    {
    }

    internal override bool Matches(MatchContext context)
    {
        int num = 4;
        ElementNode element = context.GetElement();
        if (!DocumentContext2.Current.SupportedElements.Contains(element.GetName()))
        {
            return false;
        }
        // Presence is checked before the value comparison; a missing attribute fails the match.
        if (ActionHelper.HasAttribute(element, LanvoDex.Actions.PdfNamedAction.b("", num)))
        {
            return ActionHelper.AttributeEquals(element, LanvoDex.Actions.PdfNamedAction.b("", num), LanvoDex.Actions.PdfNamedAction.b("", num));
        }
        return false;
    }
}
