/*
 * Converts the PagePolicy enum to and from keyword text and parser tokens. The string and
 * text-parsing directions take their keywords from PdfNamedAction.DecodeString, while the token
 * direction uses the keyword token types that the TokenReader reports.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class PagePolicyConverter : KeywordConverter<PagePolicy>
{
    public override string PagePolicyToString(PagePolicy A_0)
    {
        switch (A_0)
        {
            case PagePolicy.First:
                return PdfNamedAction.DecodeString("", 18);
            case PagePolicy.Start:
                return PdfNamedAction.DecodeString("", 18);
            case PagePolicy.Last:
                return PdfNamedAction.DecodeString("", 18);
        }
        // Thrown for any value other than First, Start or Last, such as a cast integer.
        throw new ArgumentException(PdfNamedAction.DecodeString("", 18));
    }

    public override bool ReadPagePolicyToken(TokenReader A_0, out PagePolicy A_1)
    {
        switch (A_0.ReadTokenType())
        {
            case TokenType.KeywordFirst:
                A_1 = PagePolicy.First;
                return true;
            case TokenType.KeywordLast:
                A_1 = PagePolicy.Last;
                return true;
            case TokenType.KeywordStart:
                A_1 = PagePolicy.Start;
                return true;
        }
        // Start only fills the out parameter when no keyword token matched, and the false result
        // is what tells the caller so.
        A_1 = PagePolicy.Start;
        return false;
    }

    public override bool ParsePagePolicyText(string A_0, out PagePolicy A_1)
    {
        string text = A_0.ToLower();
        // After lowercasing, the comparisons are tried in the order Start, First, Last, and
        // unmatched text throws at the end instead of returning false.
        if (text == PdfNamedAction.DecodeString("", 17))
        {
            A_1 = PagePolicy.Start;
            return true;
        }
        if (text == PdfNamedAction.DecodeString("", 17))
        {
            A_1 = PagePolicy.First;
            return true;
        }
        if (text == PdfNamedAction.DecodeString("", 17))
        {
            A_1 = PagePolicy.Last;
            return true;
        }
        throw new ArgumentException(PdfNamedAction.DecodeString("", 17));
    }
}
