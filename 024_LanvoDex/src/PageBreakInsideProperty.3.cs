/// <summary>
/// Holds the page break inside property as an EnumValue over PageBreak. It overrides the
/// enumeration parsing of EnumPropertyBase to narrow the accepted tokens. Parse runs a
/// CssValueParser, records its inherit flag and allows only the auto and avoid keyword token types.
/// It then maps the token to a PageBreak member through StructResolver.
/// </summary>
internal class PageBreakInsideProperty : EnumPropertyBase<LanvoDex.General.Paper.Css.Model.PageBreak>
{
    internal PageBreakInsideProperty(CssToken2 token, System.Collections.Generic.IList<CssToken2> tokens) : base (LanvoDex.General.Paper.Css.Model.PropertyType.PageBreakInside, token, tokens) { }
    internal PageBreakInsideProperty(LanvoDex.General.Paper.Css.Model.PageBreak value) : base (LanvoDex.General.Paper.Css.Model.PropertyType.PageBreakInside, value) { }
    private PageBreakInsideProperty() { }
    internal override EnumValue<LanvoDex.General.Paper.Css.Model.PageBreak> Parse(System.Collections.Generic.IList<CssToken2> tokens)
    {
        CssValueParser parser = new CssValueParser(GetPropertyType(), tokens);
        parser.Parse();
        // The inherit flag is recorded before validation, so it is already set when a later check
        // throws.
        SetInherit(parser.IsInherit());
        LanvoDex.General.Paper.Css.Parser.TokenType tokenType = parser.GetToken().GetTokenType();
        // For example, a KeywordAvoid token passes on to the resolver, while any other token type,
        // such as a number, throws here.
        if (tokenType != LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto && tokenType != LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAvoid)
        {
            throw new CssSyntaxException(parser.GetToken());
        }
        LanvoDex.General.Paper.Css.Model.PageBreak value;
        // A token that passes the type check but has no matching PageBreak member still throws
        // CssSyntaxException.
        if (!new StructResolver<LanvoDex.General.Paper.Css.Model.PageBreak>().TryParse(parser.GetToken(), out value))
        {
            throw new CssSyntaxException(parser.GetToken());
        }
        return new EnumValue<LanvoDex.General.Paper.Css.Model.PageBreak>(parser.GetToken(), value);
    }
    protected override CssPropertyBase<EnumValue<LanvoDex.General.Paper.Css.Model.PageBreak>> CreateDefault()
    {
        return new PageBreakInsideProperty();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static PageBreakInsideProperty CreateAutoValue()
    {
        return new PageBreakInsideProperty(LanvoDex.General.Paper.Css.Model.PageBreak.Auto);
    }
}
