namespace Spire.PdfViewer.SL
{

    /// <summary>
    /// Specifies the page layout of the Silverlight PDF viewer object when a PDF file is loaded
    /// </summary>
    public enum PageLayoutMode
    {
        /// <summary>
        /// Display pages continuously in one column
        /// </summary>
        SinglePageContinuous,

        /// <summary>
        /// Display one page at a time
        /// </summary>
        SinglePageDiscontinuous,
        
        /// <summary>
        /// Display pages continuously in two columns.
        /// </summary>
        TwoPageContinuous,

        /// <summary>
        /// Display two pages at a time
        /// </summary>        
        TwoPageDiscontinuous
    }
}
