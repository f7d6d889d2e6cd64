/// <summary>
/// Holds the play-during value and overrides Parse with its own token rules. If the first token is
/// none or auto, Parse returns the matching value at once; otherwise that token must match a URL,
/// or a CssParseException2 is thrown at it. When the list has only one token, or the second token
/// is Important, the result carries just the URL. Otherwise the second token must match a
/// UrlAttributeType, which gives a URL-plus-attribute value, or the exception is thrown at that
/// second token. Parse's own checks stop at the second token. CreateInstance gives the base class a
/// blank instance, and CreateInitial wraps PlayDuringValue.GetDefault().
/// </summary>
internal class PlayDuringProperty : CssPropertyBase2<PlayDuringValue> {
    internal PlayDuringProperty(CssToken A_0, System.Collections.Generic.IList<CssToken> A_1)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.PlayDuring, A_0, A_1) {
    }

    internal PlayDuringProperty(PlayDuringValue A_0)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.PlayDuring, A_0) {
    }

    private PlayDuringProperty() {
    }

    internal override PlayDuringValue Parse(System.Collections.Generic.IList<CssToken> A_0) {
        string url = default;
        CssToken nextToken = default;
        CssExpressionParser expression = new CssExpressionParser(GetPropertyName(), A_0);
        LanvoDex.General.Paper.Css.Parser.TokenType firstTokenType = expression.CurrentToken().GetTokenType();

        if (firstTokenType == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone) {
            return PlayDuringValue.CreateNone(expression.CurrentToken());
        }

        if (firstTokenType == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto) {
            return PlayDuringValue.CreateAuto(expression.CurrentToken());
        }

        UrlMatcher tokenChecker = new UrlMatcher();
        if (!tokenChecker.TryMatch(expression.CurrentToken(), out url)) {
            throw new CssParseException2(expression.CurrentToken());
        }

        if (A_0.Count <= 1) {
            return new PlayDuringValue(expression.CurrentToken(), url);
        }

        nextToken = A_0[1];
        if (nextToken.GetTokenType() == LanvoDex.General.Paper.Css.Parser.TokenType.Important) {
            return new PlayDuringValue(expression.CurrentToken(), url);
        }

        ValueParser<PlayDuringValue.UrlAttributeType> parser3 = new ValueParser<PlayDuringValue.UrlAttributeType>();
        PlayDuringValue.UrlAttributeType attribute;
        if (parser3.TryMatch(nextToken, out attribute)) {
            return new PlayDuringValue(expression.CurrentToken(), url, attribute);
        }

        throw new CssParseException2(nextToken);
    }

    protected override CssPropertyBase2<PlayDuringValue> CreateInstance() {
        return new PlayDuringProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static PlayDuringProperty CreateInitial() {
        PlayDuringProperty parser = new PlayDuringProperty(PlayDuringValue.GetDefault());
        return parser;
    }
}
