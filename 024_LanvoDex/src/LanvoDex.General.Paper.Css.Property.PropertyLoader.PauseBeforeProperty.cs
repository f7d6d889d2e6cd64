/// <summary>
/// Parses pause-before as a length from a CssExpressionParser built with the argument true, and
/// throws if that fails. There is no !important handling, and DefaultPauseBefore is 0 in Number
/// units.
/// </summary>
internal class PauseBeforeProperty : PropertyBase<CssValue2> {
    internal PauseBeforeProperty(CssToken name, System.Collections.Generic.IList<CssToken> tokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.PauseBefore, name, tokens) {
    }
    private PauseBeforeProperty() {
    }
    internal PauseBeforeProperty(CssValue2 value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.PauseBefore, value) {
    }
    internal override CssValue2 Parse(System.Collections.Generic.IList<CssToken> tokens) {
        // ReadImportant is not called, so the value token is taken without that step and no flag
        // is set.
        TokenReader reader = new TokenReader(NameToken(), tokens);
        // The parser is built with true here, while padding-right uses the parameterless
        // constructor.
        if (!new CssExpressionParser(true).TryParse(reader.ValueToken(), out var length))
        {
            throw new ParseException2(reader.ValueToken());
        }
        return new CssValue2(reader.ValueToken(), length);
    }
    protected override PropertyBase<CssValue2> CreateInstance() {
        return new PauseBeforeProperty();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static PauseBeforeProperty DefaultPauseBefore() {
        // The default is 0 in Number units, with an empty token since no source text exists.
        return new PauseBeforeProperty(new CssValue2(CssToken.Empty(), new CssLength(0f, LanvoDex.General.Paper.Css.Model.CssUnitType.Number)));
    }
}
