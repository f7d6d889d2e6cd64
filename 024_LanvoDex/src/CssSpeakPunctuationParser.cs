/*
 * Converts the speak-punctuation keyword between its enum form and CSS text in three ways:
 * ToCssText writes a value's keyword, TryReadToken maps the next token type from a TokenReader,
 * and TryParseText matches a lowercased string. Only None and Code are recognized, and every
 * keyword string comes from PdfNamedAction.b.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class CssSpeakPunctuationParser : CssKeywordProperty<SpeakPunctuation>
{
    public override string ToCssText(SpeakPunctuation val)
    {
        switch (val)
        {
            case SpeakPunctuation.None:
                return PdfNamedAction.b("10164", 0);
            case SpeakPunctuation.Code:
                return PdfNamedAction.b("14375", 0);
            // Any value other than None or Code throws rather than producing text.
            default:
                throw new ArgumentException(PdfNamedAction.b("14444", 0));
        }
    }

    public override bool TryReadToken(TokenReader reader, out SpeakPunctuation keyword)
    {
        TokenType type = reader.ReadTokenType();
        switch (type)
        {
            case TokenType.KeywordNone:
                keyword = SpeakPunctuation.None;
                return true;
            case TokenType.KeywordCode:
                keyword = SpeakPunctuation.Code;
                return true;
            // For any other token type the method reports false; keyword is still set to Code
            // because an out parameter must be assigned.
            default:
                keyword = SpeakPunctuation.Code;
                return false;
        }
    }

    public override bool TryParseText(string s, out SpeakPunctuation keyword)
    {
        string text;
        // The input is lowercased before comparison, and a null s throws from the ToLower call.
        if ((text = s.ToLower()) != null)
        {
            if (text == PdfNamedAction.b("18754", 3))
            {
                keyword = SpeakPunctuation.None;
                return true;
            }
            if (text == PdfNamedAction.b("18781", 3))
            {
                keyword = SpeakPunctuation.Code;
                return true;
            }
        }
        // Text matching neither keyword throws instead of returning false, unlike TryReadToken,
        // which reports failure through its result.
        throw new ArgumentException(PdfNamedAction.b("18808", 3));
    }
}
