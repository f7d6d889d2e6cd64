/*
 * Models the box-shadow property as a typed property holding a yn value, which is either parsed
 * from terms by Header or supplied directly.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class BoxShadowProperty2 : TypedProperty<yn>
{
	internal BoxShadowProperty2(TokenReader stringValue, IList<TokenReader> terms)
		: base(PropertyType.BoxShadow, stringValue, terms)
	{
	}

	internal BoxShadowProperty2(yn value)
		: base(PropertyType.BoxShadow, value)
	{
	}

	private BoxShadowProperty2()
	{
	}

	internal override yn Header(IList<TokenReader> terms)
	{
		// An empty term list cannot form a value, so parsing stops with a CssParseException.
		if (terms.Count == 0)
		{
			throw new CssParseException(ᜊ());
		}
		return new yn(terms);
	}

	protected override TypedProperty<yn> CreateEmpty()
	{
		return new BoxShadowProperty2();
	}

	public static BoxShadowProperty2 CreateInitial()
	{
		return new BoxShadowProperty2(yn.ᜁ());
	}
}
