/*
 * Converts the Rest enum to and from its CSS keyword form for CssValueConverter. ToText writes one
 * of five lower-case names, TryParse reads those same names back from a string, and TryReadToken
 * maps a keyword token from CssTokenReader to a value. All three methods use the same five pairs,
 * so text from ToText parses back to the value it came from. No state is kept between calls.
 */
using System;

internal class RestConverter : CssValueConverter<LanvoDex.General.Paper.Css.Model.Rest>
{
    /// <summary>
    /// Values outside the five named members, such as an integer cast to Rest, reach the default
    /// branch and throw ArgumentException.
    /// </summary>
    public override string ToText(LanvoDex.General.Paper.Css.Model.Rest p_val)
    {
        switch (p_val)
        {
            case LanvoDex.General.Paper.Css.Model.Rest.XWeak:
                return "x-weak";
            case LanvoDex.General.Paper.Css.Model.Rest.Weak:
                return "weak";
            case LanvoDex.General.Paper.Css.Model.Rest.Medium:
                return "medium";
            case LanvoDex.General.Paper.Css.Model.Rest.Strong:
                return "strong";
            case LanvoDex.General.Paper.Css.Model.Rest.XStrong:
                return "x-strong";
            default:
                throw new ArgumentException("Invalid enum value");
        }
    }

    /// <summary>
    /// Only the token's type is examined: each of the five keyword types maps to one member, and
    /// any other type returns false.
    /// </summary>
    public override bool TryReadToken(CssTokenReader p_token, out LanvoDex.General.Paper.Css.Model.Rest p_val)
    {
        switch (p_token.GetTokenType())
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordMedium:
                p_val = LanvoDex.General.Paper.Css.Model.Rest.Medium;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordWeak:
                p_val = LanvoDex.General.Paper.Css.Model.Rest.Weak;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordXWeak:
                p_val = LanvoDex.General.Paper.Css.Model.Rest.XWeak;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordStrong:
                p_val = LanvoDex.General.Paper.Css.Model.Rest.Strong;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordXStrong:
                p_val = LanvoDex.General.Paper.Css.Model.Rest.XStrong;
                return true;
        }
        // An out parameter must be assigned on every path, so XWeak is filled in here; callers
        // should read p_val only when the result is true.
        p_val = LanvoDex.General.Paper.Css.Model.Rest.XWeak;
        return false;
    }

    public override bool TryParse(string p_text, out LanvoDex.General.Paper.Css.Model.Rest p_val)
    {
        string text;
        // Lower-casing first makes the match ignore case, so "X-Strong" yields XStrong.
        if ((text = p_text.ToLower()) != null)
        {
            if (text == "x-weak")
            {
                p_val = LanvoDex.General.Paper.Css.Model.Rest.XWeak;
                return true;
            }
            if (text == "weak")
            {
                p_val = LanvoDex.General.Paper.Css.Model.Rest.Weak;
                return true;
            }
            if (text == "medium")
            {
                p_val = LanvoDex.General.Paper.Css.Model.Rest.Medium;
                return true;
            }
            if (text == "strong")
            {
                p_val = LanvoDex.General.Paper.Css.Model.Rest.Strong;
                return true;
            }
            if (text == "x-strong")
            {
                p_val = LanvoDex.General.Paper.Css.Model.Rest.XStrong;
                return true;
            }
        }
        // Reached only when none of the five names matched, so text such as "loud" raises
        // ArgumentException here.
        throw new ArgumentException("Invalid enum value");
    }
}
