// Written from its callers (PdfDocumentBase.ViewerPreferences, PdfCatalog): the viewer preferences
// of a document, written as the catalog's /ViewerPreferences dictionary.
namespace LanvoDex
{
    /// <summary>
    /// The preferences a viewer applies when it opens the document.
    /// </summary>
    public class PdfViewerPreferences : IPdfWrapper
    {
        private readonly PdfDictionary dictionary = new PdfDictionary();

        /// <summary>
        /// Makes the (empty) preferences of the catalog's document.
        /// </summary>
        internal PdfViewerPreferences(PdfCatalog catalog)
        {
        }

        PdfObject IPdfWrapper.Element
        {
            get { return dictionary; }
        }
    }
}
