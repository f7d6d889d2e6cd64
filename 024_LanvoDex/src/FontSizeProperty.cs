/*
 * Parses a font-size declaration into a FontSizeValue from the first token of its value list.
 * Header sorts that token into one of three groups: the eight absolute-size keywords map to
 * AbsoluteFontSize, larger and smaller map to RelativeFontSize, and every other token must parse
 * as a CSS length. Each failure throws CssParseException. No priority is read.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class FontSizeProperty : TypedProperty<FontSizeValue>
{
    internal FontSizeProperty(TokenReader source, IList<TokenReader> values)
        : base(PropertyType.FontSize, source, values)
    { }

    internal FontSizeProperty(FontSizeValue value)
        : base(PropertyType.FontSize, value)
    { }

    private FontSizeProperty()
    { }

    internal override FontSizeValue Header(IList<TokenReader> source)
    {
        // An empty list has no token to classify, so the error points at the whole declaration
        // source instead of at a token.
        if (source.Count == 0)
        {
            throw new CssParseException(GetSource());
        }
        // Only the first token is examined. Any tokens after it are ignored.
        TokenReader token = source[0];
        TokenType tokenType = token.GetTokenType();
        switch (tokenType)
        {
            case TokenType.KeywordXXSmall:
            case TokenType.KeywordXSmall:
            case TokenType.KeywordSmall:
            case TokenType.KeywordMedium:
            case TokenType.KeywordLarge:
            case TokenType.KeywordXLarge:
            case TokenType.KeywordXXLarge:
            case TokenType.KeywordXXXLarge:
                {
                    AbsoluteFontSize absoluteFontSize;
                    // If EnumParser cannot map the keyword to an AbsoluteFontSize member, the
                    // error is reported against that token.
                    if (!new EnumParser<AbsoluteFontSize>().TryParse(token, out absoluteFontSize))
                    {
                        throw new CssParseException(token);
                    }
                    return new FontSizeValue(token, absoluteFontSize);
                }
            case TokenType.KeywordLarger:
            case TokenType.KeywordSmaller:
                {
                    RelativeFontSize relativeFontSize;
                    // For example, a KeywordSmaller token lands here, and its FontSizeValue
                    // carries a RelativeFontSize instead of a length.
                    if (!new EnumParser<RelativeFontSize>().TryParse(token, out relativeFontSize))
                    {
                        throw new CssParseException(token);
                    }
                    return new FontSizeValue(token, relativeFontSize);
                }
        }
        // Every token type the switch did not handle falls through to here and is accepted only if
        // LengthParser reads it as a length.
        CssLength length;
        if (!new LengthParser().TryParse(token, out length))
        {
            throw new CssParseException(token);
        }
        return new FontSizeValue(token, length);
    }
    protected override TypedProperty<FontSizeValue> CreateEmpty()
    {
        return new FontSizeProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static FontSizeProperty Initial()
    {
        return new FontSizeProperty(FontSizeValue.Initial());
    }
}
