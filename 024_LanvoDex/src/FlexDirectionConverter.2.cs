using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Converts FlexDirection values between enum members, text and CSS tokens.
/// </summary>
internal class FlexDirectionConverter : CssValueConverter<FlexDirection>
{
	/// <summary>
	/// Maps each of the four FlexDirection members to a string obtained from
	/// PdfNamedAction.DecodeString; any other value, such as an integer cast to the enum, throws
	/// ArgumentException.
	/// </summary>
	public override string FormatValue(FlexDirection A_0)
	{
		switch (A_0)
		{
		case FlexDirection.Row:
			return PdfNamedAction.DecodeString("", 9);
		case FlexDirection.RowReverse:
			return PdfNamedAction.DecodeString("", 9);
		case FlexDirection.Column:
			return PdfNamedAction.DecodeString("", 9);
		case FlexDirection.ColumnReverse:
			return PdfNamedAction.DecodeString("", 9);
		default:
			throw new ArgumentException(PdfNamedAction.DecodeString("", 9));
		}
	}

	public override bool TryParseValue(string A_0, out FlexDirection A_1)
	{
		int num = 1;
		// Lowercasing first makes the comparisons below ignore case; a null A_0 throws
		// NullReferenceException here.
		string text = A_0.ToLower();
		// The checks run in order and the first match sets A_1 and returns true.
		if (text == PdfNamedAction.DecodeString("", num))
		{
			A_1 = FlexDirection.Row;
			return true;
		}
		if (text == PdfNamedAction.DecodeString("", num))
		{
			A_1 = FlexDirection.RowReverse;
			return true;
		}
		if (text == PdfNamedAction.DecodeString("", num))
		{
			A_1 = FlexDirection.Column;
			return true;
		}
		if (text == PdfNamedAction.DecodeString("", num))
		{
			A_1 = FlexDirection.ColumnReverse;
			return true;
		}
		throw new ArgumentException(PdfNamedAction.DecodeString("", num));
	}

	/// <summary>
	/// Reads one token type from A_0 and maps the four keyword token types to their matching
	/// members.
	/// </summary>
	public override bool TryParseToken(CssTokenReader A_0, out FlexDirection A_1)
	{
		TokenType tokenType = A_0.ReadTokenType();
		switch (tokenType)
		{
		case TokenType.KeywordRow:
			A_1 = FlexDirection.Row;
			return true;
		case TokenType.KeywordRowReverse:
			A_1 = FlexDirection.RowReverse;
			return true;
		case TokenType.KeywordColumn:
			A_1 = FlexDirection.Column;
			return true;
		case TokenType.KeywordColumnReverse:
			A_1 = FlexDirection.ColumnReverse;
			return true;
		// Row is assigned here only because an out parameter must be set; the false result is what
		// signals no match.
		default:
			A_1 = FlexDirection.Row;
			return false;
		}
	}
}
