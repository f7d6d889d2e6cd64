// PdfArray under the names the 015 LoadedDocument copy calls (its readable copies: Count, indexer).
internal partial class PdfArray
{
    internal int aavs()
    {
        return Count;
    }

    internal PdfObject aavr(int index)
    {
        return this[index];
    }
}
