/// <summary>
/// Multiplies the third component by the filter parameter's value and clamps it, keeping the other
/// three components unchanged.
/// </summary>
internal class ScaleFilter : FilterBase {
    public override ColorValue Process(ColorValue value) {
        return new ColorValue(value.GetFirst(), value.GetSecond(), MathUtil.Clamp(value.GetThird() * GetParameter().GetValue()), value.GetFourth());
    }

    protected override FilterBase Clone() {
        return new ScaleFilter();
    }
}
