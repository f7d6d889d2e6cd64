namespace LanvoDex.General.Paper.Svg.FilterEffects
{
    /// <summary>
    /// The type of color matrix changes
    /// </summary>
    internal enum MatrixColorType
    {
        /// <summary>
        /// The values are fixed explicitly for each kind of colour matrix operation.
        /// </summary>
        MATRIX = 0,
        SATURATE = 1,
        HUE_ROTATE = 2,
        LUMINANCE_TO_ALPHA = 3
    }
}
