/// <summary>
/// Shifts the blue channel up by the amount times 255, rounded, keeping alpha, red and green; an
/// amount of 0.2 adds 51.
/// </summary>
internal class BlueOffsetTransform : AmountColorTransform {
    public override ColorValue Transform(ColorValue A_0) {
        return new ColorValue(A_0.GetAlpha(), A_0.GetRed(), A_0.GetGreen(), A_0.GetBlue() + MathUtil.Round(255.0 * base.GetAmount().GetValue()));
    }

    protected override AmountColorTransform CreateInstance() {
        return new BlueOffsetTransform();
    }
}
