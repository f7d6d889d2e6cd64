/// <summary>
/// Parses the OutlineWidth CSS property into the shared BorderWidthValue type, accepting either the
/// thin, medium or thick keyword or a length. Default builds the medium width on the token from
/// CssTokenReader.zcy(), and the private constructor backs CreateEmpty3.
/// </summary>
internal class OutlineWidthProperty : TypedCssProperty<BorderWidthValue> {
    internal OutlineWidthProperty(CssTokenReader nameToken, System.Collections.Generic.IList<CssTokenReader> tokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.OutlineWidth, nameToken, tokens) {
    }
    internal OutlineWidthProperty(BorderWidthValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.OutlineWidth, value) {
    }
    private OutlineWidthProperty() {
    }
    internal override BorderWidthValue Parse(System.Collections.Generic.IList<CssTokenReader> tokens) {
        TokenReader reader = new TokenReader(this.jrp(), tokens);
        reader.adwl();
        this.jrq(reader.adwk());
        CssTokenReader token = reader.adwj();
        LanvoDex.General.Paper.Css.Parser.TokenType tokenType = token.zcw();
        // Keyword tokens go through ValueTypeResolver to become a BorderWidth enum value. Every
        // other token type is tried as a length by NumberParser2.
        switch (tokenType) {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordThin:
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordThick:
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordMedium:
                LanvoDex.General.Paper.Css.Model.BorderWidth width;
                if (new ValueTypeResolver<LanvoDex.General.Paper.Css.Model.BorderWidth>().__n5feceb66ffc86f38d952786c(token, out width))
                    return new BorderWidthValue(token, width);
                // If the resolver cannot map a keyword, that is still an error; the token does not
                // drop through to the length branch.
                throw new UrlParseException(token);
            default:
                ComputedLength length;
                if (new NumberParser2().__n5feceb66ffc86f38d952786c(token, out length))
                    return new BorderWidthValue(token, length);
                // Any token that NumberParser2 rejects ends here, with the error reported against
                // that token.
                throw new UrlParseException(token);
        }
    }
    protected override TypedCssProperty<BorderWidthValue> CreateEmpty3() {
        return new OutlineWidthProperty();
    }
    public static OutlineWidthProperty Default() {
        return new OutlineWidthProperty(new BorderWidthValue(CssTokenReader.zcy(), LanvoDex.General.Paper.Css.Model.BorderWidth.Medium));
    }
}
