/*
 * Converts the Box value between its enum form, text and CSS tokens. FormatBox turns an enum value
 * into keyword text, ParseBox maps text back to the enum, and ReadBox maps the reader's next
 * keyword token. The keyword text comes from PdfNamedAction.b lookups.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;

internal class BoxConverter : CssValueConverter<Box>
{
	public override string FormatBox(Box value)
	{
		switch (value)
		{
		case Box.BorderBox:
			return PdfNamedAction.b("", 12);
		case Box.PaddingBox:
			return PdfNamedAction.b("", 12);
		case Box.ContentBox:
			return PdfNamedAction.b("", 12);
		default:
			throw new ArgumentException(PdfNamedAction.b("", 12));
		}
	}

	/// <summary>
	/// Input is lowercased before it is compared. A null value fails at ToLower, and text that
	/// matches no keyword throws ArgumentException instead of returning false.
	/// </summary>
	public override bool ParseBox(string value, out Box result)
	{
		string text;
		if ((text = value.ToLower()) != null)
		{
			if (text == PdfNamedAction.b("", 16))
			{
				result = Box.BorderBox;
				return true;
			}
			if (text == PdfNamedAction.b("", 16))
			{
				result = Box.PaddingBox;
				return true;
			}
			if (text == PdfNamedAction.b("", 16))
			{
				result = Box.ContentBox;
				return true;
			}
		}
		throw new ArgumentException(PdfNamedAction.b("", 16));
	}

	public override bool ReadBox(CssTokenReader reader, out Box result)
	{
		TokenType tokenType = reader.NextToken();
		switch (tokenType)
		{
		case TokenType.KeywordBorderBox:
			result = Box.BorderBox;
			return true;
		case TokenType.KeywordContentBox:
			result = Box.ContentBox;
			return true;
		case TokenType.KeywordPaddingBox:
			result = Box.PaddingBox;
			return true;
		// Any other token returns false, and BorderBox is set only to satisfy the out parameter.
		default:
			result = Box.BorderBox;
			return false;
		}
	}
}
