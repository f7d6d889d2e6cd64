/// <summary>
/// Parses column-count by reading past any !important marker with TokenReader and wrapping the
/// remaining value token unchecked in a CssValue2. DefaultColumnCount gives auto.
/// </summary>
internal class ColumnCountProperty : PropertyBase<CssValue2> {
    internal ColumnCountProperty(CssToken name, System.Collections.Generic.IList<CssToken> tokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.ColumnCount, name, tokens) {
    }
    internal ColumnCountProperty(CssValue2 value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.ColumnCount, value) {
    }
    private ColumnCountProperty() {
    }
    internal override CssValue2 Parse(System.Collections.Generic.IList<CssToken> tokens) {
        // ReadImportant runs before ValueToken so that the value token is looked up after the
        // reader has processed any importance marker.
        TokenReader reader = new TokenReader(NameToken(), tokens);
        reader.ReadImportant();
        return new CssValue2(reader.ValueToken());
    }
    protected override PropertyBase<CssValue2> CreateInstance() {
        return new ColumnCountProperty();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static ColumnCountProperty DefaultColumnCount() {
        return new ColumnCountProperty(CssValue2.Auto());
    }
}
