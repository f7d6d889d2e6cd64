/*
 * Connects the host CAD application to the add-in. Its handlers react to active-document changes,
 * idle ticks, file opens and host shutdown: they push the current path to the project service and
 * have the document service rebuild its project context. It registers the custom attribute
 * definitions, with their parameters, that tag board, hole, cutout, component, multi-region and
 * keepout features, and stores them in a static property. Static helpers run batch actions with
 * the UI and graphics updates switched off and then restored, and find open documents by path. The
 * static SwHostApp is shared by all members, and it is cleared when the host is destroyed or on
 * Dispose.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Forms;
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Contracts.Utilities;
using Melnotro.Designer.Mechatronic.SolidSDK;
using Melnotro.Designer.Mechatronic.SWAddIn.Extensions;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    [Export(typeof(ISwHostingService))]
    [Export(typeof(IHostingEnvironmentService))]
    internal partial class SwHostingService : ISwHostingService, ISettingsCallableHostingService
    {
        [Import]
        private IUiService uiService;

        [Import]
        private ISwDocumentService documentServiceSW;

        [Import]
        private IMeasurementUnitselneTra measurementUnitService;

        [Import]
        private IServerConnectionService serverConnectionService;

        [Import]
        private SwModificationObserver modificationObserver;

        [Import]
        private IProjectService projectService;

        /// <summary>
        /// Document count last seen by the active-document and idle handlers. The idle handler
        /// compares against it to detect documents that were closed without a new active document.
        /// </summary>
        private int docCount;

        /// <summary>
        /// Shared by every instance and static helper. It is set to null by the destroy handler and
        /// by Dispose, after which members that read it without a null check fail.
        /// </summary>
        public static SolidWorksApp SwHostApp { get; private set; }

        public static SwRegisteredAttributes RegisteredAttributes { get; private set; }

        /// <summary>
        /// Parameter names for the attribute definitions registered below; the same strings
        /// identify the values when they are read or written on features.
        /// </summary>
        public const string Parameter_BoardExtrusion_IncludesSolder = "MelnotroMechatronic_BoardIncludesSolder";

        public const string Parameter_CutoutExtrudedCutFeature_CutoutID = "MelnotroMechatronic_CutoutID";

        public const string Parameter_HoleExtrudedCutFeature_HoleID = "MelnotroMechatronic_HoleID";

        public const string Parameter_HoleExtrudedCutFeature_HoleIDs = "MelnotroMechatronic_HoleIDs";

        public const string Parameter_HoleExtrudedCutFeature_PlatedHoles = "MelnotroMechatronic_PlatedHoles";

        public const string Parameter_HoleExtrudedCutFeature_HolePlated = "MelnotroMechatronic_HolePlated";

        public const string Parameter_HoleExtrudedCutFeature_HoleAssociatedComponentDesignator = "MelnotroMechatronic_HoleAssociatedComponentDesignator";

        public const string Parameter_HoleExtrudedCutFeature_HoleIsRectangular = "MelnotroMechatronic_HoleIsRectangular";

        public const string Parameter_ComponentFeature_ComponentTypeId = "MelnotroMechatronic_ComponentTypeId";

        public const string Parameter_IsCavity = "MelnotroMechatronic_IsCavity";

        public const string Parameter_MultiRegionBoard_Region_Name = "MelnotroMechatronic_MultiRegionBoard_Region_Name";

        public const string Parameter_MultiRegionBoard_Region_IsFlex = "MelnotroMechatronic_MultiRegionBoard_Region_IsFlex";

        public const string Parameter_MultiRegionBoard_Region_LayerZBottom = "MelnotroMechatronic_MultiRegionBoard_Region_LayerZBottom";

        public const string Parameter_MultiRegionBoard_Region_LayerZTop = "MelnotroMechatronic_MultiRegionBoard_Region_LayerZTop";

        public const string Parameter_MultiRegionBoard_Region_IsLocked3d = "MelnotroMechatronic_MultiRegionBoard_Region_IsLocked3d";

        public const string Parameter_MultiRegionBoard_SheetMetalBendFoldIndex = "MelnotroMechatronic_SheetMetalBendFoldIndex";     

        /// <summary>
        /// Returns 0 to the host in every case. While notifications are suspended, the
        /// active-document change is ignored completely, and docCount is not updated either.
        /// </summary>
        private int On_ActiveDocChangeNotifyEventHandler()
        {
            using (new ScopesLogger(MechatronicAddin.ErrorHandlingService))
            {
                if (documentServiceSW.ActiveDocNotificationSuspended)
                {
                    return 0;
                }

                uiService.ExceptionBarrier(() =>
                {
                    // DocumentChanged
                    using (SolidModelDoc newDoc = SwHostApp?.SolidActiveDoc)
                    {
                        // The project service first receives the raw path. The document service
                        // rebuild that follows passes the assembly path again when the document is
                        // a project.
                        projectService?.SetCurrentDocument(newDoc?.PathName);

                        if (SwHostApp != null)
                        {
                            // Recording the count here keeps the idle handler from faking a second
                            // change for the same state.
                            docCount = SwHostApp.DocumentCount;
                        }

                        ((SwDocumentService)documentServiceSW)?.RaiseCurrentDocumentChanged(newDoc?.PathName);
                    }
                });
            }
            return 0;
        }

        private int On_IdleNotifyEventHandler()
        {
            // Unlike the active-document handler, this one does not check the suspension flag.
            if (SwHostApp == null || SwHostApp.IsDisposing)
            {
                return 0;
            }
            
            uiService.ExceptionBarrier(() =>
            {
                using (SolidModelDoc solidActiveDoc = SwHostApp?.SolidActiveDoc)
                {
                    // Fires when there is no active document and the count has changed, or
                    // whenever no documents are open. Example: docCount 2 and the user closes
                    // both, so the count is 0 and the reset runs. With the count at 0 it runs
                    // again on every idle tick.
                    if ((solidActiveDoc == null && docCount != SwHostApp?.DocumentCount) || SwHostApp?.DocumentCount == 0)
                    {
                        if (SwHostApp != null)
                        {
                            docCount = SwHostApp.DocumentCount;
                        }
                        
                        // fake a document change
                        documentServiceSW.ActiveProjectContext = null;
                        // The context is dropped without disposing its document, and the project
                        // service is cleared before the document service resolves the (usually
                        // null) path again.
                        projectService.SetCurrentDocument(null);
                        ((SwDocumentService)documentServiceSW).RaiseCurrentDocumentChanged(solidActiveDoc?.PathName);
                    }
                }
            });

            return 0;
        }

        private int On_FileOpenEventHandler(string fileName)
        {
            using (new ScopesLogger(MechatronicAddin.ErrorHandlingService))
            {
                uiService.ExceptionBarrier(() =>
                {
                    // A file open only updates the project service; the document service context
                    // is rebuilt later by the active-document change.
                    projectService.SetCurrentDocument(fileName);               
                });
                return 0;
            }
        }

        private int On_HostApp_DestroyNotify()
        {
            try
            {
                // The host wrapper is disposed and the static cleared. Failures are swallowed so
                // that host shutdown is not interrupted.
                SolidSDKDisposer.DisposeObj(SwHostApp, true);
                SwHostApp = null;
            }
            catch
            {
                // ignored
            }
            return 0;
        }

        private void ServerConnectionService_OnLoggedInHandler(object sender, ServerConnectionDataEventArgs e)
        {            
        }

        /// <summary>
        /// Each definition follows the same steps: define it, add each parameter with default 0 and
        /// per-configuration scope, register it, then store it. The holder is published to the
        /// static property only at the end, so RegisteredAttributes stays as it was if any step
        /// throws.
        /// </summary>
        private void RegisterAttributes()
        {
            var registeredAttributes = new SwRegisteredAttributes();

            // Board Extrusion attribute and Parameters
            var boardExtrusionFeatureAttributeDef = SwHostApp.DefineNewAttribute("MelnotroMechatronic_BoardExtrusionFeature");
            boardExtrusionFeatureAttributeDef.AddParameter(Parameter_BoardExtrusion_IncludesSolder, (int)swParamType_e.swParamTypeInteger, 0, (int)swThisSetOnly_e.swThisSetOnly_ThisConfigurationOnly);

            /* Register the attribute. The return value may be unused */
            boardExtrusionFeatureAttributeDef.Register();

            registeredAttributes.BoardExtrusionFeatureAttributeDef = boardExtrusionFeatureAttributeDef;

            var boardTopSideFaceAttributeDef = SwHostApp.DefineNewAttribute("MelnotroMechatronic_BoardTopSideFace");
            boardTopSideFaceAttributeDef.Register();

            registeredAttributes.BoardTopSideFaceAttributeDef = boardTopSideFaceAttributeDef;

            var boardBottomSideFaceAttributeDef = SwHostApp.DefineNewAttribute("MelnotroMechatronic_BoardBottomSideFace");
            boardBottomSideFaceAttributeDef.Register();

            registeredAttributes.BoardBottomSideFaceAttributeDef = boardBottomSideFaceAttributeDef;

            // Hole attribute and Parameters
            var holeExtrudedCutFeatureAttributeDef = SwHostApp.DefineNewAttribute("MelnotroMechatronic_HoleExtrudedCutFeature");
            holeExtrudedCutFeatureAttributeDef.AddParameter(Parameter_HoleExtrudedCutFeature_HoleID, (int)swParamType_e.swParamTypeInteger, 0, (int)swThisSetOnly_e.swThisSetOnly_ThisConfigurationOnly);
            holeExtrudedCutFeatureAttributeDef.AddParameter(Parameter_HoleExtrudedCutFeature_HoleIDs, (int)swParamType_e.swParamTypeInteger, 0, (int)swThisSetOnly_e.swThisSetOnly_ThisConfigurationOnly);
            holeExtrudedCutFeatureAttributeDef.AddParameter(Parameter_HoleExtrudedCutFeature_PlatedHoles, (int)swParamType_e.swParamTypeInteger, 0, (int)swThisSetOnly_e.swThisSetOnly_ThisConfigurationOnly);
            holeExtrudedCutFeatureAttributeDef.AddParameter(Parameter_IsCavity, (int)swParamType_e.swParamTypeInteger, 0, (int)swThisSetOnly_e.swThisSetOnly_ThisConfigurationOnly);
            holeExtrudedCutFeatureAttributeDef.AddParameter(Parameter_HoleExtrudedCutFeature_HolePlated, (int)swParamType_e.swParamTypeString, 0, (int)swThisSetOnly_e.swThisSetOnly_ThisConfigurationOnly);
            holeExtrudedCutFeatureAttributeDef.AddParameter(Parameter_HoleExtrudedCutFeature_HoleAssociatedComponentDesignator, (int)swParamType_e.swParamTypeInteger, 0, (int)swThisSetOnly_e.swThisSetOnly_ThisConfigurationOnly);
            holeExtrudedCutFeatureAttributeDef.AddParameter(Parameter_HoleExtrudedCutFeature_HoleIsRectangular, (int)swParamType_e.swParamTypeString, 0, (int)swThisSetOnly_e.swThisSetOnly_ThisConfigurationOnly);
            holeExtrudedCutFeatureAttributeDef.Register();

            registeredAttributes.HoleExtrudedCutFeatureAttributeDef = holeExtrudedCutFeatureAttributeDef;

            // Cutout attribute and Parameters
            var cutoutExtrudedCutFeatureAttributeDef = SwHostApp.DefineNewAttribute("MelnotroMechatronic_CutoutExtrudedCutFeature");
            cutoutExtrudedCutFeatureAttributeDef.AddParameter(Parameter_CutoutExtrudedCutFeature_CutoutID, (int)swParamType_e.swParamTypeInteger, 0, (int)swThisSetOnly_e.swThisSetOnly_ThisConfigurationOnly);

            cutoutExtrudedCutFeatureAttributeDef.Register();

            registeredAttributes.CutoutExtrudedCutFeatureAttributeDef = cutoutExtrudedCutFeatureAttributeDef;

            // Component attribute and Parameters
            var componentFeatureAttributeDef = SwHostApp.DefineNewAttribute("MelnotroMechatronic_ComponentFeature");
            componentFeatureAttributeDef.AddParameter(Parameter_ComponentFeature_ComponentTypeId, (int)swParamType_e.swParamTypeInteger, 0, (int)swThisSetOnly_e.swThisSetOnly_ThisConfigurationOnly);
            componentFeatureAttributeDef.Register();

            registeredAttributes.ComponentFeatureAttributeDef = componentFeatureAttributeDef;

            var multiRegionBoardOutlineSketchFeatureAttributeDef = SwHostApp.DefineNewAttribute("MelnotroMechatronic_MultiRegionBoardOutlineSketchFeature");
            multiRegionBoardOutlineSketchFeatureAttributeDef.Register();

            registeredAttributes.MultiRegionBoardOutlineSketchFeatureAttributeDef = multiRegionBoardOutlineSketchFeatureAttributeDef;

            var multiRegionBoardCutoutSketchFeatureAttributeDef = SwHostApp.DefineNewAttribute("MelnotroMechatronic_MultiRegionBoardCutoutSketchFeature");
            multiRegionBoardCutoutSketchFeatureAttributeDef.Register();

            registeredAttributes.MultiRegionBoardCutoutSketchFeatureAttributeDef = multiRegionBoardCutoutSketchFeatureAttributeDef;

            var multiRegionBoardRegionAttributeDef = SwHostApp.DefineNewAttribute("MelnotroMechatronic_MultiRegionBoardRegionAttributeDef");
            multiRegionBoardRegionAttributeDef.AddParameter(Parameter_MultiRegionBoard_Region_Name, (int)swParamType_e.swParamTypeInteger, 0, (int)swThisSetOnly_e.swThisSetOnly_ThisConfigurationOnly);
            multiRegionBoardRegionAttributeDef.AddParameter(Parameter_MultiRegionBoard_Region_IsFlex, (int)swParamType_e.swParamTypeString, 0, (int)swThisSetOnly_e.swThisSetOnly_ThisConfigurationOnly);
            multiRegionBoardRegionAttributeDef.AddParameter(Parameter_MultiRegionBoard_Region_LayerZBottom, (int)swParamType_e.swParamTypeString, 0, (int)swThisSetOnly_e.swThisSetOnly_ThisConfigurationOnly);
            multiRegionBoardRegionAttributeDef.AddParameter(Parameter_MultiRegionBoard_Region_LayerZTop, (int)swParamType_e.swParamTypeString, 0, (int)swThisSetOnly_e.swThisSetOnly_ThisConfigurationOnly);
            multiRegionBoardRegionAttributeDef.AddParameter(Parameter_MultiRegionBoard_Region_IsLocked3d, (int)swParamType_e.swParamTypeString, 0, (int)swThisSetOnly_e.swThisSetOnly_ThisConfigurationOnly);
            multiRegionBoardRegionAttributeDef.Register();

            registeredAttributes.MultiRegionBoardRegionAttributeDef = multiRegionBoardRegionAttributeDef;

            var multiRegionBoardSheetMetalBendAttributeDef = SwHostApp.DefineNewAttribute("MelnotroMechatronic_MultiRegionBoardSheetMetalBend");
            multiRegionBoardSheetMetalBendAttributeDef.AddParameter(Parameter_MultiRegionBoard_SheetMetalBendFoldIndex, (int)swParamType_e.swParamTypeString, 0, (int)swThisSetOnly_e.swThisSetOnly_ThisConfigurationOnly);
            multiRegionBoardSheetMetalBendAttributeDef.Register();

            registeredAttributes.MultiRegionBoardSheetMetalBendAttributeDef = multiRegionBoardSheetMetalBendAttributeDef;

            // The keepout definition uses literal parameter names instead of the constants above,
            // so readers of these values must use the same literals.
            var boardAreaAttributeDef = SwHostApp.DefineNewAttribute("MelnotroMechatronic_KeepoutAttributeDef");
            boardAreaAttributeDef.AddParameter("RestrictsCopper", (int)swParamType_e.swParamTypeInteger, 0, (int)swThisSetOnly_e.swThisSetOnly_ThisConfigurationOnly);
            boardAreaAttributeDef.AddParameter("RestrictsSMDPad", (int)swParamType_e.swParamTypeInteger, 0, (int)swThisSetOnly_e.swThisSetOnly_ThisConfigurationOnly);
            boardAreaAttributeDef.AddParameter("RestrictsTHPad", (int)swParamType_e.swParamTypeInteger, 0, (int)swThisSetOnly_e.swThisSetOnly_ThisConfigurationOnly);
            boardAreaAttributeDef.AddParameter("RestrictsTrack", (int)swParamType_e.swParamTypeInteger, 0, (int)swThisSetOnly_e.swThisSetOnly_ThisConfigurationOnly);
            boardAreaAttributeDef.AddParameter("RestrictsVia", (int)swParamType_e.swParamTypeInteger, 0, (int)swThisSetOnly_e.swThisSetOnly_ThisConfigurationOnly);
            boardAreaAttributeDef.AddParameter("Comment", (int)swParamType_e.swParamTypeInteger, 0, (int)swThisSetOnly_e.swThisSetOnly_ThisConfigurationOnly);
            boardAreaAttributeDef.AddParameter("Uid", (int)swParamType_e.swParamTypeInteger, 0, (int)swThisSetOnly_e.swThisSetOnly_ThisConfigurationOnly);
            boardAreaAttributeDef.Register();
          
            registeredAttributes.BoardAreaAttributeDef = boardAreaAttributeDef;

            RegisteredAttributes = registeredAttributes;
        }

        /// <summary>
        /// Delegates unchanged to ExecuteAction.
        /// </summary>
        public static void ExecuteWithoutSwGraphicsUpdate(Action action, ModelDoc2 modelDoc)
        {
            ExecuteAction(action, modelDoc);
        }

        public static void ExecuteAction(Action action, ModelDoc2 modelDoc)
        {
            // Every setting changed below is read first, so that the finally block can put it
            // back.
            var oldUserPreferenceDoubleValue = SwHostApp.GetUserPreferenceDoubleValue(38);
            var oldUserControlBackground = SwHostApp.UnsafeObject.UserControlBackground;
            var oldShowDialogForAccidentalFeatureSuppresion = SwHostApp.GetUserPreferenceToggle(249);
            var oldAutoRecoverSavedInSwDocumentOnClose = SwHostApp.GetUserPreferenceToggle(455);
            var oldVisible = SwHostApp.UnsafeObject.Visible;
            var oldEnableFeatureTreeWindow = modelDoc.FeatureManager.EnableFeatureTreeWindow;
            var oldEnableFeatureTree = modelDoc.FeatureManager.EnableFeatureTree;

            //Switch off Animation Delay
            SwHostApp.SetUserPreferenceDoubleValue((int)swUserPreferenceDoubleOption_e.swAnimationDelay, 0.0);
            SwHostApp.UnsafeObject.UserControlBackground = false;
            SwHostApp.SetUserPreferenceToggle((int)swUserPreferenceToggle_e.swUseUserControl, false);
            SwHostApp.SetUserPreferenceToggle((int)swUserPreferenceToggle_e.swAutoRecoverSavedInSWDocumentOnClose, true);
            SwHostApp.UnsafeObject.Visible = false;
            modelDoc.FeatureManager.EnableFeatureTreeWindow = false;
            modelDoc.FeatureManager.EnableFeatureTree = false;
            // Graphics updates are toggled only when the document has a view.
            // oldEnableGraphicsUpdate therefore holds a value exactly when modelView is non-null,
            // which the restore relies on.
            var modelView = (ModelView)modelDoc.GetFirstModelView();
            bool? oldEnableGraphicsUpdate = null;
            if (modelView != null)
            {
                oldEnableGraphicsUpdate = modelView.EnableGraphicsUpdate;
                modelView.EnableGraphicsUpdate = false;
            }
            try
            {
                action();
            }
            finally
            {
                //Restore user graphic settings.
                SwHostApp.SetUserPreferenceDoubleValue((int)swUserPreferenceDoubleOption_e.swAnimationDelay, oldUserPreferenceDoubleValue);
                SwHostApp.UnsafeObject.UserControlBackground = oldUserControlBackground;
                SwHostApp.SetUserPreferenceToggle((int)swUserPreferenceToggle_e.swUseUserControl, oldShowDialogForAccidentalFeatureSuppresion);
                SwHostApp.SetUserPreferenceToggle((int)swUserPreferenceToggle_e.swAutoRecoverSavedInSWDocumentOnClose, oldAutoRecoverSavedInSwDocumentOnClose);
                SwHostApp.UnsafeObject.Visible = oldVisible;
                modelDoc.FeatureManager.EnableFeatureTreeWindow = oldEnableFeatureTreeWindow;
                modelDoc.FeatureManager.EnableFeatureTree = oldEnableFeatureTree;
                if (modelView != null)
                {
                    modelView.EnableGraphicsUpdate = oldEnableGraphicsUpdate.Value;
                }
            }
        }

        public static ModelDoc2 FindDocumentInSessionDocuments(string documentPath)
        {
            // Full paths are compared case-insensitively and the first match is returned; null if
            // the host reports no documents or none matches.
            var data = (object[])SwHostApp.UnsafeObject.GetDocuments();
            if (data == null) return null;
            foreach (ModelDoc2 item in data)
            {
                if (item.GetPathName().Equals(documentPath, StringComparison.InvariantCultureIgnoreCase))
                {
                    return item;
                }
            }
            return null;
        }

        public bool SupportsApplication(HostingApplicationType applicationId)
        {
            return applicationId == HostingApplicationType.Solidworks;
        }

        /// <summary>
        /// Null unless a managed project GUID is set and the active document is an assembly. A
        /// non-assembly wrapper is disposed before returning null; the caller owns a returned
        /// wrapper.
        /// </summary>
        private SolidModelDoc CurrentAssemblyDoc()
        {
            if (string.IsNullOrEmpty(documentServiceSW.ActiveProjectManagedGuid))
            {
                return null;
            }

            var currentDoc = SwHostApp.SolidActiveDoc;
            if (currentDoc == null || !currentDoc.IsAssembly)
            {
                SolidSDKDisposer.DisposeObj(currentDoc, false);
                return null;
            }
            return currentDoc;
        }

        public AssemblyDoc GetCurrentAssembly()
        {
            if (SwHostApp == null)
            {
                return null;
            }

            // The context's assembly wins whenever a context exists; the active-document fallback
            // is used only without one.
            if (documentServiceSW.ActiveProjectContext != null)
            {
                return documentServiceSW.ActiveProjectContext.GetProjectAssembly();
            }

            // Note: The ActiveProjectContext is not always set when it needs to be (for example after actions that invoke the main plugin dialog).
            // Therefore use fallback: the active assembly document of an active project.
            return CurrentAssemblyDoc()?.UnsafeObject as AssemblyDoc;
        }

        public HostingApplicationType HostApp => HostingApplicationType.Solidworks;

        public RepositoryDomain Domain => RepositoryDomain.Solidworks;

        public bool BoardDataCaseSensitive => true;

        public HostProduct HostProduct => HostProduct.SolidworksDesktopAssistant;


        public event EventHandler<object> BoardModificationEnabledChanged;

        private bool boardModificationEnabled = true;
        public event EventHandler<string> BeforeDocumentSave;

        /// <summary>
        /// The event fires only on an actual change, with this service as both sender and argument.
        /// </summary>
        public bool BoardModificationEnabled
        {
            get
            {
                return boardModificationEnabled;
            }
            set
            {
                if (boardModificationEnabled == value)
                {
                    return;
                }

                boardModificationEnabled = value;
                BoardModificationEnabledChanged?.Invoke(this, this);
            }
        }

        public bool AllowsModalErrorDialogs => true;

        public string GetPathToPcbAssembly()
        {
            // Modal file dialog limited to assembly files; it returns the chosen path, or null
            // when the user does not confirm.
            using (var fileBrowser = new OpenFileDialog())
            {
                fileBrowser.Multiselect = false;
                fileBrowser.Filter = "PCB Assembly Files (*.SLDASM)|*.SLDASM";
                if (fileBrowser.ShowDialog() == DialogResult.OK)
                {
                    return fileBrowser.FileName;
                }
                return null;
            }

        }

        public bool IsMultiboardSupported => true;

        public bool IsHarnessSupported => true;

        public bool InTestMode()
        {
            return false;
        }

        /// <summary>
        /// Both command entry points are unsupported here and always throw.
        /// </summary>
        public void ExecuteApplicationCommand(string command, string parameters)
        {
            throw new NotSupportedException();
        }

        public void ExecuteApplicationCommandInView(string command, string parameters, object view = null)
        {
            throw new NotSupportedException();
        }

        public IntPtr GetTopWindowHandle()
        {
            // The window handle is read from the active document, and the wrapper is disposed
            // right after.
            using (SolidModelDoc activeDoc = SwHostApp.SolidActiveDoc)
            {
                return activeDoc.Handle;
            }
        }
       
        private void RaiseBeforeDocumentSave(string name)
        {
            // No subscribers means the call does nothing.
            BeforeDocumentSave?.Invoke(this, name);
        }

        public void Dispose()
        {
            // Registered attribute definitions are disposed and both statics cleared; the host
            // wrapper itself is not disposed here, only dereferenced.
            RegisteredAttributes.Dispose();
            RegisteredAttributes = null;
            SwHostApp = null;
        }

        public bool IsDefaultTemplateUsageSettingActive()
        {
            // Reports the host preference toggle that controls use of the startup new-document
            // template.
            return SwHostApp.GetUserPreferenceToggle((int)swUserPreferenceToggle_e.swUseStartupNewDocument);
        }
    }
}
