/// <summary>
/// Multiplies the HSL luminance by the setting value, so 0.5 halves it, and rebuilds the color with
/// the original alpha.
/// </summary>
internal class LuminanceTransform : ColorTransform
{
    public override ArgbColor Transform(ArgbColor color)
    {
        HslColor _gdi_plus_bmp = new HslColor(color);
        _gdi_plus_bmp.SetLuminance(_gdi_plus_bmp.GetLuminance() * Settings().Value());
        return new ArgbColor(color.Alpha(), _gdi_plus_bmp.ToColor());
    }
    protected override ColorTransform Clone()
    {
        return new LuminanceTransform();
    }
}
