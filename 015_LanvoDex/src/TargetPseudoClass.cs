/*
 * Matches only when the element's name and attributes pass a chain of checks against looked-up
 * strings. Every path that fails a check returns false.
 */
using System;

internal class TargetPseudoClass : PseudoClassSelector
{
    public TargetPseudoClass(Token token) : base(token)
    { }

    internal override bool Matches(MatchContext context)
    {
        if (!context.GetElement().GetName().Equals(LanvoDex.Actions.PdfNamedAction.b("", 8)))
        {
            return false;
        }

        if (!AttributeSequence.HasAttribute(context.GetElement(), LanvoDex.Actions.PdfNamedAction.b("", 8)))
        {
            return false;
        }

        // Only this branch can return true, and then only if the nested attribute check also
        // holds.
        if (AttributeSequence.AttributeEquals(context.GetElement(), LanvoDex.Actions.PdfNamedAction.b("", 8), LanvoDex.Actions.PdfNamedAction.b("", 8)) ||
            AttributeSequence.AttributeEquals(context.GetElement(), LanvoDex.Actions.PdfNamedAction.b("", 8), LanvoDex.Actions.PdfNamedAction.b("", 8)))
        {
            if (AttributeSequence.HasAttribute(context.GetElement(), LanvoDex.Actions.PdfNamedAction.b("", 8)))
            {
                return AttributeSequence.AttributeEquals(context.GetElement(), LanvoDex.Actions.PdfNamedAction.b("", 8), LanvoDex.Actions.PdfNamedAction.b("", 8));
            }
            return false;
        }

        return false;
    }
}
