/*
 * Maps the three MarqueeSpeed values to and from their lowercase keywords and token types. ToCode
 * and the string TryValue throw ArgumentException on anything else, while the token TryValue
 * returns false.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class MarqueeSpeedParser : EnumValueParser<MarqueeSpeed>
{
    public override string ToCode(MarqueeSpeed property)
    {
        switch (property)
        {
            case MarqueeSpeed.Normal:
                return "normal";
            case MarqueeSpeed.Slow:
                return "slow";
            case MarqueeSpeed.Fast:
                return "fast";
        }

        // Any enum value other than the three, such as an integer cast to MarqueeSpeed, reaches
        // this throw.
        throw new ArgumentException("normal, slow or fast.");
    }

    public override bool TryValue(CssValue3 token, out MarqueeSpeed property)
    {
        switch (token.GetTokenType())
        {
            case TokenType.KeywordNormal:
                property = MarqueeSpeed.Normal;
                return true;
            case TokenType.KeywordSlow:
                property = MarqueeSpeed.Slow;
                return true;
            case TokenType.KeywordFast:
                property = MarqueeSpeed.Fast;
                return true;
            default:
                // The out value must be assigned, so an unmatched token yields Slow alongside
                // false.
                property = MarqueeSpeed.Slow;
                return false;
        }
    }

    public override bool TryValue(string code, out MarqueeSpeed property)
    {
        // Lowercasing first makes matching case-insensitive, so "FAST" gives Fast.
        switch (code.ToLower())
        {
            case "normal":
                property = MarqueeSpeed.Normal;
                return true;
            case "slow":
                property = MarqueeSpeed.Slow;
                return true;
            case "fast":
                property = MarqueeSpeed.Fast;
                return true;
        }

        // Unlike the token overload, an unknown string throws instead of returning false.
        throw new ArgumentException("normal, slow or fast.");
    }
}
