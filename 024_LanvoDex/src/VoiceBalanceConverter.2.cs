/*
 * Converts voice-balance values to and from CSS: enum members map to decoded strings, tokens map
 * by their keyword type, and raw text is lower-cased before it is compared with decoded strings.
 * Token parsing reports failure by returning false, while text parsing and unknown enum values
 * throw ArgumentException.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class VoiceBalanceConverter : CssValueConverter<VoiceBalance>
{
    /// <summary>
    /// Each of the five named members has its own case; any other value, such as an undefined cast
    /// integer, reaches the default and throws.
    /// </summary>
    public override string ToCssValue(VoiceBalance value)
    {
        switch (value)
        {
            case VoiceBalance.Left:
                return PdfNamedAction.DecodeString("", 8);
            case VoiceBalance.Center:
                return PdfNamedAction.DecodeString("", 8);
            case VoiceBalance.Right:
                return PdfNamedAction.DecodeString("", 8);
            case VoiceBalance.Leftwards:
                return PdfNamedAction.DecodeString("", 8);
            case VoiceBalance.Rightwards:
                return PdfNamedAction.DecodeString("", 8);
            default:
                throw new ArgumentException(PdfNamedAction.DecodeString("", 8));
        }
    }

    public override bool TryParseToken(CssTokenReader token, out VoiceBalance value)
    {
        // Only the five keyword token types succeed, and the result follows the token type alone,
        // not its text.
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
            default:
                // Left is assigned only to satisfy the out parameter; callers must check the false
                // result before using it.
                value = VoiceBalance.Left;
                return false;
        }
    }

    public override bool TryParse(string text, out VoiceBalance value)
    {
        // Lower-casing lets mixed-case input reach the same checks; a null text throws here before
        // any comparison.
        string lower = text.ToLower();
        if (lower == PdfNamedAction.DecodeString("", 3))
        {
            value = VoiceBalance.Left;
            return true;
        }
        if (lower == PdfNamedAction.DecodeString("", 3))
        {
            value = VoiceBalance.Center;
            return true;
        }
        if (lower == PdfNamedAction.DecodeString("", 3))
        {
            value = VoiceBalance.Right;
            return true;
        }
        if (lower == PdfNamedAction.DecodeString("", 3))
        {
            value = VoiceBalance.Leftwards;
            return true;
        }
        if (lower == PdfNamedAction.DecodeString("", 3))
        {
            value = VoiceBalance.Rightwards;
            return true;
        }
        // Text that matches none of the checks throws rather than returning false.
        throw new ArgumentException(PdfNamedAction.DecodeString("", 3));
    }
}
