/*
 * Parses a font-size declaration from its first value term. Absolute and relative size keywords
 * become enum values, and anything else must parse as a CSS length. A term that fits none of these
 * throws a CssParseException that points at that term.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class FontSizeProperty : PropertyBase<FontSizeValue> {
    internal FontSizeProperty(CssTerm name, System.Collections.Generic.IList<CssTerm> values) : base(PropertyType.FontSize, name, values) { }
    internal FontSizeProperty(FontSizeValue value) : base(PropertyType.FontSize, value) { }
    private FontSizeProperty() { }
    internal override FontSizeValue Parse(System.Collections.Generic.IList<CssTerm> values) {
        CssTerm term;
        TokenType tokenType;

        // An empty value list is reported against the property's name term.
        if (values.Count == 0) {
            throw new CssParseException(GetNameTerm());
        }

        // Only the first term is read; later terms are ignored.
        term = values[0];
        tokenType = term.GetTokenType();

        // A keyword token that the enum parser then rejects still throws, so the token type and
        // the enum must agree.
        switch (tokenType) {
            case TokenType.KeywordXXSmall:
            case TokenType.KeywordXSmall:
            case TokenType.KeywordSmall:
            case TokenType.KeywordMedium:
            case TokenType.KeywordLarge:
            case TokenType.KeywordXLarge:
            case TokenType.KeywordXXLarge:
            case TokenType.KeywordXXXLarge:
                AbsoluteFontSize absoluteSize;

                if (!new EnumParser<AbsoluteFontSize>().TryParse(term, out absoluteSize)) {
                    throw new CssParseException(term);
                }

                return new FontSizeValue(term, absoluteSize);
            // The larger and smaller keywords are kept as relative sizes, to be resolved against
            // another size.
            case TokenType.KeywordLarger:
            case TokenType.KeywordSmaller:
                RelativeFontSize relativeSize;

                if (!new EnumParser<RelativeFontSize>().TryParse(term, out relativeSize)) {
                    throw new CssParseException(term);
                }

                return new FontSizeValue(term, relativeSize);
        }

        // Any token that is not a size keyword falls through to length parsing, for example 12pt.
        CssLength length;

        if (new CssLengthParser().TryParse(term, out length)) {
            return new FontSizeValue(term, length);
        } else {
            throw new CssParseException(term);
        }
    }
    protected override PropertyBase<FontSizeValue> CreateEmpty() { return new FontSizeProperty(); }
    public static FontSizeProperty CreateDefault() { return new FontSizeProperty(FontSizeValue.Default()); }
}
