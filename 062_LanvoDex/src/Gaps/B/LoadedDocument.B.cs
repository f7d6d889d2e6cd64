// The loaded document (015 copy) under the member names its callers use; lined up with the other copies
// (062 PdfLoadedDocument.IsLoaded, 024 LoadedDocument.*: IsSigned/SetSigned, GetPageTreeRoot).
using LanvoDex;

internal partial class LoadedDocument
{
    // Create an empty form when the document has none (PdfDocument.AllowCreateForm).
    private bool m_createForm;

    internal bool IsLoaded()
    {
        return m_createForm;
    }

    internal void IsLoaded(bool value)
    {
        m_createForm = value;
    }

    // The merge helpers ask whether the source document was made to carry a new form.
    internal bool IsInitialized()
    {
        return m_createForm;
    }

    // The AcroForm dictionary of the catalog (024 GetPageTreeRoot/GetPagesRoot copies).
    internal PdfDictionary GetCatalogDictionary()
    {
        return GetAcroFormDictionary();
    }
}

// The document's setters under the one overloaded name the 015 copy calls (jan): its readable copies
// (ManagedPdfDocument, SecuredPdfDocument, 024 LoadedDocument.2) call SetObjects(new object table),
// SetCrossTable, SetCatalog, set the security after decryption, and raise DocumentSaved with the writer.
internal partial class LoadedDocument
{
    private void jan(PdfObjectTable objects)
    {
        SetObjects(objects);
    }

    private void jan(PdfCrossTable crossTable)
    {
        SetCrossTable(crossTable);
    }

    private void jan(PdfCatalog catalog)
    {
        SetCatalog(catalog);
    }

    private void jan(LanvoDex.Security.PdfSecurity security)
    {
        SetSecurity(security);
    }

    private void jan(ElementEventArgs saved)
    {
        OnDocumentSaved(saved);
    }
}
