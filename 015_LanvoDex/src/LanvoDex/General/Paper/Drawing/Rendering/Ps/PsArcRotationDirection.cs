namespace LanvoDex.General.Paper.Drawing.Rendering.Ps
{
    /// <summary>
    /// Specifies the direction in which to make the arc stroke.
    /// </summary>
    internal enum PsArcRotationDirection
    {
        /// <summary>
        /// Rotates the arc in clockwise direction.
        /// </summary>
        Clockwise,

        /// <summary>
        /// Rotates the arc in counterclockwise direction.
        /// </summary>
        Counterclockwise,

        /// <summary>
        /// Rotates the arc in direction in which it takes shortest path to find
        /// destination.
        /// </summary>
        Shortest
    }
}
