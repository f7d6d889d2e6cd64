/*
 * Converts the five background-position keywords to and from the BackgroundPositionType enum.
 * Format supplies a PdfNamedAction.b string for each member. TryParse matches lowercased text and
 * throws on anything else. TryParseToken maps keyword token types and returns false for every
 * other token.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

class BackgroundPositionConverter : CssEnumConverter<BackgroundPositionType>
{
    public override string Format(BackgroundPositionType v)
    {
        // An enum value outside the five members, for example one cast from an out-of-range
        // integer, skips every case and throws.
        switch (v)
        {
            case BackgroundPositionType.Left:
                return PdfNamedAction.b("", 18);

            case BackgroundPositionType.Right:
                return PdfNamedAction.b("", 18);

            case BackgroundPositionType.Top:
                return PdfNamedAction.b("", 18);

            case BackgroundPositionType.Bottom:
                return PdfNamedAction.b("", 18);

            case BackgroundPositionType.Center:
                return PdfNamedAction.b("", 18);
        }
        throw new ArgumentException(PdfNamedAction.b("", 18));
    }

    public override bool TryParse(string v, out BackgroundPositionType r)
    {
        // Lowercasing lets "Center" and "CENTER" both map to Center. Text such as "50%" matches no
        // case and throws ArgumentException.
        switch (v.ToLower())
        {
            case "right":
                r = BackgroundPositionType.Right;
                return true;

            case "left":
                r = BackgroundPositionType.Left;
                return true;

            case "top":
                r = BackgroundPositionType.Top;
                return true;

            case "center":
                r = BackgroundPositionType.Center;
                return true;

            case "bottom":
                r = BackgroundPositionType.Bottom;
                return true;
        }
        throw new ArgumentException(PdfNamedAction.b("", 5));
    }

    public override bool TryParseToken(TokenReader token, out BackgroundPositionType r)
    {
        switch (token.GetTokenType())
        {
            case TokenType.KeywordRight:
                r = BackgroundPositionType.Right;
                return true;

            case TokenType.KeywordCenter:
                r = BackgroundPositionType.Center;
                return true;

            case TokenType.KeywordLeft:
                r = BackgroundPositionType.Left;
                return true;

            case TokenType.KeywordTop:
                r = BackgroundPositionType.Top;
                return true;

            case TokenType.KeywordBottom:
                r = BackgroundPositionType.Bottom;
                return true;
        }
        // Left is only a filler for the out parameter. A caller must check the false return before
        // using r.
        r = BackgroundPositionType.Left;
        return false;
    }
}
