using System;

/// <summary>
/// Converter of <see cref="T:LanvoDex.General.Paper.Css.Model.ImeMode" />.
/// </summary>
internal class ImeModeConverter : CssConverter<LanvoDex.General.Paper.Css.Model.ImeMode>
{
	/// <summary>
	/// CSS String converter.
	/// </summary>
	/// <param name="value">Value to convert from.</param>
	/// <returns>CSS representation.</returns>
	public override string Format(LanvoDex.General.Paper.Css.Model.ImeMode value)
	{
		switch (value)
		{
		case LanvoDex.General.Paper.Css.Model.ImeMode.Auto:
			return LanvoDex.Actions.PdfNamedAction.GetString("", 4);
		case LanvoDex.General.Paper.Css.Model.ImeMode.Normal:
			return LanvoDex.Actions.PdfNamedAction.GetString("", 4);
		case LanvoDex.General.Paper.Css.Model.ImeMode.Active:
			return LanvoDex.Actions.PdfNamedAction.GetString("", 4);
		case LanvoDex.General.Paper.Css.Model.ImeMode.Inactive:
			return LanvoDex.Actions.PdfNamedAction.GetString("", 4);
		case LanvoDex.General.Paper.Css.Model.ImeMode.Disabled:
			return LanvoDex.Actions.PdfNamedAction.GetString("", 4);
		}
		throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.GetString("", 4));
	}

	/// <summary>
	/// Tries to convert from String in CSS representation.
	/// </summary>
	/// <param name="source">Value in CSS format from source.</param>
	/// <param name="result">Result of value.</param>
	/// <returns>Returns whether value was parsed.</returns>
	public override bool TryParse(string source, out LanvoDex.General.Paper.Css.Model.ImeMode result)
	{
		string text = source.ToLower();
		if (text == LanvoDex.Actions.PdfNamedAction.GetString("", 10))
		{
			result = LanvoDex.General.Paper.Css.Model.ImeMode.Auto;
			return true;
		}
		if (text == LanvoDex.Actions.PdfNamedAction.GetString("", 10))
		{
			result = LanvoDex.General.Paper.Css.Model.ImeMode.Normal;
			return true;
		}
		if (text == LanvoDex.Actions.PdfNamedAction.GetString("", 10))
		{
			result = LanvoDex.General.Paper.Css.Model.ImeMode.Active;
			return true;
		}
		if (text == LanvoDex.Actions.PdfNamedAction.GetString("", 10))
		{
			result = LanvoDex.General.Paper.Css.Model.ImeMode.Inactive;
			return true;
		}
		if (text == LanvoDex.Actions.PdfNamedAction.GetString("", 10))
		{
			result = LanvoDex.General.Paper.Css.Model.ImeMode.Disabled;
			return true;
		}
		throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.GetString("", 10));
	}

	/// <summary>
	/// Tries to convert from Token.
	/// </summary>
	/// <param name="source">Source represented in CSS.</param>
	/// <param name="result">Result or Auto if not parsed.</param>
	/// <returns>If parsed true, otherwise false.</returns>
	public override bool TryParseToken(TokenReader source, out LanvoDex.General.Paper.Css.Model.ImeMode result)
	{
		LanvoDex.General.Paper.Css.Parser.TokenType tokenType = source.GetTokenType();
		if (tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto)
		{
			result = LanvoDex.General.Paper.Css.Model.ImeMode.Auto;
			return true;
		}
		if (tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNormal)
		{
			result = LanvoDex.General.Paper.Css.Model.ImeMode.Normal;
			return true;
		}
		switch (tokenType)
		{
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordActive:
			result = LanvoDex.General.Paper.Css.Model.ImeMode.Active;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordInactive:
			result = LanvoDex.General.Paper.Css.Model.ImeMode.Inactive;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDisabled:
			result = LanvoDex.General.Paper.Css.Model.ImeMode.Disabled;
			return true;
		}
		result = LanvoDex.General.Paper.Css.Model.ImeMode.Auto;
		return false;
	}
}
