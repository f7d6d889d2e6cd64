/*
 * Converts text-transform values between the enum, strings and CSS keyword tokens. Format and the
 * string overload of TryParse take their text from PdfNamedAction.b, while the token overload maps
 * keyword token types directly to enum values.
 */
using System;

internal class TextTransformParser : ValueParserBase<LanvoDex.General.Paper.Css.Model.TextTransform> {
    /// <summary>
    /// Each known value returns its text; any other enum value throws ArgumentException.
    /// </summary>
    public override string Format(LanvoDex.General.Paper.Css.Model.TextTransform value) {
        var rules = 14;
        switch (value) {
            case global::LanvoDex.General.Paper.Css.Model.TextTransform.None:
                return LanvoDex.Actions.PdfNamedAction.b("", rules);
            case global::LanvoDex.General.Paper.Css.Model.TextTransform.FullWidth:
                return LanvoDex.Actions.PdfNamedAction.b("", rules);
            case global::LanvoDex.General.Paper.Css.Model.TextTransform.Lowercase:
                return LanvoDex.Actions.PdfNamedAction.b("", rules);
            case global::LanvoDex.General.Paper.Css.Model.TextTransform.Uppercase:
                return LanvoDex.Actions.PdfNamedAction.b("", rules);
            case global::LanvoDex.General.Paper.Css.Model.TextTransform.Capitalize:
                return LanvoDex.Actions.PdfNamedAction.b("", rules);
            default:
                throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", rules));
        }
    }

    public override bool TryParse(string text, out LanvoDex.General.Paper.Css.Model.TextTransform result) {
        int rules = 8;
        // Comparison uses the current-culture lowercase of text, so a null text throws before any
        // check.
        string lowered = text.ToLower();
        // Candidates are tried in the order None, Capitalize, Lowercase, Uppercase, FullWidth, and
        // the first equal one wins.
        if (lowered == LanvoDex.Actions.PdfNamedAction.b("", rules)) {
            result = LanvoDex.General.Paper.Css.Model.TextTransform.None;
            return true;
        }
        if (lowered == LanvoDex.Actions.PdfNamedAction.b("", rules)) {
            result = LanvoDex.General.Paper.Css.Model.TextTransform.Capitalize;
            return true;
        }
        if (lowered == LanvoDex.Actions.PdfNamedAction.b("", rules)) {
            result = LanvoDex.General.Paper.Css.Model.TextTransform.Lowercase;
            return true;
        }
        if (lowered == LanvoDex.Actions.PdfNamedAction.b("", rules)) {
            result = LanvoDex.General.Paper.Css.Model.TextTransform.Uppercase;
            return true;
        }
        if (lowered == LanvoDex.Actions.PdfNamedAction.b("", rules)) {
            result = LanvoDex.General.Paper.Css.Model.TextTransform.FullWidth;
            return true;
        }
        // No match throws ArgumentException rather than returning false, so this overload never
        // reports false to its caller.
        throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", rules));
    }

    /// <summary>
    /// Maps each of the five keyword token types to the matching enum value.
    /// </summary>
    public override bool TryParse(ComponentValue value, out LanvoDex.General.Paper.Css.Model.TextTransform result) {
        var tokenKind	= value.GetTokenType();
        switch (tokenKind) {
            case global::LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone:
                result	= global::LanvoDex.General.Paper.Css.Model.TextTransform.None;
                return true;
            case global::LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCapitalize:
                result	= global::LanvoDex.General.Paper.Css.Model.TextTransform.Capitalize;
                return true;
            case global::LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLowercase:
                result	= global::LanvoDex.General.Paper.Css.Model.TextTransform.Lowercase;
                return true;
            case global::LanvoDex.General.Paper.Css.Parser.TokenType.KeywordUppercase:
                result	= global::LanvoDex.General.Paper.Css.Model.TextTransform.Uppercase;
                return true;
            case global::LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFullWidth:
                result	= global::LanvoDex.General.Paper.Css.Model.TextTransform.FullWidth;
                return true;
            // Any other token returns false, and result is still set to Capitalize only because an
            // out parameter must be assigned, so callers should ignore it.
            default:
                result = global::LanvoDex.General.Paper.Css.Model.TextTransform.Capitalize;
                return false;
        }
    }
}
