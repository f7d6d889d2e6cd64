namespace LanvoDex.Widget
{
    #region PdfFormDataStandard
    /// <summary>
    /// Whether to export data in XML or Forms Data Format (FDF)
    /// </summary>
    public enum DataFormat
    {
        /// <summary>
        /// Default
        /// </summary>
        Xml = 0,

        /// <summary>
        /// FDF
        /// </summary>
        Fdf = 1,

        /// <summary>
        /// XFdf
        /// </summary>
        XFdf = 2
    }
    #endregion
}
