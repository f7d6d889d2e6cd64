/// <summary>
/// Brightens or darkens each of red, green and blue by the amount, converting through CurveMath
/// before and after; alpha is kept.
/// </summary>
internal class BrightnessEffect : Effect {
    public BrightnessEffect() {
    }

    public BrightnessEffect(PixelBuffer A_0) {
        SetBuffer(A_0);
    }

    public override Color Apply(Color A_0) {
        int a = AdjustChannel(A_0.GetRed());
        int b = AdjustChannel(A_0.GetGreen());
        int c = AdjustChannel(A_0.GetBlue());
        return new Color(A_0.GetAlpha(), a, b, c);
    }

    private int AdjustChannel(int A_0) {
        double a = CurveMath.ToLinear(A_0);
        double b = GetAmount().GetValue();
        // A positive amount moves the value toward 1 (0.2 with 0.5 gives 0.6); a negative one
        // scales it toward 0 (0.6 with -0.5 gives 0.3).
        if (b > 0d) {
            a = a * b + (1d - b);
        } else {
            a *= 1d + b;
        }
        return CurveMath.FromLinear(a);
    }

    protected override Effect CreateNew() {
        return new BrightnessEffect();
    }
}
