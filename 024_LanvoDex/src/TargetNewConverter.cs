/*
 * Converts TargetNew values (Window, Tab, None) to and from text and CSS parser tokens through
 * BaseParse<TargetNew>. It uses strings from PdfNamedAction.DecryptString for formatting and
 * matching.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TargetNewConverter : BaseParse<TargetNew>
{
    public override string Format(TargetNew targetType)
    {
        switch (targetType)
        {
            case TargetNew.Window:
                return PdfNamedAction.DecryptString("a丹䷵", 4);
            case TargetNew.Tab:
                return PdfNamedAction.DecryptString("ⱶ䷵", 4);
            case TargetNew.None:
                return PdfNamedAction.DecryptString("⩹Ɒ", 4);
            default:
                throw new ArgumentException(PdfNamedAction.DecryptString("㑴ꓨ", 4));
        }
    }

    public override bool TryParse(string svalue, out TargetNew type)
    {
        // Lowercases the input for a case-insensitive match. A null argument throws at this point.
        svalue = svalue.ToLower();
        if (svalue == PdfNamedAction.DecryptString("23144", 5))
        {
            type = TargetNew.Window;
            return true;
        }
        if (svalue == PdfNamedAction.DecryptString("10800", 5))
        {
            type = TargetNew.Tab;
            return true;
        }
        if (svalue == PdfNamedAction.DecryptString("9530", 5))
        {
            type = TargetNew.None;
            return true;
        }
        // Text that matches none of the three strings throws, so this method either returns true
        // or raises an exception.
        throw new ArgumentException(PdfNamedAction.DecryptString("㑴ꓨ", 5));
    }

    public override bool TryParseToken(TokenReader token, out TargetNew type)
    {
        switch (token.TokenType)
        {
            case TokenType.KeywordTab:
                type = TargetNew.Tab;
                return true;
            case TokenType.KeywordWindow:
                type = TargetNew.Window;
                return true;
            case TokenType.KeywordNone:
                type = TargetNew.None;
                return true;
            // An unrecognised token returns false. Window is assigned only to satisfy the out
            // parameter, so it is not a parsed result.
            default:
                type = TargetNew.Window;
                return false;
        }
    }
}
