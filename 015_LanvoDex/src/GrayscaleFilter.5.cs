/// <summary>
/// Grayscale filter - converts original color into it's grayscale value.
/// </summary>
internal class GrayscaleFilter : sprỺ
{
    /// <summary>
    /// Applies filter to one pixel.
    /// </summary>
    /// <param name="A_0">Color that must be filtered</param> 
    /// <returns>The filtered color</returns> 
    public override Color Apply(Color A_0)
    {
        // Y = 0.299 * R + 0.587 * G + 0.114 * B (according to ITU-Rec 601)

        double Y = 0.299 * A_0.ᜃ() + 0.587 * A_0.ᜆ() + 0.114 * A_0.ᜄ();
        return new Color(A_0.ᜁ(), (int)Y, (int)Y, (int)Y);
    }

    /// <summary>
    /// Creates an exact copy of this <see cref="GrayscaleFilter"/> object.
    /// </summary>
    /// <returns>Copy of object</returns>
    public override Filter Clone()
    {
        return new GrayscaleFilter();
    }
}
