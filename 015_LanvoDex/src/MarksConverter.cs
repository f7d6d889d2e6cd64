/*
 * Converts the CSS marks keywords crop, cross and none to Marks values and back. The token
 * overload checks only the next token type, and the string overload compares lowercased text. Only
 * the token overload reports a miss by returning false. The string overload throws
 * ArgumentException for text it does not recognise, and ConvertTo throws for a value it has no
 * keyword for.
 */
using System;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class MarksConverter : AbstractEnumConverter<Marks>
{
    public override bool Convert(TokenReader ptor, out Marks value)
    {
        // Iterate to next token
        TokenType tokenType = ptor.NextTokenType();

        switch (tokenType)
        {
            case TokenType.KeywordCross:
                value = Marks.Cross;
                return true;
            case TokenType.KeywordCrop:
                value = Marks.Crop;
                return true;
            case TokenType.KeywordNone:
                value = Marks.None;
                return true;
            // Crop is a filler so the out parameter is assigned. Callers must rely on the false
            // result, not on this value.
            default:
                value = Marks.Crop;
                return false;
        }
    }

    public override bool Convert(string styleValue, out Marks value)
    {
        string valStr;
        if ((valStr = styleValue.ToLower()) == null)
        {
            throw new ArgumentException("value is null.");
        }

        // Because the text is lowercased first, "CROSS" maps to Marks.Cross, and ConvertTo then
        // writes it as "cross".
        if (valStr == "cross")
        {
            value = Marks.Cross;
            return true;
        }

        if (valStr == "crop")
        {
            value = Marks.Crop;
            return true;
        }

        if (valStr == "none")
        {
            value = Marks.None;
            return true;
        }

        throw new ArgumentException("value does not match.");
    }

    // inherit
    public override string ConvertTo(Marks value)
    {
        // Each output string matches one branch of the string overload, so converting a value to
        // text and back keeps the same member. Any other value reaches the default case and
        // throws.
        switch (value)
        {
            case Marks.Crop:
                return "crop";
            case Marks.Cross:
                return "cross";
            case Marks.None:
                return "none";
            default:
                throw new ArgumentException("Unknown value");
        }
    }
}
