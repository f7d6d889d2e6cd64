namespace LanvoDex.General.Render.Decode.Jpeg
{
    /// <summary>
    /// Defines the color space.
    /// </summary>
    internal enum Colorspace
    {
        /// <summary>
        /// Unknown color space.
        /// </summary>
        Unknown,
        /// <summary>
        /// Grayscale image.
        /// </summary>
        Grayscale,
        /// <summary>
        /// RGB color image.
        /// </summary>
        RGB,
        /// <summary>
        /// YCbCr color image.
        /// </summary>
        YCbCr,
        /// <summary>
        /// Subtractive CMYK image.
        /// </summary>
        CMYK,
        /// <summary>
        /// Photo YCC image.
        /// </summary>
        YCCK
    }
}
