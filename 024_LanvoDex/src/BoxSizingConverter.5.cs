/*
 * Converts BoxSizing values to and from their CSS keyword text, and maps keyword tokens to values.
 * Format and TryParse cover the same three members in opposite directions, while ParseFromToken
 * reports an unmatched token by returning false.
 */
using LanvoDex.General.Paper.Css.Model;
using System;
using LanvoDex.General.Paper.Css.Parser;

internal class BoxSizingConverter : ValueConverter<BoxSizing>
{
    public override string Format(BoxSizing value)
    {
        switch (value)
        {
            case BoxSizing.ContentBox:
                return "content-box";
            case BoxSizing.PaddingBox:
                return "padding-box";
            case BoxSizing.BorderBox:
                return "border-box";
            default:
                throw new ArgumentException("Not a valid BoxSizing value");
        }
    }

    public override bool TryParse(string s, out BoxSizing result)
    {
        // Matching ignores case through ToLower, so "Border-Box" parses; a null s throws before
        // any case is checked.
        switch (s.ToLower())
        {
            case "content-box":
                result = BoxSizing.ContentBox;

                return true;
            case "padding-box":
                result = BoxSizing.PaddingBox;

                return true;
            case "border-box":
                result = BoxSizing.BorderBox;

                return true;
            default:
                // Unrecognised text throws here, so callers get either true or an exception from
                // this method.
                throw new ArgumentException("Not a valid BoxSizing string");
        }
    }

    public override bool ParseFromToken(Token token, out BoxSizing result)
    {
        switch (token.Type)
        {
            case TokenType.KeywordPaddingBox:
                result = BoxSizing.PaddingBox;

                return true;
            case TokenType.KeywordContentBox:
                result = BoxSizing.ContentBox;

                return true;
            case TokenType.KeywordBorderBox:
                result = BoxSizing.BorderBox;

                return true;
        }

        // Any other token type leaves result at ContentBox as a fallback and returns false.
        result = BoxSizing.ContentBox;

        return false;
    }
}
