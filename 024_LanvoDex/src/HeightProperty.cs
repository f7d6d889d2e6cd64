/*
 * Parses the height property from one token: either the keyword auto or a length accepted by the
 * number parser; any other token throws an exception naming it.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class HeightProperty : TypedCssProperty<BottomValue>
{
	internal HeightProperty(CssTokenReader A_0, IList<CssTokenReader> A_1)
		: base(PropertyType.Height, A_0, A_1)
	{
	}

	internal HeightProperty(BottomValue A_0)
		: base(PropertyType.Height, A_0)
	{
	}

	private HeightProperty()
	{
	}

	internal override BottomValue ParseValue11(IList<CssTokenReader> A_0)
	{
		TokenReader reader = new TokenReader(jrp(), A_0);
		reader.adwl();
		// jrq receives reader.adwk() before the token is examined, so it is called even when
		// parsing then fails.
		jrq(reader.adwk());
		CssTokenReader token = reader.adwj();
		TokenType tokenType = token.zcw();
		// auto is tested before the length parser, so it never reaches that parser and yields a
		// value with no length.
		if (tokenType == TokenType.KeywordAuto)
		{
			return new BottomValue(token);
		}
		ComputedLength length;
		if (new NumberParser2().__n5feceb66ffc86f38d952786c(token, out length))
		{
			return new BottomValue(token, length);
		}
		throw new UrlParseException(token);
	}

	protected override TypedCssProperty<BottomValue> CreateEmpty33()
	{
		return new HeightProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static HeightProperty CreateDefault()
	{
		return new HeightProperty(BottomValue.mfc());
	}
}
