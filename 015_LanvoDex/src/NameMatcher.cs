/*
 * Matches an element only when the base node check passes and the element's base URI equals
 * NamespaceUri, compared ordinally with case ignored.
 */
using System;

internal class NameMatcher : NamespaceSelector
{
    public NameMatcher(Token token)
        : base (token)
    {
    }

    internal override bool Matches(MatchContext context)
    {
        var element = context.Element;

        if (!MatchesNode(element, context))
        {
            return false;
        }

        return element.GetBaseUri().Equals(NamespaceUri, StringComparison.OrdinalIgnoreCase);
    }
}
