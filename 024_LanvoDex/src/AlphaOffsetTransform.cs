/// <summary>
/// Returns a copy of the Amount with its first three components unchanged and 255 times the
/// ijp().agym() factor, passed through Arithmetic.ahra, added to the fourth.
/// </summary>
internal class AlphaOffsetTransform : ScalerBase {
    public override Amount __n4e07408562bedb8b60ce05c1(Amount value) {
        return new Amount(value.zou(), value.zov(), value.zow(), value.zox() + Arithmetic.ahra((double)byte.MaxValue * this.ijp().agym()));
    }
    protected override ScalerBase __n4e07408562bedb8b60ce05c1() {
        return new AlphaOffsetTransform();
    }
}
