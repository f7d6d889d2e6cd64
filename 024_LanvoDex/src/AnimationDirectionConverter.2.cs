/*
 * Converts the AnimationDirection enum to and from text and parser tokens through three overrides
 * of the sprួ base. Format produces a string per value, TryReadToken maps keyword TokenType values
 * onto members, and TryParse compares lowercased input with fixed literals. The class declares no
 * fields, so the methods are independent of one another and of call order.
 */
using System;

internal class AnimationDirectionConverter : sprួ<LanvoDex.General.Paper.Css.Model.AnimationDirection> {
	public override string Format(LanvoDex.General.Paper.Css.Model.AnimationDirection value)
	{
		// The four named members each return a literal; an undefined value, such as
		// (AnimationDirection)7, falls to default and throws ArgumentException.
		switch (value)
		{
		case LanvoDex.General.Paper.Css.Model.AnimationDirection.Normal:
			return LanvoDex.Actions.PdfNamedAction.b("ẄẊẞờễểセゼゾロド哏唑", 12);
		case LanvoDex.General.Paper.Css.Model.AnimationDirection.Reverse:
			return LanvoDex.Actions.PdfNamedAction.b("ẄẊẞờễể セゼゾロド哏唑", 12);
		case LanvoDex.General.Paper.Css.Model.AnimationDirection.Alternate:
			return LanvoDex.Actions.PdfNamedAction.b("ẄẊẞờễể セゼゾロド哏唑", 12);
		case LanvoDex.General.Paper.Css.Model.AnimationDirection.AlternateReverse:
			return LanvoDex.Actions.PdfNamedAction.b("ẄẊẞờễể セゼゾロド哏唑", 12);
		default:
			throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("Ọ哦唡啲喞啰喰唩哇唕唯問喟唛啕啑喢啙唥問啰", 12));
		}
	}

	public override bool TryReadToken(TokenReader reader, out LanvoDex.General.Paper.Css.Model.AnimationDirection result)
	{
		// The TokenType returned by reader.ᜅ() selects the member; the four direction keywords map
		// one-to-one onto the enum.
		switch (reader.ᜅ())
		{
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNormal:
			result = LanvoDex.General.Paper.Css.Model.AnimationDirection.Normal;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordReverse:
			result = LanvoDex.General.Paper.Css.Model.AnimationDirection.Reverse;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAlternate:
			result = LanvoDex.General.Paper.Css.Model.AnimationDirection.Alternate;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAlternateReverse:
			result = LanvoDex.General.Paper.Css.Model.AnimationDirection.AlternateReverse;
			return true;
		default:
			// Normal fills the required out parameter on failure; the false return marks it as
			// meaningless.
			result = LanvoDex.General.Paper.Css.Model.AnimationDirection.Normal;
			return false;
		}
	}

	public override bool TryParse(string value, out LanvoDex.General.Paper.Css.Model.AnimationDirection result)
	{
		string text;
		// Lowercasing uses the current culture and makes matching case-insensitive; a null value
		// throws NullReferenceException here.
		if ((text = value.ToLower()) == null)
		{
			throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("\\\u038a␙瀖昅", 16));
		}
		// The checks run in order (Alternate, AlternateReverse, Reverse, Normal) and the first
		// equal literal returns.
		if (text == LanvoDex.Actions.PdfNamedAction.b("ϸὒᜥ", 16))
		{
			result = LanvoDex.General.Paper.Css.Model.AnimationDirection.Alternate;
			return true;
		}
		if (text == LanvoDex.Actions.PdfNamedAction.b("官", 16))
		{
			result = LanvoDex.General.Paper.Css.Model.AnimationDirection.AlternateReverse;
			return true;
		}
		if (text == LanvoDex.Actions.PdfNamedAction.b("\\\u038a\u009a休", 16))
		{
			result = LanvoDex.General.Paper.Css.Model.AnimationDirection.Reverse;
			return true;
		}
		if (text == LanvoDex.Actions.PdfNamedAction.b("Ϻ\b⤞", 16))
		{
			result = LanvoDex.General.Paper.Css.Model.AnimationDirection.Normal;
			return true;
		}
		// Unmatched text throws ArgumentException, so callers get true or an exception and never a
		// false result.
		throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("\\\u038a␙瀖昅", 16));
	}
}
