/*
 * Binds the Transform property type to PropertyBase2 with TransformValue as the value type. It
 * supplies the factory that builds a TransformValue from tokens, an empty instance for
 * CreateEmpty, and a default built from TransformValue.okl().
 */
using LanvoDex.General.Paper.Css.Parser;
internal class TransformDeclaration : PropertyBase2<TransformValue> {
    internal TransformDeclaration(CssToken name, System.Collections.Generic.IList<CssToken> tokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Transform, name, tokens) {
    }

    internal TransformDeclaration(TransformValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Transform, value) {
    }
    private TransformDeclaration() {
    }
    internal override TransformValue Create(System.Collections.Generic.IList<CssToken> tokens) {
        return new TransformValue(tokens);
    }
    protected override PropertyBase2<TransformValue> CreateEmpty() {
        return new TransformDeclaration();
    }
    public static TransformDeclaration CreateDefault() {
        return new TransformDeclaration(TransformValue.okl());
    }
}
