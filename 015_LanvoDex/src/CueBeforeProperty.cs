/// <summary>
/// Parses the cue-before declaration into a UrlValue. None gives an empty value, a url token gives
/// the parsed address, and anything else throws; the initial value is also the empty UrlValue.
/// </summary>
internal class CueBeforeProperty : CssPropertyValue<UrlValue> {
    internal CueBeforeProperty(Token name, System.Collections.Generic.IList<Token> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.CueBefore, name, values) {
    }
 
    private CueBeforeProperty() {
    }
 
    internal CueBeforeProperty(UrlValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.CueBefore, value) {
    }
 
    /// <summary>
    /// Only the first value from DeclarationValues is checked. A url token whose text
    /// UrlValueParser cannot parse is reported with that token, while a token of any other kind is
    /// reported with the reader instead.
    /// </summary>
    internal override UrlValue ParseValue(System.Collections.Generic.IList<Token> values) {
        DeclarationValues declaration = new DeclarationValues(this.Reader(), values);
        Token token = declaration.FirstValue;
        if (token.Kind != LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone) {
            if (token.Kind == LanvoDex.General.Paper.Css.Parser.TokenType.Url) {
                string url;
                if (new UrlValueParser().TryParse(token, out url))
                    return new UrlValue(token, url);
                else
                    throw new UnexpectedTokenException(token);
            } else
                throw new UnexpectedTokenException(this.Reader());
        } else
            return UrlValue.CreateEmpty();
    }
    protected override CssPropertyValue<UrlValue> CreateInstance() {
        return new CueBeforeProperty();
    }
 
    public static CueBeforeProperty CreateInitial() {
        return new CueBeforeProperty(UrlValue.CreateEmpty());
    }
}
