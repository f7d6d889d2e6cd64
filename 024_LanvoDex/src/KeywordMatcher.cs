/*
 * Matches only a root element, one whose parent is the owning document itself, and only if its
 * name passes a case-insensitive comparison.
 */
using System;

internal class KeywordMatcher : RuleBase
{
    public KeywordMatcher(CssToken token) : base(token)
    {
    }

    internal override bool Matches(MatchContext context)
    {
        // Reference check, so a same-looking parent node does not count.
        if (ReferenceEquals(context.Element.Parent, context.Element.OwnerDocument))
        {
            return context.Element.Name.Equals("", StringComparison.OrdinalIgnoreCase);
        }

        return false;
    }
}
