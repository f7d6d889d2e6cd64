/// <summary>
/// Scales a color's alpha by the function's parameter value and clamps the product, while red,
/// green and blue pass through unchanged.
/// </summary>
internal class AlphaScaleFunction : ColorFunction {
    public override ArgbColor Scale(ArgbColor A_0) {
        return new ArgbColor(ColorConverter.Clamp(A_0.GetAlpha() * GetParameter().GetValue()), A_0.GetRed(), A_0.GetGreen(), A_0.GetBlue());
    }
    protected override ColorFunction Duplicate() {
        return new AlphaScaleFunction();
    }
    public AlphaScaleFunction() {
    }
}
