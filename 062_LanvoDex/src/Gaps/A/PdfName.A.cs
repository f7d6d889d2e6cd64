// The name inequality under 062's call form sprិ.ᜀ(name, null) (ContentStream: a /Type or /Filter name present).
internal partial class PdfName
{
    internal static bool ᜀ(PdfName first, PdfName second)
    {
        return first != second;
    }
}
