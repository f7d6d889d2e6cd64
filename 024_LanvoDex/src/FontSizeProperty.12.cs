/*
 * Parses font-size from component values. Only the first term is examined. Its token type picks
 * the parser: absolute-size keywords use ValueParser<AbsoluteFontSize>, larger and smaller use
 * ValueParser<RelativeFontSize>, and everything else goes to LengthParser. Each outcome becomes a
 * FontSizeValue or a CssParseException.
 */
using System.Collections.Generic;
using PropertyType = LanvoDex.General.Paper.Css.Model.PropertyType;
using TokenType = LanvoDex.General.Paper.Css.Parser.TokenType;
using AbsoluteFontSize = LanvoDex.General.Paper.Css.Model.AbsoluteFontSize;
using RelativeFontSize = LanvoDex.General.Paper.Css.Model.RelativeFontSize;

internal class FontSizeProperty : PropertyBase<FontSizeValue>
{
    internal FontSizeProperty(ComponentValue term, IList<ComponentValue> value)
        : base(PropertyType.FontSize, term, value)
    {
    }

    internal FontSizeProperty(FontSizeValue value)
        : base(PropertyType.FontSize, value)
    {
    }

    private FontSizeProperty()
    { }

    /// <summary>
    /// An empty list throws. Terms after the first are never read, so extra terms are ignored
    /// rather than rejected.
    /// </summary>
    internal override FontSizeValue Parse(IList<ComponentValue> value)
    {
        ComponentValue term;
        TokenType type;
        AbsoluteFontSize absolute;
        RelativeFontSize relative;
        CssLength length;

        if (value.Count == 0)
            throw new CssParseException(ite());

        term = value[0];
        type = term.www();
        switch (type)
        {
            // These eight keyword token types must still pass the AbsoluteFontSize parser. A
            // keyword that the parser rejects throws with that term.
            case TokenType.KeywordXXSmall:
            case TokenType.KeywordXSmall:
            case TokenType.KeywordSmall:
            case TokenType.KeywordMedium:
            case TokenType.KeywordLarge:
            case TokenType.KeywordXLarge:
            case TokenType.KeywordXXLarge:
            case TokenType.KeywordXXXLarge:

                if (new ValueParser<AbsoluteFontSize>().__n5feceb66ffc86f38d952786c(term, out absolute))
                    return new FontSizeValue(term, absolute);
                throw new CssParseException(term);

            // Only larger and smaller reach the relative-size parser.
            case TokenType.KeywordLarger:
            case TokenType.KeywordSmaller:

                if (new ValueParser<RelativeFontSize>().__n5feceb66ffc86f38d952786c(term, out relative))
                    return new FontSizeValue(term, relative);
                throw new CssParseException(term);

            // Any other token is read as a length. If the length parser fails, a CssParseException
            // is thrown rather than a fallback being used.
            default:

                if (new LengthParser().__n5feceb66ffc86f38d952786c(term, out length))
                    return new FontSizeValue(term, length);
                throw new CssParseException(term);
        }
    }

    protected override PropertyBase<FontSizeValue> Create()
    {
        return new FontSizeProperty();
    }

    /// <summary>
    /// Builds the initial instance through the constructor that takes a ready value, so no parsing
    /// happens.
    /// </summary>
    public static FontSizeProperty CreateInitial()
    {
        return new FontSizeProperty(FontSizeValue.ish());
    }
}
