/*
 * Converts VoiceBalance values to and from CSS keyword text and parser tokens, covering five
 * values: Left, Center, Right, Leftwards and Rightwards.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class VoiceBalanceConverter : KeywordConverter<VoiceBalance>
{
    /// <summary>
    /// Each of the five values maps to its own decoded keyword string; any other enum value, such
    /// as an undefined cast integer, throws ArgumentException.
    /// </summary>
    public override string ToKeyword(VoiceBalance value)
    {
        switch (value)
        {
            case VoiceBalance.Left:
                return PdfNamedAction.DecodeString("", 13);
            case VoiceBalance.Center:
                return PdfNamedAction.DecodeString("", 13);
            case VoiceBalance.Right:
                return PdfNamedAction.DecodeString("", 13);
            case VoiceBalance.Leftwards:
                return PdfNamedAction.DecodeString("", 13);
            case VoiceBalance.Rightwards:
                return PdfNamedAction.DecodeString("", 13);
            default:
                throw new ArgumentException(PdfNamedAction.DecodeString("", 13));
        }
    }

    public override bool TryParseToken(CssToken token, out VoiceBalance value)
    {
        // Matching goes by token type rather than token text, so the parser must already have
        // classified the keyword.
        switch (token.Type)
        {
            case TokenType.KeywordLeft:
                value = VoiceBalance.Left;
                return true;
            case TokenType.KeywordCenter:
                value = VoiceBalance.Center;
                return true;
            case TokenType.KeywordRight:
                value = VoiceBalance.Right;
                return true;
            case TokenType.KeywordLeftwards:
                value = VoiceBalance.Leftwards;
                return true;
            case TokenType.KeywordRightwards:
                value = VoiceBalance.Rightwards;
                return true;
        }

        // The out parameter must be assigned, so an unmatched token reports false with Left as a
        // placeholder value.
        value = VoiceBalance.Left;
        return false;
    }

    public override bool TryParseKeyword(string text, out VoiceBalance value)
    {
        // Lowercasing makes the comparison case-insensitive; a null text throws
        // NullReferenceException here before any comparison.
        string keyword = text.ToLower();

        // Checks run in a fixed order and the first match returns.
        if (keyword == PdfNamedAction.DecodeString("", 4))
        {
            value = VoiceBalance.Left;
            return true;
        }
        if (keyword == PdfNamedAction.DecodeString("", 4))
        {
            value = VoiceBalance.Center;
            return true;
        }
        if (keyword == PdfNamedAction.DecodeString("", 4))
        {
            value = VoiceBalance.Right;
            return true;
        }
        if (keyword == PdfNamedAction.DecodeString("", 4))
        {
            value = VoiceBalance.Leftwards;
            return true;
        }
        if (keyword == PdfNamedAction.DecodeString("", 4))
        {
            value = VoiceBalance.Rightwards;
            return true;
        }

        // Unlike TryParseToken, an unrecognised keyword throws instead of returning false.
        throw new ArgumentException(PdfNamedAction.DecodeString("", 4));
    }
}
