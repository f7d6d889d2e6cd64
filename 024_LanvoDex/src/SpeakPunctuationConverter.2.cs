/*
 * Converts SpeakPunctuation values between the enum and CSS. TryParse over tokens maps the none
 * and code keyword token types, TryParse over text compares a lowercased string against fixed
 * strings, and ToCssString writes one string per value.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css;
using LanvoDex.General.Paper.Css.Parser;
internal class SpeakPunctuationConverter : ValueConverter<LanvoDex.General.Paper.Css.Model.SpeakPunctuation>
{
    public override string ToCssString(LanvoDex.General.Paper.Css.Model.SpeakPunctuation value)
    {
        // Values other than None and Code have no text and raise ArgumentException.
        switch (value)
        {
            case LanvoDex.General.Paper.Css.Model.SpeakPunctuation.None:
                {
                    return LanvoDex.Actions.PdfNamedAction.b("", 18);
                }
            case LanvoDex.General.Paper.Css.Model.SpeakPunctuation.Code:
                {
                    return LanvoDex.Actions.PdfNamedAction.b("", 18);
                }

            default:
                {
                    throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 18));
                }
        }
    }

    /// <summary>
    /// Matches by token type only, never by the token's text; on failure it returns false with _out
    /// set to Code, because the out parameter must be assigned.
    /// </summary>
    public override bool TryParse(CssTerm val, out LanvoDex.General.Paper.Css.Model.SpeakPunctuation _out)
    {
        LanvoDex.General.Paper.Css.Parser.TokenType type = val.GetTokenType();
        switch (type)
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone:
                {
                    _out = LanvoDex.General.Paper.Css.Model.SpeakPunctuation.None;
                    return true;
                }
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCode:
                {
                    _out = LanvoDex.General.Paper.Css.Model.SpeakPunctuation.Code;
                    return true;
                }
        }

        _out = LanvoDex.General.Paper.Css.Model.SpeakPunctuation.Code;
        return false;
    }

    public override bool TryParse(string val, out LanvoDex.General.Paper.Css.Model.SpeakPunctuation _out)
    {
        // ToLower uses the current culture, and a null val throws before any comparison.
        string lowered = val.ToLower();

        if (lowered == LanvoDex.Actions.PdfNamedAction.b("", 3))
        {
            _out = LanvoDex.General.Paper.Css.Model.SpeakPunctuation.Code;
            return true;
        }

        if (lowered == LanvoDex.Actions.PdfNamedAction.b("", 3))
        {
            _out = LanvoDex.General.Paper.Css.Model.SpeakPunctuation.None;
            return true;
        }

        // Unmatched text throws ArgumentException instead of returning false, unlike the token
        // overload.
        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 3));
    }

    public SpeakPunctuationConverter()
    {
    }
}
