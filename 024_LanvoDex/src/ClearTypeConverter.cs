/*
 * Converts the four clear values between their enum members and lowercase keywords in both
 * directions. Format gives the keyword for a member. The string TryParse lowercases text before
 * matching it, and the token TryParse decides from the reader's current token type alone.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using TokenType = LanvoDex.General.Paper.Css.Parser.TokenType;

internal class ClearTypeConverter : CssValueConverter<ClearType>
{
    /// <summary>
    /// Each named member maps to one keyword, and any other value, such as (ClearType)7, throws
    /// ArgumentException.
    /// </summary>
    public override string Format(ClearType value)
    {
        switch (value)
        {
            case ClearType.None:
                return "none";
            case ClearType.Left:
                return "left";
            case ClearType.Right:
                return "right";
            case ClearType.Both:
                return "both";
            default:
                throw new ArgumentException("value");
        }
    }

    public override bool TryParse(string value, out ClearType result)
    {
        // Lowercasing first makes matching case-insensitive, so "Both" becomes "both" and yields
        // ClearType.Both.
        switch (value.ToLower())
        {
            case "none":
                result = ClearType.None;
                return true;
            case "left":
                result = ClearType.Left;
                return true;
            case "right":
                result = ClearType.Right;
                return true;
            case "both":
                result = ClearType.Both;
                return true;
            default:
                throw new ArgumentException("value");
        }
    }

    /// <summary>
    /// Only the token type is inspected here; the token's text is never read.
    /// </summary>
    public override bool TryParse(CssTokenReader value, out ClearType result)
    {
        switch (value.GetTokenType())
        {
            case TokenType.KeywordNone:
                result = ClearType.None;
                return true;
            case TokenType.KeywordLeft:
                result = ClearType.Left;
                return true;
            case TokenType.KeywordCenter:
                result = ClearType.Left;
                return false;
            case TokenType.KeywordRight:
                result = ClearType.Right;
                return true;
            case TokenType.KeywordBoth:
                result = ClearType.Both;
                return true;
            // Other tokens return false, and result is set only because an out parameter must be
            // assigned on every path.
            default:
                result = ClearType.Left;
                return false;
        }
    }
}
