/// <summary>
/// Converts the WhiteSpace enum (Normal, Pre, Nowrap, PreWrap, PreLine) to and from CSS text for
/// the CssValueConverter base. ToCss returns a string from Pdf3DRendermode.b for each of the five
/// members. ParseToken maps the next token type from a CssTokenReader to a member. ParseString
/// lowercases raw text and compares it in turn with strings from b. The class holds no fields, so
/// serialising and both parse paths can be mixed freely and in any order.
/// </summary>
internal class WhiteSpaceConverter : CssValueConverter<LanvoDex.General.Paper.Css.Model.WhiteSpace>
{
    /// <summary>
    /// All five named members return text; any other value, for example an integer outside the enum
    /// cast to WhiteSpace, reaches default and throws ArgumentException.
    /// </summary>
    public override string ToCss(LanvoDex.General.Paper.Css.Model.WhiteSpace value)
    {
        int tmp = 10;
        switch (value)
        {
            case LanvoDex.General.Paper.Css.Model.WhiteSpace.Normal:
                return LanvoDex.Annotations.Pdf3DRendermode.b("", tmp);
            case LanvoDex.General.Paper.Css.Model.WhiteSpace.Pre:
                return LanvoDex.Annotations.Pdf3DRendermode.b("", tmp);
            case LanvoDex.General.Paper.Css.Model.WhiteSpace.Nowrap:
                return LanvoDex.Annotations.Pdf3DRendermode.b("", tmp);
            case LanvoDex.General.Paper.Css.Model.WhiteSpace.PreWrap:
                return LanvoDex.Annotations.Pdf3DRendermode.b("", tmp);
            case LanvoDex.General.Paper.Css.Model.WhiteSpace.PreLine:
                return LanvoDex.Annotations.Pdf3DRendermode.b("", tmp);
            default:
                throw new System.ArgumentException(LanvoDex.Annotations.Pdf3DRendermode.b("", tmp));
        }
    }

    /// <summary>
    /// The case order (Nowrap, Pre, PreLine, PreWrap, Normal) does not affect the result, since
    /// each token type is a distinct constant. Unknown tokens return false and set result to
    /// Normal, so callers must not treat a false return as a parsed Normal.
    /// </summary>
    public override bool ParseToken(CssTokenReader reader, out LanvoDex.General.Paper.Css.Model.WhiteSpace result)
    {
        LanvoDex.General.Paper.Css.Parser.TokenType tmp = reader.NextTokenType();
        switch (tmp)
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNowrap:
                result = LanvoDex.General.Paper.Css.Model.WhiteSpace.Nowrap;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordPre:
                result = LanvoDex.General.Paper.Css.Model.WhiteSpace.Pre;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordPreLine:
                result = LanvoDex.General.Paper.Css.Model.WhiteSpace.PreLine;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordPreWrap:
                result = LanvoDex.General.Paper.Css.Model.WhiteSpace.PreWrap;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNormal:
                result = LanvoDex.General.Paper.Css.Model.WhiteSpace.Normal;
                return true;
            default:
                result = LanvoDex.General.Paper.Css.Model.WhiteSpace.Normal;
                return false;
        }
    }

    /// <summary>
    /// The five checks run from Normal to PreLine, and the first exact, case-insensitive match
    /// after ToLower decides the result. No trimming happens, so surrounding whitespace makes every
    /// comparison fail. Failure throws ArgumentException rather than returning false, which means a
    /// caller using the bool return to detect bad input needs a try/catch instead, and null input
    /// throws at ToLower.
    /// </summary>
    public override bool ParseString(string value, out LanvoDex.General.Paper.Css.Model.WhiteSpace result)
    {
        int key = 15;
        string tmp = value.ToLower();
        if (string.Equals(tmp, LanvoDex.Annotations.Pdf3DRendermode.b("", key)))
        {
            result = LanvoDex.General.Paper.Css.Model.WhiteSpace.Normal;
            return true;
        }
        if (string.Equals(tmp, LanvoDex.Annotations.Pdf3DRendermode.b("", key)))
        {
            result = LanvoDex.General.Paper.Css.Model.WhiteSpace.Pre;
            return true;
        }
        if (string.Equals(tmp, LanvoDex.Annotations.Pdf3DRendermode.b("", key)))
        {
            result = LanvoDex.General.Paper.Css.Model.WhiteSpace.Nowrap;
            return true;
        }
        if (string.Equals(tmp, LanvoDex.Annotations.Pdf3DRendermode.b("", key)))
        {
            result = LanvoDex.General.Paper.Css.Model.WhiteSpace.PreWrap;
            return true;
        }
        if (string.Equals(tmp, LanvoDex.Annotations.Pdf3DRendermode.b("", key)))
        {
            result = LanvoDex.General.Paper.Css.Model.WhiteSpace.PreLine;
            return true;
        }
        throw new System.ArgumentException(LanvoDex.Annotations.Pdf3DRendermode.b("", key));
    }
}
