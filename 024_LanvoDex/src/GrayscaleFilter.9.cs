/// <summary>
/// Turns a color gray with a weighted red, green and blue sum, keeping alpha; Clone returns a new
/// instance, since the filter has no fields.
/// </summary>
internal class GrayscaleFilter : PixelFilterBase, IPixelFilter {
    public override ArgbColor Apply(ArgbColor color) {
        double gray = 0.299 * color.GetRed() + 0.587 * color.GetGreen() + 0.114 * color.GetBlue();
        // The int cast truncates, so a weighted sum of 127.9 becomes 127 in all three channels.
        return new ArgbColor(color.GetAlpha(), (int)gray, (int)gray, (int)gray);
    }
    public override IPixelFilter Clone() {
        return new GrayscaleFilter();
    }
    public GrayscaleFilter() {
    }
}
