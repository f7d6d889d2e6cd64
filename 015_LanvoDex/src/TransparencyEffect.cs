/// <summary>
/// Multiplies the color's HSL saturation by hzi().aezq(), converts it back to RGB and keeps the
/// xyw() component unchanged.
/// </summary>
internal class TransparencyEffect : ColorEffect {
    public override ColorValue __n4e07408562bedb8b60ce05c1(ColorValue A_0) {
        var a = new HslColor(A_0);
        a.Saturation = a.Saturation*hzi().aezq();
        return new ColorValue(A_0.xyw(), a.ToRgb());
    }

    protected override ColorEffect __n4e07408562bedb8b60ce05c1() {
        return new TransparencyEffect();
    }
}
