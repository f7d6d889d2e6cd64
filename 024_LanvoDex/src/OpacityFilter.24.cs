/// <summary>
/// Color filter that shifts each color's alpha by the filter amount scaled to the 0–255 range.
/// </summary>
internal class OpacityFilter : ColorFilter {
    public override Color Transform(Color A_0) {
        // Amount 0.2 gives 255 × 0.2 = 51, which is added to the source alpha.
        return new Color(A_0.GetRed(), A_0.GetAlpha() + MathHelper.Round(255.0 * GetAmount().GetValue()), A_0.GetGreen(), A_0.GetBlue());
    }
    protected override ColorFilter CreateNew() {
        return new OpacityFilter();
    }
    public OpacityFilter() {
    }
}
