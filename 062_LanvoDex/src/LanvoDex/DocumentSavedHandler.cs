// Written from its callers (PdfDocumentBase.DocumentSaved, the signature handler): the handler
// called after the document was written, with the writer it was written to.
namespace LanvoDex
{
    internal delegate void DocumentSavedHandler(object sender, ElementEventArgs args);
}
