/// <summary>
/// Converts a color to HSL, adds the parameter value to its lightness, and converts it back to RGB
/// while keeping the original alpha.
/// </summary>
internal class OffsetTransform : ColorTransformBase
{
    public override ArgbColor Apply(ArgbColor color)
    {
        HslColor hsl = new HslColor(color);
        hsl.SetLightness(hsl.Lightness() + Parameter().Value());
        return new ArgbColor(color.Alpha(), hsl.ToRgb());
    }

    protected override ColorTransformBase CloneTransform()
    {
        return new OffsetTransform();
    }
}
