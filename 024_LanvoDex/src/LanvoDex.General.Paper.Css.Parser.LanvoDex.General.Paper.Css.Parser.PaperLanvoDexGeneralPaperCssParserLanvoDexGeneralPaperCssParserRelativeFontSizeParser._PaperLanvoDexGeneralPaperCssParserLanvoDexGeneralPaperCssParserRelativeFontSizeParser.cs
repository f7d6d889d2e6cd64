/// <summary>
/// Converts the RelativeFontSize enum to and from CSS text for the CssValueConverter base. ToCss
/// turns Smaller or Larger into a string returned by Pdf3DRendermode.b. ParseToken maps the next
/// token type from a CssTokenReader to an enum member. ParseString lowercases raw text and compares
/// it with strings from b. The class has no fields, so the three methods share no state and can be
/// called in any order.
/// </summary>
internal class RelativeFontSizeConverter : CssValueConverter<LanvoDex.General.Paper.Css.Model.RelativeFontSize>
{
    /// <summary>
    /// Only Smaller and Larger produce text; any other value, such as an integer cast to
    /// RelativeFontSize, reaches the default branch and throws ArgumentException.
    /// </summary>
    public override string ToCss(LanvoDex.General.Paper.Css.Model.RelativeFontSize value)
    {
        int tmp = 2;
        switch (value)
        {
            case LanvoDex.General.Paper.Css.Model.RelativeFontSize.Smaller:
                return LanvoDex.Annotations.Pdf3DRendermode.b("", tmp);
            case LanvoDex.General.Paper.Css.Model.RelativeFontSize.Larger:
                return LanvoDex.Annotations.Pdf3DRendermode.b("", tmp);
            default:
                throw new System.ArgumentException(LanvoDex.Annotations.Pdf3DRendermode.b("", tmp));
        }
    }

    /// <summary>
    /// Only KeywordSmaller and KeywordLarger succeed. For any other token type the method returns
    /// false and still sets result to Larger, because an out parameter must be assigned, so callers
    /// should read result only after a true return.
    /// </summary>
    public override bool ParseToken(CssTokenReader reader, out LanvoDex.General.Paper.Css.Model.RelativeFontSize result)
    {
        LanvoDex.General.Paper.Css.Parser.TokenType tmp = reader.NextTokenType();
        switch (tmp)
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSmaller:
                result = LanvoDex.General.Paper.Css.Model.RelativeFontSize.Smaller;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLarger:
                result = LanvoDex.General.Paper.Css.Model.RelativeFontSize.Larger;
                return true;
            default:
                result = LanvoDex.General.Paper.Css.Model.RelativeFontSize.Larger;
                return false;
        }
    }

    /// <summary>
    /// Matching uses exact string.Equals after ToLower, without trimming, so text with a leading or
    /// trailing space keeps it. Text that matches neither comparison throws ArgumentException
    /// instead of returning false, and a null value throws at the ToLower call.
    /// </summary>
    public override bool ParseString(string value, out LanvoDex.General.Paper.Css.Model.RelativeFontSize result)
    {
        int key = 19;
        string tmp = value.ToLower();
        if (string.Equals(tmp, LanvoDex.Annotations.Pdf3DRendermode.b("", key)))
        {
            result = LanvoDex.General.Paper.Css.Model.RelativeFontSize.Smaller;
            return true;
        }
        if (string.Equals(tmp, LanvoDex.Annotations.Pdf3DRendermode.b("", key)))
        {
            result = LanvoDex.General.Paper.Css.Model.RelativeFontSize.Larger;
            return true;
        }
        throw new System.ArgumentException(LanvoDex.Annotations.Pdf3DRendermode.b("", key));
    }
}
