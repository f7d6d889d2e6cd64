/*
 * Parses a font-size declaration into a FontSizeValue from its first token, choosing an absolute
 * keyword, a relative keyword or a length by the token type; the default comes from
 * FontSizeValue.CreateDefault.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class FontSizeProperty : PropertyBase<FontSizeValue> {
    internal FontSizeProperty(CssToken name, IList<CssToken> values)
        : base(PropertyType.FontSize, name, values) {
    }

    internal FontSizeProperty(FontSizeValue value)
        : base(PropertyType.FontSize, value) {
    }

    private FontSizeProperty() {
    }

    internal override FontSizeValue ParseValue(IList<CssToken> values) {
        // An empty list is reported against the property name token, because there is no value
        // token to point at.
        if (values.Count == 0) {
            throw new CssParseException(GetPropertyToken());
        }

        CssToken token = values[0];
        TokenType type = token.GetTokenType();
        // Only values[0] is examined. The token type picks which parser runs, and each branch
        // throws with that token when its parser rejects it.
        switch (type) {
        case TokenType.KeywordMedium:
        case TokenType.KeywordXXSmall:
        case TokenType.KeywordXSmall:
        case TokenType.KeywordSmall:
        case TokenType.KeywordLarge:
        case TokenType.KeywordXLarge:
        case TokenType.KeywordXXLarge:
        case TokenType.KeywordXXXLarge:
            AbsoluteFontSize absoluteSize;
            if (new KeywordParser<AbsoluteFontSize>().TryParse(token, out absoluteSize)) {
                return new FontSizeValue(token, absoluteSize);
            }

            throw new CssParseException(token);
        // Larger and smaller scale relative to the inherited size, so they go to RelativeFontSize
        // instead of the absolute keyword set.
        case TokenType.KeywordLarger:
        case TokenType.KeywordSmaller:
            RelativeFontSize relativeSize;
            if (new KeywordParser<RelativeFontSize>().TryParse(token, out relativeSize)) {
                return new FontSizeValue(token, relativeSize);
            }

            throw new CssParseException(token);
        // Any token that is not a size keyword is tried as a CssLength through ValueParser.
        default:
            CssLength length;
            if (new ValueParser().TryParse(token, out length)) {
                return new FontSizeValue(token, length);
            }

            throw new CssParseException(token);
        }
    }

    protected override PropertyBase<FontSizeValue> CreateInstance() {
        return new FontSizeProperty();
    }

    public static FontSizeProperty CreateDefault() {
        return new FontSizeProperty(FontSizeValue.CreateDefault());
    }
}
