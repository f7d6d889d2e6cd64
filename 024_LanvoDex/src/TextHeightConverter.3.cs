/*
 * Converts between the TextHeight enum and its text or CSS keyword form for four values: Auto,
 * FontSize, TextSize and MaxSize.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TextHeightConverter : EnumConverterBase<TextHeight>
{
	/// <summary>
	/// Any value outside these four cases reaches the ArgumentException.
	/// </summary>
	public override string ToText(TextHeight a)
	{
		switch (a)
		{
			case TextHeight.Auto:
				return PdfNamedAction.b("", 11);
			case TextHeight.FontSize:
				return PdfNamedAction.b("", 11);
			case TextHeight.TextSize:
				return PdfNamedAction.b("", 11);
			case TextHeight.MaxSize:
				return PdfNamedAction.b("", 11);
		}

		throw new ArgumentException(PdfNamedAction.b("", 11));
	}

	/// <summary>
	/// The input is lowercased once and compared against each looked-up string in turn, so the
	/// first match wins. No match throws instead of returning false, and null text fails at
	/// ToLower.
	/// </summary>
	public override bool TryParse(string text, out TextHeight result)
	{
		string textLc;
		if (PdfNamedAction.b("", 5) == (textLc = text.ToLower()))
		{
			result = TextHeight.Auto;
			return true;
		}

		if (PdfNamedAction.b("", 5) == textLc)
		{
			result = TextHeight.FontSize;
			return true;
		}

		if (PdfNamedAction.b("", 5) == textLc)
		{
			result = TextHeight.TextSize;
			return true;
		}

		if (PdfNamedAction.b("", 5) == textLc)
		{
			result = TextHeight.MaxSize;
			return true;
		}

		throw new ArgumentException(PdfNamedAction.b("", 5));
	}

	/// <summary>
	/// An unrecognized token type returns false, with result set to Auto as a placeholder.
	/// </summary>
	public override bool TryParse(CssTerm a, out TextHeight result)
	{
		switch (a.wji())
		{
			case TokenType.KeywordFontSize:
				result = TextHeight.FontSize;
				return true;
			case TokenType.KeywordTextSize:
				result = TextHeight.TextSize;
				return true;
			case TokenType.KeywordAuto:
				result = TextHeight.Auto;
				return true;
			case TokenType.KeywordMaxSize:
				result = TextHeight.MaxSize;
				return true;
		}

		result = TextHeight.Auto;
		return false;
	}
}
