/// <summary>
/// Rotates a colour's hue half a turn to its complement, wrapping above 1; for example, 0.75
/// becomes 1.25, then 0.25.
/// </summary>
internal class ComplementTransform : HueTransformBase {
    public override GraphicsState Apply(GraphicsState color) {
        HslColor hsl = new HslColor(color);
        double hue = hsl.GetHue() + 0.5;
        if (hue > 1) {
            hue--;
        }
        hsl.SetHue(hue);
        return hsl.ToColor();
    }

    public override ColorTransform CreateCopy() {
        return new ComplementTransform();
    }
}
