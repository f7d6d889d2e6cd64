/// <summary>
/// Scales a color's alpha by the transform's opacity, leaving red, green and blue unchanged.
/// </summary>
internal class OpacityColorTransform : ColorTransform {
    public override ColorValue Transform(ColorValue color) {
        // The product of alpha and opacity is passed through ClampToByte before becoming the new
        // alpha.
        return new ColorValue(color.GetRed(), color.GetGreen(), color.GetBlue(), ColorConverter.ClampToByte(color.GetAlpha() * GetOpacity().GetValue()));
    }
    protected override ColorTransform Clone() {
        return new OpacityColorTransform();
    }
    public OpacityColorTransform() {
    }
}
