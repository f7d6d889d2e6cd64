/*
 * Maps FlexWrap values to and from CSS keywords via EnumCssValueConverter<FlexWrap>, covering
 * nowrap, wrap and wrap-reverse in ToKeyword, ParseKeyword and ParseToken.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

#nullable enable

/// <summary>
/// Converter for value of enum FlexWrap and CSS tokens.
/// </summary>
internal class FlexWrapConverter : EnumCssValueConverter<FlexWrap>
{
    public override string ToKeyword(FlexWrap value)
    {
        switch( value )
        {
            case FlexWrap.Nowrap:
                return "nowrap";
            case FlexWrap.Wrap:
                return "wrap";
            case FlexWrap.WrapReverse:
                // The enum name WrapReverse is written with a hyphen, matching the "wrap-reverse"
                // case that ParseKeyword accepts, so this value round-trips.
                return "wrap-reverse";
            default:
                throw new System.ArgumentException("Enum FlexWrap.");
        }    
    }

    public override bool ParseKeyword(string value, out FlexWrap result)
    {
        // Matching is case-insensitive through ToLower: "Wrap-Reverse" becomes "wrap-reverse" and
        // yields WrapReverse, while unknown text throws ArgumentException.
        switch( value.ToLower() )
        {
            case "nowrap":
                result = FlexWrap.Nowrap;
                return true;
            case "wrap":
                result = FlexWrap.Wrap;
                return true;
            case "wrap-reverse":
                result = FlexWrap.WrapReverse;
                return true;
            default:
                throw new System.ArgumentException("Enum FlexWrap.");
        }
    }

    public override bool ParseToken(TokenReader tokenizer, out FlexWrap result)
    {
        switch( tokenizer.fetchNextToken() )
        {
            // Each keyword token type maps to exactly one member.
            case TokenType.KeywordNowrap:
                result = FlexWrap.Nowrap;
                return true;
            case TokenType.KeywordWrap:
                result = FlexWrap.Wrap;
                return true;
            case TokenType.KeywordWrapReverse:
                result = FlexWrap.WrapReverse;
                return true;
            default:
                // Any other token returns false, with Nowrap set only to satisfy the out
                // parameter.
                result = FlexWrap.Nowrap;
                return false;
        }        
    }
}
