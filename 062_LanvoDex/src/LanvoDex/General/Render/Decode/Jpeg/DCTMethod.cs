namespace LanvoDex.General.Render.Decode.Jpeg
{
    /// <summary>
    /// Defines the methods used to apply discrete cosine transformations.
    /// </summary>
    internal enum DCTMethod
    {
        /// <summary>
        /// Use integer values for DCT. Slow but accurate.
        /// </summary>
        IntegerSlow,
        /// <summary>
        /// Use integer values for DCT. Faster but can give inaccurate results.
        /// </summary>
        IntegerFast,
        /// <summary>
        /// Use floating point values for DCT. Slow but accurate. Always performs
        /// the same.
        /// </summary>
        Float
    }
}
