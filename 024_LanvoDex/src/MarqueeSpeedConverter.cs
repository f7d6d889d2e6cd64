/*
 * Converts the marquee speed keywords slow, normal and fast between the enum, parser tokens and
 * lowercase text, with formatting and both parsing routes handling the same three values.
 */
using System;
using LanvoDex.General.Paper.Uof;
using System.Windows.Forms;
using LanvoDex.General.Paper.Ofd;
using LanvoDex.General.Paper.Css.Syntax;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css;
using LanvoDex.General.Paper.Css.Model;

using LanvoDex.General.Paper.Uof.Op;
using LanvoDex.Xmp.Core;

class MarqueeSpeedConverter : KeywordConverter<MarqueeSpeed>
{
    public override string Format(MarqueeSpeed A_0)
    {
        switch (A_0)
        {
            case MarqueeSpeed.Slow:
                return "slow";
            case MarqueeSpeed.Normal:
                return "normal";
            case MarqueeSpeed.Fast:
                return "fast";
            default:
                // Any value outside the three named speeds throws ArgumentException, so only
                // defined members can be formatted.
                throw new ArgumentException("value");
        }
    }

    public override bool TryParseToken(TokenReader A_0, out MarqueeSpeed A_1)
    {
        switch (A_0.GetTokenType())
        {
            case TokenType.KeywordNormal:
                A_1 = MarqueeSpeed.Normal;
                return true;
            case TokenType.KeywordSlow:
                A_1 = MarqueeSpeed.Slow;
                return true;
            case TokenType.KeywordFast:
                A_1 = MarqueeSpeed.Fast;
                return true;
            default:
                // Slow is a filler for the required out value; callers must check the false return
                // before using it.
                A_1 = MarqueeSpeed.Slow;
                return false;
        }
    }

    public override bool TryParseText(string A_0, out MarqueeSpeed A_1)
    {
        // Text is lowercased first, so "Fast" and "FAST" both give Fast; any other text throws
        // ArgumentException rather than returning false.
        switch (A_0.ToLower())
        {
            case "normal":
                A_1 = MarqueeSpeed.Normal;
                return true;
            case "slow":
                A_1 = MarqueeSpeed.Slow;
                return true;
            case "fast":
                A_1 = MarqueeSpeed.Fast;
                return true;
            default:
                throw new ArgumentException("value");
        }
    }
}
