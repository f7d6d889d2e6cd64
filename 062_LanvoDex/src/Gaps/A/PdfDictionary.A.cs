// SetProperty by PdfName key, as the page resources call it (PdfResources.AddFont/AddImage/AddTemplate...):
// the same as the string-key form, through the PdfName indexer.
internal partial class PdfDictionary
{
    internal void SetProperty(PdfName key, BrilaLioPrimitive primitive)
    {
        if (primitive == null)
        {
            m_items.Remove(key);
            return;
        }

        this[key] = primitive;
    }
}
