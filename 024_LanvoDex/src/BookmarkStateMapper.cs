/// <summary>
/// Converts BookmarkState values to and from text. Format gives each member a string from
/// PdfNamedAction.b, TryParse compares lowercased text with such strings, and TryReadToken maps the
/// keyword token types read from a TokenReader.
/// </summary>
internal class BookmarkStateMapper : CssValueMapper<LanvoDex.General.Paper.Css.Model.BookmarkState> {
    public override string Format(LanvoDex.General.Paper.Css.Model.BookmarkState value)
{
        switch (value) {
            case LanvoDex.General.Paper.Css.Model.BookmarkState.Open:
                return LanvoDex.Actions.PdfNamedAction.b("", 15);
            case LanvoDex.General.Paper.Css.Model.BookmarkState.Closed:
                return LanvoDex.Actions.PdfNamedAction.b("", 15);
            // Only a value outside the two named members reaches this branch, such as one cast
            // from an unrelated integer, so Format never returns a string for it.
            default:
                throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 15));
        }
    }
    public override bool TryParse(string text, out LanvoDex.General.Paper.Css.Model.BookmarkState result)
{
        // A null text throws NullReferenceException from ToLower.
        string lower = text.ToLower();
        if (lower != null) {
            // The Open test runs first, so text that passes it yields Open and the Closed test is
            // not tried.
            if (lower == LanvoDex.Actions.PdfNamedAction.b("", 17)) {
                result = LanvoDex.General.Paper.Css.Model.BookmarkState.Open;
                return true;
            }
            if (lower == LanvoDex.Actions.PdfNamedAction.b("", 17)) {
                result = LanvoDex.General.Paper.Css.Model.BookmarkState.Closed;
                return true;
            }
        }
        // Text that matches neither test throws ArgumentException instead of returning false, so
        // callers have to catch it.
        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 17));
    }
    public override bool TryReadToken(TokenReader reader, out LanvoDex.General.Paper.Css.Model.BookmarkState result)
{
        LanvoDex.General.Paper.Css.Parser.TokenType tokenType = reader.ReadTokenType();
        if (tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordOpen) {
            result = LanvoDex.General.Paper.Css.Model.BookmarkState.Open;
            return true;
        }
        if (tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordClosed) {
            result = LanvoDex.General.Paper.Css.Model.BookmarkState.Closed;
            return true;
        }
        // C# requires the out value on every path, so Open is assigned here with no meaning; only
        // the false return shows that the token was neither keyword.
        result = LanvoDex.General.Paper.Css.Model.BookmarkState.Open;
        return false;
    }
}
