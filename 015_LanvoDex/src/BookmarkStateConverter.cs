/*
 * Converts the bookmark state between parsed CSS tokens, raw text and output keywords. Only two
 * values exist, open and closed, and each method maps them on its own.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BookmarkStateConverter : PropertyValueConverter<BookmarkState>
{

    /// <summary>
    /// Only the open and closed keyword tokens succeed. Any other token returns false, with obj set
    /// to Open only to satisfy the out parameter.
    /// </summary>
    public override bool TryReadToken(TokenReader tokens, out BookmarkState obj)
    {
        switch (tokens.NextToken())
        {
            case TokenType.KeywordOpen:
                obj = BookmarkState.Open;
                return true;

            case TokenType.KeywordClosed:
                obj = BookmarkState.Closed;
                return true;

        }
        obj = BookmarkState.Open;
        return false;
    }



    /// <summary>
    /// Text is lowercased before matching, so "Closed" matches "closed" and gives Closed. Unknown
    /// text throws ArgumentException.
    /// </summary>
    public override bool TryParse(string strValue, out BookmarkState obj)
    {
        string str = null;
        str = strValue.ToLower();

        switch (str)
        {

            case "open":
                obj = BookmarkState.Open;
                return true;

            case "closed":
                obj = BookmarkState.Closed;
                return true;

        }
        throw new ArgumentException("strValue");
    }

    public override string ToKeyword(BookmarkState obj)
    {
        switch (obj)
        {
            case BookmarkState.Open:
                return "open";
            case BookmarkState.Closed:
                return "closed";
            default:
                break;
        }
        throw new ArgumentException("obj");
    }


}
