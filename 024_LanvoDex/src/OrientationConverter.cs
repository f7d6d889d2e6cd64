/*
 * Converts Orientation values to and from the keywords "portrait" and "landscape", working either
 * from a plain string or from the token type taken from a CssTokenReader.
 */
using System;
using LanvoDex.General.Paper.Css;
using LanvoDex.General.Paper.Css.Parser;

internal class OrientationConverter : sprើ<Orientation>
{
	public override string Format(Orientation A_0)
	{
		switch (A_0)
		{
		case Orientation.Portrait:
			return "portrait";
		case Orientation.Landscape:
			return "landscape";
		default:
			// Any value other than the two named members throws.
			throw new ArgumentException("value");
		}
	}

	public override bool TryParse(string A_0, out Orientation A_1)
	{
		// Lowercasing makes the match case-insensitive, so "Landscape" yields Landscape; a null
		// A_0 throws here.
		string text = A_0.ToLower();
		if (text == "portrait")
		{
			A_1 = Orientation.Portrait;
			return true;
		}
		if (text == "landscape")
		{
			A_1 = Orientation.Landscape;
			return true;
		}
		throw new ArgumentException("value");
	}

	public override bool TryParseToken(CssTokenReader A_0, out Orientation A_1)
	{
		TokenType tokenType = A_0.ᜅ();
		switch (tokenType)
		{
		case TokenType.KeywordLandscape:
			A_1 = Orientation.Landscape;
			return true;
		case TokenType.KeywordPortrait:
			A_1 = Orientation.Portrait;
			return true;
		// An unmatched token sets A_1 to Portrait and returns false, so callers must check the
		// result before using A_1.
		default:
			A_1 = Orientation.Portrait;
			return false;
		}
	}
}
