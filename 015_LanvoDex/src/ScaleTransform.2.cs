/// <summary>
/// Multiplies a colour's saturation by the parameter through ToColorChannel, keeping hue, luminance
/// and alpha; for example, saturation 200 times 0.5 gives 100.
/// </summary>
internal class ScaleTransform : ColorTransform
{
    public override ColorValue Apply(ColorValue sourceTransform)
    {
        return new ColorValue(sourceTransform.GetHue(), MathUtil.ToColorChannel(sourceTransform.GetSaturation() * GetParameter().GetValue()),
            sourceTransform.GetLuminance(), sourceTransform.GetAlpha());
    }

    protected override ColorTransform CreateInstance()
    {
        return new ScaleTransform();
    }
}
