/*
 * Converts float values between the model enum and CSS keywords in both directions. Format writes
 * the lowercase keyword. The two TryParse overloads read a value back either from a token's Kind
 * or from raw text that is lowered before matching, so Format's output parses back to the same
 * value.
 */
using System;

/// <summary>
/// Implements keyword and keywords conversion for <see cref="LanvoDex.General.Paper.Css.Model.FloatType"/> values.
/// </summary>
internal class FloatTypeParser : ValueParser2<LanvoDex.General.Paper.Css.Model.FloatType>
{
    public override string Format(LanvoDex.General.Paper.Css.Model.FloatType floatType)
    {
        switch (floatType)
        {
            case LanvoDex.General.Paper.Css.Model.FloatType.None:
                return "none";

            case LanvoDex.General.Paper.Css.Model.FloatType.Left:
                return "left";

            case LanvoDex.General.Paper.Css.Model.FloatType.Right:
                return "right";

            // Any value other than None, Left or Right, such as an integer cast to the enum,
            // throws with the text "floatType" as its message.
            default:
                throw new ArgumentException("floatType");
        }
    }

    public override bool TryParse(Token token, out LanvoDex.General.Paper.Css.Model.FloatType value)
    {
        switch (token.Kind)
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone:
                value = LanvoDex.General.Paper.Css.Model.FloatType.None;
                return true;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLeft:
                value = LanvoDex.General.Paper.Css.Model.FloatType.Left;
                return true;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRight:
                value = LanvoDex.General.Paper.Css.Model.FloatType.Right;
                return true;

            // The language requires the out value to be set on every path, so an unmatched token
            // kind stores Left alongside the false result.
            default:
                value = LanvoDex.General.Paper.Css.Model.FloatType.Left;
                return false;
        }
    }

    public override bool TryParse(string keyword, out LanvoDex.General.Paper.Css.Model.FloatType floatType)
    {
        // Lowering first makes matching case-insensitive: "RIGHT" becomes "right" and yields
        // Right.
        switch (keyword.ToLower())
        {
            case "none":
                floatType = LanvoDex.General.Paper.Css.Model.FloatType.None;
                return true;

            case "left":
                floatType = LanvoDex.General.Paper.Css.Model.FloatType.Left;
                return true;

            case "right":
                floatType = LanvoDex.General.Paper.Css.Model.FloatType.Right;
                return true;

            // An unmatched keyword throws instead of returning false, so this overload returns
            // only true.
            default:
                throw new ArgumentException("keyword");
        }
    }
}
