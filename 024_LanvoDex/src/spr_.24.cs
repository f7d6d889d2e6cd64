/*
 * Tests an element against a two-part selector joined by a combinator and writes the pair back as
 * text. Matching first requires ᜂ() to accept the element itself. Then, depending on the
 * combinator, it looks for a node that ᜃ() accepts, following ᜠ() links or sibling links. The text
 * form writes ᜃ(), then a combinator string, then ᜂ().
 */
using System.Linq;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Dom;
internal class spr᷃ : sprᡀ
{
	private Combinator combinator;

	public spr᷃(sprḱ A_0, sprḱ A_1, Combinator A_2) : base(A_0, A_1)
	{
		combinator = A_2;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public Combinator ᜁ()
	{
		return this.combinator;
	}

	internal override bool ᜀ(awj A_0)
	{
		td node = A_0.ᜁ();
		if (!ᜂ().ᜁ(A_0))
		{
			return false;
		}
		switch (ᜁ())
		{
		case Combinator.Descendant:
			// This walks ᜠ() links through element nodes and stops at the first one that ᜃ()
			// accepts. For example, with two element links above the node, both are tried before a
			// non-element node or null ends the walk.
			while (node.ᜠ() != null && node.ᜠ().ᜁ() == NodeType.Element)
			{
				if (ᜃ().ᜁ(A_0.ᜀ(node.ᜠ() as td)))
				{
					return true;
				}
				node = node.ᜠ() as td;
			}
			return false;
		case Combinator.Child:
			if (node.ᜠ() == null || node.ᜠ().ᜁ() != NodeType.Element)
			{
				return false;
			}
			return ᜃ().ᜁ(A_0.ᜀ(node.ᜠ() as td));
		case Combinator.Sibling:
			// Only the single node from the sibling link is tested here; the IndirectSibling case
			// below keeps following sibling links.
			if (node.__n9ba8e90e2376b82eff7294a5() != null)
			{
				return ᜃ().ᜁ(A_0.ᜀ(node.__n9ba8e90e2376b82eff7294a5()));
			}
			return false;
		case Combinator.IndirectSibling:
			for (td sibling = node.__n9ba8e90e2376b82eff7294a5(); sibling != null; sibling = sibling.__n9ba8e90e2376b82eff7294a5())
			{
				if (ᜃ().ᜁ(A_0.ᜀ(sibling)))
				{
					return true;
				}
			}
			return false;
		default:
			return false;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override string ᜀ()
	{
		int key = 18;
		StringBuilder builder = new StringBuilder();
		builder.Append(ᜃ());
		Combinator combinator = ᜁ();
		switch (combinator)
		{
		case Combinator.Descendant:
			builder.Append(PdfNamedAction.b("", key));
			break;
		case Combinator.Child:
			builder.Append(PdfNamedAction.b("", key));
			break;
		case Combinator.Sibling:
			builder.Append(PdfNamedAction.b("", key));
			break;
		case Combinator.IndirectSibling:
			builder.Append(PdfNamedAction.b("", key));
			break;
		}
		builder.Append(ᜂ());
		return builder.ToString();
	}
}
