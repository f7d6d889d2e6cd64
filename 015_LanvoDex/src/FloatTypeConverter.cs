/*
 * Converts the CSS float keywords none, left and right to FloatType values and back. The token
 * overload checks only the next token's type and returns false on a miss. The string overload
 * lowercases its text and throws instead of returning false. ConvertTo writes back the exact
 * lowercase strings the string overload accepts.
 */
using System;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class FloatTypeConverter : AbstractEnumConverter<FloatType>
{
    public override bool Convert(TokenReader ptor, out FloatType value)
    {
        // Iterate to next token
        TokenType tokenType = ptor.NextTokenType();

        switch (tokenType)
        {
            case TokenType.KeywordNone:
                value = FloatType.None;
                return true;
            case TokenType.KeywordLeft:
                value = FloatType.Left;
                return true;
            case TokenType.KeywordRight:
                value = FloatType.Right;
                return true;
            // Any other token type still sets the out value to Left so it is assigned, but the
            // false result means that value must be ignored.
            default:
                value = FloatType.Left;
                return false;
        }
    }

    public override bool Convert(string styleValue, out FloatType value)
    {
        string valStr;
        if ((valStr = styleValue.ToLower()) == null)
        {
            throw new ArgumentException("value is null.");
        }

        // Comparisons run on the lowercased copy, so "LEFT" or "Left" becomes FloatType.Left, and
        // ConvertTo gives back "left".
        if (valStr == "left")
        {
            value = FloatType.Left;
            return true;
        }

        if (valStr == "right")
        {
            value = FloatType.Right;
            return true;
        }

        if (valStr == "none")
        {
            value = FloatType.None;
            return true;
        }

        // This line is reached only when no keyword matched, so this overload never returns false.
        throw new ArgumentException("value does not match.");
    }

    // inherit
    public override string ConvertTo(FloatType value)
    {
        switch (value)
        {
            case FloatType.Left:
                return "left";
            case FloatType.Right:
                return "right";
            case FloatType.None:
                return "none";
            default:
                throw new ArgumentException("Unknown value");
        }
    }
}
