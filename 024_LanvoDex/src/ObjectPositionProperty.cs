/*
 * Holds object-position by keeping the whole token list in one spr1621 value instead of splitting
 * it, with spr1621.mfp() as the default.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;

internal class ObjectPositionProperty : TypedCssProperty<spr1621>
{
	private ObjectPositionProperty()
	{
	}

	internal ObjectPositionProperty(CssTokenReader A_0, IList<CssTokenReader> A_1)
		: base(PropertyType.ObjectPosition, A_0, A_1)
	{
	}

	internal ObjectPositionProperty(spr1621 A_0)
		: base(PropertyType.ObjectPosition, A_0)
	{
	}

	internal override spr1621 ParseValue10(IList<CssTokenReader> A_0)
	{
		// This method rejects only an empty list; any non-empty list is passed on whole, whatever
		// its length or content.
		if (A_0.Count == 0)
		{
			throw new UrlParseException(jrp());
		}
		return new spr1621(A_0);
	}

	protected override TypedCssProperty<spr1621> CreateEmpty32()
	{
		return new ObjectPositionProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static ObjectPositionProperty CreateDefault()
	{
		return new ObjectPositionProperty(spr1621.mfp());
	}
}
