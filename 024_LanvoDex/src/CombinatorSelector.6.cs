/*
 * Matches two selectors joined by a combinator against a DOM node. Matches first requires the node
 * itself to satisfy the selector from ukn. It then searches related nodes for one that satisfies
 * the selector from uko, and the stored combinator chooses which nodes are searched. Each
 * candidate is tested through the context that aivy returns for it.
 */
using System.Runtime.CompilerServices;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Dom;
internal class CombinatorSelector : BinarySelector {
	private readonly Combinator combinator;
	public CombinatorSelector(CssSelector left, CssSelector right, Combinator combinator) : base(left, right) {
		this.combinator = combinator;
	}

	[SpecialName]
	public Combinator Combinator()
	{
		return combinator;
	}

	internal override bool Matches(MatchContext context)
	{
		DomNode node = context.aivz();
		// A failure on the node itself ends the match before any related node is looked at.
		if (!ukn().ivo(context))
		{
			return false;
		}
		switch (Combinator())
		{
		case LanvoDex.General.Paper.Css.Model.Combinator.Descendant:
			// Walks up the itz chain, testing each ancestor until one matches or the next one is
			// missing or not an element node, so the walk stops at the edge of the element tree.
			while (node.itz() != null && node.itz().__n6c658ee83fb7e812482494f3() == NodeType.Element)
			{
				if (uko().ivo(context.aivy(node.itz() as DomNode)))
				{
					return true;
				}
				node = node.itz() as DomNode;
			}
			return false;
		case LanvoDex.General.Paper.Css.Model.Combinator.Child:
			if (node.itz() == null)
			{
				return false;
			}
			// Only the immediate itz node is tried, and only when it is an element.
			if (node.itz().__n6c658ee83fb7e812482494f3() == NodeType.Element)
			{
				return uko().ivo(context.aivy(node.itz() as DomNode));
			}
			return false;
		case LanvoDex.General.Paper.Css.Model.Combinator.Sibling:
			if (node.__n7902699be42c8a8e46fbbb45() == null)
			{
				return false;
			}
			return uko().ivo(context.aivy(node.__n7902699be42c8a8e46fbbb45()));
		case LanvoDex.General.Paper.Css.Model.Combinator.IndirectSibling:
		{
			DomNode sibling = node.__n7902699be42c8a8e46fbbb45();
			// Follows __n7902699be42c8a8e46fbbb45 from sibling to sibling until one matches or the
			// chain ends.
			while (sibling != null)
			{
				if (uko().ivo(context.aivy(sibling)))
				{
					return true;
				}
				sibling = sibling.__n7902699be42c8a8e46fbbb45();
			}
			return false;
		}
		default:
			return false;
		}
	}

	[SpecialName]
	internal override string ToString()
	{
		// The uko side is written first, then the combinator text, then the ukn side.
		StringBuilder builder = new StringBuilder();
		builder.Append(uko());
		switch (Combinator())
		{
		case LanvoDex.General.Paper.Css.Model.Combinator.Descendant:
			builder.Append(PdfNamedAction.b("", 8));
			break;
		case LanvoDex.General.Paper.Css.Model.Combinator.Child:
			builder.Append(PdfNamedAction.b("", 8));
			break;
		case LanvoDex.General.Paper.Css.Model.Combinator.Sibling:
			builder.Append(PdfNamedAction.b("", 8));
			break;
		case LanvoDex.General.Paper.Css.Model.Combinator.IndirectSibling:
			builder.Append(PdfNamedAction.b("", 8));
			break;
		}
		builder.Append(ukn());
		return builder.ToString();
	}
}
