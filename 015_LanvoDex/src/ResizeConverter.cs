/*
 * Converts between the Resize enum and its text and token forms. Format maps the four members to
 * strings from PdfNamedAction.b, one TryParse matches a lowercased string, and the other maps a
 * token's Kind.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// 'resize' property of CSS3.
/// </summary>
internal class ResizeConverter : ValueParser2<Resize>
{
    public override string Format(Resize resize)
    {
        // Values other than None, Both, Horizontal and Vertical end in an ArgumentException.
        switch (resize)
        {
            case Resize.None:
                return PdfNamedAction.b("", 6);
            case Resize.Both:
                return PdfNamedAction.b("", 6);
            case Resize.Horizontal:
                return PdfNamedAction.b("", 6);
            case Resize.Vertical:
                return PdfNamedAction.b("", 6);
            default:
                throw new ArgumentException(PdfNamedAction.b("", 6));
        }
    }


    public override bool TryParse(string value, out Resize keyword)
    {
        // A null value throws at ToLower. The checks run in the order None, Both, Horizontal,
        // Vertical, and the first match decides the keyword.
        string lowered = value.ToLower();
        if (lowered == PdfNamedAction.b("", 13))
        {
            keyword = Resize.None;
            return true;
        }
        if (lowered == PdfNamedAction.b("", 13))
        {
            keyword = Resize.Both;
            return true;
        }
        if (lowered == PdfNamedAction.b("", 13))
        {
            keyword = Resize.Horizontal;
            return true;
        }
        if (lowered == PdfNamedAction.b("", 13))
        {
            keyword = Resize.Vertical;
            return true;
        }
        // When nothing matches, an ArgumentException is thrown, so this overload never returns
        // false.
        throw new ArgumentException(PdfNamedAction.b("", 13));
    }


    public override bool TryParse(Token cascadeToken, out Resize keyword)
    {
        // Unrecognised kinds leave keyword as None and return false; for example, a
        // KeywordVertical token yields Vertical and true.
        switch (cascadeToken.Kind)
        {
            case TokenType.KeywordBoth:
                keyword = Resize.Both;
                return true;
            case TokenType.KeywordHorizontal:
                keyword = Resize.Horizontal;
                return true;
            case TokenType.KeywordVertical:
                keyword = Resize.Vertical;
                return true;
            case TokenType.KeywordNone:
                keyword = Resize.None;
                return true;
            default:
                keyword = Resize.None;
                return false;
        }
    }
}
