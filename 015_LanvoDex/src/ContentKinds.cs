/// <summary>
/// Defines the string constants that name the PDF and text content kinds and three image content
/// kinds.
/// </summary>
internal class ContentKinds
{
    public const string PdfKind = "PDF";

    public const string TextKind = "Text";

    public const string BinaryImageKind = "ImageB";

    public const string ColorImageKind = "ImageC";

    public const string IndexedImageKind = "ImageI";

    public ContentKinds()
    {
    }
}
