/*
 * Maps the seven listed SpeechRate values to and from their CSS speech-rate keywords. NativeTry
 * gives the keyword text, one TryParse matches strings case-insensitively, and the other matches
 * keyword tokens by type. The two parse paths differ in how they report unknown input.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;


internal class SpeechRateConverter : EnumConverter<SpeechRate>
{
    /// <summary>
    /// Any value outside the seven listed cases throws ArgumentException.
    /// </summary>
    public override string NativeTry(SpeechRate natively)
    {
        switch (natively)
        {
            case SpeechRate.XSlow:
                return "x-slow";
            case SpeechRate.Slow:
                return "slow";
            case SpeechRate.Medium:
                return "medium";
            case SpeechRate.Fast:
                return "fast";
            case SpeechRate.XFast:
                return "x-fast";
            case SpeechRate.Faster:
                return "faster";
            case SpeechRate.Slower:
                return "slower";
            default:
                throw new ArgumentException("natively");
        }
    }

    public override bool TryParse(string str, out SpeechRate nativeEnum)
    {
        // Lower-casing first lets both X-Slow and x-slow parse, while a string outside the seven
        // keywords throws instead of returning false.
        switch (str.ToLower())
        {
            case "x-slow": nativeEnum = SpeechRate.XSlow; return true;
            case "slow": nativeEnum = SpeechRate.Slow; return true;
            case "medium": nativeEnum = SpeechRate.Medium; return true;
            case "fast": nativeEnum = SpeechRate.Fast; return true;
            case "x-fast": nativeEnum = SpeechRate.XFast; return true;
            case "faster": nativeEnum = SpeechRate.Faster; return true;
            case "slower": nativeEnum = SpeechRate.Slower; return true;
        }
        throw new ArgumentException("str");
    }

    public override bool TryParse(CssToken decl, out SpeechRate nativeEnum)
    {
        // Case order does not matter here because each token type is distinct, and the seven cases
        // cover the same set as the string path.
        switch (decl.Type())
        {
            case TokenType.KeywordXSlow: nativeEnum = SpeechRate.XSlow; return true;
            case TokenType.KeywordXFast: nativeEnum = SpeechRate.XFast; return true;
            case TokenType.KeywordFaster: nativeEnum = SpeechRate.Faster; return true;
            case TokenType.KeywordFast: nativeEnum = SpeechRate.Fast; return true;
            case TokenType.KeywordSlower: nativeEnum = SpeechRate.Slower; return true;
            case TokenType.KeywordMedium: nativeEnum = SpeechRate.Medium; return true;
            case TokenType.KeywordSlow: nativeEnum = SpeechRate.Slow; return true;
        }

        // On failure the out value is XSlow only to satisfy definite assignment, so callers should
        // check the return value.
        nativeEnum = SpeechRate.XSlow; return false;
    }
}
