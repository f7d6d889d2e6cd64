/*
 * Matches an element against a two-part selector. The descendant condition must hold for the
 * element itself, and the ancestor condition must hold for some related node chosen by the
 * combinator. Descendant climbs all element parents, Child checks only the direct parent, Sibling
 * checks only the immediate previous sibling, and IndirectSibling walks every earlier sibling.
 * ToString joins the two parts around a single space.
 */
using System.Text;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Dom;

/// <summary>
/// Selector joining two conditions with a combinator.
/// </summary>
internal class
    CombinatorSelector : CssCombinatorSelector
{
    private readonly Combinator combinator;

    /// <summary>
    /// Initializes a new instance of the <see cref="CombinatorSelector"/> class.
    /// </summary>
    /// <param name="ancestor">The ancestor.</param>
    /// <param name="descendant">The descendant.</param>
    /// <param name="combinator">The combinator.</param>
    public
        CombinatorSelector(Condition ancestor, Condition descendant, Combinator combinator)
        : base(ancestor, descendant)
    {
        this.combinator = combinator;
    }
    /// <summary>
    /// Gets the combinator.
    /// </summary>
    /// <value>
    /// The combinator.
    /// </value>
    public Combinator Combinator => combinator;

    /// <summary>
    /// Tests element semantics wit internal selector.
    /// </summary>
    /// <param name="element">The element.</param>
    /// <returns></returns>
    internal override bool Matches(DomElement element)
    {
        var node = element.Node;
        // The element's own condition is tested first, so no tree walk happens when it fails.
        if (!Descendant.IsValid(element))
            return false;

        switch (Combinator)
        {
            case Combinator.Descendant:
                // The loop stops at the first parent that is not an element, such as the document
                // node, so the ancestor condition is tested only against elements. For a span
                // inside p inside div, with a div ancestor condition, p is tested first and then
                // div, which returns true.
                while (node.Parent != null &&
                       node.Parent.Type == NodeType.Element)
                {
                    if (Ancestor.IsValid(element.GetElement(node.Parent as DomNode)))
                        return true;
                    node = node.Parent as DomNode;
                }
                return false;
            case Combinator.Child:
                if (node.Parent != null &&
                    node.Parent.Type == NodeType.Element)
                    return Ancestor.IsValid(element.GetElement(node.Parent as DomNode));
                return false;
            case Combinator.Sibling:
                // Unlike the two parent cases, the previous sibling is passed on without any check
                // of its node type.
                if (node.PreviousSibling != null)
                    return Ancestor.IsValid(element.GetElement(node.PreviousSibling));
                return false;
            case Combinator.IndirectSibling:
                var sibling = node.PreviousSibling;
                while (sibling != null)
                {
                    if (Ancestor.IsValid(element.GetElement(sibling)))
                        return true;
                    sibling = sibling.PreviousSibling;
                }
                return false;
        }
        // Reached for any Combinator value not handled above, so such selectors never match.
        return false;
    }
    /// <summary>
    /// Converts to well-formated string value.
    /// </summary>
    /// <returns></returns>
    internal override string ToString()
    {
        var s = new StringBuilder();
        s.Append(Ancestor);
        switch (Combinator)
        {
            case Combinator.Descendant:
                s.Append(" ");
                break;
            case Combinator.Child:
                s.Append(" ");
                break;
            case Combinator.Sibling:
                s.Append(" ");
                break;
            case Combinator.IndirectSibling:
                s.Append(" ");
                break;
        }
        s.Append(Descendant);
        return s.ToString();
    }
}
