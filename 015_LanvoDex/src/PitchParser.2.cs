/*
 * Converts pitch values among five levels, from XLow to XHigh. TryRead maps keyword tokens to
 * levels, and TryParse maps lowercased strings. Format turns each level into a width declaration
 * with a percentage. Unmatched tokens return false with XLow, while unmatched strings throw
 * ArgumentException.
 */
using System;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class PitchParser : AbstractSingleParser<Pitch>
{
    public override bool TryRead(TokenReader reader, out Pitch valueType)
    {
        // The five pitch keyword token types map to their same-named members, and the left-side
        // keyword token also maps to XLow.
        switch (reader.GetTokenType())
        {
            case TokenType.KeywordXLow:
                {
                    valueType = Pitch.XLow;
                    return true;
                }
            case TokenType.KeywordLow:
                {
                    valueType = Pitch.Low;
                    return true;
                }
            case TokenType.KeywordMedium:
                {
                    valueType = Pitch.Medium;
                    return true;
                }
            case TokenType.KeywordHigh:
                {
                    valueType = Pitch.High;
                    return true;
                }
            case TokenType.KeywordXHigh:
                {
                    valueType = Pitch.XHigh;
                    return true;
                }
            case TokenType.KeywordLeftSide:
                {
                    valueType = Pitch.XLow;
                    return true;
                }
            // XLow is only a placeholder here; because KeywordLeftSide also yields XLow with true,
            // the return value is the only way to tell success from failure.
            default:
                valueType = Pitch.XLow;
                return false;
        }
    }

    public override string Format(Pitch value)
    {
        // Widths grow with the level from 10% to 40%; for example, Medium formats as "width: 25%;"
        // and High as "width: 33%;".
        switch (value)
        {
            case Pitch.XLow:
                {
                    return "width: 10%;";
                }
            case Pitch.Low:
                {
                    return "width: 17%;";
                }
            case Pitch.Medium:
                {
                    return "width: 25%;";
                }
            case Pitch.High:
                {
                    return "width: 33%;";
                }
            case Pitch.XHigh:
                {
                    return "width: 40%;";
                }
            // A value outside the five members, such as an integer cast to Pitch, throws.
            default:
                throw new ArgumentException("value");
        }
    }

    public override bool TryParse(string str, out Pitch valueType)
    {
        // Accepted strings have no hyphen, such as "xlow" and "xhigh", and matching ignores case
        // because the input is lowered first, so "XHigh" yields XHigh.
        switch (str.ToLower())
        {
            case "xlow":
                {
                    valueType = Pitch.XLow;
                    return true;
                }
            case "low":
                {
                    valueType = Pitch.Low;
                    return true;
                }
            case "medium":
                {
                    valueType = Pitch.Medium;
                    return true;
                }
            case "high":
                {
                    valueType = Pitch.High;
                    return true;
                }
            case "xhigh":
                {
                    valueType = Pitch.XHigh;
                    return true;
                }

        }
        // Any other string, including a hyphenated form like "x-low", throws ArgumentException
        // rather than returning false.
        throw new ArgumentException("str");
    }
}
