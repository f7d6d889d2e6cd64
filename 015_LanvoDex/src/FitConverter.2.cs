/*
 * Maps Fit values to and from CSS keywords through the three EnumCssValueConverter<Fit> overrides.
 * The text ToKeyword writes is exactly what ParseKeyword accepts, so fill, hidden, meet and slice
 * round-trip.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

#nullable enable

/// <summary>
/// Converter for value of enum Fit and CSS tokens.
/// </summary>
internal class FitConverter : EnumCssValueConverter<Fit>
{
    /// <summary>
    /// Values outside the four named members throw ArgumentException rather than producing text.
    /// </summary>
    public override string ToKeyword(Fit value)
    {
        switch( value )
        {
            case Fit.Fill:
                return "fill";
            case Fit.Hidden:
                return "hidden";
            case Fit.Meet:
                return "meet";
            case Fit.Slice:
                return "slice";
            default:
                throw new System.ArgumentException("Enum Fit.");
        }    
    }

    public override bool ParseKeyword(string value, out Fit result)
    {
        // Input is lowercased first, so "Slice" and "SLICE" both give Fit.Slice; anything unlisted
        // throws ArgumentException, so a call that completes returns true.
        switch( value.ToLower() )
        {
            case "fill":
                result = Fit.Fill;
                return true;
            case "hidden":
                result = Fit.Hidden;
                return true;
            case "meet":
                result = Fit.Meet;
                return true;
            case "slice":
                result = Fit.Slice;
                return true;
            default:
                throw new System.ArgumentException("Enum Fit.");
        }
    }

    public override bool ParseToken(TokenReader tokenizer, out Fit result)
    {
        // The result is chosen by the type of the next token alone, not by its text.
        switch( tokenizer.fetchNextToken() )
        {
            case TokenType.KeywordHidden:
                result = Fit.Hidden;
                return true;
            case TokenType.KeywordFill:
                result = Fit.Fill;
                return true;
            case TokenType.KeywordMeet:
                result = Fit.Meet;
                return true;
            case TokenType.KeywordSlice:
                result = Fit.Slice;
                return true;
            default:
                // Fill is a placeholder required for the out parameter; result is meaningful only
                // when the method returns true.
                result = Fit.Fill;
                return false;
        }        
    }
}
