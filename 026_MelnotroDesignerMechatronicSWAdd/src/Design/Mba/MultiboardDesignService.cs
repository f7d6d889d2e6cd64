/*
 * Connects a SolidWorks multiboard assembly to the multiboard design data exchanged with a server.
 * GetDesignData walks the open assembly and turns PCB sub-assemblies and enclosure components into
 * design children, converting their transforms to PCB units, then adds the root document's custom
 * properties. ApplyChanges goes the other way. It stamps project properties on the root assembly,
 * resolves the working folders, fetches changed body models and turns each into a SolidWorks part,
 * then lets SwFromMbaImporter apply the change list before saving. The hash, display name, server
 * ID and IsMbaPartBody properties written on imported parts are the same ones read back when
 * gathering data and when checking whether a part is up to date.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Contracts.Design;
using Melnotro.Designer.Mechatronic.Contracts.Design.Board;
using Melnotro.Designer.Mechatronic.Contracts.Utilities;
using Melnotro.Designer.Mechatronic.Core;
using Melnotro.Designer.Mechatronic.SolidSDK;
using Melnotro.Designer.Mechatronic.SWAddIn.Properties;

namespace Melnotro.Designer.Mechatronic.SWAddIn.Design.Mba
{
    /// <summary>
    /// Exported through MEF as IMultiboardDesignService, and SupportsApplication limits it to
    /// SolidWorks hosting; the fields below are filled by MEF imports.
    /// </summary>
    [Export(typeof(IMultiboardDesignService))]
    public class MultiboardDesignService : IMultiboardDesignService, IApplicationSpecific
    {
        [System.ComponentModel.Composition.Import] private IRepositoryService repositoryService;
        /// <summary>
        /// Update3dModels and Upload3DModels use the imported instance; ApplyChanges replaces it
        /// with the SolidWorks-specific service from the factory once the model downloads have run.
        /// </summary>
        [System.ComponentModel.Composition.Import] private IServerConnectionService serverConnectionService;
        [System.ComponentModel.Composition.Import] private IErrorHandlingService errorHandlingService;
        [System.ComponentModel.Composition.Import] private ISwHostingService hostingService;
        [System.ComponentModel.Composition.Import] private ISwDocumentService documentService;
        [System.ComponentModel.Composition.Import] private IUserActionselneTra userActionselneTra;
        [System.ComponentModel.Composition.Import] private IApplicationSpecificServiceFactory applicationSpecificServiceFactory;
        [System.ComponentModel.Composition.Import] private ISwSettingselneTra settingselneTra;

        /// <summary>
        /// Requires the active SolidWorks document to be an assembly that has already been saved;
        /// otherwise it returns without changes, and an unsaved one also logs an error. The steps
        /// run in a fixed order: project properties are written, models are fetched and converted
        /// to parts, and only then is the server connection checked. A null status therefore leaves
        /// the new parts on disk but skips the importer and the final save.
        /// </summary>
        public void ApplyChanges(ProjectData project, IMbaDesignData currentData, IMbaDesignData newDesignData,
            IList<DesignChangeItemsViewModel> changes, Dictionary<string, string> definedMbaPcbPaths,
            Dictionary<string, string> definedPcbVariants, UiProgressData progressData = null)
        {
            var selectedBoard = SwHostingService.SwHostApp?.SolidActiveDoc?.UnsafeObject as AssemblyDoc;
            if (selectedBoard == null)
            {
                return;
            }
            var modelDoc = (ModelDoc2) selectedBoard;
            if (string.IsNullOrEmpty(modelDoc.GetPathName()))
            {
                errorHandlingService.LogError(LocalizedStrings.ErrorSaveRootAssembly);
                return;
            }
            // The project ID is stored under both ManagedMbaProjectGuid and ManagedProjectGuid;
            // GetDesignData reads ManagedProjectGuid from child PCB documents to match them to
            // projects.
            SwDocumentService.SetDocumentCustomProperty(modelDoc, "ManagedMbaProjectGuid", project.ID);
            SwDocumentService.SetDocumentCustomProperty(modelDoc, "ManagedProjectName", project.Name);
            SwDocumentService.SetDocumentCustomProperty(modelDoc, "ManagedProjectGuid", project.ID);
            // Root document properties are copied only when some change item marks a Multiboard
            // properties update. Each name/value pair of the new data is then set, and names
            // missing from the new data keep their current value.
            var hasDocumentPropertyChange = changes.Any(c =>
                c.Changes.Any(ci => ci.ObjectType == DataChangeObjectType.Multiboard && ci.ChangeType == DataChangeType.PropertiesUpdate));
            if (hasDocumentPropertyChange)
            {
                foreach (var pair in newDesignData.Properties)
                {
                    SwDocumentService.SetDocumentCustomProperty(modelDoc, pair.Item1, pair.Item2);
                }
            }
            var configuration = settingselneTra.ApplicationSpecificDesignDataConfiguration(project) as SwDesigndataConfiguration;
            // Only partsFolderPath and downloadedModelsFolderPath are used below; the call also
            // creates any of the folders that are missing.
            InitializeMultiboardPaths(configuration, out string edmFolderPath,
                out string downloadedModelsFolderPath, out string partsFolderPath);
            // Fetching must come first because ImportMissing3dBodyModels reads each model's
            // ModelFilePath from disk and skips models whose file does not exist.
            Update3dModels(project, currentData, downloadedModelsFolderPath, changes);
            ImportMissing3dBodyModels(partsFolderPath, changes);
            serverConnectionService = applicationSpecificServiceFactory.GetService<IServerConnectionService>(HostingApplicationType.SolidWorks);
            // A null status stops here, before the importer changes the assembly and before it is
            // saved.
            if (serverConnectionService.CheckConnectionStatus() == null)
            {
                return;
            }
            var projectService = applicationSpecificServiceFactory.GetService<IProjectService>(HostingApplicationType.SolidWorks);
            // Null PCB path and variant maps are replaced by empty dictionaries, so the importer
            // always receives instances.
            var importer = new SwFromMbaImporter(currentData, hostingService, userActionselneTra, documentService,
                errorHandlingService, projectService, serverConnectionService, partsFolderPath, definedMbaPcbPaths ?? new Dictionary<string, string>(),
                definedPcbVariants ?? new Dictionary<string, string>());
            // Change items from all view models are flattened into one sequence, in their original
            // order, before being applied.
            importer.ApplyChanges(changes.SelectMany(c => c.Changes), progressData);
            // Save2(true) saves silently, so no dialog interrupts the batch.
            modelDoc.Save2(true);
        }

        /// <summary>
        /// Converts each changed body model into a SolidWorks part file under partsFolderPath and
        /// reuses an existing file when its stored hash matches. Bodies are grouped by
        /// ModelDisplayName and only the first model of each group is processed, so bodies sharing
        /// a display name share one part file. A failure for one model is logged and the loop goes
        /// on, except when a fallback import returns null, which stops all remaining models.
        /// </summary>
        private void ImportMissing3dBodyModels(string partsFolderPath, IList<DesignChangeItemsViewModel> changes)
        {
            using (new ScopesLogger(MechatronicAddin.ErrorHandlingService, logTraceOnly: false))
            {
                var warnings = 0;
                var errors = 0;
                // Disable saving options dialogs
                SwHostingService.SwHostApp.SetUserPreferenceIntegerValue((int) swUserPreferenceIntegerValue_e.swGenerateToolBoxPartsInterchangeMode, (int) swToolBoxPartsInterchangeMode_e.swToolBoxGenerateWithEmbeddedRefCopy);
                // These preferences apply to the whole SolidWorks session. The input-dimension
                // toggle is set back to false after the loop, and part document visibility is
                // turned back on in the finally block.
                SwHostingService.SwHostApp.SetUserPreferenceToggle((int) swUserPreferenceToggle_e.swInputDimValOnCreate, true);
                // Part documents are opened hidden, so imported models are not shown while they
                // are converted.
                SwHostingService.SwHostApp.DocumentVisible(false, (int)swDocTemplateTypes_e.swDocTemplateTypePART);
                try
                {
                    foreach (var group in changes
                        .SelectMany(model => model.Changes)
                        .Where(item => item.ChangeType == DataChangeType.Update && item.ObjectType == DataChangeObjectType.Body)
                        .Select(item => item.MbaObject)
                        .OfType<IMbaPartBody>()
                        .Select(body => body.ModelData)
                        .GroupBy(data => data.ModelDisplayName))
                    {
                        var modelData = group.First();
                        // For example, display name Housing becomes Housing plus the part
                        // extension; illegal path characters are stripped only when the full path
                        // is built below.
                        var filename = modelData.ModelDisplayName + SolidConstants.SolidPartFileExtension;
                        try
                        {
                            var partPath = Path.Combine(partsFolderPath, SwDesignUtils.RemoveIllegalPathChars(filename));
                            // Check if existing model shares same hash with downloaded one, in such case omit creating
                            if (File.Exists(partPath))
                            {
                                // The document manager reads the properties without opening the
                                // file in SolidWorks. A file with no properties, or with a hash
                                // property that differs, falls through and is rebuilt.
                                using (var doc = SolidDocManager.DMApp.GetDocument(partPath, true))
                                {
                                    if (doc.GetProperties(false).Length != 0)
                                    {
                                        // Only the first property named exactly Mechatronic Model
                                        // File Hash is compared, using ordinal, case-sensitive
                                        // matching.
                                        var upToDate = false;
                                        foreach (var property in doc.GetProperties(false))
                                        {
                                            if (string.Equals(property.Item1, "Mechatronic Model File Hash"))
                                            {
                                                upToDate = string.Equals(property.Item2, modelData.ModelFileHash);
                                                break;
                                            }
                                        }
                                        if (upToDate)
                                        {
                                            errorHandlingService.Logger.Trace("Model up to date: " + partPath);
                                            // Moves on to the next group and leaves the existing
                                            // part file untouched.
                                            continue;
                                        }
                                    }
                                }
                            }
                            errorHandlingService.Logger.Debug($"Importing {modelData.ModelFilePath}");
                            // A model that is not present locally is logged and skipped rather
                            // than thrown, so the other models still import.
                            if (!File.Exists(modelData.ModelFilePath))
                            {
                                MechatronicAddin.ErrorHandlingService.Logger.Error($"Failed to import, no model downloaded: {modelData.ModelDisplayName}");
                                continue;
                            }
                            ModelDoc2 model = SwHostingService.SwHostApp.LoadDoc(modelData.ModelFilePath)?.UnsafeObject;
                            if (model == null)
                            {
                                // Caught by the InformationMessageException handler below, which
                                // logs the message and moves on to the next model.
                                throw new InformationMessageException($"Failed to import: {modelData.ModelFilePath}, error: {errors}");
                            }
                            // Workaround for SolidWorks problem:
                            // When a Step or Parasolid model is imported, in some cases it has incorrect absolute position to the assembly origin
                            if (model is PartDoc part)
                            {
                                // GetPartBox returns two opposite corners as six values, lower
                                // corner first. For example, corners (0, 0, 0.01) and (0.05, 0.03,
                                // 0.01) give extents x 0.05, y 0.03 and z 0. Because z is below
                                // epsilon, the body is re-imported through
                                // SwParts.Import3dModelIntoPart with partPath.
                                if (part.GetPartBox(true) is double[] box)
                                {
                                    const double epsilon = 0.00001;
                                    var x = Math.Abs(box[0] - box[3]);
                                    var y = Math.Abs(box[1] - box[4]);
                                    var z = Math.Abs(box[2] - box[5]);
                                    if (x < epsilon || y < epsilon || z < epsilon)
                                    {
                                        // Import in another way
                                        SwHostingService.SwHostApp.CloseDoc(model.GetTitle());
                                        model = SwParts.Import3dModelIntoPart(modelData, partPath,
                                            swSaveAsmAsPartOptions_e.swSaveAsmAsPart_ExteriorComponents, null) as ModelDoc2;
                                        if (model != null)
                                        {
                                            errorHandlingService.LogWarning(
                                                string.Format(Plugin.Common.Properties.LocalizedStrings.MessageModelWasNotProperlyImported, modelData.ModelDisplayName));
                                        }
                                        else
                                        {
                                            errorHandlingService.LogError(string.Format(Plugin.Common.Properties.LocalizedStrings.MessageModelWasNotProperlyImportedWhileReplacing, modelData.ModelDisplayName));
                                            // Leaves the foreach, so no further models are
                                            // imported in this call.
                                            break;
                                        }
                                    }
                                }
                            }
                            errorHandlingService.Logger.Trace("Setting up model properties");
                            // The empty string selects the document-level custom properties rather
                            // than those of a configuration. These four values are read back by
                            // the hash check above and by GetDesignData.
                            var customPropertyManager = model.Extension.CustomPropertyManager[""];
                            customPropertyManager.Add2("IsMbaPartBody", (int)swCustomInfoType_e.swCustomInfoText, bool.TrueString);
                            customPropertyManager.Add2("Mechatronic Model ID on Server", (int)swCustomInfoType_e.swCustomInfoText, modelData.ModelIdOnServer);
                            customPropertyManager.Add2("Mechatronic Model Display Name", (int)swCustomInfoType_e.swCustomInfoText, modelData.ModelDisplayName);
                            customPropertyManager.Add2("Mechatronic Model File Hash", (int)swCustomInfoType_e.swCustomInfoText, modelData.ModelFileHash);
                            model.SetReadOnlyState(false);
                            // Saves silently in the current version. Success is judged by whether
                            // partPath exists afterwards, not by the errors and warnings counters.
                            model.Extension.SaveAs(partPath, (int) swSaveAsVersion_e.swSaveAsCurrentVersion, (int) swSaveAsOptions_e.swSaveAsOptions_Silent, null, ref errors, ref warnings);
                            SwHostingService.SwHostApp.CloseDoc(model.GetTitle());
                            // If SaveAs produced no file, the model is imported again as a part
                            // and its document closed; a null result logs an error and stops the
                            // loop.
                            if (!File.Exists(partPath))
                            {
                                errorHandlingService.Logger.Error($"Failed to save as a part the imported model: '{modelData.ModelFilePath}'");
                                //import as part instead of loading from file directly
                                model = SwParts.Import3dModelIntoPart(modelData, partPath,
                                    swSaveAsmAsPartOptions_e.swSaveAsmAsPart_ExteriorComponents, null) as ModelDoc2;
                                if (model != null)
                                {
                                    errorHandlingService.LogWarning(
                                        string.Format(Plugin.Common.Properties.LocalizedStrings.MessageModelWasNotProperlyImported, modelData.ModelDisplayName));
                                    SwHostingService.SwHostApp.CloseDoc(model.GetTitle());
                                }
                                else
                                {
                                    errorHandlingService.LogError(string.Format(Plugin.Common.Properties.LocalizedStrings.MessageModelWasNotProperlyImportedWhileReplacing, modelData.ModelDisplayName));
                                    break;
                                }
                            }
                        }
                        catch (InformationMessageException ex)
                        {
                            errorHandlingService.LogError(ex.Message, ex);
                        }
                        catch (Exception e)
                        {
                            // Any other failure is logged with the file name and exception
                            // message, and processing continues with the next model.
                            errorHandlingService.LogError(string.Format(Plugin.Common.Properties.LocalizedStrings.Unable_download_3d_model, filename, e.Message), e);
                        }
                    }
                }
                finally
                {
                    // Runs even when an exception escapes the loop, so part documents become
                    // visible again.
                    SwHostingService.SwHostApp.DocumentVisible(true, (int) swDocTemplateTypes_e.swDocTemplateTypePART);
                }
                SwHostingService.SwHostApp.SetUserPreferenceToggle((int) swUserPreferenceToggle_e.swInputDimValOnCreate, false);
            }
        }

        /// <summary>
        /// Collects the model data of every updated body, using the same filter as
        /// ImportMissing3dBodyModels. The repository then fetches missing files into
        /// downloadedModelsFolderPath, which is passed as both folder arguments, and ToList runs
        /// the lazy query once before the call.
        /// </summary>
        private void Update3dModels(ProjectData project, IMbaDesignData currentData,
            string downloadedModelsFolderPath, IList<DesignChangeItemsViewModel> changes)
        {
            var bodies = changes.SelectMany(model => model.Changes)
                .Where(item => item.ChangeType == DataChangeType.Update && item.ObjectType == DataChangeObjectType.Body)
                .Select(item => item.MbaObject).OfType<IMbaPartBody>().Select(body => body.ModelData);
            repositoryService.DownloadMissing3dBodyModels(serverConnectionService.CheckConnectionStatus(true),
                bodies.ToList(), downloadedModelsFolderPath, downloadedModelsFolderPath);
        }

        /// <inheritdoc />
        public IEnumerable<Board3dBodyModelData> Get3DModelsToUpload(IMbaDesignData designData)
        {
            // Every child of kind Body is taken as a part body and its model data is returned,
            // while PCB children are left out. The result is lazy and is evaluated again on each
            // enumeration.
            return designData.Children
                .Where(c => c.ObjectKind == MbaObjectKind.Body)
                .Select(b => (b as IMbaPartBody).ModelData);
        }

        public void Upload3DModels(ProjectData project, IMbaDesignData designData)
        {
            var modelsData = Get3DModelsToUpload(designData);
            // Connection status is checked just before pushing, and the list is materialized so
            // the repository gets a fixed snapshot.
            var connectionStatus = serverConnectionService.CheckConnectionStatus(true);
            repositoryService.Push3dBodyModels(connectionStatus, modelsData.ToList());
        }

        /// <summary>
        /// Builds design data from the active SolidWorks session. PCB sub-assemblies become
        /// MbaPartPcb children, enclosure components become MbaPartBody children, and the current
        /// document's custom properties become the property list. The project argument supplies
        /// only the ID, the local folder and the path configuration.
        /// </summary>
        public IMbaDesignData GetDesignData(ProjectData project, List<ProjectData> childPcbProjects, UiProgressData progressData = null)
        {
            var configuration = settingselneTra.ApplicationSpecificDesignDataConfiguration(project) as SwDesigndataConfiguration;
            // Only the exported parts folder is used here, as the target for enclosure exports;
            // the call also makes sure the other folders exist.
            InitializeMultiboardPaths(configuration, out string outExportedPartsFolderPath,
                out string outDownloadedModelsFolderPath, out string partsFolderPath);
            // Projects flagged as multiboard are excluded; only the rest can become PCB children.
            var gatherablePcbProjects = documentService.GetAvailableProjects().Where(data => !data.IsMultiboard);
            var children = new List<IMbaObject>();
            foreach (var child in gatherablePcbProjects)
            {
                var component = SwComponents.GetComponentByPath(child.AssemblyInstancePath, errorHandlingService);
                var childModel = component.GetModelDoc2() as ModelDoc2;
                var managedProjectGuid = SwDocumentService.GetDocumentCustomProperty(childModel, "ManagedProjectGuid");
                var type = SwDocumentService.GetDocumentCustomProperty(childModel, "ManagedProjectType");
                // Only documents whose ManagedProjectType parses as PCB are added, and a missing
                // type property skips the project silently.
                if (type != null && type.ProjectTypeFromString() == ProjectType.PCB)
                {
                    // PCB projects missing from childPcbProjects are skipped, with the GUID
                    // matched case-insensitively; the warning is logged only when no progress data
                    // is supplied.
                    if (!childPcbProjects.Any(p => p.ID.Equals(managedProjectGuid, StringComparison.InvariantCultureIgnoreCase)))
                    {
                        if (progressData == null)
                        {
                            errorHandlingService.LogWarning(string.Format(LocalizedStrings.Pcb0NotSent, child.Name));
                        }
                        continue;
                    }
                    // The component transform is converted to a transformation, and its
                    // translation is rescaled from SolidWorks units to PCB units.
                    var transformation = SwTransform.ConvertMathTransformToTransformation(component.Transform2)
                        .ConvertTranslation(SwUnitConverter.SwToPcb);
                    var path = (child.ProjectAssembly as ModelDoc2).GetPathName();
                    // HasConstraints is true when the component reports at least one mate; a null
                    // or non-array result counts as no mates.
                    var bodyChild = new MbaPartPcb
                    {
                        Transform = transformation.TransformationMatrix,
                        Title = child.Name,
                        Name = child.Name,
                        DocumentPath = path,
                        ManagedProjectGuid = managedProjectGuid,
                        Instance = component,
                        HasConstraints = component.GetMates() is object[] mates && mates.Any()
                    };
                    children.Add(bodyChild);
                }
            }
            var enclosureModels = documentService.EnclosureModels;
            foreach (var enclosureModel in enclosureModels)
            {
                // Enclosures whose component cannot be resolved to a Component2 are logged and
                // left out of the design.
                if (!(enclosureModel.Component is Component2 component))
                {
                    errorHandlingService.LogWarning(
                        string.Format(Plugin.Common.Properties.LocalizedStrings.Mechanical_entity_cant_be_resolved_0, enclosureModel.Name));
                    continue;
                }
                var doc = (ModelDoc2) component.GetModelDoc2();
                // Model data is read back from the custom properties that
                // ImportMissing3dBodyModels writes on imported parts.
                var model = new Board3dBodyModelData
                {
                    ModelDisplayName = SwDocumentService.GetDocumentCustomProperty(doc, "Mechatronic Model Display Name"),
                    ModelFileHash = SwDocumentService.GetDocumentCustomProperty(doc, "Mechatronic Model File Hash"),
                    ModelIdOnServer = SwDocumentService.GetDocumentCustomProperty(doc, "Mechatronic Model ID on Server")
                };

                var alreadyExported =
                    SwDocumentService.GetDocumentCustomProperty(doc, "IsMbaPartBody");
                // Export happens unless IsMbaPartBody holds True (compared case-insensitively).
                // Missing or empty values lead to the export; True skips it.
                if (!string.Equals(alreadyExported, bool.TrueString, StringComparison.OrdinalIgnoreCase))
                {
                    // Enclosures that do not carry the IsMbaPartBody marker are exported as body
                    // parts into the exported parts folder, under a corrected name.
                    SwComponents.Export3dBodyPart(outExportedPartsFolderPath, component, model, SwDesignUtils.CorrectName(enclosureModel.Name),
                        true, false);
                }
                var transformation =
                    SwTransform.ConvertMathTransformToTransformation(component.Transform2)
                        .ConvertTranslation(SwUnitConverter.SwToPcb);

                var bodyChild = new MbaPartBody
                {
                    Name = enclosureModel.Name, Designator = enclosureModel.GetDesignator(), ModelData = model,
                    Transform = transformation.TransformationMatrix, Instance = component,
                    HasConstraints = component.GetMates() is object[] mates && mates.Any()
                };
                children.Add(bodyChild);
            }
            // Every document-level custom property of the current document is copied as a
            // name/value pair; ApplyChanges writes these back when a multiboard properties update
            // is present.
            var properties = new List<Tuple<string, string>>();
            var doc2 = (ModelDoc2) documentService.GetCurrentDocument();
            CustomPropertyManager mgr = doc2.Extension.CustomPropertyManager[""];
            foreach (string name in mgr.GetNames())
            {
                properties.Add(new Tuple<string, string>(name, mgr.Get(name)));
            }
            return new MbaDesignData()
            {
                ProjectId = project.ID,
                ProjectFolder = project.LocalFolder,
                Children = children,
                Properties = properties.ToArray()
            };
        }

        public IEnumerable<ProjectData> GetChildProjectsToUpload(IMbaDesignData designData)
        {
            // Here we assume there is only single pcb assembly included within
            // every multiboard assembly, so we do not return any child
            return new List<ProjectData>();
        }

        /// <summary>
        /// Performs no checks: every design is reported valid and warnings is left unchanged.
        /// </summary>
        public bool IsDesignValid(IMbaDesignData design, List<string> warnings)
        {
            return true;
        }

        public bool SupportsApplication(HostingApplicationType applicationId)
        {
            return applicationId == HostingApplicationType.SolidWorks;
        }

        /// <summary>
        /// Localizes multiboard specific folder paths.
        /// When not defined in the difference project flags, gets default values.
        /// </summary>
        private void InitializeMultiboardPaths(SwDesigndataConfiguration configuration,
            out string exportedPartsFolderPath,
            out string downloadedModelsFolderPath, out string partsFolderPath)
        {
            using (new ScopesLogger(MechatronicAddin.ErrorHandlingService, logTraceOnly: false))
            {
                // Every folder is derived from the path of the first available multiboard
                // project's root assembly, so such a project must be open and saved.
                var root = documentService.GetAvailableProjects().FirstOrDefault(data => data.IsMultiboard)
                    .RootAssembly as ModelDoc2;
                var path = root.GetPathName();
                var projFolderPath = Path.GetDirectoryName(path);
                var baseName = Path.GetFileNameWithoutExtension(path);
                var edmFolderPath = FileSystemDesingUtils.GetElectronicPartsSubfolderName(projFolderPath, baseName, settingselneTra.EnableFlatFolderStructure, true);
                // Paths of 128 characters or more fall back to a shorter folder inside the project
                // folder. For example, base name ControllerEnclosureAssembly gives Controller-EDM,
                // and names shorter than 10 characters are kept whole through Math.Min.
                if (edmFolderPath.Length >= 128)
                {
                    var nl = Math.Min(10, baseName.Length);
                    edmFolderPath = Path.Combine(projFolderPath, $"{baseName.Substring(0, nl)}-EDM");
                }
                // A configured parts library path takes precedence and may contain environment
                // variables, which are expanded; otherwise parts go into the EDM folder itself.
                if (!string.IsNullOrEmpty(configuration.PartsLibraryFolderPath))
                {
                    partsFolderPath = Environment.ExpandEnvironmentVariables(configuration.PartsLibraryFolderPath);
                }
                else
                {
                    partsFolderPath = edmFolderPath;
                }
                // Each folder is created when absent, so callers can write into it without further
                // checks.
                if (!Directory.Exists(partsFolderPath))
                {
                    Directory.CreateDirectory(partsFolderPath);
                }
                MechatronicAddin.ErrorHandlingService.Logger.Info("Parts Folder Path: " + partsFolderPath);
                // Expt and Orig are always subfolders of the EDM folder, even when parts go to a
                // separate library.
                exportedPartsFolderPath = Path.Combine(edmFolderPath, "Expt");
                if (!Directory.Exists(exportedPartsFolderPath))
                {
                    Directory.CreateDirectory(exportedPartsFolderPath);
                }
                MechatronicAddin.ErrorHandlingService.Logger.Info("Exported Parts Folder Path: " + exportedPartsFolderPath);
                downloadedModelsFolderPath = Path.Combine(edmFolderPath, "Orig");
                if (!Directory.Exists(downloadedModelsFolderPath))
                {
                    Directory.CreateDirectory(downloadedModelsFolderPath);
                }
                MechatronicAddin.ErrorHandlingService.Logger.Info("Downloaded Models Folder Path: " + downloadedModelsFolderPath);
            }
        }
    }
}
