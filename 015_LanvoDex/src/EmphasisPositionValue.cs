/// <summary>
/// Holds a pair of text-emphasis positions and can be built either from two parsed tokens or from
/// two enum values. Parsing and text output both use the registry's converter for
/// TextEmphasisPosition, so the same converter has to handle both directions.
/// </summary>
internal class EmphasisPositionValue : CssExpression {
    private LanvoDex.General.Paper.Css.Model.TextEmphasisPosition first;
    private LanvoDex.General.Paper.Css.Model.TextEmphasisPosition second;
    internal EmphasisPositionValue(Token firstToken, Token secondToken) : base(firstToken) {
        var enumParser = CssConverterRegistry.GetConverter<LanvoDex.General.Paper.Css.Model.TextEmphasisPosition>();
        // The tokens are checked in order, first then second. Each failure throws with the token
        // that failed, so a bad first token is reported even when the second is also bad.
        if (!enumParser.TryParse(firstToken, out first))
            throw new UnexpectedTokenException(firstToken);
        if (!enumParser.TryParse(secondToken, out second))
            throw new UnexpectedTokenException(secondToken);
    }
    /// <summary>
    /// This path does no parsing. It takes enum values directly and gives the base an empty token.
    /// </summary>
    internal EmphasisPositionValue(LanvoDex.General.Paper.Css.Model.TextEmphasisPosition firstPosition, LanvoDex.General.Paper.Css.Model.TextEmphasisPosition secondPosition) : base(Token.CreateEmpty()) {
        first = firstPosition;
        second = secondPosition;
    }
    [System.Runtime.CompilerServices.SpecialName]
    protected override string BuildText() {
        var a = CssConverterRegistry.GetConverter<LanvoDex.General.Paper.Css.Model.TextEmphasisPosition>();
        // Both positions are turned back into text with the converter and placed into a format
        // string, first then second.
        return string.Format(LanvoDex.Actions.PdfNamedAction.b("", 16), a.ToText(first), a.ToText(second));
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static EmphasisPositionValue Default() {
        // The default pair is Above followed by Right.
        return new EmphasisPositionValue(LanvoDex.General.Paper.Css.Model.TextEmphasisPosition.Above, LanvoDex.General.Paper.Css.Model.TextEmphasisPosition.Right);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public LanvoDex.General.Paper.Css.Model.TextEmphasisPosition FirstPosition() {
        return first;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public LanvoDex.General.Paper.Css.Model.TextEmphasisPosition SecondPosition() {
        return second;
    }
}
