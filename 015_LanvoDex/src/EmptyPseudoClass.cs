/*
 * Matches any element, except that an element whose name equals one looked-up string matches only
 * if it has the attribute named by that same lookup.
 */
using System;

internal class EmptyPseudoClass : PseudoClassSelector
{
    public EmptyPseudoClass(Token token) : base(token)
    { }

    internal override bool Matches(MatchContext context)
    {
        if (context.GetElement().GetName().Equals(LanvoDex.Actions.PdfNamedAction.b("", 3)))
        {
            return AttributeSequence.HasAttribute(context.GetElement(), LanvoDex.Actions.PdfNamedAction.b("", 3));
        }

        return true;
    }
}
