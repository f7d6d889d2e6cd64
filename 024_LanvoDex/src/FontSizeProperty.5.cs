/*
 * Parses font-size values into a SizeValue, choosing the path by the token type of the first term
 * alone: absolute size keywords, relative keywords, or otherwise a length. Each branch throws a
 * CssParseException carrying the term when its parser rejects it, and an empty list throws too.
 * CreateDefault wraps SizeValue.isw().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class FontSizeProperty : CssProperty<SizeValue>
{
    internal FontSizeProperty(CssTerm owner, IList<CssTerm> terms)
        : base(PropertyType.FontSize, owner, terms)
    {
    }
    internal FontSizeProperty(SizeValue value)
        : base(PropertyType.FontSize, value)
    {
    }
    private FontSizeProperty()
    {
    }
    internal override SizeValue Parse(IList<CssTerm> terms)
    {
        CssTerm additionalValue = default(CssTerm);
        TokenType tokenType = default(TokenType);
        AbsoluteFontSize size = default(AbsoluteFontSize);
        RelativeFontSize size2 = default(RelativeFontSize);
        CssLength length = default(CssLength);
        // This check keeps the code from indexing an empty list on the next line.
        if (terms.Count == 0)
        {
            throw new CssParseException(itt());
        }
        additionalValue = terms[0];
        tokenType = additionalValue.xuk();
        // Only terms[0] is examined, and any further terms are ignored. For example, 'larger'
        // picks the relative branch, while '12px' falls through to the default and is parsed as a
        // CssLength.
        switch (tokenType)
        {
            case TokenType.KeywordMedium:
            case TokenType.KeywordXXSmall:
            case TokenType.KeywordXSmall:
            case TokenType.KeywordSmall:
            case TokenType.KeywordLarge:
            case TokenType.KeywordXLarge:
            case TokenType.KeywordXXLarge:
            case TokenType.KeywordXXXLarge:
                {
                    // The token type only routes the term. The enum parser still has to accept it,
                    // and if it does not, the term is rejected here rather than tried as a length.
                    if (new EnumParser<AbsoluteFontSize>().__n5feceb66ffc86f38d952786c(additionalValue, out size))
                    {
                        return new SizeValue(additionalValue, size);
                    }
                    throw new CssParseException(additionalValue);
                }
            case TokenType.KeywordLarger:
            case TokenType.KeywordSmaller:
                {
                    if (new EnumParser<RelativeFontSize>().__n5feceb66ffc86f38d952786c(additionalValue, out size2))
                    {
                        return new SizeValue(additionalValue, size2);
                    }
                    throw new CssParseException(additionalValue);
                }
            default:
                {
                    if (new CssUnitValueParser().__n5feceb66ffc86f38d952786c(additionalValue, out length))
                    {
                        return new SizeValue(additionalValue, length);
                    }
                    throw new CssParseException(additionalValue);
                }
        }
    }
    protected override CssProperty<SizeValue> CreateInstance()
    {
        return new FontSizeProperty();
    }
    public static FontSizeProperty CreateDefault()
    {
        return new FontSizeProperty(SizeValue.isw());
    }
}
