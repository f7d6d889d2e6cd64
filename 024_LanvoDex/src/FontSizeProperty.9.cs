/*
 * Parses and holds the CSS font-size property. ParseValues reads only the first term and uses its
 * token type to turn it into an absolute size keyword, a relative keyword or a length, each
 * wrapped in a PropertyValue2 together with the term. CreateInitial gives the medium value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class FontSizeProperty : CssPropertyBase<PropertyValue2>
{
    internal FontSizeProperty(CssTerm termObject, IList<CssTerm> terms)
        : base(PropertyType.FontSize, termObject, terms) {}

    internal FontSizeProperty(PropertyValue2 propertyValue)
        : base(PropertyType.FontSize, propertyValue) {}

    private FontSizeProperty() {}

    internal override PropertyValue2 ParseValues( IList<CssTerm> terms )
    {
        // With no terms there is nothing to read, so the error points at the whole property term.
        if ( terms.Count == 0 )
        {
            throw new CssParseException(GetTermObject());
        }

        var term = terms[0];
        var type = term.GetTokenType();

        switch ( type )
        {
            // The token type only picks the parser; the keyword must also map to an
            // AbsoluteFontSize value, or control falls through to the error.
            case TokenType.KeywordXXSmall:
            case TokenType.KeywordXSmall:
            case TokenType.KeywordSmall:
            case TokenType.KeywordMedium:
            case TokenType.KeywordLarge:
            case TokenType.KeywordXLarge:
            case TokenType.KeywordXXLarge:
            case TokenType.KeywordXXXLarge:
            {
                AbsoluteFontSize value;

                if ( new EnumParser<AbsoluteFontSize>().TryParse(term, out value) )
                {
                    return new PropertyValue2(term, value);
                }

                break;
            }
            // The larger and smaller keywords must likewise map to a RelativeFontSize value.
            case TokenType.KeywordLarger:
            case TokenType.KeywordSmaller:
            {
                RelativeFontSize value;

                if ( new EnumParser<RelativeFontSize>().TryParse(term, out value) )
                {
                    return new PropertyValue2(term, value);
                }

                break;
            }
            // Any other token is tried as a length.
            default:
            {
                CssLength value;

                if ( new LengthParser().TryParse(term, out value) )
                {
                    return new PropertyValue2(term, value);
                }

                break;
            }
        }

        // Reached only when the chosen parser rejects the term, and the error names that term.
        throw new CssParseException(term);
    }

    protected override CssPropertyBase<PropertyValue2> CreateEmpty()
    {
        return new FontSizeProperty();
    }

    public static FontSizeProperty CreateInitial()
    {
        return new FontSizeProperty(PropertyValue2.Medium());
    }
}
