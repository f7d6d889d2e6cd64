/*
 * Converts CSSTextAlign values to and from text, with each of the three members HTb, VRl and VLr
 * paired with a string from PdfNamedAction.b and with a keyword TokenType. ToCssString writes a
 * value out, TryParse reads a plain string and TryParseToken reads from a CssTokenReader. The
 * methods keep no shared state and can be called in any order.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class CssTextAlignConverter : sprើ<CSSTextAlign>
{
    public override string ToCssString(CSSTextAlign A_0)
    {
        // Any value outside the three members, such as an undefined integer cast to the enum,
        // throws.
        switch (A_0)
        {
        case CSSTextAlign.HTb:
            return PdfNamedAction.b("", 18);
        case CSSTextAlign.VRl:
            return PdfNamedAction.b("", 18);
        case CSSTextAlign.VLr:
            return PdfNamedAction.b("", 18);
        default:
            throw new System.ArgumentException(PdfNamedAction.b("", 18));
        }
    }

    public override bool TryParse(string A_0, out CSSTextAlign A_1)
    {
        // Lowercasing first makes matching case-insensitive; a null A_0 throws here.
        string value = A_0.ToLower();
        if (value != null)
        {
            if (value == PdfNamedAction.b("", 6))
            {
                A_1 = CSSTextAlign.HTb;
                return true;
            }
            if (value == PdfNamedAction.b("", 6))
            {
                A_1 = CSSTextAlign.VRl;
                return true;
            }
            if (value == PdfNamedAction.b("", 6))
            {
                A_1 = CSSTextAlign.VLr;
                return true;
            }
        }
        // Unmatched text throws instead of returning false.
        throw new System.ArgumentException(PdfNamedAction.b("", 6));
    }

    public override bool TryParseToken(CssTokenReader A_0, out CSSTextAlign A_1)
    {
        switch (A_0.ᜅ())
        {
        case TokenType.KeywordHorizontalTb:
            A_1 = CSSTextAlign.HTb;
            return true;
        case TokenType.KeywordVerticalRl:
            A_1 = CSSTextAlign.VRl;
            return true;
        case TokenType.KeywordVerticalLr:
            A_1 = CSSTextAlign.VLr;
            return true;
        default:
            // HTb is assigned only because out parameters must be set; callers should rely on the
            // false result.
            A_1 = CSSTextAlign.HTb;
            return false;
        }
    }
}
