/*
 * Converts border-image-repeat values between the enum and their CSS keyword text in both
 * directions. ToText maps an enum member to its keyword constant. One TryParse lowercases a string
 * and matches it against the same constants. The other reads a single token from a TokenReader and
 * maps the keyword token types to the same four members.
 */
using System;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BorderImageRepeatConverter : ValueFactory<BorderImageRepeat>
{
    /// <summary>
    /// Each of the four members maps to one keyword. Any other value, such as an integer cast to
    /// the enum, throws ArgumentException.
    /// </summary>
    public override string ToText(BorderImageRepeat value)
    {
        switch (value)
        {
            case BorderImageRepeat.Repeat:
                return BorderImageRepeatKeywordConstants.Repeat;
            case BorderImageRepeat.Round:
                return BorderImageRepeatKeywordConstants.Round;
            case BorderImageRepeat.Space:
                return BorderImageRepeatKeywordConstants.Space;
            case BorderImageRepeat.Stretch:
                return BorderImageRepeatKeywordConstants.Stretch;
            default:
                throw new ArgumentException(CmnRes.InvalidPropertyValue);
        }
    }

    public override bool TryParse(string cssString, out BorderImageRepeat value)
    {
        // Lowercasing lets mixed-case input such as "Round" reach the keyword cases.
        switch (cssString.ToLower())
        {
            case BorderImageRepeatKeywordConstants.Repeat:
                value = BorderImageRepeat.Repeat;
                return true;
            case BorderImageRepeatKeywordConstants.Round:
                value = BorderImageRepeat.Round;
                return true;
            case BorderImageRepeatKeywordConstants.Space:
                value = BorderImageRepeat.Space;
                return true;
            case BorderImageRepeatKeywordConstants.Stretch:
                value = BorderImageRepeat.Stretch;
                return true;
        }
        throw new ArgumentException(CmnRes.InvalidPropertyValue);
    }

    public override bool TryParse(TokenReader parser, out BorderImageRepeat value)
    {
        // Exactly one token is consumed whether or not it matches.
        switch (parser.GetNextToken())
        {
            case TokenType.KeywordRepeat:
                value = BorderImageRepeat.Repeat;
                return true;
            case TokenType.KeywordRound:
                value = BorderImageRepeat.Round;
                return true;
            case TokenType.KeywordSpace:
                value = BorderImageRepeat.Space;
                return true;
            case TokenType.KeywordStretch:
                value = BorderImageRepeat.Stretch;
                return true;
            // Any other token still sets value to Stretch, so callers must check the returned flag
            // rather than the value.
            default:
                value = BorderImageRepeat.Stretch;
                return false;
        }
    }
}
