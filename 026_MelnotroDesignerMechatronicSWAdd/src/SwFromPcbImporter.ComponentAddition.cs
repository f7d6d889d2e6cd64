/*
 * Applies PCB design changes to the SolidWorks board assembly: it inserts added components and
 * mechanical-region parts, renames designators, updates component-type properties and applies
 * shape changes. ApplyComponentAdditionChanges first turns mechanical-region items and added board
 * components into ComponentInfo records. AddComponentsForComponentType resolves one part file per
 * component type and one PCB-to-SolidWorks transform per component. The records are then grouped
 * by board region and inserted into the root assembly or the region's sub-assembly through
 * AddComponentsToAssembly. Components of hidden types are not inserted but kept as serialized
 * components, and both batch paths hide the FeatureManager tree and assembly windows, restoring
 * them in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.IO;
using System.Linq;
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Contracts.Design.Board;
using Melnotro.Designer.Mechatronic.Contracts.Utilities;
using Melnotro.Designer.Mechatronic.Plugin.Common;
using Melnotro.Designer.Mechatronic.SWAddIn.Design;
using Melnotro.Designer.Mechatronic.SWAddIn.Extensions;
using Melnotro.Designer.Mechatronic.SWAddIn.Serialization;
using LinearAlgebra.Matricies;
using Newtonsoft.Json;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using SwAddInUiResources = Melnotro.Designer.Mechatronic.SWAddIn.Properties;

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    internal partial class SwFromPcbImporter
    {
        /// <summary>
        /// Returns at once when both addedComponents and mechanicalRegionChangedObjects are empty.
        /// A failure inside one component type is logged and the next type is processed. A failure
        /// during insertion skips the remaining region groups, but the finally block still restores
        /// the UI and the originally active document.
        /// </summary>
        private void ApplyComponentAdditionChanges(ServerSettingsLazyCache serverSettingsCache)
        {
            using (var scopesLogger = new ScopesLogger(MechatronicAddin.ErrorHandlingService))
            {
                if (!addedComponents.Any() &&
                    !mechanicalRegionChangedObjects.Any())
                {
                    scopesLogger.Debug("No components ot regionchenged object to process");
                    return;
                }

                // Set only when a region sub-assembly is activated, so the finally block
                // reactivates initialDocPath only after a real document switch.
                bool switchedDoced = false;
                var initialDocPath = SwHostingService.SwHostApp.SolidActiveDoc.PathName;

                // Hides the FeatureManager tree and assembly document windows for the whole batch;
                // the finally block turns both back on whatever happens inside the try.
                SwHostingService.SwHostApp.SetUserPreferenceToggle((int)swUserPreferenceToggle_e.swFeatureManagerHideAll,
                    true);
                SwHostingService.SwHostApp.DocumentVisible(false, (int)swDocTypes_e.swDocASSEMBLY);
                try
                {
                    // Holds every designator scheduled so far and is shared across all component
                    // types, so a designator that turns up under two types is scheduled once, by
                    // the first type processed.
                    var addedObjects = new HashSet<string>();
                    var componentsInfo = new List<ComponentInfo>();

                    progressData?.Update(
                        $@"Applying {DataChangeObjectType.ComponentType} Change...");


                    // Mechanical-region records are queued before any board component; each
                    // dictionary key is used as the part file path for every item in its list.
                    foreach (var mechanical in mechanicalRegionChangedObjects)
                    {
                        componentsInfo.AddRange(mechanical.Value.Select(item =>
                            GetComponentInfoForMechanicalPart(item, mechanical.Key)));
                    }

                    foreach (var pair in addedComponents)
                    {
                        var path = pair.Key;
                        try
                        {
                            var objectsToAdd = new List<BoardComponent>();
                            foreach (var item in pair.Value)
                            {
                                // Added items supply the new object, and any other change type
                                // supplies the existing board object; the as-cast gives null for
                                // anything that is not a BoardComponent.
                                if (item.ChangeType == DataChangeType.Added)
                                {
                                    objectsToAdd.Add(item.NewObject as BoardComponent);
                                }
                                else
                                {
                                    objectsToAdd.Add(item.BoardObject as BoardComponent);
                                }
                            }

                            // The component type is read from the first entry only. An empty list
                            // makes First throw, and that is caught below and logged for this
                            // path.
                            var componentType = objectsToAdd.First().ComponentType;

                            scopesLogger.Debug($"Adding components of type '{path}'");
                            AddComponentsForComponentType(componentType, objectsToAdd, addedObjects, componentsInfo,
                                serverSettingsCache);
                            // The count is cumulative, covering mechanical-region records and
                            // every type processed so far, not just the current type.
                            scopesLogger.Debug($"{componentsInfo.Count} components are prepared to be inserted");
                            progressData?.IncProgress();
                        }
                        catch (Exception e)
                        {
                            errorHandlingService.LogError(
                                string.Format(SwAddInUiResources.LocalizedStrings.Unable_add_components_to_type, path,
                                    e.Message),
                                e);
                        }
                    }

                    scopesLogger.Debug("Inserting components");
                    // Groups by region name. A null or empty key, or a name not found in
                    // ComponentAssemblies, leaves activeAssembly as the root board assembly.
                    foreach (var grouped in componentsInfo.GroupBy(x => x.BoardRegionName))
                    {
                        AssemblyDoc activeAssembly = boardContext.Assembly;
                        Component2 activeComponent = null;
                        var regionPath = string.Empty;
                        if (!string.IsNullOrEmpty(grouped.Key) &&
                            boardContext.MultiRegionContext.ComponentAssemblies.TryGetValue(grouped.Key,
                                out activeComponent))
                        {
                            // The region component's model is used as the target assembly;
                            // regionPath is set, and the document switched, only when that model
                            // is also a ModelDoc2.
                            var regionCompDoc = activeComponent.GetModelDoc2();
                            activeAssembly = (AssemblyDoc)regionCompDoc;
                            ModelDoc2 regionModelDoc;
                            if ((regionModelDoc = regionCompDoc as ModelDoc2) != null)
                            {
                                regionPath = regionModelDoc.GetPathName();
                                // The region document is made active so the insertion happens in
                                // it; switchedDoced marks that the original document must be
                                // reactivated later.
                                SwHostingService.SwHostApp.ActivateDoc(regionPath, false);
                                scopesLogger.Debug(
                                    $"Activating region assembly {regionPath} to insert compoents there ");
                                switchedDoced = true;
                            }
                        }

                        AddComponentsToAssembly(grouped.ToList(), activeAssembly);

                        // The region document is closed only if it is still the active document
                        // after insertion; paths are compared case-insensitively.
                        if (!string.IsNullOrEmpty(regionPath) &&
                            string.Equals(regionPath, SwHostingService.SwHostApp.SolidActiveDoc.PathName,
                                StringComparison.OrdinalIgnoreCase))
                        {
                            SwHostingService.SwHostApp.CloseDoc(regionPath);
                        }
                    }
                }
                catch (Exception ex)
                {
                    errorHandlingService.LogError(ex.Message, ex);
                }
                finally
                {
                    // Reactivation is skipped when no switch happened or the starting document has
                    // no path, as with a document that was never saved.
                    if (switchedDoced && !string.IsNullOrEmpty(initialDocPath))
                        SwHostingService.SwHostApp.ActivateDoc(initialDocPath, false);

                    SwHostingService.SwHostApp.DocumentVisible(true, (int)swDocTypes_e.swDocASSEMBLY);
                    SwHostingService.SwHostApp.SetUserPreferenceToggle(
                            (int)swUserPreferenceToggle_e.swFeatureManagerHideAll,
                            false);
                }
            }
        }

        /// <summary>
        /// Builds the record for a mechanical-region item from its new object. Placement comes from
        /// the object's transform within its region's Z range, converted to SolidWorks coordinates.
        /// No designator is set, and IsMechanicalComponent = true makes AddComponentsToAssembly
        /// skip designator assignment for it.
        /// </summary>
        private ComponentInfo GetComponentInfoForMechanicalPart(DesignChangeItem designChangeItem, string path)
        {
            BoardComponent bc = (BoardComponent)designChangeItem.NewObject;
            string regionName = bc.BoardRegionName;

            BoardZRange region = boardContext.GetLocalRegionZRange(regionName);

            // boardGeometryService decides whether the inner-body transform or the plain component
            // transform is used before the PCB-to-SolidWorks conversion.
            DoubleMatrix transformation = SwTransform.TranslationPcbToSw(
                boardGeometryService.IsUseInnerBodyTransformationForBoardComponent(bc)
                    ? bc.GetInnerBodyTransformationOnBoard(region, errorHandlingService)
                    : bc.GetComponentTransformationOnBoard(region));
            var info = new ComponentInfo()
            {
                BoardRegionName = regionName,
                ComponentTypeId = bc.ComponentType.Id,
                PartFullPath = path,
                Transform = transformation,
                IsMechanicalComponent = true
            };

            return info;
        }

        /// <summary>
        /// Inserts one region's records into one assembly, then shows each configuration of that
        /// assembly in turn and writes designators onto the newly inserted non-mechanical
        /// components. An empty list returns before anything is touched.
        /// </summary>
        private void AddComponentsToAssembly(List<ComponentInfo> componentsInfo, AssemblyDoc assembly)
        {
            using (var scopesLogger = new ScopesLogger(MechatronicAddin.ErrorHandlingService))
            {
                if (!componentsInfo.Any())
                {
                    scopesLogger.Debug("No components to add");
                    return;
                }

                // The returned array lines up index by index with componentsInfo, with a null entry
                // for a component that could not be inserted; the designator loop below reads
                // componentsInfo[index] for components[index].
                SwAssemblyComponent[] components = AddComponentsToAssembly(assembly, componentsInfo);

                scopesLogger.Debug(
                    $"Added {components.Count(c => c != null)} components: {string.Join(",", components.Where(c => c != null).Select(c => c.Component.Designator))}");

                // Remembers the active configuration so that the finally block can switch back to
                // it, even if showing another configuration throws.
                ModelDoc2 activeDocument = (ModelDoc2)assembly;

                var oldConfiguration = activeDocument.ConfigurationManager.ActiveConfiguration.Name;
                scopesLogger.Debug($"Current configuration is {oldConfiguration}");
                try
                {
                    scopesLogger.Debug("Updating configurations for added components");
                    // Designators are set once per configuration because each configuration is
                    // shown before GetComponents is called; the true argument asks for top-level
                    // components only.
                    foreach (var configuration in (activeDocument.GetConfigurationNames() as object[])
                             .Select(s => s as string))
                    {
                        activeDocument.ShowConfiguration2(configuration);
                        object[] c;
                        if ((c = assembly.GetComponents(true) as object[]) != null)
                        {
                            foreach (var index in Enumerable.Range(0, components.Length).Where(i => components[i] != null))
                            {
                                // Matches by component name and takes the first hit; null slots in
                                // components are already filtered out by the index range.
                                Component2 swComponent = c.Select(p => p as Component2).FirstOrDefault(comp =>
                                    comp.Name == components[index].Component.Name);
                                // Mechanical records carry no designator, so only board components
                                // get one.
                                if (swComponent != null && !componentsInfo[index].IsMechanicalComponent)
                                    swComponent.SetDesignator(componentsInfo[index].Designator);
                            }
                        }
                    }
                }
                finally
                {
                    //return to the general currently active configuration
                    scopesLogger.Debug($"Restoring current configutation { oldConfiguration}");
                    activeDocument.ShowConfiguration2(oldConfiguration);
                }
            }
        }

        /// <summary>
        /// Handles one component type. It decides whether the type is hidden, resolves a part file
        /// (vault first, then a generated file in the parts folder, imported when absent), and then
        /// either schedules a ComponentInfo per board component or serializes it.
        /// </summary>
        private void AddComponentsForComponentType(BoardComponentType componentType,
            List<BoardComponent> objectsToAdd, ICollection<string> addedObjects, List<ComponentInfo> componentsInfo,
            ServerSettingsLazyCache serverSettingsCache)
        {
            using (var scopesLogger = new ScopesLogger(MechatronicAddin.ErrorHandlingService))
            {
                bool isTypeHidden = BoardComponentTypeUtils.IsComponentTypeToBeHidden(componentType,
                    settingselneTra, measurementUnitselneTra);

                if (isTypeHidden)
                {
                    scopesLogger.Debug($"Component type {componentType.Id} to be hidden per rules");
                }

                // For visible types an empty part name is filled from the display name; hidden
                // types are left unchanged.
                if (!isTypeHidden && string.IsNullOrEmpty(componentType.BodyShape.ModelData.ModelPartName))
                {
                    componentType.BodyShape.ModelData.ModelPartName = componentType.BodyShape.ModelData.ModelDisplayName;
                }

                var pathName = "";
                var isEcadProvided = false;
                // The vault path is looked up even for hidden types, but it is only used when the
                // type is visible.
                var dmsPath = BoardComponentTypeUtils.GetDmsModelPathName(componentType, serverSettingsCache);
                if (!isTypeHidden && !string.IsNullOrEmpty(dmsPath))
                {
                    scopesLogger.Debug($"Trying to use the SW PDM model from {dmsPath}");
                    if (SwPDMUtils.HasEdmVaultLibrary())
                    {
                        // The vault path is expected as "folder:file"; for example
                        // "Lib:R0603.sldprt" gives folder "Lib" and file "R0603.sldprt". Any other
                        // number of colon-separated pieces leaves pathName empty, which logs the
                        // warning and falls back to the parts folder.
                        var pathSplitted = dmsPath.Split(new[] { ':' });
                        if (pathSplitted.Length == 2)
                        {
                            var folderName = pathSplitted[0];
                            var fileName = pathSplitted[1];
                            pathName = SwPDMUtils.GetEdmVaultFile(folderName, fileName);
                        }
                    }
                    else
                    {
                        scopesLogger.Debug("EdmVault library is not available");
                    }
                    if (string.IsNullOrEmpty(pathName))
                    {
                        //log warning
                        MechatronicAddin.ErrorHandlingService.LogWarning($"Model for components of type {componentType.Id} cannot be obtained from SW PDM");
                    }
                    else
                    {
                        // Marks the model as supplied from the vault; later this forces the
                        // inner-body transform for every component of the type.
                        isEcadProvided = true;
                    }
                }

                // The fallback runs for visible types whenever no vault file was found. The file
                // name is the generated MCAD model name with illegal path characters removed, plus
                // ".sldprt", placed in the board's parts folder.
                if (!isTypeHidden && string.IsNullOrEmpty(pathName))
                {
                    var componentName = SwDesignUtils.RemoveIllegalPathChars
                       (componentType.GenerateMcadModelName(serverSettingsCache, errorHandlingService, false, false)) + ".sldprt";
                    pathName = Path.Combine(boardContext.PartsFolderPath, componentName);
                    scopesLogger.Debug($"Component type {componentType.Id} to be inserted from the part {pathName}");
                    // An existing part file is reused as is. Otherwise the model is imported into
                    // a new part, which is then closed by title so it does not stay open during
                    // the insertion.
                    if (!File.Exists(pathName))
                    {
                        scopesLogger.Debug($"Importing component part into {pathName} for component type {componentType.Id}");
                        PartDoc part =
                            SwParts.ImportComponentModelIntoPart(componentType, pathName, serverSettingsCache);
                        SwHostingService.SwHostApp.CloseDoc(((ModelDoc)part).GetTitle());
                    }
                }

                foreach (var boardComponent in objectsToAdd)
                {
                    try
                    {
                        // Skips designators already scheduled by an earlier type or earlier in
                        // this list, so each designator yields at most one record.
                        if (addedObjects.Contains(boardComponent.Designator))
                        {
                            continue;
                        }

                        BoardZRange region = boardContext.GetLocalRegionZRange(boardComponent.BoardRegionName);
                        scopesLogger.Debug(boardComponent.GetPlacementInfoString());

                        // The inner-body transform is used when the geometry service asks for it
                        // or when the model came from the vault; otherwise the component's own
                        // board transform is used.
                        DoubleMatrix transformation = SwTransform.TranslationPcbToSw(
                            boardGeometryService.IsUseInnerBodyTransformationForBoardComponent(boardComponent) || isEcadProvided
                                ? boardComponent.GetInnerBodyTransformationOnBoard(region, errorHandlingService)
                                : boardComponent.GetComponentTransformationOnBoard(region));

                        // Visible components are queued for insertion and their designators
                        // recorded. Hidden ones are neither queued nor added to addedObjects.
                        if (!isTypeHidden)
                        {
                            ComponentInfo info = new ComponentInfo()
                            {
                                ComponentTypeId = componentType.Id,
                                Designator = boardComponent.Designator,
                                PartFullPath = pathName,
                                Transform = transformation,
                                IsLockedOnBoard = boardComponent.IsLocked,
                                BoardRegionName = boardComponent.BoardRegionName
                            };
                            componentsInfo.Add(info);
                            addedObjects.Add(boardComponent.Designator);
                            scopesLogger.Debug(
                                $"Scheduling addition of component {boardComponent} " +
                                $"into {(string.IsNullOrEmpty(boardComponent.BoardRegionName) ? "root assembly" : boardComponent.BoardRegionName + " region")} " +
                                $"{(boardComponent.IsMcadUsesOwn3dBody ? "(uses own body)" : ("(uses AD body) " + ((boardComponent.ComponentType?.BodyShape?.ModelData?.IsEcadProvidesRaw3dModel == true) ? "(applies footprint transform)" : "(ignores footprint transform)")))}");

                        }
                        else
                        {
                            // A hidden component is kept as a serialized record holding its
                            // transform, region, designator, lock state and model properties. When
                            // serializedComponentsStorage is null, nothing is stored.
                            var swSerializedComponent = new SerializedSwComponent
                            {
                                Transformation = transformation,
                                BoardRegion = boardComponent.BoardRegionName,
                                Designator = boardComponent.Designator,
                                IsLocked = boardComponent.IsLocked
                            };
                            swSerializedComponent.SetProperties(
                                SwParts.GetModelProperties(componentType, serverSettingsCache));
                            serializedComponentsStorage?.AddOrUpdateSerializedComponent(swSerializedComponent);
                            scopesLogger.Debug($"Serializing hidden component {boardComponent}");
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure is logged with the component's Id, and the remaining
                        // components of the type are still processed.
                        errorHandlingService.LogError
                        (string.Format(SwAddInUiResources.LocalizedStrings.Unable_add_board_component, boardComponent.Id,
                            ex.Message),
                            ex);
                    }
                }
            }
        }

        /// <summary>
        /// Only renames a designator. It returns without logging unless both the new and the board
        /// object are BoardComponents, looks up the SolidWorks component by the old designator, and
        /// warns when none is found.
        /// </summary>
        private void ApplyBoardComponentPropertiesChange(DesignChangeItem change,
            List<SwAssemblyComponent> swassemblyComponents)
        {
            using (var scopesLogger = new ScopesLogger(MechatronicAddin.ErrorHandlingService, flush: false))
            {
                if (!(change.NewObject is BoardComponent newComponent) ||
                    !(change.BoardObject is BoardComponent boardComponent)) return;


                SwAssemblyComponent assemblyCompoent = GetSwComponentForBoardComponent(boardContext,
                    boardComponent.Designator, serializedComponentsStorage, null);
                if (assemblyCompoent == null)
                {
                    errorHandlingService.Logger.Warn(
                        "Could not update component designator for component with old designator '" +
                        boardComponent.Designator + "': no component found with such designator.");
                }
                else
                {
                    ISwComponentProxy targetComponent = assemblyCompoent.Component;

                    if (newComponent.Designator !=
                        boardComponent.Designator)
                    {
                        scopesLogger.Debug("Update component's designator from '" + boardComponent.Designator +
                                           "' to '" +
                                           newComponent.Designator + "'");

                        // Assigning through the proxy is the only write here; a change in any
                        // other property is only traced.
                        targetComponent.Designator = newComponent.Designator;
                    }

                    scopesLogger.Trace($@"Component properties changed for {newComponent.Designator}");
                }
            }
        }

        /// <summary>
        /// Updates every component of the changed type, except those whose designator appears in
        /// removedObjects. Each one is looked up and warned about when missing. A component with a
        /// live instance has its model resolved and updated; without an instance, the type's custom
        /// properties are set on the proxy instead.
        /// </summary>
        private void ApplyComponentTypePropertiesChange(DesignChangeItem change,
            List<SwAssemblyComponent> swassemblyComponents)
        {
            BoardComponentType componentType = change.BoardComponentType;
            if (componentType == null) return;

            foreach (var component in componentType.Components.Where(component =>
                         removedObjects.FirstOrDefault(item => item.ObjectDesignator == component.Designator) == null))
            {
                SwAssemblyComponent assemblyCompoent = GetSwComponentForBoardComponent(boardContext,
                    component.Designator, serializedComponentsStorage, swassemblyComponents);
                if (assemblyCompoent == null)
                {
                    errorHandlingService.Logger.Warn(
                        "Could not update component type properties for component designator '" + component.Designator + "': no component found with such designator.");
                }
                else
                {
                    errorHandlingService.Logger.Debug("Successfully found SW component with designator '" + component.Designator + "' to perform component type propeties update.");
                    if (assemblyCompoent.Component.Instance != null)
                    {
                        ModelDoc2 compModelDoc = assemblyCompoent.Component.Instance.EnsureComponentResolved(true);
                        // Only models flagged as using the 3D model from the AD library are
                        // rewritten; any other resolved model is left unchanged and unsaved.
                        if (compModelDoc != null && compModelDoc.GetIsUses3dModelFromAdLibrary())
                        {
                            SwDocumentService.SetComponentTypeCustomProperties(change.BoardComponentType,
                                compModelDoc);
                            // The height is formatted with the invariant culture, so 1.5 is
                            // written as "1.5" on every machine locale, never "1,5".
                            SwDocumentService.SetDocumentCustomProperty(compModelDoc, "Mechatronic Model Height", change.BoardComponentType.BodyShape.Height.ToString(CultureInfo.InvariantCulture));
                            // Saves the part so the new custom properties persist on disk, not
                            // just in the open model.
                            compModelDoc.Save();
                        }
                    }
                    else
                    {
                        assemblyCompoent.Component.SetProperties(SwDocumentService.GetCustomPropertiesAsDictionary(change.BoardComponentType));
                    }
                }
            }
        }

        /// <summary>
        /// Returns at once for an empty sequence. The board assembly is rebuilt before the UI is
        /// hidden, and each change is applied in its own try block, so one failure is logged with
        /// its designator and the rest still run. The finally block restores the windows and the
        /// tree.
        /// </summary>
        private void ApplyShapeChanges(IEnumerable<DesignChangeItem> shapeChanges,
            UiProgressData progressData = null)
        {
            using (var scopesLogger = new ScopesLogger(MechatronicAddin.ErrorHandlingService, flush: false))
            {
                if (!shapeChanges.Any()) return;

                // Progress goes to the progressData argument rather than the member used in
                // ApplyComponentAdditionChanges; a null argument means no progress is reported.
                progressData?.Update($@"ComponentType shape changes...");

                boardContext.Assembly.ForceRebuild();

                SwHostingService.SwHostApp.SetUserPreferenceToggle(
                    (int)swUserPreferenceToggle_e.swFeatureManagerHideAll,
                    true);
                SwHostingService.SwHostApp.DocumentVisible(false, (int)swDocTypes_e.swDocASSEMBLY);
                try
                {
                    foreach (var change in shapeChanges)
                    {
                        try
                        {
                            scopesLogger.Debug($"Aplying {change}");

                            // Each change is applied on its own, and progress advances only after
                            // it succeeds.
                            ApplyComponentTypeShapeChange(change);
                            progressData?.IncProgress();
                        }
                        catch (Exception e)
                        {
                            errorHandlingService.LogError(
                                string.Format(
                                    SwAddInUiResources.LocalizedStrings.Unable_apply_shape_change_to_component_type,
                                    change.ObjectDesignator, e.Message), e);
                        }
                    }
                }
                finally
                {
                    SwHostingService.SwHostApp.DocumentVisible(true, (int)swDocTypes_e.swDocASSEMBLY);
                    SwHostingService.SwHostApp.SetUserPreferenceToggle(
                            (int)swUserPreferenceToggle_e.swFeatureManagerHideAll,
                            false);
                }
            }
        }
    }
}
