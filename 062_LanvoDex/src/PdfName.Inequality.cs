// The name inequality under 062's call form sprិ.ᜀ(name, null) (ContentStream: a /Type or /Filter name present).
internal partial class PdfName
{
    internal static bool ᜀ(PdfName first, PdfName second)
    {
        return first != second;
    }

    // 024's name (ByteTextParser.ParseContents: a font's /Encoding name compared with the Identity encodings) of the name's value.
    internal string aeee()
    {
        return GetValue();
    }
}
