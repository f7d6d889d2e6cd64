/// <summary>
/// Scales only the green channel by the parameter's value and clamps it to a byte, so 200 × 1.5
/// gives 255; alpha, red and blue pass through unchanged.
/// </summary>
internal class GreenModulationTransform : ColorTransformBase {
    public override GraphicsState Apply(GraphicsState color) {
        return new GraphicsState(color.GetAlpha(), color.GetRed(), ColorMath.ClampToByte(color.GetGreen() * GetParameter().GetValue()), color.GetBlue());
    }

    protected override ColorTransformBase CreateInstance() {
        return new GreenModulationTransform();
    }
}
