/*
 * Converts LineBreak values to and from CSS in the same three ways: Format yields a string for
 * each of Auto, Loose, Normal and Strict, TryParseText compares lower-cased text against four
 * fixed strings, and TryParseToken maps four keyword token types. Format and TryParseText throw
 * ArgumentException on input they do not match, whereas TryParseToken returns false and sets Auto.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

class LineBreakConverter: CssEnumConverter<LineBreak>
{
    public override string Format(LineBreak value)
    {
        switch (value)
        {
            case LineBreak.Auto:
                return LanvoDex.Actions.PdfNamedAction.DecryptString("̯ค߆", 17);
            case LineBreak.Loose:
                return LanvoDex.Actions.PdfNamedAction.DecryptString("畦噪枮新ꌲꜴꎶ", 17);
            case LineBreak.Normal:
                return LanvoDex.Actions.PdfNamedAction.DecryptString("檦覨襪褬覮襰褲襴褶覸襺裼䰾簀", 17);
            case LineBreak.Strict:
                return LanvoDex.Actions.PdfNamedAction.DecryptString("८ੌ࣎ਐ࢒ਔ૖ૐ", 17);
            default:
                // Any LineBreak value other than the four named members ends here, for example an
                // integer cast to the enum.
                throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.DecryptString("䞈骊鎌閎郐銒癔͖蛘", 17));
        }
    }

    public override bool TryParseText(string text, out LineBreak result)
    {
        // ToLower with no arguments uses the current culture; the lowered text is checked against
        // the strings from DecryptString with 8 in the order Auto, Loose, Normal, Strict, and the
        // first match wins.
        string lower = text.ToLower();
        if (lower == LanvoDex.Actions.PdfNamedAction.DecryptString("䟵ꙗ", 8))
        {
            result = LineBreak.Auto;
            return true;
        }
        if (lower == LanvoDex.Actions.PdfNamedAction.DecryptString("噫蝭蠯像䵱ꍳ", 8))
        {
            result = LineBreak.Loose;
            return true;
        }
        if (lower == LanvoDex.Actions.PdfNamedAction.DecryptString("ệᙍએ纑系論ሓ䅕", 8))
        {
            result = LineBreak.Normal;
            return true;
        }
        if (lower == LanvoDex.Actions.PdfNamedAction.DecryptString("箓篕笗", 8))
        {
            result = LineBreak.Strict;
            return true;
        }
        // Text that matches none of the four strings throws rather than returning false, unlike
        // the token path below.
        throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.DecryptString("ᯍᓏᙑḟᮙᴛᴝ䯝", 8));
    }

    public override bool TryParseToken(CssTokenReader token, out LineBreak result)
    {
        switch (token.GetTokenType())
        {
            case TokenType.KeywordLoose:
            {
                result = LineBreak.Loose;
                return true;
            }
            case TokenType.KeywordNormal:
            {
                result = LineBreak.Normal;
                return true;
            }
            case TokenType.KeywordAuto:
            {
                result = LineBreak.Auto;
                return true;
            }
            case TokenType.KeywordStrict:
            {
                result = LineBreak.Strict;
                return true;
            }
            // Unrecognised token types return false; Auto is assigned only because the out
            // parameter must be set before returning.
            default:
            {
                result = LineBreak.Auto;
                return false;
            }
        }
    }
}
