/// <summary>
/// Replaces the HSL hue with the setting value itself, unscaled, and keeps the original alpha;
/// saturation and luminance carry over.
/// </summary>
internal class OpacityTransform : ColorTransform
{
    public override ArgbColor Transform(ArgbColor color)
    {
        HslColor _gdiBmp = new HslColor(color);

        _gdiBmp.SetHue(this.Settings().Value());

        return new ArgbColor(color.Alpha(), _gdiBmp.ToColor());
    }
    protected override ColorTransform Clone()
    {
        return new OpacityTransform();
    }
}
