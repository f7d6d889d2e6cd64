namespace LanvoDex.General.Paper.Drawing.Rendering.Ps
{
    /// <summary>
    /// Specifies the direction of arc movement.
    /// </summary>
    internal enum PsArcRotationDirection
    {
        /// <summary>
        /// Arc is moving clockwise.
        /// </summary>
        Clockwise,
        /// <summary>
        /// Arc is moving counterclockwise.
        /// </summary>
        Counterclockwise,
        /// <summary>
        /// Arc is moving in the shortest direction.
        /// </summary>
        Shortest
    }
}
