/// <summary>
/// Color filter that maps a color to gray with weights 0.299, 0.587 and 0.114, keeping alpha. For
/// example, red 255 alone gives 76.245, which truncates to 76.
/// </summary>
internal class GrayscaleFilter : ColorFilter
{
    public override ArgbColor ToGrayscale(ArgbColor color)
    {
        double gray = 0.299 * color.GetRed() + 0.587 * color.GetGreen() + 0.114 * color.GetBlue();
        return new ArgbColor(color.GetAlpha(), (int)gray, (int)gray, (int)gray);
    }

    public override ColorCopy Create()
    {
        return new GrayscaleFilter();
    }

    public GrayscaleFilter() : base()
    {
    }
}
