namespace MellaRio
{
    /// <summary>
    /// The type of sparkline.
    /// </summary>
    public enum SparklineType
    {
        /// <summary>
        /// Stacked is 0, so it is the default value.
        /// </summary>
        Stacked = 0,
        Column = 1,
        Line = 2
    }
}
