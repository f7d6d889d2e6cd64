/// <summary>
/// Converts AnimationDirection values to and from CSS text. Format produces the text for each of
/// the four members, one TryParse maps a tokenized keyword, and the other matches raw text. The
/// methods keep no shared state. The token reader signals rejection with false, while Format and
/// the string reader throw ArgumentException on input they cannot map.
/// </summary>
internal class AnimationDirectionConverter : ValueParser2<LanvoDex.General.Paper.Css.Model.AnimationDirection> {
    public override string Format(LanvoDex.General.Paper.Css.Model.AnimationDirection value) {
        switch (value) {
            // Any value outside the four named members, such as an integer cast to the enum,
            // leaves the switch and reaches the exception.
            case LanvoDex.General.Paper.Css.Model.AnimationDirection.Normal: return LanvoDex.Actions.PdfNamedAction.b("", 1);
            case LanvoDex.General.Paper.Css.Model.AnimationDirection.Reverse: return LanvoDex.Actions.PdfNamedAction.b("", 1);
            case LanvoDex.General.Paper.Css.Model.AnimationDirection.Alternate: return LanvoDex.Actions.PdfNamedAction.b("", 1);
            case LanvoDex.General.Paper.Css.Model.AnimationDirection.AlternateReverse: return LanvoDex.Actions.PdfNamedAction.b("", 1);
        }
        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 1));
    }
    public override bool TryParse(Token token, out LanvoDex.General.Paper.Css.Model.AnimationDirection result) {
        // Each of the four direction keywords maps to the member of the same name and returns
        // true.
        switch (token.Kind) {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNormal: {
                result = LanvoDex.General.Paper.Css.Model.AnimationDirection.Normal;
                return true;
            }
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordReverse: {
                result = LanvoDex.General.Paper.Css.Model.AnimationDirection.Reverse;
                return true;
            }
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAlternate: {
                result = LanvoDex.General.Paper.Css.Model.AnimationDirection.Alternate;
                return true;
            }
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAlternateReverse: {
                result = LanvoDex.General.Paper.Css.Model.AnimationDirection.AlternateReverse;
                return true;
            }
            // KeywordInfinite is a recognized token kind, but it is explicitly rejected here with
            // the same false result as the default case. Normal only fills the required out value.
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordInfinite: {
                result = LanvoDex.General.Paper.Css.Model.AnimationDirection.Normal;
                return false;
            }
            default: {
                result = LanvoDex.General.Paper.Css.Model.AnimationDirection.Normal;
                return false;
            }
        }
    }
    public override bool TryParse(string value, out LanvoDex.General.Paper.Css.Model.AnimationDirection result) {
        // The input is lowered with the current culture before comparison. Candidates are tested
        // in the order Normal, Reverse, Alternate, AlternateReverse, and the first equal one wins.
        string text = value.ToLower();
        if (text != null) {
            if (text == LanvoDex.Actions.PdfNamedAction.b("", 12)) {
                result = LanvoDex.General.Paper.Css.Model.AnimationDirection.Normal;
                return true;
            }
            if (text == LanvoDex.Actions.PdfNamedAction.b("", 12)) {
                result = LanvoDex.General.Paper.Css.Model.AnimationDirection.Reverse;
                return true;
            }
            if (text == LanvoDex.Actions.PdfNamedAction.b("", 12)) {
                result = LanvoDex.General.Paper.Css.Model.AnimationDirection.Alternate;
                return true;
            }
            if (text == LanvoDex.Actions.PdfNamedAction.b("", 12)) {
                result = LanvoDex.General.Paper.Css.Model.AnimationDirection.AlternateReverse;
                return true;
            }
        }
        // Text that matches no candidate ends here in ArgumentException rather than a false
        // return.
        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 12));
    }
}
