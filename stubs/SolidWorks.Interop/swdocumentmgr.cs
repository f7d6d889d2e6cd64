// Stand-in for the SolidWorks interop namespace SolidWorks.Interop.swdocumentmgr (the Document Manager):
// the types the add-in calls. The Document Manager needs a licence key; this stand-in has no licence
// and its class factory refuses every key, so the add-in's no-Document-Manager paths run.
using System;

namespace SolidWorks.Interop.swdocumentmgr
{
    public enum SwDmDocumentType
    {
        swDmDocumentUnknown,
        swDmDocumentPart,
        swDmDocumentAssembly,
        swDmDocumentDrawing
    }

    public enum SwDmDocumentOpenError
    {
        swDmDocumentOpenErrorNone,
        swDmDocumentOpenErrorFail,
        swDmDocumentOpenErrorFileNotFound,
        swDmDocumentOpenErrorFileReadOnly,
        swDmDocumentOpenErrorFutureVersion,
        swDmDocumentOpenErrorNoLicense,
        swDmDocumentOpenErrorNonSW
    }

    public enum SwDmCustomInfoType
    {
        swDmCustomInfoUnknown,
        swDmCustomInfoText
    }

    public interface ISwDMDocument17
    {
        object GetCustomPropertyNames();

        string GetCustomProperty(string name, out SwDmCustomInfoType type);

        bool AddCustomProperty(string name, SwDmCustomInfoType type, string value);

        void SetCustomProperty(string name, string value);

        void CloseDoc();
    }

    public interface SwDMApplication
    {
        object GetDocument(string fullPathName, SwDmDocumentType docType, bool allowReadOnly, out SwDmDocumentOpenError result);
    }

    public interface SwDMClassFactory
    {
        object GetApplication(string licenseKey);
    }

    /// <summary>The class factory of the stand-in: no Document Manager licence is held, so no application is given out.</summary>
    public class SwDMClassFactoryStandIn : SwDMClassFactory
    {
        public object GetApplication(string licenseKey)
        {
            return null;
        }
    }
}
