/*
 * Converts between the three MarqueeSpeed values and their CSS keywords slow, normal and fast, in
 * both directions, from either a parsed term or raw text.
 */
using System;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

class MarqueeSpeedConverter : CssEnumConverter<MarqueeSpeed>
{
    public override string ToString(MarqueeSpeed value)
    {
        switch (value)
        {
            case MarqueeSpeed.Slow: return @"slow";
            case MarqueeSpeed.Normal: return @"normal";
            case MarqueeSpeed.Fast: return @"fast";
        }
        // Any value other than the three named members throws instead of producing text.
        throw new ArgumentException("value");
    }

    public override bool TryParse(CssTerm c, out MarqueeSpeed value)
    {
        switch (c.TokenType)
        {
            case TokenType.KeywordSlow:
                value = MarqueeSpeed.Slow;
                break;
            case TokenType.KeywordNormal:
                value = MarqueeSpeed.Normal;
                break;
            case TokenType.KeywordFast:
                value = MarqueeSpeed.Fast;
                break;
            // Unrecognized tokens report false and leave value at Slow, so the out parameter is
            // always assigned.
            default:
                value = MarqueeSpeed.Slow;
                return false;
        }
        return true;
    }

    public override bool TryParse(string text, out MarqueeSpeed value)
    {
        // Matching ignores case through ToLower. Unlike the term overload, unknown text throws
        // ArgumentException rather than returning false, so this overload only ever returns true.
        switch (text.ToLower())
        {
            case @"slow":
                value = MarqueeSpeed.Slow;
                break;
            case @"normal":
                value = MarqueeSpeed.Normal;
                break;
            case @"fast":
                value = MarqueeSpeed.Fast;
                break;
            default:
                throw new ArgumentException("text");
        }
        return true;
    }
}
