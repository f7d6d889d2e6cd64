/*
 * Converts between WordBreak values and CSS text or tokens: Format maps a value to a string,
 * TryParse matches lowercased text, and TryParseToken maps keyword token types to the three
 * values.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Parser;

internal class WordBreakConverter : KeywordConverter<WordBreak>
{
    public override string Format(WordBreak value)
    {
        switch (value)
        {
            case WordBreak.Normal:
                return PdfNamedAction.b("", 0xc);
            case WordBreak.BreakAll:
                return PdfNamedAction.b("", 0xc);
            case WordBreak.KeepAll:
                return PdfNamedAction.b("", 0xc);
        }
        // Values outside the three named members fall through the switch and throw.
        throw new ArgumentException(PdfNamedAction.b("", 0xc));
    }

    public override bool TryParse(string text, out WordBreak result)
    {
        // Lowercasing makes matching case-insensitive; a null text throws here before any
        // comparison.
        string keyword = text.ToLower();
        if (keyword == PdfNamedAction.b("", 0x2))
        {
            result = WordBreak.Normal;
            return true;
        }
        if (keyword == PdfNamedAction.b("", 0x2))
        {
            result = WordBreak.BreakAll;
            return true;
        }
        if (keyword == PdfNamedAction.b("", 0x2))
        {
            result = WordBreak.KeepAll;
            return true;
        }
        // Unmatched text throws rather than returning false, unlike TryParseToken.
        throw new ArgumentException(PdfNamedAction.b("", 0x2));
    }

    public override bool TryParseToken(CssToken token, out WordBreak result)
    {
        switch (token.Type())
        {
            case TokenType.KeywordNormal:
                result = WordBreak.Normal;
                return true;

            case TokenType.KeywordBreakAll:
                result = WordBreak.BreakAll;
                return true;

            case TokenType.KeywordKeepAll:
                result = WordBreak.KeepAll;
                return true;
        }
        // The out parameter must be assigned on every path, so a non-keyword token yields Normal
        // with false.
        result = WordBreak.Normal;
        return false;
    }
}
