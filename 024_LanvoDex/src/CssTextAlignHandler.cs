/*
 * Converts CSSTextAlign values to and from text: FormatValue maps each of three members to a
 * string from PdfNamedAction.b, ParseValue lowercases its input and compares it against such
 * strings, and ParseToken maps a keyword TokenType to the matching member. The three overrides
 * share no state and need no call order.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class CssTextAlignHandler : sprើ<CSSTextAlign>
{
    public CssTextAlignHandler()
    {
    }

    public override string FormatValue(CSSTextAlign value)
    {
        switch (value)
        {
            case CSSTextAlign.HTb:
                return PdfNamedAction.b("", 11);
            case CSSTextAlign.VRl:
                return PdfNamedAction.b("", 11);
            case CSSTextAlign.VLr:
                return PdfNamedAction.b("", 11);
            default:
                // Values outside the three handled members raise ArgumentException instead of
                // falling back to a default.
                throw new ArgumentException(PdfNamedAction.b("", 11));
        }
    }

    public override bool ParseValue(string value, out CSSTextAlign result)
    {
        // Lowercasing makes the match case-insensitive; a null value fails here before any
        // comparison.
        string text = value.ToLower();
        if (text == PdfNamedAction.b("", 13))
        {
            result = CSSTextAlign.HTb;
            return true;
        }
        if (text == PdfNamedAction.b("", 13))
        {
            result = CSSTextAlign.VRl;
            return true;
        }
        if (text == PdfNamedAction.b("", 13))
        {
            result = CSSTextAlign.VLr;
            return true;
        }
        // Unmatched text throws rather than returning false, unlike ParseToken.
        throw new ArgumentException(PdfNamedAction.b("", 13));
    }

    public override bool ParseToken(CssTokenReader reader, out CSSTextAlign result)
    {
        switch (reader.ᜅ())
        {
            case TokenType.KeywordHorizontalTb:
                result = CSSTextAlign.HTb;
                return true;
            case TokenType.KeywordVerticalRl:
                result = CSSTextAlign.VRl;
                return true;
            case TokenType.KeywordVerticalLr:
                result = CSSTextAlign.VLr;
                return true;
            // Other tokens report false with result set to HTb, because the out parameter must be
            // assigned on every path.
            default:
                result = CSSTextAlign.HTb;
                return false;
        }
    }
}
