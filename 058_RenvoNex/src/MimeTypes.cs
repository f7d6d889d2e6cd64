/// <summary>
/// Groups MIME type strings as constants in nested classes by category: application, image and
/// text. The outer class and each nested class have only a private constructor, so none of them can
/// be instantiated. The constants are read through the class names, for example
/// MimeTypes.ImageTypes.Png.
/// </summary>
internal sealed class MimeTypes
{
    // Methods
    private MimeTypes()
    {
    }

    // Nested Types
    internal sealed class ApplicationTypes
    {
        // Fields
        public const string OctetStream = "application/octet-stream";
        public const string Pdf = "application/pdf";
        public const string Rtf = "application/rtf";
        public const string Soap = "application/soap+xml";
        public const string Zip = "application/zip";

        // Methods
        private ApplicationTypes()
        {
        }
    }

    /// <summary>
    /// Each constant here and in TextTypes is a type/subtype string whose top-level type matches
    /// the class.
    /// </summary>
    internal sealed class ImageTypes
    {
        // Fields
        public const string Gif = "image/gif";
        public const string Jpeg = "image/jpeg";
        public const string Tiff = "image/tiff";
        public const string Png = "image/png";
        public const string Bmp = "image/bmp";

        // Methods
        private ImageTypes()
        {
        }
    }

    internal sealed class TextTypes
    {
        // Fields
        public const string Html = "text/html";
        public const string Plain = "text/plain";
        public const string RichText = "text/richtext";
        public const string Xml = "text/xml";

        // Methods
        private TextTypes()
        {
        }
    }
}
