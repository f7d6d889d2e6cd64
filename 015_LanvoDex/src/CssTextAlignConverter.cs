/*
 * Converts CSSTextAlign values to strings and back, from either raw text or a parser token.
 * Serialize picks one string per member, TryParse lowercases text and checks it in order, and
 * TryParseToken maps the token's keyword type; none of them keeps state, so calls can come in any
 * order.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

class CssTextAlignConverter : sprᰩ<CSSTextAlign>
{
    public override string Serialize(CSSTextAlign value)
    {
        switch (value)
        {
            case CSSTextAlign.HTb: return PdfNamedAction.b("", 8);
            case CSSTextAlign.VRl: return PdfNamedAction.b("", 8);
            case CSSTextAlign.VLr: return PdfNamedAction.b("", 8);
        }
        throw new ArgumentException(PdfNamedAction.b("", 8));
    }

    public override bool TryParse(string value, out CSSTextAlign result)
    {
        // Lowercasing first sends input that differs only in letter case to the same branch; a
        // null value throws here before any check.
        string text = value.ToLower();
        if (text == PdfNamedAction.b("", 2)) { result = CSSTextAlign.HTb; return true; }
        if (text == PdfNamedAction.b("", 2)) { result = CSSTextAlign.VRl; return true; }
        if (text == PdfNamedAction.b("", 2)) { result = CSSTextAlign.VLr; return true; }
        throw new ArgumentException(PdfNamedAction.b("", 2));
    }

    public override bool TryParseToken(sprἸ token, out CSSTextAlign result)
    {
        switch (token.ᜅ())
        {
            case TokenType.KeywordVerticalRl: result = CSSTextAlign.VRl; return true;
            case TokenType.KeywordHorizontalTb: result = CSSTextAlign.HTb; return true;
            case TokenType.KeywordVerticalLr: result = CSSTextAlign.VLr; return true;
        }
        // C# requires the out value on every path, so an unmatched token still gets HTb along with
        // a false return.
        result = CSSTextAlign.HTb;
        return false;
    }
}
