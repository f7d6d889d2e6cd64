using Spire.License;
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TextHeightConverter : CssValueConverter<TextHeight>
{
	/// <summary>
	/// Convert a markup value to CSS Value
	/// </summary>
	/// <param name="item">a markup value</param>
	/// <returns>the converted css string</returns>
	public override string Format(TextHeight item)
	{
		switch (item)
		{
			case TextHeight.Auto:
				return PdfNamedAction.b("", 9);
			case TextHeight.FontSize:
				return PdfNamedAction.b("", 9);
			case TextHeight.TextSize:
				return PdfNamedAction.b("", 9);
			case TextHeight.MaxSize:
				return PdfNamedAction.b("", 9);
			default:
				throw new ArgumentException(PdfNamedAction.b("", 9));
		}
	}

    /// <summary>
    /// Determines whether parses the specified source and parse it to a enumeration
    /// </summary>
    /// <param name="source">source</param>
    /// <param name="result">text height</param>
    /// <returns>parse result</returns>
	public override bool Parse(string source, out TextHeight result)
	{
		string tmp;
		if (null == (tmp = source.ToLower()))
		{
		}
		else if (tmp == PdfNamedAction.b("", 7))
		{
			result = TextHeight.Auto;
			return true;
		}
		else if (tmp == PdfNamedAction.b("", 7))
		{
			result = TextHeight.FontSize;
			return true;
		}
		else if (tmp == PdfNamedAction.b("", 7))
		{
			result = TextHeight.TextSize;
			return true;
		}
		else if (tmp == PdfNamedAction.b("", 7))
		{
			result = TextHeight.MaxSize;
			return true;
		}

		throw new ArgumentException(PdfNamedAction.b("", 7));
	}

	/// <summary>
	/// Parse to css value - text height
	/// </summary>
	/// <param name="source">css token</param>
	/// <param name="result">the instance of text height</param>
	/// <returns>parse result</returns>
	public override bool ParseToken(TokenReader source, out TextHeight result)
	{
		TokenType tt;
		switch ((tt = source.Next()))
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
			default:
				break;
		}

		result = TextHeight.Auto;
		return false;
	}
}
