namespace LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering
{
    /// <summary>
    /// Specefies the compression core of the PDF document.
    /// </summary>
    internal enum PdfCompressionCore
    {
        /// <summary>
        /// Indicates no compression is used.
        /// </summary>
        None,
        /// <summary>
        /// Indicates that Rle compression can be used.
        /// </summary>
        Rle,
        /// <summary>
        /// Indicates that Lzw compression can be used.
        /// </summary>
        Lzw,
        /// <summary>
        /// Indicates that Flate compression can be used.
        /// </summary>
        Flate
    }
}
