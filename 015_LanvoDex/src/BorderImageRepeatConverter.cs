/// <summary>
/// Converts the BorderImageRepeat enum to and from text and parser tokens. Format returns a string
/// produced by PdfNamedAction.b for Stretch, Repeat, Round and Space, and throws ArgumentException
/// for any other value. The string TryParse lowercases its input, compares it against strings from
/// the same helper and returns true on the first match. A string matching none of them raises
/// ArgumentException instead of returning false, and a null input fails at ToLower. The Token
/// overload switches on the token's Kind and maps the four keyword kinds to their members; for any
/// other kind it sets Stretch and returns false.
/// </summary>
internal class BorderImageRepeatConverter : ValueParser2<LanvoDex.General.Paper.Css.Model.BorderImageRepeat> {
    public override string Format(LanvoDex.General.Paper.Css.Model.BorderImageRepeat A_0) {
        switch (A_0) {
        case LanvoDex.General.Paper.Css.Model.BorderImageRepeat.Stretch:
            return LanvoDex.Actions.PdfNamedAction.b("", 3);
        case LanvoDex.General.Paper.Css.Model.BorderImageRepeat.Repeat:
            return LanvoDex.Actions.PdfNamedAction.b("", 3);
        case LanvoDex.General.Paper.Css.Model.BorderImageRepeat.Round:
            return LanvoDex.Actions.PdfNamedAction.b("", 3);
        case LanvoDex.General.Paper.Css.Model.BorderImageRepeat.Space:
            return LanvoDex.Actions.PdfNamedAction.b("", 3);
        }
        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 3));
    }
    public override bool TryParse(string A_0, out LanvoDex.General.Paper.Css.Model.BorderImageRepeat A_1) {
        string a;
        if ((a = A_0.ToLower()) != null) {
            if (a == LanvoDex.Actions.PdfNamedAction.b("", 9)) {
                A_1 = LanvoDex.General.Paper.Css.Model.BorderImageRepeat.Stretch;
                return true;
            }
            if (a == LanvoDex.Actions.PdfNamedAction.b("", 9)) {
                A_1 = LanvoDex.General.Paper.Css.Model.BorderImageRepeat.Repeat;
                return true;
            }
            if (a == LanvoDex.Actions.PdfNamedAction.b("", 9)) {
                A_1 = LanvoDex.General.Paper.Css.Model.BorderImageRepeat.Round;
                return true;
            }
            if (a == LanvoDex.Actions.PdfNamedAction.b("", 9)) {
                A_1 = LanvoDex.General.Paper.Css.Model.BorderImageRepeat.Space;
                return true;
            }
        }
        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 9));
    }
    public override bool TryParse(Token A_0, out LanvoDex.General.Paper.Css.Model.BorderImageRepeat A_1) {
        LanvoDex.General.Paper.Css.Parser.TokenType a = A_0.Kind;
        switch (a) {
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordStretch:
            A_1 = LanvoDex.General.Paper.Css.Model.BorderImageRepeat.Stretch;
            return true;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRepeat:
            A_1 = LanvoDex.General.Paper.Css.Model.BorderImageRepeat.Repeat;
            return true;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRound:
            A_1 = LanvoDex.General.Paper.Css.Model.BorderImageRepeat.Round;
            return true;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSpace:
            A_1 = LanvoDex.General.Paper.Css.Model.BorderImageRepeat.Space;
            return true;
        default:
            A_1 = LanvoDex.General.Paper.Css.Model.BorderImageRepeat.Stretch;
            return false;
        }
    }
}
