/// <summary>
/// Returns a copy of the input color whose ycd() value is offset by 255 times iaa().afbr(), and
/// creates fresh adjusters.
/// </summary>
internal class ColorAdjuster : ColorFilter2 {
    public override ColorValue __n5feceb66ffc86f38d952786c(ColorValue A_0) {
        return new ColorValue(A_0.ycd() + MathUtil.afuc(255.0d * iaa().afbr()), A_0);
    }
    protected override ColorFilter2 __n5feceb66ffc86f38d952786c() {
        // Each call returns a new instance rather than sharing this one.
        return new ColorAdjuster();
    }
}
