/// <summary>
/// Parses the cue-before property into a CueValue. Only two forms are accepted: the none keyword,
/// which maps to the same value as the initial one, or a url token whose text UrlParser can
/// extract. Any other token type, or a url that UrlParser rejects, throws a CssSyntaxException.
/// </summary>
internal class CueBeforeProperty : CssProperty<CueValue> {
    internal CueBeforeProperty(ComponentValue nameToken, System.Collections.Generic.IList<ComponentValue> values)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.CueBefore, nameToken, values) {
    }

    private CueBeforeProperty() {
    }

    internal CueBeforeProperty(CueValue value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.CueBefore, value) {
    }

    internal override CueValue Parse(System.Collections.Generic.IList<ComponentValue> values) {
        CssValueParser parser = new CssValueParser(isz(), values);
        ComponentValue token = parser.abgw();
        // none returns CueValue.thz(), the same value CreateInitial uses.
        if (token.wwz() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone) {
            return CueValue.thz();
        }
        // For a non-url token the error is raised at isz() rather than at the token itself.
        if (token.wwz() != LanvoDex.General.Paper.Css.Parser.TokenType.Url) {
            throw new CssSyntaxException(isz());
        }
        string url;
        // The CueValue keeps both the original token and the url string that UrlParser extracted.
        // A parse failure is reported at the token.
        if (new UrlParser().__n5feceb66ffc86f38d952786c(token, out url)) {
            return new CueValue(token, url);
        }
        throw new CssSyntaxException(token);
    }

    protected override CssProperty<CueValue> CreateEmpty() {
        return new CueBeforeProperty();
    }

    public static CueBeforeProperty CreateInitial() {
        return new CueBeforeProperty(CueValue.thz());
    }
}
