namespace MellaRio
{
    /// <summary>
    /// Specifie the weight.
    /// </summary>
    public enum ChartLineWeightType
    {
        /// <summary>
        /// Hairline weight.
        /// </summary>
        Hairline    =   0xFFFF,
        /// <summary>
        /// Narrow weight.
        /// </summary>
        Narrow  =   0,
        /// <summary>
        /// Medium weight.
        /// </summary>
        Medium  =   1,
        /// <summary>
        /// Wide weight.
        /// </summary>
        Wide    =   2
    }
}
