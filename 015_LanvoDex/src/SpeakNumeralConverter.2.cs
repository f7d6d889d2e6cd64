/*
 * Converts SpeakNumeral values, Digits and Continuous, to and from text, with Format and two
 * TryParse overloads, one for strings and one for TokenReader keyword tokens.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class SpeakNumeralConverter : CssEnumConverter<SpeakNumeral>
{
    public override string Format(SpeakNumeral value)
    {
        switch (value)
        {
            case SpeakNumeral.Digits: return PdfNamedAction.GetString("", 12);
            case SpeakNumeral.Continuous: return PdfNamedAction.GetString("", 12);
            default: throw new ArgumentException(PdfNamedAction.GetString("", 12));
        }
    }
    
    public override bool TryParse(TokenReader reader, out SpeakNumeral result)
    {
        switch (reader.GetTokenType())
        {
            case TokenType.KeywordDigits: result = SpeakNumeral.Digits; return true;
            case TokenType.KeywordContinuous: result = SpeakNumeral.Continuous; return true;
            // Any other token returns false with Digits in result, set only to satisfy the out
            // parameter.
            default: result = SpeakNumeral.Digits; return false;
        }
    }
    
    public override bool TryParse(string value, out SpeakNumeral result)
    {
        // Lowercasing lets input in any case match. The Continuous check runs before the Digits
        // check, and no match throws ArgumentException instead of returning false.
        string text = value.ToLower();
        if (text == PdfNamedAction.GetString("", 11)) { result = SpeakNumeral.Continuous; return true; }
        if (text == PdfNamedAction.GetString("", 11)) { result = SpeakNumeral.Digits; return true; }
        throw new ArgumentException(PdfNamedAction.GetString("", 11));
    }
}
