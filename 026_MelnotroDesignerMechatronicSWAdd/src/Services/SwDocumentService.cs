/*
 * Tracks which open assembly is the current project document and builds the project context for
 * it. SetCurrentDocument records the path and resolves a host assembly document that carries ECAD
 * project data. It disposes the previous context's document and fills a new DocumentProjectData
 * with design configuration and BOM part data, then passes the assembly's path to the project
 * service. CurrentDocumentGuid reads the managed GUID from that context. When there is no context,
 * it resolves the GUID lazily from the file's JSON descriptor or from the host document, and
 * caches it until the next SetCurrentDocument. RaiseCurrentDocumentChanged rebuilds the context
 * and then notifies the handlers added through NotifyCurrentDocumentChanged.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Runtime.InteropServices;
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Contracts.Utilities;
using Melnotro.Designer.Mechatronic.SolidSDK;
using Melnotro.Designer.Mechatronic.SWAddIn.Extensions;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace Melnotro.Designer.Mechatronic.SWAddIn.Services
{
    [Export(typeof(IDocumentService))]
    [Export(typeof(ISwDocumentService))]
    internal class SwDocumentService : DocumentService, ISwDocumentService
    {
        /// <summary>
        /// Imported through MEF; it receives the path of each project assembly that becomes
        /// current.
        /// </summary>
        [Import]
        private IProjectService projectService;

        /// <summary>
        /// Set from the project document in SetCurrentDocument and cleared when no project document
        /// is found.
        /// </summary>
        public string ActiveProjectManagedGuid { get ; set ; }
        /// <summary>
        /// Cache for CurrentDocumentGuid while there is no context. It is reset to Empty at the
        /// start of every SetCurrentDocument, so the lookup runs again for the new path.
        /// </summary>
        private Guid currentDocumentGuid = Guid.Empty;
        
        /// <summary>
        /// Only stored here; the hosting service's active-document handler checks it and returns
        /// early while it is true.
        /// </summary>
        public bool ActiveDocNotificationSuspended { get; set; }
        
        public override string CurrentDocumentPath
        {
            get
            {
                return curentDocumentPath;
            }
        }
        public override Guid CurrentDocumentGuid
        {
            get
            {
                // Without a context the GUID comes from the path. It stays Empty when the path is
                // null or empty, and it is looked up again only while the cache is still Empty.
                if (ActiveProjectContext == null)
                {
                    if (currentDocumentGuid == Guid.Empty)
                    {
                        if (!string.IsNullOrEmpty(CurrentDocumentPath))
                        {
                            //An attempt to get the GUID of a board that was just created.
                            if (File.Exists(CurrentDocumentPath))
                            {
                                // The whole file is read as a JSON descriptor. If that yields no
                                // descriptor, the cache stays Empty and the host fallback below is
                                // tried.
                                using (var file = File.OpenText(CurrentDocumentPath))
                                {
                                    var jsonReader = JsonConstants.CreateReader(file);
                                    var fileDesc = jsonReader.Get<MelnotroMechatronicFileDescriptor>();
                                    if (fileDesc != null)
                                    {
                                        currentDocumentGuid = fileDesc.ProjectGuid;
                                    }
                                }
                            }

                            // Pickle this guid back into path for later server communication
                            currentDocumentGuid = currentDocumentGuid.PickleIntoPath(curentDocumentPath);

                            //We could not obtain the GUID form the file yet.
                            if (currentDocumentGuid == Guid.Empty)
                            {
                                // Last resort: the GUID is taken from the host's current document
                                // when neither the file nor the path produced one.
                                currentDocumentGuid = SwMechatronicAddInUtilities.GetProjectGuidFormCurrentSwDocuemnt();
                            }
                        }
                    }
                    return currentDocumentGuid;
                }
                else
                {
                    var doc = ActiveProjectContext as DocumentProjectData;
                    // With a context, only its ManagedGuid string counts. A null string gives
                    // Guid.Empty; any other string is parsed by new Guid, which throws
                    // FormatException if it is not in a GUID format.
                    return doc?.ManagedGuid == null ? Guid.Empty : new Guid(doc.ManagedGuid);
                }
            }
        }           
        
        public void RaiseCurrentDocumentChanged(string SolidModelDocPath)
        {
            // The context is rebuilt before the event fires, so subscribers receive the new
            // DocumentProjectData, or null when the path is not a project assembly.
            SetCurrentDocument(SolidModelDocPath);
            CurrentDocumentChanged?.Invoke(this, ActiveProjectContext as DocumentProjectData);
        }

        public override void SetCurrentDocument(string path)
        {
            currentDocumentGuid = Guid.Empty;
            
            try
            {
                curentDocumentPath = path;

                // When the host common object is missing or being disposed, the old context and
                // its document are released and the host is not queried at all.
                if (SCommon == null || SCommon.IsDisposing || SCommon.UnsafeObject == null)
                {
                    if (this.ActiveProjectContext != null)
                    {
                        this.ActiveProjectContext.SolidActiveDoc?.Dispose();
                        this.ActiveProjectContext = null;
                    }

                    return;
                }

                ModelDoc2 current2DDoc = null;
                // A wrapped 3D document is preferred. Only when its underlying object is null is
                // the host's raw ActiveDoc used instead.
                SolidModelDoc current3DDoc = SolidModelDoc.UnsafeObject == null ? null : SolidModelDoc;
                bool isModelDoc2 = current3DDoc == null;
                if (isModelDoc2)
                {
                    current2DDoc = SCommon.UnsafeObject.ActiveDoc as ModelDoc2;
                }

                if (current3DDoc != null)
                {                
                    var path3d = current3DDoc.PathName;
                    // A 3D document without ECAD project data is dropped, and its path is used
                    // below to fetch the open document again as a plain ModelDoc2.
                    current3DDoc = ProjectUtilities.IsEcadDataProject(current3DDoc) ? current3DDoc : null;
                    isModelDoc2 = current3DDoc == null;
                    if (isModelDoc2)
                    {
                        //During a document creation there is the sequence of a new File - New... - Assembly. In such cases the current document is corrrupt.
                        //However we can test the file create stream on the new file.
                        current2DDoc = SCommon.UnsafeObject.GetOpenDocumentByName(path3d) as ModelDoc2;
                    }
                }

                if (isModelDoc2)
                {
                    current3DDoc?.Dispose();
                    current3DDoc = null;
                    // Only assemblies are wrapped and tested for project data; parts, drawings and
                    // a null document leave current3DDoc null.
                    if (current2DDoc != null && current2DDoc.GetType() == (int)swDocumentTypes_e.swDocASSEMBLY)
                    {
                        current3DDoc = new SolidModelDoc(current2DDoc);
                        if (!ProjectUtilities.IsEcadDataProject(current3DDoc))
                        {
                            current3DDoc.Dispose();
                            current3DDoc = null;
                        }
                    }
                }

            // No project assembly was found: the GUID and the context are cleared, and the old
            // context's document is disposed.
            if (current3DDoc == null)
            {
                // A context is cleared here when one is set or a project GUID was set.
                if (ActiveProjectManagedGuid != null || ActiveProjectContext != null)
                {
                    ActiveProjectManagedGuid = null;
                    ActiveProjectContext?.SolidActiveDoc?.Dispose();
                    ActiveProjectContext = null;
                }
            }
            else
            {
                // This function can be called sometimes more then once by respective events.
                // Therefore dispose previous ActiveProject resources before creating a new ActiveProject resources.
                if (this.ActiveProjectContext != null)
                {
                    this.ActiveProjectContext.SolidActiveDoc?.Dispose();
                }

                DocumentProjectData documentProjectData = new DocumentProjectData();
                // The new document's destroy and close notifications are routed to this service's
                // handlers before it is stored in the context.
                current3DDoc.OnDestroyNotify += New_MonitoredDoc_OnDestroyNotify;
                current3DDoc.OnCloseNotify += New_MonitoredDoc_OnCloseNotify;
                documentProjectData.SolidActiveDoc = current3DDoc;
                // This cast throws InvalidCastException if the hosting service is another
                // implementation; the catch below then leaves no context.
                SwHostingService swHostingService = (SwHostingService) this.HostingEnvironmentService;
                // Design data is loaded for the assembly that the hosting service reports and for
                // the name of the new document's active configuration.
                documentProjectData.SolidDesigndata = ProjectUtilities.GetDesigndataConfiguration(swHostingService.GetCurrentAssembly(), current3DDoc.GetActiveConfiguration().Name);
                documentProjectData.SupplierPartDataByBomitemId = ProjectUtilities.GetBomPartsDocum(swHostingService.GetCurrentAssembly());
                this.ActiveProjectContext = documentProjectData;
                this.ActiveProjectManagedGuid = ProjectUtilities.GetProjectManagedGuid(current3DDoc)?.ToString();
                // The managed GUID is copied into the context, because the CurrentDocumentGuid
                // getter now takes its context branch and reads only from there.
                this.ActiveProjectContext.ManagedGuid = this.ActiveProjectManagedGuid;
                this.currentDocumentGuid = Guid.Empty != this.CurrentDocumentGuid ? this.CurrentDocumentGuid : Guid.Empty;
                // The project service receives the assembly's own path, which can differ from the
                // path argument when the document was fetched again by name.
                projectService.SetCurrentDocument(ActiveProjectContext.SolidActiveDoc.PathName);
            }

            }
            catch
            {
                //Something failed during setting the current document. Use corrupt document as current documnet.
                if (this.ActiveProjectContext != null)
                {
                    // Any failure during resolution leaves no context; ActiveProjectManagedGuid is
                    // not reset on this path.
                    this.ActiveProjectContext.SolidActiveDoc?.Dispose();
                    this.ActiveProjectContext = null;
                }
            }
        }        

        /// <summary>
        /// Disposing the returned object removes the handler added above.
        /// </summary>
        public override IDisposable NotifyCurrentDocumentChanged(Action onChangedAction)
        {
            // The local function gives one delegate instance per call, so the returned disposable
            // removes exactly the handler this call added, and repeated calls add independent
            // handlers.
            void Handler(object sender, DocumentProjectData project) => onChangedAction();
            CurrentDocumentChanged += Handler;
            return new DisposableAction(() => CurrentDocumentChanged -= Handler);
        }

        public override IDisposable NotifyCurrentDocumentChanged(Action<DocumentProjectData> onChangedAction)
        {
            // Same pattern as the overload above, but the new context (or null) is passed through
            // to the action.
            void Handler(object sender, DocumentProjectData project) => onChangedAction(project);
            CurrentDocumentChanged += Handler;
            return new DisposableAction(() => CurrentDocumentChanged -= Handler);
        }
        
        public void SuspendActiveDocumentNotifications()
        {
            // Only sets the flag; events raised while it is set are skipped and are not replayed
            // on resume.
            ActiveDocNotificationSuspended = true;
        }

        public void ResumeActiveDocumentNotifications()
        {
            ActiveDocNotificationSuspended = false;
        }
    }
}
