/// <summary>
/// Shifts each color's hue by half a turn by converting to HslColor and back.
/// </summary>
internal class RoundingFilter : IterativeFilter {
    public RoundingFilter() {
    }

    public override Color Apply(Color A_0) {
        HslColor a = new HslColor(A_0);
        double b = a.GetHue() + 0.5;
        // Wraps past 1: hue 0.7 becomes 1.2, then 0.2.
        if (b > 1d) {
            b--;
        }
        a.SetHue(b);
        return a.ToColor();
    }

    public override FilterFactoryBase CreateNew() {
        return new RoundingFilter();
    }
}
