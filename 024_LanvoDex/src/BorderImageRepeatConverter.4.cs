/*
 * Converts BorderImageRepeat values to and from their four CSS keywords. Format writes a lowercase
 * keyword, the string Parse matches text without regard to case by comparing a lowercased copy,
 * and the token Parse maps one token taken from a CssTokenReader. The three paths share no state
 * and can be called in any order.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BorderImageRepeatConverter : EnumCodecBase<BorderImageRepeat>
{
    public override string Format(BorderImageRepeat value)
    {
        switch (value)
        {
            case BorderImageRepeat.Repeat:
                return "repeat";
            case BorderImageRepeat.Round:
                return "round";
            case BorderImageRepeat.Space:
                return "space";
            case BorderImageRepeat.Stretch:
                return "stretch";
            default:
                // Any value other than the four named members, such as a cast integer, ends here
                // instead of producing text.
                throw new ArgumentException("Unsupported background position value.");
        }
    }

    public override bool Parse(string value, out BorderImageRepeat mode)
    {
        // Lowercasing first lets "Round" and "ROUND" both match, and a null value throws here
        // before any comparison.
        var lowercaseValue = value.ToLower();

        if (lowercaseValue == "repeat")
        {
            mode = BorderImageRepeat.Repeat;
            return true;
        }
        if (lowercaseValue == "round")
        {
            mode = BorderImageRepeat.Round;
            return true;
        }
        if (lowercaseValue == "space")
        {
            mode = BorderImageRepeat.Space;
            return true;
        }
        if (lowercaseValue == "stretch")
        {
            mode = BorderImageRepeat.Stretch;
            return true;
        }
        // Unknown text throws ArgumentException, so this overload either returns true or throws
        // and never returns false.
        throw new ArgumentException("Unsupported skin value.");
    }
    public override bool Parse(CssTokenReader tokenBuffer, out BorderImageRepeat value)
    {
        var token = tokenBuffer.Next();
        switch (token)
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
            default:
                // A token that is not one of the four keywords sets the out value to Stretch, and
                // the false result tells the caller not to use it.
                value = BorderImageRepeat.Stretch;
                return false;
        }

    }
}
