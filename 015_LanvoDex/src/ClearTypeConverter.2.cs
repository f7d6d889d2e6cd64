/*
 * Maps ClearType values to and from CSS keywords by overriding EnumCssValueConverter<ClearType>.
 * ToKeyword writes a keyword, ParseKeyword reads keyword text, and ParseToken reads a token from a
 * TokenReader. The class declares no fields, so each method depends only on its arguments and the
 * reader.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

#nullable enable

/// <summary>
/// Converter for value of enum ClearType and CSS tokens.
/// </summary>
internal class ClearTypeConverter : EnumCssValueConverter<ClearType>
{
    /// <summary>
    /// Each of the four named members gets its lowercase keyword; any other value, such as an
    /// integer cast to ClearType, throws ArgumentException.
    /// </summary>
    public override string ToKeyword(ClearType value)
    {
        switch( value )
        {
            case ClearType.Left:
                return "left";
            case ClearType.Right:
                return "right";
            case ClearType.Both:
                return "both";
            case ClearType.None:
                return "none";
            default:
                throw new System.ArgumentException("Enum ClearType.");
        }    
    }

    public override bool ParseKeyword(string value, out ClearType result)
    {
        // Lowercasing makes the match case-insensitive, so "BOTH" yields ClearType.Both; a null
        // value throws before the switch, and unmatched text throws ArgumentException instead of
        // returning false.
        switch( value.ToLower() )
        {
            case "left":
                result = ClearType.Left;
                return true;
            case "right":
                result = ClearType.Right;
                return true;
            case "both":
                result = ClearType.Both;
                return true;
            case "none":
                result = ClearType.None;
                return true;
            default:
                throw new System.ArgumentException("Enum ClearType.");
        }
    }

    public override bool ParseToken(TokenReader tokenizer, out ClearType result)
    {
        switch( tokenizer.fetchNextToken() )
        {
            case TokenType.KeywordNone:
                result = ClearType.None;
                return true;
            case TokenType.KeywordLeft:
                result = ClearType.Left;
                return true;
            case TokenType.KeywordRight:
                result = ClearType.Right;
                return true;
            case TokenType.KeywordBoth:
                result = ClearType.Both;
                return true;
            default:
                // C# requires the out parameter to be set on every return, so Left only fills it
                // here, while false reports that the token was not a clear keyword.
                result = ClearType.Left;
                return false;
        }        
    }
}
