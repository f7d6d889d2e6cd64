namespace LanvoDex.Graphics
{
    /// <summary>
    /// Specifies the type of color space.
    /// </summary>
    public enum PdfColorSpace
    {
        /// <summary>
        /// The order sets the values, so RGB is 0 and the default.
        /// </summary>
        RGB, // Red/Green/Blue
        CMYK,// Cyan/Magenta/Yellow/Black
        GrayScale,
        Indexed
    }
}
