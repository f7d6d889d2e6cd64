/// <summary>
/// Brightness is scaled by the filter's parameter. CreateInstance always returns a fresh filter.
/// </summary>
internal class BrightnessFilter : ParameterizedColorFilter
{
    /// <summary>
    /// A transform that scales the brightness of a pixel by the parameter.
    /// </summary>
    /// <param name="color">A value of a pixel in the source image.</param>
    /// <returns>A transformed value.</returns>
    public override Color Apply(Color color)
    {
        HsvColor hsv = new HsvColor(color);
        // Scale the brightness by the parameter.
        hsv.SetBrightness(hsv.GetBrightness() * GetParameter().GetValue());
        // Alpha is taken from the source pixel, so only the color channels change.
        return new Color(color.GetAlpha(), hsv.ToColor());
    }

    /// <summary>
    /// Initializes a new instance of the BrightnessFilter class.
    /// </summary>
    /// <returns>A color transformation.</returns>
    protected override ParameterizedColorFilter CreateInstance()
    {
        return new BrightnessFilter();
    }
}
