/*
 * Converts the bookmark open/closed state between the BookmarkState enum, a plain string and a
 * parsed CSS token, filling in the members of the CssValueConverter base. Every string it writes
 * or compares against comes from PdfNamedAction.b, so the text produced and accepted is whatever
 * that call returns for the given index. The string parser throws on text it does not recognise,
 * while the token parser reports failure through its return value.
 */
#region Using directives
using  System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
#endregion

internal class BookmarkStateConverter : CssValueConverter<BookmarkState>
{
    #region Methods
    public override String ConvertToString(BookmarkState value)
    {
        // Only Open and Closed are mapped; any other numeric value cast to BookmarkState falls
        // through to the ArgumentException.
        switch (value)
        {
            case BookmarkState.Open:
                return PdfNamedAction.b("", 13);

            case BookmarkState.Closed:
                return PdfNamedAction.b("", 13);
        }

        throw new ArgumentException(PdfNamedAction.b("", 13));
    }

    public override Boolean ConvertToValue(String value, out BookmarkState converted)
    {
        // Lowering first makes the match ignore case, so "OPEN" and "open" are compared alike; a
        // null value throws from ToLower before any comparison.
        String lowered = value.ToLower();

        if (lowered == PdfNamedAction.b("", 4))
        {
            converted = BookmarkState.Open;
            return true;
        }

        if (lowered == PdfNamedAction.b("", 4))
        {
            converted = BookmarkState.Closed;
            return true;
        }

        throw new ArgumentException(PdfNamedAction.b("", 4));
    }

    public override Boolean ConvertToValue(CssTokenReader token, out BookmarkState converted)
    {
        switch (token.zcw())
        {
            case TokenType.KeywordOpen:
                converted = BookmarkState.Open;
                return true;

            case TokenType.KeywordClosed:
                converted = BookmarkState.Closed;
                return true;
        }

        // Open is only a placeholder for the out parameter; callers must check the false result
        // rather than trust converted.
        converted = BookmarkState.Open;
        return false;
    }
    #endregion
}
