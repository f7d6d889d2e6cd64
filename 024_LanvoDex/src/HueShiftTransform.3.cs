/// <summary>
/// Shifts a color's hue by adding the reference color's hue in HSL space, then converts back to RGB
/// while keeping the original alpha.
/// </summary>
internal class HueShiftTransform : ColorTransform
{
    public override Color Advance(Color color)
    {
        HslColor hslColor = new HslColor(color);
        hslColor.SetHue(hslColor.GetHue() + base.GetReference().GetHue());
        return new Color(color.GetAlpha(), hslColor.ToRgb());
    }

    protected override ColorTransform CreateInstance()
    {
        return new HueShiftTransform();
    }
}
