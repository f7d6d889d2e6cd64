/*
 * Converts GenericVoice values to and from keyword text for the CSS parser. Serialize turns each
 * listed voice into a string from PdfNamedAction.GetString. TryParseToken maps lexer token types,
 * and TryParseText lowercases raw text and compares it, in order, with looked-up strings.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class GenericVoiceParser : KeywordParser<GenericVoice>
{
    public override string Serialize(GenericVoice A_0)
    {
        switch (A_0)
        {
            case GenericVoice.Male:
                return PdfNamedAction.GetString("", 0);
            case GenericVoice.Female:
                return PdfNamedAction.GetString("", 0);
            case GenericVoice.Child:
                return PdfNamedAction.GetString("", 0);
            // Unlisted values, such as a cast integer, throw ArgumentException rather than
            // serializing to a fallback.
            default:
                throw new ArgumentException(PdfNamedAction.GetString("", 0));
        }
    }

    public override bool TryParseToken(Token A_0, out GenericVoice A_1)
    {
        switch (A_0.GetTokenType())
        {
            case TokenType.KeywordMale:
                A_1 = GenericVoice.Male;
                return true;
            case TokenType.KeywordFemale:
                A_1 = GenericVoice.Female;
                return true;
            case TokenType.KeywordChild:
                A_1 = GenericVoice.Child;
                return true;
            // Tokens that are not voices report failure; Male is assigned only because an out
            // parameter must be set.
            default:
                A_1 = GenericVoice.Male;
                return false;
        }
    }

    public override bool TryParseText(string A_0, out GenericVoice A_1)
    {
        // Lowercasing makes matching case-insensitive, and null input throws
        // NullReferenceException here.
        string text = A_0.ToLower();
        if (text == PdfNamedAction.GetString("", 15))
        {
            A_1 = GenericVoice.Child;
            return true;
        }
        if (text == PdfNamedAction.GetString("", 15))
        {
            A_1 = GenericVoice.Female;
            return true;
        }
        if (text == PdfNamedAction.GetString("", 15))
        {
            A_1 = GenericVoice.Male;
            return true;
        }
        // Unmatched text throws, so this method never returns false.
        throw new ArgumentException(PdfNamedAction.GetString("", 15));
    }
}
