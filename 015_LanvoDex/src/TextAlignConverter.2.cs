/*
 * Converts the three CSSTextAlign members HTb, VRl and VLr to and from strings obtained from
 * PdfNamedAction.b and parser tokens. Format maps a value to its string, TryParse matches
 * lower-cased raw text, and TryParseToken maps keyword token kinds.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;

internal class TextAlignConverter : KeywordConverter<CSSTextAlign>
{
    public override string Format(CSSTextAlign value)
    {
        switch (value)
        {
            case CSSTextAlign.HTb:
                return PdfNamedAction.b("", 17);

            case CSSTextAlign.VRl:
                return PdfNamedAction.b("", 17);

            case CSSTextAlign.VLr:
                return PdfNamedAction.b("", 17);

            default:
                throw new ArgumentException(PdfNamedAction.b("", 17));
        }
    }

    /// <summary>
    /// Input is lower-cased before comparison, so matching ignores case; the branches are tried in
    /// order and the first equal string wins.
    /// </summary>
    public override bool TryParse(string raw, out CSSTextAlign value)
    {
        string text;
        if ((text = raw.ToLower()) != null)
        {
            if (text == PdfNamedAction.b("", 3))
            {
                value = CSSTextAlign.HTb;
                return true;
            }
            if (text == PdfNamedAction.b("", 3))
            {
                value = CSSTextAlign.VRl;
                return true;
            }
            if (text == PdfNamedAction.b("", 3))
            {
                value = CSSTextAlign.VLr;
                return true;
            }
        }
        throw new ArgumentException(PdfNamedAction.b("", 3));
    }

    /// <summary>
    /// Unlike the string overload, an unrecognised token kind returns false with value set to HTb
    /// instead of throwing.
    /// </summary>
    public override bool TryParseToken(TokenReader token, out CSSTextAlign value)
    {
        switch (token.Kind())
        {
            case TokenType.KeywordHorizontalTb:
                value = CSSTextAlign.HTb;
                return true;

            case TokenType.KeywordVerticalRl:
                value = CSSTextAlign.VRl;
                return true;

            case TokenType.KeywordVerticalLr:
                value = CSSTextAlign.VLr;
                return true;
        }
        value = CSSTextAlign.HTb;
        return false;
    }
}
