/// <summary>
/// Holds font weight as a FontWeightSpecifier, accepting either a keyword from the FontWeight
/// enumeration or a numeric weight. Parse first tries the keyword through StructResolver. Otherwise
/// the token must be a Number whose text parses as an int, and only the nine hundreds from 100 to
/// 900 are kept.
/// </summary>
internal class FontWeightProperty : CssPropertyBase<FontWeightSpecifier>
{
    internal FontWeightProperty(CssToken2 token, System.Collections.Generic.IList<CssToken2> tokens) : base (LanvoDex.General.Paper.Css.Model.PropertyType.FontWeight, token, tokens) { }
    internal FontWeightProperty(FontWeightSpecifier value) : base (LanvoDex.General.Paper.Css.Model.PropertyType.FontWeight, value) { }
    private FontWeightProperty() { }
    internal override FontWeightSpecifier Parse(System.Collections.Generic.IList<CssToken2> tokens)
    {
        CssValueParser parser = new CssValueParser(GetPropertyType(), tokens);
        parser.Parse();
        LanvoDex.General.Paper.Css.Model.FontWeight keyword;
        // A keyword match wins: the specifier is built from the enumeration value, and the numeric
        // checks below are skipped.
        if (new StructResolver<LanvoDex.General.Paper.Css.Model.FontWeight>().TryParse(parser.GetToken(), out keyword))
        {
            SetInherit(parser.IsInherit());
            return new FontWeightSpecifier(parser.GetToken(), keyword);
        }
        if (parser.GetToken().GetTokenType() != LanvoDex.General.Paper.Css.Parser.TokenType.Number)
        {
            throw new CssSyntaxException(parser.GetToken());
        }
        int weight;
        // A Number token whose text int.TryParse rejects, such as 450.5, also fails here.
        if (!int.TryParse(parser.GetToken().GetText(), out weight))
        {
            throw new CssSyntaxException(parser.GetToken());
        }
        SetInherit(parser.IsInherit());
        // For example, 400 returns a specifier with weight 400, while 450 or 1000 falls to the
        // default case and throws. The inherit flag has already been set either way.
        switch (weight)
        {
            case 100:
            case 200:
            case 300:
            case 400:
            case 500:
            case 600:
            case 700:
            case 800:
            case 900:
                return new FontWeightSpecifier(parser.GetToken(), weight);
            default:
                throw new CssSyntaxException(parser.GetToken());
        }
    }
    protected override CssPropertyBase<FontWeightSpecifier> CreateDefault()
    {
        return new FontWeightProperty();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static FontWeightProperty CreateInitial()
    {
        return new FontWeightProperty(FontWeightSpecifier.CreateInitial());
    }
}
