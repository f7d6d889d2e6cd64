/*
 * Applies board design changes to a SolidWorks assembly: it swaps the 3D model of a component
 * type, moves a component, fixes or unfixes components, and finds the top or bottom faces of a
 * board. Each component is looked up by designator, first through designService and then in
 * serialized storage. A component with a live Instance is changed through the assembly selection.
 * The code clears the selection, selects instances and then calls ReplaceComponents2, FixComponent
 * or UnfixComponent. A serialized component without an instance has its data or IsLocked changed
 * directly. On multi-region boards, changes are grouped by BoardRegionName and applied inside that
 * region's subassembly, and a finally block re-activates the document that was active before.
 */
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Contracts.Design.Board;
using Melnotro.Designer.Mechatronic.Contracts.Utilities;
using Melnotro.Designer.Mechatronic.Plugin.Common;
using Melnotro.Designer.Mechatronic.SolidSDK;
using Melnotro.Designer.Mechatronic.SWAddIn.Design;
using Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex;
using Melnotro.Designer.Mechatronic.SWAddIn.Extensions;
using Melnotro.Designer.Mechatronic.SWAddIn.Serialization;
using LinearAlgebra.Matricies;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    partial class SwFromPcbImporter
    {
        #region Import visitor

        /// <summary>
        /// Set to true through SetUserPreferenceToggle before the region loop in
        /// ApplyComponentTypeShapeChange, and set back to false in that method's finally block.
        /// </summary>
        private const int InMemoryOpenToggle = 455;

        /// <summary>
        /// Builds a part file for the new shape when the body is tall enough. Then, region by
        /// region, it selects every live instance of the type and replaces them with that part.
        /// Serialized components instead get their model data, type id and guid properties
        /// rewritten and saved to storage.
        /// </summary>
        private void ApplyComponentTypeShapeChange(DesignChangeItem change)
        {
            using (ScopesLogger log = new ScopesLogger(MechatronicAddin.ErrorHandlingService))
            {
                string componentTypeId = change.BoardComponentType.Id;
                var type = boardContext.BoardData.GetComponentTypeById(componentTypeId);

                log.Debug($"Applying shape change for {componentTypeId}");

                //this is a case for new component type
                var ignoreZSizeInCoord = measurementUnitselneTra.UnitToCoord(BoardUnitType.MILS, (double)settingselneTra.IgnoreComponentsSmallerThanHeight);
                // Stays null when the body is below the height threshold, so no replacement
                // happens, although serialized components are still updated.
                string newModelPath = null;
                // The ignore threshold setting is in mils and is converted by UnitToCoord into
                // coordinate units, so it compares directly with BodyShape.Height; a body exactly
                // at the threshold still gets a model.
                if (type.BodyShape.Height >= ignoreZSizeInCoord)
                {
                    // The file name is the generated MCAD model name with illegal path characters
                    // removed, plus ".sldprt", inside the board's parts folder.
                    var newModelFileName = SwDesignUtils.RemoveIllegalPathChars(type.GenerateMcadModelName(serverSettingsCache, errorHandlingService)) +
                                           ".sldprt";

                    newModelPath = Path.Combine(boardContext.PartsFolderPath, newModelFileName);

                    // The opened part is closed again by its title right away. If it cannot be
                    // opened, only a warning is logged and newModelPath stays set, so
                    // ReplaceComponents2 is still called with that path.
                    var part = SwParts.OpenComponentModelPart(type, boardContext, serverSettingsCache, true);
                    if (part != null)
                    {
                        ModelDoc2 modelDoc = (ModelDoc2)part;
                        SwHostingService.SwHostApp.CloseDoc(modelDoc.GetTitle());
                    }
                    else
                    {
                        errorHandlingService.Logger.Warn($"Part {newModelFileName} cannot be opened or imported");
                    }
                }

                // Set once any region subassembly has been activated, so the finally block knows
                // to re-activate the document whose path is captured on the next line.
                bool assemblyIsOff = false;
                string currentDocPath = SwHostingService.SwHostApp.SolidActiveDoc.PathName;
                // The toggle and the hidden window apply only to the region loop and are undone at
                // the end, also when an exception is thrown inside the loop.
                SwHostingService.SwHostApp.SetUserPreferenceToggle(InMemoryOpenToggle, true);
                SwHostingService.SwHostApp.DocumentVisible(false, 1);//hide document window
                try
                {
                    // Components with an empty region name, or a name missing from
                    // ComponentAssemblies, are handled in the top-level assembly; the others are
                    // handled in their region's subassembly.
                    foreach (var group in type.Components.GroupBy(component => component.BoardRegionName))
                    {
                        // The top-level selection is cleared at the start of every group, so
                        // instances selected for one group are not replaced again in the next.
                        AssemblyDoc assembly = boardContext.Assembly;
                        if (assembly is ModelDoc2)
                        {
                            ((ModelDoc2) assembly).ClearSelection2(true);
                        }

                        if (!string.IsNullOrEmpty(group.Key) && boardContext.MultiRegionContext.ComponentAssemblies.TryGetValue(group.Key, out var regionComponent))
                        {
                            // The region component's model becomes the target assembly, and it is
                            // activated by path so that selection and replacement act on that
                            // document.
                            dynamic regionComponentModel = regionComponent.GetModelDoc2();
                            assembly = (AssemblyDoc)regionComponentModel;
                            if (regionComponentModel is ModelDoc2 regionComponentModelDoc)
                            {
                                SwHostingService.SwHostApp.ActivateDoc(regionComponentModelDoc.GetPathName(), false);
                                assemblyIsOff = true;
                            }
                        }

                        foreach (var component in group)
                        {
                            // No swassemblyComponents list is passed here, so the lookup relies on
                            // designService and serialized storage alone.
                            var swcomponent = GetSwComponentForBoardComponent(boardContext, component.Designator, serializedComponentsStorage)?.Component;

                            if (swcomponent == null)
                            {
                                errorHandlingService.Logger.Warn($"Could not find component with designator '{component.Designator}' on updating component shape.");
                                continue;
                            }

                            // Live instances are only appended to the selection; the single
                            // ReplaceComponents2 call after the loop swaps all of them together.
                            if (swcomponent.Instance != null)
                            {
                                swcomponent.Instance.Select(append: true);
                                continue;
                            }

                            // Without a live instance, the proxy is treated as a serialized
                            // component: its 3D data, type id and both guid properties are
                            // updated, and the result is written back with
                            // AddOrUpdateSerializedComponent.
                            var serialized = (SerializedSwComponent)swcomponent;

                            serialized.Update3dModelData(type.BodyShape, errorHandlingService);
                            serialized.UpdateComponentTypeId(type.Id, errorHandlingService);
                            serialized.SetProperty("Mechatronic Item Guid", type.ItemGuid);
                            serialized.SetProperty("Mechatronic Revision Guid", type.RevisionGuid);
                            serializedComponentsStorage.AddOrUpdateSerializedComponent(serialized);
                        }

                        if (!string.IsNullOrEmpty(newModelPath))
                        {
                            // Acts on whatever is selected in the group's assembly, matching
                            // configurations by name.
                            assembly.ReplaceComponents2(newModelPath, "", true, (int) swReplaceComponentsConfiguration_e.swReplaceComponentsConfiguration_MatchName, true);
                        }
                    }
                }
                finally
                {
                    // The earlier document is re-activated only when a region subassembly took its
                    // place and a path was captured.
                    if (assemblyIsOff && !string.IsNullOrEmpty(currentDocPath))
                    {
                        SwHostingService.SwHostApp.ActivateDoc(currentDocPath, false);
                    }
                    SwHostingService.SwHostApp.DocumentVisible(true, 1);//show document window
                    SwHostingService.SwHostApp.SetUserPreferenceToggle(InMemoryOpenToggle, false);
                }
            }
        }

        /// <summary>
        /// Moves one component to its new placement. It returns silently unless both sides of the
        /// change are BoardComponents, the new designator exists on the board, and the old
        /// designator maps to a SolidWorks component.
        /// </summary>
        private void ApplyComponentPlacementChange(DesignChangeItem change, List<SwAssemblyComponent> swassemblyComponents)
        {
            using (ScopesLogger log = new ScopesLogger(MechatronicAddin.ErrorHandlingService))
            {
                if (!(change.BoardObject is BoardComponent oldComponent && change.NewObject is BoardComponent newComponent))
                {
                    return;
                }

                var objOnBoard = boardContext.BoardData.GetBoardObjectByDesignator(newComponent.Designator);
                if (objOnBoard == null)
                {
                    return;
                }

                // The SolidWorks component is found by the old designator, while the board object
                // comes from the new one.
                var swassemblyComponent = GetSwComponentForBoardComponent(boardContext, oldComponent.Designator, serializedComponentsStorage, swassemblyComponents);
                if (swassemblyComponent == null)
                {
                    return;
                }


                if (!(objOnBoard is BoardComponent innerComponent))
                {
                    return;
                }

                ISwComponentProxy swcomponent = swassemblyComponent.Component;

                // Serialized proxies have no Instance, so for them this is false and only the ECAD
                // raw-model flag decides.
                bool usesOwn3dModel = swcomponent.Instance != null && !swcomponent.Instance.GetIsUses3dModelFromAdLibrary();
                // A null anywhere along ComponentType, BodyShape or ModelData counts as false.
                bool includeInnerBodyTransform = innerComponent.ComponentType?.BodyShape?.ModelData?.IsEcadProvidesRaw3dModel ?? false;
                string logString = $"Applying placement change for component {newComponent}. ";
                if (usesOwn3dModel)
                {
                    logString += "The component uses own 3D model, ";
                }
                else
                {
                    logString += "The component uses AD 3D model, ";
                }

                if (includeInnerBodyTransform)
                {
                    logString += "incoming placement includes inner body transform";
                }
                else
                {
                    logString += "incoming placement does not include inner body transform";
                }
                log.Debug(logString);

                // The region comes from the current board object and sets the Z range used by
                // either transform.
                var boardRegionZRange = boardContext.GetLocalRegionZRange(innerComponent.BoardRegionName);

                // Uses the inner body transform when either flag is true, and the plain component
                // transform only when both are false; for example, a library model with
                // IsEcadProvidesRaw3dModel false takes the component transform.
                var m = usesOwn3dModel || includeInnerBodyTransform
                    ? newComponent.GetInnerBodyTransformationOnBoard(boardRegionZRange, errorHandlingService)
                    : newComponent.GetComponentTransformationOnBoard(boardRegionZRange);

                // The board-space matrix is converted to the SolidWorks convention before being
                // assigned, and assigning Transformation is what moves the component.
                m = SwTransform.TranslationPcbToSw(m);

                swcomponent.Transformation = m;
            }
        }

        /// <summary>
        /// RF10 and RF20 boards are handled region by region; every other board applies the whole
        /// lockedStateChanges field to the top-level assembly.
        /// </summary>
        private void ApplyComponentLockedStateChanges(List<SwAssemblyComponent> swassemblyComponents)
        {
            using (ScopesLogger log = new ScopesLogger(MechatronicAddin.ErrorHandlingService))
            {
                if (boardContext.MultiRegionContext.IsRF10Board || boardContext.MultiRegionContext.IsRF20Board)
                {
                    ApplyComponentLockedStateChangesMultiRegion(swassemblyComponents);
                    return;
                }

                ApplyComponentLockedStateChangesInAssembly(lockedStateChanges, boardContext.Assembly, swassemblyComponents);
            }
        }

        /// <summary>
        /// Only changes whose BoardObject is a BoardComponent take part. The top-level selection is
        /// cleared once before grouping.
        /// </summary>
        private void ApplyComponentLockedStateChangesMultiRegion(List<SwAssemblyComponent> swassemblyComponents)
        {
            ((ModelDoc2)boardContext.Assembly).ClearSelection2(true);
            // Changes are grouped by region name; an empty name, or one not found in
            // ComponentAssemblies, uses the top-level assembly.
            var groups = lockedStateChanges.Where(item => item.BoardObject is BoardComponent).GroupBy(item =>
                ((BoardComponent)item.BoardObject).BoardRegionName);

            bool assemblyIsOff = false;
            string currentDocPath = SwHostingService.SwHostApp.SolidActiveDoc.PathName;
            try
            {
                foreach (var group in groups)
                {
                    AssemblyDoc assembly = boardContext.Assembly;
                    string regionPath = string.Empty;
                    if (!string.IsNullOrEmpty(group.Key) && boardContext.MultiRegionContext.ComponentAssemblies.TryGetValue(group.Key, out var regionComponent))
                    {
                        dynamic regionComponentModel = regionComponent.GetModelDoc2();
                        assembly = (AssemblyDoc)regionComponentModel;
                        if (regionComponentModel is ModelDoc2 regionComponentModelDoc)
                        {
                            regionPath = regionComponentModelDoc.GetPathName();
                            SwHostingService.SwHostApp.ActivateDoc(regionPath, false);
                            assemblyIsOff = true;
                        }
                    }

                    ApplyComponentLockedStateChangesInAssembly(group.ToList(), assembly, swassemblyComponents);


                    // The region document is closed only if it is still the active one, comparing
                    // paths without regard to case.
                    if (!string.IsNullOrEmpty(regionPath) && string.Equals(regionPath, SwHostingService.SwHostApp.SolidActiveDoc.PathName, StringComparison.OrdinalIgnoreCase))
                    {
                        SwHostingService.SwHostApp.CloseDoc(regionPath);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception ends the loop for all remaining groups; it is logged and not
                // rethrown, and the finally block still restores the earlier document.
                errorHandlingService.LogError(ex.Message, ex);
            }
            finally
            {
                if (assemblyIsOff && !string.IsNullOrEmpty(currentDocPath))
                {
                    SwHostingService.SwHostApp.ActivateDoc(currentDocPath, false);
                }
            }
        }

        /// <summary>
        /// Runs two passes over the given list, which shadows the field of the same name. The first
        /// pass locks components and the second unlocks them. Each pass gathers a selection for
        /// FixComponent or UnfixComponent on componentAssembly, and serialized components get
        /// IsLocked set directly.
        /// </summary>
        private void ApplyComponentLockedStateChangesInAssembly(List<DesignChangeItem> lockedStateChanges,
                                                                AssemblyDoc componentAssembly, List<SwAssemblyComponent> swassemblyComponents)
        {
            ((ModelDoc2)componentAssembly).ClearSelection2(true);
            foreach (var change in lockedStateChanges)
            {
                // The lock state is read from the current board data by designator, not from the
                // change item itself.
                if (!(boardContext.BoardData.GetBoardObjectByDesignator(change.ObjectDesignator) is BoardComponent component))
                {
                    // The change is skipped, and the remaining changes are still processed.
                    continue;
                }

                var swcomponent = GetSwComponentForBoardComponent(boardContext, change.ObjectDesignator, serializedComponentsStorage, swassemblyComponents)
                    ?.Component;

                if (swcomponent == null)
                {
                    continue;
                }


                // A live instance that has mates is left unselected and is not fixed here.
                if (component.IsLocked)
                {
                    if (swcomponent.Instance != null)
                    {
                        var mates = swcomponent.Instance.GetMates() as object[];
                        //When Fix don't have the component on selection, will not apply the lock to other components 
                        //because "found at least one component with no mates" is required.
                        //So we will double check in the next foreach.
                        if (mates == null || mates.Any() == false)
                        {
                            swcomponent.Instance.Select(true);
                        }
                    }
                    else
                    {
                        swcomponent.IsLocked = true;
                    }
                }
            }

            // Fixes every selected instance; clearing afterwards makes the unlock pass start from
            // an empty selection.
            componentAssembly.FixComponent();
            ((ModelDoc2)componentAssembly).ClearSelection2(true);

            foreach (var change in lockedStateChanges)
            {
                if (!(boardContext.BoardData.GetBoardObjectByDesignator(change.ObjectDesignator) is BoardComponent component))
                {
                    continue;
                }

                var swcomponent = GetSwComponentForBoardComponent(boardContext, change.ObjectDesignator, serializedComponentsStorage, swassemblyComponents)
                    ?.Component;

                if (swcomponent == null)
                {
                    continue;
                }

                // Unlocked components with a live instance are collected for UnfixComponent.
                if (!component.IsLocked)
                {
                    if (swcomponent.Instance != null)
                    {
                        swcomponent.Instance.Select(true);
                    }
                    else
                    {
                        swcomponent.IsLocked = false;
                    }
                }
            }

            componentAssembly.UnfixComponent();
            ((ModelDoc2)componentAssembly).ClearSelection2(true);
        }

        /// <summary>
        /// Returns null for a null document and an empty list when no feature yields faces. With
        /// regions, an RF20 board uses the first region's feature, and otherwise the first region
        /// whose key IsLocked3d. Without regions, a board outline uses its board extrusion features
        /// and any other document uses all extrusion features.
        /// </summary>
        public List<Face2> FindBoardFaces(ModelDoc2 modelDoc, bool top)
        {
            if (modelDoc == null)
            {
                return null;
            }

            var regions = RigidFlexDocFeatures.GetRegions(boardContext.Assembly, modelDoc, boardContext.MultiRegionContext.ComponentAssemblies, boardContext.MultiRegionContext.IsRF20Board);
            IEnumerable<Feature> boardExtrusions;
            if (regions.Any())
            {
                if (boardContext.MultiRegionContext.IsRF20Board)
                {
                    // regions is known to be non-empty here, so FirstOrDefault returns the first
                    // pair.
                    boardExtrusions = new List<Feature>
                    {
                        regions.FirstOrDefault().Value
                    };
                }
                else
                {
                    //For Rigid-Flex we would like to extract faces only for planar features.
                    boardExtrusions = new List<Feature>
                    {
                        regions.FirstOrDefault(f => f.Key.IsLocked3d).Value
                    };
                }
            }
            else if (modelDoc.IsBoardOutline())
            {
                boardExtrusions = modelDoc.GetDocumentFeatures().Where(f => f.IsBoardExtrusionFeature());
            }
            else
            {
                boardExtrusions = modelDoc.GetDocumentFeatures().Where(f => f.IsExtrusionFeature());
            }
            
            var faces = new List<Face2>();
            // When no region is IsLocked3d, FirstOrDefault returns a default pair with a null
            // Value, which this filter skips, giving an empty list.
            foreach (var extrusion in boardExtrusions.Where(e => e != null))
            {
                faces.AddRange(FindFacesForExtrusion(extrusion, top));
            }

            return faces;
        }

        /// <summary>
        /// Runs lazily when AddRange enumerates it. It yields the single face carrying the side
        /// attribute if one exists; otherwise it yields every face whose normal is (0, 0, 1) for
        /// top or (0, 0, -1) for bottom.
        /// </summary>
        private IEnumerable<Face2> FindFacesForExtrusion(Feature extrusion, bool top)
        {
            var attribute = top ? SwHostingService.RegisteredAttributes.BoardTopSideFaceAttributeDef
                : SwHostingService.RegisteredAttributes.BoardBottomSideFaceAttributeDef;

            var featureFaces = extrusion.GetFeatureFaces();
            var face = featureFaces.TryFindFaceWithAttribute(attribute.UnsafeObject);
            if (face != null)
            {
                yield return face;
            }
            else
            {
                foreach (var propFace in extrusion.FindAllFacesWithNormal(normalX: 0, normalY: 0, normalZ: top ? 1 : -1))
                {
                    yield return propFace;
                }
            }
        }

        /// <summary>
        /// designService is tried first, then the first serialized component whose designator is
        /// equal by ordinal, case-sensitive comparison, wrapped in a new SwAssemblyComponent. With
        /// null storage and no designService match, it returns null.
        /// </summary>
        private SwAssemblyComponent GetSwComponentForBoardComponent(SwBoardContext boardContext, string designator, 
            SerializedSwComponentsStorage storage, List<SwAssemblyComponent> swassemblyComponents = null)
        {
            var component = designService.GetSwComponentByDesignator(boardContext, designator, storage, swassemblyComponents);

            if (component != null)
            {
                return component;
            }

            var serializedComponent = storage?.GetSerializedComponents().FirstOrDefault(proxy => proxy.Designator == designator);
            if (serializedComponent != null)
            {
                return new SwAssemblyComponent(serializedComponent);
            }

            return null;
        }

        /// <summary>
        /// Explicit cast from object to object[] results in COM exception: 
        /// 
        /// Unable to cast COM object of type 'System.__ComObject' to class type 'System.Object[]'. 
        /// Instances of types that represent COM components cannot be cast to types that represent .NET Framework types, 
        /// except when the source type is __ComObject and the target type is an interface.
        /// 
        /// Dynamic cast works as well, so use dynamic to add components to assembly instead.
        /// </summary>
        private object[] AddComponentsToAssembly(AssemblyDoc assembly, object names, object transforms, object coordinateSystemNames)
        {
            // The dynamic result is converted to object[] when it is returned.
            dynamic comps = assembly.AddComponents3(names, transforms, coordinateSystemNames);
            return comps;
        }
    }

    #endregion
}
