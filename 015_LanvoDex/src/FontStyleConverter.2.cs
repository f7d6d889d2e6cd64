/*
 * Converts between the FontStyle enum and its text and token forms. Format returns a string
 * literal for Normal, Italic or Oblique. Two TryParse overloads read a value back, one from a
 * lowercased string compared against literals and one from the TokenType returned by
 * tokenator.ᜅ(). The string overload throws ArgumentException when nothing matches, while the
 * token overload returns false with Normal.
 */
using LanvoDex.General.Paper.Css.Model;
using System;

internal class FontStyleConverter : sprᴉ<LanvoDex.General.Paper.Css.Model.FontStyle>
{
    /// <summary>
    /// Any value outside the three named members throws ArgumentException.
    /// </summary>
    public override string Format(LanvoDex.General.Paper.Css.Model.FontStyle value)
    {
        switch (value)
        {
            case LanvoDex.General.Paper.Css.Model.FontStyle.Normal:
                return "";

            case LanvoDex.General.Paper.Css.Model.FontStyle.Italic:
                return "";

            case LanvoDex.General.Paper.Css.Model.FontStyle.Oblique:
                return "";
        }
        throw new ArgumentException("");
    }

    public override bool TryParse(string token, out LanvoDex.General.Paper.Css.Model.FontStyle style)
    {
        // A null token throws NullReferenceException here. Lowercasing lets differently cased
        // input reach the same checks.
        string key = token.ToLower();
        if (key == "")
        {
            style = LanvoDex.General.Paper.Css.Model.FontStyle.Normal;
            return true;
        }
        if (key == "")
        {
            style = LanvoDex.General.Paper.Css.Model.FontStyle.Italic;
            return true;
        }
        if (key == "")
        {
            style = LanvoDex.General.Paper.Css.Model.FontStyle.Oblique;
            return true;
        }
        throw new ArgumentException("");
    }

    public override bool TryParse(TokenReader tokenator, out LanvoDex.General.Paper.Css.Model.FontStyle result)
    {
        switch (tokenator.ᜅ())
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNormal:
                result = LanvoDex.General.Paper.Css.Model.FontStyle.Normal;
                return true;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordItalic:
                result = LanvoDex.General.Paper.Css.Model.FontStyle.Italic;
                return true;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordOblique:
                result = LanvoDex.General.Paper.Css.Model.FontStyle.Oblique;
                return true;
        }
        // Normal is also the failure value, so callers must rely on the bool to know whether
        // parsing succeeded.
        result = LanvoDex.General.Paper.Css.Model.FontStyle.Normal;
        return false;
    }
}
