/*
 * Converts marquee speeds between the enum, CSS keyword terms and text, with each text looked up
 * through PdfNamedAction.GetString by key.
 */
using System;

internal class MarqueeSpeedConverter : ValueConverter<LanvoDex.General.Paper.Css.Model.MarqueeSpeed>
{
    /// <summary>
    /// Each known speed returns its text; any other enum value, such as a cast integer, throws
    /// ArgumentException.
    /// </summary>
    public override string ToText(LanvoDex.General.Paper.Css.Model.MarqueeSpeed value)
    {
        int key = 2;
        switch (value)
        {
            case LanvoDex.General.Paper.Css.Model.MarqueeSpeed.Slow:
                return LanvoDex.Actions.PdfNamedAction.GetString("", key);
            case LanvoDex.General.Paper.Css.Model.MarqueeSpeed.Normal:
                return LanvoDex.Actions.PdfNamedAction.GetString("", key);
            case LanvoDex.General.Paper.Css.Model.MarqueeSpeed.Fast:
                return LanvoDex.Actions.PdfNamedAction.GetString("", key);
            default:
                throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.GetString("", key));
        }
    }

    public override bool TryParse(CssTerm term, out LanvoDex.General.Paper.Css.Model.MarqueeSpeed speed)
    {
        LanvoDex.General.Paper.Css.Parser.TokenType tokenType = term.GetTokenType();
        // The normal keyword is checked first, then slow and fast in the switch.
        if (tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNormal)
        {
            speed = LanvoDex.General.Paper.Css.Model.MarqueeSpeed.Normal;
            return true;
        }
        switch (tokenType)
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSlow:
                speed = LanvoDex.General.Paper.Css.Model.MarqueeSpeed.Slow;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFast:
                speed = LanvoDex.General.Paper.Css.Model.MarqueeSpeed.Fast;
                return true;
            // The out value is set to Slow here only because it must be assigned, so callers must
            // check the false result rather than read it.
            default:
                speed = LanvoDex.General.Paper.Css.Model.MarqueeSpeed.Slow;
                return false;
        }
    }

    public override bool TryParse(string text, out LanvoDex.General.Paper.Css.Model.MarqueeSpeed speed)
    {
        int key = 1;
        // ToLower uses the current culture, and a null text throws before any comparison is made.
        string lowered = text.ToLower();
        if (lowered == LanvoDex.Actions.PdfNamedAction.GetString("", key))
        {
            speed = LanvoDex.General.Paper.Css.Model.MarqueeSpeed.Slow;
            return true;
        }
        if (lowered == LanvoDex.Actions.PdfNamedAction.GetString("", key))
        {
            speed = LanvoDex.General.Paper.Css.Model.MarqueeSpeed.Normal;
            return true;
        }
        if (lowered == LanvoDex.Actions.PdfNamedAction.GetString("", key))
        {
            speed = LanvoDex.General.Paper.Css.Model.MarqueeSpeed.Fast;
            return true;
        }
        // Unlike the term overload, unmatched text throws instead of returning false.
        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.GetString("", key));
    }

    public MarqueeSpeedConverter()
    {
    }
}
