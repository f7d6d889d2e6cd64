namespace LanvoDex.General.Render.Decode.Jpeg.Classic
{
    /// <summary>
    /// Defines the type of density.
    /// </summary>
    internal enum DensityUnit
    {
        /// <summary>
        /// Unknown.
        /// </summary>
        Unknown,
        /// <summary>
        /// Dots per inch.
        /// </summary>
        DotsInch,
        /// <summary>
        /// Dots per cm.
        /// </summary>
        DotsCm
    }
}
