/// <summary>
/// Replaces a colour's luminance with the parameter scaled by 255, for example 0.5 becomes 127.5
/// before ToColorChannel, keeping hue, saturation and alpha.
/// </summary>
internal class LuminanceTransform : ColorTransform
{
    public override ColorValue Apply(ColorValue sourceTransform)
    {
        return new ColorValue(sourceTransform.GetHue(), sourceTransform.GetSaturation(),
            MathUtil.ToColorChannel(255d * GetParameter().GetValue()), sourceTransform.GetAlpha());
    }

    protected override ColorTransform CreateInstance()
    {
        return new LuminanceTransform();
    }
}
