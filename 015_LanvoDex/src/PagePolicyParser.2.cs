/*
 * Converts page policy values among first, last and start. TryRead maps keyword tokens and
 * TryParse maps lowercased strings. Format writes the lowercase keyword back, so a formatted value
 * parses to the same member. Unmatched tokens return false with Start, while unmatched strings
 * throw ArgumentException.
 */
using System;

using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

internal class PagePolicyParser : AbstractSingleParser<PagePolicy>
{
    /// <inheritdoc />
    public override bool TryRead(TokenReader reader, out PagePolicy valueType)
    {
        // Only the First, Last and Start keyword token types are recognised; other types fall
        // through to the failure path below.
        switch (reader.GetTokenType())
        {
            case TokenType.KeywordFirst:
                {
                    valueType = PagePolicy.First;
                    return true;
                }
            case TokenType.KeywordLast:
                {
                    valueType = PagePolicy.Last;
                    return true;
                }
            case TokenType.KeywordStart:
                {
                    valueType = PagePolicy.Start;
                    return true;
                }
        }
        // Start is only a placeholder for the out parameter when the token is not recognised, so
        // the false return is what signals failure.
        valueType = PagePolicy.Start;
        return false;
    }

    /// <inheritdoc />
    public override string Format(PagePolicy value)
    {
        // The returned words match the cases TryParse accepts, so Last formats as "last" and
        // parses back to Last.
        switch (value)
        {
            case PagePolicy.First:
                {
                    return "first";
                }
            case PagePolicy.Start:
                {
                    return "start";
                }
            case PagePolicy.Last:
                {
                    return "last";
                }
        }

        throw new ArgumentException("value");
    }

    /// <inheritdoc />
    public override bool TryParse(string str, out PagePolicy valueType)
    {
        // Lowercasing first makes "FIRST" and "First" both map to First.
        switch (str.ToLower())
        {
            case "start":
                {
                    valueType = PagePolicy.Start;
                    return true;
                }
            case "first":
                {
                    valueType = PagePolicy.First;
                    return true;
                }
            case "last":
                {
                    valueType = PagePolicy.Last;
                    return true;
                }
        }

        // Strings outside the three keywords throw instead of returning false.
        throw new ArgumentException("str");
    }
}
