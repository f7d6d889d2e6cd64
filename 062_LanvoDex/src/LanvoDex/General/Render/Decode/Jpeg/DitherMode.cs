namespace LanvoDex.General.Render.Decode.Jpeg
{
    /// <summary>
    /// Defines the dithering mode.
    /// </summary>
    internal enum DitherMode
    {
        /// <summary>
        /// No dithering.
        /// </summary>
        None,
        /// <summary>
        /// Dither with an ordered mode.
        /// </summary>
        Ordered,
        /// <summary>
        /// Perform Floyd-Steinberg dithering.
        /// </summary>
        FloydSteinberg
    }
}
