/*
 * Tests whether an element matches a two-part selector. The right-hand part (Second) must match
 * the element itself, and the left-hand part (First) must match a related element: an ancestor,
 * the parent, the previous element sibling or any earlier element sibling, depending on the
 * combinator. Each related element is tested through node.ForNode. Describe writes the selector
 * back as text: First, then the combinator text, then Second.
 */
using System.Text;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Represents two selectors joined by a combinator
/// </summary>
///
internal partial class CombinatorSelector : SelectorBase
{
    public CombinatorSelector(ArgumentHelper first, ArgumentHelper second, Combinator combinator)
        : base(first, second)
    {
        this.combinator = combinator;
    }

    #region Properties 
    /// <summary>
    /// Get combinator 
    /// </summary>
    public Combinator Kind
    {
        get { return combinator; }
    }
    #endregion

    #region Overrides

    /// <summary>
    /// Matches the element
    /// </summary>
    /// <param name="node">The node being matched</param>
    /// <returns>True if matched else false</returns>
    internal override bool Matches(ActionEvent node)
    {
        DomNode current = node.Node;
        DomNode sibling = null;

        // The element itself is checked first, so a failed match returns before any ancestor or
        // sibling is visited.
        if (!Second.MatchElement(node))
            return false;

        switch (Kind)
        {
            case Combinator.Descendant:
                // The walk climbs only while the parent is an element, so it stops below the first
                // non-element parent. It returns at the first ancestor that First matches.
                while (current.ParentNode != null && current.ParentNode.NodeType == LanvoDex.General.Paper.Dom.NodeType.Element)
                {
                    if (First.MatchElement(node.ForNode(current.ParentNode as DomNode)))
                        return true;

                    current = current.ParentNode as DomNode;
                }
                break;
            case Combinator.Child:
                // Only the immediate parent is tested, and only if it is an element.
                if (current.ParentNode != null && current.ParentNode.NodeType == LanvoDex.General.Paper.Dom.NodeType.Element)
                    return First.MatchElement(node.ForNode(current.ParentNode as DomNode));
                break;
            case Combinator.Sibling:
                // Only the nearest preceding element sibling is tested.
                if (current.PreviousElementSibling != null)
                    return First.MatchElement(node.ForNode(current.PreviousElementSibling));
                break;
            case Combinator.IndirectSibling:
                // Preceding element siblings are tested from the nearest outward, and the first
                // match succeeds.
                sibling = current.PreviousElementSibling;
                while (sibling != null)
                {
                    if (First.MatchElement(node.ForNode(sibling)))
                        return true;

                    sibling = sibling.PreviousElementSibling;
                }
                break;
        }

        // Reached when no related element matched or the combinator is none of the four cases.
        return false;
    }

    /// <summary>
    /// Builds the text of the selector
    /// </summary>
    /// <returns>Rule clause</returns>
    internal override string Describe()
    {
        StringBuilder sb = new StringBuilder();
        // StringBuilder.Append(object) uses each selector's ToString for First and Second.
        sb.Append(First);
        switch (Kind)
        {
            case Combinator.Descendant:
                sb.Append(LanvoDex.Actions.PdfNamedAction.b("", 14));
                break;
            case Combinator.Child:
                sb.Append(LanvoDex.Actions.PdfNamedAction.b("", 14));
                break;
            case Combinator.Sibling:
                sb.Append(LanvoDex.Actions.PdfNamedAction.b("", 14));
                break;
            case Combinator.IndirectSibling:
                sb.Append(LanvoDex.Actions.PdfNamedAction.b("", 14));
                break;
        }
        sb.Append(Second);
        return sb.ToString();
    }
    #endregion
}
