/// <summary>
/// Parses margin-left into a DefaultValue. It accepts the auto keyword or a length from
/// CssExpressionParser, stores the !important flag, and throws on anything else. DefaultMarginLeft
/// uses DefaultValue.CreateDefault.
/// </summary>
internal class MarginLeftProperty : PropertyBase<DefaultValue> {
    internal MarginLeftProperty(CssToken name, System.Collections.Generic.IList<CssToken> tokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.MarginLeft, name, tokens) {
    }
    internal MarginLeftProperty(DefaultValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.MarginLeft, value) {
    }
    private MarginLeftProperty() {
    }
    internal override DefaultValue Parse(System.Collections.Generic.IList<CssToken> tokens) {
        TokenReader reader = new TokenReader(NameToken(), tokens);
        reader.ReadImportant();
        // The importance flag is set before the value checks. A later ParseException2 therefore
        // leaves it already stored on this instance.
        SetImportant(reader.IsImportant());
        LanvoDex.General.Paper.Css.Parser.TokenType tokenType = reader.ValueToken().GetTokenType();
        if (tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto)
        {
            // Auto is kept as the token alone, with no length, so consumers can tell it apart from
            // a numeric margin.
            return new DefaultValue(reader.ValueToken());
        }
        if (new CssExpressionParser().TryParse(reader.ValueToken(), out var length))
        {
            // A numeric value keeps both its source token and the parsed CssLength.
            return new DefaultValue(reader.ValueToken(), length);
        }
        throw new ParseException2(reader.ValueToken());
    }
    protected override PropertyBase<DefaultValue> CreateInstance() {
        return new MarginLeftProperty();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static MarginLeftProperty DefaultMarginLeft() {
        return new MarginLeftProperty(DefaultValue.CreateDefault());
    }
}
