namespace MellaRio
{
    /// <summary>
    /// Used to determine the vertical scale of sparkline.
    /// </summary>
    public enum SpartlineVerticalAxisType
    {
        /// <summary>
        /// Default. Axis row covers both negative and positive day values of the sparklines found in all groups. 
        /// </summary>
        Automatic = 0,
        /// <summary>
        /// Every sparkline in a group of data is displayed, select the vertical axis minimum value, the maximum value for the same group. 
        /// </summary>
        Same = 1,
        /// <summary>
        /// Enter the custom minimum and maximum vertical axis values.
        /// </summary>
        Custom = 2
    }
}
