/// <summary>
/// Replaces each color with a gray whose three channels equal the 0.299/0.587/0.114-weighted
/// channel sum, truncated, keeping alpha.
/// </summary>
internal class GrayscaleFilter : ColorTransform
{
    public override ArgbColor Apply(ArgbColor color)
    {
        double num = ((0.299 * color.Red()) + (0.587 * color.Green())) + (0.114 * color.Blue());
        return new ArgbColor(color.Alpha(), (int) num, (int) num, (int) num);
    }

    public override ImageTransform Clone()
    {
        return new GrayscaleFilter();
    }
}
