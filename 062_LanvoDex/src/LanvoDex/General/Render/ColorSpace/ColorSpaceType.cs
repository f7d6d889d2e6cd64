namespace LanvoDex.General.Render.ColorSpace
{
    /// <summary>
    /// Represents the type of the color space.
    /// </summary>
    public enum ColorSpaceType
    {
        /// <summary>
        /// Uniform gray scale color space
        /// </summary>
        Gray,
        /// <summary>
        /// RGB (Red, Green, Blue) color space
        /// </summary>
        RGB,
        /// <summary>
        /// CMYK (Cyan, Magenta, Yellow, Black) color space
        /// </summary>
        CMYK,
        /// <summary>
        /// Separation color space
        /// </summary>
        Separation,
        /// <summary>
        /// Pattern color space
        /// </summary>
        Pattern,
        /// <summary>
        /// Lab (lightness, four unique colors) color space
        /// </summary>
        Lab,
        /// <summary>
        /// Unsupported color space type
        /// </summary>
        Unsupported
    }
}
