internal class GrayscaleFilter : ColorFilter
{
    /// <summary>
    /// A transform that turns a pixel into its weighted gray value.
    /// </summary>
    /// <param name="color">A value of a pixel in the source image.</param>
    /// <returns>A transformed value.</returns>
    public override Color Apply(Color color)
    {
        // The weights sum to 1.0, so gray stays within the channel range. For example, red
        // (200,0,0) gives 59.8.
        double gray = 0.299 * color.GetRed() + 0.587 * color.GetGreen() + 0.114 * color.GetBlue();
        // The cast truncates toward zero rather than rounding, so 59.8 becomes 59.
        return new Color(color.GetAlpha(), (int)gray, (int)gray, (int)gray);
    }

    /// <summary>
    /// Initializes a new instance of the GrayscaleFilter class.
    /// </summary>
    /// <returns>A color transformation.</returns>
    public override PixelTransform CreateInstance()
    {
        return new GrayscaleFilter();
    }
}
