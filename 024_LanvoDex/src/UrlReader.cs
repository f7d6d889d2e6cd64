/*
 * Extracts the address from a URL-like token's text. By token type it drops a leading Keywords.Uri
 * (four characters) or Keywords.LocalUri (six characters). It then removes a trailing
 * Keywords.UriEnd and any surrounding quotes.
 */
using System.Runtime.CompilerServices;
using LanvoDex;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class UrlReader : ParserBase<string>
{
	public override bool __n5feceb66ffc86f38d952786c(CssToken token, out string result)
	{
		result = token.zct();
		if (token.zcw() == TokenType.Url)
		{
			if (result.StartsWith(Keywords.Uri))
			{
				result = result.Substring(4);
			}
		}
		else if (token.zcw() == TokenType.KeywordLocalUri && result.StartsWith(Keywords.LocalUri))
		{
			result = result.Substring(6);
		}
		if (result.EndsWith(Keywords.UriEnd))
		{
			result = result.Substring(0, result.Length - 1);
		}
		// Trim removes any run of single or double quotes at both ends, so 'a.png' becomes a.png.
		result = result.Trim('\'', '"');
		// Every token, of any type, yields some string and reports success.
		return true;
	}

	public override string __n5feceb66ffc86f38d952786c(CssToken token)
	{
		if (!__n5feceb66ffc86f38d952786c(token, out string value))
		{
			throw new ParseException2(token);
		}
		return value;
	}
}
