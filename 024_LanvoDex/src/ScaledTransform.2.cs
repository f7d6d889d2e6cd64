/// <summary>
/// Multiplies a colour's saturation by Amount and clamps the result, keeping hue, luminance and
/// alpha unchanged. Clone returns a new instance built with no arguments.
/// </summary>
internal class ScaledTransform : TransformBase {
    public override ColorConverter Transform(ColorConverter color) { return new ColorConverter(color.Hue(), MathHelper.Clamp(color.Saturation() * Amount().Value()), color.Luminance(), color.Alpha()); }

    protected override TransformBase Clone() { return new ScaledTransform(); }
}
