/*
 * Matches a compound CSS selector built from two parts joined by a combinator, and renders it back
 * to text. Matching runs right to left: the target part must match the element first, and only
 * then is the previous part tested against related elements. Each candidate is checked by rebasing
 * the same match context onto it with WithElement. The text form is the previous part, the
 * combinator's separator, then the target part.
 */
using System.Text;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Dom;

internal class CombinatorSelector : Selector
    {
        public CombinatorSelector(SelectorNode cssSelector1, SelectorNode cssSelector2, Combinator combinator) : base(cssSelector1, cssSelector2)
        {
            Combinator = combinator;
        }

        public Combinator Combinator { get; }

        internal override bool Matches(MatchContext element)
        {
            var current = element.Element;
            // Checking the target first avoids walking ancestors or siblings for elements that can
            // never match.
            if (!TargetSelector.IsMatch(element))
                return false;
            switch (Combinator)
            {
                case Combinator.Descendant:
                    // Climbs ancestors one level at a time and stops at the first non-element
                    // parent, such as a document node, so only element ancestors are tested.
                    while (current.Parent != null && current.Parent.NodeType == NodeType.Element)
                    {
                        if (PreviousSelector.IsMatch(element.WithElement(current.Parent as DomElement)))
                            return true;
                        current = current.Parent as DomElement;
                    }
                    return false;

                case Combinator.Child:
                    // A null parent makes this comparison false, so a root element fails a child
                    // combinator.
                    if (current.Parent?.NodeType == NodeType.Element)
                        return PreviousSelector.IsMatch(element.WithElement(current.Parent as DomElement));
                    return false;

                case Combinator.Sibling:
                    // Only the single immediately preceding element sibling counts here, unlike
                    // the loop below.
                    if (current.PreviousElementSibling != null)
                        return PreviousSelector.IsMatch(element.WithElement(current.PreviousElementSibling));
                    return false;

                case Combinator.IndirectSibling:
                    var sibling = current.PreviousElementSibling;
                    while (sibling != null)
                    {
                        if (PreviousSelector.IsMatch(element.WithElement(sibling)))
                            return true;
                        sibling = sibling.PreviousElementSibling;
                    }
                    return false;
            }
            // Any combinator value not handled above never matches.
            return false;
        }

        internal override string BuildSelectorText
        {
            get
            {
                var html = new StringBuilder();
                html.Append(PreviousSelector);
                // For example, a child combinator joining div and p yields "div > p"; an unhandled
                // value adds no separator.
                switch (Combinator)
                {
                    case Combinator.Descendant:
                        html.Append(" ");
                        break;
                    case Combinator.Child:
                        html.Append(" > ");
                        break;
                    case Combinator.Sibling:
                        html.Append(" + ");
                        break;
                    case Combinator.IndirectSibling:
                        html.Append(" ~ ");
                        break;
                }
                html.Append(TargetSelector);
                return html.ToString();
            }
        }
    }
