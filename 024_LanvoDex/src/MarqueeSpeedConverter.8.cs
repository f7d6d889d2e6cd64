/*
 * Converts between MarqueeSpeed values, CSS keyword tokens and dotted names such as
 * Model.Value.Marquee.Speed.Slow. ToString maps each speed to its name, the token overload of
 * TryReadValue reads the slow, normal and fast keywords, and the string overload reads a name back
 * case-insensitively. The two readers handle unknown input differently: the token reader returns
 * false with Slow as the out value, while the string reader throws.
 */
using System;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

internal class MarqueeSpeedConverter: EnumProperty<LanvoDex.General.Paper.Css.Model.MarqueeSpeed>
{
    /// <summary>
    /// Any value outside the three named speeds throws ArgumentException.
    /// </summary>
    public override string ToString(LanvoDex.General.Paper.Css.Model.MarqueeSpeed pType)
    {
        switch (pType)
        {
            case LanvoDex.General.Paper.Css.Model.MarqueeSpeed.Slow:
                return "Model.Value.Marquee.Speed.Slow";
            case LanvoDex.General.Paper.Css.Model.MarqueeSpeed.Normal:
                return "Model.Value.Marquee.Speed.Normal";
            case LanvoDex.General.Paper.Css.Model.MarqueeSpeed.Fast:
                return "Model.Value.Marquee.Speed.Fast";
            default:
                throw new ArgumentException("Model.Value.Marquee.Speed.Fast");
        }
    }

    /// <summary>
    /// Only the token type is inspected, not the token's text.
    /// </summary>
    public override Boolean TryReadValue(CssTerm value, out LanvoDex.General.Paper.Css.Model.MarqueeSpeed pType)
    {
        switch (value.GetTokenType())
        {
            case TokenType.KeywordNormal:
                pType = LanvoDex.General.Paper.Css.Model.MarqueeSpeed.Normal;

                return true;
            case TokenType.KeywordSlow:
                pType = LanvoDex.General.Paper.Css.Model.MarqueeSpeed.Slow;

                return true;
            case TokenType.KeywordFast:
                pType = LanvoDex.General.Paper.Css.Model.MarqueeSpeed.Fast;

                return true;
        }

        // The out parameter must be assigned even on failure, so Slow is set alongside the false
        // result.
        pType = LanvoDex.General.Paper.Css.Model.MarqueeSpeed.Slow;

        return false;
    }

    public override Boolean TryReadValue(String pValue, out LanvoDex.General.Paper.Css.Model.MarqueeSpeed pType)
    {
        String lValue;

        // Lower-casing makes the comparison case-insensitive, so "MODEL.VALUE.MARQUEE.SPEED.FAST"
        // reads as Fast.
        if (null != (lValue = pValue.ToLower()))
        {
            if (lValue == "model.value.marquee.speed.slow")
            {
                pType = LanvoDex.General.Paper.Css.Model.MarqueeSpeed.Slow;

                return true;
            }

            if (lValue == "model.value.marquee.speed.normal")
            {
                pType = LanvoDex.General.Paper.Css.Model.MarqueeSpeed.Normal;

                return true;
            }

            if (lValue == "model.value.marquee.speed.fast")
            {
                pType = LanvoDex.General.Paper.Css.Model.MarqueeSpeed.Fast;

                return true;
            }
        }

        // Unrecognized names reach this throw, so this overload either returns true or throws and
        // never returns false.
        throw new ArgumentException("Model.Value.Marquee.Speed.Invalid");
    }
}
