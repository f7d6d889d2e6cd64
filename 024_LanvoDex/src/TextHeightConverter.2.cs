/*
 * Maps TextHeight enum members to and from the CSS keywords auto, font-size, text-size and
 * max-size. ToCss and the string TryConvert work through the keyword spellings, while the token
 * TryConvert switches on the tokenizer's keyword types. The two input paths handle an unknown
 * value differently: the string overload throws where the token overload returns false.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TextHeightConverter : ValueConverter<TextHeight>
{
    #region ToStringInternal

    /// <summary>
    /// Converts the value to its CSS string representation.
    /// </summary>
    public override String ToCss(TextHeight obj)
    {
        // Any value outside the four named members, such as an integer cast to TextHeight, reaches
        // default and throws.
        switch (obj)
        {
            case TextHeight.Auto:
                return "auto";
            case TextHeight.FontSize:
                return "font-size";
            case TextHeight.TextSize:
                return "text-size";
            case TextHeight.MaxSize:
                return "max-size";
            default:
                throw new ArgumentException("obj");
        }
    }

    /// <summary>
    /// Tries to convert the string representation into an enum
    /// value.
    /// </summary>
    public override bool TryConvert(string val, out TextHeight result)
    {
        // Lowercasing first makes the match case-insensitive, so "Font-Size" yields FontSize.
        if ((val = val.ToLower()) != null)
        {
            if (val == "auto" )
            {
                result = TextHeight.Auto;
                return true;
            }
            else if (val == "font-size" )
            {
                result = TextHeight.FontSize;
                return true;
            }
            else if (val == "text-size" )
            {
                result = TextHeight.TextSize;
                return true;
            }
            else if (val == "max-size" )
            {
                result = TextHeight.MaxSize;
                return true;
            }
            // An unmatched string throws ArgumentException instead of returning false, so this
            // overload cannot serve as a non-throwing test.
            throw new ArgumentException(val);
        }
        throw new ArgumentException("val");
    }

    #endregion

    #region TryConvert

    public override bool TryConvert(ComponentValue2 value, out TextHeight result)
    {
        switch (value.Type)
        {
            case TokenType.KeywordAuto:
                result = TextHeight.Auto;
                return true;
            case TokenType.KeywordTextSize:
                result = TextHeight.TextSize;
                return true;
            case TokenType.KeywordMaxSize:
                result = TextHeight.MaxSize;
                return true;
            case TokenType.KeywordFontSize:
                result = TextHeight.FontSize;
                return true;
        }
        // Unrecognized token types set result to Auto and return false, so callers must check the
        // return value before trusting result.
        result = TextHeight.Auto;
        return false;
    }

    #endregion
}
