/// <summary>
/// Changes only a pixel's hue and keeps its alpha: the color goes through HslColor, whose hue is
/// set to the stored angle's degrees divided by 360, so 180 degrees becomes 0.5. Clone copies the
/// stored angle.
/// </summary>
internal class HueFilter : ColorTransform
{
    private Angle hue;

    public Angle GetHue()
    {
        return hue;
    }

    public void SetHue(Angle value)
    {
        hue = value;
    }

    public override Point2D Apply(Point2D point)
    {
        HslColor hslColor = new HslColor(point);
        hslColor.SetHue(GetHue().GetDegrees() / 360.0);
        return new Point2D(point.GetAlpha(), hslColor.ToColor());
    }

    public override Transform Clone()
    {
        HueFilter hueFilter = new HueFilter();
        hueFilter.SetHue(GetHue());
        return hueFilter;
    }
}
