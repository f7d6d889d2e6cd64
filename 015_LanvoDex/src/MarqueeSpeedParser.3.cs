/*
 * Converts MarqueeSpeed values to and from keyword text for the CSS parser. Serialize maps each
 * listed speed to a string from PdfNamedAction.GetString. TryParseToken maps lexer token types,
 * and TryParseText lowercases text and compares it, in order, with looked-up strings.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class MarqueeSpeedParser : KeywordParser<MarqueeSpeed>
{
    public override string Serialize(MarqueeSpeed A_0)
    {
        switch (A_0)
        {
            case MarqueeSpeed.Slow:
                return PdfNamedAction.GetString("", 6);
            case MarqueeSpeed.Normal:
                return PdfNamedAction.GetString("", 6);
            case MarqueeSpeed.Fast:
                return PdfNamedAction.GetString("", 6);
            // An unlisted value, such as a cast integer, throws ArgumentException rather than
            // producing fallback text.
            default:
                throw new ArgumentException(PdfNamedAction.GetString("", 6));
        }
    }

    public override bool TryParseToken(Token A_0, out MarqueeSpeed A_1)
    {
        switch (A_0.GetTokenType())
        {
            case TokenType.KeywordNormal:
                A_1 = MarqueeSpeed.Normal;
                return true;
            case TokenType.KeywordSlow:
                A_1 = MarqueeSpeed.Slow;
                return true;
            case TokenType.KeywordFast:
                A_1 = MarqueeSpeed.Fast;
                return true;
            // Tokens that are not speeds fail; Slow is only the out placeholder the language
            // requires.
            default:
                A_1 = MarqueeSpeed.Slow;
                return false;
        }
    }

    public override bool TryParseText(string A_0, out MarqueeSpeed A_1)
    {
        // Lowercasing gives case-insensitive matching, and a null argument throws
        // NullReferenceException here.
        string text = A_0.ToLower();
        if (text == PdfNamedAction.GetString("", 10))
        {
            A_1 = MarqueeSpeed.Slow;
            return true;
        }
        if (text == PdfNamedAction.GetString("", 10))
        {
            A_1 = MarqueeSpeed.Normal;
            return true;
        }
        if (text == PdfNamedAction.GetString("", 10))
        {
            A_1 = MarqueeSpeed.Fast;
            return true;
        }
        // No match throws instead of returning false, so a false result never comes from this
        // method.
        throw new ArgumentException(PdfNamedAction.GetString("", 10));
    }
}
