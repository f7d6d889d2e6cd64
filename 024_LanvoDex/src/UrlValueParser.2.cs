/*
 * Turns a CSS term into a URL string by removing a token-specific prefix, a trailing marker
 * character and any surrounding quotes.
 */
using System;
using System.Web;
using Spire.License;
using LanvoDex.Widget;
using System.Drawing.Imaging;
using System.Windows.Forms;
using LanvoDex.FormFields;

internal class UrlValueParser : CssValueParser<string>
{
	public override bool TryParse(CssTerm term, out string value)
	{
		value = term.GetText();
		if (term.GetTokenType() == LanvoDex.General.Paper.Css.Parser.TokenType.Url)
		{
			// When the text starts with the marker, URL tokens lose four leading characters and
			// local-URI tokens lose six. Other token types keep their full text.
			if (value.StartsWith(LanvoDex.Actions.PdfNamedAction.b("륷뙩맫됭맯鑱렳镵酷鉹", 9)))
			{
				value = value.Substring(4);
			}
		}
		else if (term.GetTokenType() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLocalUri)
		{
			if (value.StartsWith(LanvoDex.Actions.PdfNamedAction.b("륷뙩맫됭맯鑱렳镵酷鉹", 9)))
			{
				value = value.Substring(6);
			}
		}
		if (value.EndsWith(LanvoDex.Actions.PdfNamedAction.b("륷뙩맫됭맯鑱렳镵酷鉹", 9)))
		{
			value = value.Substring(0, value.Length - 1);
		}
		// Trim removes any run of single or double quotes from both ends.
		value = value.Trim('\'', '"');
		// Every path returns true.
		return true;
	}

	public override string Parse(CssTerm term)
	{
		string value;
		if (!TryParse(term, out value))
		{
			throw new UnexpectedTokenException(term);
		}
		return value;
	}
}
