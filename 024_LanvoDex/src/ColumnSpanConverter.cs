/*
 * Converts the column-span setting between its two enum values, CSS tokens and resource name
 * strings. TryParseToken reads from a token reader, TryParse reads lowered text, and Format writes
 * the name back.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class ColumnSpanConverter : ServiceBase<ColumnSpan>
{
    public override bool TryParseToken(CssTokenReader reader, out ColumnSpan result)
    {
        var next = reader.Next();
        if (next == TokenType.KeywordAll)
        {
            result = ColumnSpan.All;
            return true;
        }
        // Any token other than the two keywords fails, but the token has already been consumed and
        // result still falls back to One.
        if (next != TokenType.KeywordOne)
        {
            result = ColumnSpan.One;
            return false;
        }
        result = ColumnSpan.One;
        return true;
    }

    public override bool TryParse(string candidate, out ColumnSpan result)
    {
        var data = candidate.ToLower();
        if (data == Resources.Name_One)
        {
            result = ColumnSpan.One;
            return true;
        }
        if (data == Resources.Name_All)
        {
            result = ColumnSpan.All;
            return true;
        }
        // Unmatched text throws instead of returning false, so callers never see a false result
        // from this method.
        throw new ArgumentException(Resources.Ex_NoPageFormat);
    }

    public override string Format(ColumnSpan value)
    {
        switch (value)
        {
        case ColumnSpan.One:
            return Resources.Name_One;
        case ColumnSpan.All:
            return Resources.Name_All;
        default:
            throw new ArgumentException(Resources.Ex_NoPageFormat);
        }
    }
}
