/*
 * Tests whether an element sits under an element parent as that parent's only element child.
 */
using System;
using LanvoDex.General.Paper.Dom;

internal class RootElementMatcher : CssSelectorList
{
    public RootElementMatcher(CssToken token) : base(token)
    {
    }

    internal override bool Matches(MatchContext node)
    {
        ElementNode2 element = node.Element;

        // The element must be the parent's first element child and have no next element sibling;
        // an element with no parent, or with a non-element parent, fails.
        if (element.Parent != null && element.Parent.NodeType == NodeType.Element)
        {
            ElementNode2 parent = element.Parent as ElementNode2;
            if (parent.FirstElementChild == null || !parent.FirstElementChild.Equals(element))
            {
                return false;
            }
            return element.NextElementSibling == null;
        }
        return false;
    }
}
