/*
 * Converts the CSS line-break values Auto, Loose, Normal and Strict between their enum form and
 * text, and reads them from parser tokens. Format and TryParse both get their strings from
 * PdfNamedAction.b with a fixed integer argument, and TryParseToken maps keyword token types
 * straight to members. The three methods share no state.
 */
using System;

internal class LineBreakConverter : EnumConverter<LanvoDex.General.Paper.Css.Model.LineBreak>
{
	public override string Format(LanvoDex.General.Paper.Css.Model.LineBreak value)
	{
		// The same argument value is passed to every PdfNamedAction.b call in this method.
		int num2 = 11;
		switch (value)
		{
		case LanvoDex.General.Paper.Css.Model.LineBreak.Auto:
			return LanvoDex.Actions.PdfNamedAction.b("笠卪㎮㳰僲䁴勶尸刺帼椾⑀煂笄ㆆ㨈", num2);
		case LanvoDex.General.Paper.Css.Model.LineBreak.Loose:
			return LanvoDex.Actions.PdfNamedAction.b("笠卪㎮㳰僲䁴勶尸刺帼椾⑀煂笄ㆆ㨈", num2);
		case LanvoDex.General.Paper.Css.Model.LineBreak.Normal:
			return LanvoDex.Actions.PdfNamedAction.b("笠卪㎮㳰僲䁴勶尸刺帼椾⑀煂笄ㆆ㨈", num2);
		case LanvoDex.General.Paper.Css.Model.LineBreak.Strict:
			return LanvoDex.Actions.PdfNamedAction.b("笠卪㎮㳰僲䁴勶尸刺帼椾⑀煂笄ㆆ㨈", num2);
		}
		// Any value outside the four named members reaches this throw.
		throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("渡匢㊤㲦侨䀪劬尮到帲椴①煶笸ㆺ㨼?\u0015", num2));
	}

	public override bool TryParse(string value, out LanvoDex.General.Paper.Css.Model.LineBreak result)
	{
		int num2 = 0;
		// Lowercasing first makes the match case-insensitive; a null value fails here, before any
		// comparison.
		string a = value.ToLower();
		if (a != null)
		{
			if (a == LanvoDex.Actions.PdfNamedAction.b("渡匢㊤㲦侨䀪", num2))
			{
				result = LanvoDex.General.Paper.Css.Model.LineBreak.Auto;
				return true;
			}
			if (a == LanvoDex.Actions.PdfNamedAction.b("渡匢㊤㲦侨䀪劬尮", num2))
			{
				result = LanvoDex.General.Paper.Css.Model.LineBreak.Loose;
				return true;
			}
			if (a == LanvoDex.Actions.PdfNamedAction.b("渡匢㊤㲦侨䀪劬尮到帲", num2))
			{
				result = LanvoDex.General.Paper.Css.Model.LineBreak.Normal;
				return true;
			}
			if (a == LanvoDex.Actions.PdfNamedAction.b("", num2))
			{
				result = LanvoDex.General.Paper.Css.Model.LineBreak.Strict;
				return true;
			}
		}
		// No return path yields false, so an unmatched string ends in an ArgumentException rather
		// than a false result.
		throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("渡匢㊤㲦侨䀪劬尮到帲椴①", num2));
	}

	public override bool TryParseToken(TokenReader reader, out LanvoDex.General.Paper.Css.Model.LineBreak result)
	{
		// Only one token type is read, and it alone decides the result.
		LanvoDex.General.Paper.Css.Parser.TokenType tokenType = reader.ReadTokenType();
		if (tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto)
		{
			result = LanvoDex.General.Paper.Css.Model.LineBreak.Auto;
			return true;
		}
		if (tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNormal)
		{
			result = LanvoDex.General.Paper.Css.Model.LineBreak.Normal;
			return true;
		}
		switch (tokenType)
		{
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLoose:
			result = LanvoDex.General.Paper.Css.Model.LineBreak.Loose;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordStrict:
			result = LanvoDex.General.Paper.Css.Model.LineBreak.Strict;
			return true;
		}
		// For any other token, result is set to Auto and false is returned, so callers must check
		// the return value.
		result = LanvoDex.General.Paper.Css.Model.LineBreak.Auto;
		return false;
	}
}
