/*
 * Converts between the TextTransform enum and its five CSS keywords, working from either text or
 * parsed keyword tokens. Format and the text overload throw ArgumentException on anything unknown,
 * while the token overload reports failure by returning false.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TextTransformParser : EnumParser2<TextTransform> {
    /// <summary>
    /// Each of the five enum values gets its hyphenated CSS spelling; any other value, such as an
    /// undefined cast integer, throws.
    /// </summary>
    public override string Format(TextTransform transform) {
        switch (transform) {
            case TextTransform.Capitalize: return "capitalize";
            case TextTransform.Uppercase: return "uppercase";
            case TextTransform.Lowercase: return "lowercase";
            case TextTransform.None: return "none";
            case TextTransform.FullWidth: return "full-width";
            default: throw new ArgumentException("value");
        }
    }
    /// <summary>
    /// Compares the text after ToLower, so "UPPERCASE" and "Uppercase" both give Uppercase. An
    /// unmatched string throws rather than returning false, so this overload only ever returns
    /// true.
    /// </summary>
    public override bool TryParse(string text, out TextTransform transform) {
        string lowered;
        if (null == (lowered = text.ToLower())) throw new ArgumentException("value");
        else if (lowered == "lowercase") { transform = TextTransform.Lowercase; return true; }
        else if (lowered == "none") { transform = TextTransform.None; return true; }
        else if (lowered == "full-width") { transform = TextTransform.FullWidth; return true; }
        else if (lowered == "capitalize") { transform = TextTransform.Capitalize; return true; }
        else if (lowered == "uppercase") { transform = TextTransform.Uppercase; return true; }
        throw new ArgumentException("value");
    }
    /// <summary>
    /// Maps keyword token types directly, so the token's text is never inspected.
    /// </summary>
    public override bool TryParse(ComponentValue token, out TextTransform transform) {
        switch (token.GetTokenType()) {
            case TokenType.KeywordNone: transform = TextTransform.None; return true;
            case TokenType.KeywordLowercase: transform = TextTransform.Lowercase; return true;
            case TokenType.KeywordFullWidth: transform = TextTransform.FullWidth; return true;
            case TokenType.KeywordCapitalize: transform = TextTransform.Capitalize; return true;
            case TokenType.KeywordUppercase: transform = TextTransform.Uppercase; return true;
            // The out parameter must be assigned on every path, so Capitalize is stored alongside
            // the false result.
            default: transform = TextTransform.Capitalize; return false;
        }
    }
}
