/*
 * Matches two selectors joined by a combinator: the right side is tested against the element
 * itself, and the left side against a related element. Descendant walks up through the element's
 * ancestors, child tests only the parent, sibling tests only the previous element sibling, and
 * indirect sibling walks back through all earlier element siblings. Each related element is tested
 * through a new context from ForElement. ToSelectorString writes the left part, then a separator
 * that depends on the combinator, then the right part.
 */
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Dom;

internal class CombinedSelector : CompositeCondition
{
	private readonly Combinator combinator;

	public CombinedSelector(ActionFilterBase left, ActionFilterBase right, Combinator combinator)
		: base(left, right)
	{
		this.combinator = combinator;
	}

	public Combinator Combinator()
	{
		return combinator;
	}

    internal override bool Matches(MatchContext context)
    {
		ElementNode2 element = context.Element();
		// When the right side fails, no related element is examined at all.
		if (!this.Right().IsMatch(context))
		{
			return false;
		}
		switch (this.Combinator())
		{
		case LanvoDex.General.Paper.Css.Model.Combinator.Descendant:
			// The walk ends with true at the first ancestor that matches the left side. It ends
			// with false at the root, or as soon as a parent is not an element, such as the
			// document node.
			while (element.ParentNode() != null)
			{
				if (element.ParentNode().Kind != NodeType.Element)
				{
					return false;
				}
				if (this.Left().IsMatch(context.ForElement(element.ParentNode() as ElementNode2)))
				{
					return true;
				}
				element = element.ParentNode() as ElementNode2;
			}
			return false;
		case LanvoDex.General.Paper.Css.Model.Combinator.Child:
			// Only a direct parent that is an element can satisfy a child combinator.
			if (element.ParentNode() != null && element.ParentNode().Kind == NodeType.Element)
			{
				return this.Left().IsMatch(context.ForElement(element.ParentNode() as ElementNode2));
			}
			return false;
		case LanvoDex.General.Paper.Css.Model.Combinator.Sibling:
			if (element.PreviousElementSibling() != null)
			{
				return this.Left().IsMatch(context.ForElement(element.PreviousElementSibling()));
			}
			return false;
		case LanvoDex.General.Paper.Css.Model.Combinator.IndirectSibling:
		{
			// Earlier siblings are visited nearest first, and the walk stops at the first one that
			// matches the left side.
			ElementNode2 sibling = element.PreviousElementSibling();
			while (sibling != null)
			{
				if (this.Left().IsMatch(context.ForElement(sibling)))
				{
					return true;
				}
				sibling = sibling.PreviousElementSibling();
			}
			return false;
		}
		default:
			// A combinator value with no case here never matches.
			return false;
		}
	}

    internal override string ToSelectorString()
    {
		int num = 4;
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append(Left());
		switch (this.Combinator())
		{
		case LanvoDex.General.Paper.Css.Model.Combinator.Descendant:
			stringBuilder.Append(PdfNamedAction.b("", num));
			break;
		case LanvoDex.General.Paper.Css.Model.Combinator.Child:
			stringBuilder.Append(PdfNamedAction.b("", num));
			break;
		case LanvoDex.General.Paper.Css.Model.Combinator.Sibling:
			stringBuilder.Append(PdfNamedAction.b("", num));
			break;
		case LanvoDex.General.Paper.Css.Model.Combinator.IndirectSibling:
			stringBuilder.Append(PdfNamedAction.b("", num));
			break;
		}
		stringBuilder.Append(Right());
		return stringBuilder.ToString();
    }
}
