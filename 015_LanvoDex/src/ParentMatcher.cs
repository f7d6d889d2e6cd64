/*
 * Matches an element only when it is the first element child of a parent that is itself an
 * element.
 */
using LanvoDex.General.Paper.Dom;

internal class ParentMatcher : CssSelectorList
{
    public ParentMatcher(CssToken token) : base(token)
    {
    }

    internal override bool Matches(MatchContext context)
    {
        ElementNode2 element = context.Current;
        if (element.ParentNode == null)
        {
            return false;
        }
        if (element.ParentNode().Kind != NodeType.Element)
        {
            return false;
        }

        ElementNode2 parent = element.ParentNode as ElementNode2;
        if (parent.FirstElementChild == null)
        {
            return false;
        }
        // Equality is decided by Equals on the first element child, not by a position index.
        return parent.FirstElementChild.Equals(element);
    }
}
