/*
 * Typed CSS min-width property. Build runs an sprῺ parser over the tokens and hands the parser's
 * ᜁ() result to this property. It then converts the parser's ᜂ() value with spr៌ and wraps both in
 * an sprᧅ. A failed conversion throws a parse exception carrying that value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class MinWidthValue : TypedProperty<sprᧅ>
{
	internal MinWidthValue(TokenReader A_0, IList<TokenReader> A_1)
		: base(PropertyType.MinWidth, A_0, A_1)
	{
	}

	internal MinWidthValue(sprᧅ A_0)
		: base(PropertyType.MinWidth, A_0)
	{
	}

	private MinWidthValue()
	{
	}

	internal override sprᧅ Build(IList<TokenReader> A_0)
	{
		sprῺ parser = new sprῺ(ᜊ(), A_0);
		parser.ᜀ();
		// The sprᜰ-typed local reaches the ᜀ member on this same instance.
		sprᜰ target = this;
		target.ᜀ(parser.ᜁ());
		fm result;
		if (!new spr៌().ᜀ(parser.ᜂ(), out result))
		{
			throw new CssParseException(parser.ᜂ());
		}
		return new sprᧅ(parser.ᜂ(), result);
	}

	protected override TypedProperty<sprᧅ> CreateEmpty()
	{
		return new MinWidthValue();
	}

	public static MinWidthValue CreateDefault()
	{
		return new MinWidthValue(sprᧅ.ᜄ());
	}
}
