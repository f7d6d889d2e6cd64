/*
 * Converts SpeakAs values between the enum and text for five members. Format writes a member's
 * text, the token TryParse reads the current keyword token of a TokenReader, and the string
 * TryParse matches lowercased text. All text comes from PdfNamedAction.GetString.
 */
#region Imports
    
    using System;
    using LanvoDex.Actions;
    using LanvoDex.General.Paper.Css.Model;
    using LanvoDex.General.Paper.Css.Parser;

#endregion
    
internal class SpeakAsConverter : CssEnumConverter<SpeakAs>
{
    /// <summary>
    /// Returns the text for each of the five members. A value outside them, such as one cast from
    /// an integer, throws ArgumentException.
    /// </summary>
    public override string Format(SpeakAs value)
    {
        switch (value)
        {
            case SpeakAs.Normal: return PdfNamedAction.GetString("", 4);
            case SpeakAs.SpellOut: return PdfNamedAction.GetString("", 4);
            case SpeakAs.Digits: return PdfNamedAction.GetString("", 4);
            case SpeakAs.LiteralPunctuation: return PdfNamedAction.GetString("", 4);
            case SpeakAs.NoPunctuation: return PdfNamedAction.GetString("", 4);
            default: throw new ArgumentException(PdfNamedAction.GetString("", 4));
        }
    }

    public override bool TryParse(TokenReader reader, out SpeakAs result)
    {
        switch (reader.GetTokenType())
        {
            case TokenType.KeywordSpellOut: result = SpeakAs.SpellOut; return true;
            case TokenType.KeywordDigits: result = SpeakAs.Digits; return true;
            case TokenType.KeywordLiteralPunctuation: result = SpeakAs.LiteralPunctuation; return true;
            case TokenType.KeywordNoPunctuation: result = SpeakAs.NoPunctuation; return true;
            case TokenType.KeywordNormal: result = SpeakAs.Normal; return true;
            // Normal fills the out parameter on the false path because it must be assigned, so
            // callers should read result only when true is returned.
            default: result = SpeakAs.Normal; return false;
        }
    }

    public override bool TryParse(string value, out SpeakAs result)
    {
        // A null value throws here. The five checks then run in order and the first match decides
        // the member, while text matching none throws ArgumentException rather than returning
        // false.
        string text = value.ToLower();
        if (text == PdfNamedAction.GetString("", 14)) { result = SpeakAs.Normal; return true; }
        if (text == PdfNamedAction.GetString("", 14)) { result = SpeakAs.SpellOut; return true; }
        if (text == PdfNamedAction.GetString("", 14)) { result = SpeakAs.Digits; return true; }
        if (text == PdfNamedAction.GetString("", 14)) { result = SpeakAs.LiteralPunctuation; return true; }
        if (text == PdfNamedAction.GetString("", 14)) { result = SpeakAs.NoPunctuation; return true; }
        throw new ArgumentException(PdfNamedAction.GetString("", 14));
    }
}
