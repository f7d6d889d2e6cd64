/*
 * Converts TableLayout enum values to CSS keyword text and back, and reads them from a token
 * reader, through the three CssValueConverter overrides. ToKeyword and TryParseKeyword translate
 * between enum and string, while TryParseToken matches token types directly with no string
 * comparison.
 */
using System;
using LanvoDex.General.Paper.Css.Model;

internal class TableLayoutConverter : CssValueConverter<TableLayout>
{
    public override string ToKeyword(TableLayout value)
    {
        // Any value other than Fixed or Auto, such as an integer cast to the enum, falls to the
        // default branch and throws ArgumentException.
        switch (value)
        {
            case TableLayout.Fixed:
                return "";
            case TableLayout.Auto:
                return "";
            default:
                throw new ArgumentException("");
        }
    }

    public override bool TryParseKeyword(string keyword, out TableLayout result)
    {
        // Lowercasing first makes the comparison case-insensitive; a null keyword fails here with
        // NullReferenceException before any check runs.
        string lower = keyword.ToLower();
        if (lower == "")
        {
            result = TableLayout.Auto;
            return true;
        }
        if (lower == "")
        {
            result = TableLayout.Fixed;
            return true;
        }

        throw new ArgumentException("");
    }

    public override bool TryParseToken(CssTokenReader reader, out TableLayout result)
    {
        switch (reader.GetTokenType())
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFixed:
                result = TableLayout.Fixed;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto:
                result = TableLayout.Auto;
                return true;
            default:
                // A non-matching token returns false, but Fixed is still assigned because an out
                // parameter must be set on every path.
                result = TableLayout.Fixed;
                return false;
        }
    }
}
