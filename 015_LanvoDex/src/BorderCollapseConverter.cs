/*
 * Converts BorderCollapse to and from its CSS keywords, collapse and separate, from plain text or
 * a token stream. TryParseTokens maps keyword token types to the same two values and reads one
 * token per call.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BorderCollapseConverter : StringConverter<BorderCollapse>
{
    public override string Serialize(BorderCollapse propertyValue)
    {
        switch (propertyValue)
        {
            case BorderCollapse.Collapse:
                return "collapse";
            case BorderCollapse.Separate:
                return "separate";
            default:
                throw new ArgumentException("Unknown BorderCollapse value.");
        }
    }

    public override bool TryParse(string propertyString, out BorderCollapse propertyValue)
    {
        // Lower-casing first makes the match case-insensitive, so "Separate" yields Separate;
        // unrecognized text throws ArgumentException, so this method either returns true or
        // throws.
        switch (propertyString.ToLower())
        {
            case "collapse":
                propertyValue = BorderCollapse.Collapse;
                return true;
            case "separate":
                propertyValue = BorderCollapse.Separate;
                return true;
            default:
                throw new ArgumentException("Unknown BorderCollapse value.");
        }
    }

    public override bool TryParseTokens(TokenReader t, out BorderCollapse propertyValue)
    {
        switch (t.NextToken())
        {
            case TokenType.KeywordCollapse:
                propertyValue = BorderCollapse.Collapse;
                return true;
            case TokenType.KeywordSeparate:
                propertyValue = BorderCollapse.Separate;
                return true;
            default:
                // Any other token sets Collapse as a placeholder and returns false, so callers
                // must check the result before using the value.
                propertyValue = BorderCollapse.Collapse;
                break;
        }
        return false;
    }
}
