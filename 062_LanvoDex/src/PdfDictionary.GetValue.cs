// The PDF dictionary (015 copy) under the one-argument GetValue its 024 callers use (the page renderer reads
// shading, resource and catalog entries with it, as its copies read them through the indexer).
internal partial class PdfDictionary
{
    internal IPdfPrimitive GetValue(string key)
    {
        return this[key];
    }

    // The canvas marks the page dictionary changed after placing a template's automatic fields (PdfCanvas.DrawTemplate).
    internal void MarkDirty()
    {
        MarkChanged();
    }
}
