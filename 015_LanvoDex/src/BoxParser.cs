/*
 * Converts the Box enum values BorderBox, ContentBox and PaddingBox to and from CSS for the
 * sprᰯ<Box> base. ToCssString turns a value into its keyword string, TryParseText matches
 * lower-cased text against keywords, and TryReadToken maps keyword token types straight to values.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BoxParser
    : sprᰯ<Box>
{
    public override string ToCssString(Box box)
    {
        Box value = box;
        // A value outside the three named members, such as a cast integer, raises
        // ArgumentException.
        switch (value)
        {
            case Box.BorderBox:
                return PdfNamedAction.b("", 2);
            case Box.ContentBox:
                return PdfNamedAction.b("", 2);
            case Box.PaddingBox:
                return PdfNamedAction.b("", 2);
            default:
                throw new System.ArgumentException(PdfNamedAction.b("", 2));
        }
    }

    public override bool TryParseText(string text, out Box box)
    {
        // Lower-casing makes the match case-insensitive on the input side; a null text throws
        // NullReferenceException here.
        string value = text.ToLower();
        if (value == PdfNamedAction.b("", 10))
        {
            box = Box.BorderBox;
            return true;
        }
        if (value == PdfNamedAction.b("", 10))
        {
            box = Box.PaddingBox;
            return true;
        }
        if (value == PdfNamedAction.b("", 10))
        {
            box = Box.ContentBox;
            return true;
        }
        // Text that matches no keyword raises ArgumentException, so this method never returns
        // false.
        throw new System.ArgumentException(PdfNamedAction.b("", 10));
    }

    public override bool TryReadToken(sprἻ token, out Box box)
    {
        switch (token.ᜅ())
        {
            case TokenType.KeywordBorderBox:
                box = Box.BorderBox;
                return true;
            case TokenType.KeywordContentBox:
                box = Box.ContentBox;
                return true;
            case TokenType.KeywordPaddingBox:
                box = Box.PaddingBox;
                return true;
        }
        // Any other token type reports failure, with BorderBox as the placeholder out value.
        box = Box.BorderBox;
        return false;
    }
}
