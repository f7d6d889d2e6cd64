/*
 * Translates between the six ReferToSystemFont values and their text forms. Format turns a value
 * into a string from PdfNamedAction.b. TryParseToken reads the token type from a TokenReader and
 * maps each font keyword to the member of the same name. TryParse lowercases a string and compares
 * it in turn against strings from the same source. The three overrides share no fields, so each
 * call stands alone.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Overrides the Format, TryParseToken and TryParse members of its generic base sprᴊ, closed over
/// ReferToSystemFont.
/// </summary>
internal class ReferToSystemFontConverter : sprᴊ<ReferToSystemFont>
{
    public override string Format(ReferToSystemFont value)
    {
        // Every one of the six members has a case that returns at once. The throw after the switch
        // is reached only for an integer cast into the enum that matches none of them.
        switch (value)
        {
            case ReferToSystemFont.Caption:
                return LanvoDex.Actions.PdfNamedAction.b("寏綑", 17);
            case ReferToSystemFont.Icon:
                return LanvoDex.Actions.PdfNamedAction.b("寏綑", 17);
            case ReferToSystemFont.Menu:
                return LanvoDex.Actions.PdfNamedAction.b("寏綑", 17);
            case ReferToSystemFont.MessageBox:
                return LanvoDex.Actions.PdfNamedAction.b("寏綑", 17);
            case ReferToSystemFont.SmallCaption:
                return LanvoDex.Actions.PdfNamedAction.b("寏綑", 17);
            case ReferToSystemFont.StatusBar:
                return LanvoDex.Actions.PdfNamedAction.b("寏綑", 17);
        }
        throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("寏綑", 17));
    }

    public override bool TryParseToken(TokenReader reader, out ReferToSystemFont value)
    {
        // Each of the six keyword token types maps one-to-one to a member. Other token types,
        // including those of keywords used by other converters, fall out of the switch.
        switch (reader.ᜅ())
        {
            case TokenType.KeywordCaption:
                value = ReferToSystemFont.Caption;
                return true;
            case TokenType.KeywordIcon:
                value = ReferToSystemFont.Icon;
                return true;
            case TokenType.KeywordMenu:
                value = ReferToSystemFont.Menu;
                return true;
            case TokenType.KeywordMessageBox:
                value = ReferToSystemFont.MessageBox;
                return true;
            case TokenType.KeywordSmallCaption:
                value = ReferToSystemFont.SmallCaption;
                return true;
            case TokenType.KeywordStatusBar:
                value = ReferToSystemFont.StatusBar;
                return true;
        }
        // Caption is written only because the out parameter must be assigned. The false return is
        // what tells the caller nothing matched.
        value = ReferToSystemFont.Caption;
        return false;
    }

    public override bool TryParse(string text, out ReferToSystemFont value)
    {
        // A null text throws NullReferenceException at ToLower before any comparison. Lowercasing
        // first lets mixed-case input reach the same checks.
        string lower = text.ToLower();
        if (lower == LanvoDex.Actions.PdfNamedAction.b("寏綑", 14))
        {
            value = ReferToSystemFont.Caption;
            return true;
        }
        if (lower == LanvoDex.Actions.PdfNamedAction.b("寏綑", 14))
        {
            value = ReferToSystemFont.Icon;
            return true;
        }
        if (lower == LanvoDex.Actions.PdfNamedAction.b("寏綑", 14))
        {
            value = ReferToSystemFont.Menu;
            return true;
        }
        if (lower == LanvoDex.Actions.PdfNamedAction.b("寏綑", 14))
        {
            value = ReferToSystemFont.MessageBox;
            return true;
        }
        if (lower == LanvoDex.Actions.PdfNamedAction.b("寏綑", 14))
        {
            value = ReferToSystemFont.SmallCaption;
            return true;
        }
        if (lower == LanvoDex.Actions.PdfNamedAction.b("寏綑", 14))
        {
            value = ReferToSystemFont.StatusBar;
            return true;
        }
        // Reached only when all six comparisons fail. Callers therefore get either true with a
        // value or this exception, never false.
        throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("寏綑", 14));
    }
}
