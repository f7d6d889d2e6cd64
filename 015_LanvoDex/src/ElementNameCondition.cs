/*
 * Pseudo-class test that matches an element by scanning its parent's child elements for the first
 * whose base URI equals the element's upper-case tag name, ignoring case.
 */
using System;
using LanvoDex.General.Paper.Dom;

/// <summary>
/// Matches an element that is the first of its name among its siblings.
/// </summary>
internal class ElementNameCondition : PseudoClassSelector
{
    public ElementNameCondition(Token token) : base(token)
    {
    }

    internal override bool Matches(MatchContext context)
    {
        DomElement element = context.Element;
        // Elements with no parent, or whose parent is not an element node, never match.
        if (element.GetParentNode() == null)
        {
            return false;
        }
        if (element.GetParentNode().GetNodeType() != NodeType.Element)
        {
            return false;
        }

        string name = element.UpperTagName();
        // The scan starts at the parent's last child element and follows NextElementSibling. The
        // first sibling that qualifies decides the result, and if none qualifies the element
        // matches.
        DomElement sibling = ((DomElement)element.GetParentNode()).LastChildElement();
        while (sibling != null)
        {
            if (sibling.GetBaseUri().Equals(name, StringComparison.OrdinalIgnoreCase))
            {
                return sibling.Equals(element);
            }
            sibling = sibling.NextElementSibling();
        }
        return true;
    }
}
