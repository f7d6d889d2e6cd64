/// <summary>
/// Parses outline-offset by wrapping TokenReader's value token in a CssValue2 with no validation.
/// DefaultOutlineOffset gives CssValue2.Zero.
/// </summary>
internal class OutlineOffsetProperty : PropertyBase<CssValue2> {
    internal OutlineOffsetProperty(CssToken name, System.Collections.Generic.IList<CssToken> tokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.OutlineOffset, name, tokens) {
    }
    /// <summary>
    /// Private, so a pre-valued instance is available outside this class only through
    /// DefaultOutlineOffset.
    /// </summary>
    private OutlineOffsetProperty(CssValue2 value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.OutlineOffset, value) {
    }
    private OutlineOffsetProperty() {
    }
    internal override CssValue2 Parse(System.Collections.Generic.IList<CssToken> tokens) {
        // Unlike the margin and padding parsers, this one neither calls ReadImportant nor sets an
        // importance flag.
        TokenReader reader = new TokenReader(NameToken(), tokens);
        return new CssValue2(reader.ValueToken());
    }
    protected override PropertyBase<CssValue2> CreateInstance() {
        return new OutlineOffsetProperty();
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal static OutlineOffsetProperty DefaultOutlineOffset() {
        return new OutlineOffsetProperty(CssValue2.Zero());
    }
}
