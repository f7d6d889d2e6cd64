/*
 * Parses font-size into a FontSizeValue using only the first value. Its token type selects one of
 * three readings: an absolute keyword parsed into AbsoluteFontSize, larger or smaller parsed into
 * RelativeFontSize, or anything else handed to NumericValueParser as a length. If the chosen
 * parser rejects the token, CssParseException is thrown at that token.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal class FontSizeProperty : PropertyBase<FontSizeValue>
{
    internal FontSizeProperty(CssValue3 name, IList<CssValue3> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.FontSize, name, values)
    {
    }

    internal FontSizeProperty(FontSizeValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.FontSize, value)
    {
    }

    private FontSizeProperty()
    {
    }

    internal override FontSizeValue ParseValue(IList<CssValue3> values)
    {
        // An empty list throws at the token from ivg() before values[0] could be read out of
        // range.
        if (values.Count == 0)
        {
            throw new CssParseException(ivg());
        }
        CssValue3 value = values[0];
        TokenType tokenType = value.xog();
        // The token type alone picks the branch, so a keyword token that its enum parser still
        // rejects throws and is never tried as a number.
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
                AbsoluteFontSize absoluteFontSize;
                if (new EnumParser<AbsoluteFontSize>().__n5feceb66ffc86f38d952786c(value, out absoluteFontSize))
                {
                    return new FontSizeValue(value, absoluteFontSize);
                }
                throw new CssParseException(value);

            case TokenType.KeywordLarger:
            case TokenType.KeywordSmaller:
                RelativeFontSize relativeFontSize;
                if (new EnumParser<RelativeFontSize>().__n5feceb66ffc86f38d952786c(value, out relativeFontSize))
                {
                    return new FontSizeValue(value, relativeFontSize);
                }
                throw new CssParseException(value);

            // A value such as 12pt lands here and is stored as the Angle that NumericValueParser
            // produces.
            default:
                Angle length;
                if (new NumericValueParser().__n5feceb66ffc86f38d952786c(value, out length))
                {
                    return new FontSizeValue(value, length);
                }
                throw new CssParseException(value);
        }
    }

    protected override PropertyBase<FontSizeValue> CreateInstance()
    {
        return new FontSizeProperty();
    }

    [SpecialName]
    public static FontSizeProperty Default()
    {
        return new FontSizeProperty(FontSizeValue.iuj());
    }
}
