// The catalog of a loaded document: every document copy builds it as new PdfCatalog(document,
// catalog dictionary) (ManagedPdfDocument, SecuredPdfDocument, LoadedDocument, 062 PdfDocumentImpementation).
internal partial class PdfCatalog
{
    internal PdfCatalog(LanvoDex.PdfDocumentBase document, PdfDictionary dictionary)
        : this(document.CrossTable, dictionary)
    {
    }
}

// The catalog setters under the names the 015 LoadedDocument copy calls (its readable copies:
// Catalog.SetAttachments / SetFormWidget (one overloaded name there), CreateNamesIfNone, Names).
internal partial class PdfCatalog
{
    internal void aawh(LanvoDex.Attachments.PdfAttachmentCollection attachments)
    {
        SetAttachments(attachments);
    }

    internal void aawh(LanvoDex.Widget.PdfFormWidget formWidget)
    {
        SetFormWidget(formWidget);
    }

    internal void aawq()
    {
        CreateNames();
    }

    internal DocumentNames aawk()
    {
        return GetNames();
    }
}

// The document the catalog belongs to (PdfDocumentInformation.XmpMetadata takes its information from it): the
// document of the catalog's cross table (024 copies: crossTable.Document).
internal partial class PdfCatalog
{
    internal LanvoDex.PdfDocumentBase GetDocument()
    {
        PdfCrossTable crossTable = this.GetCrossTable();
        return crossTable != null ? crossTable.GetDocument() : null;
    }
}
