/*
 * Converts MarqueeStyle values to and from text for CSS parsing, as a ValueParser2<MarqueeStyle>.
 * Format maps each of the three members to a string from PdfNamedAction.b and throws
 * ArgumentException for any other value. One TryParse overload reads a keyword token by its
 * TokenType. The other compares lower-cased text against strings from PdfNamedAction.b. The token
 * overload reports no match by returning false, while the text overload throws.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class MarqueeStyleConverter : ValueParser2<MarqueeStyle>
{
    public override string Format(MarqueeStyle value)
    {
        switch (value)
        {
            case MarqueeStyle.Scroll:
                return PdfNamedAction.b("", 2);
            case MarqueeStyle.Slide:
                return PdfNamedAction.b("", 2);
            case MarqueeStyle.Alternate:
                return PdfNamedAction.b("", 2);
        }
        throw new ArgumentException(PdfNamedAction.b("", 2));
    }

    /// <summary>
    /// KeywordScroll is tested before the switch, and the first matching kind decides; for example,
    /// a KeywordSlide token yields Slide and true.
    /// </summary>
    public override bool TryParse(Token token, out MarqueeStyle value)
    {
        TokenType kind = token.Kind;
        if (kind == TokenType.KeywordScroll)
        {
            value = MarqueeStyle.Scroll;
            return true;
        }
        switch (kind)
        {
            case TokenType.KeywordSlide:
                value = MarqueeStyle.Slide;
                return true;
            case TokenType.KeywordAlternate:
                value = MarqueeStyle.Alternate;
                return true;
        }
        // Any other token kind leaves value as Scroll, the first member, and returns false.
        value = MarqueeStyle.Scroll;
        return false;
    }

    /// <summary>
    /// Text must not be null, because ToLower is called on it before any check. The comparisons run
    /// in order and the first equal one wins. No match ends in ArgumentException rather than a
    /// false result.
    /// </summary>
    public override bool TryParse(string text, out MarqueeStyle value)
    {
        string lowered = text.ToLower();
        if (lowered == null)
        {
            throw new ArgumentException(PdfNamedAction.b("", 4));
        }
        if (lowered == PdfNamedAction.b("", 4))
        {
            value = MarqueeStyle.Scroll;
            return true;
        }
        if (lowered == PdfNamedAction.b("", 4))
        {
            value = MarqueeStyle.Slide;
            return true;
        }
        if (lowered == PdfNamedAction.b("", 4))
        {
            value = MarqueeStyle.Alternate;
            return true;
        }
        throw new ArgumentException(PdfNamedAction.b("", 4));
    }
}
