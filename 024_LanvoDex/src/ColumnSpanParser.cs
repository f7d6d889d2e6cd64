/*
 * Converts ColumnSpan values to and from text: one overload formats a value, one maps a CSS
 * token's type, and one matches a lowercased string. Unmatched strings and enum values throw
 * ArgumentException, while unknown tokens return false.
 */
using System;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Converter from <see cref="ColumnSpan"/> to String and vice versa.
/// </summary>
class ColumnSpanParser : CssValueConverter<ColumnSpan>
{
    public override string __n5feceb66ffc86f38d952786c(ColumnSpan value)
    {
        // Any value other than One or All, such as a cast integer, falls to default and throws.
        switch (value)
        {
            case ColumnSpan.One:
                return LanvoDex.Actions.PdfNamedAction.b("", 8);
            case ColumnSpan.All:
                return LanvoDex.Actions.PdfNamedAction.b("", 8);
            default:
                throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 8));
        }
    }

    public override bool __n5feceb66ffc86f38d952786c(CssToken value, out ColumnSpan result)
    {
        // Only the token's type decides the result.
        var type = value.zcw();

        switch (type)
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAll:
                result = ColumnSpan.All;
                return true;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordOne:
                result = ColumnSpan.One;
                return true;
        }

        // Unknown token types still assign One, so the out parameter is always set, and false
        // tells the caller to ignore it.
        result = ColumnSpan.One;
        return false;
    }

    public override bool __n5feceb66ffc86f38d952786c(string value, out ColumnSpan result)
    {
        // Lowercasing makes the match case-insensitive.
        string lower = value.ToLower();
        if (lower == LanvoDex.Actions.PdfNamedAction.b("", 2))
        {
            result = ColumnSpan.One;
            return true;
        }
        if (lower == LanvoDex.Actions.PdfNamedAction.b("", 2))
        {
            result = ColumnSpan.All;
            return true;
        }
        // Unlike the token overload, a failed string match throws instead of returning false.
        throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 2));
    }
}
