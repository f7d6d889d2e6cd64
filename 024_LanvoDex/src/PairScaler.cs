/// <summary>
/// Multiplies a color value's alpha by the stage factor and returns a new value under the same key.
/// </summary>
internal class PairScaler : ValueStage {
    public override ColorValue2 Apply(ColorValue2 value) {
        AlphaEditor editor = new AlphaEditor(value);
        // An alpha of 0.5 with a factor of 2 becomes 1.0.
        editor.SetAlpha(editor.GetAlpha() * GetFactor().GetValue());
        return new ColorValue2(value.GetKey(), editor.GetResult());
    }
    protected override ValueStage CreateStage() {
        return new PairScaler();
    }
    public PairScaler() {
    }
}
