/// <summary>
/// Replaces a color's hue with the reference color's hue through an HSL round trip, keeping the
/// original alpha, and creates fresh instances of itself.
/// </summary>
internal class HueReplaceTransform : ColorTransform
{
    public override Color Replace(Color color)
    {
        HslColor hslColor = new HslColor(color);
        hslColor.SetHue(base.GetReference().GetHue());
        return new Color(color.GetAlpha(), hslColor.ToRgb());
    }

    protected override ColorTransform CreateInstance()
    {
        return new HueReplaceTransform();
    }
}
