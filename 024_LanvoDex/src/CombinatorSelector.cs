/*
 * Matches a two-part CSS selector (left part, combinator, right part) against a DOM element and
 * turns it back into selector text. Matches first tests the right part against the context's
 * origin element. It then tests the left part against that element's parent, ancestors or
 * preceding element siblings, each time through a copy of the context whose origin is swapped by
 * WithOrigin. BuildSelectorText joins the string forms of both parts with the combinator's
 * separator.
 */
using System.Text;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Dom;
using LanvoDex;
using CombinatorType = LanvoDex.General.Paper.Css.Model.Combinator;

internal class CombinatorSelector : BinaryExpression
    {
        /// <summary>
        /// Set once in the constructor and read only through Combinator().
        /// </summary>
        private readonly Combinator combinatorKind;

         public CombinatorSelector(SelectorBase A_0, SelectorBase A_1, Combinator A_2)

            : base(A_0, A_1)
        {
            combinatorKind = A_2;
        }

        internal override bool Matches(DisposableScope A_0)
        {
            DomElement node = A_0.Origin();

            // The right part describes the element under test, so a failure here ends the check
            // before any tree walking.
            if (!Right().IsMatch(A_0))
            {
                return false;
            }

            var combinator = Combinator();

            switch (combinator)
            {
                case CombinatorType.Descendant:

                    // Climbs one element ancestor per pass and stops at the first parent that is
                    // missing or not an element. For "div span" with span inside p inside div, the
                    // left part is tried on p and then on div, and it returns true at div.
                    while (node.ParentNode() != null && node.ParentNode().GetNodeType() == NodeType.Element)
                    {
                        if (Left().IsMatch(A_0.WithOrigin(node.ParentNode() as DomElement)))
                        {
                            return true;
                        }

                        node = node.ParentNode() as DomElement;
                    }

                    return false;

                case CombinatorType.Child:

                    // Only the immediate parent is tested, and only when it is an element.
                    if (node.ParentNode() != null && node.ParentNode().GetNodeType() == NodeType.Element)
                    {
                        return Left().IsMatch(A_0.WithOrigin(node.ParentNode() as DomElement));
                    }

                    return false;

                case CombinatorType.Sibling:

                    // Only the nearest preceding element sibling counts; with none, there is no
                    // match.
                    if (node.PreviousElementSibling() != null)
                    {
                        return Left().IsMatch(A_0.WithOrigin(node.PreviousElementSibling()));
                    }

                    return false;

                case CombinatorType.IndirectSibling:

                    // Tries each preceding element sibling, nearest first, and stops at the first
                    // one the left part matches.
                    for (var current = node.PreviousElementSibling(); current != null; current = current.PreviousElementSibling())
                    {
                        if (Left().IsMatch(A_0.WithOrigin(current)))
                        {
                            return true;
                        }
                    }

                    return false;

                // Any other combinator value never matches.
                default:
                    return false;
            }
        }

        internal override string BuildSelectorText()
        {
            var sb = new StringBuilder();

            // Appends the selector object itself, so the output relies on the part's string form.
            sb.Append(Left());

            var combinator = Combinator();

            // For Child, with parts that render as "ul" and "li", the result is "ul > li". A
            // combinator value with no case adds no separator, so the two parts run together.
            switch (combinator)
            {
                case CombinatorType.Descendant:
                    sb.Append(" ");
                    break;
                case CombinatorType.Child:
                    sb.Append(" > ");
                    break;
                case CombinatorType.Sibling:
                    sb.Append(" + ");
                    break;
                case CombinatorType.IndirectSibling:
                    sb.Append(" ~ ");
                    break;
            }

            sb.Append(Right());

            return sb.ToString();
        }

        public Combinator Combinator()
        {
            return combinatorKind;
        }
    }
