namespace MellaRio
{
    /// <summary>
    /// Identifies direction type.
    /// </summary>
    public enum AxisTextDirectionType
    {
        /// <summary>
        /// Displayed according to context.
        /// </summary>
        Context,
        /// <summary>
        /// Displayed left to right.
        /// </summary>
        LeftToRight,
        /// <summary>
        /// Displayed right to left.
        /// </summary>
        RightToLeft
    }
}
