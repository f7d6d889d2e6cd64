/*
 * Converts the table-layout values Fixed and Auto to and from CSS text and tokens. TryParseToken
 * reads the current token's type, while TryParseText compares the lowercased input against keyword
 * strings.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TableLayoutParser : TokenValueParser<TableLayout>
{
	public override string Format(TableLayout A_0)
	{
		switch (A_0)
		{
		case TableLayout.Fixed:
			return PdfNamedAction.b("", 19);
		case TableLayout.Auto:
			return PdfNamedAction.b("", 19);
		}
		throw new ArgumentException(PdfNamedAction.b("", 19));
	}

	public override bool TryParseText(string A_0, out TableLayout A_1)
	{
		// Lowercasing makes the match case-insensitive; text matching neither keyword throws
		// ArgumentException instead of returning false.
		string text = A_0.ToLower();
		if (text == PdfNamedAction.b("", 5))
		{
			A_1 = TableLayout.Auto;
			return true;
		}
		if (text == PdfNamedAction.b("", 5))
		{
			A_1 = TableLayout.Fixed;
			return true;
		}
		throw new ArgumentException(PdfNamedAction.b("", 5));
	}

	public override bool TryParseToken(TokenReader A_0, out TableLayout A_1)
	{
		TokenType tokenType = A_0.GetTokenType();
		if (tokenType == TokenType.KeywordFixed)
		{
			A_1 = TableLayout.Fixed;
			return true;
		}
		if (tokenType == TokenType.KeywordAuto)
		{
			A_1 = TableLayout.Auto;
			return true;
		}
		// Any other token reports failure, with Fixed as the output value.
		A_1 = TableLayout.Fixed;
		return false;
	}

	public TableLayoutParser()
	{
	}
}
