/// <summary>
/// List of content types used in document structure.
/// </summary>
internal class ContentTypes
{
    #region Constants

    /// <summary>
    /// Registered content type for XML. See http://www.w3.org/TR/REC-xml/.
    /// </summary>
    public const string XmlContentType = "application/xml";

    /// <summary>
    /// Registered content type for relationship part.
    /// </summary>
    public const string RelationshipsContentType = "application/vnd.openxmlformats-package.relationships+xml";

    /// <summary>
    /// Registered content type for TIFF format part.
    /// </summary>
    public const string TiffImageType = "image/tiff";

    /// <summary>
    /// Registered content type for BMP format part.
    /// </summary>
    public const string BmpImageType = "image/bmp";

    /// <summary>
    /// Registered content type for PNG format part.
    /// </summary>
    public const string PngImageType = "image/png";

    /// <summary>
    /// Registered content type for GIF format part.
    /// </summary>
    public const string GifImageType = "image/gif";

    /// <summary>
    /// Registered content type for JPEG format part.
    /// </summary>
    public const string JpegImageType = "image/jpeg";

    /// <summary>
    /// Registered content type for Extended Meta File format part.
    /// </summary>
    public const string EmfImageType = "image/x-emf";

    /// <summary>
    /// Registered content type for Windows Meta File format part.
    /// </summary>
    public const string WmfImageType = "image/x-wmf";

    /// <summary>
    /// Registered content type for StarView Pixel Format part.
    /// </summary>
    public const string PczImageType = "image/x-pcz";

    /// <summary>
    /// Unregistered content type for XML Paper Specification (XPS) document part.
    /// </summary>
    public const string XpsDocumentType = "application/vnd.ms-xpsdocument";

    /// <summary>
    /// Registered content type for PDF format part.
    /// </summary>
    public const string PdfType = "application/pdf";

    public const string ObfuscatedFontType = "application/vnd.openxmlformats-officedocument.obfuscatedFont";

    #endregion
}
