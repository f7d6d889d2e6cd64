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
