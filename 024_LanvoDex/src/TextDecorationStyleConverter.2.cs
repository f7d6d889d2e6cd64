/*
 * Converts the TextDecorationStyle enum to and from CSS keywords for CssValueConverter, covering
 * dotted, dashed, solid, double and wavy. ToText turns a value into its lower-case name, TryParse
 * matches a string against the same names, and TryReadToken maps a keyword token's type from
 * CssTokenReader to a member. Because all three methods use the same five pairs, ToText output fed
 * to TryParse gives back the original value. The methods keep no state and can be called in any
 * order.
 */
using System;

internal class TextDecorationStyleConverter : CssValueConverter<LanvoDex.General.Paper.Css.Model.TextDecorationStyle>
{
    /// <summary>
    /// A value with no named member, for example one cast from an integer, falls to the default
    /// branch and raises ArgumentException.
    /// </summary>
    public override string ToText(LanvoDex.General.Paper.Css.Model.TextDecorationStyle p_val)
    {
        switch (p_val)
        {
            case LanvoDex.General.Paper.Css.Model.TextDecorationStyle.Dotted:
                return "dotted";
            case LanvoDex.General.Paper.Css.Model.TextDecorationStyle.Dashed:
                return "dashed";
            case LanvoDex.General.Paper.Css.Model.TextDecorationStyle.Solid:
                return "solid";
            case LanvoDex.General.Paper.Css.Model.TextDecorationStyle.Double:
                return "double";
            case LanvoDex.General.Paper.Css.Model.TextDecorationStyle.Wavy:
                return "wavy";
            default:
                throw new ArgumentException("Invalid enum value");
        }
    }

    public override bool TryParse(string p_text, out LanvoDex.General.Paper.Css.Model.TextDecorationStyle p_val)
    {
        string text;
        // ToLower makes matching ignore case, so "Wavy" and "WAVY" both give Wavy. Each name is
        // then tested in turn, and the first equal one sets p_val.
        if ((text = p_text.ToLower()) != null)
        {
            if (text == "dotted")
            {
                p_val = LanvoDex.General.Paper.Css.Model.TextDecorationStyle.Dotted;
                return true;
            }
            if (text == "dashed")
            {
                p_val = LanvoDex.General.Paper.Css.Model.TextDecorationStyle.Dashed;
                return true;
            }
            if (text == "solid")
            {
                p_val = LanvoDex.General.Paper.Css.Model.TextDecorationStyle.Solid;
                return true;
            }
            if (text == "double")
            {
                p_val = LanvoDex.General.Paper.Css.Model.TextDecorationStyle.Double;
                return true;
            }
            if (text == "wavy")
            {
                p_val = LanvoDex.General.Paper.Css.Model.TextDecorationStyle.Wavy;
                return true;
            }
        }
        // Reached only when no name matched, so unknown text such as "groove" raises
        // ArgumentException here.
        throw new ArgumentException("Invalid enum value");
    }

    public override bool TryReadToken(CssTokenReader p_token, out LanvoDex.General.Paper.Css.Model.TextDecorationStyle p_val)
    {
        // The switch reads only the token's type. Each of the five keyword types gives one member,
        // listed in a different order from ToText but covering the same set.
        switch (p_token.GetTokenType())
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDashed:
                p_val = LanvoDex.General.Paper.Css.Model.TextDecorationStyle.Dashed;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSolid:
                p_val = LanvoDex.General.Paper.Css.Model.TextDecorationStyle.Solid;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordWavy:
                p_val = LanvoDex.General.Paper.Css.Model.TextDecorationStyle.Wavy;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDotted:
                p_val = LanvoDex.General.Paper.Css.Model.TextDecorationStyle.Dotted;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDouble:
                p_val = LanvoDex.General.Paper.Css.Model.TextDecorationStyle.Double;
                return true;
        }
        // Dotted is assigned only because out parameters must be set on every path; with a false
        // result the value carries no meaning.
        p_val = LanvoDex.General.Paper.Css.Model.TextDecorationStyle.Dotted;
        return false;
    }
}
