/*
 * Converts between the TargetNew enum and its text and token forms, using Format, a string
 * TryParse over lowercased input, and a token TryParse keyed on Kind.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// 'target-new' property of CSS3.
/// </summary>
internal class TargetNewConverter : ValueParser2<TargetNew>
{
    public override string Format(TargetNew targetNew)
    {
        // Only None, Tab and Window are formatted, and anything else throws an ArgumentException.
        switch (targetNew)
        {
            case TargetNew.None:
                return PdfNamedAction.b("", 0);
            case TargetNew.Tab:
                return PdfNamedAction.b("", 0);
            case TargetNew.Window:
                return PdfNamedAction.b("", 0);
            default:
                throw new ArgumentException(PdfNamedAction.b("", 0));
        }
    }


    public override bool TryParse(string value, out TargetNew keyword)
    {
        // A null value throws at ToLower. Matching runs in the order Window, Tab, None; without a
        // match an ArgumentException is thrown, so false is never returned.
        string lowered = value.ToLower();
        if (lowered == PdfNamedAction.b("", 12))
        {
            keyword = TargetNew.Window;
            return true;
        }
        if (lowered == PdfNamedAction.b("", 12))
        {
            keyword = TargetNew.Tab;
            return true;
        }
        if (lowered == PdfNamedAction.b("", 12))
        {
            keyword = TargetNew.None;
            return true;
        }
        throw new ArgumentException(PdfNamedAction.b("", 12));
    }


    public override bool TryParse(Token cascadeToken, out TargetNew keyword)
    {
        // Other kinds set keyword to Window and return false; for example, KeywordTab gives Tab
        // and true.
        switch (cascadeToken.Kind)
        {
            case TokenType.KeywordTab:
                keyword = TargetNew.Tab;
                return true;
            case TokenType.KeywordWindow:
                keyword = TargetNew.Window;
                return true;
            case TokenType.KeywordNone:
                keyword = TargetNew.None;
                return true;
            default:
                keyword = TargetNew.Window;
                return false;
        }
    }
}
