/*
 * Matches an element when exactly one node, walked from its parent's last child onward, shares its
 * local name under an ordinal ignore-case comparison.
 */
using System;

internal class ValueMatcher : CssSelectorList
{
    public ValueMatcher(CssToken token) : 
            base(token)
    {
    }

    internal override bool Matches(MatchContext context)
    {
        if ((context.GetElement().ParentNode == null))
        {
            // An element with no parent never matches.
            return false;
        }
        string name = context.GetElement().GetLocalName();
        DomNode node = context.GetElement().ParentNode.LastChild;
        int count = 0;
        do
        {
            if (node.GetName().Equals(name, StringComparison.OrdinalIgnoreCase))
            {
                count++;
            }
            // Counting stops early because any count above one already fails.
            if ((count > 2))
            {
                break;
            }
            node = node.NextSibling;
        }
        while ((node != null));
        return (count == 1);
    }
}
