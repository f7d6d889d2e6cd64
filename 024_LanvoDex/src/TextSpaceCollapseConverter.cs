/*
 * Maps the three TextSpaceCollapse values to and from the keywords "collapse", "preserve" and
 * "preserve-breaks". It works both on plain strings and on the current token of a TokenReader, and
 * Format and TryParse round-trip each of the three values.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TextSpaceCollapseConverter : ValueConverter<TextSpaceCollapse>
{
    /// <summary>
    /// Any value other than the three named members throws ArgumentException instead of producing a
    /// keyword.
    /// </summary>
    public override string Format(TextSpaceCollapse value)
    {
        switch (value)
        {
            case TextSpaceCollapse.Collapse:
                return "collapse";
            case TextSpaceCollapse.Preserve:
                return "preserve";
            case TextSpaceCollapse.PreserveBreaks:
                return "preserve-breaks";
            default:
                throw new ArgumentException();
        }
    }
    /// <summary>
    /// Matching ignores case because the input is lowercased first, so "Preserve-Breaks" yields
    /// PreserveBreaks; text that matches no keyword throws instead of returning false.
    /// </summary>
    public override bool TryParse(string value, out TextSpaceCollapse result)
    {
        string text;
        if ((text = value.ToLower()) == null)
        {
            throw new ArgumentException();
        }
        if (text == "collapse")
        {
            result = TextSpaceCollapse.Collapse;
            return true;
        }
        if (text == "preserve")
        {
            result = TextSpaceCollapse.Preserve;
            return true;
        }
        if (text == "preserve-breaks")
        {
            result = TextSpaceCollapse.PreserveBreaks;
            return true;
        }
        throw new ArgumentException();
    }
    public override bool TryParseToken(TokenReader reader, out TextSpaceCollapse result)
    {
        TokenType tokenType = reader.CurrentTokenType();
        switch (tokenType)
        {
            case TokenType.KeywordCollapse:
                result = TextSpaceCollapse.Collapse;
                return true;
            case TokenType.KeywordPreserve:
                result = TextSpaceCollapse.Preserve;
                return true;
            case TokenType.KeywordPreserveBreaks:
                result = TextSpaceCollapse.PreserveBreaks;
                return true;
            // Any other token reports failure; Collapse only fills the out parameter and carries
            // no meaning.
            default:
                result = TextSpaceCollapse.Collapse;
                return false;
        }
    }
}
