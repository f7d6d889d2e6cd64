namespace LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering
{
    /// <summary>
    /// Specifies the compression core of the images in the PDF document.
    /// </summary>
    internal enum PdfImageCompressionCore
    {
        /// <summary>
        /// Indicates no compression is used.
        /// </summary>
        None,
        /// <summary>
        /// Indicates that rle compression can be used.
        /// </summary>
        Rle,
        /// <summary>
        /// Indicates that lzw compression can be used.
        /// </summary>
        Lzw,
        /// <summary>
        /// Indicates that flate compression can be used.
        /// </summary>
        Flate,
        /// <summary>
        /// Indicates that jpeg compression can be used.
        /// </summary>
        Jpeg,
        /// <summary>
        /// Indicates that Ccitt3 compression can be used.
        /// </summary>
        Ccitt3,
        /// <summary>
        /// Indicates that Ccitt4 compression can be used.
        /// </summary>
        Ccitt4
    }
}
