/*
 * Models the border-image-width CSS property, tagging every instance with the BorderImageWidth
 * property type and building its CssValue3 either from parsed terms or from a given value; empty
 * term lists are rejected.
 */
using System.Collections.Generic;
internal class BorderImageWidthFactory : CssProperty2<CssValue3>
{
	internal BorderImageWidthFactory(CssTerm term, System.Collections.Generic.IList<CssTerm> terms)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderImageWidth, term, terms)
	{
	}

	internal BorderImageWidthFactory(CssValue3 value)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderImageWidth, value)
	{
	}

	private BorderImageWidthFactory()
	{
	}

	internal override CssValue3 Create(System.Collections.Generic.IList<CssTerm> terms)
	{
		// With no terms there is nothing to build a width from, so parsing fails here rather than
		// yielding an empty CssValue3.
		if (terms.Count == 0)
		{
			throw new CssParseException(jeo());
		}
		return new CssValue3(terms);
	}

	protected override CssProperty2<CssValue3> NewInstance()
	{
		// Returns a blank instance through the private parameterless constructor.
		return new BorderImageWidthFactory();
	}

	public static BorderImageWidthFactory Default()
	{
		// The default value comes from CssValue3.jhg, not from parsed terms.
		return new BorderImageWidthFactory(CssValue3.jhg());
	}
}
