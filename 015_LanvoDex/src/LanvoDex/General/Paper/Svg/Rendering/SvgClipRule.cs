namespace LanvoDex.General.Paper.Svg.Rendering
{
    /// <summary>
    /// Logical operation drawn on will be filled
    /// </summary>
    internal enum SvgClipRule
    {
        /// <summary>
        /// EvenOdd is 1. None is zero and is the default.
        /// </summary>
        None = 0,
        EvenOdd = 1
    }
}
