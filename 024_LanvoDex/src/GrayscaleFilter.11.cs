/// <summary>
/// Turns each color gray with a weighted sum of red, green and blue, keeping alpha unchanged.
/// </summary>
internal class GrayscaleFilter : FilterBase
{
    public override BrushColor RenderColor(BrushColor color)
    {
        // The weights sum to 1, so gray never exceeds the largest channel.
        double value = 0.299 * color.R + 0.587 * color.G + 0.114 * color.B;
        // The cast truncates: 127.9 becomes 127.
        return new BrushColor(color.A, (int)value, (int)value, (int)value);
    }
    public override IPixelFilter Clone()
    {
        return new GrayscaleFilter();
    }
}
