/*
 * Decides whether a two-part selector joined by a combinator matches the element in a match
 * context, and writes the selector back out as text. Matches first checks ᜂ() against the context
 * itself. It then tests ᜃ() against nodes reached from that element, chosen by the stored
 * combinator. ToCssText writes ᜃ(), then a fixed separator string for the combinator, then ᜂ().
 */
using LanvoDex.General.Paper.Drawing.Rendering;
using LanvoDex.General.Paper.Css.Selector;
using LanvoDex.General.Paper.Css.Selector.Combinators;
using LanvoDex.General.Paper.Dom;
using LanvoDex.General.Paper.Css.Model;

internal partial class CombinatorSelector : BinarySelector
{
	public CombinatorSelector(SimpleSelector left, SimpleSelector right, Combinator combinator)
		: base(left, right)
	{
		riu = combinator;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public Combinator Combinator()
	{
		return riu;
	}

	internal override bool Matches(MatchContext context)
	{
		DomElement element = context.ᜁ();
		// A failed ᜂ() check returns false at once, so the walks below run only when the context's
		// own element already passed.
		if (!ᜂ().ᜁ(context))
		{
			return false;
		}
		switch (Combinator())
		{
			case LanvoDex.General.Paper.Css.Model.Combinator.Descendant:
				// Climbs the chain of ᜠ() nodes and stops at the first one that is null or not of
				// NodeType.Element. It succeeds on the first node for which ᜃ() matches the
				// context that context.ᜀ builds for it.
				while (element.ᜠ() != null && element.ᜠ().ᜁ() == NodeType.Element)
				{
					if (ᜃ().ᜁ(context.ᜀ(element.ᜠ() as DomElement)))
					{
						return true;
					}
					element = element.ᜠ() as DomElement;
				}
				return false;
			case LanvoDex.General.Paper.Css.Model.Combinator.Child:
				// Only the single ᜠ() node is tested, and only when it is of NodeType.Element.
				if (element.ᜠ() == null || element.ᜠ().ᜁ() != NodeType.Element)
				{
					return false;
				}
				return ᜃ().ᜁ(context.ᜀ(element.ᜠ() as DomElement));
			case LanvoDex.General.Paper.Css.Model.Combinator.Sibling:
				// Sibling tests only the first node from __n9ba8e90e2376b82eff7294a5().
				// IndirectSibling below keeps following that accessor until ᜃ() matches or it
				// returns null.
				if (element.__n9ba8e90e2376b82eff7294a5() == null)
				{
					return false;
				}
				return ᜃ().ᜁ(context.ᜀ(element.__n9ba8e90e2376b82eff7294a5()));
			case LanvoDex.General.Paper.Css.Model.Combinator.IndirectSibling:
				{
					DomElement sibling = element.__n9ba8e90e2376b82eff7294a5();
					while (sibling != null)
					{
						if (ᜃ().ᜁ(context.ᜀ(sibling)))
						{
							return true;
						}
						sibling = sibling.__n9ba8e90e2376b82eff7294a5();
					}
					return false;
				}
			default:
				return false;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override string ToCssText()
	{
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		sb.Append(ᜃ());
		switch (Combinator())
		{
			case LanvoDex.General.Paper.Css.Model.Combinator.Descendant:
				sb.Append("rhcd");
				break;
			case LanvoDex.General.Paper.Css.Model.Combinator.Child:
				sb.Append("rhcg");
				break;
			case LanvoDex.General.Paper.Css.Model.Combinator.Sibling:
				sb.Append("rhck");
				break;
			case LanvoDex.General.Paper.Css.Model.Combinator.IndirectSibling:
				sb.Append("rhcj");
				break;
		}
		sb.Append(ᜂ());
		return sb.ToString();
	}
}
