/*
 * Opens and activates a document for the duration of a using block, then closes it and reactivates
 * whichever document was active before. The constructor runs several checks. Each failed check
 * logs a warning and clears isActivate. When isActivate is false, neither the constructor nor
 * Dispose touches any document. The previously active path is captured before activation so
 * Dispose can return to it.
 */
namespace Melnotro.Designer.Mechatronic.SWAddIn.Design
{
    using System;
    using System.IO;

    public class SwDocumentActivator : IDisposable
    {
        private readonly string filePath;
        private readonly string initialDocPath;

        /// <summary>
        /// Gates both activation in the constructor and closing in Dispose.
        /// </summary>
        private readonly bool isActivate;

        public SwDocumentActivator(string filePath)
        {
            this.filePath = filePath;
            this.isActivate = true;

            if (string.IsNullOrEmpty(filePath))
            {
                MechatronicAddin.ErrorHandlingService.Logger.Warn("Parameter filePath is empty, no doc activation will be performed.");
                this.isActivate = false;
            }
            // File.Exists is false for a null or empty path, so an empty path logs this warning as
            // well as the previous one.
            if (!File.Exists(filePath))
            {
                MechatronicAddin.ErrorHandlingService.Logger.Warn("Doc file " + filePath + " does not exist, no doc activation will be performed");
                this.isActivate = false;
            }
            if (SwHostingService.SwHostApp == null)
            {
                MechatronicAddin.ErrorHandlingService.Logger.Warn("Cannot locate SwHostApp, no doc activation will be performed");
                this.isActivate = false;
            }
            if (SwHostingService.SwHostApp?.SolidActiveDoc == null)
            {
                MechatronicAddin.ErrorHandlingService.Logger.Warn("Cannot locate SolidActiveDoc, no doc activation will be performed");
                this.isActivate = false;
            }

            // Read before the target is activated; it is null or empty when no document is active,
            // and then Dispose skips reactivation.
            this.initialDocPath = SwHostingService.SwHostApp?.SolidActiveDoc?.PathName;

            if (string.IsNullOrEmpty(this.initialDocPath))
            {
                MechatronicAddin.ErrorHandlingService.Logger.Warn("Parameter initialDocPath is empty, no return to initial doc will be performed.");
            }

            if (this.isActivate)
            {
                // A document already loaded under this path is reused; only when none is found is
                // it opened before activation.
                var activeDocNotNull = (SwHostingService.SwHostApp?.DocumentByName(filePath)?.UnsafeObject as SolidWorks.Interop.sldworks.ModelDoc);
                if (activeDocNotNull == null)
                {
                    SwHostingService.SwHostApp?.OpenDoc(filePath, 1, 1, "");
                }
                SwHostingService.SwHostApp?.ActivateDoc(filePath, false);
            }
        }

        public void Dispose()
        {
            if (this.isActivate)
            {
                // The target is closed even if it was already open before this object was created.
                SwHostingService.SwHostApp.CloseDoc(this.filePath);
                if (!string.IsNullOrEmpty(this.initialDocPath))
                {
                    SwHostingService.SwHostApp?.ActivateDoc(this.initialDocPath, false);
                }
            }
        }
    }
}
