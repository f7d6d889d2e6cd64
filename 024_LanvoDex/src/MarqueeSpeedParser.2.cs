/*
 * Converts the marquee speeds slow, normal and fast between the MarqueeSpeed enum, CSS tokens and
 * plain strings.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

///<summary>
///a 'Marquee Speed' convert.
///</summary>
internal class MarqueeSpeedParser : KeywordParserBase<MarqueeSpeed>
{
    #region public methods
    public override string ToCssString(MarqueeSpeed str)
    {
        switch (str)
        {
            // The CSS text is the enum member name lowercased, so Slow becomes slow; any other
            // value throws ArgumentException.
            case MarqueeSpeed.Slow: return MarqueeSpeed.Slow.ToString().ToLowerInvariant();
            case MarqueeSpeed.Normal: return MarqueeSpeed.Normal.ToString().ToLowerInvariant();
            case MarqueeSpeed.Fast: return MarqueeSpeed.Fast.ToString().ToLowerInvariant();
            default: throw new ArgumentException("MarqueeSpeed");
        }
    }

    public override bool ToNetType(CssTokenStream term, out MarqueeSpeed marqueeSpeed)
    {
        switch (term.GetTokenType())
        {
            case TokenType.KeywordSlow: marqueeSpeed = MarqueeSpeed.Slow; break;
            case TokenType.KeywordNormal: marqueeSpeed = MarqueeSpeed.Normal; break;
            case TokenType.KeywordFast: marqueeSpeed = MarqueeSpeed.Fast; break;
            // An unrecognised token returns false; the out parameter must still be assigned, so
            // Slow is written and the caller should ignore it.
            default: marqueeSpeed = MarqueeSpeed.Slow; return false;
        }
        return true;
    }

    public override bool ToNetType(string str, out MarqueeSpeed marqueeSpeed)
    {
        // Matching ignores case, so FAST and Fast both give MarqueeSpeed.Fast; unlike the token
        // overload, an unknown string throws instead of returning false.
        switch (str.ToLower())
        {
            case "slow": marqueeSpeed = MarqueeSpeed.Slow; return true;
            case "normal": marqueeSpeed = MarqueeSpeed.Normal; return true;
            case "fast": marqueeSpeed = MarqueeSpeed.Fast; return true;
            default: throw new ArgumentException("MarqueeSpeed");
        }
    }
    #endregion
}
