/*
 * Matches a compound selector made of two selector parts joined by a combinator, working right to
 * left. The Right part is tested against the current element first. The combinator then decides
 * which relative the Left part is tested against: the parent, an ancestor, the previous element
 * sibling or any earlier element sibling. ToString rebuilds the text as Left, a combinator string,
 * then Right.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Dom;
using System.Text;

internal class CombinatorSelector : ElementSelectorPart
{
    /// <summary>
    /// Set once in the constructor; it picks which relative of the current element the Left part is
    /// tested against.
    /// </summary>
    private readonly Combinator combinator;

    public Combinator Combinator
    {
        get { return combinator; }
    }

    public CombinatorSelector(CssSelector left, CssSelector right, Combinator combinator)
        : base(left, right)
    {
        this.combinator = combinator;
    }

    #region ISelector Members

    /// <summary>
    /// Testing Right first rejects most elements before any tree walk. Each Left test goes through
    /// context.ForElement, so the relative becomes the current element of that nested test.
    /// </summary>
    internal override bool Matches(ActionContext context)
    {
        ElementNode2 element = context.CurrentElement();
        if (!Right.Test(context))
        {
            return false;
        }
        switch (Combinator)
        {
            case Combinator.Child:
                // The parent must be an element node; a null parent or a non-element parent, such
                // as the document, yields false.
                if (element.ParentNode() != null && element.ParentNode().NodeKind() == NodeType.Element)
                {
                    return Left.Test(context.ForElement(element.ParentNode() as ElementNode2));
                }
                return false;

            case Combinator.Descendant:
                // Climbs one ancestor per pass and stops at the first match. For example, for an
                // element inside a section inside a body, Left is tried on the section, then on
                // the body. The loop ends when the next parent is null or is not an element.
                while (element.ParentNode() != null && element.ParentNode().NodeKind() == NodeType.Element)
                {
                    if (Left.Test(context.ForElement(element.ParentNode() as ElementNode2)))
                    {
                        return true;
                    }
                    element = element.ParentNode() as ElementNode2;
                }
                return false;

            case Combinator.Sibling:
                if (element.PreviousElementSibling() != null)
                {
                    return Left.Test(context.ForElement(element.PreviousElementSibling()));
                }
                return false;

            // Scans earlier element siblings from nearest to farthest and returns true on the
            // first one Left accepts.
            case Combinator.IndirectSibling:
                var sibling = element.PreviousElementSibling();
                while (sibling != null)
                {
                    if (Left.Test(context.ForElement(sibling)))
                    {
                        return true;
                    }
                    sibling = sibling.PreviousElementSibling();
                }
                return false;
        }
        return false;
    }

    internal override string ToString
    {
        get
        {
            var sb = new StringBuilder();
            sb.Append((object)Left);
            switch (Combinator)
            {
                case Combinator.Sibling:
                    sb.Append(PdfNamedAction.b("", 8));
                    break;

                case Combinator.Descendant:
                    sb.Append(PdfNamedAction.b("", 8));
                    break;

                case Combinator.IndirectSibling:
                    sb.Append(PdfNamedAction.b("", 8));
                    break;

                case Combinator.Child:
                    sb.Append(PdfNamedAction.b("", 8));
                    break;
            }
            sb.Append((object)Right);
            return sb.ToString();
        }
    }

    #endregion
}
