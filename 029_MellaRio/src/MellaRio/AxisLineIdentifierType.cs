namespace MellaRio
{
    /// <summary>
    /// Specify the type of line for formatting.
    /// </summary>
    public enum AxisLineIdentifierType
    {
        /// <summary>
        /// Axis line itself.
        /// </summary>
        AxisLineItself,
        /// <summary>
        /// Major grid-line.
        /// </summary>
        MajorGridLine,
        /// <summary>
        /// Minor grid-line.
        /// </summary>
        MinorGridLine,
        /// <summary>
        /// Only for 3D charts.
        /// </summary>
        WallsOrFloor
    }
}
