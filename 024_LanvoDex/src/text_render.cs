/// <summary>
/// Two per-color filters: one multiplies the third component by the parameter's value and clamps
/// it, keeping the other components; the other adds 0.5 to a channel value and wraps it.
/// </summary>
internal class ScaleProcessor : ParameterizedFilter {
    public override ColorValue Apply(ColorValue A_0) {
        return new ColorValue(A_0.GetFirstComponent(), A_0.GetSecondComponent(), ColorMath.Clamp(A_0.GetThirdComponent() * GetParameter().GetValue()), A_0.GetFourthComponent());
    }
    protected override ParameterizedFilter Clone() {
        return new ScaleProcessor();
    }
}

internal class RoundingProcessor : ImageFilter {
    public override ColorValue Apply(ColorValue A_0) {
        ColorChannel obj = new ColorChannel(A_0);
        double num = obj.GetValue() + 0.5;
        // Whole units are subtracted until the value is at most 1.0, so 0.7 becomes 1.2 then 0.2,
        // while 0.5 gives exactly 1.0 and stays.
        while (num > 1.0) {
            num -= 1.0;
        }
        obj.SetValue(num);
        return obj.ToColor();
    }
    public override Filter Clone() {
        return new RoundingProcessor();
    }
}
