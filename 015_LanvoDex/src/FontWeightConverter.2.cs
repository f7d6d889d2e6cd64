using System;

/// <summary>
/// Converter of <see cref="T:LanvoDex.General.Paper.Css.Model.FontWeight" />.
/// </summary>
internal class FontWeightConverter : CssConverter<LanvoDex.General.Paper.Css.Model.FontWeight>
{
	/// <summary>
	/// CSS String converter.
	/// </summary>
	/// <param name="value">Value to convert from.</param>
	/// <returns>CSS representation.</returns>
	public override string Format(LanvoDex.General.Paper.Css.Model.FontWeight value)
	{
		switch (value)
		{
		case LanvoDex.General.Paper.Css.Model.FontWeight.Normal:
			return LanvoDex.Actions.PdfNamedAction.GetString("", 16);
		case LanvoDex.General.Paper.Css.Model.FontWeight.Bold:
			return LanvoDex.Actions.PdfNamedAction.GetString("", 16);
		case LanvoDex.General.Paper.Css.Model.FontWeight.Bolder:
			return LanvoDex.Actions.PdfNamedAction.GetString("", 16);
		case LanvoDex.General.Paper.Css.Model.FontWeight.Lighter:
			return LanvoDex.Actions.PdfNamedAction.GetString("", 16);
		}
		throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.GetString("", 16));
	}

	/// <summary>
	/// Tries to convert from Token.
	/// </summary>
	/// <param name="source">Source represented in CSS.</param>
	/// <param name="result">Result or Normal if not parsed.</param>
	/// <returns>If parsed true, otherwise false.</returns>
	public override bool TryParseToken(TokenReader source, out LanvoDex.General.Paper.Css.Model.FontWeight result)
	{
		LanvoDex.General.Paper.Css.Parser.TokenType tokenType = source.GetTokenType();
		if (tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNormal)
		{
			result = LanvoDex.General.Paper.Css.Model.FontWeight.Normal;
			return true;
		}
		switch (tokenType)
		{
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBold:
			result = LanvoDex.General.Paper.Css.Model.FontWeight.Bold;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBolder:
			result = LanvoDex.General.Paper.Css.Model.FontWeight.Bolder;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLighter:
			result = LanvoDex.General.Paper.Css.Model.FontWeight.Lighter;
			return true;
		}
		result = LanvoDex.General.Paper.Css.Model.FontWeight.Normal;
		return false;
	}

	/// <summary>
	/// Tries to convert from String in CSS representation.
	/// </summary>
	/// <param name="source">Value in CSS format from source.</param>
	/// <param name="result">Result of value.</param>
	/// <returns>Returns whether value was parsed.</returns>
	public override bool TryParse(string source, out LanvoDex.General.Paper.Css.Model.FontWeight result)
	{
		string text = source.ToLower();
		if (text == LanvoDex.Actions.PdfNamedAction.GetString("", 9))
		{
			result = LanvoDex.General.Paper.Css.Model.FontWeight.Bold;
			return true;
		}
		if (text == LanvoDex.Actions.PdfNamedAction.GetString("", 9))
		{
			result = LanvoDex.General.Paper.Css.Model.FontWeight.Bolder;
			return true;
		}
		if (text == LanvoDex.Actions.PdfNamedAction.GetString("", 9))
		{
			result = LanvoDex.General.Paper.Css.Model.FontWeight.Lighter;
			return true;
		}
		if (text == LanvoDex.Actions.PdfNamedAction.GetString("", 9))
		{
			result = LanvoDex.General.Paper.Css.Model.FontWeight.Normal;
			return true;
		}
		throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.GetString("", 9));
	}
}
