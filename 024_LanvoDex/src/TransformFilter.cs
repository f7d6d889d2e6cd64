/// <summary>
/// Shifts the hue of a color.
/// </summary>
internal class TransformFilter : CloneBase
{
    /// <summary>
    /// Converts the color to hue form, adds the hue offset from the settings, and rebuilds the
    /// color while keeping its original alpha.
    /// </summary>
    public override Color2 Transform(Color2 color)
    {
        ColorHue hue = new ColorHue(color);
        hue.SetHue(hue.GetHue() + GetSettings().GetHueOffset());
        return new Color2(color.GetAlpha(), hue.ToRgb());
    }

    /// <summary>
    /// Supplies a fresh TransformFilter for the base class cloning.
    /// </summary>
    protected override CloneBase CreateClone()
    {
        return new TransformFilter();
    }

    public TransformFilter()
    {
    }
}
