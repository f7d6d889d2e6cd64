/*
 * Maps the five Pitch values to and from keyword form. Format writes lowercase names, ReadToken
 * converts keyword tokens from the CSS token reader, and TryParse converts text after lowercasing
 * it.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class PitchConverter : ValueIdentifier<Pitch>
{
    /// <summary>
    /// Values other than the five named members fall to the default branch and throw
    /// ArgumentException.
    /// </summary>
    public override string Format(Pitch value)
    {
        switch (value)
        {
            case Pitch.XLow: return "xlow";
            case Pitch.Low: return "low";
            case Pitch.Medium: return "medium";
            case Pitch.High: return "high";
            case Pitch.XHigh: return "xhigh";

            default:
                throw new ArgumentException("value");
        }
    }

    public override bool ReadToken(CssTokenReader token, out Pitch value)
    {
        switch (token.Type())
        {
            case TokenType.KeywordMedium: value = Pitch.Medium; return true;
            case TokenType.KeywordHigh: value = Pitch.High; return true;
            case TokenType.KeywordLow: value = Pitch.Low; return true;
            case TokenType.KeywordXHigh: value = Pitch.XHigh; return true;
            case TokenType.KeywordXLow:
            case TokenType.KeywordLeftSide: value = Pitch.XLow; return true;
        }
        // XLow here is only a placeholder for the out parameter, so callers must check the false
        // return.
        value = Pitch.XLow;
        return false;
    }

    public override bool TryParse(string value, out Pitch result)
    {
        // For example, "HIGH" lowercases to "high" and yields Pitch.High; text matching no case is
        // reported by an exception, not by returning false.
        switch (value.ToLower())
        {
            case "low": result = Pitch.Low; return true;
            case "medium": result = Pitch.Medium; return true;
            case "high": result = Pitch.High; return true;
            case "xlow": result = Pitch.XLow; return true;
            case "xhgih": result = Pitch.XHigh; return true;
        }
        throw new ArgumentException("value");
    }
}
