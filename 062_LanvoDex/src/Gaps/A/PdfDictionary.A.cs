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

    // 024 PdfDictionary's tracked flag (the cross table packs only tracked dictionaries into object streams; the
    // encryption dictionary is set untracked): B's SetTracked stores it in the 015 copy's IsLocal.
    internal bool GetTracked()
    {
        return IsLocal;
    }
}
