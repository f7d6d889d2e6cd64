namespace MellaRio
{
    /// <summary>
    /// This enumerator specifies the objects for which you can specify a text link formula stored in the
    /// worksheet.
    /// </summary>
    public enum ObjectTextLinkType
    {
        /// <summary>
        /// Specifies that the text link formula is for a chart.
        /// </summary>
        Chart = 1,
        /// <summary>
        /// Specifies that the text link formula is for the y-axis of a chart.
        /// </summary>
        YAxis,

        /// <summary>
        ///  Specifies that the text link formula is for the x-axis of a chart.
        /// </summary>
        XAxis,

        /// <summary>
        /// Specifies that the text link formula is for the data labels of a chart.
        /// </summary>
        DataLabel = 4,

        /// <summary>
        /// Specifies that the text link formula is for the z-axis of a chart.
        /// </summary>
        ZAxis = 7,

        /// <summary>
        /// Specifies that the text link formula is for the display units of a chart.
        /// </summary>
        DisplayUnit = 12
    }
}
