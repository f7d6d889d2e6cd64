/*
 * Matches an element when the base check ᜀ passes for it and its ᜄ() equals this selector's ᜃ(),
 * ignoring case.
 */
using System;

internal class TagNameMatcher : sprἇ
{
    public TagNameMatcher(TokenReader token)
        : base(token)
    {
    }

    internal override bool Matches(MatchContext context)
    {
        ElementNode element = context.ᜁ();

        if (!ᜀ(element, context))
        {
            return false;
        }

        return element.ᜄ().Equals(ᜃ(), StringComparison.OrdinalIgnoreCase);
    }
}
