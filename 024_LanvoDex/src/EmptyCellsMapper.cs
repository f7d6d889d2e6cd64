/// <summary>
/// Converts EmptyCells values to and from text. Format maps Show and Hide to strings from
/// PdfNamedAction.b, TryParse compares lowercased input with such strings, and TryReadToken turns
/// the KeywordShow and KeywordHide token types into members.
/// </summary>
internal class EmptyCellsMapper : CssValueMapper<LanvoDex.General.Paper.Css.Model.EmptyCells> {
    public override string Format(LanvoDex.General.Paper.Css.Model.EmptyCells value)
{
        switch (value) {
            case LanvoDex.General.Paper.Css.Model.EmptyCells.Show:
                return LanvoDex.Actions.PdfNamedAction.b("", 4);
            case LanvoDex.General.Paper.Css.Model.EmptyCells.Hide:
                return LanvoDex.Actions.PdfNamedAction.b("", 4);
            default:
                // Any value besides Show and Hide, such as an undefined integer cast to
                // EmptyCells, throws ArgumentException instead of producing text.
                throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 4));
        }
    }
    public override bool TryParse(string text, out LanvoDex.General.Paper.Css.Model.EmptyCells result)
{
        // A null text fails here with NullReferenceException, before the null check below.
        string lower = text.ToLower();
        if (lower != null) {
            // Hide is checked before Show, so text passing this first comparison maps to Hide.
            if (lower == LanvoDex.Actions.PdfNamedAction.b("", 10)) {
                result = LanvoDex.General.Paper.Css.Model.EmptyCells.Hide;
                return true;
            }
            if (lower == LanvoDex.Actions.PdfNamedAction.b("", 10)) {
                result = LanvoDex.General.Paper.Css.Model.EmptyCells.Show;
                return true;
            }
        }
        // When neither comparison matches, the method throws ArgumentException instead of
        // reporting false.
        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 10));
    }
    public override bool TryReadToken(TokenReader reader, out LanvoDex.General.Paper.Css.Model.EmptyCells result)
{
        switch (reader.ReadTokenType()) {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordShow:
                result = LanvoDex.General.Paper.Css.Model.EmptyCells.Show;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordHide:
                result = LanvoDex.General.Paper.Css.Model.EmptyCells.Hide;
                return true;
            default:
                // Show is a placeholder that fills the required out value; the false return marks
                // a token that is neither keyword.
                result = LanvoDex.General.Paper.Css.Model.EmptyCells.Show;
                return false;
        }
    }
}
