/*
 * Turns design change items into edits of the active SolidWorks assembly. ApplyChanges fetches the
 * available projects only when something is being added. It then groups the additions so each PCB
 * project or body model is inserted with one AddComponents3 call, and after that applies movements
 * and removals one at a time. PCB additions check out the project file once per managed project
 * GUID and cache its path in the shared path dictionary. Body parts are loaded from the parts
 * folder and then passed to the enclosure command. Document notifications are suspended while a
 * checkout runs or a validation file is open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Contracts.Design.Board;
using Melnotro.Designer.Mechatronic.Plugin.Common.Properties;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace Melnotro.Designer.Mechatronic.SWAddIn.Design.Mba
{
    internal class SwFromMbaImporter
    {
        #region Fields

        private readonly IMbaDesignData currentData;
        private readonly ISwHostingService hostingService;
        private readonly IUserActionselneTra userActionselneTra;
        private readonly ISwDocumentService documentService;
        private readonly IErrorHandlingService errorHandlingService;
        private readonly IProjectService projectService;
        private readonly IServerConnectionService serverConnectionService;

        private readonly string partsFolderPath;
        /// <summary>
        /// Maps a managed project GUID to the full PCB assembly path. It is filled in during
        /// additions and held by reference rather than copied, so the caller's dictionary sees new
        /// entries, and later groups or later calls skip the checkout.
        /// </summary>
        private readonly Dictionary<string, string> definedMbaPcbPaths;
        /// <summary>
        /// Maps a managed project GUID to a PCB variant name. It is only read when a checkout is
        /// needed.
        /// </summary>
        private readonly Dictionary<string, string> definedPcbVariants;

        #endregion

        #region Constructors

        public SwFromMbaImporter(IMbaDesignData currentData, ISwHostingService hostingService, IUserActionselneTra userActionselneTra, ISwDocumentService documentService, IErrorHandlingService errorHandlingService, 
            IProjectService projectService, IServerConnectionService serverConnectionService, 
            string partsFolderPath, Dictionary<string, string> definedMbaPcbPaths, Dictionary<string, string> definedPcbVariants)
        {
            this.currentData = currentData;
            this.hostingService = hostingService;
            this.userActionselneTra = userActionselneTra;
            this.documentService = documentService;
            this.errorHandlingService = errorHandlingService;
            this.projectService = projectService;
            this.serverConnectionService = serverConnectionService;

            this.partsFolderPath = partsFolderPath;
            this.definedMbaPcbPaths = definedMbaPcbPaths;
            this.definedPcbVariants = definedPcbVariants;
        }

        #endregion

        /// <summary>
        /// Additions run before all other changes. Change types other than Addition, Movement and
        /// Removing are ignored.
        /// </summary>
        public void ApplyChanges(IEnumerable<DesignChangeItem> changes, UiProgressData progressData)
        {
            // Stays empty when there is no addition or when the connection check returns null; a
            // checkout then receives an empty project list.
            ProjectData[] availableProjects = new ProjectData[] {};
            if (changes.Any(item => item.ChangeType == DataChangeType.Addition))
            {
                var result = serverConnectionService.CheckConnectionStatus(false);
                if (result != null)
                {
                    availableProjects = projectService.GetAvailableProjects(result, progressData);
                }
            }
            
            AssemblyDoc assemblyDoc = hostingService.GetCurrentAssembly();
            var validations = new Dictionary<string, bool>();

            var additions = changes.Where(item => item.ChangeType == DataChangeType.Addition);
            // Example keys: two PCB items with GUID G both give "Pcb_G" and share one group, so
            // the project is checked out once and both instances go in with one call. Body parts
            // group by model display name, and other kinds group by their own name.
            var grouping = additions
                .GroupBy(change =>
                    {
                        var mbaObject = change.MbaObject;
                        if (mbaObject.ObjectKind == MbaObjectKind.Pcb)
                        {
                            if (mbaObject is IMbaPartPcb mbaPartPcb)
                            {
                                return $"{mbaPartPcb.ObjectKind}_{mbaPartPcb.ManagedProjectGuid}";
                            }
                        }

                        if (mbaObject.ObjectKind == MbaObjectKind.BodyPart)
                        {
                            if (mbaObject is IMbaPartBody mbaPartBody)
                            {
                                return $"{mbaObject.ObjectKind}_{mbaPartBody.ModelData.ModelDisplayName}";
                            }
                        }
                        return $"{mbaObject.ObjectKind}_{mbaObject.Name}";
                    }
                );

            foreach (var group in grouping)
            {
                ApplyAdditionChange(assemblyDoc, group, progressData, availableProjects, partsFolderPath, validations);
            }

            // Apply other changes
            foreach (var change in changes.Except(additions))
            {
                switch (change.ChangeType)
                {
                    case DataChangeType.Movement:
                            ApplyPlacementChange(change);
                        break;
                    case DataChangeType.Removing:
                            ApplyRemovingChange(change, progressData);
                        break;
                }
            }
        }

        /// <summary>
        /// Skips items whose Instance is not a Component2. Body parts are not deleted from the
        /// assembly. Instead, their enclosure model entry is dropped, matched by comparing the
        /// first PathToComponent entry with the component's select-by-ID string.
        /// </summary>
        private void ApplyRemovingChange(DesignChangeItem change, UiProgressData progressData)
        {
            if (!(change.MbaObject.Instance is Component2 component)) return;
            
            if (change.MbaObject.ObjectKind == MbaObjectKind.BodyPart) // Enclosure add-in item            
            {
                var swDoc = SwHostingService.SwHostApp?.SolidActiveDoc?.UnsafeObject;
                if (swDoc != null)
                {
                    var pathToCompnent = component.GetSelectByIDString();
                    var enclosureBodies = documentService.EnclosureModels;
                    var delEnclosureBody =
                        enclosureBodies.FirstOrDefault(body => body.PathToComponent.FirstOrDefault() == pathToCompnent);
                    if (delEnclosureBody != null)
                    {
                        enclosureBodies.Remove(delEnclosureBody);
                        // The shortened list is assigned back through the property, and then the
                        // update is raised with the active document's path.
                        documentService.EnclosureModels = enclosureBodies;
                        documentService.RaiseEnclosureModelsUpdated(swDoc.GetPathName());
                    }
                }
            }
            else
            {
                SwComponents.RemoveSwComponentsFromAssembly(hostingService.GetCurrentAssembly(), new List<Component2>{component});
            }
        }

        /// <summary>
        /// Adds every item of one group in a single AddComponents3 call. The paths, positions and
        /// options lists stay parallel: entry i of paths goes with the i-th block of transform
        /// values in positions and the i-th empty option string. Kinds other than Pcb and BodyPart
        /// add nothing.
        /// </summary>
        private void ApplyAdditionChange(AssemblyDoc assemblyDoc, IEnumerable<DesignChangeItem> grouping, UiProgressData uiProgressData, ProjectData[] availableProjects, string partsFolderPath, Dictionary<string, bool> validations)
        {
            var firstChange = grouping.FirstOrDefault();
            if (firstChange == null) return;
            var paths = new List<string>();
            var positions = new List<double>();
            var options = new List<string>();

            // Get all data
            if (firstChange.MbaObject.ObjectKind == MbaObjectKind.Pcb)
            {
                var mbaPartPcb = (IMbaPartPcb)firstChange.MbaObject;
                var managedProjectGuid = mbaPartPcb.ManagedProjectGuid;

                // A cached path is reused. Otherwise the project is checked out, and its path is
                // cached only if the checkout succeeds.
                if (!definedMbaPcbPaths.TryGetValue(managedProjectGuid, out var fullPcbPath))
                {
                    try
                    {
                        documentService.ActiveDocNotificationSuspended = true;
                        var pcbVariant = string.Empty;
                        // When no variant is defined, TryGetValue sets pcbVariant to null, so the
                        // checkout receives null rather than an empty string.
                        definedPcbVariants.TryGetValue(managedProjectGuid, out pcbVariant);
                        var isSuccess = userActionselneTra.CheckoutPcbByManagedProjectGuid(managedProjectGuid,
                            availableProjects, uiProgressData,
                            pcbVariant,
                            ref fullPcbPath, true);

                        if (!isSuccess)
                        {
                            errorHandlingService.LogWarning($"Failed to add PCB part {mbaPartPcb.Name}");
                            // Returning here skips every item in the group, not only the first
                            // one.
                            return;
                        }

                        definedMbaPcbPaths[managedProjectGuid] = fullPcbPath;
                    }
                    finally
                    {
                        // The finally block turns notifications back on even if the checkout
                        // throws.
                        documentService.ActiveDocNotificationSuspended = false;
                    }
                }
                else
                {
                    // True whenever currentData already holds a PCB with this GUID. The cached
                    // file is opened to confirm its ManagedProjectGuid property only when no such
                    // PCB is found.
                    var currDesignHasMoreThanOnePcbObj = currentData.Children.OfType<IMbaPartPcb>().FirstOrDefault(pcb => pcb.ManagedProjectGuid == managedProjectGuid) != null;
                    if (!currDesignHasMoreThanOnePcbObj && IsPcbProjectWithManagedProjectGuid(fullPcbPath, managedProjectGuid) == false)
                    {
                        errorHandlingService.LogWarning(string.Format(LocalizedStrings.WarningPcbDoesNotCorrespondToMbProject, mbaPartPcb.Name));
                        return;
                    }
                }

                foreach (var pcbChange in grouping)
                {
                    // Every instance in the group points to the same checked-out file.
                    paths.Add(fullPcbPath);
                    // Convert.ToInt32 rounds each value to the nearest integer, with halves going
                    // to the even number, before unit conversion: 2.5 becomes 2 and 3.5 becomes 4.
                    var bodyTransformation = BodyTransformation.FromTransformationMatrix(pcbChange.MbaObject.Transform)
                        .ConvertTranslation(d => SwUnitConverter.PcbToSw(Convert.ToInt32(d)));
                    double[] positionArray = SwTransform.ConvertDoubleMatrixToMathTransform(bodyTransformation.TransformationMatrix).ArrayData;
                    positions.AddRange(positionArray);
                    options.Add("");
                }

                assemblyDoc.AddComponents3(paths.ToArray(), positions.ToArray(), options.ToArray());
            }

            if (firstChange.MbaObject.ObjectKind == MbaObjectKind.BodyPart)
            {
                foreach (var bodyPartChange in grouping.Select(item => item.MbaObject).OfType<IMbaPartBody>())
                {
                    // Example: display name "Lid" becomes "Lid.sldprt" under partsFolderPath,
                    // after RemoveIllegalPathChars has been applied.
                    string modelDisplayName = SwDesignUtils.RemoveIllegalPathChars(bodyPartChange.ModelData.ModelDisplayName) + ".sldprt";

                    var fullComponentName = System.IO.Path.Combine(partsFolderPath, modelDisplayName);
                    paths.Add(fullComponentName);

                    var bodyTransformation = BodyTransformation.FromTransformationMatrix(bodyPartChange.Transform)
                        .ConvertTranslation(d => SwUnitConverter.PcbToSw(Convert.ToInt32(d)));

                    double[] positionArray = SwTransform.ConvertDoubleMatrixToMathTransform(bodyTransformation.TransformationMatrix).ArrayData;
                    positions.AddRange(positionArray);
                    options.Add("");
                }

                // Unlike the PCB branch, this one keeps the returned array because the new
                // components are needed for selection.
                object[] components = assemblyDoc.AddComponents3(paths.ToArray(), positions.ToArray(), options.ToArray());

                // Redefine enclosure bodies based on added body parts
                var swDocument = SwHostingService.SwHostApp?.SolidActiveDoc?.UnsafeObject;
                if (swDocument != null )
                {
                    // Clearing first keeps earlier selections out, so only the components just
                    // added are selected when AddEnclosureCommandExecute runs; entries that are
                    // not Component2 are skipped.
                    swDocument.ClearSelection2(true);
                    foreach (var swComponent in components.OfType<Component2>())
                    {
                        swComponent.Select(true);
                    }

                    documentService.AddEnclosureCommandExecute(true);

                }
            }
        }

        /// <summary>
        /// Opens the assembly silently and compares its ManagedProjectGuid custom property with the
        /// given GUID by exact, case-sensitive string equality. Returns false when the document
        /// cannot be opened.
        /// </summary>
        private bool IsPcbProjectWithManagedProjectGuid(string projectFullPath,
            string partPcbManagedProjectGuid)
        {
            ModelDoc2 modelDoc = null;
            var docTitle = string.Empty;

            try
            {
                documentService.ActiveDocNotificationSuspended = true;

                var doc = SwHostingService.SwHostApp.OpenDoc(projectFullPath, (int)swDocumentTypes_e.swDocASSEMBLY, (int)swOpenDocOptions_e.swOpenDocOptions_Silent, string.Empty);
                modelDoc = doc?.UnsafeObject;

                if (modelDoc == null)
                {
                    return false;
                }
                
                docTitle = doc.Title;

                var managedProjectGuidDocCustomProp = SwDocumentService.GetDocumentCustomProperty(modelDoc, "ManagedProjectGuid");
                return partPcbManagedProjectGuid == managedProjectGuidDocCustomProp;
            }
            finally
            {
                // Closes the document by title only when the open succeeded. Notifications resume
                // in every case.
                if (modelDoc != null && !string.IsNullOrEmpty(docTitle))
                {
                    SwHostingService.SwHostApp.CloseDoc(docTitle);
                }
                documentService.ActiveDocNotificationSuspended = false;
            }
        }

        /// <summary>
        /// Moves the existing component held by OldObject to the new item's transform. Items
        /// without a Component2 instance are skipped silently.
        /// </summary>
        private void ApplyPlacementChange(DesignChangeItem change)
        {
            if (!(change.OldObject is IMbaObject instance)) return;
            if (!(instance.Instance is Component2 component)) return;
            component.Transform2 = SwTransform.ConvertDoubleMatrixToMathTransform(SwTransform.TranslationPcbToSw(change.MbaObject.Transform));
        }
    }
}
