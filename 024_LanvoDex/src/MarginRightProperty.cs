/// <summary>
/// Parses the MarginRight CSS property into a MarginRightValue that holds either the auto keyword
/// or a ComputedLength. Default uses MarginRightValue.pdw(), and the private constructor backs
/// CreateEmpty5.
/// </summary>
internal class MarginRightProperty : TypedCssProperty<MarginRightValue> {
    internal MarginRightProperty(CssTokenReader nameToken, System.Collections.Generic.IList<CssTokenReader> tokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.MarginRight, nameToken, tokens) {
    }
    internal MarginRightProperty(MarginRightValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.MarginRight, value) {
    }
    private MarginRightProperty() {
    }
    internal override MarginRightValue Parse(System.Collections.Generic.IList<CssTokenReader> tokens) {
        TokenReader reader = new TokenReader(this.jrp(), tokens);
        // adwl runs and adwk's result goes to jrq before the value token is examined, the same
        // order OutlineWidthProperty.Parse follows.
        reader.adwl();
        this.jrq(reader.adwk());
        switch (reader.adwj().zcw()) {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto:
                return new MarginRightValue(reader.adwj());
            default:
                ComputedLength result;
                // Any token other than auto must be accepted by NumberParser2; otherwise a
                // UrlParseException names the token.
                if (new NumberParser2().__n5feceb66ffc86f38d952786c(reader.adwj(), out result))
                    return new MarginRightValue(reader.adwj(), result);
                throw new UrlParseException(reader.adwj());
        }
    }
    protected override TypedCssProperty<MarginRightValue> CreateEmpty5() {
        return new MarginRightProperty();
    }
    public static MarginRightProperty Default() {
        return new MarginRightProperty(MarginRightValue.pdw());
    }
}
