// Members of PdfDocumentBase the loaded document (015 LoadedDocument) calls, from its readable copies:
// the security set after the encrypted file was opened, and DocumentSaved raised after writing.
namespace LanvoDex
{
    public abstract partial class PdfDocumentBase
    {
        // The loaded document overrides this to release its streams when collected (062 PdfLoadedDocument:
        // ~PdfLoadedDocument() { ReleaseResources(false); }); no copy of this base class holds the hook.
        ~PdfDocumentBase()
        {
            ReleaseResources();
        }

        protected virtual void ReleaseResources()
        {
        }

        internal void SetSecurity(LanvoDex.Security.PdfSecurity value)
        {
            security = value;
        }

        internal void OnDocumentSaved(ElementEventArgs args)
        {
            DocumentSavedHandler handler = documentSavedHandler;
            if (handler != null)
            {
                handler(this, args);
            }
        }
    }
}
