/// <summary>
/// Keyword property for font-style that fixes the property type, supplies a blank instance for
/// CreateEmpty, and makes Normal the default, while KeywordProperty parses the tokens.
/// </summary>
internal class FontStyleProperty : KeywordProperty<LanvoDex.General.Paper.Css.Model.FontStyle> {
    internal FontStyleProperty(TokenReader nameToken, System.Collections.Generic.IList<TokenReader> tokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.FontStyle, nameToken, tokens) {
    }
    internal FontStyleProperty(LanvoDex.General.Paper.Css.Model.FontStyle value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.FontStyle, value) {
    }
    private FontStyleProperty() {
    }
    protected override TypedProperty<KeywordValue<LanvoDex.General.Paper.Css.Model.FontStyle>> CreateEmpty() {
        return new FontStyleProperty();
    }
    public static FontStyleProperty Default() {
        return new FontStyleProperty(LanvoDex.General.Paper.Css.Model.FontStyle.Normal);
    }
}
