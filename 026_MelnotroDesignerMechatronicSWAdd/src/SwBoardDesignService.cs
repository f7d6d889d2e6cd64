/*
 * Reads the open board assembly into board design data, applies pulled design changes back into
 * the assembly, imports downloaded 3D models as part files, checks a design before a push, and
 * clears folders and cached files. Reading, applying and validating each build a new
 * SwBoardContext in the boardContext field, and InitializeBoardContextPaths creates its folders.
 * The clear methods later act on whichever context was built last, and do nothing before any
 * exists. An apply runs in a fixed order: Update3dModels downloads models,
 * ImportMissing3dBodyModels turns them into parts, and then SwFromPcbImporter applies the changes.
 * The file paths reported along the way build up in cachedBoardDesignDecals until
 * ClearCachedBoardDesignDecals empties it. Host preference toggles and document notification flags
 * are switched for the duration of reading, applying and importing, and are reset in finally
 * blocks.
 */
using System;
using Melnotro.Designer.Mechatronic.Contracts.LogEntry;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Contracts.Utilities;
using Melnotro.Designer.Mechatronic.Plugin.Common;
using Melnotro.Designer.Mechatronic.Plugin.Common.Properties;
using Melnotro.Designer.Mechatronic.SWAddIn.Design;
using Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex;
using Melnotro.Designer.Mechatronic.SWAddIn.Serialization;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using Melnotro.Designer.Mechatronic.SWAddIn.Extensions;
using Melnotro.Designer.Mechatronic.SolidSDK;
using Melnotro.Designer.Mechatronic.SWAddIn.Properties;
using Microsoft.CSharp.RuntimeBinder;
using Microsoft.Win32;
using NLog;
using LocalizedStrings = Melnotro.Designer.Mechatronic.SWAddIn.Properties.LocalizedStrings;

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    /// <summary>
    /// Exported under both the general and the SolidWorks-specific contract. The [Import] fields
    /// below are filled by MEF composition, so they stay null until the container composes the
    /// object.
    /// </summary>
    [Export(typeof(IBoardDesignService))]
    [Export(typeof(ISwBoardDesignService))]
    internal class SwBoardDesignService : ISwBoardDesignService
    {
        /// <summary>
        /// Date and Time Update format. See https://www.w3.org/TR/2012/REC-xmlschema11-2-20120405/datatypes.html.
        /// </summary>
        private const string DateTimeFormat = "yyyy-MM-ddTHH:mm:ss";

        /// <summary>
        /// User preference toggle ids passed directly to the host's Get/SetUserPreferenceToggle.
        /// SwApplyChangesToBoard saves the values of the first two and restores them.
        /// ImportMissing3dBodyModels turns the preload toggle on and then off again.
        /// </summary>
        private const int InputDimValOnCreateToggle = 11;
        private const int AssemblyOptimizationToggle = 97;
        private const int PreloadWithPackAndGoToggle = 455;
        /// <summary>
        /// Integer preference id that ImportMissing3dBodyModels sets to 2 at the start of each
        /// import run.
        /// </summary>
        private const int DocumentTemplatesPreference = 201;

        [Import]
        private ISwDocumentService documentService = null;

        [Import]
        private ISwHostingService hostingService = null;

        [Import]
        private IApplicationSpecificServiceFactory applicationSpecificServiceFactory = null;

        [Import]
        private IRepositoryService repositoryService = null;

        [Import]
        private IServerConnectionService serverConnectionService = null;

        [Import]
        private IBoardGeometryService boardGeometryService = null;

        [Import]
        private ISwSettingselneTra settingselneTra = null;

        [Import]
        private IErrorHandlingService errorHandlingService = null;

        [Import]
        private IComponentCompositionService compositionService = null;

        /// <summary>
        /// With AllowDefault, composition succeeds even when nothing exports this service, and the
        /// field then stays null. That is why EnsureAssemblyOpened reaches it through ?. and
        /// compares the result with true.
        /// </summary>
        [Import(AllowDefault = true)]
        private IAutoTestCommunicationService autoTestService = null;

        [Import]
        private IDesignChangesPolicy designChangesPolicy = null;

        [Import]
        private IAnalyticselneTra analyticselneTra = null;

        [Import]
        private IMeasurementUnitselneTra measurementUnitselneTra = null;

        /// <summary>
        /// File paths gathered across applies: source model files that ImportMissing3dBodyModels
        /// found current or imported, plus the decals reported by the importer. The list is kept
        /// between calls until ClearCachedBoardDesignDecals deletes the files or just forgets them.
        /// </summary>
        private List<string> cachedBoardDesignDecals = new List<string>();

        /// <summary>
        /// Target object data
        /// </summary>
        private SwBoardContext boardContext;

        /// <summary>
        /// Importer for the most recent apply, recreated on every SwApplyChangesToBoard call and
        /// read only there.
        /// </summary>
        private SwFromPcbImporter fromPcbImporter;

        /// <summary>
        /// Raised with the board assembly after a top-level apply has saved the project assembly.
        /// Sub-assembly applies do not raise it.
        /// </summary>
        public event SwDesignChangedHandler DesignChanged;
        /// <summary>
        /// Used in two ways: as the number of leading characters kept when a long board folder name
        /// is shortened, and as the tolerance, in PCB units, when CheckRegions matches region
        /// thicknesses.
        /// </summary>
        public const int ADEpsilon = 10; // "AD Board epsilon"

        /// <summary>
        /// Derives the board, parts, Orig and Expt folders for a context from the assembly file
        /// path and creates each one that is missing, so later steps can write into them without
        /// checks. It must run before anything reads these paths from the context.
        /// </summary>
        private void InitializeBoardContextPaths(SwBoardContext boardContext, string filePath = null, bool freshPull = false)
        {
            using (new ScopesLogger(MechatronicAddin.ErrorHandlingService))
            {
                var swAssemblyDoc = boardContext.Assembly;
                // An explicit filePath takes precedence over the assembly's own path.
                // EnsureAssemblyOpened relies on this after saving the assembly under
                // projectFullPath.
                var modelFile = filePath ?? ((ModelDoc2)swAssemblyDoc).GetPathName();


                string currentFolder = "";

                try
                {
                    // A path that Path.GetDirectoryName rejects is logged with full details and
                    // rethrown as an InformationMessageException carrying a short message.
                    currentFolder = Path.GetDirectoryName(modelFile);
                }
                catch (Exception ex)
                {
                    MechatronicAddin.ErrorHandlingService.Logger.Error(ex, "Cannot get obtain the current folder for current document " + modelFile + " due to " + ex.Message);
                    throw new InformationMessageException("Cannot get obtain the current folder for current document");
                }

                var modelFileNameWithoutExtension = Path.GetFileNameWithoutExtension(modelFile);

                // The subfolder name depends on the flat-folder setting and on freshPull; the
                // helper decides the exact name.
                var boardFolder = FileSystemDesingUtils.GetElectronicPartsSubfolderName(currentFolder, modelFileNameWithoutExtension, settingselneTra.EnableFlatFolderStructure, freshPull);
                
                // A board folder path of 128 characters or more is replaced by a short folder
                // beside the assembly: at most ADEpsilon leading characters of the assembly name
                // plus "-EDM". For example, MainControllerBoard gives "MainContro-EDM", while a
                // four-character name keeps all four characters.
                if (boardFolder.Length >= 128)
                {
                    int projectEpsilon = Math.Min(ADEpsilon, modelFileNameWithoutExtension.Length); // "AD Board epsilon"
                    string result = modelFileNameWithoutExtension.Substring(0, projectEpsilon) + "-EDM";
                    boardFolder = Path.Combine(currentFolder, result);
                }
                
                boardContext.ProjectAssemblyFileName = modelFileNameWithoutExtension;
                boardContext.BoardFolderPath = boardFolder;

                if (!Directory.Exists(boardContext.BoardFolderPath))
                    Directory.CreateDirectory(boardContext.BoardFolderPath);

                // A configured parts library folder has its environment variables expanded.
                // Without such a folder, parts go into the board folder itself.
                if (!string.IsNullOrEmpty(boardContext.Configuration.PartsLibraryFolderPath))
                    boardContext.PartsFolderPath = Environment.ExpandEnvironmentVariables(boardContext.Configuration.PartsLibraryFolderPath);
                else boardContext.PartsFolderPath = boardFolder;

                if (!Directory.Exists(boardContext.PartsFolderPath))
                    Directory.CreateDirectory(boardContext.PartsFolderPath);

                // There are two Orig folders: one under the parts folder for downloaded models and
                // one under the board folder for project models. They are the same folder when no
                // library folder is configured.
                boardContext.DownloadedModelsFolderPath = Path.Combine(boardContext.PartsFolderPath, "Orig");
                if (!Directory.Exists(boardContext.DownloadedModelsFolderPath))
                    Directory.CreateDirectory(boardContext.DownloadedModelsFolderPath);

                boardContext.DownloadedProjectModelsFolderPath = Path.Combine(boardFolder, "Orig");
                if (!Directory.Exists(boardContext.DownloadedProjectModelsFolderPath))
                    Directory.CreateDirectory(boardContext.DownloadedProjectModelsFolderPath);

                // Exported parts go here; ClearExportedPartsData empties this folder.
                boardContext.ExportedPartsFolderPath = Path.Combine(boardFolder, "Expt");
                if (!Directory.Exists(boardContext.ExportedPartsFolderPath))
                    Directory.CreateDirectory(boardContext.ExportedPartsFolderPath);

                MechatronicAddin.ErrorHandlingService.Logger.Info("Parts Folder Path: " + boardContext.PartsFolderPath);
                MechatronicAddin.ErrorHandlingService.Logger.Info("Downloaded Models Folder Path: " + boardContext.DownloadedModelsFolderPath);
                MechatronicAddin.ErrorHandlingService.Logger.Info("Exported Parts Folder Path: " + boardContext.ExportedPartsFolderPath);
            }
        }

        /// <summary>
        /// Builds a fresh context from the active assembly, finds the board outline, opens the
        /// serialized component storage, and lets SwToPcbExporter produce the design data. The
        /// result is then stamped with the active variant and the document's custom properties. It
        /// returns null when no assembly is open, when the multi-region structure cannot be
        /// rebuilt, or when the exporter yields nothing.
        /// </summary>
        private SwBoardDesignData SwGetDesignData(SwDesigndataConfiguration configuration, 
            ServerSettingsLazyCache serverSettingsCache, bool showErrors, UiProgressData progressData = null)
        {
            using (new ScopesLogger(MechatronicAddin.ErrorHandlingService))
            {
                SerializedSwComponentsStorage storage = null;

                // Notifications stay suspended for the whole read, including the early returns.
                // The finally block clears the flag, so an exception cannot leave it set.
                documentService.DocumentNotificationsSuspended = true;
                try
                {
                    // This replaces the shared boardContext field, so later clear calls act on
                    // this board's folders.
                    boardContext = new SwBoardContext
                    {
                        Configuration = configuration,
                    };
                    boardContext.Assembly = hostingService.GetCurrentAssembly();
                    if (boardContext.Assembly == null)
                    {
                        return null;
                    }

                    InitializeBoardContextPaths(boardContext);

                    SwComponents.TryFindBoardOutlinePart(boardContext.Assembly, out var component, out var part);
                    boardContext.BoardOutlineComponent = component;
                    boardContext.BoardOutlinePart = part;
                    // A failed rebuild is reported as a broken rigid-flex structure, and nothing
                    // is exported.
                    if (!boardContext.MultiRegionContext.ForceAssembliesRebuild())
                    {
                        errorHandlingService.LogError(LocalizedStrings.MessageBrokenRF20StructureError);
                        return null;
                    }

                    // Restore cross links between Swboard and child Assemblies
                    boardContext.MultiRegionContext.Initialize();
                    // SwBoardAssembly is built only after the multi-region links are restored,
                    // because it receives the context that holds them.
                    boardContext.SwBoard = new SwBoardAssembly(boardContext);

                    // Rigid-flex boards read the serialized components from the assembly document;
                    // plain boards read them from the outline part document.
                    if (boardContext.MultiRegionContext.IsRF10Board || boardContext.MultiRegionContext.IsRF20Board)
                        storage = new SerializedSwComponentsStorage((ModelDoc2)boardContext.Assembly, errorHandlingService);
                    else
                        storage = new SerializedSwComponentsStorage((ModelDoc2)part, errorHandlingService);

                    // A corrupted storage only produces a warning, and the export still runs.
                    if (storage.IsStorageCorrupted)
                    {
                        errorHandlingService.LogWarning(Melnotro.Designer.Mechatronic.Plugin.Common.Properties.LocalizedStrings.Warning_unable_read_hidden_components);
                    }

                    var board = new SwToPcbExporter(errorHandlingService, serverSettingsCache, designChangesPolicy, boardGeometryService, documentService, settingselneTra, measurementUnitselneTra, storage)
                        .GetDesignData(boardContext, showErrors);
                    if (board == null)
                        return null;

                    board.DesignVariantId = documentService.ActiveProjectVariantId;
                    board.DesignVariantName = documentService.ActiveProjectVariantName;

                    // Copies every custom property name and value of the current document into
                    // board.Properties, in the order GetNames returns them.
                    var properties = new List<Tuple<string, string>>();
                    var cpm = documentService.GetCurrentDocument().Extension[""];
                    foreach (string propertyName in cpm.GetNames())
                    {
                        properties.Add(new Tuple<string, string>(propertyName, cpm.Get(propertyName)));
                    }
                    board.Properties = properties.ToArray();

                    // Falls back to the board assembly when there is no active project root
                    // assembly. That document is activated by title after the enclosure components
                    // are saved.
                    AssemblyDoc doc = documentService?.ActiveProjectContext?.RootAssembly as AssemblyDoc ?? boardContext.Assembly;
                    ModelDoc2 currentDoc = (ModelDoc2)doc;
                    if (string.IsNullOrEmpty(currentDoc.GetPathName()))
                    {
                        currentDoc.GetTitle();
                    }
                    documentService.SaveEnclouseComponents();
                    SwHostingService.SwHostApp.ActivateDoc(currentDoc.GetTitle());

                    return board;
                }
                finally
                {
                    documentService.DocumentNotificationsSuspended = false;
                }
            }
        }

        /// <summary>
        /// Selects models still to upload: those with no server id but with a local file path.
        /// Whether the file exists is checked later, in Upload3DModels.
        /// </summary>
        private IEnumerable<Board3dBodyModelData> SwGet3DModelsToUpload(IDesignData designData)
        {
            return designData.GetAll3dBodyModels().Where(m => string.IsNullOrEmpty(m.ModelIdOnServer) && !string.IsNullOrEmpty(m.ModelFilePath));
        }

        /// <summary>
        /// Creates the context for an apply or a validation. It rejects a change from a
        /// single-region to a multi-region board, opens or creates the target assembly, and writes
        /// the project identity back when no document was active. It also reuses the outline from
        /// the existing SwBoard. It returns null, after logging, when the assembly cannot be
        /// opened, and callers must then stop.
        /// </summary>
        private SwBoardContext PrepareBoardContextApplyChanges(SwDesigndataConfiguration configuration, BoardDesignData boardData, 
            bool isSubAssembly, bool freshPull = false)
        {
            var swConfiguration = configuration;
            var swBoardDesignData = swConfiguration.CurrentDesign != null ? swConfiguration.CurrentDesign : null;

            // Only the single-to-multi-region direction is rejected. When there is no current
            // design, the check passes.
            if (swBoardDesignData != null && !swBoardDesignData.IsMultiRegion() && boardData.IsMultiRegion())
            {
                throw new InformationMessageException(Melnotro.Designer.Mechatronic.Plugin.Common.Properties.LocalizedStrings.BoardTypeChanged);
            }

            // SwBoard comes from the current design's context, so it is null when there is no
            // current design. The outline fields set below then stay null as well.
            boardContext = new SwBoardContext()
            {
                BoardData = boardData,
                Configuration = swConfiguration,
                SwBoard = swBoardDesignData?.SwContext.SwBoard,
            };

            // Captured before the assembly is opened, so that they can be written back to the
            // document service below.
            var initialProjectManagedGuid = configuration.Project.ID;
            var initialProjectManagedName = configuration.Project.Name;
            var projectFullPath = configuration.Project?.ProjectFullPath;

            try
            {
                EnsureAssemblyOpened(boardContext, projectFullPath, isSubAssembly, freshPull);
            }
            catch (Exception ex)
            {
                errorHandlingService.LogError(ex.Message, ex);
                return null;
            }

            // With no active document, the captured project guid, the assembly path and the
            // project name are written to the document and project services, in that order.
            if (SwHostingService.SwHostApp.SolidActiveDoc == null)
            {
                documentService.ActiveProjectManagedGuid = initialProjectManagedGuid;
                applicationSpecificServiceFactory.GetService<IProjectService>(Contracts.HostingApplicationType.SolidWorks).SetCurrentDocument(((ModelDoc2) boardContext.Assembly).GetPathName());
                documentService.ActiveProjectName = initialProjectManagedName;
            }

            boardContext.BoardOutlinePart = boardContext.SwBoard?.OutlinePart;
            boardContext.BoardOutlineComponent = boardContext.SwBoard?.OutlineComponent;
            // Activates the outline part and then the assembly by path. This is skipped when the
            // outline part has never been saved and so has no path.
            if (boardContext.BoardOutlinePart != null)
            {
                string pathName = ((ModelDoc2) boardContext.BoardOutlinePart).GetPathName();
                if (!string.IsNullOrEmpty(pathName))
                {
                    SwHostingService.SwHostApp.ActivateDoc(pathName);
                    SwHostingService.SwHostApp.ActivateDoc(((ModelDoc2) boardContext.Assembly).GetPathName());
                }
            }

            // Multi-region links are initialized last, once the assembly and outline part are in
            // place.
            boardContext.MultiRegionContext.Initialize();
            return boardContext;
        }

        /// <summary>
        /// Applies pulled changes in a fixed order: prepare the context, download models, set
        /// route-tool cutouts and project properties, import missing models as parts, apply the
        /// changes, refresh variant properties, close parts, then save. A top-level board is saved
        /// through the project assembly and raises DesignChanged. A sub-assembly is saved itself
        /// and then closed.
        /// </summary>
        private void SwApplyChangesToBoard(SwDesigndataConfiguration configuration, BoardDesignData boardData, 
            IList<DesignChangeItemsViewModel> changes, ServerSettingsLazyCache serverSettingsCache, bool isSubAssembly, 
            UiProgressData progressData = null, bool freshPull = false)
        {

            using (new ScopesLogger(MechatronicAddin.ErrorHandlingService))
            {
                documentService.DocumentNotificationsSuspended = true;
                // The previous toggle values are read before being switched off, so the finally
                // block can put back exactly what was set before.
                var previousSetting = SwHostingService.SwHostApp.GetUserPreferenceToggle(InputDimValOnCreateToggle);
                SwHostingService.SwHostApp.SetUserPreferenceToggle(InputDimValOnCreateToggle, false);
                var previousAssemblyOptimizationValue =
                    SwHostingService.SwHostApp.GetUserPreferenceToggle(AssemblyOptimizationToggle);
                SwHostingService.SwHostApp.SetUserPreferenceToggle(AssemblyOptimizationToggle, false);

                try
                {
                    MechatronicAddin.ErrorHandlingService.Logger.Info("Copper Collaboration is: " + (settingselneTra.EnableCopperCollaboration ? "On" : "Off"));
                    MechatronicAddin.ErrorHandlingService.Logger.Info("Vias Collaboration is: " + (settingselneTra.EnableViasCollaboration ? "On" : "Off"));
                    // Progress first counts one step per change group, then is restarted with 1000
                    // steps before the importer runs.
                    progressData?.StartNewProgress("Preparing Data...", changes.Count());

                    // Active-document notifications are suspended as well; the finally block
                    // clears both flags.
                    documentService.ActiveDocNotificationSuspended = true;

                    boardContext = PrepareBoardContextApplyChanges(configuration, boardData, isSubAssembly, freshPull);
                    // A null context means opening failed and has already been logged. The finally
                    // block still restores the toggles.
                    if (boardContext == null)
                        return;

                    progressData?.Update("Download Missing 3D Models");
                    // Downloads must come before ImportMissing3dBodyModels, which reads each body
                    // shape's ModelFilePath and skips models whose file is missing.
                    Update3dModels(boardContext, changes);

                    var docAssembly = (ModelDoc2)boardContext.Assembly;

                    RouteToolPathUtils.DisplayRouteToolPathInfo(errorHandlingService, boardData);
                    // Cutouts derived from the board's route tool paths are pushed onto the
                    // assembly before any component changes are applied.
                    var cutouts = RouteToolPathUtils.GetRouteToolPathCutouts(boardData);
                    boardContext.Assembly.SetRouteToolPathCutouts(cutouts);

                    // Set document properties
                    // Update only last change notification acknowledgement date.
                    SwDocumentService.SetDocumentCustomDateTimeProperty(
                        docAssembly,
                        "LastAcknoledgement",
                        boardContext.Configuration.Project.LastChangeNotificationAcknowledgement);
                    // Update ManagedProjectGuid.
                    SwDocumentService.SetDocumentCustomProperty(
                        docAssembly,
                        "ManagedProjectGuid",
                        boardContext.Configuration.Project.ID);
                    // The project guid and name written here are what identify the assembly's
                    // managed project on later reads.
                    SwDocumentService.SetDocumentCustomProperty(
                        docAssembly,
                        "ManagedProjectName",
                        boardContext.Configuration.Project.Name);

                    progressData?.Update("Import Missing 3D Models");
                    // When the design has variants, component types from the variant library are
                    // imported too, so models used only by a variant also become part files.
                    IEnumerable<BoardComponentType> changedComponentTypes = boardContext.BoardData.ComponentTypes;
                    if (boardData.Variants != null)
                        changedComponentTypes = changedComponentTypes.Concat(boardContext.BoardData.Variants.ComponentTypeVariantLibrary); 
                    // Source model paths that were current or newly imported are remembered for
                    // ClearCachedBoardDesignDecals.
                    cachedBoardDesignDecals.AddRange(ImportMissing3dBodyModels(changedComponentTypes, boardContext, serverSettingsCache));

                    progressData?.StartNewProgress("Applying Changes...", 1000);

                    fromPcbImporter = new SwFromPcbImporter(boardContext, compositionService, serverSettingsCache);
                    // Change items from all groups are flattened into one sequence and handed to
                    // the importer in a single call.
                    fromPcbImporter.ApplyChanges(changes.SelectMany(c => c.Changes), progressData);
                    cachedBoardDesignDecals.AddRange(fromPcbImporter.GetCachedDecals());

                    // Project properties are rewritten only when a design variant is marked
                    // Changed. They are computed for the variant name stored on the assembly.
                    if (changes.Any(c => c.Changes.Any(ci => ci.ObjectType == DataChangeObjectType.DesignVariant && ci.ChangeType == DataChangeType.Changed)))
                    {
                        var variantName = SwDocumentService.GetDocumentCustomProperty(docAssembly, "VariantName");

                        foreach (var projectProperty in ChangeDetectionHelper.GetActualProjectProperties(boardData, variantName))
                            SwDocumentService.SetDocumentCustomProperty(docAssembly, projectProperty.Item1, projectProperty.Item2);
                    }

                    SwComponents.CloseOpenParts(boardContext);

                    var currentDoc = documentService.ActiveProjectContext?.RootAssembly as ModelDoc2;
                    // In a top-level apply, the project root assembly stays open. A board assembly
                    // at a different path is closed, and the root is activated by path. When no
                    // root exists, the board assembly itself plays that role.
                    if (!isSubAssembly)
                    {
                        if (currentDoc == null)
                            currentDoc = boardContext.Assembly as ModelDoc2;
                        else if ((boardContext.Assembly as ModelDoc2).GetPathName() != currentDoc.GetPathName())
                        {
                            SwHostingService.SwHostApp.CloseDoc((boardContext.Assembly as ModelDoc2).GetTitle());
                        }
                        SwHostingService.SwHostApp.ActivateDoc(currentDoc.GetPathName());

                        // Saves the project assembly, or the active document when there is none.
                        // The coordinate-system translation is written first, so the silent save
                        // includes it.
                        var tempAssembly = documentService.ActiveProjectContext?.GetProjectAssembly() as ModelDoc2 ?? SwHostingService.SwHostApp.SolidActiveDoc?.UnsafeObject;
                        SetActiveProjectCoorinateSystemTranslation(tempAssembly, boardData.CoordinateSystemTranslation);
                        int swErrors = 0, swWarnings = 0;
                        tempAssembly.Save3((int) swSaveAsOptions_e.swSaveAsOptions_Silent, ref swErrors, ref swWarnings);

                        // Messages carried in the pulled board data are shown as warnings once the
                        // save is done.
                        foreach (var message in boardData.Messages)
                            errorHandlingService.LogWarning(message);

                        DesignChanged?.Invoke(boardContext.Assembly);
                    }
                    else
                    {
                        // For a sub-assembly, the translation goes onto the board assembly itself,
                        // which is saved. The root assembly is then activated before the board
                        // assembly is closed.
                        SetActiveProjectCoorinateSystemTranslation(boardContext.Assembly as ModelDoc2, boardData.CoordinateSystemTranslation);
                        int swErrors = 0, swWarnings = 0;
                        (boardContext.Assembly as ModelDoc2).Save3((int) swSaveAsOptions_e.swSaveAsOptions_Silent, ref swErrors, ref swWarnings);

                        foreach (var message in boardData.Messages)
                            errorHandlingService.LogWarning(message);

                        if (documentService.ActiveProjectContext?.RootAssemblyId != null)
                            SwHostingService.SwHostApp.ActivateDoc(documentService.ActiveProjectContext.RootAssemblyId);

                        SwHostingService.SwHostApp.CloseDoc((boardContext.Assembly as ModelDoc2).GetTitle());
                    }
                }
                finally
                {
                    // Runs even after an early return or an exception, clearing both notification
                    // flags and putting back the two saved toggle values.
                    documentService.ActiveDocNotificationSuspended = false;

                    documentService.DocumentNotificationsSuspended = false;
                    SwHostingService.SwHostApp.SetUserPreferenceToggle(InputDimValOnCreateToggle, previousSetting);
                    SwHostingService.SwHostApp.SetUserPreferenceToggle(AssemblyOptimizationToggle, previousAssemblyOptimizationValue);
                }
            }
        }

        /// <summary>
        /// Downloads the 3D models needed for the chosen variant into the two Orig folders. It then
        /// copies the resolved file path and names onto the model data of components whose
        /// properties changed, so the import step sees the downloaded files.
        /// </summary>
        private void Update3dModels(SwBoardContext boardContext, IEnumerable<DesignChangeItemsViewModel> changes)
        {
            using (var logger = new ScopesLogger(MechatronicAddin.ErrorHandlingService))
            {
                // Only the first created design variant is used; a changed design variant arrives
                // as a newly created variant, so its id selects which models to download.
                var variant = changes
                    .SelectMany(vm => vm.Changes)
                    .FirstOrDefault(item => item.ObjectType == DataChangeObjectType.DesignVariant && item.ChangeType == DataChangeType.Created); // The changes in design variants are handled as addition of a new design variant

                // Without a created design variant the variant of the pulled board data is used; an
                // empty id means the design has no variations.
                var variantId = variant?.UniqueID ?? boardContext.BoardData.DesignVariantId;
                var variantName = variant?.VariantName ?? boardContext.BoardData.DesignVariantName;

                // The height setting is given in millimetres and is converted to board coordinates
                // before being passed as the size threshold for the variant's model list.
                var minSize = measurementUnitselneTra.UnitToCoord(BoardUnitType.Mm, settingselneTra.IgnoreComponentsSmallerThanHeight);
                var models = boardContext.BoardData.GetAll3dBodyModelsForVariantId(variantId, minSize);

                if (!string.IsNullOrEmpty(variantId))
                    logger.Debug("Download missing models for variant " + variantName + " with Id = " + variantId + ".");
                else 
                    logger.Debug("Download missing models for [No variations] variant.");

                // The connection status is checked once for the whole batch, and the list is
                // materialized before it is handed over.
                repositoryService.DownloadMissing3dBodyModels(serverConnectionService.CheckConnectionStatus(), 
                    models.ToList(), boardContext.DownloadedModelsFolderPath, boardContext.DownloadedProjectModelsFolderPath);
                // For each distinct body shape of a component whose properties were modified, the
                // model data takes the path, part name, display name and extension of the
                // downloaded model with the same server id. Model data with no match keeps its old
                // values.
                foreach (var distinctModelData in changes.SelectMany(model => model.Changes).Where(item =>

                        item.ChangeType == DataChangeType.Modified &&
                        
                        item.ChangeSubType == DataChangeSubType.Properties).Select(item => item.BoardObject).OfType<BoardComponent>()
                                     .Select(component => component.ComponentType.BodyShape).Distinct().Select(shape => shape.ModelData).ToList())
                {
                    var actualModel = models.FirstOrDefault(model => model.ModelIdOnServer == distinctModelData.ModelIdOnServer);
                    if (actualModel != null)
                    {
                        distinctModelData.ModelFilePath = actualModel.ModelFilePath;
                        distinctModelData.ModelPartName = actualModel.ModelPartName;
                        distinctModelData.ModelDisplayName = actualModel.ModelDisplayName;
                        distinctModelData.ModelFileExtension = actualModel.ModelFileExtension;
                    }
                }
            }
        }

        /// <summary>
        /// Turns each component type's downloaded model into a .sldprt in the parts folder, tags it
        /// with identifying custom properties, and returns the source model paths that were current
        /// or imported. An existing part whose stored hash equals the model hash is left alone. A
        /// failure for one type is logged and the loop moves on, but a failed placeholder stops the
        /// whole loop.
        /// </summary>
        private List<string> ImportMissing3dBodyModels(IEnumerable<BoardComponentType> componentTypes, SwBoardContext boardContext, ServerSettingsLazyCache serverSettingsCache)
        {
            using (var logger = new ScopesLogger(MechatronicAddin.ErrorHandlingService))
            {
                int error = 0, warning = 0;
                // Host settings for the import run: the preference is set to 2, preloading is
                // turned on, and part documents are hidden. The finally block shows parts again
                // and turns preloading off.
                SwHostingService.SwHostApp.SetUserPreferenceIntegerValue(DocumentTemplatesPreference, 2);
                SwHostingService.SwHostApp.SetUserPreferenceToggle(PreloadWithPackAndGoToggle, true);
                SwHostingService.SwHostApp.DocumentVisible(false, (int)swDocTemplateTypes_e.swDocTemplateTypePART);
                // Distinct source model paths; the caller appends them to cachedBoardDesignDecals.
                var cachedChecksumFiles = new List<string>();
                try
                {
                    var flexRegionNames = new List<string>();
                    if (boardContext.BoardData.BoardRegions != null)
                        flexRegionNames.AddRange(boardContext.BoardData.BoardRegions.Values.Where(r => r.IsFlex).Select(r => r.Name));
                    var minHeightSize = measurementUnitselneTra.UnitToCoord(Contracts.BoardUnitType.Mm, settingselneTra.IgnoreComponentsSmallerThanHeight);
                    
                    foreach (var componentTypeInfo in componentTypes)
                    {
                        // A type is imported only when some component is outside the flex regions
                        // and its body is tall enough. For example, components in Flex1 and Rigid1
                        // qualify. A type with no components passes All trivially and is skipped.
                        if (!componentTypeInfo.Components.All(c => flexRegionNames.Contains(c.BoardRegionName)) && 
                            componentTypeInfo.BodyShape.Height >= minHeightSize)
                        {
                            // check for already imported part file
                            var fileName = BoardComponentTypeUtils.GenerateMcadModelName(componentTypeInfo, serverSettingsCache, errorHandlingService)
                                           + ".sldprt";
                            ModelDoc2 doc = null;
                            try
                            {
                                var fullFilePath = Path.Combine(boardContext.PartsFolderPath, fileName.RemoveIllegalPathChars());
                                if (File.Exists(fullFilePath))
                                {
                                    // The existing part is read through the document manager
                                    // without opening it in the host. A file with no custom
                                    // properties, or with a missing or different hash, is imported
                                    // again.
                                    using (var dmDoc = SolidDocManager.DMApp.GetDocument(fullFilePath, true, false))
                                    {
                                        if (dmDoc.GetProperties(false).Length != 0)
                                        {
                                            var isFilesEqual = false;
                                            var properties = dmDoc.GetProperties(false);
                                            foreach (var property in properties)
                                            {
                                                // string.Equals here is ordinal and case-sensitive,
                                                // and the first property with this name decides.
                                                if (string.Equals(property.Item1, "Mechatronic Model File Hash"))
                                                {
                                                    isFilesEqual = string.Equals(property.Item2,
                                                        componentTypeInfo.BodyShape.ModelData.ModelFileHash);
                                                    break;
                                                }
                                            }
                                            if (isFilesEqual)
                                            {
                                                //model already imported
                                                if (!cachedChecksumFiles.Contains(componentTypeInfo.BodyShape.ModelData.ModelFilePath))
                                                    cachedChecksumFiles.Add(componentTypeInfo.BodyShape.ModelData.ModelFilePath);
                                                logger.Trace("Model up to date: " + fullFilePath);
                                                continue;
                                            }
                                        }
                                    }
                                }
                                logger.Debug("Importing " + componentTypeInfo.BodyShape.ModelData.ModelFilePath);

                                // A failed download leaves no source file; this is only logged,
                                // and the type is skipped.
                                if (!File.Exists(componentTypeInfo.BodyShape.ModelData.ModelFilePath))
                                {
                                    MechatronicAddin.ErrorHandlingService.Logger.Error("Failed to import, no model downloaded: " + componentTypeInfo.BodyShape.ModelData.ModelDisplayName);
                                    continue;
                                }
                                doc = SwHostingService.SwHostApp.LoadDoc(componentTypeInfo.BodyShape.ModelData.ModelFilePath, null)?.UnsafeObject;
                                if (doc == null)
                                    throw new InformationMessageException("Failed to import: " + componentTypeInfo.BodyShape.ModelData.ModelFilePath +
                                                                          ", error: " + error);

                                if (!cachedChecksumFiles.Contains(componentTypeInfo.BodyShape.ModelData.ModelFilePath))
                                        cachedChecksumFiles.Add(componentTypeInfo.BodyShape.ModelData.ModelFilePath);

                                // GetPartBox returns the minimum x, y, z followed by the maximum
                                // x, y, z. For example, {0, 0, 0, 0.01, 0.005, 0} has zero size in
                                // z, so it is treated as a broken model.
                                if (doc is PartDoc partDoc)
                                {
                                    if (partDoc.GetPartBox(true) is double[] box)
                                    {
                                        var epsilon = 0.000010;
                                        var xSized = Math.Abs(box[0] - box[3]);
                                        var ySized = Math.Abs(box[1] - box[4]);
                                        var zSized = Math.Abs(box[2] - box[5]);

                                        if (xSized < epsilon || ySized < epsilon || zSized < epsilon)
                                        {
                                            //model is broken, use default
                                            try
                                            {
                                                // The placeholder is built from the body shape
                                                // outline with a height of at least 10000 and saved
                                                // at fullFilePath. The broken source document is
                                                // then quit and replaced by the placeholder.
                                                var placeholder = SwParts.Import3dModelIntoPart(componentTypeInfo.BodyShape.ModelData,
                                                    fullFilePath, 
                                                    swSaveAsmAsPartOptions_e.swSaveAsmAsPart_ExteriorComponents,
                                                    componentTypeInfo.BodyShape.Shape, 
                                                    Math.Max(10000, componentTypeInfo.BodyShape.Height),
                                                    true,
                                                    new[] {0.99, 0.8, 0});
                                                analyticselneTra.TrackEvent("CoDesigner.MCAD.Pull.BrokenModel");
                                                SwHostingService.SwHostApp.QuitDoc(doc.GetTitle());
                                                doc = placeholder as ModelDoc2;

                                                if (doc != null)
                                                {
                                                    errorHandlingService.LogWarning(string.Format(Melnotro.Designer.Mechatronic.Plugin.Common.Properties.LocalizedStrings.MessageModelWasNotProperlyImported, componentTypeInfo.Id));
                                                }
                                                else
                                                {
                                                    errorHandlingService.LogError(string.Format(Melnotro.Designer.Mechatronic.Plugin.Common.Properties.LocalizedStrings.MessageModelWasNotProperlyImportedWhileReplacing, componentTypeInfo.Id));
                                                    // break leaves the whole foreach, not just this
                                                    // type, and the outer finally then runs.
                                                    break;
                                                }
                                            }
                                            catch (COMException ex)
                                            {
                                                errorHandlingService.LogError(string.Format(Melnotro.Designer.Mechatronic.Plugin.Common.Properties.LocalizedStrings.MessageModelWasNotProperlyImportedWhileReplacing, componentTypeInfo.Id), ex);
                                                // A COM failure while building the placeholder skips
                                                // only this type.
                                                continue;
                                            }
                                        }
                                    }
                                }

                                logger.Trace("Setting up model properties");
                                // Properties are written through the open document; on the
                                // broken-model path, that document is the placeholder.
                                var cpm = doc.Extension[""];
                                cpm.Add2("Mechatronic Part Type", (int) swCustomInfoType_e.swCustomInfoText,
                                    "Component");
                                cpm.Add2("Mechatronic Component Type ID",
                                    (int) swCustomInfoType_e.swCustomInfoText,
                                    componentTypeInfo.Id);
                                cpm.Add2("Mechatronic Item Guid",
                                    (int) swCustomInfoType_e.swCustomInfoText,
                                    componentTypeInfo.ItemGuid);
                                cpm.Add2("Mechatronic Revision Guid",
                                    (int) swCustomInfoType_e.swCustomInfoText,
                                    componentTypeInfo.RevisionGuid);
                                cpm.Add2("Mechatronic Model ID on Server",
                                    (int) swCustomInfoType_e.swCustomInfoText,
                                    componentTypeInfo.BodyShape.ModelData.ModelIdOnServer);
                                cpm.Add2("Mechatronic Model Display Name",
                                    (int) swCustomInfoType_e.swCustomInfoText,
                                    componentTypeInfo.BodyShape.ModelData.ModelDisplayName);
                                cpm.Add2("Mechatronic Model File Hash",
                                    (int) swCustomInfoType_e.swCustomInfoText,
                                    componentTypeInfo.BodyShape.ModelData.ModelFileHash);
                                cpm.Add2("Mechatronic Model Height", (int) swCustomInfoType_e.swCustomInfoText,
                                    componentTypeInfo.BodyShape.Height.ToString());
                                // The company component id is written only when recognition is on
                                // and the type has a CCID. Recognition must also cover all
                                // components, or this model must report
                                // GetIsUses3dModelFromAdLibrary as true.
                                if (serverSettingsCache.EnableComponentsRecognition && componentTypeInfo.HasCCID)
                                {
                                    if (serverSettingsCache.ComponentRecognitionType == ComponentRecognitionType.AllComponents ||
                                        serverSettingsCache.ComponentRecognitionType == ComponentRecognitionType.SelectedComponents && doc.GetIsUses3dModelFromAdLibrary())
                                    {
                                        cpm.Add2(serverSettingsCache.CompanyComponentId, (int) swCustomInfoType_e.swCustomInfoText, componentTypeInfo.CompanyComponentId);
                                    }
                                }
                                if (componentTypeInfo.Properties != null)
                                {
                                    // Component type properties with empty values are not written.
                                    foreach (var parameter in componentTypeInfo.Properties.Where(p => !string.IsNullOrEmpty(p.Item2)))
                                    {
                                        cpm.Add2(parameter.Item1, (int) swCustomInfoType_e.swCustomInfoText, parameter.Item2);
                                    }
                                }
                                // Saving under fullFilePath places the model as a part in the
                                // parts folder. doc is set to null after closing, so neither later
                                // closes nor the catch blocks touch it again.
                                if (doc != null)
                                {
                                    doc.SetReadOnlyState(false);
                                    doc.Extension.SaveAs(fullFilePath, (int) swSaveAsVersion_e.swSaveAsCurrentVersion,
                                        (int) swSaveAsOptions_e.swSaveAsOptions_Silent, null, ref error, ref warning);
                                    SwHostingService.SwHostApp.CloseDoc(doc.GetTitle());
                                    doc = null;
                                }

                                // When the save produced no file, a placeholder is created at that
                                // path instead. A null placeholder again stops the loop.
                                if (!File.Exists(fullFilePath))
                                {
                                    errorHandlingService.Logger.Error("Failed to save as a part the imported model: '" + componentTypeInfo.BodyShape.ModelData.ModelFilePath + "'");
                                    doc = SwParts.Import3dModelIntoPart(componentTypeInfo.BodyShape.ModelData,
                                            fullFilePath, swSaveAsmAsPartOptions_e.swSaveAsmAsPart_ExteriorComponents,
                                            componentTypeInfo.BodyShape.Shape, Math.Max(10000, componentTypeInfo.BodyShape.Height), true,
                                            new[] { 0.99, 0.8, 0 }) as ModelDoc2;
                                    if (doc != null)
                                    {
                                        errorHandlingService.LogWarning(string.Format(Melnotro.Designer.Mechatronic.Plugin.Common.Properties.LocalizedStrings.MessageModelWasNotProperlyImported, componentTypeInfo.Id));
                                    }
                                    else
                                    {
                                        errorHandlingService.LogError(string.Format(Melnotro.Designer.Mechatronic.Plugin.Common.Properties.LocalizedStrings.MessageModelWasNotProperlyImportedWhileReplacing, componentTypeInfo.Id));
                                        break;
                                    }
                                }

                                // If the saved file already carries custom properties, the type is
                                // finished. Otherwise it is reopened read-only and lightweight,
                                // tagged through SetDocumentCustomProperty, and saved again.
                                using (var doctemp = SolidDocManager.DMApp.GetDocument(fullFilePath, true, false))
                                {
                                    if (doctemp.GetProperties(false).Length != 0)
                                    {
                                        if (doc != null)
                                            SwHostingService.SwHostApp.CloseDoc(doc.GetTitle());
                                        continue;
                                    }
                                }
                                if (doc != null)
                                    SwHostingService.SwHostApp.CloseDoc(doc.GetTitle());
                                // The file is opened read-only, so SetReadOnlyState(false) must
                                // come before SaveAs.
                                doc =
                                    SwHostingService.SwHostApp.OpenDoc(fullFilePath, (int) swDocumentTypes_e.swDocPART,
                                        (int) (swOpenDocOptions_e.swOpenDocOptions_Silent | swOpenDocOptions_e.swOpenDocOptions_ReadOnly | swOpenDocOptions_e.swOpenDocOptions_LoadLightweight), "")?.UnsafeObject;
                                if (doc != null)
                                {
                                    SwDocumentService.SetDocumentCustomProperty(doc,
                                        "Mechatronic Part Type",
                                        "Component");
                                    SwDocumentService.SetDocumentCustomProperty(doc,
                                        "Mechatronic Component Type ID",
                                        componentTypeInfo.Id);
                                    SwDocumentService.SetDocumentCustomProperty(doc,
                                        "Mechatronic Item Guid",
                                        componentTypeInfo.ItemGuid);
                                    SwDocumentService.SetDocumentCustomProperty(doc,
                                        "Mechatronic Revision Guid",
                                        componentTypeInfo.RevisionGuid);
                                    SwDocumentService.SetDocumentCustomProperty(doc,
                                        "Mechatronic Model ID on Server",
                                        componentTypeInfo.BodyShape.ModelData.ModelIdOnServer);
                                    SwDocumentService.SetDocumentCustomProperty(doc,
                                        "Mechatronic Model Display Name",
                                        componentTypeInfo.BodyShape.ModelData.ModelDisplayName);
                                    SwDocumentService.SetDocumentCustomProperty(doc,
                                        "Mechatronic Model File Hash",
                                        componentTypeInfo.BodyShape.ModelData.ModelFileHash);
                                    SwDocumentService.SetDocumentCustomProperty(doc,
                                        "Mechatronic Model Height",
                                        componentTypeInfo.BodyShape.Height.ToString());
                                    if (serverSettingsCache.EnableComponentsRecognition && componentTypeInfo.HasCCID)
                                    {
                                        if (serverSettingsCache.ComponentRecognitionType == ComponentRecognitionType.AllComponents ||
                                            serverSettingsCache.ComponentRecognitionType == ComponentRecognitionType.SelectedComponents && doc.GetIsUses3dModelFromAdLibrary())
                                        {
                                            SwDocumentService.SetDocumentCustomProperty(doc,
                                                serverSettingsCache.CompanyComponentId, componentTypeInfo.CompanyComponentId);
                                        }
                                    }
                                    doc.SetReadOnlyState(false);
                                    doc.Extension.SaveAs(fullFilePath, (int) swSaveAsVersion_e.swSaveAsCurrentVersion,
                                        (int) swSaveAsOptions_e.swSaveAsOptions_Silent, null, ref error, ref warning);
                                    SwHostingService.SwHostApp.CloseDoc(doc.GetTitle());
                                }
                                else
                                {
                                    // Thrown into the catch below, which logs it; the loop then
                                    // continues with the next type.
                                    throw new InformationMessageException("Failed to open: " + fullFilePath);
                                }
                            }
                            catch (InformationMessageException ex)
                            {
                                // Known failures log their own message, and other exceptions use
                                // the download-failed message with the file name. In both cases
                                // any document still open is quit.
                                errorHandlingService.LogError(ex.Message, ex);
                                if (doc != null)
                                    SwHostingService.SwHostApp.QuitDoc(doc.GetTitle());
                            }
                            catch (Exception ex)
                            {
                                errorHandlingService.LogError(string.Format(Melnotro.Designer.Mechatronic.Plugin.Common.Properties.LocalizedStrings.Unable_download_3d_model, fileName, ex.Message), ex);
                                if (doc != null)
                                    SwHostingService.SwHostApp.QuitDoc(doc.GetTitle());
                            }

                        }
                    }
                }
                finally
                {
                    // Shows part documents again and turns preloading off, even when the loop was
                    // left through break or an exception.
                    SwHostingService.SwHostApp.DocumentVisible(true, (int)swDocTemplateTypes_e.swDocTemplateTypePART);
                    SwHostingService.SwHostApp.SetUserPreferenceToggle(PreloadWithPackAndGoToggle, false);
                }
                return cachedChecksumFiles;
            }
        }

        /// <summary>
        /// Opens assembly. If assembly is not found - creates a new one.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="projectFullPath">Full path to assembly</param>
        /// <param name="isSubAssembly">Is assembly is sub-assembly?</param>
        private void EnsureAssemblyOpened(SwBoardContext context, string projectFullPath, bool isSubAssembly, bool freshPull)
        {
            // The current assembly is kept when it has a saved path and this is not a
            // sub-assembly. Otherwise a target is created or opened and saved at projectFullPath.
            // The method throws when there is no project path outside auto-test, or when no
            // assembly can be created.
            AssemblyDoc assembly = hostingService.GetCurrentAssembly();
            string fileName = null;
            if ((assembly == null || string.IsNullOrEmpty((assembly as ModelDoc2).GetPathName())) || isSubAssembly)
            {
                // Example: in a top-level pull with an unsaved current assembly, that assembly is
                // saved under projectFullPath. In a sub-assembly pull where the current assembly
                // has another path, projectFullPath is opened if the file exists, and a new
                // assembly is created otherwise.
                if (autoTestService?.IsEnabled() == true || !string.IsNullOrEmpty(projectFullPath))
                {
                    if (assembly == null)
                    {
                        assembly = SwHostingService.SwHostApp.AddNewAssembly()?.UnsafeObject as AssemblyDoc;
                    }
                    else if (isSubAssembly && (assembly as ModelDoc2).GetPathName() != projectFullPath)
                    {
                        if (!File.Exists(projectFullPath))
                            assembly = SwHostingService.SwHostApp.AddNewAssembly()?.UnsafeObject as AssemblyDoc;
                        else
                            assembly = SwHostingService.SwHostApp.OpenDoc(projectFullPath, 
                                (int) swDocumentTypes_e.swDocASSEMBLY,
                                (int) swOpenDocOptions_e.swOpenDocOptions_Silent, "")?.UnsafeObject as AssemblyDoc;
                    }

                    ModelDoc2 doc = assembly as ModelDoc2;
                    if (doc == null)
                        throw new InformationMessageException("Could not create a new assembly. Make sure default document templates are specified in Tools - Options - Default Templates");
                    fileName = projectFullPath;
                    // fileName is passed on, so the context paths follow the newly saved location
                    // rather than the assembly's earlier path.
                    doc.SaveAs(fileName);
                }
                else
                {
                    throw new InformationMessageException("ProjectFolder not defined");
                }
            }

            context.Assembly = assembly;
            InitializeBoardContextPaths(context, fileName, freshPull);
        }

        /// <summary>
        /// Stores the board's coordinate-system translation as two text custom properties; a null
        /// document is ignored.
        /// </summary>
        private void SetActiveProjectCoorinateSystemTranslation(ModelDoc2 currDoc, BoardPoint origin )
        {
            if (currDoc == null)
                return;
            SwDocumentService.SetDocumentCustomProperty(currDoc, "Mechatronic_CSTranslationX", origin.X.ToString());
            SwDocumentService.SetDocumentCustomProperty(currDoc, "Mechatronic_CSTranslationY", origin.Y.ToString());
        }

        /// <summary>
        /// Validates a design before a push. A missing or empty outline, or an outline with no
        /// point at or beyond the offset on both axes, adds errors and returns false. Components
        /// beyond negative outline bounds are only logged. The board is then opened, and
        /// notifications are added for unsupported features or region problems.
        /// </summary>
        private bool SwIsDesignValid(SwDesigndataConfiguration configuration, BoardDesignData design, 
            List<IssueDescriptor> errors, List<IssueDescriptor> warning, List<IssueDescriptor> notifications)
        {
            using (new ScopesLogger(MechatronicAddin.ErrorHandlingService, true))
            {
                #region 1. Check the Board Outline in the base assembly
                if (design.BoardOutline == null || design.BoardOutline.Shapes == null || design.BoardOutline.Shapes.Length == 0)
                {
                    errors.Add(new IssueDescriptor(design.DesignFileName, BoardObjectType.Board, LogType.Error, Status.Failed, "The current design doesn't contain a board outline or board sketch is wrong."));
                    errors.Add(new IssueDescriptor(design.DesignFileName, BoardObjectType.Board, LogType.Error, Status.Failed, "The Push operation was cancelled."));
                    return false;
                }

                var points = boardGeometryService.GetShapeOutlinePoints(design.BoardOutline.Shapes);
                // Example: an outline spanning (-1000, -1000) to (60000, 60000) passes, because
                // its corner is at least 50000 on both axes.
                if (!IsExistPositivePoints(points, 50000)) //0.05 mm == 50000
                {
                    errors.Add(new IssueDescriptor(design.DesignFileName, BoardObjectType.Board, LogType.Error, Status.Failed, "The current board outline is located in the negative coordinates."));
                    errors.Add(new IssueDescriptor(design.DesignFileName, BoardObjectType.Board, LogType.Error, Status.Failed, "The top right corner of  board should be located in positive coordinates."));
                    errors.Add(new IssueDescriptor(design.DesignFileName, BoardObjectType.Board, LogType.Error, Status.Failed, "The Push operation was cancelled."));
                    return false;
                }
                BoardPoint min;
                BoardPoint max;
                GetBounds(points, out min, out max);

                // Only components past the minimum corner, on an axis where the outline goes
                // negative, are logged. Enclosure components are ignored, and these warnings do
                // not fail validation.
                if (min.X < 0 || min.Y < 0)
                {
                    var boardComponents = design.ComponentTypes.SelectMany(x => x.Components.Where(component => !component.PartOfEnclosure));
                    foreach (var boardComponent in boardComponents)
                    {
                        if (min.X < 0 && boardComponent.Location.X < min.X ||
                            min.Y < 0 && boardComponent.Location.Y < min.Y)
                        {
                            MechatronicAddin.ErrorHandlingService.Logger.Warn(
                                string.Format(Melnotro.Designer.Mechatronic.Plugin.Common.Properties.LocalizedStrings.Component_0_located_out_of_board_in_negative_coordinates, boardComponent.Designator));
                        }
                    }
                }

                //----------------------------------------
                //open the assembly and parts as well 
                var notOppenedSuccessfully = PrepareBoardContextApplyChanges(configuration, design, false) == null;
                #endregion
                // Feature and region checks run only when the board was opened successfully.
                if (!notOppenedSuccessfully)
                {
                    // boardContext is the one just built, and BoardData is the design under
                    // validation, so this cast succeeds only for SwBoardDesignData designs.
                    var boardData = boardContext.BoardData as SwBoardDesignData;
                    if (boardData != null)
                    {
                        if (design.IsMultiRegion())
                        {
                            // Rigid-flex 2.0 designs check each region part separately. Other
                            // multi-region designs check both regions and features on the outline
                            // part.
                            if (design.IsRF20Design)
                            {
                                foreach (var kvp in boardContext.MultiRegionContext.RegionParts20)
                                {
                                    var doc = kvp.Value.GetModelDoc2() as ModelDoc2;
                                    if (TryGetUnsupportedPartFeaturesIssue(doc, design, out var warningIssue, kvp.Key))
                                    {
                                        notifications.Add(warningIssue);
                                    }
                                }
                            }
                            else
                            {
                                var outlineModelDoc = boardData.SwContext.BoardOutlinePart as ModelDoc2;
                                if (!CheckRegions(outlineModelDoc, design, notifications))
                                    return false;

                                if (TryGetUnsupportedPartFeaturesIssue(outlineModelDoc, design, out var warningIssue))
                                {
                                    notifications.Add(warningIssue);
                                }
                            }
                        }
                        else
                        {
                            if (TryGetUnsupportedPartFeaturesIssue(boardData.SwContext.BoardOutlinePart as ModelDoc2, design, out var warningIssue))
                            {
                                notifications.Add(warningIssue);
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// A feature is unsupported when its type is not in SupportedBoardFeatures, or when it is a
        /// pure sketch that is neither a multi-region cutout nor a cut-and-hole sketch. A
        /// boss-extrude sketch other than the board sketch is also unsupported. Their names are
        /// joined into one issue labelled with the design file name, plus "_" and the region name
        /// when one is given.
        /// </summary>
        private bool TryGetUnsupportedPartFeaturesIssue(ModelDoc2 modelDoc, BoardDesignData design, 
            out IssueDescriptor issue, string regionName = null)
        {
            var unsupportedFeatures = modelDoc.GetDocumentFeatures()
                                                    .Where(f => !(SwDocFeatures.SupportedBoardFeatures.Contains(f.GetTypeName2()) &&
                                                                (!f.IsPureSketchFeature() ||
                                                                    f.IsMultiRegionBoardCutoutSketchFeature() ||
                                                                    RigidFlexDocFeatures.IsCutAndHoleSketchFeature(f))) ||
                                                                SwDocFeatures.IsBossExtrudeSketchFeature(f) && !f.IsBoardSketchFeature())
                                                    .Select(f => f.GetDisplayFeatureName());
            if (unsupportedFeatures.Any())
            {
                var warningIssue = new IssueDescriptor(string.IsNullOrEmpty(regionName) ?
                    design.DesignFileName : design.DesignFileName + "_" + regionName, BoardObjectType.Board, 
                    LogType.Error, Status.None,
                            string.Format(LocalizedStrings.TheFollowingFeaturesNotSupported0, string.Join(", ", unsupportedFeatures)));
                issue = warningIssue;
                return true;
            }

            issue = null;
            return false;
        }

        /// <summary>
        /// Adds notifications: one when rigid regions exist but none is 3D-locked, and one per
        /// region whose layer thickness matches none of the part's thicknesses for its kind within
        /// ADEpsilon. For each kind with a mismatch, it also lists the part's allowed thicknesses.
        /// </summary>
        private bool CheckRegions(ModelDoc2 partDoc, BoardDesignData design, List<IssueDescriptor> notifications)
        {

            var hasRigid = design.BoardRegions.Any(x => !x.Value.IsFlex);
            var hasLocked3d = design.BoardRegions.Any(x => x.Value.IsLocked3d);
            if (hasRigid && !hasLocked3d)
            {
                notifications.Add(new IssueDescriptor(BoardObjectType.Region.ToString(), BoardObjectType.Region, LogType.Error, Status.Warning, "There are no 3D Locked rigid region."));
            }

            var flexRegionThicknesses = partDoc.GetFlexRegionThicknessRange();
            var rigidRegionThicknesses = partDoc.GetRigidRegionThicknessRange();
            var flexRightThickness = false;
            var rigidRightThickness = false;
            foreach (var designRegion in design.BoardRegions)
            {
                var region = designRegion.Value;
                // Example: ZTop 1600000 and ZBottom 0 give a height of 1600000. A rigid thickness
                // that converts to 1600005 PCB units matches, since the difference of 5 is below
                // 10.
                var regionHeight = Math.Abs(region.RegionLayerZTop - region.RegionLayerZBottom);
                var rightHeights = region.IsFlex ? flexRegionThicknesses : rigidRegionThicknesses;
                var heightFound = false;
                foreach (var rightHeight in rightHeights)
                {
                    if (Math.Abs(regionHeight - SwUnitConverter.SwToPcb(rightHeight)) < ADEpsilon) // "AD Board epsilon"
                    {
                        heightFound = true;
                        break;
                    }
                }
                // The flag for the region's kind is set, so the list of allowed thicknesses for
                // that kind is added once after the loop.
                if (!heightFound)
                {
                    notifications.Add(new IssueDescriptor(designRegion.Key, BoardObjectType.Region, LogType.Error, Status.Warning, "Region " + region.Name + " has wrong thickness"));
                    if (region.IsFlex)
                    {
                        flexRightThickness = true;
                    }
                    else
                    {
                        rigidRightThickness = true;
                    }
                }
            }
            var unit = design.Unit;
            // The list shows the part's raw thickness values, each followed by "m", rather than
            // values converted to PCB units.
            if (flexRightThickness)
            {
                var thicknesses = LocalizedStrings.MessagePossibleFlexThicknesses;
                foreach (var thickness in flexRegionThicknesses)
                {
                    thicknesses += string.Format(" {0}m", thickness);
                }
                notifications.Add(new IssueDescriptor(BoardObjectType.Region.ToString(), BoardObjectType.Region, LogType.Error, Status.Warning, thicknesses + "."));
            }
            if (rigidRightThickness)
            {
                var thicknesses = LocalizedStrings.MessagePossibleRigidThicknesses;
                foreach (var thickness in rigidRegionThicknesses)
                {
                    thicknesses += string.Format(" {0}m", thickness);
                }
                notifications.Add(new IssueDescriptor(BoardObjectType.Region.ToString(), BoardObjectType.Region, LogType.Error, Status.Warning, thicknesses + "."));
            }

            return true;
        }

        /// <summary>
        /// Returns true as soon as one point has both coordinates at or above the offset, and false
        /// for an empty sequence.
        /// </summary>
        private bool IsExistPositivePoints(IEnumerable<BoardPoint> points, int offset)
        {
            foreach (var point in points)
            {
                if (point.X >= offset && point.Y >= offset)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Finds the axis-aligned bounds in one pass, with z set to 0. With no points, min stays at
        /// int.MaxValue and max at -int.MaxValue.
        /// </summary>
        private void GetBounds(IEnumerable<BoardPoint> points, out BoardPoint min, out BoardPoint max)
        {
            int minx = int.MaxValue;
            int miny = int.MaxValue;
            int maxx = -int.MaxValue;
            int maxy = -int.MaxValue;

            foreach (var point in points)
            {
                minx = minx < point.X ? minx : point.X;
                miny = miny < point.Y ? miny : point.Y;
                maxx = maxx > point.X ? maxx : point.X;
                maxy = maxy > point.Y ? maxy : point.Y;
            }

            min = new BoardPoint(minx, miny, 0);
            max = new BoardPoint(maxx, maxy, 0);
        }

        /// <summary>
        /// Looks in assembly by the designator. Slow in memory and in time operation
        /// WARNING: Does not fount components with non-unique designators. 
        /// </summary>
        public SwAssemblyComponent GetSwComponentByDesignator(SwBoardContext boardContext, string designator, 
            SerializedSwComponentsStorage storage, List<SwAssemblyComponent> swassemblyComponentsCached = null)
        {
            // Non-RF20 boards search the cached list when one is given, otherwise all assembly
            // components. RF20 boards search the RF20 collection plus board components outside any
            // region. The first designator match wins.
            var assembly = boardContext.Assembly;
            if (assembly == null)
                return null;

            IEnumerable<SwAssemblyComponent> rigidRegionsComponents;

            IEnumerable<SwAssemblyComponent> boardComponents;
            if (!boardContext.MultiRegionContext.IsRF20Board)
            {
                rigidRegionsComponents = swassemblyComponentsCached ?? assembly.CollectSwAssemblyComponents(storage);
                boardComponents = rigidRegionsComponents;
            }
            else
            {
                boardComponents = boardContext.Assembly.CollectSwAssemblyComponentsRF20(storage);
            }

            IEnumerable<SwAssemblyComponent> noRegionComponents;
            if (!boardContext.MultiRegionContext.IsRF20Board)
            {
                rigidRegionsComponents = new List<SwAssemblyComponent>();
                noRegionComponents = rigidRegionsComponents;
            }
            else
            {
                noRegionComponents = boardContext.Assembly.GetNoRegionBoardComponentsForRf20();
            }

            return boardComponents.Concat(noRegionComponents)
                                  .FirstOrDefault(c => c.Component.Designator == designator);
        }

        /// <summary>
        /// Reads the open assembly without showing exporter errors.
        /// </summary>
        public IDesignData GetDesignData(DesignDataConfiguration configuration, ServerSettingsLazyCache serverSettingsCache, UiProgressData progressData)
        {
            return SwGetDesignData(configuration.ApplicationSpecificConfiguration as SwDesigndataConfiguration, serverSettingsCache, false, progressData);
        }

        /// <summary>
        /// Builds a project-specific configuration and reads with exporter errors shown.
        /// </summary>
        public IDesignData GetDesignDataForProject(ProjectData project, ServerSettingsLazyCache serverSettingsCache, bool forceModelsUpdate, UiProgressData progressData)
        {
            return SwGetDesignData(settingselneTra.ApplicationSpecificDesignDataConfiguration(project, false) as SwDesigndataConfiguration,
                serverSettingsCache, true, progressData);
        }

        /// <summary>
        /// The casts use as, so an argument of another type arrives at SwApplyChangesToBoard as
        /// null.
        /// </summary>
        public void ApplyChangesToBoard(object configuration, IDesignData boardData, IList<DesignChangeItemsViewModel> changes, 
            ServerSettingsLazyCache serverSettingsCache, bool isSubAssembly, UiProgressData progressData, bool freshPull = false)
        {
            SwApplyChangesToBoard(configuration as SwDesigndataConfiguration, boardData as BoardDesignData, changes, serverSettingsCache, isSubAssembly, progressData, freshPull);
        }

        public void ApplyChangesToProject(ProjectData project, IDesignData boardData, IList<DesignChangeItemsViewModel> changes, 
            ServerSettingsLazyCache serverSettingsCache, UiProgressData progressData)
        {
        }

        public IEnumerable<Board3dBodyModelData> Get3DModelsToUpload(IDesignData designData)
        {
            return SwGet3DModelsToUpload(designData);
        }

        /// <summary>
        /// Acts on the context of the most recent read, apply or validation, and does nothing
        /// before any of them.
        /// </summary>
        public void ClearExportedPartsData()
        {
            if (boardContext == null)
                return;

            IoUtilities.DeleteFolderContent(boardContext.ExportedPartsFolderPath);
        }

        /// <summary>
        /// Passing true keeps the downloaded project models; passing false empties the project Orig
        /// folder of the last context.
        /// </summary>
        public void ClearDownloadedProjectModelsData(bool notClearCachedFiles)
        {
            if (notClearCachedFiles)
                return;

            if (boardContext == null)
                return;

            IoUtilities.DeleteFolderContent(boardContext.DownloadedProjectModelsFolderPath);
        }

        /// <summary>
        /// With false, each cached file is deleted together with its checksum. The list is cleared
        /// in both cases.
        /// </summary>
        public void ClearCachedBoardDesignDecals(bool notDeleteCachedDecals)
        {
            if (!notDeleteCachedDecals)
            {
                foreach (var decal in cachedBoardDesignDecals)
                    IoUtilities.RemoveFileAndItsChecksum(decal);
            }
            cachedBoardDesignDecals.Clear();
        }

        /// <summary>
        /// Splits the pending models into missing files, empty files and the rest, and pushes only
        /// the rest, logging a warning for each skipped model. For example, from three models, one
        /// absent and one empty, one is pushed.
        /// </summary>
        public void Upload3DModels(IDesignData designData, bool forceModelsUpdate)
        {
            var changedModels = Get3DModelsToUpload(designData).ToList();
            var allMissingModels = changedModels.Where(m => !File.Exists(m.ModelFilePath)).ToList();
            var emptyModels = changedModels.Where(m => File.Exists(m.ModelFilePath) && m.ModelFilePath.IsEmptyFile()).ToList();
            foreach (var model in allMissingModels)
            {
                errorHandlingService.Logger.Warn("Could not upload model with path '" + model.ModelFilePath + "' - file not found.");
            }
            foreach (var model in emptyModels)
            {
                errorHandlingService.Logger.Warn("Skip upload model with path '" + model.ModelFilePath + "' - file is empty.");
            }
            var models = changedModels.Except(allMissingModels).Except(emptyModels).ToList();
            repositoryService.Push3dBodyModels(serverConnectionService.CheckConnectionStatus(), models, forceModelsUpdate);
        }
        
        public bool IsDesignValid(object configuration, IDesignData design, List<IssueDescriptor> errors, 
            List<IssueDescriptor> warnings, List<IssueDescriptor> notifications)
        {
            return SwIsDesignValid(configuration as SwDesigndataConfiguration, design as BoardDesignData, errors, warnings, notifications);
        }

        public IDictionary<string, IList<BoardComponentInfo>> GetComponentInfosByCCIDs(IEnumerable<string> ccids, string ccidParameterName)
        {
            return null;
        }

        public int SafePullComponentsAmountTreshold => 500;

        public bool SupportsApplication(HostingApplicationType application)
        {
            return application == HostingApplicationType.SolidWorks;
        }

        public void CleanUpBoardPrimitives(ProjectData project)
        {
        }
    }
}
