/*
 * Converts VoiceBalance values to and from text. Format returns a string from PdfNamedAction.b for
 * each of the five members. TryParse maps the first token's keyword type to the matching member,
 * and TryParseText compares lowercased text against strings from PdfNamedAction.b.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class VoiceBalanceConverter : TypeConverterAbstract<VoiceBalance>
{
    public override string Format(VoiceBalance value)
    {
        switch (value)
        {
            case VoiceBalance.Left:
                return PdfNamedAction.b("", 2);
            case VoiceBalance.Center:
                return PdfNamedAction.b("", 2);
            case VoiceBalance.Right:
                return PdfNamedAction.b("", 2);
            case VoiceBalance.Leftwards:
                return PdfNamedAction.b("", 2);
            case VoiceBalance.Rightwards:
                return PdfNamedAction.b("", 2);
            // Values outside the five named members throw ArgumentException instead of producing
            // text.
            default:
                throw new ArgumentException(PdfNamedAction.b("", 2));
        }
    }


    public override bool TryParse(TokenReader tokenizer, out VoiceBalance propertyValue)
    {
        switch (tokenizer.FirstValue)
        {
            case TokenType.KeywordCenter:
                propertyValue = VoiceBalance.Center;
                return true;
            case TokenType.KeywordRight:
                propertyValue = VoiceBalance.Right;
                return true;
            case TokenType.KeywordLeft:
                propertyValue = VoiceBalance.Left;
                return true;
            case TokenType.KeywordRightwards:
                propertyValue = VoiceBalance.Rightwards;
                return true;
            case TokenType.KeywordLeftwards:
                propertyValue = VoiceBalance.Leftwards;
                return true;
        }

        // When the keyword is not recognised, Left is assigned only because the out parameter must
        // be set; the false result is what signals failure.
        propertyValue = VoiceBalance.Left;
        return false;
    }


    public override bool TryParseText(string properytValue, out VoiceBalance propertyValue)
    {
        // A null argument throws at this call, before any comparison.
        var str = properytValue.ToLower();
        if (str != null)
        {
            // The checks run in order Left, Center, Right, Leftwards, Rightwards, and the first
            // match wins.
            if (str == PdfNamedAction.b("", 19))
            {
                propertyValue = VoiceBalance.Left;
                return true;
            }
            if (str == PdfNamedAction.b("", 19))
            {
                propertyValue = VoiceBalance.Center;
                return true;
            }
            if (str == PdfNamedAction.b("", 19))
            {
                propertyValue = VoiceBalance.Right;
                return true;
            }
            if (str == PdfNamedAction.b("", 19))
            {
                propertyValue = VoiceBalance.Leftwards;
                return true;
            }
            if (str == PdfNamedAction.b("", 19))
            {
                propertyValue = VoiceBalance.Rightwards;
                return true;
            }
        }
        // Unlike TryParse, text that matches none of the checks throws ArgumentException rather
        // than returning false.
        throw new ArgumentException(PdfNamedAction.b("", 19));
    }
}
