/// <summary>
/// Adds 255 times Amount.Factor, rounded, to a color's B value; Clone returns a new instance.
/// </summary>
internal class BlueAdjustEffect : ColorEffect {
    public override Color Apply(Color A_0) {
        return new Color(A_0.A, A_0.R, A_0.B + ColorMath.Round(255d * Amount.Factor), A_0.G);
    }
    protected override ColorEffect Clone() {
        return new BlueAdjustEffect();
    }
}
