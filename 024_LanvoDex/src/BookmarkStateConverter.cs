/*
 * Maps BookmarkState to and from the CSS keywords open and closed, parsing either a CssTokenReader
 * token or a raw string, and ToText writes back exactly the lowercase strings TryParse accepts.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BookmarkStateConverter:RelativeValueConverter<BookmarkState>
{
	public override bool TryParseToken(CssTokenReader token, out BookmarkState result)
	{
		switch (token.GetTokenType())
		{
			case TokenType.KeywordOpen:
				result = BookmarkState.Open;
				return true;
			case TokenType.KeywordClosed:
				result = BookmarkState.Closed;
				return true;
			default:
				// Unknown tokens return false and leave Open in result only as a placeholder.
				result = BookmarkState.Open;
				return false;
		}
	}

	public override bool TryParse(string str, out BookmarkState result)
	{
		// Matching is case-insensitive; other text throws.
		switch (str.ToLower())
		{
			case "open":
				result = BookmarkState.Open;
				return true;
			case "closed":
				result = BookmarkState.Closed;
				return true;
			default:
				throw new ArgumentException("str");
		}
	}

	public override string ToText(BookmarkState value)
	{
		switch (value)
		{
			case BookmarkState.Open:
				return "open";
			case BookmarkState.Closed:
				return "closed";
			default:
				throw new ArgumentException("value");
		}
	}
}
