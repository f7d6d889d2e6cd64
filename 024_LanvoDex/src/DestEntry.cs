/// <summary>
/// Rebuilds a color with its third component replaced by a scaled value, and creates fresh
/// instances of itself.
/// </summary>
internal class DestEntry : ColorBase {
    public override ColorValue2 __n4e07408562bedb8b60ce05c1(ColorValue2 A_0) {
        // The other three components pass through unchanged; ild().aifa() is multiplied by 255, so
        // 0.5 becomes 127.5 before aixz.
        return new ColorValue2(A_0.aaoa(), A_0.aaob(), ByteConverter.aixz(255d * ild().aifa()), A_0.aaod());
    }
    protected override ColorBase __n4e07408562bedb8b60ce05c1() {
        return new DestEntry();
    }
    public DestEntry() {
    }
}
