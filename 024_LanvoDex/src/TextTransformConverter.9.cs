/*
 * Converts text-transform values between the TextTransform enum, their text form and parsed
 * keyword tokens. All five members are handled in each direction. The enum-to-text and
 * text-to-enum overloads share the same literals, so converting a value to text and back gives the
 * same member. An unknown enum value or unknown text throws ArgumentException, whereas an unknown
 * token returns false.
 */
using System;

internal class TextTransformConverter : ValueConverter<LanvoDex.General.Paper.Css.Model.TextTransform> {
    public override string __n5feceb66ffc86f38d952786c(LanvoDex.General.Paper.Css.Model.TextTransform value) {
        switch (value) {
            case LanvoDex.General.Paper.Css.Model.TextTransform.None:
                return -32304 + "";
            case LanvoDex.General.Paper.Css.Model.TextTransform.Capitalize:
                return -32361 + "";
            case LanvoDex.General.Paper.Css.Model.TextTransform.Uppercase:
                return -32350 + "";
            case LanvoDex.General.Paper.Css.Model.TextTransform.Lowercase:
                return -32303 + "";
            case LanvoDex.General.Paper.Css.Model.TextTransform.FullWidth:
                return -32179 + "";
            // Reached only by a value outside the five named members, such as an integer cast to
            // the enum.
            default: throw new ArgumentException(-32308 + "");
        }
    }

    public override bool __n5feceb66ffc86f38d952786c(string value, out LanvoDex.General.Paper.Css.Model.TextTransform result) {
        // Input is lowercased first. The cases list the same literals the first overload returns,
        // in a different order, which does not affect matching.
        switch (value.ToLower()) {
            case "-32361":
                result = LanvoDex.General.Paper.Css.Model.TextTransform.Capitalize;
                return true;
            case "-32303":
                result = LanvoDex.General.Paper.Css.Model.TextTransform.Lowercase;
                return true;
            case "-32304":
                result = LanvoDex.General.Paper.Css.Model.TextTransform.None;
                return true;
            case "-32350":
                result = LanvoDex.General.Paper.Css.Model.TextTransform.Uppercase;
                return true;
            case "-32179":
                result = LanvoDex.General.Paper.Css.Model.TextTransform.FullWidth;
                return true;
            default: throw new ArgumentException(-32308 + "");
        }
    }

    public override bool __n5feceb66ffc86f38d952786c(ComponentValue token, out LanvoDex.General.Paper.Css.Model.TextTransform result) {
        // Maps each keyword token to its member, with None coming from the same KeywordNone token
        // kind that the animation parser also reads.
        switch (token.wvd()) {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone:
                result = LanvoDex.General.Paper.Css.Model.TextTransform.None;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCapitalize:
                result = LanvoDex.General.Paper.Css.Model.TextTransform.Capitalize;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordUppercase:
                result = LanvoDex.General.Paper.Css.Model.TextTransform.Uppercase;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLowercase:
                result = LanvoDex.General.Paper.Css.Model.TextTransform.Lowercase;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFullWidth:
                result = LanvoDex.General.Paper.Css.Model.TextTransform.FullWidth;
                return true;
            // An unrecognised token sets result to Capitalize only to fill the out parameter and
            // returns false, so that value must not be used.
            default:
                result = LanvoDex.General.Paper.Css.Model.TextTransform.Capitalize;
                return false;
        }
    }
}
