/*
 * Converts SpeakHeader values to and from text for CSS parsing, as a ValueParser2<SpeakHeader>.
 * Format maps Once and Always to strings from PdfNamedAction.b and throws ArgumentException
 * otherwise. The token overload of TryParse matches the two keyword kinds, while the string
 * overload compares lower-cased text and throws when it matches neither.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class SpeakHeaderConverter : ValueParser2<SpeakHeader>
{
    public override string Format(SpeakHeader value)
    {
        switch (value)
        {
            case SpeakHeader.Once:
                return PdfNamedAction.b("", 5);
            case SpeakHeader.Always:
                return PdfNamedAction.b("", 5);
        }
        throw new ArgumentException(PdfNamedAction.b("", 5));
    }

    /// <summary>
    /// Always is checked first. Every kind other than KeywordOnce then returns false with value set
    /// to Once, so only KeywordOnce reaches the final true.
    /// </summary>
    public override bool TryParse(Token token, out SpeakHeader value)
    {
        TokenType kind = token.Kind;
        if (kind == TokenType.KeywordAlways)
        {
            value = SpeakHeader.Always;
            return true;
        }
        if (kind != TokenType.KeywordOnce)
        {
            value = SpeakHeader.Once;
            return false;
        }
        value = SpeakHeader.Once;
        return true;
    }

    /// <summary>
    /// Text must not be null, since it is lower-cased first. Once is tried before Always, and no
    /// match throws.
    /// </summary>
    public override bool TryParse(string text, out SpeakHeader value)
    {
        string lowered = text.ToLower();
        if (lowered == null)
        {
            throw new ArgumentException(PdfNamedAction.b("", 9));
        }
        if (lowered == PdfNamedAction.b("", 9))
        {
            value = SpeakHeader.Once;
            return true;
        }
        if (lowered == PdfNamedAction.b("", 9))
        {
            value = SpeakHeader.Always;
            return true;
        }
        throw new ArgumentException(PdfNamedAction.b("", 9));
    }
}
