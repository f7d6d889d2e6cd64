/*
 * Converts ColumnSpan values to and from keyword text, where One is written as "none" and "none"
 * is read back as One, while All pairs with "all". Unknown tokens give false with One, and unknown
 * strings throw ArgumentException.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class ColumnSpanConverter : ValueParser2<ColumnSpan> 
{
    public override string Format(ColumnSpan value)
    {
        switch (value)
        {
            case ColumnSpan.One:
                return "none";
            case ColumnSpan.All:
                return "all";
            default:
                throw new ArgumentException("value");
        }
    }
    public override bool TryParse(Token token, out ColumnSpan result)
    {
        switch (token.Kind)
        {
            case TokenType.KeywordAll:
                result = ColumnSpan.All;
                return true;
            // The token form maps KeywordOne to One, while the string form accepts "none" for the
            // same value.
            case TokenType.KeywordOne:
                result = ColumnSpan.One;
                return true;
            default:
                result = ColumnSpan.One;
                return false;
        }
    }
    public override bool TryParse(string value, out ColumnSpan result)
    {
        // Lowercased before comparing, so "ALL" and "None" are both accepted.
        string tempstring = value.ToLower();
        if (tempstring == "all")
        {
            result = ColumnSpan.All;
            return true;
        }
        if (tempstring == "none")
        {
            result = ColumnSpan.One;
            return true;
        }
        throw new ArgumentException("value");
    }
}
