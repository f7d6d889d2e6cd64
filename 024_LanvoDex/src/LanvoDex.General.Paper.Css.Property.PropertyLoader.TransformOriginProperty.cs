/// <summary>
/// Parses transform-origin by handing the whole token list to the TransformOriginValue constructor.
/// No importance handling or validation happens in this class. DefaultTransformOrigin uses
/// TransformOriginValue.CreateDefault.
/// </summary>
internal class TransformOriginProperty : PropertyBase<TransformOriginValue> {
    internal TransformOriginProperty(CssToken name, System.Collections.Generic.IList<CssToken> tokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TransformOrigin, name, tokens) {
    }
    internal TransformOriginProperty(TransformOriginValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TransformOrigin, value) {
    }
    private TransformOriginProperty() {
    }
    internal override TransformOriginValue Parse(System.Collections.Generic.IList<CssToken> tokens) {
        // Every token, including any importance marker, goes straight to TransformOriginValue. Any
        // checking or error reporting is left to that constructor.
        return new TransformOriginValue(tokens);
    }
    protected override PropertyBase<TransformOriginValue> CreateInstance() {
        return new TransformOriginProperty();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static TransformOriginProperty DefaultTransformOrigin() {
        return new TransformOriginProperty(TransformOriginValue.CreateDefault());
    }
}
