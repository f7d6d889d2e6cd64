// The names 015's copies give the members of the PDF writer interface (015 PdfWriter2 = 062 IPdfWriter,
// see RenamedTypes.Front.cs), lined up by 015 PdfContentWriter's explicit implementations: each forwards to
// the IPdfWriter member of the same shape.
internal static class IPdfWriterNames
{
    internal static long __n4e07408562bedb8b60ce05c1(this IPdfWriter writer)
    {
        return writer.Position;
    }

    internal static void __n4e07408562bedb8b60ce05c1(this IPdfWriter writer, long position)
    {
        writer.Seek(position);
    }

    internal static void __n4e07408562bedb8b60ce05c1(this IPdfWriter writer, LanvoDex.PdfDocumentBase document)
    {
        writer.SetDocument(document);
    }

    internal static void __n4e07408562bedb8b60ce05c1(this IPdfWriter writer, PdfObject value)
    {
        writer.WriteEncoded(value);
    }

    internal static void __n4e07408562bedb8b60ce05c1(this IPdfWriter writer, float value)
    {
        writer.WriteNumber(value);
    }

    internal static void __n4e07408562bedb8b60ce05c1(this IPdfWriter writer, string value)
    {
        writer.WriteName(value);
    }

    internal static void __n4e07408562bedb8b60ce05c1(this IPdfWriter writer, char[] value)
    {
        writer.WriteChars(value);
    }

    internal static void __n4e07408562bedb8b60ce05c1(this IPdfWriter writer, byte[] value)
    {
        writer.WriteBytes(value);
    }

    internal static void __n4b227777d4dd1fc61c6f884f(this IPdfWriter writer, long value)
    {
        writer.WriteInteger(value);
    }

    internal static LanvoDex.PdfDocumentBase __nef2d127de37b942baad06145(this IPdfWriter writer)
    {
        return writer.Document;
    }

    // 024's name of WriteName(string) (024 PdfNullValue.Attach writes its text through it).
    internal static void WriteString(this IPdfWriter writer, string value)
    {
        writer.WriteName(value);
    }
}
