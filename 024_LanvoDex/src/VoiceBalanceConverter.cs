/*
 * Converts VoiceBalance to and from keywords. ToKeyword maps each of the five values to a string
 * from PdfNamedAction.b with argument 7. TryParseToken maps the five keyword token types, and
 * TryParseKeyword compares lowercased text against strings from PdfNamedAction.b with argument 15.
 */
using System;
using LanvoDex;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

internal class VoiceBalanceConverter : sprឿ<VoiceBalance>
{
    public override string ToKeyword(VoiceBalance A_0)
    {
        int num = 7;
        switch (A_0)
        {
            case VoiceBalance.Left:
                return LanvoDex.Actions.PdfNamedAction.b("Bregier-dou-cuSpeegeoupar", num);
            case VoiceBalance.Center:
                return LanvoDex.Actions.PdfNamedAction.b("FordGletDribspadSlowchespinstSpiessee-kep", num);
            case VoiceBalance.Right:
                return LanvoDex.Actions.PdfNamedAction.b("CrawcorGappinsplosspadsnedSlow", num);
            case VoiceBalance.Leftwards:
                return LanvoDex.Actions.PdfNamedAction.b("GlartpisGrart", num);
            case VoiceBalance.Rightwards:
                return LanvoDex.Actions.PdfNamedAction.b("FodFosGamsrart-hentofis-i-dius", num);
            // Any value outside the five named members, such as a cast integer, throws
            // ArgumentException.
            default:
                throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", num));
        }
    }
    public override bool TryParseToken(TokenReader A_0, out VoiceBalance A_1)
    {
        TokenType tokenType = A_0.ᜅ();
        switch (tokenType)
        {
            case TokenType.KeywordLeft:
                A_1 = VoiceBalance.Left;
                return true;
            case TokenType.KeywordCenter:
                A_1 = VoiceBalance.Center;
                return true;
            case TokenType.KeywordRight:
                A_1 = VoiceBalance.Right;
                return true;
            case TokenType.KeywordLeftwards:
                A_1 = VoiceBalance.Leftwards;
                return true;
            case TokenType.KeywordRightwards:
                A_1 = VoiceBalance.Rightwards;
                return true;
        }
        // An unrecognized token returns false and leaves A_1 at Left, so callers must check the
        // result rather than the value.
        A_1 = VoiceBalance.Left;
        return false;
    }
    public override bool TryParseKeyword(string A_0, out VoiceBalance A_1)
    {
        // Lowercasing first makes the comparisons case-insensitive, using current-culture rules.
        string value = A_0.ToLower();
        if (value == null)
        {
            throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 15));
        }
        // The checks run in the order Left, Center, Right, Leftwards, Rightwards, and the first
        // equal string decides.
        if (value == LanvoDex.Actions.PdfNamedAction.b("", 15))
        {
            A_1 = VoiceBalance.Left;
            return true;
        }
        if (value == LanvoDex.Actions.PdfNamedAction.b("", 15))
        {
            A_1 = VoiceBalance.Center;
            return true;
        }
        if (value == LanvoDex.Actions.PdfNamedAction.b("", 15))
        {
            A_1 = VoiceBalance.Right;
            return true;
        }
        if (value == LanvoDex.Actions.PdfNamedAction.b("", 15))
        {
            A_1 = VoiceBalance.Leftwards;
            return true;
        }
        if (value == LanvoDex.Actions.PdfNamedAction.b("", 15))
        {
            A_1 = VoiceBalance.Rightwards;
            return true;
        }
        // Unlike TryParseToken, text matching none of the five throws ArgumentException instead of
        // returning false.
        throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 15));
    }
}
