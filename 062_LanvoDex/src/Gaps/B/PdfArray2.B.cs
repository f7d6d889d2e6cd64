// The PDF array copy PdfArray2 (015) under the accessor names its callers use; each forwards to the indexer.
internal partial class PdfArray2
{
    internal IEnabledState akro(int index) { return this[index]; }
    internal IEnabledState GetItem(int index) { return this[index]; }
    internal IEnabledState GetElement(int index) { return this[index]; }
    internal IEnabledState ItemAt(int index) { return this[index]; }
}
