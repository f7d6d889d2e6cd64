/*
 * Converts the TextHeight enum values Auto, FontSize, MaxSize and TextSize to and from CSS for the
 * sprᰯ<TextHeight> base. ToCssString maps a value to its keyword string, TryParseText compares
 * lower-cased text with each keyword in turn, and TryReadToken maps keyword token types directly
 * to values.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TextHeightParser
    : sprᰯ<TextHeight>
{
    public override string ToCssString(TextHeight height)
    {
        // A value outside the four named members, such as a cast integer, raises
        // ArgumentException.
        switch (height)
        {
            case TextHeight.Auto:
                return PdfNamedAction.b("", 3);
            case TextHeight.FontSize:
                return PdfNamedAction.b("", 3);
            case TextHeight.MaxSize:
                return PdfNamedAction.b("", 3);
            case TextHeight.TextSize:
                return PdfNamedAction.b("", 3);
            default:
                throw new System.ArgumentException(PdfNamedAction.b("", 3));
        }
    }

    public override bool TryParseText(string text, out TextHeight height)
    {
        // Lower-casing makes input matching case-insensitive; a null text throws
        // NullReferenceException.
        string value = text.ToLower();
        // The comparisons run in order and the first one that matches decides the result.
        if (value == PdfNamedAction.b("", 2))
        {
            height = TextHeight.Auto;
            return true;
        }
        if (value == PdfNamedAction.b("", 2))
        {
            height = TextHeight.FontSize;
            return true;
        }
        if (value == PdfNamedAction.b("", 2))
        {
            height = TextHeight.TextSize;
            return true;
        }
        if (value == PdfNamedAction.b("", 2))
        {
            height = TextHeight.MaxSize;
            return true;
        }
        // Text that matches no keyword raises ArgumentException, so this method returns true on
        // every path that returns.
        throw new System.ArgumentException(PdfNamedAction.b("", 2));
    }

    public override bool TryReadToken(sprἻ token, out TextHeight height)
    {
        switch (token.ᜅ())
        {
            case TokenType.KeywordAuto:
                height = TextHeight.Auto;
                return true;
            case TokenType.KeywordFontSize:
                height = TextHeight.FontSize;
                return true;
            case TokenType.KeywordMaxSize:
                height = TextHeight.MaxSize;
                return true;
            case TokenType.KeywordTextSize:
                height = TextHeight.TextSize;
                return true;
        }
        // For any other token type the method returns false, with Auto as the placeholder out
        // value.
        height = TextHeight.Auto;
        return false;
    }
}
