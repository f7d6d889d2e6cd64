/// <summary>
/// Converts Align values to and from CSS text. Format produces the text form, one TryParse maps a
/// keyword that has already been tokenized, and the other matches raw text. The methods share no
/// state, so call order does not matter. Only the token reader reports unknown input by returning
/// false; Format and the string reader throw ArgumentException instead.
/// </summary>
internal class AlignConverter : ValueParser2<LanvoDex.General.Paper.Css.Model.Align> {
    public override string Format(LanvoDex.General.Paper.Css.Model.Align value) {
        switch (value) {
            // Each of the five named members returns its own string. Any other value, such as an
            // integer cast to Align, falls out of the switch and reaches the exception.
            case LanvoDex.General.Paper.Css.Model.Align.Left: return LanvoDex.Actions.PdfNamedAction.b("", 16);
            case LanvoDex.General.Paper.Css.Model.Align.Center: return LanvoDex.Actions.PdfNamedAction.b("", 16);
            case LanvoDex.General.Paper.Css.Model.Align.Right: return LanvoDex.Actions.PdfNamedAction.b("", 16);
            case LanvoDex.General.Paper.Css.Model.Align.Top: return LanvoDex.Actions.PdfNamedAction.b("", 16);
            case LanvoDex.General.Paper.Css.Model.Align.Bottom: return LanvoDex.Actions.PdfNamedAction.b("", 16);
        }
        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 16));
    }
    public override bool TryParse(Token token, out LanvoDex.General.Paper.Css.Model.Align result) {
        switch (token.Kind) {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLeft: {
                result = LanvoDex.General.Paper.Css.Model.Align.Left;
                return true;
            }
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCenter: {
                result = LanvoDex.General.Paper.Css.Model.Align.Center;
                return true;
            }
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRight: {
                result = LanvoDex.General.Paper.Css.Model.Align.Right;
                return true;
            }
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTop: {
                result = LanvoDex.General.Paper.Css.Model.Align.Top;
                return true;
            }
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBottom: {
                result = LanvoDex.General.Paper.Css.Model.Align.Bottom;
                return true;
            }
            default: {
                // Top is only here because an out parameter must be assigned. When the method
                // returns false, callers should ignore result.
                result = LanvoDex.General.Paper.Css.Model.Align.Top;
                return false;
            }
        }
    }
    public override bool TryParse(string value, out LanvoDex.General.Paper.Css.Model.Align result) {
        // ToLower uses the current culture, so the equality tests below compare the lowercase form
        // of the input.
        string text = value.ToLower();
        if (text != null) {
            // The tests run in the order Top, Center, Bottom, Left, Right, and the first equal
            // candidate returns.
            if (text == LanvoDex.Actions.PdfNamedAction.b("", 8)) {
                result = LanvoDex.General.Paper.Css.Model.Align.Top;
                return true;
            }
            if (text == LanvoDex.Actions.PdfNamedAction.b("", 8)) {
                result = LanvoDex.General.Paper.Css.Model.Align.Center;
                return true;
            }
            if (text == LanvoDex.Actions.PdfNamedAction.b("", 8)) {
                result = LanvoDex.General.Paper.Css.Model.Align.Bottom;
                return true;
            }
            if (text == LanvoDex.Actions.PdfNamedAction.b("", 8)) {
                result = LanvoDex.General.Paper.Css.Model.Align.Left;
                return true;
            }
            if (text == LanvoDex.Actions.PdfNamedAction.b("", 8)) {
                result = LanvoDex.General.Paper.Css.Model.Align.Right;
                return true;
            }
        }
        // Text that matches no candidate never returns false here; it always ends in
        // ArgumentException.
        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 8));
    }
}
