/*
 * A selector that matches an element only when it is the sole child of its parent with its name.
 * Names are compared case-insensitively, and a root element never matches.
 */
using System;

internal class NamedLinkMatcher : SelectorList
{
    public NamedLinkMatcher(TokenReader reader) : base(reader)
    {
    }

    internal override bool Matches(ActionContext context)
    {
        if (context.GetElement().GetParent() == null)
            return false;
        string name = context.GetElement().GetName();
        DomNode node = context.GetElement().GetParent().GetFirstChild();
        int count = 0;
        // The element counts itself among its siblings. The loop stops early once more than two
        // matches are found.
        do
        {
            if (node.GetName().Equals(name, StringComparison.OrdinalIgnoreCase))
                count++;
            if (count > 2)
                break;
            node = node.GetNextSibling();
        }
        while (node != null);
        // Exactly one match means no other sibling shares the name.
        return count == 1;
    }
}
