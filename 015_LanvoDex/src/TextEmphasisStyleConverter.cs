/*
 * Converts TextEmphasisStyle values to and from text for CSS parsing, as a
 * ValueParser2<TextEmphasisStyle>. Format has a case for each of the eight members, each returning
 * a string from PdfNamedAction.b, and throws ArgumentException for any value outside them.
 * TryParse over a string lower-cases the input and walks a fixed chain of comparisons, so the
 * first equal string decides the member and no match throws. TryParse over a Token maps eight
 * keyword kinds one-to-one onto the members and returns false for any other kind.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TextEmphasisStyleConverter : ValueParser2<TextEmphasisStyle>
{
    /// <summary>
    /// The cases follow a different order from the enum declaration, but every member has its case,
    /// so only a value cast from an out-of-range number reaches the throw.
    /// </summary>
    public override string Format(TextEmphasisStyle value)
    {
        switch (value)
        {
            case TextEmphasisStyle.None:
                return PdfNamedAction.b("", 3);
            case TextEmphasisStyle.Filled:
                return PdfNamedAction.b("", 3);
            case TextEmphasisStyle.Open:
                return PdfNamedAction.b("", 3);
            case TextEmphasisStyle.Dot:
                return PdfNamedAction.b("", 3);
            case TextEmphasisStyle.Circle:
                return PdfNamedAction.b("", 3);
            case TextEmphasisStyle.DoubleCircle:
                return PdfNamedAction.b("", 3);
            case TextEmphasisStyle.Triangle:
                return PdfNamedAction.b("", 3);
            case TextEmphasisStyle.Sesame:
                return PdfNamedAction.b("", 3);
        }
        throw new ArgumentException(PdfNamedAction.b("", 3));
    }

    /// <summary>
    /// The input is lower-cased before the null check, so a null text fails at ToLower. The
    /// comparisons are tried in alphabetical member order: Circle, Dot, DoubleCircle, Filled, None,
    /// Open, Sesame, Triangle. The first string equal to the lowered input picks the result.
    /// </summary>
    public override bool TryParse(string text, out TextEmphasisStyle value)
    {
        string lowered = text.ToLower();
        if (lowered == null)
        {
            throw new ArgumentException(PdfNamedAction.b("", 7));
        }
        if (lowered == PdfNamedAction.b("", 7))
        {
            value = TextEmphasisStyle.Circle;
            return true;
        }
        if (lowered == PdfNamedAction.b("", 7))
        {
            value = TextEmphasisStyle.Dot;
            return true;
        }
        if (lowered == PdfNamedAction.b("", 7))
        {
            value = TextEmphasisStyle.DoubleCircle;
            return true;
        }
        if (lowered == PdfNamedAction.b("", 7))
        {
            value = TextEmphasisStyle.Filled;
            return true;
        }
        if (lowered == PdfNamedAction.b("", 7))
        {
            value = TextEmphasisStyle.None;
            return true;
        }
        if (lowered == PdfNamedAction.b("", 7))
        {
            value = TextEmphasisStyle.Open;
            return true;
        }
        if (lowered == PdfNamedAction.b("", 7))
        {
            value = TextEmphasisStyle.Sesame;
            return true;
        }
        if (lowered == PdfNamedAction.b("", 7))
        {
            value = TextEmphasisStyle.Triangle;
            return true;
        }
        // Reaching here means no comparison matched, and the method throws rather than returning
        // false, unlike the token overload.
        throw new ArgumentException(PdfNamedAction.b("", 7));
    }

    /// <summary>
    /// KeywordNone and KeywordCircle are tested before the switch covers the other six kinds; for
    /// example, a KeywordSesame token yields Sesame and true.
    /// </summary>
    public override bool TryParse(Token token, out TextEmphasisStyle value)
    {
        TokenType kind = token.Kind;
        if (kind == TokenType.KeywordNone)
        {
            value = TextEmphasisStyle.None;
            return true;
        }
        if (kind == TokenType.KeywordCircle)
        {
            value = TextEmphasisStyle.Circle;
            return true;
        }
        switch (kind)
        {
            case TokenType.KeywordDot:
                value = TextEmphasisStyle.Dot;
                return true;
            case TokenType.KeywordDoubleCircle:
                value = TextEmphasisStyle.DoubleCircle;
                return true;
            case TokenType.KeywordFilled:
                value = TextEmphasisStyle.Filled;
                return true;
            case TokenType.KeywordOpen:
                value = TextEmphasisStyle.Open;
                return true;
            case TokenType.KeywordSesame:
                value = TextEmphasisStyle.Sesame;
                return true;
            case TokenType.KeywordTriangle:
                value = TextEmphasisStyle.Triangle;
                return true;
        }
        // An unrecognized kind sets value to None, the enum's first and default member, and
        // returns false.
        value = TextEmphasisStyle.None;
        return false;
    }
}
