using Spire.License;
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Converter box model to string
/// </summary>
internal class BoxConverter : CssValueConverter<Box>
{
	/// <summary>
	/// Convert to css
	/// </summary>
	/// <param name="item">item</param>
	/// <returns>string</returns>
	public override string Format(Box item)
	{
		switch (item)
		{
			case Box.BorderBox:
				return PdfNamedAction.b("", 4);
			case Box.PaddingBox:
				return PdfNamedAction.b("", 4);
			case Box.ContentBox:
				return PdfNamedAction.b("", 4);
			default:
				throw new ArgumentException(PdfNamedAction.b("", 4));
		}
	}

    /// <summary>
    /// Determines whether parses the specified source and parse it to a box model
    /// </summary>
    /// <param name="source">source</param>
    /// <param name="result">box model</param>
    /// <returns>parse result</returns>
	public override bool Parse(string source, out Box result)
	{
		string tmp;
		if (null == (tmp = source.ToLower()))
		{
		}
		else if (tmp == PdfNamedAction.b("", 11))
		{
			result = Box.BorderBox;
			return true;
		}
		else if (tmp == PdfNamedAction.b("", 11))
		{
			result = Box.PaddingBox;
			return true;
		}
		else if (tmp == PdfNamedAction.b("", 11))
		{
			result = Box.ContentBox;
			return true;
		}

		throw new ArgumentException(PdfNamedAction.b("", 11));
	}

	/// <summary>
	/// Parse the css token to a instance of box
	/// </summary>
	/// <param name="source">source</param>
	/// <param name="result">output instance</param>
	public override bool ParseToken(TokenReader source, out Box result)
	{
		switch (source.Next())
		{
			case TokenType.KeywordBorderBox:
				result = Box.BorderBox;
				return true;
			case TokenType.KeywordPaddingBox:
				result = Box.PaddingBox;
				return true;
			case TokenType.KeywordContentBox:
				result = Box.ContentBox;
				return true;
			default:
				break;
		}

		result = Box.BorderBox;
		return false;
	}
}
