/*
 * Converts CSS clear values between the ClearType enum and text in both directions, and also
 * recognizes them from a token stream. ToText and TryParseText map the same four keywords, left,
 * right, both and none, to and from the four ClearType members, and TryParseToken maps keyword
 * token types onto those same members.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class ClearTypeConverter : CssValueConverter<ClearType> {

    public override string ToText(ClearType source)
    {
        switch (source)
        {
            case LanvoDex.General.Paper.Css.Model.ClearType.Left:
                return "left";
            case LanvoDex.General.Paper.Css.Model.ClearType.Right:
                return "right";
            case LanvoDex.General.Paper.Css.Model.ClearType.Both:
                return "both";
            case LanvoDex.General.Paper.Css.Model.ClearType.None:
                return "none";
            // Any value outside the four named members, such as an integer cast to ClearType,
            // throws instead of producing text.
            default:
                throw new ArgumentException("Argument IsNull");
        }
    }

    public override bool TryParseText(string input, out ClearType result)
    {
        // Matching is case-insensitive because the input is lowered first, so "BOTH" parses to
        // Both; input must not be null.
        switch (input.ToLower())
        {
            case "left":
                result = LanvoDex.General.Paper.Css.Model.ClearType.Left;
                return true;
            case "right":
                result = LanvoDex.General.Paper.Css.Model.ClearType.Right;
                return true;
            case "both":
                result = LanvoDex.General.Paper.Css.Model.ClearType.Both;
                return true;
            case "none":
                result = LanvoDex.General.Paper.Css.Model.ClearType.None;
                return true;
            // Unrecognized text throws ArgumentException, so this method never returns false.
            default:
                throw new ArgumentException("Argument IsNull");
        }
    }

    public override bool TryParseToken(TokenReader tokens, out ClearType result)
    {
        // The choice rests only on the next token's type, and nothing in this method advances the
        // reader.
        switch (tokens.PeekTokenType())
        {
                case TokenType.KeywordNone:
                    result = LanvoDex.General.Paper.Css.Model.ClearType.None;
                    return true;
                case TokenType.KeywordLeft:
                    result = LanvoDex.General.Paper.Css.Model.ClearType.Left;
                    return true;
                case TokenType.KeywordRight:
                    result = LanvoDex.General.Paper.Css.Model.ClearType.Right;
                    return true;
                case TokenType.KeywordBoth:
                    result = LanvoDex.General.Paper.Css.Model.ClearType.Both;
                    return true;
        }
        // C# requires the out parameter to be assigned on every path, so Left is set here even
        // though false is returned; callers should ignore result in that case.
        result = LanvoDex.General.Paper.Css.Model.ClearType.Left;
        return false;
    }
}
