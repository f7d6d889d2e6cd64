namespace LanvoDex.Graphics
{
    /// <summary>
    /// The documented order sets the values, so BackwardDiagonal is 0 and the default.
    /// </summary>
    public enum PdfLinearGradientMode
    {
        /// <summary>
        /// Shades from the upper right to the lower left with the start color at the upper right corner and the end color at the lower left corner.
        /// </summary>
        BackwardDiagonal,
        /// <summary>
        /// Shades from the upper left to the lower right with the start color at the upper left corner and the end color at the lower right corner.
        /// </summary>
        ForwardDiagonal,
        /// <summary>
        /// Shades from left to right with the start color at the left and the end color at the right.
        /// </summary>
        Horizontal,
        /// <summary>
        /// Shades from top to bottom with the start color at the top and the end color at the bottom.
        /// </summary>
        Vertical
    }
}
