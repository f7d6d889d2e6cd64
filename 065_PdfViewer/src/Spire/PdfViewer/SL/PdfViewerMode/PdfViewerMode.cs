namespace Spire.PdfViewer.SL.PdfViewerMode
{
    /// <summary>
    /// Specifies the mode of the Silverlight PDF viewer object
    /// </summary>
    public enum PdfViewerMode
    {
        /// <summary>
        /// In this mode, the PDF viewer displays multiple PDF pages in one 
        /// Silverlight viewer. Performance depends on the size of the PDF and 
        /// the number of pages displayed. (Recommended for small PDF documents)
        /// </summary>
        MultiPage,

        /// <summary>
        /// In this mode, the PDF viewer displays PDF pages one by one. 
        /// Performance is slower when navigating to a new page due to conversion time
        /// </summary>
        SinglePage,

        /// <summary>
        /// In this mode, the PDF viewer displays PDF pages one by one. 
        /// Performance is faster since it creates a page cache. Recommended for large PDF documents
        /// </summary>
        DynamicSet,

        /// <summary>
        /// In this mode, the PDF viewer dynamically switches between <see cref="MultiPage"/>, <see cref="SinglePage"/>, and <see cref="DynamicSet"/> mode based on the file size
        /// </summary>
        Auto
    }
}
