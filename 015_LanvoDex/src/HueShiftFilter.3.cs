/// <summary>
/// Rotates a color's hue by a stored angle. The color is converted to HSL, the offset's degrees
/// divided by 360 are added to the hue (90 degrees adds 0.25), and the result keeps the original
/// alpha. Clone carries the offset over to the new filter.
/// </summary>
internal class HueShiftFilter : AdjustmentFilter
{
    [System.Runtime.CompilerServices.SpecialName]
    public Angle GetHueOffset()
    {
        return hueOffset;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetHueOffset(Angle A_0)
    {
        hueOffset = A_0;
    }

    public override Color ApplyHueShift(Color A_0)
    {
        HslColor a = new HslColor(A_0);
        a.SetHue(a.GetHue() + GetHueOffset().GetDegrees() / 360.0);
        return new Color(A_0.GetAlpha(), a.ToColor());
    }

    public override Filter Clone()
    {
        HueShiftFilter obj = new HueShiftFilter();
        obj.SetHueOffset(GetHueOffset());
        return obj;
    }

    public HueShiftFilter()
    {
        hueOffset = new Angle();
    }
}
