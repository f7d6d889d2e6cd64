/*
 * Converts between the ReferToSystemFont keywords and their CSS forms through three overrides of
 * KeywordConverter: one writes a value out, one maps a token type read from a TokenReader, and one
 * matches raw text. Both parsing paths accept the same six keywords (caption, icon, menu,
 * messagebox, smallcaption, statusbar), but they fail differently: the token path returns false
 * and the text path throws.
 */
using System;

using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

internal class ReferToSystemFontConverter : KeywordConverter<ReferToSystemFont>
{
    public override string ToCssString(ReferToSystemFont value)
    {
        // All six members return the same string, and any value outside them, such as an integer
        // cast to the enum, throws ArgumentException.
        switch (value)
        {
            case ReferToSystemFont.Caption:
            case ReferToSystemFont.Icon:
            case ReferToSystemFont.Menu:
            case ReferToSystemFont.MessageBox:
            case ReferToSystemFont.SmallCaption:
            case ReferToSystemFont.StatusBar:
                return "::";
        }
        throw new ArgumentException("value");
    }

    public override bool TryParseToken(TokenReader source, out ReferToSystemFont result)
    {
        switch (source.GetTokenType())
        {
            case TokenType.KeywordCaption:
                result = ReferToSystemFont.Caption;
                return true;

            case TokenType.KeywordIcon:
                result = ReferToSystemFont.Icon;
                return true;

            case TokenType.KeywordMenu:
                result = ReferToSystemFont.Menu;
                return true;

            case TokenType.KeywordMessageBox:
                result = ReferToSystemFont.MessageBox;
                return true;

            case TokenType.KeywordSmallCaption:
                result = ReferToSystemFont.SmallCaption;
                return true;

            case TokenType.KeywordStatusBar:
                result = ReferToSystemFont.StatusBar;
                return true;
        }

        // The out parameter must be assigned even when nothing matched, so Caption is written as a
        // placeholder and the false return tells the caller to ignore it.
        result = ReferToSystemFont.Caption;
        return false;
    }

    public override bool TryParseText(string text, out ReferToSystemFont result)
    {
        string lowered;
        // Matching ignores case, so "StatusBar" lowers to "statusbar" and yields StatusBar; a null
        // text throws NullReferenceException at ToLower.
        if ((lowered = text.ToLower()) != null)
        {
            switch (lowered)
            {
                case "caption":
                    result = ReferToSystemFont.Caption;
                    return true;
                case "icon":
                    result = ReferToSystemFont.Icon;
                    return true;
                case "menu":
                    result = ReferToSystemFont.Menu;
                    return true;
                case "messagebox":
                    result = ReferToSystemFont.MessageBox;
                    return true;
                case "smallcaption":
                    result = ReferToSystemFont.SmallCaption;
                    return true;
                case "statusbar":
                    result = ReferToSystemFont.StatusBar;
                    return true;
            }
        }

        // Unknown text ends here with ArgumentException rather than a false return, so callers of
        // this method must be ready to catch it.
        throw new ArgumentException("value");
    }
}
