/// <summary>
/// grayscale color filter
/// </summary>
internal class ExGrayScaleBrush : Filter
{
    /// <summary>
    /// transform foreground to grayscale
    /// </summary>
    /// <param name="foreground">prototype foreground</param>
    /// <returns>transformed foreground</returns>
    public override Color ToGrayscale(Color foreground)
    {
        // Grayscale
        double g = (0.299) * foreground.GetRed() + (0.587) * foreground.GetGreen() + (0.114) * foreground.GetBlue();

        // Alpha passes through unchanged and the cast truncates, e.g. (100,150,200) gives
        // 29.9+88.05+22.8=140.75, stored as 140.
        return new Color(foreground.GetAlpha(), (int)g, (int)g, (int)g);
    }

    public override ImageFilter CreateCopy()
    {
        // The filter holds no state, so a new instance is a full copy.
        ExGrayScaleBrush result = new ExGrayScaleBrush();
        return result;
    }

    public ExGrayScaleBrush()
    {}
}
