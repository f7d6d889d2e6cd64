/// <summary>
/// Converts UrlAttribute.UrlAttributeType values (Repeat and Mix) to and from CSS text for the
/// CssValueConverter base. ToCss returns a string from Pdf3DRendermode.b for each member.
/// ParseToken classifies the next token type from a CssTokenReader, and ParseString lowercases the
/// input and compares it with strings from b. No state is kept between calls.
/// </summary>
internal class UrlAttributeTypeConverter : CssValueConverter<UrlAttribute.UrlAttributeType>
{
    public override string ToCss(UrlAttribute.UrlAttributeType value)
    {
        int tmp = 14;
        switch (value)
        {
            case UrlAttribute.UrlAttributeType.Repeat:
                return LanvoDex.Annotations.Pdf3DRendermode.b("", tmp);
            case UrlAttribute.UrlAttributeType.Mix:
                return LanvoDex.Annotations.Pdf3DRendermode.b("", tmp);
            default:
                throw new System.ArgumentException(LanvoDex.Annotations.Pdf3DRendermode.b("", tmp));
        }
    }

    /// <summary>
    /// Only KeywordRepeat and KeywordMix succeed; any other token returns false and leaves result
    /// set to Mix only to satisfy the out parameter.
    /// </summary>
    public override bool ParseToken(CssTokenReader reader, out UrlAttribute.UrlAttributeType result)
    {
        LanvoDex.General.Paper.Css.Parser.TokenType tmp = reader.NextTokenType();
        switch (tmp)
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRepeat:
                result = UrlAttribute.UrlAttributeType.Repeat;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordMix:
                result = UrlAttribute.UrlAttributeType.Mix;
                return true;
            default:
                result = UrlAttribute.UrlAttributeType.Mix;
                return false;
        }
    }

    /// <summary>
    /// Mix is tested before Repeat, and text equal to neither throws ArgumentException rather than
    /// returning false. A null value fails at ToLower.
    /// </summary>
    public override bool ParseString(string value, out UrlAttribute.UrlAttributeType result)
    {
        int key = 0;
        string tmp = value.ToLower();
        if (string.Equals(tmp, LanvoDex.Annotations.Pdf3DRendermode.b("", key)))
        {
            result = UrlAttribute.UrlAttributeType.Mix;
            return true;
        }
        if (string.Equals(tmp, LanvoDex.Annotations.Pdf3DRendermode.b("", key)))
        {
            result = UrlAttribute.UrlAttributeType.Repeat;
            return true;
        }
        throw new System.ArgumentException(LanvoDex.Annotations.Pdf3DRendermode.b("", key));
    }
}
