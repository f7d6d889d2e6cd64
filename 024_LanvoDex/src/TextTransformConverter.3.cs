/// <summary>
/// Converts text-transform values in three ways: from the enum to CSS text, from text to the enum,
/// and from a token to the enum. The two enum-to-text directions use the same five keywords. The
/// string overloads throw ArgumentException on anything unknown. The token overload reports failure
/// through its return value instead.
/// </summary>
internal class TextTransformConverter : ValueConverter<LanvoDex.General.Paper.Css.Model.TextTransform>
{
    public override string Convert(LanvoDex.General.Paper.Css.Model.TextTransform value)
    {
        switch (value)
        {
            case LanvoDex.General.Paper.Css.Model.TextTransform.Capitalize:
                return "capitalize";
            case LanvoDex.General.Paper.Css.Model.TextTransform.Uppercase:
                return "uppercase";
            case LanvoDex.General.Paper.Css.Model.TextTransform.Lowercase:
                return "lowercase";
            case LanvoDex.General.Paper.Css.Model.TextTransform.None:
                return "none";
            case LanvoDex.General.Paper.Css.Model.TextTransform.FullWidth:
                return "full-width";
        }
        // An enum value outside the five handled cases, such as an undefined cast integer, throws.
        throw new System.ArgumentException("text-transform");
    }

    public override bool Convert(string value, out LanvoDex.General.Paper.Css.Model.TextTransform result)
    {
        // The input is lowercased with the current culture, so "UpperCase" matches. A null value
        // throws before any comparison.
        string text = value.ToLower();
        if (text == "capitalize")
        {
            result = LanvoDex.General.Paper.Css.Model.TextTransform.Capitalize;
            return true;
        }
        if (text == "uppercase")
        {
            result = LanvoDex.General.Paper.Css.Model.TextTransform.Uppercase;
            return true;
        }
        if (text == "lowercase")
        {
            result = LanvoDex.General.Paper.Css.Model.TextTransform.Lowercase;
            return true;
        }
        if (text == "none")
        {
            result = LanvoDex.General.Paper.Css.Model.TextTransform.None;
            return true;
        }
        if (text == "full-width")
        {
            result = LanvoDex.General.Paper.Css.Model.TextTransform.FullWidth;
            return true;
        }
        // Unknown text throws instead of returning false. This overload therefore returns true or
        // throws and never returns false.
        throw new System.ArgumentException("text-transform");
    }

    public override bool Convert(CssTerm term, out LanvoDex.General.Paper.Css.Model.TextTransform result)
    {
        LanvoDex.General.Paper.Css.Parser.TokenType tokenType = term.GetTokenType();
        switch (tokenType)
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone:
                result = LanvoDex.General.Paper.Css.Model.TextTransform.None;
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
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCapitalize:
                result = LanvoDex.General.Paper.Css.Model.TextTransform.Capitalize;
                return true;
        }
        // No keyword matched. The out value is set to Capitalize only because it must be assigned,
        // so callers must check the false return before using it.
        result = LanvoDex.General.Paper.Css.Model.TextTransform.Capitalize;
        return false;
    }
}
