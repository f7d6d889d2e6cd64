/// <summary>
/// Inverts the red, green and blue channels of a color and keeps its alpha.
/// </summary>
internal class InvertTransform : ColorFilter
{
    /// <summary>
    /// Returns the inverted color.
    /// </summary>
    /// <param name="color">The source color.</param>
    /// <returns>The inverted color.</returns>
    public override Argb Invert(Argb color)
    {
        return new Argb(color.A, 255 - color.R, 255 - color.G, 255 - color.B);
    }

    /// <summary>
    /// Creates a new instance of this filter.
    /// </summary>
    /// <returns>The new filter.</returns>
    public override IFilter Clone()
    {
        return new InvertTransform();
    }
}
