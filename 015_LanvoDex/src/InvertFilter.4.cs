/// <summary>
/// Produces each color's negative while keeping its alpha, and Clone returns a fresh instance.
/// </summary>
internal class InvertFilter : PixelFilter {
    public override Color Invert(Color A_0) {
        // For example, red 200 becomes 55.
        return new Color(A_0.GetAlpha(), 255 - A_0.GetRed(), 255 - A_0.GetGreen(), 255 - A_0.GetBlue());
    }

    public override IFilterCopy Clone() {
        return new InvertFilter();
    }
}
