/*
 * Parses an aspect-ratio value into two numbers and matches a target whose width divided by height
 * equals the first number divided by the second; any other token type raises ParseException.
 */
using LanvoDex.General.Paper.Css.Parser;

internal class AspectRatioSelector : SelectorBase, sprỀ
{
	public AspectRatioSelector(TokenStream name, TokenStream value)
		: base(name, value)
	{
		if (value.ᜅ() == LanvoDex.General.Paper.Css.Parser.TokenType.AspectRatio)
		{
			using (TokenEnumerator numbers = NumericParser.ᜀ(value.ᜄ(), NumericParser.NumberType.Number))
			{
				numbers.MoveNext();
				tok = new NameResolver(true).ᜀ(numbers.ᜂ()).ᜇ();
				numbers.MoveNext();
				ᜁ = new NameResolver(true).ᜀ(numbers.ᜂ()).ᜇ();
			}
		}
		else
		{
			throw new ParseException(value);
		}
	}

	public override bool MatchesAspectRatio(sprὺ target)
	{
		// The two quotients are compared with ==, so only an exact floating-point match passes.
		return tok / ᜁ ==
			((float) target.ᜁ().Width) / ((float) target.ᜁ().Height);
	}
}
