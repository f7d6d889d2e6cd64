/// <summary>
/// Darkens a color by converting red, green and blue to linear light, multiplying each by the
/// amount, clamping to 0–1 and converting back, with alpha kept. A product above 1 saturates at
/// full intensity.
/// </summary>
internal class ShadeTransform : AmountColorTransform {
    public ShadeTransform() {
    }

    public ShadeTransform(TransformAmount A_0) {
        SetAmount(A_0);
    }

    public override ColorValue Transform(ColorValue A_0) {
        var num = this.ApplyShade(A_0.GetRed());
        var num2 = this.ApplyShade(A_0.GetGreen());
        var num3 = this.ApplyShade(A_0.GetBlue());
        return new ColorValue(A_0.GetAlpha(), num, num2, num3);
    }

    private int ApplyShade(int A_0) {
        var value = LinearRgb.ToLinear(A_0);
        value *= base.GetAmount().GetValue();
        return LinearRgb.FromLinear(MathUtil.Clamp(value, 0.0, 1.0));
    }

    protected override AmountColorTransform CreateInstance() {
        return new ShadeTransform();
    }
}
