/*
 * Parses font-size from the first component value into one of three forms: an absolute size
 * keyword, a relative larger or smaller keyword, or a number handled by NumericValueParser. Each
 * form keeps the source token alongside the parsed value, and any token that fails its parser
 * raises InvalidValueException.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// http://www.w3.org/TR/CSS2/fonts.html#font-size-props
/// </summary>
class FontSizeProperty : PropertyBase<FontSizeValue>
{
    internal FontSizeProperty( ComponentValue declarationName, IList<ComponentValue> values )
        : base( PropertyType.FontSize, declarationName, values )
    {
    }
    internal FontSizeProperty( FontSizeValue value )
        : base( PropertyType.FontSize, value )
    {
    }
    private FontSizeProperty()
        : base()
    {
    }

    internal override FontSizeValue ParseValue( IList<ComponentValue> values )
    {
        // An empty list has no token to report, so the declaration name is used for the error.
        if ( values.Count == 0 )
        {
            throw new InvalidValueException( this.DeclarationName );
        }
        // Only values[0] is read; further tokens are not examined.
        ComponentValue t = values[0];
        TokenType t1 = t.Type;
        switch ( t1 )
        {
            // The token type picks the parser. The xx-small through xxx-large keywords go through
            // EnumParser into AbsoluteFontSize, and a failed lookup throws instead of trying the
            // numeric path.
            case TokenType.KeywordXXSmall:
            case TokenType.KeywordXSmall:
            case TokenType.KeywordSmall:
            case TokenType.KeywordMedium:
            case TokenType.KeywordLarge:
            case TokenType.KeywordXLarge:
            case TokenType.KeywordXXLarge:
            case TokenType.KeywordXXXLarge:
                {
                    AbsoluteFontSize s;
                    if ( new EnumParser<AbsoluteFontSize>().TryParse( t, out s ) )
                    {
                        return new FontSizeValue( t, s );
                    }
                    else
                    {
                        throw new InvalidValueException( t );
                    }
                }

            // Larger and smaller become a RelativeFontSize value.
            case TokenType.KeywordLarger:
            case TokenType.KeywordSmaller:
                {
                    RelativeFontSize s;
                    if ( new EnumParser<RelativeFontSize>().TryParse( t, out s ) )
                    {
                        return new FontSizeValue( t, s );
                    }
                    else
                    {
                        throw new InvalidValueException( t );
                    }
                }
            // Every other token type must pass NumericValueParser, or the value is rejected.
            default:
                {
                    CssNumber number;
                    if ( new NumericValueParser().TryParse( t, out number ) )
                    {
                        return new FontSizeValue( t, number );
                    }
                    else
                    {
                        throw new InvalidValueException( t );
                    }
                }
        }
    }

    protected override PropertyBase<FontSizeValue> CreateInstance()
    {
        return new FontSizeProperty();
    }

    /// <summary>
    /// Each read returns a new instance holding FontSizeValue.Default.
    /// </summary>
    public static FontSizeProperty Initial
    {
        get
        {
            return new FontSizeProperty( FontSizeValue.Default );
        }
    }

}
