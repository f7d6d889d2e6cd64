// The raw file reader under the names the 015 LoadedDocument copy calls when it reads the header version
// (its readable copy ManagedPdfDocument.ReadHeaderVersion: reader.Seek(0L); reader.ReadToken()).
internal partial class PdfStreamReader
{
    internal void tlc(long position)
    {
        SetPosition(position);
    }

    internal string tle()
    {
        return ReadToken();
    }
}
