/*
 * Holds string constants that name content kinds: one for PDF, one for text and three image
 * variants.
 */
using System.Drawing.Imaging;
using System.Resources;

internal class ContentTypeNames
{
    public const string PdfKind = "PDF";
    public const string TextKind = "Text";
    public const string ImageBKind = "ImageB";
    public const string ImageCKind = "ImageC";
    public const string ImageIKind = "ImageI";
    public ContentTypeNames()
    {
    }
}
