/// <summary>
/// Adds 255 times the factor from hzi().aezq(), passed through MathHelper.afsb, to the input's
/// xyz() component and keeps the other three components unchanged.
/// </summary>
internal class AlphaOffsetEffect : ColorEffect {
    public override ColorValue __n4e07408562bedb8b60ce05c1(ColorValue A_0) {
        return new ColorValue(A_0.xyw(), A_0.xyx(), A_0.xyy(), A_0.xyz() + MathHelper.afsb(255*hzi().aezq()));
    }

    protected override ColorEffect __n4e07408562bedb8b60ce05c1() {
        return new AlphaOffsetEffect();
    }
}
