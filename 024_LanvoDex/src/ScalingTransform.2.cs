/// <summary>
/// Multiplies a color's alpha by the operand's factor and clamps the product, keeping red, green
/// and blue as they are.
/// </summary>
internal class ScalingTransform : ActionBase2 {
    public override ColorValue Apply(ColorValue color) {
        return new ColorValue(color.GetRed(), color.GetGreen(), color.GetBlue(), MathHelper2.Clamp(color.GetAlpha() * GetOperand().GetFactor()));
    }
    protected override ActionBase2 CreateInstance() {
        return new ScalingTransform();
    }
    public ScalingTransform() {
    }
}
