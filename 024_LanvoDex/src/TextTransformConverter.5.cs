/// <summary>
/// Converts TextTransform values to and from text and CSS terms, covering Capitalize, Uppercase,
/// Lowercase, None and FullWidth. The enum-to-string overload and the text overload both throw
/// ArgumentException on anything they do not recognize. The term overload instead returns false, so
/// callers holding a parsed token can test it without catching an exception.
/// </summary>
internal class TextTransformConverter : EnumConverterBase<LanvoDex.General.Paper.Css.Model.TextTransform> {
    /// <summary>
    /// Every one of the five values has its own case returning a string from PdfNamedAction.b. Any
    /// other value, such as an out-of-range cast, reaches the throw.
    /// </summary>
    public override string __n5feceb66ffc86f38d952786c(LanvoDex.General.Paper.Css.Model.TextTransform value) {
        switch (value) {
            case LanvoDex.General.Paper.Css.Model.TextTransform.Capitalize:
                return LanvoDex.Actions.PdfNamedAction.b("", 4);
            case LanvoDex.General.Paper.Css.Model.TextTransform.Uppercase:
                return LanvoDex.Actions.PdfNamedAction.b("", 4);
            case LanvoDex.General.Paper.Css.Model.TextTransform.Lowercase:
                return LanvoDex.Actions.PdfNamedAction.b("", 4);
            case LanvoDex.General.Paper.Css.Model.TextTransform.None:
                return LanvoDex.Actions.PdfNamedAction.b("", 4);
            case LanvoDex.General.Paper.Css.Model.TextTransform.FullWidth:
                return LanvoDex.Actions.PdfNamedAction.b("", 4);
        }
        // Reaching this line means the value matched none of the five cases.
        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 4));
    }

    /// <summary>
    /// Lowercases with the current culture and then tests the branches in this order: Capitalize,
    /// Lowercase, None, Uppercase, FullWidth. The first match wins. A null text fails at ToLower.
    /// </summary>
    public override bool __n5feceb66ffc86f38d952786c(string text, out LanvoDex.General.Paper.Css.Model.TextTransform result) {
        string lowered = text.ToLower();
        if (lowered == LanvoDex.Actions.PdfNamedAction.b("", 16)) {
            result = LanvoDex.General.Paper.Css.Model.TextTransform.Capitalize;
            return true;
        } else if (lowered == LanvoDex.Actions.PdfNamedAction.b("", 16)) {
            result = LanvoDex.General.Paper.Css.Model.TextTransform.Lowercase;
            return true;
        } else if (lowered == LanvoDex.Actions.PdfNamedAction.b("", 16)) {
            result = LanvoDex.General.Paper.Css.Model.TextTransform.None;
            return true;
        } else if (lowered == LanvoDex.Actions.PdfNamedAction.b("", 16)) {
            result = LanvoDex.General.Paper.Css.Model.TextTransform.Uppercase;
            return true;
        } else if (lowered == LanvoDex.Actions.PdfNamedAction.b("", 16)) {
            result = LanvoDex.General.Paper.Css.Model.TextTransform.FullWidth;
            return true;
        }

        // Unmatched text throws rather than returning false, so this overload never returns false.
        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 16));
    }

    /// <summary>
    /// Maps the five keyword tokens one to one onto the enum; any other token type leaves the
    /// switch and fails.
    /// </summary>
    public override bool __n5feceb66ffc86f38d952786c(CssTerm term, out LanvoDex.General.Paper.Css.Model.TextTransform result) {
        switch (term.xuk()) {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone:
                result = LanvoDex.General.Paper.Css.Model.TextTransform.None;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCapitalize:
                result = LanvoDex.General.Paper.Css.Model.TextTransform.Capitalize;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordUppercase:
                result = LanvoDex.General.Paper.Css.Model.TextTransform.Uppercase;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLowercase:
                result = LanvoDex.General.Paper.Css.Model.TextTransform.Lowercase;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFullWidth:
                result = LanvoDex.General.Paper.Css.Model.TextTransform.FullWidth;
                return true;
        }
        // The out parameter must still be assigned on failure, so it gets Capitalize while the
        // false return marks that no keyword matched.
        result = LanvoDex.General.Paper.Css.Model.TextTransform.Capitalize;
        return false;
    }
}
