/*
 * Typed CSS background-size property. It is built either from token readers or from a ready
 * BackgroundSize. Build turns a token list into a BackgroundSize, and CreateDefault wraps the
 * value from BackgroundSize.ᜁ().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class BackgroundSizeValue : TypedProperty<BackgroundSize>
{
	internal BackgroundSizeValue(TokenReader A_0, IList<TokenReader> A_1)
		: base(PropertyType.BackgroundSize, A_0, A_1)
	{
	}

	internal BackgroundSizeValue(BackgroundSize A_0)
		: base(PropertyType.BackgroundSize, A_0)
	{
	}

	private BackgroundSizeValue()
	{
	}

	internal override BackgroundSize Build(IList<TokenReader> A_0)
	{
		// An empty token list throws a parse exception instead of producing a size with no parts.
		if (A_0.Count == 0)
		{
			throw new CssParseException(ᜊ());
		}
		return new BackgroundSize(A_0);
	}

	protected override TypedProperty<BackgroundSize> CreateEmpty()
	{
		return new BackgroundSizeValue();
	}

	public static BackgroundSizeValue CreateDefault()
	{
		return new BackgroundSizeValue(BackgroundSize.ᜁ());
	}
}
