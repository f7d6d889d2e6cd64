/*
 * Converts table-layout values between the TableLayout enum and the keywords "fixed" and "auto",
 * whether they come from plain strings or from CSS tokens. Format turns the enum back into its
 * keyword.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TableLayoutParser : CssValueParser<TableLayout>
{
	public override string Format(TableLayout layout)
	{
		if (layout == TableLayout.Fixed)
		{
			return "fixed";
		}
		// Any value other than Fixed or Auto throws instead of producing text.
		if (layout != TableLayout.Auto)
		{
			throw new ArgumentException(PdfNamedAction.b("־ϯഉ絽觏粱鱳魵屷杹㕻⹽硿㑁熃㝅欇㡉瑋磍⥏", 4));
		}
		return "auto";
	}

	public override bool TryParse(string value, out TableLayout layout)
	{
		string text;
		// Text is lower-cased first, so "FIXED" parses as Fixed. Unrecognised text throws instead
		// of returning false.
		if ((text = value.ToLower()) != null)
		{
			if (text == "fixed")
			{
				layout = TableLayout.Fixed;
				return true;
			}
			if (text == "auto")
			{
				layout = TableLayout.Auto;
				return true;
			}
		}
		throw new ArgumentException(PdfNamedAction.b("־ϯഉ絽观租鱭魯㑱杵㕷￹ݽ承㱁秃欅㡇", 7));
	}

	public override bool TryParseToken(CssToken token, out TableLayout layout)
	{
		TokenType tokenType = token.GetTokenType();
		if (tokenType == TokenType.KeywordFixed)
		{
			layout = TableLayout.Fixed;
			return true;
		}
		if (tokenType == TokenType.KeywordAuto)
		{
			layout = TableLayout.Auto;
			return true;
		}
		// An unknown token returns false. Fixed is assigned only because the out parameter must be
		// set.
		layout = TableLayout.Fixed;
		return false;
	}
}
