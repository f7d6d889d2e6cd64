/// <summary>
/// Converts the WhiteSpace enum to and from its CSS form in three ways: writing a value as a
/// string, reading it from a token reader, and reading it from text. The writer sends each of the
/// five members through PdfNamedAction.b with argument 8 and throws ArgumentException for any other
/// value. The token reader maps keyword tokens to members and reports no match by returning false.
/// The text reader lowercases its input, compares it in turn with strings from PdfNamedAction.b and
/// throws ArgumentException when none match.
/// </summary>
internal class WhiteSpaceCssConverter : sprើ<LanvoDex.General.Paper.Css.Model.WhiteSpace> {
    public override string Convert(LanvoDex.General.Paper.Css.Model.WhiteSpace value) {
        int c = 8;
        switch (value) {
        case LanvoDex.General.Paper.Css.Model.WhiteSpace.Normal:
            return LanvoDex.Actions.PdfNamedAction.b("", c);
        case LanvoDex.General.Paper.Css.Model.WhiteSpace.Pre:
            return LanvoDex.Actions.PdfNamedAction.b("", c);
        case LanvoDex.General.Paper.Css.Model.WhiteSpace.Nowrap:
            return LanvoDex.Actions.PdfNamedAction.b("", c);
        case LanvoDex.General.Paper.Css.Model.WhiteSpace.PreWrap:
            return LanvoDex.Actions.PdfNamedAction.b("", c);
        case LanvoDex.General.Paper.Css.Model.WhiteSpace.PreLine:
            return LanvoDex.Actions.PdfNamedAction.b("", c);
        }
        // Reached only for values outside the five named members, such as an integer cast to
        // WhiteSpace that the enum does not define.
        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", c));
    }

    public override bool Convert(CssTokenReader reader, out LanvoDex.General.Paper.Css.Model.WhiteSpace result) {
        // A single token is read, and every branch below tests that same token.
        LanvoDex.General.Paper.Css.Parser.TokenType a = reader.ᜅ();
        if (a == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNormal) {
            result = LanvoDex.General.Paper.Css.Model.WhiteSpace.Normal;
            return true;
        }
        switch (a) {
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordPre:
            result = LanvoDex.General.Paper.Css.Model.WhiteSpace.Pre;
            return true;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNowrap:
            result = LanvoDex.General.Paper.Css.Model.WhiteSpace.Nowrap;
            return true;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordPreWrap:
            result = LanvoDex.General.Paper.Css.Model.WhiteSpace.PreWrap;
            return true;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordPreLine:
            result = LanvoDex.General.Paper.Css.Model.WhiteSpace.PreLine;
            return true;
        }
        // An out parameter must be assigned before returning, so Normal is set here; callers must
        // check the return value, because Normal is also a real match.
        result = LanvoDex.General.Paper.Css.Model.WhiteSpace.Normal;
        return false;
    }

    public override bool Convert(string text, out LanvoDex.General.Paper.Css.Model.WhiteSpace result) {
        int c = 1;
        // Lowercasing first means input that differs only in letter case compares the same.
        string a = text.ToLower();
        if (a != null) {
            // The checks run in order and the first equal string wins, so reordering them can
            // change which member a text maps to.
            if (a == LanvoDex.Actions.PdfNamedAction.b("", c)) {
                result = LanvoDex.General.Paper.Css.Model.WhiteSpace.Normal;
                return true;
            }
            if (a == LanvoDex.Actions.PdfNamedAction.b("", c)) {
                result = LanvoDex.General.Paper.Css.Model.WhiteSpace.Pre;
                return true;
            }
            if (a == LanvoDex.Actions.PdfNamedAction.b("", c)) {
                result = LanvoDex.General.Paper.Css.Model.WhiteSpace.Nowrap;
                return true;
            }
            if (a == LanvoDex.Actions.PdfNamedAction.b("", c)) {
                result = LanvoDex.General.Paper.Css.Model.WhiteSpace.PreWrap;
                return true;
            }
            if (a == LanvoDex.Actions.PdfNamedAction.b("", c)) {
                result = LanvoDex.General.Paper.Css.Model.WhiteSpace.PreLine;
                return true;
            }
        }
        // Unlike the token overload, unmatched text throws instead of returning false.
        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", c));
    }
}
