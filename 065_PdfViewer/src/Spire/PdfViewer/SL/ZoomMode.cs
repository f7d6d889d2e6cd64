namespace Spire.PdfViewer.SL
{
    /// <summary>
    /// Determines the zoom level of the PDF view when a PDF document loaded.
    /// </summary>
    public enum ZoomMode
    {
        /// <summary>
        /// Zoom level is 100%
        /// </summary>
        Default,

        /// <summary>
        /// No fixed percentage is given here, unlike Default's 100%.
        /// </summary>
        FitPage,

        FitWidth
    }
}
