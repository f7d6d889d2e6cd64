/// <summary>
/// Turns a pixel gray by weighting red 0.299, green 0.587 and blue 0.114 and truncating the sum
/// into all three channels, keeping alpha unchanged.
/// </summary>
internal class GrayscaleFilter : ColorTransform
{
    public override Point2D Apply(Point2D point)
    {
        double gray = 0.299 * point.GetRed() + 0.587 * point.GetGreen() + 0.114 * point.GetBlue();
        return new Point2D(point.GetAlpha(), (int)gray, (int)gray, (int)gray);
    }

    public override Transform Clone()
    {
        return new GrayscaleFilter();
    }
}
