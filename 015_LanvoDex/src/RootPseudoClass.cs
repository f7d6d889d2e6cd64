/*
 * Matches an element only when it has a parent node of element type and no following element
 * sibling.
 */
using LanvoDex.General.Paper.Dom;

internal class RootPseudoClass : PseudoClassSelector {
    public RootPseudoClass(Token token)
        : base(token) {
    }

    internal override bool Matches(MatchContext context)
    {
        DomElement element = context.afst();
        if (element.GetParentNode() == null)
        {
            return false;
        }
        return ((element.GetParentNode().GetNodeType() == NodeType.Element) && (element.NextElementSibling() == null));
    }
}
