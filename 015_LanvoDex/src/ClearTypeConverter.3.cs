/// <summary>
/// Converts between the four ClearType values of the CSS model and their text and token forms,
/// building on EnumConverter. The first __n5feceb66ffc86f38d952786c overload maps a value to the
/// result of a PdfNamedAction.b call, the second maps lowercased text back to a value, and the
/// third maps a parser token type to a value. The overloads share no state, so they may be called
/// in any order. Only the token overload reports failure through its return value; the other two
/// throw ArgumentException for input they do not match.
/// </summary>
internal class ClearTypeConverter : EnumConverter<LanvoDex.General.Paper.Css.Model.ClearType> {
    public override string __n5feceb66ffc86f38d952786c(LanvoDex.General.Paper.Css.Model.ClearType A_0) {
        LanvoDex.General.Paper.Css.Model.ClearType clearType;
        clearType = A_0;
        // A value outside the four named members, such as an out-of-range cast, reaches the
        // default branch and throws.
        switch (clearType) {
            case LanvoDex.General.Paper.Css.Model.ClearType.None:
                return LanvoDex.Actions.PdfNamedAction.b("", 1);
            case LanvoDex.General.Paper.Css.Model.ClearType.Left:
                return LanvoDex.Actions.PdfNamedAction.b("", 1);
            case LanvoDex.General.Paper.Css.Model.ClearType.Right:
                return LanvoDex.Actions.PdfNamedAction.b("", 1);
            case LanvoDex.General.Paper.Css.Model.ClearType.Both:
                return LanvoDex.Actions.PdfNamedAction.b("", 1);
            default:
                throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 1));
        }
    }
    public override bool __n5feceb66ffc86f38d952786c(string A_0, out LanvoDex.General.Paper.Css.Model.ClearType A_1) {
        string lower = default;
        // Lowercasing uses the current culture, so matching ignores case; a null A_0 throws
        // NullReferenceException from this ToLower call.
        if ((lower = A_0.ToLower()) == null) {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 8));
        }
        // Comparisons run in the order Both, Left, None, Right, and the first equal one sets A_1
        // and returns true.
        if (lower == LanvoDex.Actions.PdfNamedAction.b("", 8)) {
            A_1 = LanvoDex.General.Paper.Css.Model.ClearType.Both;
            return true;
        }
        if (lower == LanvoDex.Actions.PdfNamedAction.b("", 8)) {
            A_1 = LanvoDex.General.Paper.Css.Model.ClearType.Left;
            return true;
        }
        if (lower == LanvoDex.Actions.PdfNamedAction.b("", 8)) {
            A_1 = LanvoDex.General.Paper.Css.Model.ClearType.None;
            return true;
        }
        if (lower == LanvoDex.Actions.PdfNamedAction.b("", 8)) {
            A_1 = LanvoDex.General.Paper.Css.Model.ClearType.Right;
            return true;
        }
        // Unmatched text throws instead of returning false, so callers of this overload never see
        // a false result.
        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 8));
    }
    public override bool __n5feceb66ffc86f38d952786c(CssToken A_0, out LanvoDex.General.Paper.Css.Model.ClearType A_1) {
        LanvoDex.General.Paper.Css.Parser.TokenType tokenType;
        tokenType = A_0.Type;
        // Only the token's Type is read, and only the four keyword types produce a value.
        switch (tokenType) {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone:
                A_1 = LanvoDex.General.Paper.Css.Model.ClearType.None;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLeft:
                A_1 = LanvoDex.General.Paper.Css.Model.ClearType.Left;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRight:
                A_1 = LanvoDex.General.Paper.Css.Model.ClearType.Right;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBoth:
                A_1 = LanvoDex.General.Paper.Css.Model.ClearType.Both;
                return true;
            default:
                // The out parameter must be assigned, so it gets Left here, while the false result
                // tells the caller the token was not one of the four keywords.
                A_1 = LanvoDex.General.Paper.Css.Model.ClearType.Left;
                return false;
        }
    }
    public ClearTypeConverter() {
    }
}
