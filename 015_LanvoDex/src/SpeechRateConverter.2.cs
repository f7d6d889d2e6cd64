/*
 * Converts between the SpeechRate enumeration and its CSS keywords. It covers five absolute rates
 * and the relative faster and slower. Format returns the resource keyword for a member.
 * TryParse(string) lowercases text and compares it to those same constants. TryParse(Descriptor)
 * maps the parser's keyword token types straight to members. Unknown values throw
 * ArgumentException in Format and in the string parser, while the descriptor parser signals them
 * by returning false.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Defines a speech-rate enumeration class.
/// </summary>
/// <remarks>
/// For complete specification see 
/// <see href="http://www.w3.org/TR/CSS21/aural.html#x51">css2.1</see>
/// </remarks>
internal class SpeechRateConverter : ValueConverter<SpeechRate>
{
    public override string Format(SpeechRate value)
    {
        // All seven members are handled here, including the relative Faster and Slower; any other
        // value throws.
        switch (value)
        {
            case SpeechRate.XSlow:
                return Res.value_speech_xslow;
            case SpeechRate.Slow:
                return Res.value_speech_slow;
            case SpeechRate.Medium:
                return Res.value_speech_medium;
            case SpeechRate.Fast:
                return Res.value_speech_fast;
            case SpeechRate.XFast:
                return Res.value_speech_xfast;
            case SpeechRate.Faster:
                return Res.value_speech_faster;
            case SpeechRate.Slower:
                return Res.value_speech_slower;
            default:
                throw new ArgumentException(Res.value_speech_error);
        }
    }

    public override bool TryParse(string text, out SpeechRate result)
    {
        // Lowercasing first lets input written in any letter case match the case labels; a null
        // text throws at this call.
        switch (text.ToLower())
        {
            case Res.value_speech_xslow:
                result = SpeechRate.XSlow;
                return true;
            case Res.value_speech_slow:
                result = SpeechRate.Slow;
                return true;
            case Res.value_speech_medium:
                result = SpeechRate.Medium;
                return true;
            case Res.value_speech_fast:
                result = SpeechRate.Fast;
                return true;
            case Res.value_speech_xfast:
                result = SpeechRate.XFast;
                return true;
            case Res.value_speech_faster:
                result = SpeechRate.Faster;
                return true;
            case Res.value_speech_slower:
                result = SpeechRate.Slower;
                return true;
            // Unlike the descriptor overload, unknown text is reported by an exception, so callers
            // of this overload never see a false return.
            default:
                throw new ArgumentException(Res.value_speech_error);
        }
    }

    public override bool TryParse(Descriptor descriptor, out SpeechRate result)
    {

        // Matching is on the token type alone, so the descriptor's text is never read here; each
        // of the seven keyword tokens maps to exactly one member.
        switch (descriptor.GetTokenType())
        {
            case TokenType.KeywordXSlow:
                result = SpeechRate.XSlow;
                return true;
            case TokenType.KeywordSlow:
                result = SpeechRate.Slow;
                return true;
            case TokenType.KeywordMedium:
                result = SpeechRate.Medium;
                return true;
            case TokenType.KeywordFast:
                result = SpeechRate.Fast;
                return true;
            case TokenType.KeywordXFast:
                result = SpeechRate.XFast;
                return true;
            case TokenType.KeywordFaster:
                result = SpeechRate.Faster;
                return true;
            case TokenType.KeywordSlower:
                result = SpeechRate.Slower;
                return true;
            default:
                // XSlow is only the required out value on failure and carries no meaning once
                // false is returned.
                result = SpeechRate.XSlow;
                return false;
        }
    }
}
