/*
 * Maps PagePolicy values to and from their CSS keywords. Format writes the lowercase keyword,
 * ReadToken matches keyword token types, and TryParse matches text case-insensitively.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class PagePolicyConverter : ValueIdentifier<PagePolicy>
{
    /// <summary>
    /// Any value outside the three named members, such as an integer cast to PagePolicy, reaches
    /// the default branch and throws.
    /// </summary>
    public override string Format(PagePolicy value)
    {
        switch (value)
        {
            case PagePolicy.First: return "first";
            case PagePolicy.Start: return "start";
            case PagePolicy.Last: return "last";

            default:
                throw new ArgumentException("value");
        }
    }

    /// <summary>
    /// Only the token's type is examined; its text is not read.
    /// </summary>
    public override bool ReadToken(CssTokenReader token, out PagePolicy value)
    {
        switch (token.Type())
        {
            case TokenType.KeywordFirst: value = PagePolicy.First; return true;
            case TokenType.KeywordStart: value = PagePolicy.Start; return true;
            case TokenType.KeywordLast: value = PagePolicy.Last; return true;

        }

        // On a non-matching token, Start is assigned only to satisfy the out parameter; the false
        // return is what signals no match.
        value = PagePolicy.Start;
        return false;
    }

    public override bool TryParse(string value, out PagePolicy result)
    {
        // Lowercasing first lets "First" or "LAST" match; text outside the three keywords ends in
        // ArgumentException rather than a false return.
        switch (value.ToLower())
        {
            case "first": result = PagePolicy.First; return true;
            case "last": result = PagePolicy.Last; return true;
            case "start": result = PagePolicy.Start; return true;
        }
        throw new ArgumentException("value");
    }
}
