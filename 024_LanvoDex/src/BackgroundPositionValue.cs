/*
 * Models the background-position property as a list of CSS terms, built either from parsed child
 * terms or from a given default list.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class BackgroundPositionValue : PropertyBase<CssTermList>
{
	private BackgroundPositionValue()
	{
	}

	internal BackgroundPositionValue(CssTerm parent, IList<CssTerm> children)
		: base(PropertyType.BackgroundPosition, parent, children)
	{
	}

	internal BackgroundPositionValue(CssTermList defaultValue)
		: base(PropertyType.BackgroundPosition, defaultValue)
	{
	}

	internal override CssTermList CreateFromTerms(IList<CssTerm> children)
	{
		// An empty term list is rejected here with a parse error rather than stored.
		if (0 == children.Count)
		{
			throw new CssParseException(GXT.BackgroundPosition.EmptyChildren);
		}
		return new CssTermList(children);
	}

	protected override PropertyBase<CssTermList> CreateEmpty()
	{
		// Uses the private parameterless constructor, which passes nothing to the base.
		return new BackgroundPositionValue();
	}

	public static BackgroundPositionValue CreateDefault()
	{
		return new BackgroundPositionValue(CssTermList.Origin());
	}
}
