/*
 * Creates, mates, collects and removes the per-region SolidWorks assemblies of a rigid-flex board,
 * in two schemes. In the first scheme, each rigid board region gets a virtual "_COMPONENTS"
 * subassembly. That subassembly is tagged with the region name through the "Region Components
 * Assembly" custom property, holds a derived board outline sketch and a reference plane, and is
 * tied to the board outline part by a coordinate-system mate. In the RF20 scheme, region parts
 * already exist: split-line areas are projected onto each parent region, bends are added to flex
 * regions, and each child region is mated to its parent with distance and angle mates built on the
 * split area face. Nearly every SolidWorks step works through the selection list: the code clears
 * it, selects entities with specific marks, then calls one feature API that reads those
 * selections. The region-keyed dictionaries on the board context's MultiRegionContext are shared
 * state that the Process methods read and update.
 */
namespace Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices;
    using Melnotro.Designer.Mechatronic.Contracts;
    using Melnotro.Designer.Mechatronic.Contracts.Utilities;
    using Melnotro.Designer.Mechatronic.Design;
    using Melnotro.Designer.Mechatronic.Plugin.Common;
    using Melnotro.Designer.Mechatronic.Plugin.Common.Properties;
    using Melnotro.Designer.Mechatronic.SolidSDK;
    using Melnotro.Designer.Mechatronic.SWAddIn.Extensions;
    using Melnotro.Designer.Mechatronic.SWAddIn.Properties;
    using SolidWorks.Interop.sldworks;
    using SolidWorks.Interop.swconst;
    using File = System.IO.File;
    using LocalizedStrings = SWAddIn.Properties.LocalizedStrings;
    using Math = System.Math;
    using MultiRegionUtils = Melnotro.Designer.Mechatronic.Contracts.Design.Board.MultiRegionUtils;
    using RegionInfo = Melnotro.Designer.Mechatronic.Contracts.Design.Board.MultiRegionUtils.RegionInfo;

    /// <summary>
    /// Static helpers and extension methods over the SolidWorks assembly document; they keep no
    /// state of their own besides constants, and all mutable state lives in the SwBoardContext and
    /// the SolidWorks documents passed in.
    /// </summary>
    public static class ComponentAssemblies
    {
        /// <summary>
        /// Amount passed to SimplifyAndInflateShape to grow a region outline before it is used as
        /// the split-line sketch and as the shape tested for intersection with candidate top faces.
        /// </summary>
        private const int InflateOffset = 10000;
        /// <summary>
        /// Tolerance for treating a value as zero or two coordinates as equal. CreateDistanceMate
        /// rounds any distance smaller than this in magnitude to 0, and
        /// FindEndVertexForCoordinateSystemMateRF20 treats two points as the same when both X and Y
        /// differ by less than this.
        /// </summary>
        private const double SplitLinePointsCompartionEpsilon = 0.00001;

        /// <summary>
        /// Feature-name prefixes; ConstructMates appends the child region name, so each parent part
        /// gets one reference plane, angle plane and pair of coordinate systems per child region.
        /// </summary>
        public const string MateReferencePlanePrefix = "Plane_MatePlanes_";
        public const string MateAnglePlanePrefix = "Plane_MateAngle_";
        public const string MateCoordSystem1Prefix = "CoordSystem_MateVertex1_";
        public const string MateCoordSystem2Prefix = "CoordSystem_MateVertex2_";
        /// <summary>
        /// Split-line features created by InsertSplitLineFeature are renamed to this prefix plus
        /// the child region name, unless their name already starts with it.
        /// </summary>
        public const string SplitAreaPrefix = "SplitArea_";

        /// <summary>
        /// Creates one component subassembly for each region that has become rigid: either newly
        /// created as rigid, or updated from flex to rigid. Results go into the shared
        /// ComponentAssemblies dictionary, keyed by region name.
        /// </summary>
        public static void ProcessAddComponentAssemblies(
            SwBoardContext boardContext, 
            IEnumerable<DesignChangeItem> changeItems)
        {
            using (var log = new ScopesLogger(MechatronicAddin.ErrorHandlingService))
            {
                var assemblies = boardContext.MultiRegionContext.ComponentAssemblies;
                // The query runs lazily inside the foreach below, so the change items are
                // enumerated only once the loop starts.
                var newRegions = changeItems
                    .GetBoardRegionChanges()
                    .Where(
                        x => (x.ChangeType == DataChangeType.Created && !x.NewObject.IsFlex) ||
                             (x.ChangeType == DataChangeType.Update && !x.NewObject.IsFlex && x.OldObject.IsFlex))
                    .Select(x => x.NewObject);
                foreach (var boardRegion in newRegions)
                {
                    // An existing entry for the region name wins, so a region reported twice, or
                    // already holding an assembly, is not given a second subassembly.
                    if (assemblies.ContainsKey(boardRegion.Name)) continue;
                    // Failures are logged per region and the loop goes on, so one bad region
                    // leaves the others processed and simply has no dictionary entry.
                    try
                    {
                        log.Debug($"Adding component assembly for region '{boardRegion.Name}'");
                        var componentAssembly = CreateComponentAssembly(boardContext, boardRegion);
                        // The entry is added only after CreateComponentAssembly returns, so a
                        // throw during creation leaves the dictionary unchanged for that region.
                        assemblies.Add(boardRegion.Name, componentAssembly);
                    }
                    catch (InformationMessageException exception)
                    {
                        var message = $"Cannot create the component assembly for board region '{boardRegion.Name}' due to '{exception.Message}'";
                        MechatronicAddin.ErrorHandlingService.LogError(message, null);
                    }
                    catch
                    {
                        var message = $"Cannot create the component assembly for board region '{boardRegion.Name}'";
                        MechatronicAddin.ErrorHandlingService.LogError(message, null);
                    }
                }
            }
        }

        /// <summary>
        /// Reverses ProcessAddComponentAssemblies for regions that were deleted or turned from
        /// rigid into flex. It removes their subassemblies from the board assembly and, when a
        /// serialized-components storage is given, their stored components and dictionary entries.
        /// </summary>
        public static void ProcessRemoveComponentAssemblies(SwBoardContext boardContext,
            Serialization.SerializedSwComponentsStorage storage, IEnumerable<DesignChangeItem> changeItems)
        {
            using (new ScopesLogger(MechatronicAddin.ErrorHandlingService))
            {
                var componentAssemblies = boardContext.MultiRegionContext.ComponentAssemblies;
                // OldObject is used for the name because a deleted region has no usable new
                // object.
                var regionNames = changeItems
                    .GetBoardRegionChanges()
                    .Where(
                        x => x.ChangeType == DataChangeType.Deleted ||
                             (x.ChangeType == DataChangeType.Update && x.NewObject.IsFlex && !x.OldObject.IsFlex))
                    .Select(x => x.OldObject.Name);

                // Regions that never had a component assembly yield null from TryGetValue and are
                // dropped here, so only existing subassemblies are handed to SwComponents.
                var componentAssembliesToRemove = regionNames
                    .Select(x =>
                    {
                        componentAssemblies.TryGetValue(x, out var res);
                        return res;
                    })
                    .Where(componentAssembly => componentAssembly != null)
                    .ToArray();
                SwComponents.RemoveSwComponentsFromAssembly(boardContext.Assembly, componentAssembliesToRemove);

                if (storage != null)
                {
                    // For each removed region, every serialized component whose BoardRegion
                    // matches is removed by its designator before the region's dictionary entry is
                    // dropped.
                    foreach (var boardRegionName in regionNames)
                    {
                        var serializedComponentsToRemove = storage.GetSerializedComponents()
                            .Where(component => component.BoardRegion == boardRegionName);
                        foreach (var serializedSwComponent in serializedComponentsToRemove)
                            storage.RemoveSerializedComponentFromStorage(serializedSwComponent.Designator);
                        componentAssemblies.Remove(boardRegionName);
                    }
                }
            }
        }

        /// <summary>
        /// Inserts the coordinate-system mate between the board outline part and each rigid
        /// region's component assembly. It walks every rigid region in the board data, not only the
        /// changed ones, so it can rebuild all mates after ProcessRemoveComponentAssemblyMates has
        /// cleared them.
        /// </summary>
        public static void ProcessAddComponentAssemblyMates(
            SwBoardContext boardContext,
            IEnumerable<DesignChangeItem> changeItems)
        {
            using (var log = new ScopesLogger(MechatronicAddin.ErrorHandlingService))
            {
                var componentAssemblies = boardContext.MultiRegionContext.ComponentAssemblies;
                // A null region map is treated as empty, so a board without regions does nothing
                // here.
                var regions = boardContext.BoardData.BoardRegions?.Values.ToList() ?? new List<BoardRegion>();
                foreach (var boardRegion in regions.Where(x => !x.IsFlex))
                {
                    // Only the first split line that names the region on either side is used; a
                    // region bordered by several split lines is mated through that one alone.
                    var splitLine = boardContext.BoardData.BoardSplitLines
                        .Where(x => x.LeftRegionName == boardRegion.Name || x.RightRegionName == boardRegion.Name)
                        .FirstOrDefault();
                    // Without a split line there are no points to anchor the coordinate systems,
                    // so the region is logged and skipped.
                    if (splitLine == null)
                    {
                        var errorMessage = $"Could not insert components assembly mate for board region '{boardRegion.Name}' because of cannot find split line";
                        MechatronicAddin.ErrorHandlingService.LogError(errorMessage, null);
                        continue;
                    }

                    try
                    {
                        if (componentAssemblies.TryGetValue(boardRegion.Name, out var componentAssembly))
                        {
                            log.Trace($"Adding mate for region '{boardRegion.Name}'");
                            var mate = InsertComponentAssemblyMate(boardContext, splitLine, boardRegion, componentAssembly);
                            // A null mate means the mate step ran without throwing but produced no
                            // mate; it is logged with the same localized message as a thrown
                            // failure.
                            if (mate == null)
                            {
                                MechatronicAddin.ErrorHandlingService.LogError(
                                    string.Format(LocalizedStrings.UnableDefineCoordSystem0Region, boardRegion.Name), null);
                            }
                        }
                        else
                        {
                            var errorMessage = $"Could not insert components assembly mate for board region '{boardRegion.Name}' because of cannot find assembly";
                            MechatronicAddin.ErrorHandlingService.LogError(errorMessage, null);
                        }
                    }
                    catch (Exception exception)
                    {
                        MechatronicAddin.ErrorHandlingService.LogError(
                            string.Format(LocalizedStrings.UnableDefineCoordSystem0Region, boardRegion.Name), exception);
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the mates and their helper features for every component assembly in the
        /// dictionary. It is typically followed by ProcessAddComponentAssemblyMates, which rebuilds
        /// them.
        /// </summary>
        public static void ProcessRemoveComponentAssemblyMates(SwBoardContext boardContext,
            IEnumerable<DesignChangeItem> changeItems)
        {
            using (new ScopesLogger(MechatronicAddin.ErrorHandlingService))
            {
                var componentAssemblies = boardContext.MultiRegionContext.ComponentAssemblies;
                // Keys are copied into a list first, so the lookups below read a fixed snapshot of
                // the region names.
                var componentAssembliesToRemoveMates = componentAssemblies.Keys.ToList()
                    .Select(x =>
                    {
                        componentAssemblies.TryGetValue(x, out var res);
                        return res;
                    })
                    .Where(componentAssembly => componentAssembly != null)
                    .ToArray();
                foreach (var componentAssemblyComp in componentAssembliesToRemoveMates)
                {
                    RemoveComponentAssemblyMate(boardContext, componentAssemblyComp);
                }
            }
        }

        /// <summary>
        /// Finds the component subassemblies among the top-level components of the root assembly by
        /// reading the region-name custom property of each component's document. Untagged
        /// components are skipped, and two components tagged with the same region name would make
        /// ToDictionary throw.
        /// </summary>
        public static Dictionary<string, Component2> CollectComponentAssemblies(AssemblyDoc rootAssembly)
        {
            // A null component array from SolidWorks becomes an empty array, giving an empty
            // dictionary.
            return ((object[])(rootAssembly.GetComponents(true) ?? new object[0]))
                .Cast<Component2>()
                .Select(
                    component =>
                        new
                        {
                            Component = component,
                            RegionName = GetRegionNameFromComponentAssembly((ModelDoc2)component.GetModelDoc2())
                        })
                .Where(x => !string.IsNullOrEmpty(x.RegionName))
                .ToDictionary(x => x.RegionName, x => x.Component);
        }

        /// <summary>
        /// Builds the flat list of components to export. Board-level components get no region,
        /// children of each component subassembly carry their region name and subassembly document,
        /// and entries from the serialized storage are appended last.
        /// </summary>
        public static List<SwAssemblyComponent> CollectSwAssemblyComponents(this AssemblyDoc rootAssembly,
            Serialization.SerializedSwComponentsStorage serializedSwComponentsStorage)
        {
            using (new ScopesLogger(MechatronicAddin.ErrorHandlingService))
            {
                var result = new List<SwAssemblyComponent>();

                var components = new List<Component2>();
                // Collects assembly components into the list through SwComponents. Any component
                // whose document carries the region tag is a component subassembly itself and is
                // skipped here, because its children are added separately below.
                SwComponents.CollectAssemblyComponents(rootAssembly, components);
                foreach (var component in components)
                {
                    if (IsComponentAssemblyComponent(component))
                    {
                        continue; // Do not export nested component assemblies
                    }

                    var swComponent = new SwAssemblyComponent(null, null, component);
                    result.Add(swComponent);

                    // On SolidWorks 2019 and later, a lightweight component is switched to fully
                    // resolved, so its model data is loaded for later use.
                    if (SolidAddIn.SolidWorksVersion >= 2019)
                    {
                        var instance = ((IMcadComponentProxy<Component2>)swComponent.Component).Instance;
                        if (instance.GetSuppression2() == (int)swComponentSuppressionState_e.swComponentLightweight)
                            instance.SetSuppression2((int)swComponentSuppressionState_e.swComponentFullyResolved);
                    }
                }

                var componentAssemblies = CollectComponentAssemblies(rootAssembly);
                foreach (var componentAssemblyByRegion in componentAssemblies)
                {
                    var componentAssemblyDoc = (AssemblyDoc) componentAssemblyByRegion.Value.GetModelDoc2();
                    // Only the direct children of each subassembly are read; a null array counts
                    // as empty.
                    var assemblyComponents = (object[]) componentAssemblyDoc.GetComponents(true) ?? new object[0];
                    foreach (Component2 assemblyComponent in assemblyComponents)
                    {
                        var swAssemblyComponent =
                            new SwAssemblyComponent(componentAssemblyByRegion.Key, componentAssemblyDoc,
                                assemblyComponent);
                        result.Add(swAssemblyComponent);
                    }
                }

                // Without a storage, only live SolidWorks components are returned.
                if (serializedSwComponentsStorage == null)
                    return result;

                foreach (var serializedSwComponent in serializedSwComponentsStorage.GetSerializedComponents())
                {
                    result.Add(new SwAssemblyComponent(serializedSwComponent));
                }

                return result;
            }
        }

        /// <summary>
        /// Saves each component subassembly document silently. The error and warning values
        /// returned by Save3 are not inspected, so a failed save is not reported here.
        /// </summary>
        public static void SaveComponentAssemblies(SwBoardContext boardContext)
        {
            foreach (var componentAssembly in boardContext.MultiRegionContext.ComponentAssemblies.Values)
            {
                int option = 0;
                int warning = 0;
                ((ModelDoc2)componentAssembly.GetModelDoc2()).Save3((int)swSaveAsOptions_e.swSaveAsOptions_Silent, ref option, ref warning);
            }
        }

        /// <summary>
        /// Narrows design changes to board-region changes and casts the old and new objects to
        /// BoardRegion. For created items the old object may be null and for deleted items the new
        /// object may be null, which is why the callers test ChangeType before touching either
        /// object.
        /// </summary>
        private static IEnumerable<RegionChangeItemData<BoardRegion>> GetBoardRegionChanges(this IEnumerable<DesignChangeItem> changeItems)
        {
            return changeItems
                .Where(x => x.ObjectType == DataChangeObjectType.BoardRegion)
                .Select(x => new RegionChangeItemData<BoardRegion>
                {
                    OldObject = (BoardRegion)x.OldObject,
                    NewObject = (BoardRegion)x.NewObject,
                    ChangeType = x.ChangeType
                });
        }

        /// <summary>
        /// Runs the creation with SolidWorks graphics updates suspended and returns the created
        /// component. By default the subassembly stays virtual; with createVirtualAssembly false it
        /// is also saved to a file.
        /// </summary>
        private static Component2 CreateComponentAssembly(SwBoardContext boardContext, BoardRegion boardRegion, bool createVirtualAssembly = true)
        {
            ModelDoc2 modelDoc = (ModelDoc2)boardContext.Assembly;

            Component2 resultValue = null;
            SwHostingService.ExecuteWithoutSwGraphicsUpdate(() => resultValue = CreateComponentAssemblyByAction(boardContext, boardRegion, createVirtualAssembly), modelDoc);
            return resultValue;
        }

        /// <summary>
        /// Builds the subassembly in a fixed order. It inserts the empty virtual assembly, names
        /// and tags it, enters it, derives the board outline sketch from the outline part into it,
        /// leaves it, and then adds REFERENCE-PLANE at the region's bottom Z. Each selection step
        /// depends on the one before it, so reordering breaks the selection strings.
        /// </summary>
        private static Component2 CreateComponentAssemblyByAction(SwBoardContext boardContext, BoardRegion boardRegion, bool createVirtualAssembly)
        {
            var assembly = boardContext.Assembly;
            ModelDoc2 assemblyDoc = (ModelDoc2)assembly;

            // The selection is cleared first so InsertNewVirtualAssembly does not act on whatever
            // the user had selected.
            assemblyDoc.ClearSelection2(true);
            var componentAssemblyName = boardRegion.Name + "_COMPONENTS";

            Component2 componentAssemblyComp;
            var assemblyInsertResult =
                (swInsertNewAssemblyErrorCode_e) assembly.InsertNewVirtualAssembly(out componentAssemblyComp);
            if (assemblyInsertResult != swInsertNewAssemblyErrorCode_e.swInsertNewAssemblyError_NoError)
            {
                throw new InformationMessageException($"Could not insert new subassembly ({assemblyInsertResult })");
            }

            var componentAssemblyDoc = (ModelDoc2)componentAssemblyComp.GetModelDoc2();
            // The component gets "<region>_COMPONENTS" as its name. The custom property set next
            // is what the Collect methods read; they never parse this display name.
            componentAssemblyComp.Name2 = componentAssemblyName;
            AssociateRegionNameWithComponentAssembly(componentAssemblyDoc, boardRegion.Name);

            assemblyDoc.ClearSelection2(true);
            // The new component must be selected before EditAssembly so that editing targets it;
            // failure throws and is caught and logged by ProcessAddComponentAssemblies.
            if (!assemblyDoc.Extension.SelectByID2(componentAssemblyComp.GetSelectByIDString(), "COMPONENT", 0, 0, 0, false, 0, null, 0))
            {
                throw new InformationMessageException("Could not edit subassembly " + componentAssemblyName);
            }
            assembly.EditAssembly();

            assemblyDoc.ClearSelection2(true);

            string selectionType;
            // The outline sketch is addressed in the root assembly as "<sketch>@<outline
            // component>", using the selection type that GetNameForSelection returns for that
            // feature.
            var selectionString = RigidFlexDocFeatures.GetBoardSketchFeature((ModelDoc2) boardContext.BoardOutlinePart)
                .GetNameForSelection(out selectionType) + "@" + boardContext.BoardOutlineComponent.GetSelectByIDString();

            if (!assemblyDoc.Extension.SelectByID2(selectionString, selectionType, 0, 0, 0, false, 0, null, 0))
            {
                throw new InformationMessageException("Could not insert derived board outline sketch to components assembly " + componentAssemblyName);
            }

            // DeriveSketch creates a sketch in the edited subassembly that follows the selected
            // outline sketch. It is renamed BOARD_OUTLINE because CreateRefPointFromSketch later
            // selects and hides it by that name.
            assemblyDoc.DeriveSketch();
            ((Feature)assemblyDoc.SketchManager.ActiveSketch).Name = "BOARD_OUTLINE";
            assemblyDoc.SketchManager.InsertSketch(true);

            assemblyDoc.ClearSelection2(true);
            // Editing returns to the top-level assembly before the reference plane is added from
            // the root document.
            assembly.EditAssembly();

            // The region's bottom layer Z, rounded to an integer in board units, becomes the
            // offset of REFERENCE-PLANE from the subassembly's front plane. A missing plane is
            // only warned about, although CreateRefPointFromSketch later needs it.
            var zRefPlaneOffset = SwUnitConverter.PcbToSw(Convert.ToInt32(boardRegion.RegionLayerZBottom));
            var refPlane = CreateRefPlaneByType(assembly, "REFERENCE-PLANE",
                zRefPlaneOffset, MechatronicAddin.ErrorHandlingService, RefPlaneType.FrontRefPlane, componentAssemblyComp);

            if (refPlane == null)
            {
                MechatronicAddin.ErrorHandlingService.LogWarning(
                    string.Format(Plugin.Common.Properties.LocalizedStrings.Unable_create_or_update_placement_plane_0_, "REFERENCE-PLANE"));
            }

            if (createVirtualAssembly)
            {
                return componentAssemblyComp;
            }

            // Only when a file copy is requested is the virtual component saved as
            // "<region>_COMPONENTS.sldasm" in the board folder.
            var componentAssemblyFilePath = System.IO.Path.Combine(boardContext.BoardFolderPath, componentAssemblyName + ".sldasm");

            if (!componentAssemblyComp.SaveVirtualComponent(componentAssemblyFilePath))
            {
                throw new InformationMessageException("Could not save components assembly " + componentAssemblyName + " to file");
            }

            return componentAssemblyComp;
        }

        /// <summary>
        /// Inserts a distance-offset reference plane against the plane named by the selection
        /// string. Its result is either a named plane or an InformationMessageException; it never
        /// returns null.
        /// </summary>
        private static RefPlane InsertPlane(ModelDoc2 modelDoc, string planeName, double planeOffset, string planeSelectionString, string planeSelectionType)
        {
            modelDoc.ClearSelection2(true);
            if (!modelDoc.Extension.SelectByID2(planeSelectionString, planeSelectionType, 0, 0, 0, false, 0, null,
                (int) swSelectOption_e.swSelectOptionDefault))
            {
                throw new InformationMessageException("Could not insert " + planeName + " plane");
            }

            var offsetMask = swRefPlaneReferenceConstraints_e.swRefPlaneReferenceConstraint_Distance;
            // The API takes a non-negative distance, so a negative offset is passed as its
            // absolute value with the flip flag set; for example, -0.0016 becomes distance 0.0016
            // plus OptionFlip, placing the plane on the other side.
            if (planeOffset < 0)
            {
                offsetMask |= swRefPlaneReferenceConstraints_e.swRefPlaneReferenceConstraint_OptionFlip;
            }

            var result = (RefPlane) modelDoc.FeatureManager.InsertRefPlane((int) offsetMask, Math.Abs(planeOffset), 0, 0, 0, 0);
            if (result == null)
            {
                throw new InformationMessageException("Could not insert " + planeName + " plane");
            }
            ((Feature)result).Name = planeName;
            return result;
        }

        /// <summary>
        /// A component counts as a component subassembly exactly when its document holds a
        /// non-empty region-name property.
        /// </summary>
        private static bool IsComponentAssemblyComponent(Component2 component)
        {
            ModelDoc2 componentAssemblyModelDoc = (ModelDoc2)component.GetModelDoc2();
            return !string.IsNullOrEmpty(GetRegionNameFromComponentAssembly(componentAssemblyModelDoc));
        }

        /// <summary>
        /// Returns the region name stored on a document, or an empty or null value for documents
        /// that were never tagged; callers test with IsNullOrEmpty.
        /// </summary>
        private static string GetRegionNameFromComponentAssembly(ModelDoc2 modelDoc)
        {
            return modelDoc.GetDocumentCustomProperty("Region Components Assembly");
        }

        private static void AssociateRegionNameWithComponentAssembly(ModelDoc2 modelDoc, string regionName)
        {
            modelDoc.SetDocumentCustomProperty("Region Components Assembly", regionName);
        }

        /// <summary>
        /// Builds the mate with graphics updates suspended and returns it, or null when the mate
        /// could not be created without an exception.
        /// </summary>
        private static Mate2 InsertComponentAssemblyMate(SwBoardContext boardContext, SplitLine splitLine, BoardRegion boardRegion, Component2 componentAssemblyComp)
        {
            ModelDoc2 boardAssemblyModelDoc = (ModelDoc2)boardContext.Assembly;

            Mate2 addMateResult = null;
            SwHostingService.ExecuteWithoutSwGraphicsUpdate(() => addMateResult = InsertComponentAssemblyMateByAction(boardContext, splitLine, boardRegion, componentAssemblyComp),
                boardAssemblyModelDoc);
            return addMateResult;
        }

        /// <summary>
        /// Creates a coordinate system on the board outline part and another inside the component
        /// subassembly, both anchored at the same split line points. Mating them places the
        /// subassembly over its region.
        /// </summary>
        private static Mate2 InsertComponentAssemblyMateByAction(SwBoardContext boardContext, SplitLine splitLine, BoardRegion boardRegion, Component2 componentAssemblyComp)
        {
            var boardCoordSysFeature = CoordinateSystemHelper.CreateCoordSystemForOutlinePart(boardContext, splitLine, boardRegion.Name);
            var componentAssemblyCsys = CreateCoordSystemForComponentAssembly(boardContext, splitLine, boardRegion, componentAssemblyComp);

            var boardPart = boardContext.BoardOutlineComponent;
            var assemblyPart = componentAssemblyComp;
            return CoordinateSystemHelper.CreateCoordSystemMate(boardContext, boardRegion, boardCoordSysFeature, boardPart, componentAssemblyCsys, assemblyPart);
        }

        /// <summary>
        /// Undoes InsertComponentAssemblyMate for one subassembly, identifying its region from the
        /// document's custom property. It deletes the mate features named for that region under the
        /// first group feature of the board assembly, then the two reference points and the
        /// coordinate system inside the subassembly document.
        /// </summary>
        private static void RemoveComponentAssemblyMate(SwBoardContext boardContext, Component2 componentAssemblyComp)
        {
            ModelDoc2 boardAssemblyModelDoc = (ModelDoc2)boardContext.Assembly;
            ModelDoc2 componentAssemblyModelDoc = (ModelDoc2)componentAssemblyComp.GetModelDoc2();
            var regionName = GetRegionNameFromComponentAssembly(componentAssemblyModelDoc);

            var assemblyGroups = RigidFlexDocFeatures.GetGroupFeatures(boardAssemblyModelDoc);
            // Only the first group feature is searched; when the board assembly has none, mate
            // deletion is skipped and only the helper features are removed.
            var boardGroup = assemblyGroups.FirstOrDefault();
            if (boardGroup != null)
            {
                var componentMateName = RigidFlexDocFeatures.GetComponentAssemblyMateName(regionName);
                var coordSystemMateFeatures = boardGroup.GetSubFeaturesByName(componentMateName).ToList();

                boardAssemblyModelDoc.ClearSelection2(true);
                // Select2 with append true gathers all matching features, so one DeleteSelection
                // call removes them together.
                foreach (var feature in coordSystemMateFeatures)
                {
                    feature.Select2(true, -1);
                }
                boardAssemblyModelDoc.DeleteSelection(false);
            }

            // These names are rebuilt with the same helpers CreateCoordSystemForComponentAssembly
            // used, so any change to the naming helpers must keep both sides in step.
            var startRefPointName = GetStartRefPointName(regionName);
            var endRefPointName = GetEndRefPointName(regionName);
            var coordSystemName = GetComponentAssemblyMateCoordSystemName(regionName);
            var assemblyComponentFeatures = componentAssemblyModelDoc.GetDocumentFeatures().Where(x =>
                    x.Name == startRefPointName ||
                    x.Name == endRefPointName ||
                    x.Name == coordSystemName)
                .ToList();
            boardAssemblyModelDoc.ClearSelection2(true);
            foreach (var feature in assemblyComponentFeatures)
            {
                feature.Select2(true, -1);
            }
            componentAssemblyModelDoc.DeleteSelection(false);
        }

        private static Feature CreateCoordSystemForComponentAssembly(SwBoardContext boardContext, SplitLine splitLine, BoardRegion boardRegion, Component2 componentAssemblyComp)
        {
            //The coord system should be defined by start and end points of the split line, and created for each component assembly
            var points = boardContext.MultiRegionContext.SnappedSplitLines[splitLine];
            // The snapped split line endpoints are looked up by split line; a split line missing
            // from SnappedSplitLines makes the indexer throw.
            var boardPoint1 = points.Item1;
            var boardPoint2 = points.Item2;
            //Get the split line vertices, which are being created, in result of the split line
            //From those vertices will be selected the ones to be part of the board part coord system
            //The coord system will be exactly a connection point to the root assembly part,
            //but position should be relative to the origin of the components assembly
            var splitLineVertices = boardContext.GetSplitLineVertices(splitLine, boardRegion.Name, out _, out var _);

            // The endpoints are swapped when the helper decides the coordinate system belongs on
            // the second point, so the start reference point always lands where the board-side
            // coordinate system expects its origin.
            if (CoordinateSystemHelper.IsCSystemMustBeOnSecondSplitLinePoint(boardContext, splitLineVertices, boardPoint1, boardPoint2))
            {
                MathUtilities.Swap(ref boardPoint1, ref boardPoint2);
            }

            var rootAssembly = boardContext.Assembly;
            var rootAssemblyDoc = ((ModelDoc2) rootAssembly);

            rootAssemblyDoc.ClearSelection2(true);

            var componentSelectString = componentAssemblyComp.GetSelectByIDString();
            // Selecting the subassembly before EditAssembly puts the following reference-point
            // creation into its context; failure throws.
            if (!rootAssemblyDoc.Extension.SelectByID2(componentSelectString, "COMPONENT",
                0, 0, 0, false, 0, null, (int) swSelectOption_e.swSelectOptionDefault))
            {
                throw new InformationMessageException($"Could not edit subassembly '{componentAssemblyComp.Name2}'");
            }

            rootAssembly.EditAssembly();

            var startRefPoint = CreateRefPointFromSketch(boardContext, componentAssemblyComp, boardRegion, boardPoint1, GetStartRefPointName(boardRegion.Name));
            var endRefPoint = CreateRefPointFromSketch(boardContext, componentAssemblyComp, boardRegion, boardPoint2, GetEndRefPointName(boardRegion.Name));
            // The first reference plane of the subassembly document is used as the third selection
            // of the coordinate system.
            var placementPlane = ((ModelDoc2) componentAssemblyComp.GetModelDoc2()).FindFirstRefPlane();

            string startRefPointSelectionStringType;
            // Each entity is addressed as "<feature>@<component select string>" so it can be
            // selected from the root assembly document.
            var startRefPointSelectionString = startRefPoint.GetNameForSelection(out startRefPointSelectionStringType) + "@" + componentSelectString;

            string endRefPointSelectionStringType;
            var endRefPointSelectionString = endRefPoint.GetNameForSelection(out endRefPointSelectionStringType) + "@" + componentSelectString;

            string placementPlaneStringType;
            var placementPlaneSelectionString = placementPlane.GetNameForSelection(out placementPlaneStringType) + "@" + componentSelectString;

            rootAssemblyDoc.ClearSelection2(true);

            // The selections use marks 1, 4 and 8, which tell InsertCoordinateSystem what role
            // each one plays. The first selection replaces the list and the next two append, so
            // the order matters.
            rootAssemblyDoc.Extension.SelectByID2(startRefPointSelectionString, startRefPointSelectionStringType,
                0, 0, 0, false, 1, null, (int) swSelectOption_e.swSelectOptionDefault);

            rootAssemblyDoc.Extension.SelectByID2(endRefPointSelectionString, endRefPointSelectionStringType,
                0, 0, 0, true, 4, null, (int)swSelectOption_e.swSelectOptionDefault);

            rootAssemblyDoc.Extension.SelectByID2(placementPlaneSelectionString, placementPlaneStringType,
                0, 0, 0, true, 8, null, (int)swSelectOption_e.swSelectOptionDefault);

            var insertedCoordSys =
                rootAssemblyDoc.FeatureManager.InsertCoordinateSystem(false, /* reverseXAxisDirection */
                    false, /* reverseYAxisDirection */
                    false); /* reverseZAxisDirection */

            // A null coordinate system is passed back unchanged;
            // CoordinateSystemHelper.CreateCoordSystemMate receives it as is.
            if (insertedCoordSys != null)
            {
                insertedCoordSys.Name = GetComponentAssemblyMateCoordSystemName(boardRegion.Name);
            }

            rootAssemblyDoc.ClearSelection2(true);
            rootAssembly.EditAssembly();

            return insertedCoordSys;
        }

        /// <summary>
        /// Creates a reference point inside the subassembly at the derived outline sketch point
        /// that lies nearest to a board point. It then hides REFERENCE-PLANE and the BOARD_OUTLINE
        /// sketch, which are only construction aids. Every failure throws with the localized
        /// coordinate system message.
        /// </summary>
        private static Feature CreateRefPointFromSketch(SwBoardContext boardContext, Component2 componentAssemblyComp, BoardRegion boardRegion,
            double[] boardPoint, string refPointName)
        {
            var derivedSketchComp = ((ModelDoc2)componentAssemblyComp.GetModelDoc2())
                .GetOutlineDerivedSketchFeatures().FirstOrDefault();
            if (!(derivedSketchComp.GetSpecificFeature2() is Sketch derivedSketch))
            {
                throw new InformationMessageException(
                    string.Format(LocalizedStrings.UnableDefineCoordSystem0Region, boardRegion.Name));
            }

            // Only X and Y are compared: the board point and each sketch point get Z = 0, so the
            // nearest point is chosen in plan view.
            var swpoint = new double[] { boardPoint[0], boardPoint[1], 0d };
            var closestSwPoint = ((object[])derivedSketch.GetSketchPoints2()).Cast<SketchPoint>()
                .OrderBy(sp => swpoint.SwPointToPointDistance(new [] {sp.X,sp.Y,0d}))
                .FirstOrDefault();
            if (closestSwPoint == null)
            {
                throw new InformationMessageException(
                    string.Format(LocalizedStrings.UnableDefineCoordSystem0Region, boardRegion.Name));
            }

            var rootAssembly = boardContext.Assembly;
            var rootAssemblyDoc = ((ModelDoc2)rootAssembly);

            rootAssemblyDoc.ClearSelection2(true);

            // The second element of the sketch point ID is used to build the selection name
            // "Point<id>@<sketch>", which is then qualified with the subassembly's select string.
            int[] idArray = (int[])closestSwPoint.GetID();
            int id = idArray[1];

            var sketchPointSelectString = $"Point{id}@{derivedSketchComp.GetNameForSelection(out string _)}";
            var componentAssemblySelectString = componentAssemblyComp.GetSelectByIDString();
            var boardPartSelectResult =
                rootAssemblyDoc.Extension.SelectByID2(sketchPointSelectString + "@" + componentAssemblySelectString, "EXTSKETCHPOINT",
                    0, 0, 0, false, 0, null, (int)swSelectOption_e.swSelectOptionDefault);
            var assemblyPartSelectResult =
                rootAssemblyDoc.Extension.SelectByID2("REFERENCE-PLANE" + "@" + componentAssemblySelectString, "PLANE",
                    0, 0, 0, true, 0, null, (int)swSelectOption_e.swSelectOptionDefault);
            if (!boardPartSelectResult || !assemblyPartSelectResult)
            {
                throw new InformationMessageException(
                    string.Format(LocalizedStrings.UnableDefineCoordSystem0Region, boardRegion.Name));
            }

            // The reference point is created from the two selections made just above, the sketch
            // point and REFERENCE-PLANE; the first returned feature is taken.
            var boardRefPoint = (Feature) ((object[]) rootAssemblyDoc.FeatureManager.InsertReferencePoint(5, 0, 0, 1)).FirstOrDefault();
            if (boardRefPoint == null)
            {
                throw new InformationMessageException(
                    string.Format(LocalizedStrings.UnableDefineCoordSystem0Region, boardRegion.Name));
            }
            boardRefPoint.Name = refPointName;

            //Hide the helper plane and sketch
            rootAssemblyDoc.ClearSelection2(true);
            rootAssemblyDoc.Extension.SelectByID2("REFERENCE-PLANE" + "@" + componentAssemblySelectString, "PLANE",
                0, 0, 0, true, 0, null, (int)swSelectOption_e.swSelectOptionDefault);
            rootAssemblyDoc.BlankRefGeom();

            rootAssemblyDoc.ClearSelection2(true);
            // The selection is cleared before selecting the sketch, so BlankSketch hides only
            // BOARD_OUTLINE and not the plane hidden just before.
            rootAssemblyDoc.ClearSelection2(true);
            rootAssemblyDoc.Extension.SelectByID2("BOARD_OUTLINE" + "@" + componentAssemblySelectString, "SKETCH",
                0, 0, 0, true, 0, null, (int)swSelectOption_e.swSelectOptionDefault);
            rootAssemblyDoc.BlankSketch();

            rootAssemblyDoc.ClearSelection2(true);

            return boardRefPoint;
        }

        /// <summary>
        /// Reference point and coordinate system names are "&lt;region&gt;_ORIGIN",
        /// "&lt;region&gt;_DESTINATION" and "&lt;region&gt;_MATE_CS"; RemoveComponentAssemblyMate
        /// finds them by these names.
        /// </summary>
        private static string GetStartRefPointName(string boardRegionName)
        {
            return boardRegionName + "_ORIGIN";
        }

        private static string GetEndRefPointName(string boardRegionName)
        {
            return boardRegionName + "_DESTINATION";
        }

        private static string GetComponentAssemblyMateCoordSystemName(string boardRegionName)
        {
            return boardRegionName + "_MATE_CS";
        }

        /// <summary>
        /// Keeps the TOP-PLACEMENT and BOTTOM-PLACEMENT planes at the board's current Z range. An
        /// RF20 board updates each rigid assembly, another multi-region board updates each
        /// component subassembly, and a single-region board updates the planes of the board
        /// assembly itself.
        /// </summary>
        public static void UpdatePlacementHelperPlanes(
            SwBoardContext boardContext,
            IErrorHandlingService errorHandlingService)
        {
            if (boardContext.BoardData.IsMultiRegion() || boardContext.MultiRegionContext.IsRF20Board)
            {
                // The RF20 check runs first, so an RF20 board uses RigidAssemblies20 even when it
                // is also multi-region.
                foreach (var boardAssembly in boardContext.MultiRegionContext.IsRF20Board
                            ? boardContext.MultiRegionContext.RigidAssemblies20
                            : boardContext.MultiRegionContext.ComponentAssemblies)
                {
                    UpdateHelperPlanesForAssembly(boardContext, errorHandlingService, boardAssembly.Value, boardAssembly.Key);
                }
            }
            else
            {
                UpdateHelperPlanesForAssembly(boardContext, errorHandlingService);
            }
        }

        /// <summary>
        /// Finds or creates both placement planes for one assembly and sets their offsets to the Z
        /// range of the region. With no componentAssembly, the planes are searched in the board
        /// assembly and the range is taken for a null region name.
        /// </summary>
        private static void UpdateHelperPlanesForAssembly(
            SwBoardContext boardContext,
            IErrorHandlingService errorHandlingService,
            Component2 componentAssembly = null,
            string regionName = null)
        {
            var boardAssemblyDoc = (ModelDoc2)boardContext.Assembly;
            // The board assembly is activated first because plane creation and modification below
            // act through its document.
            SwHostingService.SwHostApp.ActivateDoc(boardAssemblyDoc.GetPathName(), false);

            Feature topPlaneFeature;
            Feature bottomPlaneFeature;
            ModelDoc2 topModelDoc = null;

            if (componentAssembly != null)
            {
                var componentAssemblyDoc = (ModelDoc2)componentAssembly.GetModelDoc2();
                topPlaneFeature = componentAssemblyDoc.FindFirstRefPlane(feature => feature.Name == "TOP-PLACEMENT");
                bottomPlaneFeature = componentAssemblyDoc.FindFirstRefPlane(feature => feature.Name == "BOTTOM-PLACEMENT");
                topModelDoc = componentAssemblyDoc;
            }
            else
            {
                topPlaneFeature = boardAssemblyDoc.FindFirstRefPlane(feature => feature.Name == "TOP-PLACEMENT");
                bottomPlaneFeature = boardAssemblyDoc.FindFirstRefPlane(feature => feature.Name == "BOTTOM-PLACEMENT");
            }

            var componentBoardZRange = boardContext.GetLocalRegionZRange(regionName);
            // The range comes in board units and is converted to SolidWorks units after rounding
            // each value to an integer.
            var boardZRanges = componentBoardZRange.Convert(val => SwUnitConverter.PcbToSw(Convert.ToInt32(val)));

            if (topPlaneFeature != null)
            {
                UpdateBoardHelperPlane(topModelDoc ?? boardAssemblyDoc, topPlaneFeature, true, boardZRanges, errorHandlingService);
            }
            else
            {
                // A missing plane is created through the root assembly, inside the subassembly
                // when one is given. It is then searched for again by name and updated with
                // forceUpdate, so the definition is written even if the offset already matches.
                var createdRefPlane = CreateRefPlaneByType(boardContext.Assembly as AssemblyDoc, "TOP-PLACEMENT",
                    boardZRanges.ZTop, errorHandlingService, RefPlaneType.FrontRefPlane, componentAssembly);

                if (createdRefPlane == null)
                {
                    errorHandlingService.LogWarning(
                        string.Format(Plugin.Common.Properties.LocalizedStrings.Unable_create_or_update_placement_plane_0_, "TOP-PLACEMENT"));
                }

                topPlaneFeature =
                    (topModelDoc ?? boardAssemblyDoc).FindFirstRefPlane(feature => feature.Name == "TOP-PLACEMENT");

                if (topPlaneFeature != null)
                {
                    UpdateBoardHelperPlane(topModelDoc ?? boardAssemblyDoc, topPlaneFeature, true, boardZRanges, errorHandlingService, true);
                }
            }

            if (bottomPlaneFeature != null)
            {
                UpdateBoardHelperPlane(topModelDoc ?? boardAssemblyDoc, bottomPlaneFeature, false, boardZRanges, errorHandlingService);
                // When the bottom plane exists, updating it is the last step; the creation path
                // below runs only when it was not found.
                return;
            }

            var bottomPlane = CreateRefPlaneByType(boardContext.Assembly as AssemblyDoc, "BOTTOM-PLACEMENT",
                boardZRanges.ZBottom, errorHandlingService, RefPlaneType.FrontRefPlane, componentAssembly);
            if (bottomPlane == null)
            {
                errorHandlingService.LogWarning(
                    string.Format(Plugin.Common.Properties.LocalizedStrings.Unable_create_or_update_placement_plane_0_, "BOTTOM-PLACEMENT"));
            }

            bottomPlaneFeature =
                (topModelDoc ?? boardAssemblyDoc).FindFirstRefPlane(feature => feature.Name == "BOTTOM-PLACEMENT");
            if (bottomPlaneFeature != null)
            {
                UpdateBoardHelperPlane(topModelDoc ?? boardAssemblyDoc, bottomPlaneFeature, false, boardZRanges, errorHandlingService, true);
            }
        }

        /// <summary>
        /// Rewrites one placement plane's offset distance through its feature definition. The write
        /// is skipped when the stored distance already equals the target and forceUpdate is false.
        /// A definition that is not RefPlaneFeatureData only produces a warning.
        /// </summary>
        private static void UpdateBoardHelperPlane(
            ModelDoc2 topModelDoc,
            Feature placementPlane,
            bool isTopPlane,
            BoardZRange componentBoardZRange,
            IErrorHandlingService errorHandlingService,
            bool forceUpdate = false)
        {
            var name = isTopPlane ? "TOP-PLACEMENT" : "BOTTOM-PLACEMENT";

            if (placementPlane.GetDefinition() is RefPlaneFeatureData refPlaneFeatureData)
            {
                var newDistance = isTopPlane ? componentBoardZRange.ZTop : componentBoardZRange.ZBottom;
                // Exact equality is used, so any floating difference after unit conversion
                // triggers a rewrite.
                if (refPlaneFeatureData.Distance == newDistance && !forceUpdate)
                {
                    errorHandlingService.Logger.Debug($"Placement plane {name} was not changed. Original offset - {refPlaneFeatureData.Distance}");
                    return;
                }

                // AccessSelections must be called before changing the definition and
                // ModifyDefinition applies it, both against the document that owns the plane.
                refPlaneFeatureData.AccessSelections(topModelDoc, null);
                refPlaneFeatureData.Distance = newDistance;
                placementPlane.ModifyDefinition(refPlaneFeatureData, topModelDoc, null);
                errorHandlingService.Logger.Debug($"Updated placement plane {name} to offset {newDistance}");

                return;
            }

            errorHandlingService.LogWarning(string.Format(Plugin.Common.Properties.LocalizedStrings.Unable_create_or_update_placement_plane_0_, name));
        }

        /// <summary>
        /// Adds a plane of the given name at an offset from a standard plane of the given type, in
        /// the root assembly, in partModelDoc when given, or in the subassembly when
        /// componentAssembly is given. Missing planes and selection failures are only logged and
        /// give a null result, while an insertion failure in InsertPlane propagates as an
        /// exception.
        /// </summary>
        public static RefPlane CreateRefPlaneByType(
            AssemblyDoc rootAssembly,
            string planeName,
            double offset,
            IErrorHandlingService errorHandlingService,
            RefPlaneType planeType = RefPlaneType.FrontRefPlane,
            Component2 componentAssembly = null,
            ModelDoc2 partModelDoc = null)
        {
            var modelDoc = (partModelDoc ?? (ModelDoc2)rootAssembly);
            modelDoc.ClearSelection2(true);

            Feature frontPlaneFeature;
            string frontPlaneSelectionString = null;
            string frontPlaneSelectionType = null;
            RefPlane refPlane = null;

            if (componentAssembly == null)
            {
                frontPlaneFeature = modelDoc.FindRefPlaneByType(planeType);
                if (frontPlaneFeature != null)
                {
                    frontPlaneSelectionString = frontPlaneFeature.GetNameForSelection(out frontPlaneSelectionType) ?? "";
                }
                else
                {
                    errorHandlingService.Logger.Warn("Could not receive Front Plane");
                }
            }
            else
            {
                if (!modelDoc.Extension.SelectByID2(componentAssembly.GetSelectByIDString(), "COMPONENT",
                    0, 0, 0, false, 0, null, (int)swSelectOption_e.swSelectOptionDefault))
                {
                    errorHandlingService.Logger.Warn("Could not edit subassembly " + componentAssembly.Name2);
                }
                // For a subassembly, the base plane is looked up in the subassembly's own document
                // and then qualified with "@<component>" so it can be selected from the assembly
                // document.
                frontPlaneFeature = ((ModelDoc2)componentAssembly.GetModelDoc2()).FindRefPlaneByType(planeType);
                if (frontPlaneFeature != null)
                {
                    frontPlaneSelectionString = frontPlaneFeature.GetNameForSelection(out frontPlaneSelectionType) + "@" +
                                                componentAssembly.GetSelectByIDString();
                }
                else
                {
                    errorHandlingService.Logger.Warn("Could not receive Front Plane");
                }
            }

            if (string.IsNullOrEmpty(frontPlaneSelectionString))
            {
                errorHandlingService.Logger.Warn("Front Plane selection string is empty");
            }

            if (string.IsNullOrEmpty(frontPlaneSelectionType))
            {
                errorHandlingService.Logger.Warn("Front Plane selection type is empty");
            }

            // Both a selection string and a selection type are needed to select the base plane;
            // without either, nothing is inserted and null is returned.
            if (!string.IsNullOrEmpty(frontPlaneSelectionString) && !string.IsNullOrEmpty(frontPlaneSelectionType))
            {
                // EditAssembly is called before selecting the base plane and again after inserting
                // the new plane, enclosing the insertion between the two calls.
                rootAssembly.EditAssembly();
                modelDoc.ClearSelection2(true);
                var assemblyName = componentAssembly == null ? "Root" : componentAssembly.Name2;

                if (!modelDoc.Extension.SelectByID2(frontPlaneSelectionString, frontPlaneSelectionType, 0, 0, 0, true, 0, null, 0))
                {
                    errorHandlingService.Logger.Warn("Could not select front plane in assembly " + assemblyName);
                }
                else
                {
                    refPlane = InsertPlane(modelDoc, planeName, offset, frontPlaneSelectionString, frontPlaneSelectionType);
                    if (refPlane == null)
                    {
                        errorHandlingService.Logger.Warn("Could not insert " + planeName +
                                            " plane into assembly " + assemblyName);
                    }
                    else
                    {
                        errorHandlingService.Logger.Debug("Created " + planeName +" plane");
                    }
                }

                modelDoc.ClearSelection2(true);
                rootAssembly.EditAssembly();
            }
            return refPlane;
        }

        /// <summary>
        /// Builds a distance mate from the first two selections made with mark 1, aligned and
        /// unflipped. Callers select with mark 1 for this reason, and a selection made with any
        /// other mark is not picked up.
        /// </summary>
        private static Feature CreateDistanceMate(AssemblyDoc baseAssembly, ModelDoc2 assemblyDoc, double distance)
        {
            var firstEntityToMate = new DispatchWrapper(assemblyDoc.ISelectionManager.GetSelectedObject6(1, 1));
            var secondEntityToMate = new DispatchWrapper(assemblyDoc.ISelectionManager.GetSelectedObject6(2, 1));

            var distanceMateData = (DistanceMateFeatureData)baseAssembly.CreateMateData((int)swMateType_e.swMateDISTANCE);
            distanceMateData.EntitiesToMate = new[]
                {firstEntityToMate, secondEntityToMate};
            distanceMateData.MateAlignment = (int) swMateAlign_e.swMateAlignALIGNED;
            distanceMateData.FlipDimension = false;
            // Distances within the epsilon of zero are written as exactly 0 and logged; for
            // example 0.000004 becomes 0, while 0.00002 is kept.
            distanceMateData.Distance = Math.Abs(distance) < SplitLinePointsCompartionEpsilon ? 0 : distance;
            if (Math.Abs(distance) < SplitLinePointsCompartionEpsilon)
            {
                MechatronicAddin.ErrorHandlingService.Logger.Warn($"RF20 Mate distance is: {distance}. Rounded to 0. AssemblyDoc: {assemblyDoc.GetPathName()}");
            }
            return (Feature) baseAssembly.CreateMate(distanceMateData);
        }

        /// <summary>
        /// Builds an angle mate from the first two selections made with mark 0, with the given
        /// angle, alignment and reference entity. InsertPlanesAngleMate selects both planes with
        /// mark 0 to match.
        /// </summary>
        private static Feature CreateAngleMate(AssemblyDoc baseAssembly, ModelDoc2 assemblyDoc, double angle,
            bool antiAligned, Entity referenceEntity)
        {
            var firstEntityToMate = new DispatchWrapper(assemblyDoc.ISelectionManager.GetSelectedObject6(1, 0));
            var secondEntityToMate = new DispatchWrapper(assemblyDoc.ISelectionManager.GetSelectedObject6(2, 0));

            var angleMateData =
                (AngleMateFeatureData) baseAssembly.CreateMateData((int) swMateType_e.swMateANGLE);
            angleMateData.EntitiesToMate = new[] {firstEntityToMate, secondEntityToMate};
            angleMateData.MateAlignment =
                antiAligned ? (int) swMateAlign_e.swMateAlignANTI_ALIGNED : (int) swMateAlign_e.swMateAlignALIGNED;
            angleMateData.FlipDimension = false;
            angleMateData.Angle = angle;
            angleMateData.IsAdvancedMate = false;
            angleMateData.ReferenceEntity = referenceEntity;

            return (Feature) baseAssembly.CreateMate(angleMateData);
        }

        /// <summary>
        /// Returns the first candidate face whose outline, taken edge by edge as straight lines
        /// between vertices in board units, crosses the inflated region shape. Faces without edges
        /// and edges without both vertices are skipped; null means no face matched.
        /// </summary>
        private static Entity GetIntersectedWithOffsetShapeTopFace(IEnumerable<Face2> topFaces, GeometricShape offsetShape)
        {
            foreach (var topFace in topFaces)
            {
                var edges = topFace.GetEdges();
                if (edges == null)
                {
                    continue;
                }
                var edgesPointsRaw = new List<BoardLine>();
                foreach (var edgeRaw1 in edges)
                {
                    var edge = (Edge) edgeRaw1;
                    var startVertex = (Vertex) edge.GetStartVertex();
                    var endVertex = (Vertex) edge.GetEndVertex();

                    if (startVertex == null || endVertex == null)
                    {
                        continue;
                    }

                    var startVertexPoint = startVertex.GetPoint();
                    var endVertexPoint = endVertex.GetPoint();

                    // Only X and Y are kept: the face is treated as a flat outline in plan view,
                    // matching the 2D board shape.
                    var startPoint = new BoardPoint(SwUnitConverter.SwToPcb(startVertexPoint[0]),
                        SwUnitConverter.SwToPcb(startVertexPoint[1]));

                    var endPoint = new BoardPoint(SwUnitConverter.SwToPcb(endVertexPoint[0]),
                        SwUnitConverter.SwToPcb(endVertexPoint[1]));

                    edgesPointsRaw.Add(new BoardLine(startPoint, endPoint));
                }

                if (edgesPointsRaw.HasIntersections(offsetShape, true))
                {
                    return (Entity) topFace;
                }
            }

            return null;
        }

        /// <summary>
        /// Projects the inflated outline of a child region as a split line onto the top face of its
        /// parent region part and returns the split feature, or null when no face, sketch or split
        /// feature can be obtained.
        /// </summary>
        private static Feature InsertSplitLineFeature(ModelDoc2 modelDoc, Feature regionFeature,
            BoardRegion boardRegion, ScopesLogger log)
        {
            var isReversed = false;
            var faceOffsetShape = boardRegion.Shape.SimplifyAndInflateShape(InflateOffset);
            // Faces with normal (0, 0, 1) are the upward faces of the region feature.
            var topFaces = regionFeature.FindAllFacesWithNormal(0, 0, 1).ToList();
            // The top face is chosen by fallback. The first choice is an upward face of the region
            // feature crossing the inflated shape; next, such a face from an existing split line
            // feature, since earlier splits may have cut the face. After those comes any upward
            // face of the region feature, then any upward face of a split line feature, and
            // failing all of these, null.
            Entity topFaceForSplitLine = GetIntersectedWithOffsetShapeTopFace(topFaces, faceOffsetShape);
            if (topFaceForSplitLine == null)
            {
                var splitLineFeatures = modelDoc.GetSpliLineFeatures();
                topFaces = new List<Face2>();
                foreach (var feature in splitLineFeatures)
                {
                    topFaces.AddRange(feature.FindAllFacesWithNormal(0, 0, 1));
                }
                topFaceForSplitLine = GetIntersectedWithOffsetShapeTopFace(topFaces, faceOffsetShape);

                if (topFaceForSplitLine == null)
                {
                    topFaceForSplitLine = (Entity) regionFeature.FindFirstFaceWithNormal(0, 0, 1);

                    if (topFaceForSplitLine == null)
                    {
                        foreach (var feature in splitLineFeatures)
                        {
                            topFaceForSplitLine = (Entity) feature.FindFirstFaceWithNormal(0, 0, 1);
                            if (topFaceForSplitLine != null) break;
                        }
                    }

                    if (topFaceForSplitLine == null)
                    {
                        log.Debug($"RF20. Region: {boardRegion.Name}. Can't select top face entity.");
                        return null;
                    }

                    log.Debug($"RF20. Region: {boardRegion.Name}. Can't select top face entity for Split line.");
                }
            }

            // The split sketch is the inflated shape, drawn in the part by CreateComplexSketch.
            if (modelDoc.CreateComplexSketch(faceOffsetShape, ref isReversed, out Sketch sketch, true) == null)
            {
                log.Debug($"RF20. Region: {boardRegion.Name}. Can't create sketch for Split line.");
                return null;
            }

            modelDoc.ClearSelection2(true);

            // The sketch is selected with mark 4 and the face with mark 1, the selections that
            // InsertSplitLineProject reads.
            if (!((Feature) sketch).Select2(true, 4))
            {
                log.Debug($"RF20. Region: {boardRegion.Name}. Can't select sketch for Split line.");
                return null;
            }

            if (topFaceForSplitLine != null)
            {
                // A failed face selection is only logged; the projection is still attempted with
                // the sketch alone.
                if (!topFaceForSplitLine.Select2(true, 1))
                {
                    log.Debug($"RF20. Region: {boardRegion.Name}. Can't select top face entity for Split line.");
                }
            }

            // Success is judged by the split line feature count rising. When it does not rise, the
            // sketch just created is deleted, so no orphan sketch is left in the part.
            var splitLineFeatureCount = modelDoc.GetSpliLineFeatures().Count();
            modelDoc.InsertSplitLineProject(false, false);
            var newSplitLineFeatures = modelDoc.GetSpliLineFeatures();
            if (newSplitLineFeatures.Count() <= splitLineFeatureCount)
            {
                log.Debug($"RF20. Region: {boardRegion.Name}. Failed to create splitline feature.");

                modelDoc.ClearSelection2(true);
                if (((Feature) sketch).Select2(true, 0))
                {
                    modelDoc.EditDelete();
                    modelDoc.ClearSelection2(true);
                }
            }

            // The last split line feature in the part is taken as the new one.
            var splitLineFeature = newSplitLineFeatures.LastOrDefault();
            if (splitLineFeature == null)
            {
                return null;
            }

            // A name that already starts with "SplitArea_" is left alone, otherwise it becomes
            // "SplitArea_<child region>".
            if (!splitLineFeature.Name.StartsWith(SplitAreaPrefix))
                splitLineFeature.Name = SplitAreaPrefix + boardRegion.Name;

            return splitLineFeature;
        }

        /// <summary>
        /// Maps region names to the RF20 components returned for the flex flag, keyed by each
        /// component document's region custom property. With two components tagged alike, the later
        /// one overwrites the earlier.
        /// </summary>
        private static Dictionary<string, Component2> CollectRigidFlexAssembliesRF20(AssemblyDoc rootAssembly, bool isFlex)
        {
            var rigidAssemblies = rootAssembly.GeRigidFlex20Components(isFlex, true);
            var regionAssemblies = new Dictionary<string, Component2>();
            if (rigidAssemblies != null)
            {
                foreach (var rigidAssemblyComponent in rigidAssemblies)
                {
                    regionAssemblies[GetRegionNameFromComponentAssembly((ModelDoc2)rigidAssemblyComponent.GetModelDoc2())] =
                        rigidAssemblyComponent;
                }
            }

            return regionAssemblies;
        }

        /* Insert plane for mates related staff*/

        private static Feature InsertRefPlaneForMates(ModelDoc2 prevRegionModelDoc, Entity faceEntity, string newPlaneName)
        {
            // The face is selected with append, so whatever is already selected also goes into
            // InsertRefPlane.
            if (!faceEntity.Select(true))
            {
                MechatronicAddin.ErrorHandlingService.Logger.Error("Cannot select face entity to insert reference plane to create mates");
                return null;
            }

            // A coincident constraint on the selected face places the plane in the face, giving
            // the parent-side plane that the child's front plane is mated to at planeDistance.
            var prevPartRefPlaneOnFace = (Feature)prevRegionModelDoc.FeatureManager.InsertRefPlane(
                (int)swRefPlaneReferenceConstraints_e.swRefPlaneReferenceConstraint_Coincident,
                0,
                0,
                0,
                0,
                0);

            if (prevPartRefPlaneOnFace == null)
            {
                MechatronicAddin.ErrorHandlingService.Logger.Error("Cannot sinsert reference plane to create mates");
            }
            else
            {
                prevPartRefPlaneOnFace.Name = newPlaneName;
            }

            prevRegionModelDoc.ClearSelection2(true);

            return prevPartRefPlaneOnFace;
        }

        /// <summary>
        /// Creates a coordinate system in the parent part from two vertices and a face, selected
        /// with marks 1, 2 and 8. ConstructMates calls it twice with the vertices swapped, giving
        /// one coordinate system at each vertex.
        /// </summary>
        private static Feature InsertCoordinateSystemForMates(ModelDoc2 prevRegionModelDoc, Entity faceEntity,
            Entity vertexEntityToSelect1, Entity vertexEntityToSelect2, string newCoordSystemName)
        {
            if (!vertexEntityToSelect1.Select2(true, 1))
            {
                MechatronicAddin.ErrorHandlingService.Logger.Error("Cannot select first vertex entity to insert coordinate system to create mates");
                return null;
            }

            if (!vertexEntityToSelect2.Select2(true, 2))
            {
                MechatronicAddin.ErrorHandlingService.Logger.Error("Cannot select first vertex entity to insert coordinate system to create mates");
                prevRegionModelDoc.ClearSelection2(true);
                return null;
            }

            if (!faceEntity.Select2(true, 8))
            {
                MechatronicAddin.ErrorHandlingService.Logger.Error("Cannot select face entity to insert coordinate system to create mates");
                prevRegionModelDoc.ClearSelection2(true);
                return null;
            }

            // Even on failure the selection is cleared, so the next helper starts with an empty
            // selection.
            var prevCoordSystemOnPoints = prevRegionModelDoc.FeatureManager.InsertCoordinateSystem(false, false, false);
            if (prevCoordSystemOnPoints == null)
            {
                MechatronicAddin.ErrorHandlingService.Logger.Error("Cannot select face entity to insert coordinate system to create mates");
            }
            else
            {
                prevCoordSystemOnPoints.Name = newCoordSystemName;
            }

            prevRegionModelDoc.ClearSelection2(true);
            return prevCoordSystemOnPoints;
        }

        /// <summary>
        /// Creates an angle mate between two planes selected by name. First it selects a third
        /// plane and reads it back as the reference entity the angle mate needs, then clears the
        /// selection so only the two mated planes remain with mark 0.
        /// </summary>
        private static Feature InsertPlanesAngleMate(
            AssemblyDoc rootAssembly,
            string rightPlaneSelectionString,
            string refPlaneSelectionString,
            double angle,
            bool antiAligned,
            string referenceEntityPlaneSelectionString)
        {
            var modelDoc = ((ModelDoc2) rootAssembly);

            /* we should select any plane to get  reference entity.
             * This reference entity should not visible and even not be
             * in the same plane as planes to create angle mate
             */
            if (!modelDoc.Extension.SelectByID2(referenceEntityPlaneSelectionString,
                "PLANE", 0, 0, 0, true, 0, null, 0))
            {
                MechatronicAddin.ErrorHandlingService.Logger.Error(
                    "Cannot select plane to get reference entity to create planes angle mate");
                return null;
            }

            // The entity is read at index 1 with mark -1, which takes the first selection whatever
            // its mark.
            var referenceEntity = ((SelectionMgr) modelDoc.SelectionManager).GetSelectedObject6(1, -1) as Entity;
            if (referenceEntity == null)
            {
                MechatronicAddin.ErrorHandlingService.Logger.Error(
                    "Cannot get reference entity to create planes angle mate");
                modelDoc.ClearSelection2(true);
                return null;
            }

            modelDoc.ClearSelection2(true);

            if (!modelDoc.Extension.SelectByID2(rightPlaneSelectionString, "PLANE", 0,
                0, 0, true, 0, null, 0))
            {
                MechatronicAddin.ErrorHandlingService.Logger.Error(
                    "Cannot select front plane to create planes angle mate");
                return null;
            }

            if (!modelDoc.Extension.SelectByID2(refPlaneSelectionString, "PLANE", 0,
                0, 0, true, 0, null, 0))
            {
                MechatronicAddin.ErrorHandlingService.Logger.Error(
                    "Cannot select reference plane to create planes angle mate");
                modelDoc.ClearSelection2(true);
                return null;
            }

            var newPlanesMate = CreateAngleMate(rootAssembly, modelDoc, angle, antiAligned, referenceEntity);
            if (newPlanesMate == null)
            {
                MechatronicAddin.ErrorHandlingService.Logger.Error("Cannot create planes angle mate");
            }

            modelDoc.ClearSelection2(true);

            return newPlanesMate;
        }

        /// <summary>
        /// Mates two planes at a distance; both are selected with mark 1 so CreateDistanceMate
        /// picks them up. Failure returns null after logging.
        /// </summary>
        private static Feature InsertFrontToReferencePlaneMate(
            AssemblyDoc rootAssembly, 
            string frontPlaneSelectionString,
            string refPlaneSelectionString,
            double planeDistance)
        {
            var modelDoc = ((ModelDoc2) rootAssembly);

            if (!modelDoc.Extension.SelectByID2(frontPlaneSelectionString, "PLANE",
                0, 0, 0, true, 1, null, 0))
            {
                MechatronicAddin.ErrorHandlingService.Logger.Error(
                    "Cannot select front plane to create front plane to reference plane mate");
                return null;
            }

            if (!modelDoc.Extension.SelectByID2(refPlaneSelectionString, "PLANE",
                0, 0, 0, true, 1, null, 0))
            {
                MechatronicAddin.ErrorHandlingService.Logger.Error(
                    "Cannot select reference plane to create front plane to reference plane mate");
                modelDoc.ClearSelection2(true);
                return null;
            }

            var newPlanesMate = CreateDistanceMate(rootAssembly, modelDoc, planeDistance);
            if (newPlanesMate == null)
            {
                MechatronicAddin.ErrorHandlingService.Logger.Error("Cannot create front plane to reference plane mate");
            }

            modelDoc.ClearSelection2(true);

            return newPlanesMate;
        }

        /// <summary>
        /// Mates a plane of the child region to the parent's coordinate system at a given distance.
        /// ConstructMates uses it twice, passing the vertex X and Y as distances to fix the child's
        /// position in the plane.
        /// </summary>
        private static Feature InsertTopPlaneToVertexMate(
            AssemblyDoc rootAssembly,
            string planeSelectionString,
            string coordSysSelectionString,
            double distance)
        {
            var modelDoc = ((ModelDoc2) rootAssembly);

            if (!modelDoc.Extension.SelectByID2(planeSelectionString, "PLANE",
                0, 0, 0, true, 1, null, 0))
            {
                MechatronicAddin.ErrorHandlingService.Logger.Error("Cannot select plane to create plane to vertex mate");
                return null;
            }

            if (!modelDoc.Extension.SelectByID2(coordSysSelectionString, "COORDSYS"
                , 0, 0, 0, true, 1, null, 0))
            {
                MechatronicAddin.ErrorHandlingService.Logger.Error(
                    "Cannot select coordinate system to cretae plane vertex mate");
                modelDoc.ClearSelection2(true);
                return null;
            }

            var topPlaneMate = CreateDistanceMate(rootAssembly, modelDoc, distance);
            if (topPlaneMate == null)
            {
                MechatronicAddin.ErrorHandlingService.Logger.Error("Cannot create plane vertex mate");
            }

            modelDoc.ClearSelection2(true);

            return topPlaneMate;
        }

        /// <summary>
        /// Creates a plane in the parent part through the two split line vertices, perpendicular to
        /// the reference plane on the split face. The angle mate then turns the child region around
        /// it.
        /// </summary>
        private static Feature InsertAnglePlaneForMates(
            ModelDoc2 prevRegionModelDoc,
            Feature refPlane,
            Entity vertexEntityToSelect1,
            Entity vertexEntityToSelect2,
            string newPlaneName)
        {
            if (!vertexEntityToSelect1.Select2(true, 0))
            {
                MechatronicAddin.ErrorHandlingService.Logger.Error("Cannot select vertex 1 for angle mate");
                return null;
            }

            if (!vertexEntityToSelect2.Select2(true, 1))
            {
                MechatronicAddin.ErrorHandlingService.Logger.Error("Cannot select vertex 2 for angle mate");
                prevRegionModelDoc.ClearSelection2(true);
                return null;
            }

            if (!refPlane.Select2(true, 2))
            {
                MechatronicAddin.ErrorHandlingService.Logger.Error("Cannot select vertex 2 for angle mate");
                prevRegionModelDoc.ClearSelection2(true);
                return null;
            }

            var anglePlaneOnPoints = (Feature) prevRegionModelDoc.FeatureManager
                .InsertRefPlane((int) swRefPlaneReferenceConstraints_e.swRefPlaneReferenceConstraint_Coincident,
                    0,
                    (int) swRefPlaneReferenceConstraints_e.swRefPlaneReferenceConstraint_Coincident,
                    0,
                    (int) swRefPlaneReferenceConstraints_e.swRefPlaneReferenceConstraint_Perpendicular,
                    0);
            if (anglePlaneOnPoints == null)
            {
                MechatronicAddin.ErrorHandlingService.Logger.Error("Cannot insert reference plane for angle mate");
            }
            else
            {
                anglePlaneOnPoints.Name = newPlaneName;
            }

            prevRegionModelDoc.ClearSelection2(true);

            return anglePlaneOnPoints;
        }

        /// <summary>
        /// Positions one child region against its parent. It first adds helper features to the
        /// parent part: a plane on the split face, coordinate systems at both vertices, and an
        /// angle plane through the vertices. It then creates three distance mates and one angle
        /// mate in the root assembly. Returns true only when every mate was created; the parent
        /// part document is closed in every path after it is activated.
        /// </summary>
        private static bool ConstructMates(
            SwBoardContext context,
            Component2 regionComponent,
            Component2 prevRegionComponent,
            Component2 prevRigidComponent,
            BoardRegion region,
            BoardRegion prevRegion,
            Face2 face,
            double[] v1,
            double[] v2,
            Entity vertexEntityToSelect1,
            Entity vertexEntityToSelect2,
            double planeDistance,
            string parentPartFilePath)
        {
            using (var log = new ScopesLogger(MechatronicAddin.ErrorHandlingService))
            {
                ModelDoc2 rootModelDoc = (ModelDoc2)context.Assembly;
                var regionPart = (ModelDoc2)regionComponent.GetModelDoc2();
                var prevRegionPart = (ModelDoc2)prevRegionComponent.GetModelDoc2();
                var faceEntity = (Entity)face;

                // Get assembly name to construct selection strings of features in assembly
                var assemblyName = System.IO.Path.GetFileNameWithoutExtension(rootModelDoc.GetTitle());

                rootModelDoc.ClearSelection2(true);
                regionPart.ClearSelection2(true);
                prevRegionPart.ClearSelection2(true);

                // A region part without a saved path cannot be addressed from the assembly, so
                // nothing is created.
                if (string.IsNullOrEmpty(regionPart.GetPathName()))
                {
                    return false;
                }

                // topPlaneFeature holds the part's FrontRefPlane, rightPlaneFeature its
                // TopRefPlane, and frontPlaneFeature its RightRefPlane. Each is addressed as
                // "<plane>@<component>@<assembly title without extension>".
                var topPlaneFeature = regionPart.FindRefPlaneByType(RefPlaneType.FrontRefPlane);
                var topPlaneSelectionString = topPlaneFeature.GetNameForSelection(out _) + "@" + regionComponent.Name2 + "@" + assemblyName;

                var rightPlaneFeature = regionPart.FindRefPlaneByType(RefPlaneType.TopRefPlane);
                var rightPlaneSelectionString = rightPlaneFeature.GetNameForSelection(out _) + "@" + regionComponent.Name2 + "@" + assemblyName;

                var frontPlaneFeature = regionPart.FindRefPlaneByType(RefPlaneType.RightRefPlane);
                var frontPlaneSelectionString = frontPlaneFeature.GetNameForSelection(out _) + "@" + regionComponent.Name2 + "@" + assemblyName;

                // The parent part is activated so the helper features are inserted into it and not
                // into the assembly.
                SwHostingService.SwHostApp.ActivateDocSilent(parentPartFilePath);

                try
                {
                    var prevPlaneOnFace = InsertRefPlaneForMates(prevRegionPart, faceEntity, MateReferencePlanePrefix + region.Name);
                    var coordSys1 = InsertCoordinateSystemForMates(prevRegionPart, faceEntity, vertexEntityToSelect1, vertexEntityToSelect2,
                        MateCoordSystem1Prefix + region.Name);
                    var coordSys2 = InsertCoordinateSystemForMates(prevRegionPart, faceEntity, vertexEntityToSelect2, vertexEntityToSelect1,
                        MateCoordSystem2Prefix + region.Name);
                    // All three parent-side helpers are required, because each later mate selects
                    // one of them.
                    if (prevPlaneOnFace == null || coordSys1 == null || coordSys2 == null)
                    {
                        return false;
                    }
                    
                    /* We want to create mates for prev part in root assembly*/
                    var planeSelect = prevRigidComponent != null
                        ? prevPlaneOnFace.GetNameForSelection(out _) + "@" + prevRigidComponent.Name2 + "@" + assemblyName +
                          "/" + prevRegionComponent.Name2 + "@" + DesignConstants.RF20RigidAssemblyFilePrefix +
                          prevRegion.Name + "_" + context.ProjectAssemblyFileName
                        : prevPlaneOnFace.GetNameForSelection(out _) + "@" + prevRegionComponent.Name2 + "@" +
                          assemblyName;
                    // When the parent sits inside an RF20 rigid assembly, the path runs through
                    // that rigid assembly component and then the region component inside the file
                    // named from the RF20 prefix, parent region name and project assembly file
                    // name; otherwise the region component sits directly under the root.
                    var coordSys1Select = prevRigidComponent != null
                        ? coordSys1.GetNameForSelection(out _) + "@" + prevRigidComponent.Name2 + "@" +
                          assemblyName + "/" + prevRegionComponent.Name2 + "@" +
                          DesignConstants.RF20RigidAssemblyFilePrefix + prevRegion.Name + "_" +
                          context.ProjectAssemblyFileName
                        : coordSys1.GetNameForSelection(out _) + "@" + prevRegionComponent.Name2 + "@" +
                          assemblyName;

                    var x1 = v1[0];
                    var y1 = v1[1];
                    var x2 = v2[0];
                    var y2 = v2[1];

                    // Mate 1 sets the height: the child's FrontRefPlane sits planeDistance from
                    // the plane on the split face.
                    var distMate1 = InsertFrontToReferencePlaneMate(context.Assembly, topPlaneSelectionString,
                        planeSelect, planeDistance);
                    if (distMate1 == null)
                    {
                        log.Debug("Can't create mate feture with parameters: Front plane, reference plane.");
                    }

                    // Mates 2 and 3 place the child's TopRefPlane at the vertex Y and its
                    // RightRefPlane at the vertex X from the first coordinate system; failures
                    // here are logged but do not stop the remaining steps.
                    var distMate2 =
                        InsertTopPlaneToVertexMate(context.Assembly, rightPlaneSelectionString, coordSys1Select, y1);
                    if (distMate2 == null)
                    {
                        log.Debug("Can't create mate feture with parameters: Top plane, vertex 1.");
                    }

                    var distMate3 =
                        InsertTopPlaneToVertexMate(context.Assembly, frontPlaneSelectionString, coordSys1Select, x1);
                    if (distMate3 == null)
                    {
                        log.Debug("Can't create mate feture with parameters: right plane, vertex 1.");
                    }

                    var anglePlane = InsertAnglePlaneForMates(prevRegionPart, prevPlaneOnFace, vertexEntityToSelect1,
                        vertexEntityToSelect2, MateAnglePlanePrefix + region.Name);
                    if (anglePlane == null)
                    {
                        return false;
                    }

                    var anglePlaneSelect = prevRigidComponent != null
                        ? anglePlane.GetNameForSelection(out _) + "@" + prevRigidComponent.Name2 + "@" + assemblyName +
                          "/" + prevRegionComponent.Name2 + "@" + DesignConstants.RF20RigidAssemblyFilePrefix + prevRegion.Name + "_" +
                          context.ProjectAssemblyFileName
                        : anglePlane.GetNameForSelection(out _) + "@" + prevRegionComponent.Name2 + "@" + assemblyName;

                    // The angle and alignment come from the direction from the first to the second
                    // split line vertex, and the plane on the face is passed as the reference
                    // plane of the angle mate.
                    var angle = GetAngleAndDirectionForPlaneAngleMate(x1, y1, x2, y2, out var direction);
                    var angleMate = InsertPlanesAngleMate(context.Assembly, frontPlaneSelectionString, anglePlaneSelect, angle, direction, planeSelect);
                    if (angleMate == null)
                    {
                        return false;
                    }

                    return distMate1 != null && distMate2 != null && distMate3 != null;
                }
                finally
                {
                    SwHostingService.SwHostApp.CloseDoc(parentPartFilePath);
                }
            }
        }

        /// <summary>
        /// Converts the direction from (x1, y1) to (x2, y2) into an angle in [0, π] plus an
        /// alignment flag. The azimuth is turned into [0, 2π), a quarter turn is subtracted, and
        /// angles past π are folded back by π with antiAligned false. Example: (0,0)→(1,1) gives
        /// azimuth π/4, then 7π/4, then 3π/4 with antiAligned false; (0,0)→(-1,0) gives π, then π/2
        /// with antiAligned true.
        /// </summary>
        internal static double GetAngleAndDirectionForPlaneAngleMate(
            double x1, double y1, double x2, double y2, out bool antiAligned)
        {
            var dx = x2 - x1;
            var dy = y2 - y1;

            var azimuth = Math.Atan2(dy, dx);
            if (azimuth < 0)
            {
                azimuth += 2.0 * Math.PI;
            }

            var angle = azimuth - (Math.PI / 2.0);
            if (angle < 0)
            {
                angle += 2.0 * Math.PI;
            }

            antiAligned = angle <= Math.PI;
            if (!antiAligned)
            {
                angle -= Math.PI;
            }

            return angle;
        }

        /// <summary>
        /// Maps each region name to the part or assembly that represents it in an RF20 board: rigid
        /// assemblies map directly, while for each flex assembly its first inner RF20 component is
        /// used. isRf20 is true when at least one region was found.
        /// </summary>
        public static Dictionary<string, Component2> CollectRegionsPartsRF20(AssemblyDoc rootAssembly, out bool isRf20)
        {
            var rigidAssemblies = rootAssembly.GeRigidFlex20Components(true, false);
            var flexAssemblies = rootAssembly.GeRigidFlex20Components(false, true);
            var regionParts = new Dictionary<string, Component2>();
            if (rigidAssemblies != null)
            {
                foreach (var rigidAssemblyComponent in rigidAssemblies)
                {
                    regionParts[GetRegionNameFromComponentAssembly((ModelDoc2)rigidAssemblyComponent.GetModelDoc2())] =
                        rigidAssemblyComponent;
                }
            }

            if (flexAssemblies != null)
            {
                foreach (var flexAssemblyComponent in flexAssemblies)
                {
                    var flexAssemblyDoc = flexAssemblyComponent.GetModelDoc2() as AssemblyDoc;
                    var suppressionState = (swComponentSuppressionState_e) flexAssemblyComponent.GetSuppression2();
                    // Lightweight or fully lightweight flex assemblies make the method throw,
                    // since their inner components are read next.
                    if (suppressionState == swComponentSuppressionState_e.swComponentFullyLightweight ||
                        suppressionState == swComponentSuppressionState_e.swComponentLightweight)
                    {
                        throw new InformationMessageException(LocalizedStrings.MessageLightweightIsNotSupproted);
                    }

                    var regionPart = flexAssemblyDoc.GeRigidFlex20Components(false, false)?.FirstOrDefault();
                    if (regionPart != null)
                    {
                        regionParts[GetRegionNameFromComponentAssembly((ModelDoc2)regionPart.GetModelDoc2())] = regionPart;
                    }
                }
            }

            isRf20 = regionParts.Any();

            return regionParts;
        }

        /// <summary>
        /// Iterator: no SolidWorks call runs until the caller enumerates it. Children of each RF20
        /// rigid assembly are yielded with their region name, then the stored serialized
        /// components.
        /// </summary>
        public static IEnumerable<SwAssemblyComponent> CollectSwAssemblyComponentsRF20(this AssemblyDoc rootAssembly,
            Serialization.SerializedSwComponentsStorage serializedSwComponentsStorage)
        {
            var componentAssemblies = CollectRigidAssembliesRF20(rootAssembly);
            foreach (var componentAssembly in componentAssemblies)
            {
                var componentAssemblyDoc = (AssemblyDoc)componentAssembly.Value.GetModelDoc2();
                var assemblyComponents = (object[])componentAssemblyDoc.GetComponents(true) ?? new object[0];
                foreach (Component2 assemblyComponent in assemblyComponents)
                {
                    var swAssemblyComponent =
                        new SwAssemblyComponent(componentAssembly.Key, componentAssemblyDoc,
                            assemblyComponent);
                    yield return swAssemblyComponent;
                }
            }

            if (serializedSwComponentsStorage == null)
                yield break;

            foreach (var serializedSwComponent in serializedSwComponentsStorage.GetSerializedComponents())
            {
                yield return new SwAssemblyComponent(serializedSwComponent);
            }
        }

        /// <summary>
        /// CollectRigidAssembliesRF20 passes false and CollectFlexAssembliesRF20 passes true as the
        /// isFlex flag of CollectRigidFlexAssembliesRF20.
        /// </summary>
        public static Dictionary<string, Component2> CollectRigidAssembliesRF20(AssemblyDoc rootAssembly)
        {
            return CollectRigidFlexAssembliesRF20(rootAssembly, false);
        }

        public static Dictionary<string, Component2> CollectFlexAssembliesRF20(AssemblyDoc rootAssembly)
        {
            return CollectRigidFlexAssembliesRF20(rootAssembly, true);
        }

        /// <summary>
        /// Adds a bend to every flex region not yet listed in flexRegionsBendsAlreadyAdded, opening
        /// each region part for the call and quitting it afterwards. The list itself is not updated
        /// here.
        /// </summary>
        private static void AddAllMissingBends(
            SwBoardContext boardContext,
            List<RegionInfo> regionInfoList,
            List<RegionObjectInfo> regionObjects,
            List<string> flexRegionsBendsAlreadyAdded,
            IBoardGeometryService boardGeometryService)
        {
            foreach (var regionInfo in regionInfoList.Where(r => r.BoardRegion.IsFlex && !flexRegionsBendsAlreadyAdded.Contains(r.BoardRegion.Name)))
            {
                var regionPart =
                    boardContext.MultiRegionContext.RegionParts20.FirstOrDefault(r => r.Key == regionInfo.BoardRegion.Name);
                var boardRegionModelDoc = regionPart.Value.GetModelDoc2() as ModelDoc2;
                var filePath = boardRegionModelDoc.GetPathName();
                SwHostingService.SwHostApp.ActivateDocSilent(filePath);
                try
                {
                    BendingImporter.AddBendRf20(boardContext, regionObjects, regionInfo, regionPart.Value.Name2, boardGeometryService);
                }
                finally
                {
                    SwHostingService.SwHostApp.QuitDoc(filePath);
                }
            }
        }

        /// <summary>
        /// First pass: for every non-first entry of the flattened region tree, projects a split
        /// area for the child onto its parent part and stores it under the (parent, child) key. A
        /// flex parent with a single child also gets its bend here. Second pass: adds bends to flex
        /// regions still without one. Last, moves PLine features in flex parts relative to the
        /// first bend. Bends are left suppressed; ProcessAddComponentAssemblyMatesAndBendsRf20
        /// unsuppresses them after the mates exist.
        /// </summary>
        internal static Dictionary<Tuple<string, string>, Feature> CreateSplitAreasAndBends(SwBoardContext boardContext,
            List<RegionObjectInfo> regionObjects,
            List<RegionInfo> regionInfoList,
            IBoardGeometryService boardGeometryService)
        {
            using (var log = new ScopesLogger(MechatronicAddin.ErrorHandlingService))
            {
                var splitLinesAreas = new Dictionary<Tuple<string, string>, Feature>();
                var flexRegionsBendsAlreadyAdded = new HashSet<string>();
                // Index 0 is skipped, so the first entry of the flattened tree never gets a split
                // area against a parent.
                for (var i = 1; i < regionInfoList.Count; i++)
                {
                    var boardRegion = regionInfoList[i].BoardRegion;
                    var parentRegion =
                        regionInfoList.FirstOrDefault(r => r.BoardRegion.Name == MultiRegionUtils.GetParentRegionName(regionInfoList[i]));
                    // A region whose parent is not in the list is reported as disconnected and
                    // gets no split area or mates.
                    if (parentRegion == null)//Missing split line
                    {
                        MechatronicAddin.ErrorHandlingService.LogWarning(
                            string.Format(LocalizedStrings.ErrorRegionIsDisconected, boardRegion.Name));
                        continue;
                    }
                    //Get parentPart part
                    var parentRegionPart = boardContext.MultiRegionContext.RegionParts20.FirstOrDefault(t => t.Key == parentRegion.BoardRegion.Name);
                    var boardExtrusionFeaturePart = parentRegionPart.Value.GetModelDoc2() as ModelDoc2;
                    var filePath = boardExtrusionFeaturePart.GetPathName();
                    // The parent part is activated for editing and closed in finally, including on
                    // the continue paths.
                    SwHostingService.SwHostApp.ActivateDocSilent(filePath);
                    try
                    {
                        var extrusionFeature = boardExtrusionFeaturePart.GetBoardExtrusionFeature();
                        // For a flex parent, the split line is projected on the sheet metal
                        // conversion feature recorded in regionObjects instead of the board
                        // extrusion.
                        if (parentRegion.BoardRegion.IsFlex)
                        {
                            var parentRegionObject = regionObjects.FirstOrDefault(r => r.BoardRegion.Name == parentRegion.BoardRegion.Name);
                            extrusionFeature = parentRegionObject.SheetMetalConversion;
                        }
                        if (extrusionFeature == null)
                        {
                            MechatronicAddin.ErrorHandlingService.LogError("Cannot create split area for board region '" + boardRegion.Name + "' - cannot find extrusion feature.", null);
                            continue;
                        }

                        var splitLine = InsertSplitLineFeature(boardExtrusionFeaturePart, extrusionFeature, boardRegion, log);
                        if (splitLine == null)
                        {
                            MechatronicAddin.ErrorHandlingService.LogError("Cannot create split area for board region '" + boardRegion.Name + "'.", null);
                            continue;
                        }

                        splitLinesAreas[new Tuple<string, string>(parentRegion.BoardRegion.Name, boardRegion.Name)] = splitLine;
                        if (parentRegion.BoardRegion.IsFlex && !flexRegionsBendsAlreadyAdded.Contains(parentRegion.BoardRegion.Name))
                        {
                            /*check if all split line are used -> it is needed to add a bend*/
                            var listOtherRegionsSplitParentRegion = regionInfoList.Where(r => MultiRegionUtils.GetParentRegionName(r) == parentRegion.BoardRegion.Name);
                            // When more than one region names this parent flex region as parent, the
                            // parent flex bend is not added here. It is left to the later loop
                            // over flex regions that have no bend yet.
                            if (listOtherRegionsSplitParentRegion.Count() > 1)
                            {
                                // The continue still passes through finally, so the parent part is
                                // closed.
                                continue;
                            }
                            var regionToUse2 = regionInfoList.FirstOrDefault(x => x.BoardRegion.Name == parentRegion.BoardRegion.Name);
                            if (regionToUse2 == null)
                                continue;

                            BendingImporter.AddBendRf20(boardContext, regionObjects, regionToUse2, parentRegionPart.Value.Name2,
                                boardGeometryService);
                            // Bends are suppressed right after being added, so later split lines
                            // and mates see the flat part.
                            flexRegionsBendsAlreadyAdded.Add(parentRegion.BoardRegion.Name);
                            boardExtrusionFeaturePart.GetBendFeatures().ToList()
                                .ForEach(b => b.SetSuppression((int)swFeatureSuppressionAction_e.swSuppressFeature));
                        }
                    }
                    finally
                    {
                        SwHostingService.SwHostApp.CloseDoc(filePath);
                    }
                }

                // Every flex region whose bend was not added in the first pass gets it here, so
                // each flex region receives exactly one AddBendRf20 call across the two passes.
                for (var i = 0; i < regionInfoList.Count; i++)
                {
                    var boardRegion = regionInfoList[i].BoardRegion;
                    if (!boardRegion.IsFlex) continue;

                    if (flexRegionsBendsAlreadyAdded.Contains(boardRegion.Name))
                    {
                        continue;
                    }

                    var regionPart =
                        boardContext.MultiRegionContext.RegionParts20.FirstOrDefault(r => r.Key == boardRegion.Name);
                    var boardExtrusionFeaturePart = regionPart.Value.GetModelDoc2() as ModelDoc2;
                    var filePath = boardExtrusionFeaturePart.GetPathName();
                    SwHostingService.SwHostApp.ActivateDocSilent(filePath);
                    try
                    {
                        BendingImporter.AddBendRf20(boardContext, regionObjects, regionInfoList[i], regionPart.Value.Name2,
                            boardGeometryService);
                        flexRegionsBendsAlreadyAdded.Add(boardRegion.Name);

                        boardExtrusionFeaturePart.GetBendFeatures().ToList()
                            .ForEach(b => b.SetSuppression((int) swFeatureSuppressionAction_e.swSuppressFeature));
                    }
                    finally
                    {
                        SwHostingService.SwHostApp.CloseDoc(filePath);
                    }
                }

                //Problem with Window floating functions ("PLine" features don't have this menu item) in SW:
                //"The bend must come before all window floating features in the feature tree"
                var rigidFlex20Components = boardContext.MultiRegionContext.FlexRegionParts20;
                // For each flex region part, the index of the last SM3dBend and the name of the
                // first one are recorded. Every PLine feature found after the last bend is then
                // reordered against the first bend.
                foreach (var rigidFlex20Component in rigidFlex20Components)
                {
                    var flexRegionModelDoc = rigidFlex20Component.GetModelDoc2() as ModelDoc2;
                    var features = flexRegionModelDoc.GetDocumentFeatures();
                    var windowsFloatingFeatures = new List<Tuple<string, int>>();
                    // With no SM3dBend in the part, the index stays 0 and the name stays empty.
                    var bendFeature = new Tuple<string, int>(string.Empty, 0);
                    var bendName = string.Empty;
                    var index = 0;
                    foreach (var feature in features)
                    {
                        if (feature.GetTypeName2() == "PLine")
                        {
                            windowsFloatingFeatures.Add(new Tuple<string, int>(feature.Name, index));
                        }

                        if (feature.GetTypeName2() == "SM3dBend")
                        {
                            if (string.IsNullOrEmpty(bendName))
                            {
                                bendName = feature.Name;
                            }

                            bendFeature = new Tuple<string, int>(feature.Name, index);
                        }

                        index++;
                    }

                    foreach (var windowsFloatingFeature in windowsFloatingFeatures)
                    {
                        if (windowsFloatingFeature.Item2 > bendFeature.Item2)
                        {
                            flexRegionModelDoc.Extension.ReorderFeature(windowsFloatingFeature.Item1, bendName, 2);
                        }
                    }
                }

                return splitLinesAreas;
            }
        }

        /// <summary>
        /// Lists the split face's vertices with their distances, in board units, to both ends of
        /// the split line. It takes the start vertex of each edge plus the end vertex of the last
        /// edge, keeping the raw SolidWorks point and the vertex. Returns true when at least one
        /// vertex was found.
        /// </summary>
        private static bool GetDistancesToStartAndEndPointsOfSplitLine(SplitLine closestSplitLine, object[] edges, out List<Tuple<double[], double, Vertex>> distancesToStartPointOfSplitLine, out List<Tuple<double[], double, Vertex>> distancesToEndPointOfSplitLine)
        {
            distancesToStartPointOfSplitLine = new List<Tuple<double[], double, Vertex>>();
            distancesToEndPointOfSplitLine = new List<Tuple<double[], double, Vertex>>();

            Edge lastEdge = null;
            foreach (Edge edge in edges)
            {
                var startVertex = (Vertex) edge.GetStartVertex();

                if (startVertex != null)
                {
                    double[] startVertPt = startVertex.GetPoint();
                    var pt = new BoardPoint(SwUnitConverter.SwToPcb(startVertPt[0]), SwUnitConverter.SwToPcb(startVertPt[1]), 0);
                    distancesToStartPointOfSplitLine.Add(new Tuple<double[], double, Vertex>(startVertPt, pt.Distance(closestSplitLine.StartPoint),startVertex));
                    distancesToEndPointOfSplitLine.Add(new Tuple<double[], double, Vertex>(startVertPt, pt.Distance(closestSplitLine.EndPoint),startVertex));
                }

                lastEdge = edge;
            }

            if (lastEdge != null)
            {
                var endVertex = (Vertex) lastEdge.GetEndVertex();
                if (endVertex != null)
                {
                    double[] endVertPt = endVertex.GetPoint();
                    var pt = new BoardPoint(SwUnitConverter.SwToPcb(endVertPt[0]), SwUnitConverter.SwToPcb(endVertPt[1]), 0);
                    distancesToStartPointOfSplitLine.Add(new Tuple<double[], double, Vertex>(endVertPt, pt.Distance(closestSplitLine.StartPoint),endVertex));
                    distancesToEndPointOfSplitLine.Add(new Tuple<double[], double, Vertex>(endVertPt, pt.Distance(closestSplitLine.EndPoint),endVertex));
                }
            }

            return distancesToStartPointOfSplitLine.Any() && distancesToEndPointOfSplitLine.Any();

        }

        /// <summary>
        /// Walks vertices sorted by distance to the split line end and returns the first one not at
        /// the same X and Y as the chosen start vertex, within the epsilon. This keeps the two
        /// coordinate system points distinct. Returns null and a null point when every vertex
        /// coincides with the start.
        /// </summary>
        internal static Entity FindEndVertexForCoordinateSystemMateRF20(IOrderedEnumerable<Tuple<double[], double, Vertex>> sortedDistancesEnd,
            double[] closestToStartPoint,
            out double[] secondPoint)
        {
            foreach (var lastSortedPoint in sortedDistancesEnd)
            {
                var v2 = lastSortedPoint.Item1;
                if (Math.Abs(closestToStartPoint[0] - v2[0]) < SplitLinePointsCompartionEpsilon &&
                    Math.Abs(closestToStartPoint[1] - v2[1]) < SplitLinePointsCompartionEpsilon)
                    continue;

                secondPoint = lastSortedPoint.Item1;
                return (Entity) lastSortedPoint.Item3;
            }

            secondPoint = null;
            return null;
        }

        /// <summary>
        /// Creates the mates that place each child region against its parent, using the split area
        /// stored for the pair by CreateSplitAreasAndBends. Each failure is logged and the loop
        /// moves on to the next region.
        /// </summary>
        internal static void CreateComponentAssemblyMatesRf20(SwBoardContext boardContext,
            List<RegionObjectInfo> regionObjects,
            List<RegionInfo> regionInfoList, Dictionary<Tuple<string, string>, Feature> splitLinesAreas)
        {
            using (var log = new ScopesLogger(MechatronicAddin.ErrorHandlingService))
            {
                var rigidAssemblies = boardContext.MultiRegionContext.RigidAssemblies20;
                for (var i = 1; i < regionInfoList.Count; i++)
                {
                    var boardRegion = regionInfoList[i].BoardRegion;
                    var regionPart = boardContext.MultiRegionContext.RegionParts20.FirstOrDefault(r => r.Key == boardRegion.Name).Value;
                    var parentRegion =
                        regionInfoList.FirstOrDefault(r => r.BoardRegion.Name == MultiRegionUtils.GetParentRegionName(regionInfoList[i]));
                    // Without a parent in the list, the region is paired with itself.
                    if (parentRegion == null)
                    {
                        parentRegion = regionInfoList[i];
                    }

                    var prevRegionPart = boardContext.MultiRegionContext.RegionParts20.FirstOrDefault(r => r.Key == parentRegion.BoardRegion.Name);
                    var prevRegionModelDoc = prevRegionPart.Value.GetModelDoc2() as ModelDoc2;
                    var filePath = prevRegionModelDoc.GetPathName();

                    /* we should activate parent regions in assembly to create mates to it... */
                    if (!string.IsNullOrEmpty(filePath))
                    {
                        // A flex region is mated as its region part; a rigid region is mated as
                        // its rigid assembly.
                        var component = boardRegion.IsFlex
                            ? regionPart
                            : rigidAssemblies.FirstOrDefault(r => r.Key == boardRegion.Name).Value;

                        prevRegionModelDoc.ClearSelection2(true);

                        var splitLine = regionInfoList[i].SplitLineToParent;

                        var splitLineKey = new Tuple<string, string>(parentRegion.BoardRegion.Name, boardRegion.Name);
                        if (!splitLinesAreas.TryGetValue(splitLineKey, out var splitLineFeatureFr))
                        {
                            log.Debug($"Cannot find split line feature for regions " +
                                      $"'{parentRegion.BoardRegion.Name}' and '{boardRegion.Name}'");
                            continue;
                        }

                        // Later split lines on the same parent can take over all faces of an
                        // earlier one. The code then uses the first split area of the same parent
                        // that still has faces, even if it belongs to another child.
                        if (!SwDocFeatures.GetFeatureFaces(splitLineFeatureFr).Any())
                        {
                            log.Debug($"Splitline feature '{splitLineFeatureFr.Name}' is fully consumed, trying to search for other");
                            // Split line can be consumed by another split line... so try to search for another
                            foreach (var key in splitLinesAreas.Keys)
                            {
                                if (key.Item1 == parentRegion.BoardRegion.Name
                                    && splitLinesAreas.TryGetValue(key, out var newSplitLine)
                                    && SwDocFeatures.GetFeatureFaces(newSplitLine).Any())
                                {
                                    splitLineFeatureFr = newSplitLine;
                                    break;
                                }
                            }
                        }

                        if (splitLineFeatureFr == null || splitLine == null)
                            continue;

                        // The face with the smallest area among the split feature's faces is used
                        // as the mating face, and its vertices anchor the coordinate systems.
                        var faceEntityWithMinArea = SwDocFeatures.GetFeatureFaces(splitLineFeatureFr)
                            .OrderBy(f => f.GetArea())
                            .FirstOrDefault();
                        if (faceEntityWithMinArea == null)
                        {
                            log.Debug($"Failed to find face for split line feature '{splitLineFeatureFr.Name}'");
                            continue;
                        }

                        // Find all edges on smallest face
                        var edges = faceEntityWithMinArea.GetEdges();
                        if (edges == null)
                        {
                            log.Debug($"Failed to find edges for split line feature '{splitLineFeatureFr.Name}'");
                            continue;
                        }

                        if (!GetDistancesToStartAndEndPointsOfSplitLine(splitLine, (object[]) edges, out var distancesToStartPointOfSplitLine, out var distancesToEndPointOfSplitLine))
                        {
                            log.Debug($"Region: {boardRegion.Name}. Can't find distances to split line ends.");
                            continue;
                        }

                        var sortedDistances = distancesToStartPointOfSplitLine.OrderBy(p => p.Item2);
                        var sortedDistancesEnd = distancesToEndPointOfSplitLine.OrderBy(p => p.Item2);

                        var prevRigidComponent = rigidAssemblies.FirstOrDefault(r => r.Key == parentRegion.BoardRegion.Name).Value;
                        // The vertex nearest the split line start becomes the first point; the
                        // second is the vertex nearest the end that is not at the same position.
                        var closestToStartPoint = sortedDistances.First();
                        var vertexEntityToSelect1 = closestToStartPoint.Item3 as Entity;
                        if (vertexEntityToSelect1 == null)
                        {
                            log.Debug($"Region: {boardRegion.Name}. Can't find first vertex to create coordinate system.");
                            continue;
                        }

                        var vertexEntityToSelect2 = FindEndVertexForCoordinateSystemMateRF20(sortedDistancesEnd, closestToStartPoint.Item1, out var v2);
                        if (vertexEntityToSelect2 == null)
                        {
                            log.Debug($"Region: {boardRegion.Name}. Can't find vertex to create coordinate system.");
                            continue;
                        }

                        // The child sits at the parent's top Z minus its own bottom Z; for example
                        // parent top 1600 and child bottom 1600 give 0, which CreateDistanceMate
                        // writes as exactly 0.
                        var planeDistance =
                            SwUnitConverter.PcbToSw(parentRegion.BoardRegion.RegionLayerZTop - boardRegion.RegionLayerZBottom);
                        if (!ConstructMates(boardContext, component, prevRegionPart.Value, prevRigidComponent, boardRegion, parentRegion.BoardRegion, faceEntityWithMinArea, closestToStartPoint.Item1,
                            v2, vertexEntityToSelect1, vertexEntityToSelect2, planeDistance, filePath))
                        {
                            MechatronicAddin.ErrorHandlingService.Logger.Error($"Failed to create mates between part for region " +
                                                                               $"'{boardRegion.Name}' and '{parentRegion.BoardRegion.Name}'");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds and then suppresses the bend of every flex region, opening each region part for the
        /// call and closing it afterwards.
        /// </summary>
        internal static void CreateBendsRf20(SwBoardContext boardContext, 
            List<RegionObjectInfo> regionObjects,
            List<RegionInfo> regionInfoList,
            IBoardGeometryService boardGeometryService)
        {
            for (var i = 0; i < regionInfoList.Count; i++)
            {
                var boardRegion = regionInfoList[i].BoardRegion;
                if (!boardRegion.IsFlex) continue;

                var regionPart =
                    boardContext.MultiRegionContext.RegionParts20.FirstOrDefault(r => r.Key == boardRegion.Name);
                var boardExtrusionFeaturePart = regionPart.Value.GetModelDoc2() as ModelDoc2;
                var filePath = boardExtrusionFeaturePart.GetPathName();
                SwHostingService.SwHostApp.ActivateDocSilent(filePath);
                try
                {
                    BendingImporter.AddBendRf20(boardContext, regionObjects, regionInfoList[i], regionPart.Value.Name2, boardGeometryService);

                    boardExtrusionFeaturePart.GetBendFeatures().ToList()
                        .ForEach(b => b.SetSuppression((int)swFeatureSuppressionAction_e.swSuppressFeature));
                }
                finally
                {
                    SwHostingService.SwHostApp.CloseDoc(filePath);
                }
            }
        }

        /// <summary>
        /// Entry point for the RF20 scheme. It reinitializes the multi-region context, flattens the
        /// region tree, builds split areas and bends, and mates each child to its parent. It then
        /// unsuppresses bends and saves every region part that has bends, followed by the root
        /// assembly. Mates must be created while bends are still suppressed, so this order must be
        /// kept.
        /// </summary>
        public static void ProcessAddComponentAssemblyMatesAndBendsRf20(SwBoardContext boardContext,
            List<RegionObjectInfo> regionObjects, IBoardGeometryService boardGeometryService)
        {
            using (new ScopesLogger(MechatronicAddin.ErrorHandlingService))
            {
                // Initialize comes first because RegionParts20, RigidAssemblies20 and
                // FlexRegionParts20 are read by every later step.
                boardContext.MultiRegionContext.Initialize();

                var regionInfoList = MultiRegionUtils.GetFlattenRegionTree(boardContext.BoardData);
                /*Recreate Split lines region areas */
                var splitLinesAreas = CreateSplitAreasAndBends(boardContext, regionObjects, regionInfoList, boardGeometryService);

                // Create component assembly mates
                CreateComponentAssemblyMatesRf20(boardContext, regionObjects, regionInfoList, splitLinesAreas);

                var regionAssemblies = boardContext.MultiRegionContext.RegionParts20;
                foreach (var component in regionAssemblies.Values)
                {
                    var features = component.IGetModelDoc().GetBendFeatures().ToList();
                    // swUnSuppressDependent brings back each bend together with the features that
                    // depend on it.
                    features.ForEach(b => b.SetSuppression((int)swFeatureSuppressionAction_e.swUnSuppressDependent));
                    if (features.Any())
                    {
                        component.IGetModelDoc().Save();
                    }
                }

                (boardContext.Assembly as ModelDoc2).Save2(true);
            }
        }

        /// <summary>
        /// Typed view of one board-region change, pairing the old and new region with the kind of
        /// change, as built by GetBoardRegionChanges.
        /// </summary>
        public struct RegionChangeItemData<T>
        {
            public DataChangeType ChangeType;
            public T NewObject;
            public T OldObject;
        }
    }
}
