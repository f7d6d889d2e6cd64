/*
 * Converts Align values between three forms. Serialize builds text for each of the five members by
 * joining a PaperPretendings string between CultureUtility.Lower and CultureUtility.Upper. TryRead
 * maps the next token from a CssTokenReader to a member, and TryParse maps a keyword string to a
 * member. No state is kept between calls.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Extensions;

class AlignConverter : PaperCssValueParserBase<Align>
{
    public override string Serialize(Align value)
    {
        switch (value)
        {
            case Align.Left: return CultureUtility.Lower + PaperPretendings.LeftStr + CultureUtility.Upper;
            case Align.Center: return CultureUtility.Lower + PaperPretendings.CenterStr + CultureUtility.Upper;
            case Align.Right: return CultureUtility.Lower + PaperPretendings.RightStr + CultureUtility.Upper;
            case Align.Top: return CultureUtility.Lower + PaperPretendings.TopStr + CultureUtility.Upper;
            case Align.Bottom: return CultureUtility.Lower + PaperPretendings.BottomStr + CultureUtility.Upper;
        }
        // Any value outside the five named members, such as an integer cast to Align, ends here.
        throw new ArgumentException(PaperPretendings.AlignStr);
    }

    public override bool TryRead(CssTokenReader parser, out Align result)
    {
        var token = parser.Get();
        switch (token)
        {
            case TokenType.KeywordLeft: result = Align.Left; return true;
            case TokenType.KeywordCenter: result = Align.Center; return true;
            case TokenType.KeywordRight: result = Align.Right; return true;
            case TokenType.KeywordTop: result = Align.Top; return true;
            case TokenType.KeywordBottom: result = Align.Bottom; return true;
        }

        // An unrecognised token yields false, with Align.Top as the placeholder result.
        result = Align.Top;
        return false;
    }

    public override bool TryParse(string keyword, out Align value)
    {
        // ToLower uses the current culture and throws on a null keyword. A keyword that matches
        // none of the five tests throws below instead of returning false.
        var txt = keyword.ToLower();
        if (Equals(txt, PaperPretendings.Center)) { value = Align.Center; return true; }
        if (Equals(txt, PaperPretendings.Right)) { value = Align.Right; return true; }
        if (Equals(txt, PaperPretendings.Top)) { value = Align.Top; return true; }
        if (Equals(txt, PaperPretendings.Bottom)) { value = Align.Bottom; return true; }
        if (Equals(txt, PaperPretendings.Left)) { value = Align.Left; return true; }

        throw new ArgumentException(PaperPretendings.AlignStr);
    }
}
