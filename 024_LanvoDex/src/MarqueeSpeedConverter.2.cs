/*
 * Converts the marquee speed enum to and from CSS text. ConvertToString maps each of the three
 * values to a string from PdfNamedAction.b, TryParse(CssToken) maps keyword tokens by their type,
 * and TryParse(string) compares lowercased text against strings from the same helper. Unknown
 * input raises ArgumentException in both string methods, but TryParse(CssToken) returns false.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;

internal class MarqueeSpeedConverter : CssValueConverter<LanvoDex.General.Paper.Css.Model.MarqueeSpeed>
{
    /// <summary>
    /// Each known value returns the string PdfNamedAction.b gives for key 18. Any other enum value,
    /// such as an out-of-range cast, throws ArgumentException.
    /// </summary>
    public override string ConvertToString(LanvoDex.General.Paper.Css.Model.MarqueeSpeed value)
    {
        const int key = 18;
        switch (value)
        {
            case LanvoDex.General.Paper.Css.Model.MarqueeSpeed.Slow:
                return LanvoDex.Actions.PdfNamedAction.b("", key);
            case LanvoDex.General.Paper.Css.Model.MarqueeSpeed.Normal:
                return LanvoDex.Actions.PdfNamedAction.b("", key);
            case LanvoDex.General.Paper.Css.Model.MarqueeSpeed.Fast:
                return LanvoDex.Actions.PdfNamedAction.b("", key);
            default:
                throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", key));
        }
    }
    /// <summary>
    /// Decides by token type alone; the token's text is not read.
    /// </summary>
    public override bool TryParse(CssToken token, out LanvoDex.General.Paper.Css.Model.MarqueeSpeed value)
    {
        LanvoDex.General.Paper.Css.Parser.TokenType type;
        type = token.GetTokenType();
        switch (type)
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNormal:
                value = LanvoDex.General.Paper.Css.Model.MarqueeSpeed.Normal;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSlow:
                value = LanvoDex.General.Paper.Css.Model.MarqueeSpeed.Slow;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFast:
                value = LanvoDex.General.Paper.Css.Model.MarqueeSpeed.Fast;
                return true;
            default:
                // Slow is only a placeholder for the out parameter, so callers must check the
                // false result.
                value = LanvoDex.General.Paper.Css.Model.MarqueeSpeed.Slow;
                return false;
        }
    }
    public override bool TryParse(string text, out LanvoDex.General.Paper.Css.Model.MarqueeSpeed value)
    {
        string lowered;
        const int key = 10;
        // Lowercasing first makes the comparisons ignore case. ToLower uses the current culture,
        // and a null text throws before any comparison.
        if ((lowered = text.ToLower()) != null)
        {
            if (lowered == LanvoDex.Actions.PdfNamedAction.b("", key))
            {
                value = LanvoDex.General.Paper.Css.Model.MarqueeSpeed.Slow;
                return true;
            }
            if (lowered == LanvoDex.Actions.PdfNamedAction.b("", key))
            {
                value = LanvoDex.General.Paper.Css.Model.MarqueeSpeed.Normal;
                return true;
            }
            if (lowered == LanvoDex.Actions.PdfNamedAction.b("", key))
            {
                value = LanvoDex.General.Paper.Css.Model.MarqueeSpeed.Fast;
                return true;
            }
        }
        // Unlike the token overload, unmatched text throws instead of returning false.
        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", key));
    }
}
