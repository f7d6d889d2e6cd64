/*
 * Converts the Hyphens enum to and from keyword text and parser tokens. HyphensToString returns a
 * decoded keyword for each member, ParseHyphensText compares lowercased text against decoded
 * keywords in turn, and ReadHyphensToken maps the next token type.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class HyphensConverter : KeywordConverter<Hyphens>
{
    public override string HyphensToString(Hyphens A_0)
    {
        switch (A_0)
        {
            case Hyphens.None:
                return PdfNamedAction.DecodeString("", 19);
            case Hyphens.Manual:
                return PdfNamedAction.DecodeString("", 19);
            case Hyphens.Auto:
                return PdfNamedAction.DecodeString("", 19);
        }
        throw new ArgumentException(PdfNamedAction.DecodeString("", 19));
    }

    public override bool ParseHyphensText(string A_0, out Hyphens A_1)
    {
        string text = A_0.ToLower();
        // The checks run in the order None, Manual, Auto, and the first equal keyword wins; a null
        // A_0 has already failed at ToLower above.
        if (text == PdfNamedAction.DecodeString("", 19))
        {
            A_1 = Hyphens.None;
            return true;
        }
        if (text == PdfNamedAction.DecodeString("", 19))
        {
            A_1 = Hyphens.Manual;
            return true;
        }
        if (text == PdfNamedAction.DecodeString("", 19))
        {
            A_1 = Hyphens.Auto;
            return true;
        }
        // Text that matches none of the three keywords throws, so this method never returns false.
        throw new ArgumentException(PdfNamedAction.DecodeString("", 19));
    }

    public override bool ReadHyphensToken(TokenReader A_0, out Hyphens A_1)
    {
        switch (A_0.ReadTokenType())
        {
            case TokenType.KeywordNone:
                A_1 = Hyphens.None;
                return true;
            case TokenType.KeywordManual:
                A_1 = Hyphens.Manual;
                return true;
            case TokenType.KeywordAuto:
                A_1 = Hyphens.Auto;
                return true;
        }
        // None is only a placeholder for the out parameter, and false signals that the token was
        // not a hyphens keyword.
        A_1 = Hyphens.None;
        return false;
    }
}
