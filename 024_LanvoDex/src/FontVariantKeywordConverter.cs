/*
 * Converts FontVariant values to and from CSS keywords. ToCssKeyword maps an enum member to its
 * keyword text, and the two TryParse overloads read either a token from a CssTokenReader or a raw
 * string. The token overload reports failure through its return value, while the string overload
 * throws.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// <para>This property selects a normal or a small-caps font.</para>
/// </summary>
internal class FontVariantKeywordConverter : CssValueConverter<FontVariant>
{
    public override string ToCssKeyword( FontVariant value )
    {
        // Any value other than Normal or SmallCaps, such as an integer cast to FontVariant, goes
        // to default and throws.
        switch( value )
        {
            case FontVariant.Normal:
                return "";
            case FontVariant.SmallCaps:
                return "";
            default:
                throw new ArgumentException( "" );
        }
    }

    public override bool TryParse( CssTokenReader tok, out FontVariant result )
    {
        switch( tok.GetTokenType() )
        {
            case TokenType.KeywordNormal:
                result = FontVariant.Normal;
                return true;
            case TokenType.KeywordSmallCaps:
                result = FontVariant.SmallCaps;
                return true;
            // An unknown token still assigns result, because out parameters must be set, and
            // returns false.
            default:
                result = FontVariant.Normal;
                return false;
        }
    }

    public override bool TryParse( string cssstr, out FontVariant result )
    {
        string keyword = cssstr.ToLower();
        if( keyword == "" )
        {
            result = FontVariant.Normal;
            return true;
        }
        if( keyword == "" )
        {
            result = FontVariant.SmallCaps;
            return true;
        }
        throw new ArgumentException( "" );
    }
}
