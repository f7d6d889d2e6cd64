/*
 * Parses font-size from its first term into a FontSizeValue. The term can be an absolute-size
 * keyword, a relative-size keyword, or a number accepted by NumberParser. CreateDefault wraps
 * FontSizeValue.ilc().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class FontSizeParser : CssProperty<FontSizeValue>
{
    internal FontSizeParser(ComponentValue2 source, IList<ComponentValue2> terms)
        : base(PropertyType.FontSize, source, terms)
    { }

    internal FontSizeParser(FontSizeValue value)
        : base(PropertyType.FontSize, value)
    { }

    private FontSizeParser()
    { }

    internal override FontSizeValue __n5feceb66ffc86f38d952786c(IList<ComponentValue2> terms)
    {
        // An empty term list is rejected. Only terms[0] is examined, so any later terms are
        // ignored.
        if (terms.Count == 0)
            throw new CssParseException(ilz());

        ComponentValue2 term = terms[0];
        TokenType type = term.wit();

        // The token type only picks which parser to try. If the keyword parser rejects the term,
        // control breaks out of the switch and the term is reported as invalid.
        switch (type)
        {
            // <absolute-size>
            case TokenType.KeywordXXSmall:
            case TokenType.KeywordXSmall:
            case TokenType.KeywordSmall:
            case TokenType.KeywordMedium:
            case TokenType.KeywordLarge:
            case TokenType.KeywordXLarge:
            case TokenType.KeywordXXLarge:
            case TokenType.KeywordXXXLarge:
                AbsoluteFontSize absoluteSize;
                if (new KeywordParser<AbsoluteFontSize>().__n5feceb66ffc86f38d952786c(term, out absoluteSize))
                    return new FontSizeValue(term, absoluteSize);

                break;

            // <relative-size>
            case TokenType.KeywordSmaller:
            case TokenType.KeywordLarger:
                RelativeFontSize relativeSize;
                if (new KeywordParser<RelativeFontSize>().__n5feceb66ffc86f38d952786c(term, out relativeSize))
                    return new FontSizeValue(term, relativeSize);

                break;

            // Any token type that is not one of the listed keywords must parse as a number. A term
            // that fails here also reaches the throw.
            default:
                CssAngle length;
                if (new NumberParser().__n5feceb66ffc86f38d952786c(term, out length))
                    return new FontSizeValue(term, length);

                break;
        }

        throw new CssParseException(term);
    }

    /// <summary>
    /// Returns a blank instance made with the private parameterless constructor.
    /// </summary>
    protected override CssProperty<FontSizeValue> __n5feceb66ffc86f38d952786c()
    {
        return new FontSizeParser();
    }

    public static FontSizeParser CreateDefault()
    {
        return new FontSizeParser(FontSizeValue.ilc());
    }
}
