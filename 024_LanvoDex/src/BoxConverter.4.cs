/*
 * Converts the Box enum to and from its CSS keywords, starting from either plain strings or parser
 * tokens.
 */
using System;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BoxConverter : ConverterBase<Box>
{
	public override string Convert(Box value)
	{
		switch (value)
		{
			case Box.BorderBox: return "border-box";
			case Box.PaddingBox: return "padding-box";
			case Box.ContentBox: return "content-box";
			default: throw new ArgumentException("value");
		}
	}

	public override bool TryParse(string value, out Box b)
	{
		// Matching ignores case, so "Border-Box" parses. A null string throws on ToLower, and
		// unknown text throws ArgumentException rather than returning false.
		switch (value.ToLower())
		{
			case "border-box": b = Box.BorderBox; return true;
			case "padding-box": b = Box.PaddingBox; return true;
			case "content-box": b = Box.ContentBox; return true;
			default: throw new ArgumentException("value");
		}
	}

	public override bool TryParse(CssToken token, out Box b)
	{
		switch (token.Type)
		{
			case TokenType.KeywordBorderBox: b = Box.BorderBox; return true;
			case TokenType.KeywordPaddingBox: b = Box.PaddingBox; return true;
			case TokenType.KeywordContentBox: b = Box.ContentBox; return true;
			// Only this token overload reports failure by returning false, with BorderBox as the
			// placeholder result.
			default: b = Box.BorderBox; return false;
		}
	}
}
