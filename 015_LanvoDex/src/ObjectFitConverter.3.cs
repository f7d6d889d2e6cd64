using System;

/// <summary>
/// Converter of <see cref="T:LanvoDex.General.Paper.Css.Model.ObjectFit" />.
/// </summary>
internal class ObjectFitConverter : CssConverter<LanvoDex.General.Paper.Css.Model.ObjectFit>
{
	/// <summary>
	/// CSS String converter.
	/// </summary>
	/// <param name="value">Value to convert from.</param>
	/// <returns>CSS representation.</returns>
	public override string Format(LanvoDex.General.Paper.Css.Model.ObjectFit value)
	{
		switch (value)
		{
		case LanvoDex.General.Paper.Css.Model.ObjectFit.Fill:
			return LanvoDex.Actions.PdfNamedAction.GetString("", 2);
		case LanvoDex.General.Paper.Css.Model.ObjectFit.Contain:
			return LanvoDex.Actions.PdfNamedAction.GetString("", 2);
		case LanvoDex.General.Paper.Css.Model.ObjectFit.Cover:
			return LanvoDex.Actions.PdfNamedAction.GetString("", 2);
		case LanvoDex.General.Paper.Css.Model.ObjectFit.None:
			return LanvoDex.Actions.PdfNamedAction.GetString("", 2);
		case LanvoDex.General.Paper.Css.Model.ObjectFit.ScaleDown:
			return LanvoDex.Actions.PdfNamedAction.GetString("", 2);
		}
		throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.GetString("", 2));
	}

	/// <summary>
	/// Tries to convert from Token.
	/// </summary>
	/// <param name="source">Source represented in CSS.</param>
	/// <param name="result">Result or Fill if not parsed.</param>
	/// <returns>If parsed true, otherwise false.</returns>
	public override bool TryParseToken(TokenReader source, out LanvoDex.General.Paper.Css.Model.ObjectFit result)
	{
		LanvoDex.General.Paper.Css.Parser.TokenType tokenType = source.GetTokenType();
		if (tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone)
		{
			result = LanvoDex.General.Paper.Css.Model.ObjectFit.None;
			return true;
		}
		switch (tokenType)
		{
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCover:
			result = LanvoDex.General.Paper.Css.Model.ObjectFit.Cover;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordContain:
			result = LanvoDex.General.Paper.Css.Model.ObjectFit.Contain;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFill:
			result = LanvoDex.General.Paper.Css.Model.ObjectFit.Fill;
			return true;
		}
		if (tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordScaleDown)
		{
			result = LanvoDex.General.Paper.Css.Model.ObjectFit.ScaleDown;
			return true;
		}
		result = LanvoDex.General.Paper.Css.Model.ObjectFit.Fill;
		return false;
	}

	/// <summary>
	/// Tries to convert from String in CSS representation.
	/// </summary>
	/// <param name="source">Value in CSS format from source.</param>
	/// <param name="result">Result of value.</param>
	/// <returns>Returns whether value was parsed.</returns>
	public override bool TryParse(string source, out LanvoDex.General.Paper.Css.Model.ObjectFit result)
	{
		string text = source.ToLower();
		if (text == LanvoDex.Actions.PdfNamedAction.GetString("", 14))
		{
			result = LanvoDex.General.Paper.Css.Model.ObjectFit.Fill;
			return true;
		}
		if (text == LanvoDex.Actions.PdfNamedAction.GetString("", 14))
		{
			result = LanvoDex.General.Paper.Css.Model.ObjectFit.Contain;
			return true;
		}
		if (text == LanvoDex.Actions.PdfNamedAction.GetString("", 14))
		{
			result = LanvoDex.General.Paper.Css.Model.ObjectFit.Cover;
			return true;
		}
		if (text == LanvoDex.Actions.PdfNamedAction.GetString("", 14))
		{
			result = LanvoDex.General.Paper.Css.Model.ObjectFit.None;
			return true;
		}
		if (text == LanvoDex.Actions.PdfNamedAction.GetString("", 14))
		{
			result = LanvoDex.General.Paper.Css.Model.ObjectFit.ScaleDown;
			return true;
		}
		throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.GetString("", 14));
	}
}
