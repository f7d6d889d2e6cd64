/// <summary>
/// Rotates a color's hue by Angle. Apply turns degrees into a fraction of a full turn (90° gives
/// 0.25), shifts it through Deflater and keeps the original alpha; CreateCopy copies Angle.
/// </summary>
internal class HueColorSpace : ColorFilter
{
    private AngleValue angle;

    public AngleValue Angle
    {
        get { return angle; }
        set { angle = value; }
    }

    public override ColorValue Apply(ColorValue color)
    {
        Deflater converter = new Deflater(color);
        converter.ShiftHue(Angle.ToDegrees() / 360d);
        return new ColorValue(color.GetAlpha(), converter.ToColor());
    }

    public override ColorCopy CreateCopy()
    {
        HueColorSpace copy = new HueColorSpace();
        copy.Angle = Angle;
        return copy;
    }

    public HueColorSpace()
    {
    }
}
