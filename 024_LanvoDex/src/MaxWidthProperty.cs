/*
 * Parses max-width from one token: either the keyword none or a length accepted by the number
 * parser; any other token throws an exception naming the token read.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class MaxWidthProperty : TypedCssProperty<spr9128>
{
	internal MaxWidthProperty(CssTokenReader A_0, IList<CssTokenReader> A_1)
		: base(PropertyType.MaxWidth, A_0, A_1)
	{
	}

	internal MaxWidthProperty(spr9128 A_0)
		: base(PropertyType.MaxWidth, A_0)
	{
	}

	private MaxWidthProperty()
	{
	}

	internal override spr9128 ParseValue5(IList<CssTokenReader> A_0)
	{
		TokenReader reader = new TokenReader(jrp(), A_0);
		reader.adwl();
		// jrq(reader.adwk()) runs before the token is checked, so it is called even when parsing
		// then fails.
		jrq(reader.adwk());
		TokenType tokenType = reader.adwj().zcw();
		// none is tested first and yields a value without a length; every other token goes to the
		// number parser.
		if (tokenType == TokenType.KeywordNone)
		{
			return new spr9128(reader.adwj());
		}
		ComputedLength length;
		if (new NumberParser2().__n5feceb66ffc86f38d952786c(reader.adwj(), out length))
		{
			return new spr9128(reader.adwj(), length);
		}
		throw new UrlParseException(reader.adwj());
	}

	protected override TypedCssProperty<spr9128> CreateEmpty12()
	{
		return new MaxWidthProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static MaxWidthProperty CreateDefault()
	{
		return new MaxWidthProperty(spr9128.zdu());
	}
}
