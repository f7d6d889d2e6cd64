/*
 * Converts between the TextEmphasisStyle enum and CSS. Format returns a string for each of the
 * eight members it lists, TryParse lowercases text and compares it with one string per member, and
 * TryReadToken maps the token type read from a CssTokenReader to a member. The class keeps no
 * state, so its methods can be called in any order.
 */
using LanvoDex.Annotations;
using LanvoDex.General.Paper.Css.Model;
using System;

internal class TextEmphasisStyleConverter : CssValueConverter<TextEmphasisStyle>
{
	public override string Format(TextEmphasisStyle value)
	{
		switch (value)
		{
		case TextEmphasisStyle.None:
			return Pdf3DRendermode.b("", 17);
		case TextEmphasisStyle.Filled:
			return Pdf3DRendermode.b("", 17);
		case TextEmphasisStyle.Open:
			return Pdf3DRendermode.b("", 17);
		case TextEmphasisStyle.Dot:
			return Pdf3DRendermode.b("", 17);
		case TextEmphasisStyle.Circle:
			return Pdf3DRendermode.b("", 17);
		case TextEmphasisStyle.DoubleCircle:
			return Pdf3DRendermode.b("", 17);
		case TextEmphasisStyle.Triangle:
			return Pdf3DRendermode.b("", 17);
		case TextEmphasisStyle.Sesame:
			return Pdf3DRendermode.b("", 17);
		}
		// Reached only for values other than the eight listed, for example an integer cast to
		// TextEmphasisStyle.
		throw new ArgumentException(Pdf3DRendermode.b("", 17));
	}

	public override bool TryParse(string text, out TextEmphasisStyle result)
	{
		// The comparisons below run in the order listed, so the first equal string decides the
		// member, and text equal to none of them throws ArgumentException instead of returning
		// false.
		string keyword = text.ToLower();
		if (keyword == null)
		{
			throw new ArgumentException(Pdf3DRendermode.b("", 17));
		}
		if (keyword == Pdf3DRendermode.b("", 17))
		{
			result = TextEmphasisStyle.Circle;
			return true;
		}
		if (keyword == Pdf3DRendermode.b("", 17))
		{
			result = TextEmphasisStyle.Dot;
			return true;
		}
		if (keyword == Pdf3DRendermode.b("", 17))
		{
			result = TextEmphasisStyle.DoubleCircle;
			return true;
		}
		if (keyword == Pdf3DRendermode.b("", 17))
		{
			result = TextEmphasisStyle.Filled;
			return true;
		}
		if (keyword == Pdf3DRendermode.b("", 17))
		{
			result = TextEmphasisStyle.None;
			return true;
		}
		if (keyword == Pdf3DRendermode.b("", 17))
		{
			result = TextEmphasisStyle.Open;
			return true;
		}
		if (keyword == Pdf3DRendermode.b("", 17))
		{
			result = TextEmphasisStyle.Sesame;
			return true;
		}
		if (keyword == Pdf3DRendermode.b("", 17))
		{
			result = TextEmphasisStyle.Triangle;
			return true;
		}
		throw new ArgumentException(Pdf3DRendermode.b("", 17));
	}

	public override bool TryReadToken(CssTokenReader reader, out TextEmphasisStyle result)
	{
		LanvoDex.General.Paper.Css.Parser.TokenType tokenType = reader.ReadTokenType();
		// None and Circle are tested with if statements before the switch handles the other six
		// keyword tokens, and the mapping is the same either way, so the split does not change
		// results.
		if (tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone)
		{
			result = TextEmphasisStyle.None;
			return true;
		}
		if (tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCircle)
		{
			result = TextEmphasisStyle.Circle;
			return true;
		}
		switch (tokenType)
		{
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDot:
			result = TextEmphasisStyle.Dot;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDoubleCircle:
			result = TextEmphasisStyle.DoubleCircle;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFilled:
			result = TextEmphasisStyle.Filled;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordOpen:
			result = TextEmphasisStyle.Open;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSesame:
			result = TextEmphasisStyle.Sesame;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTriangle:
			result = TextEmphasisStyle.Triangle;
			return true;
		}
		// Every unmatched token type ends here with None as a placeholder result and a false
		// return.
		result = TextEmphasisStyle.None;
		return false;
	}
}
