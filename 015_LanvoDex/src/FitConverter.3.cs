/// <summary>
/// Converts between the four Fit values of the CSS model and their text and token forms, building
/// on EnumConverter. One __n5feceb66ffc86f38d952786c overload turns a value into the result of a
/// PdfNamedAction.b call, another parses lowercased text into a value, and a third maps a parser
/// token type onto a value. No state is shared between them. Text parsing and value formatting
/// throw ArgumentException on anything unrecognised, while the token overload returns false
/// instead.
/// </summary>
internal class FitConverter : EnumConverter<LanvoDex.General.Paper.Css.Model.Fit> {
    public override string __n5feceb66ffc86f38d952786c(LanvoDex.General.Paper.Css.Model.Fit A_0) {
        LanvoDex.General.Paper.Css.Model.Fit fit;
        fit = A_0;
        // Any Fit value other than the four named members falls to the default branch and throws.
        switch (fit) {
            case LanvoDex.General.Paper.Css.Model.Fit.Fill:
                return LanvoDex.Actions.PdfNamedAction.b("", 3);
            case LanvoDex.General.Paper.Css.Model.Fit.Hidden:
                return LanvoDex.Actions.PdfNamedAction.b("", 3);
            case LanvoDex.General.Paper.Css.Model.Fit.Meet:
                return LanvoDex.Actions.PdfNamedAction.b("", 3);
            case LanvoDex.General.Paper.Css.Model.Fit.Slice:
                return LanvoDex.Actions.PdfNamedAction.b("", 3);
            default:
                throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 3));
        }
    }
    public override bool __n5feceb66ffc86f38d952786c(string A_0, out LanvoDex.General.Paper.Css.Model.Fit A_1) {
        string lower = default;
        // Input is lowercased with the current culture before matching; a null A_0 throws
        // NullReferenceException from ToLower itself.
        if ((lower = A_0.ToLower()) == null) {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 16));
        }
        // The checks run in the order Fill, Hidden, Meet, Slice, and the first equal comparison
        // decides the result.
        if (lower == LanvoDex.Actions.PdfNamedAction.b("", 16)) {
            A_1 = LanvoDex.General.Paper.Css.Model.Fit.Fill;
            return true;
        }
        if (lower == LanvoDex.Actions.PdfNamedAction.b("", 16)) {
            A_1 = LanvoDex.General.Paper.Css.Model.Fit.Hidden;
            return true;
        }
        if (lower == LanvoDex.Actions.PdfNamedAction.b("", 16)) {
            A_1 = LanvoDex.General.Paper.Css.Model.Fit.Meet;
            return true;
        }
        if (lower == LanvoDex.Actions.PdfNamedAction.b("", 16)) {
            A_1 = LanvoDex.General.Paper.Css.Model.Fit.Slice;
            return true;
        }
        // No match means an exception, so this overload returns true or throws and never returns
        // false.
        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 16));
    }
    public override bool __n5feceb66ffc86f38d952786c(CssToken A_0, out LanvoDex.General.Paper.Css.Model.Fit A_1) {
        LanvoDex.General.Paper.Css.Parser.TokenType tokenType;
        tokenType = A_0.Type;
        // Matching depends only on the token's Type, never on its text.
        switch (tokenType) {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordHidden:
                A_1 = LanvoDex.General.Paper.Css.Model.Fit.Hidden;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordMeet:
                A_1 = LanvoDex.General.Paper.Css.Model.Fit.Meet;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFill:
                A_1 = LanvoDex.General.Paper.Css.Model.Fit.Fill;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSlice:
                A_1 = LanvoDex.General.Paper.Css.Model.Fit.Slice;
                return true;
            default:
                // Fill is assigned only to satisfy the out parameter; the false result signals
                // that the token was not a fit keyword.
                A_1 = LanvoDex.General.Paper.Css.Model.Fit.Fill;
                return false;
        }
    }
    public FitConverter() {
    }
}
