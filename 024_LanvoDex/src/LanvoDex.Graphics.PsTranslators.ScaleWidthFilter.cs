/// <summary>
/// Color filter that multiplies the first component by jdz().aiyk() through AngleMath.ajrk and
/// copies the rest from A_0; cloning returns a new instance.
/// </summary>
internal class ScaleWidthFilter : ShadowEffectBase {
    public override ColorValue __n4e07408562bedb8b60ce05c1(ColorValue A_0) {
        return new ColorValue(AngleMath.ajrk(A_0.abhh() * this.jdz().aiyk()), A_0);
    }
    protected override ShadowEffectBase __n4e07408562bedb8b60ce05c1() {
        return new ScaleWidthFilter();
    }
}
