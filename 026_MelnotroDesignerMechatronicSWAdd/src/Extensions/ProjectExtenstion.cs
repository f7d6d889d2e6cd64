/*
 * Resolves a project's assembly document. The live session document found by ProjectAssemblyId is
 * preferred; otherwise a warning is logged and the cached ProjectAssembly is returned.
 */
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.SWAddIn.Design;
using SolidWorks.Interop.sldworks;

namespace Melnotro.Designer.Mechatronic.SWAddIn.Extensions
{
    public static class ProjectExtenstion
    {
        public static AssemblyDoc GetProjectAssembly(this DocumentProjectData projectdocdata)
        {
            var sessionDocument = SwHostingService.FindDocumentInSessionDocuments(projectdocdata.ProjectAssemblyId) as AssemblyDoc;
            if (sessionDocument == null)
            {
                MechatronicAddin.ErrorHandlingService.Logger.Warn(
                "Document " + "'" + projectdocdata.ProjectAssemblyId + "'" + " is not found in the session" + ", returning cached one"
                );
                // The as cast returns null if the cached object is not an AssemblyDoc.
                return projectdocdata.ProjectAssembly as AssemblyDoc;
            }
            return sessionDocument;
        }
    }
}
