/// <summary>
/// Scales only the green channel by the amount and passes the product through ColorMath.ToByte;
/// alpha, red and blue are kept.
/// </summary>
internal class GreenScaleEffect : Effect {
    public GreenScaleEffect() {
    }

    public override Color Apply(Color A_0) {
        return new Color(A_0.GetAlpha(), A_0.GetRed(), ColorMath.ToByte(A_0.GetGreen() * GetAmount().GetValue
            ()), A_0.GetBlue());
    }

    protected override Effect CreateNew() {
        return new GreenScaleEffect();
    }
}
