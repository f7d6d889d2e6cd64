/*
 * Decides whether an element matches a selector made of a left part, a right part and a
 * combinator, testing the right part against the element itself first and then the left part
 * against elements related to it. The combinator picks the relation: the previous element sibling,
 * the parent, any ancestor, or any earlier sibling. Each related element is tested by handing
 * context.WithElement(related) to the left part. ToString joins the two parts with a separator
 * chosen by the combinator.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Dom;

/// <summary>
/// Matches an element against two selectors joined by a combinator.
/// </summary>
internal class CombinatorSelector : Selector
{

    #region Fields

    /// <summary>
    /// Set only in the constructor and never changed afterwards; it picks the branch taken in both
    /// Matches and ToString.
    /// </summary>
    Combinator _combinator;

    #endregion

    #region ctor

    /// <summary>
    /// Creates a new combinator selector with the given left-hand-side,
    /// right-hand-side and the given combinator.
    /// </summary>
    /// <param name="leftHandSide">The left hand side.</param>
    /// <param name="rightHandSide">The right hand side.</param>
    /// <param name="combinator">The combinator.</param>
    public CombinatorSelector(ActionHelper leftHandSide,
        ActionHelper rightHandSide, Combinator combinator)
        : base(leftHandSide, rightHandSide)
    {
        _combinator = combinator;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets the combinator.
    /// </summary>
    public Combinator Combinator
    {
        get { return _combinator; }
    }

    #endregion

    #region Internal Methods

    /// <summary>
    /// Matching runs right to left: the context element is the subject and must match the
    /// right-hand side, then the left-hand side is tried on related elements, and the result is
    /// false when no related element exists.
    /// </summary>
    internal override bool Matches(MatchContext context)
    {
        ElementNode element = context.Element;

        // Testing the right-hand side first rejects a non-matching subject before any walk over
        // siblings or ancestors starts.
        if (!RightHandSide.Match(context))
            return false;

        switch (_combinator)
        {
            case Combinator.Sibling:
                // An element that is first among its siblings has no previous element sibling, so
                // the adjacent-sibling relation cannot hold.
                if (element.PreviousElementSibling == null)
                    return false;

                return LeftHandSide.Match(context.WithElement(element.PreviousElementSibling));

            case Combinator.Child:
                if (element.ParentElement == null)
                    return false;

                // Only a parent whose node type is Element is tried; any other parent gives false
                // without calling the left-hand side.
                return element.ParentElement.NodeType == NodeType.Element &&
                    LeftHandSide.Match(context.WithElement(element.ParentElement as ElementNode));

            case Combinator.Descendant:
                // Walks up one ancestor at a time and returns on the first match; for body > div >
                // p with p as subject, div is tried before body, and the loop ends at a null or
                // non-element parent.
                while (element.ParentElement != null && element.ParentElement.NodeType == NodeType.Element)
                {
                    if (LeftHandSide.Match(context.WithElement(element.ParentElement as ElementNode)))
                        return true;

                    // Moving the cursor up means the next pass tests the grandparent.
                    element = element.ParentElement as ElementNode;
                }

                return false;

            case Combinator.IndirectSibling:
                // Starting from the preceding sibling means the subject itself is never tested
                // against the left-hand side.
                ElementNode sibling = element.PreviousElementSibling;

                while (sibling != null)
                {
                    if (LeftHandSide.Match(context.WithElement(sibling)))
                        return true;

                    // Stepping backwards tries the nearest earlier sibling first and ends after
                    // the first sibling in the parent.
                    sibling = sibling.PreviousElementSibling;
                }

                return false;

            // A combinator value not listed above never matches.
            default:
                return false;
        }
    }

    /// <summary>
    /// Appends the left-hand side, a separator for the combinator, then the right-hand side; an
    /// unlisted combinator adds no separator.
    /// </summary>
    internal override string ToString
    {
        get 
        {
            var builder = new System.Text.StringBuilder();
            builder.Append(LeftHandSide);
            switch (_combinator)
            {
                case Combinator.Sibling:
                    builder.Append(" ");
                    break;

                case Combinator.Child:
                    builder.Append(" ");
                    break;

                case Combinator.Descendant:
                    builder.Append(" ");
                    break;

                case Combinator.IndirectSibling:
                    builder.Append(" ");
                    break;
            }

            builder.Append(RightHandSide);
            return builder.ToString();
        }
    }

    #endregion
}
