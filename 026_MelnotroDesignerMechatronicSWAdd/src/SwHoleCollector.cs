/*
 * Turns the hole and cutout features of a board outline part into typed hole sources and applies
 * board design changes to them in the CAD model. The constructor and Reset read the part's
 * features and let the first matching factory build a source for each one. AddHoleSource sorts
 * each source into a board-outline slot, footprint, hole-wizard and default sketch lists, or a
 * catch-all list, and AllHoleSources later walks them in a fixed order. EnqueChange picks a source
 * for each change item and queues an add, remove, move or rename on it. ExecuteRemoving applies
 * queued removals only when a queued change set hasRemoveChanges, and ExecuteAddingAndMoving
 * applies the rest, with separate RF20 paths for both. The free-pad and cutout designator counters
 * are static, so every collector in the process shares them.
 */
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Contracts.Utilities;
using Melnotro.Designer.Mechatronic.Design;
using Melnotro.Designer.Mechatronic.Plugin.Common;
using Melnotro.Designer.Mechatronic.SWAddIn.Design;
using Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex;
using Melnotro.Designer.Mechatronic.SWAddIn.Properties;
using Melnotro.Designer.Mechatronic.SWAddIn.Serialization;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    public class SwHoleCollector
    {
        /// <summary>
        /// Fallback cap for free-pad recognition size, used until a constructor loads the
        /// configured value.
        /// </summary>
        public const decimal MaxRecognizeFreePadSizeDefault = 400;

        /// <summary>
        /// Static, so each new collector overwrites it from settings and the most recently built
        /// instance decides the value for all.
        /// </summary>
        public static decimal MaxRecognizeFreePadSize { get; set; } = MaxRecognizeFreePadSizeDefault;
        
        /// <summary>
        /// These imports stay null until the constructor calls SatisfyImportsOnce, so no member may
        /// use them before composition.
        /// </summary>
        [Import] private IErrorHandlingService errorHandlingService;
        [Import] private ISwSettingselneTra solidworksSettingselneTra;
        [Import] private IBoardGeometryService boardGeometryService;
        [Import] private ISwHostingService hostingService;

        /// <summary>
        /// The RF20 methods reach this through null-conditional calls or fall back to outlinePart,
        /// while the non-RF20 paths dereference it directly.
        /// </summary>
        private SolidWorks.Interop.sldworks.AssemblyDoc assemblyDoc;
        private ModelDoc2 outlinePart;
        private Component2 outlineComponent;
        /// <summary>
        /// Round holes are grouped here; GetDestinationForAddHole reuses the first wizard whose
        /// IsFit accepts a new hole before it creates another.
        /// </summary>
        private List<SwHoleWizard> multiHoleWzds = new List<SwHoleWizard>();
        /// <summary>
        /// Only one board outline source is kept; if a second one is collected, AddHoleSource
        /// replaces the first.
        /// </summary>
        private SwBoardOutlineHoles boardOutlineHoles;
        /// <summary>
        /// Shared destination for non-round holes; the first collected sketch source flagged as
        /// default claims this slot, and later ones go to others.
        /// </summary>
        private SwSketchBasedHoles componentSlotAndRectPads;
        private List<ISwHolesObject> others = new List<ISwHolesObject>();
        /// <summary>
        /// Keyed by associated component designator; a duplicate key makes Dictionary.Add throw,
        /// and that feature is then logged and skipped by the collecting loop.
        /// </summary>
        private Dictionary<string, SwFootprintHoles> footprints = new Dictionary<string, SwFootprintHoles>();
        /// <summary>
        /// One entry per component type Id, filled lazily by UpdateAffectedFootprintTypes and
        /// cleared only by Reset, so types built in an earlier run stay cached.
        /// </summary>
        private Dictionary<string, SwFootprintHolesType> affectedFootprintTypes = new Dictionary<string, SwFootprintHolesType>();
        /// <summary>
        /// Region name to region component; GetRegionName output must be a key here when the RF20
        /// add path builds a hosted selection path.
        /// </summary>
        private Dictionary<string, Component2> regionsComponents;
        private Dictionary<string, Component2> rigidAssemblies;
        /// <summary>
        /// Set by any queued removal or remove-plus-add edit and cleared after removals run or on
        /// Reset; while false, ExecuteRemoving does nothing.
        /// </summary>
        private bool hasRemoveChanges;
        private bool isMultiRegionBoard;
        private bool isRF20;

        private const bool USEFOOTPRINTHOLES = false;
        private const string PadDesignatorPrefix = "Free-Pad";
        /// <summary>
        /// A value below 1 means not yet seeded, which makes MakeDesignator scan the existing names
        /// once; the field is static, so the count carries across collectors.
        /// </summary>
        private static int padDesignatorIndex = -1;
        private const string CutoutDesignatorPrefix = "Cutout-";
        private static int cutoutDesignatorIndex = -1;

        /// <summary>
        /// Seeds refIndex from the highest numeric suffix among names that start with the prefix,
        /// then increments until the name is not taken. Example: with {"Free-Pad3", "Free-Pad7",
        /// "Free-PadX"} and refIndex -1, the seed is 7 because the suffix X does not parse, so the
        /// result is "Free-Pad8". A later call starts at 8 without rescanning. The result is not
        /// added to uniqueNames, so the caller must add it.
        /// </summary>
        private static string MakeDesignator(HashSet<string> uniqueNames, ref int refIndex, string prefix)
        {
            if (refIndex < 1)
            {
                refIndex = 0;
                foreach (string n in uniqueNames)
                {
                    if (n.StartsWith(prefix))
                    {
                        // The remainder that CutStart returns must parse as an integer; names such
                        // as "Free-PadA" leave the seed unchanged.
                        if (Int32.TryParse(StringUtilities.CutStart(n, prefix), out int value))
                        {
                            refIndex = refIndex > value ? refIndex : value;
                        }
                    }
                }
            }
            string designator = prefix + (++refIndex);
            // Skips numbers already in use, for example when a name was taken after the counter
            // was seeded.
            while (uniqueNames.Contains(designator))
            {
                designator = prefix + (++refIndex);
            }
            return designator;
        }

        /// <summary>
        /// GetTitle can carry a file extension, so it is stripped to get the bare part name.
        /// </summary>
        public string GetName()
        {
            return Path.GetFileNameWithoutExtension(outlinePart.GetTitle());
        }

        /// <summary>
        /// Gets the region name from the outline part's name by removing a leading rigid-part
        /// prefix and the last "_projectName" suffix. Example: for prefix + "Top_Proj_Proj" with
        /// project "Proj", LastIndexOf finds the last "_Proj" and leaves "Top_Proj". Names that
        /// start with the flex prefix get the same trimming below. The prefixed name must contain
        /// "_projectName"; otherwise LastIndexOf returns -1 and Remove throws.
        /// </summary>
        public string GetRegionName(string projectName)
        {
            var name = GetName();
            var regionName = name;
            var indx = regionName.IndexOf(DesignConstants.RF20RigidPartFilePrefix);
            if (indx == 0)
            {
                var part1 = regionName.Remove(indx, DesignConstants.RF20RigidPartFilePrefix.Length);
                var indx1 = part1.LastIndexOf($"_{projectName}");
                regionName = part1.Remove(indx1, part1.Length - indx1);
            }

            indx = regionName.IndexOf(DesignConstants.RF20FlexPartFilePrefix);
            // Names without the flex prefix at index 0 are returned here, including those already
            // trimmed by the rigid branch.
            if (indx != 0)
                return regionName;

            var part = name.Remove(indx, DesignConstants.RF20FlexPartFilePrefix.Length);
            var indx2 = part.LastIndexOf($"_{projectName}");
            return part.Remove(indx2, part.Length - indx2);
        }
        /// <summary>
        /// Pads and cutouts keep separate static counters, so "Free-Pad" and "Cutout-" numbering
        /// advance independently.
        /// </summary>
        public static string MakeNewDesignator(HashSet<string> uniqueNames, bool forCutout)
        {
            if (!forCutout)
                return MakeDesignator(uniqueNames, ref padDesignatorIndex, PadDesignatorPrefix);
            return MakeDesignator(uniqueNames, ref cutoutDesignatorIndex, CutoutDesignatorPrefix);
        }

        /// <summary>
        /// The order of steps matters here: composition must run before the settings import is
        /// read, and isMultiRegionBoard must be set before feature collection because it chooses
        /// the outline factory. A null outlinePart produces a collector with no sources.
        /// </summary>
        public SwHoleCollector(ModelDoc2 outlinePart, 
                               SolidWorks.Interop.sldworks.AssemblyDoc assemblyDoc, 
                               Component2 outlineComponent,
                               bool isRF20, 
                               Dictionary<string, Component2> regionsComponents, 
                               Dictionary<string, Component2> rigidAssemblies20)
        {
            UiFactory.ComponentCompositionServiceInstance.SatisfyImportsOnce(this);
            MaxRecognizeFreePadSize = solidworksSettingselneTra.MaxFreePadRecognizeSizeInCoord;
            this.isRF20 = isRF20;
            this.outlinePart = outlinePart;
            this.assemblyDoc = assemblyDoc;
            this.outlineComponent = outlineComponent;
            this.regionsComponents = regionsComponents;
            rigidAssemblies = rigidAssemblies20;
            isMultiRegionBoard = RigidFlexHelper.IsMultiRegionBoard(null, outlinePart);
            if (outlinePart != null)
            {
                CreateHolesSourcesFromFeatures(outlinePart);
            }
        }

        /// <summary>
        /// Deletion runs before the collections are replaced because AllHoleSources reads the
        /// current fields. Each source's delete failure is swallowed so the remaining sources are
        /// still deleted. The region and rigid-assembly maps and the static designator counters are
        /// kept, and sources are then collected again from the outline part.
        /// </summary>
        public void Reset(bool deleteSourceFeatures = false)
        {
            if (deleteSourceFeatures)
            {
                foreach (ISwHolesObject os in AllHoleSources())
                {
                    try
                    {
                        os.DeleteFeature();
                    }
                    catch
                    {

                    }
                }
            }
            
            boardOutlineHoles = null;
            multiHoleWzds = new List<SwHoleWizard>();
            componentSlotAndRectPads = null;
            others = new List<ISwHolesObject>();
            footprints = new Dictionary<string, SwFootprintHoles>();
            affectedFootprintTypes = new Dictionary<string, SwFootprintHolesType>();
            hasRemoveChanges = false;
            if (outlinePart != null)
            {
                CreateHolesSourcesFromFeatures(outlinePart);
            }
        }

        /// <summary>
        /// Factory order is precedence: FirstOrDefault gives each feature to the first factory
        /// whose IsSupported accepts it, so the outline factory is tried before the hole-wizard,
        /// multi-hole, simple-hole and outboard-sketch factories. A failure on one feature,
        /// including in AddHoleSource, is logged with the feature name, and collection continues
        /// with the next feature.
        /// </summary>
        private void CreateHolesSourcesFromFeatures(ModelDoc2 modelDoc)
        {
            var holeFactories = new List<ISwHolesObjectFactory>();
            
            // Multi-region boards use a different outline factory; both are used through the same
            // factory interface.
            holeFactories.Add(isMultiRegionBoard ? new SwMultiRegionBoardHolesFactory() as ISwHolesObjectFactory : new SwBoardOutlineHolesFactory());
            holeFactories.Add(new SwHoleWizardFactory());
            holeFactories.Add(new SwMultiHoleInstant3DFactory());
            holeFactories.Add(new SwMultiHoleCutFactory());
            holeFactories.Add(new SwSimpleHoleFactory());
            holeFactories.Add(new SwOutboardSketchHoleFactory());

            List<Feature> featureList = SwDocFeatures.GetDocumentFeatures(modelDoc);

            foreach (var feature in featureList)
            {
                try
                {
                    string featureTypeName = feature.GetTypeName2();
                    string featureName = feature.Name;
                    ISwHolesObjectFactory factory = 
                            holeFactories.FirstOrDefault(f => f.IsSupported(feature));
                    if (factory != null)
                    {
                        // The region extrusion is fetched again for every supported feature, and
                        // only the first one decides the sheet-metal flag passed to the factory.
                        Feature regionExtursion = RigidFlexDocFeatures.GetRegionExtrusionFeatures(modelDoc).FirstOrDefault();
                        var holeSource = factory.Create(modelDoc, feature, null, isMultiRegionBoard, isRF20, RigidFlexDocFeatures.IsSheetMetalExtrusion(regionExtursion));
                        if (holeSource != null)
                        {
                            AddHoleSource(holeSource);
                        }
                    }
                }
                catch (Exception ex)
                {
                    errorHandlingService.LogError(string.Format(LocalizedStrings.Unable_collect_cut_feature, feature.Name, ex.Message), ex);
                    continue;
                }
            }
        }
        /// <summary>
        /// Type tests run in order, and each matched branch returns, so a source lands in exactly
        /// one slot or list; anything unmatched, including extra default sketch sources, goes to
        /// others.
        /// </summary>
        private void AddHoleSource(ISwHolesObject holeSource)
        {
            if (holeSource is SwBoardOutlineHoles boh)
            {
                boardOutlineHoles = boh;
                return;
            }
            else if (holeSource is SwHoleWizard hw)
            {
                multiHoleWzds.Add(hw);
                return;
            }
            else if (holeSource is SwFootprintHoles fh)
            {
                footprints.Add(fh.AssotiatedComponentDesignator, fh);
                return;
            }
            else if (holeSource is SwSketchBasedHoles sbh && componentSlotAndRectPads == null && sbh.DeafultForComponentsSlotAndRectPads)
            {
                componentSlotAndRectPads = sbh;
                return;
            }

            others.Add(holeSource);
        }
        
        /// <summary>
        /// Builds outline shapes of cutout sketches in every region component except this
        /// collector's own, keyed by a selection-style name "sketchName@path". Example: key "R1",
        /// rigid assembly "RA-1", main "Main" and region component "Part-1" give
        /// "RA-1@Main/Part-1@" + rigid prefix + "R1_Main". Regions without a rigid assembly use
        /// "Part-1@Main". The indexer overwrites duplicate keys, and only the outer loop of the
        /// first sketch region is used.
        /// </summary>
        private Dictionary<string, GeometricShape> GetRegionsCutoutsSketchShapes(string mainAssemblyName)
        {
            var geometricShapes = new Dictionary<string, GeometricShape>();
            foreach (var kv in regionsComponents.Where(c => c.Value.Name2 != outlineComponent.Name2))
            {
                List<Feature> cutFeatures = SwDocFeatures.GetCutoutFeatures(kv.Value.IGetModelDoc()).ToList();
                foreach (var feature in cutFeatures)
                {
                    dynamic obj = feature.IGetFirstSubFeature()?.GetSpecificFeature2();
                    // Features whose first sub-feature is missing or is not a sketch are skipped
                    // with a warning instead of stopping the scan.
                    if (!(obj is Sketch sketch))
                    {
                        errorHandlingService.Logger.Warn("Sketch is null for component: " + kv.Key);
                        continue;
                    }

                    SwShapeFactory.RegionDescription region = new SwShapeFactory.RegionDescription((SolidWorks.Interop.sldworks.SketchRegion)((object[])sketch.GetSketchRegions())[0]);
                    dynamic geo = SwShapeFactory.GetSketchShape(region.OuterLoop.GetEdges());
                    string assemblyName = string.Empty;
                    if (rigidAssemblies.TryGetValue(kv.Key, out Component2 rigidAssembly))
                    {
                        assemblyName = rigidAssembly.Name2 + "@" + mainAssemblyName + "/" + kv.Value.Name2 + "@" + DesignConstants.RF20RigidAssemblyFilePrefix + kv.Key + "_" + mainAssemblyName;
                    }
                    else
                    {
                        assemblyName = kv.Value.Name2 + "@" + mainAssemblyName;
                    }
                    string shapeName = $"{obj.Name}@{assemblyName}";
                    geometricShapes[shapeName] = geo;
                }
            }
            return geometricShapes;
        }

        /// <summary>
        /// Lazy iterator with a fixed order: outline, footprints, wizards, the default sketch
        /// source, then others. This order decides which source a designator lookup finds first and
        /// the order in which sources are executed.
        /// </summary>
        public IEnumerable<ISwHolesObject> AllHoleSources()
        {
            if (boardOutlineHoles != null)
                yield return boardOutlineHoles;
            foreach (var fh in footprints.Values)
                yield return fh;
            foreach (var hw in multiHoleWzds)
                yield return hw;
            if (componentSlotAndRectPads != null)
                yield return componentSlotAndRectPads;
            foreach (var o in others)
                yield return o;
        }

        /// <summary>
        /// True suppresses and false unsuppresses every collected source.
        /// </summary>
        internal void ExecuteSupress(bool v)
        {
            foreach (ISwHolesObject os in AllHoleSources())
            {
                if (v)
                    os.ExecuteSuppress();
                else
                    os.ExecuteUnSuppress();
            }
        }

        /// <summary>
        /// A null destination means no source owns the changed object, so the change is dropped;
        /// object types other than Hole and Cutout are ignored.
        /// </summary>
        public void EnqueChange(DesignChangeItem item, BoardDesignData newDesignData)
        {
            var holeSource = GetHoleObjectForChange(item, newDesignData);
            if (holeSource == null)
                return;// Nothing to do
            switch (item.ObjectType)
            {
                case DataChangeObjectType.Hole:
                    EnqueHoleChange(item, holeSource, newDesignData);
                    break;
                case DataChangeObjectType.Cutout:
                    EnqueCutoutChange(item, holeSource);
                    break;
            }
        }

        /// <summary>
        /// Adds go to the fresh source from GetDestinationForAddCutout. Position and parameter
        /// edits are applied as a removal followed by re-adding item.BoardObject, so they also set
        /// hasRemoveChanges.
        /// </summary>
        private void EnqueCutoutChange(DesignChangeItem item, ISwHolesObject holeSource)
        {
            switch (item.ChangeType)
            {
                case DataChangeType.Add:
                    holeSource.EnqueueAdding(item.BoardObject as BoardCutout);
                    break;
                case DataChangeType.Delete:
                    holeSource.EnqueueRemoving(item.BoardObject as BoardCutout);
                    hasRemoveChanges = true;
                    break;
                case DataChangeType.EditPosition:
                case DataChangeType.EditParameter:
                    holeSource.EnqueueRemoving(item.BoardObject as BoardCutout);
                    holeSource.EnqueueAdding(item.BoardObject as BoardCutout);
                    hasRemoveChanges = true;
                    break;
            }
        }
        /// <summary>
        /// Position edits are queued as moves without a removal. Parameter and other edits of
        /// counterbored or countersunk holes use remove plus add with item.NewObject. Plain
        /// parameter edits are changed in place when possible and are otherwise re-created.
        /// Metadata edits queue a unique-ID or designator rename.
        /// </summary>
        private void EnqueHoleChange(DesignChangeItem item, ISwHolesObject holeSource, BoardDesignData newDesignData)
        {
            var changeType = item.ChangeType;
            switch (changeType)
            {
                case DataChangeType.Add:
                    holeSource.EnqueueAdding(item.BoardObject as BoardHole);
                    break;
                case DataChangeType.Delete:
                    holeSource.EnqueueRemoving(item.BoardObject as BoardHole);
                    hasRemoveChanges = true;
                    break;
                case DataChangeType.EditPosition:
                    holeSource.EnqueueMoving(item.BoardObject as BoardHole);
                    break;
                case DataChangeType.EditParameter:
                    BoardHole hole = item.BoardObject as BoardHole;
                    if (hole.CounterType == CounterType.None)
                    {
                        // modify parameter for simple hole
                        if (holeSource is SwHoleWizard hw && hole.HoleType == HoleType.Round && hw.BoardHolesCount == 1)
                        {
                            hw.UpdateHoleWizardShape(hole, (ModelDoc2)assemblyDoc);
                            outlinePart.ForceRebuild3(true);
                            assemblyDoc.ForceRebuild2(true);
                            return;
                        }
                        holeSource.EnqueueRemoving(hole);
                        // A hole that becomes oblong or rectangular leaves its wizard and is
                        // re-added to the shared non-round sketch source that
                        // GetDestinationForAddHole returns.
                        if (holeSource is SwHoleWizard && (hole.HoleType == HoleType.Oblong || hole.HoleType == HoleType.Rectangular))
                            GetDestinationForAddHole(item.BoardObject as BoardHole, newDesignData).EnqueueAdding(hole);
                        else
                            holeSource.EnqueueAdding(hole);
                        hasRemoveChanges = true;
                        break;
                    }
                    // Remove + Add for counterbored/countersunk hole
                    BoardHole oldHole = item.BoardObject as BoardHole;
                    BoardHole newHole = item.NewObject as BoardHole;
                    holeSource.EnqueueRemoving(oldHole);
                    holeSource.EnqueueAdding(newHole);
                    hasRemoveChanges = true;
                    break;
                case DataChangeType.EditOther:
                    BoardHole oldBoardHole = item.BoardObject as BoardHole;
                    if (oldBoardHole != null)
                    {
                        // A unique-ID mismatch takes precedence, so the designator comparison runs
                        // only when the IDs match.
                        if (oldBoardHole.UniqueID != item.UniqueID)
                        {
                            holeSource.EnqueueUniqueIdChanged(item.BoardObject as BoardHole, item.UniqueID);
                        }
                        else
                        {
                            var newBoardHole = item.NewObject as BoardHole;
                            if (newBoardHole != null)
                            {
                                if (oldBoardHole.Designator != newBoardHole.Designator)
                                {
                                    holeSource.EnqueueHoleDesignatorChanged(item.BoardObject as BoardHole, newBoardHole.Designator);
                                }
                            }
                        }

                        // A counter-type hole is also rebuilt by remove plus add, on top of any
                        // rename queued above.
                        if (oldBoardHole.CounterType != CounterType.None)
                        {
                            // Remove + Add for counterbored/countersunk hole
                            BoardHole oldHoleCounter = item.BoardObject as BoardHole;
                            BoardHole newHoleCounter = item.NewObject as BoardHole;
                            holeSource.EnqueueRemoving(oldHoleCounter);
                            holeSource.EnqueueAdding(newHoleCounter);
                            hasRemoveChanges = true;
                        }
                    }

                    break;
            }
        }

        /// <summary>
        /// The unique ID is tried first because it is more specific, and the designator is the
        /// fallback. Each lookup walks AllHoleSources and returns the first source whose IsContains
        /// matches, or null.
        /// </summary>
        public ISwHolesObject FindHoleSourceByDesignator(string designator, string uniqueID = null)
        {
            ISwHolesObject os = null;
            if (!string.IsNullOrEmpty(uniqueID))
            {
                os = AllHoleSources().FirstOrDefault(s => s.IsContains(uniqueID));
            }

            if (os == null)
            {
                os = AllHoleSources().FirstOrDefault(s => s.IsContains(designator));
            }

            return os;
        }

        /// <summary>
        /// Adds always get a destination, which may be newly created; other changes only find an
        /// existing owner and can return null.
        /// </summary>
        public ISwHolesObject GetHoleObjectForChange(DesignChangeItem item, BoardDesignData design)
        {
            if (item.ChangeType == DataChangeType.Add)
            {
                if (item.ObjectType != DataChangeObjectType.Hole)
                    return GetDestinationForAddCutout();
                return GetDestinationForAddHole(item.BoardObject as BoardHole, design);
            }
            else
            {
                return FindHoleSourceByDesignator(item.ObjectDesignator, item.UniqueID);
            }
        }

        /// <summary>
        /// Selects the board component by the path "componentName@assemblyTitle", for example
        /// "Board-1@MainAsm", and enters in-context part editing. Each source then runs its
        /// removals, with failures logged per source so the others still run, and editing returns
        /// to the assembly. The flag is cleared even if a source failed, and both the part and the
        /// assembly are rebuilt.
        /// </summary>
        public void ExecuteRemoving()
        {
            if (!hasRemoveChanges)
                return;
            
            if (isRF20)
            {
                ExecuteRemovingRF20();

                return;
            }

            var assemblyModelDoc = assemblyDoc as ModelDoc2;
            string assemblyName = Path.GetFileNameWithoutExtension(assemblyModelDoc.GetTitle());
            string boardSelectionPath = outlineComponent.Name2 + "@" + assemblyName;
            SwHostingService.ExecuteAction(() =>
            {
                int editOutlineMark = 0;
                assemblyModelDoc.Extension.SelectByID2(boardSelectionPath, "COMPONENT", 0, 0, 0, false, 0, null, 0);
                assemblyDoc.EditPart2(true, true, ref editOutlineMark);
                foreach (var hos in AllHoleSources())
                    try
                    {
                        hos.ExecuteRemoving(assemblyModelDoc, boardSelectionPath);
                    }
                    catch (Exception ex)
                    {
                        errorHandlingService.LogError("Error execute removing holes", ex);
                    }

                assemblyDoc.EditAssembly();
            }, assemblyModelDoc);
            hasRemoveChanges = false;
            outlinePart.ForceRebuild3(true);
            assemblyDoc.ForceRebuild2(true);
        }
        
        /// <summary>
        /// The action is hosted by assemblyDoc, or by outlinePart when there is no assembly, while
        /// selection and part editing go through the current main assembly. Example path with a
        /// hosting title: component "Rigid1-1", main "Main", part "Rigid1" and host "RigidAsm" give
        /// "Rigid1-1@Main/Rigid1-1@RigidAsm". An empty host title gives the short "Rigid1-1@Main"
        /// form. The "-1" instance suffix is fixed.
        /// </summary>
        public void ExecuteRemovingRF20()
        {
            var mainAssembly = hostingService.GetCurrentAssembly();
            var mainAssemblyDoc = mainAssembly as ModelDoc2;
            string mainAssemblyName = Path.GetFileNameWithoutExtension(mainAssemblyDoc.GetTitle());
            var hostingObj = assemblyDoc as ModelDoc2 ?? outlinePart;
            var hostingAutomationObject = hostingObj as ModelDoc2;
            string hostingName = Path.GetFileNameWithoutExtension(hostingAutomationObject.GetTitle());
            string regionName = Path.GetFileNameWithoutExtension(outlinePart.GetTitle());
            string boardSelectionPath = hostingName == string.Empty 
                ? outlineComponent.Name2 + "@" + mainAssemblyName 
                : $"{outlineComponent.Name2}@{mainAssemblyName}/{regionName}-1@{hostingName}";
            // Both documents are rebuilt before the selection path is used; ForceRebuild3(false)
            // rebuilds all levels of the part, not only the top level.
            assemblyDoc?.ForceRebuild2(true);
            outlinePart.ForceRebuild3(false);


            SwHostingService.ExecuteAction(() =>
            {
                int editOutlineMark = 0;
                mainAssemblyDoc.Extension.SelectByID2(boardSelectionPath, "COMPONENT", 0, 0, 0, false, 0, null, 0);
                mainAssembly.EditPart2(true, true, ref editOutlineMark);
                foreach (var hos in AllHoleSources())
                    try
                    {
                        hos.ExecuteRemoving(mainAssemblyDoc, boardSelectionPath);
                    }
                    catch (Exception ex)
                    {
                        errorHandlingService.LogError("Error execute removing holes", ex);
                    }

                assemblyDoc?.EditAssembly();
            }, hostingObj);

            hasRemoveChanges = false;
            
            outlinePart.ForceRebuild3(true);
            assemblyDoc?.ForceRebuild2(true);
            // Part editing was entered on the main assembly, so the main assembly must also leave
            // it, in addition to the nested assemblyDoc.
            mainAssembly.EditAssembly();
        }

        /// <summary>
        /// Needs a front reference plane in the outline part; without one, an error is logged and
        /// nothing is applied. The board path names the region component found through
        /// GetRegionName of the project file, which must be a key in regionsComponents. Bend
        /// features are suppressed while the sources update holes, with the cross-region cutout
        /// shapes passed in, and are unsuppressed afterward.
        /// </summary>
        public void ExecuteAddingAndMovingRF20(SwBoardContext context)
        {
            using (new ScopesLogger(MechatronicAddin.ErrorHandlingService, false))
            {
                IEnumerable<Feature> bendFeatures = null;
                var mainAssembly = hostingService.GetCurrentAssembly();
                var mainAssemblyDoc = mainAssembly as ModelDoc2;
                assemblyDoc?.ForceRebuild2(true);
                outlinePart.ForceRebuild3(false);

                var hostingObj = assemblyDoc as ModelDoc2;
                var feature = hostingObj != null ? SwParts.FindRefPlaneByType(outlinePart, RefPlaneType.FrontRefPlane) : null;
                if (feature == null)
                {
                    feature = outlinePart != null ? SwParts.FindRefPlaneByType(outlinePart, RefPlaneType.FrontRefPlane) : null;
                    if (feature == null)
                    {
                        errorHandlingService.LogError(LocalizedStrings.MessageCantFindRefPlane);
                        return;
                    }
                }

                var featureName = feature.GetNameForSelection(out _);
                string outlinePartName = Path.GetFileNameWithoutExtension(outlinePart.GetTitle());
                var hostingAutomationObject = hostingObj as ModelDoc2;
                string hostingName = hostingAutomationObject == null ? string.Empty : Path.GetFileNameWithoutExtension(hostingAutomationObject.GetTitle());
                string mainAssemblyName = Path.GetFileNameWithoutExtension(mainAssemblyDoc.GetTitle());
                string boardSelectionPath = hostingName == string.Empty
                    ? outlineComponent.Name2 + "@" + mainAssemblyName
                    : outlineComponent.Name2 + "@" + mainAssemblyName + "/" + regionsComponents[GetRegionName(context.ProjectAssemblyFileName)].Name2 + "@" + hostingName;
                string pathToSelectionReferencePlane = featureName + "@" + boardSelectionPath;


                // Append is true, so the plane joins any current selection instead of replacing
                // it.
                mainAssemblyDoc.Extension.SelectByID2(pathToSelectionReferencePlane, "PLANE", 0, 0, 0, true, 0, null, 0);



                var sketchesData = GetRegionsCutoutsSketchShapes(mainAssemblyName);

                if (isRF20)
                {
                    bendFeatures = RigidFlexDocFeatures.GetBendFeatures(outlinePart);
                    foreach (var item in bendFeatures)
                    {
                        item.SetSuppression((int)swFeatureSuppressionAction_e.swSuppressFeature);
                    }
                }

                SwHostingService.ExecuteAction(() => 
                {
                    // Sources add the designators of holes that fall outside the board outline to
                    // this list, and they are reported once as a single warning after the loop.
                    List <string> holesOutsideBoardOutline = new List<string>();
                    foreach (var hs in AllHoleSources())
                    {
                        try
                        {
                            if(hs is SwSketchBasedHoles ssbh)
                            {
                                ssbh.IsMultiRegionBoardCutout = isMultiRegionBoard;
                            }

                            hs.UpdateHoles(boardSelectionPath, context.BoardData.BoardOutline, boardGeometryService, holesOutsideBoardOutline, isRF20 , (hs is SwHoleWizard), mainAssembly, sketchesData, boardSelectionPath);
                        }
                        catch(InformationMessageException iex)
                        {
                            errorHandlingService.LogError(LocalizedStrings.CannotApplyHoleChangesDueTo + iex.Message);
                        }
                        catch (Exception ex)
                        {
                            errorHandlingService.LogError(LocalizedStrings.CannotApplyHoleChanges, ex);
                        }

                    }
                    if (holesOutsideBoardOutline.Any())
                    {
                        errorHandlingService.LogWarning(String.Format(LocalizedStrings.CannotApplyHoleChangesDueToOutsideBoard, String.Join(", ", holesOutsideBoardOutline)));
                    }
                }, hostingObj ?? outlinePart);
                
                if (bendFeatures != null)
                {
                    foreach (var item in bendFeatures)
                    {
                        item.SetSuppression((int)swFeatureSuppressionAction_e.swUnSuppressFeature);
                    }
                }

                mainAssembly.EditAssembly();
                mainAssembly.ForceRebuild2(false);
            }
        }

        /// <summary>
        /// RF20 boards go to the separate path and return, so the rest of this method handles only
        /// non-RF20 boards. Footprint types must be computed before the assembly is rebuilt. The
        /// reference-plane path is resolved up front, but only the string is passed on, because the
        /// component selection inside the action has Append false and replaces the plane selection.
        /// </summary>
        public void ExecuteAddingAndMoving(SwBoardContext context, SerializedSwComponentsStorage serializedSwComponentsStorage)
        {
            if (isRF20)
            {
                ExecuteAddingAndMovingRF20(context);
                return;
            }
            
            using (new ScopesLogger(MechatronicAddin.ErrorHandlingService, false))
            {
                var currentAssemblyComponents = isRF20 
                    ? (from x in ComponentAssemblies.CollectSwAssemblyComponentsRF20(assemblyDoc, serializedSwComponentsStorage) select x.Component).ToList()
                    : (from x in ComponentAssemblies.CollectSwAssemblyComponents(assemblyDoc, serializedSwComponentsStorage) select x.Component).ToList();
                UpdateAffectedFootprintTypes(context.BoardData, currentAssemblyComponents);
                assemblyDoc.ForceRebuild2(true);
                
                var assemblyModelDoc = assemblyDoc as ModelDoc2;
                string assemblyName = Path.GetFileNameWithoutExtension(assemblyModelDoc.GetTitle());
                string boardSelectionPath = outlineComponent.Name2 + "@" + assemblyName;
                string referencePlaneSelectionPath = GetSelectionPathForReferencePlane(assemblyModelDoc, boardSelectionPath);
                SwHostingService.ExecuteAction(() =>
                {
                    assemblyModelDoc.Extension.SelectByID2(boardSelectionPath, "COMPONENT", 0, 0, 0, false, 0, null, 0);
                    int editOutlineMark = 0;
                    assemblyDoc.EditPart2(true, true, ref editOutlineMark);
                    List<string> holesOutsideBoardOutline = new List<string>();
                    foreach (var hs in AllHoleSources())
                    {
                        try
                        {
                            // Footprint sources synchronize against the assembly component list
                            // and the cached footprint types; all other sources update their holes
                            // without region sketch data.
                            if (hs is SwFootprintHoles afh)
                            {
                                afh.SynchronizeHoles(assemblyDoc, context.BoardData, currentAssemblyComponents, affectedFootprintTypes, boardSelectionPath, referencePlaneSelectionPath, outlinePart);
                            }
                            else
                            {
                                if(hs is SwSketchBasedHoles ssbh)
                                {
                                    ssbh.IsMultiRegionBoardCutout = isMultiRegionBoard;
                                }
                                hs.UpdateHoles(boardSelectionPath, context.BoardData.BoardOutline, boardGeometryService, holesOutsideBoardOutline, isRF20, false, assemblyDoc, null, "");
                            }
                        }
                        catch (InformationMessageException iex)
                        {
                            errorHandlingService.LogError(LocalizedStrings.CannotApplyHoleChangesDueTo + iex.Message);
                        }
                        catch (Exception ex)
                        {
                            errorHandlingService.LogError(LocalizedStrings.CannotApplyHoleChanges, ex);
                        }
                    }
                    if (holesOutsideBoardOutline.Any())
                    {
                        errorHandlingService.LogWarning(String.Format(LocalizedStrings.CannotApplyHoleChangesDueToOutsideBoard, String.Join(", ", holesOutsideBoardOutline)));
                    }
                    assemblyDoc.EditAssembly();
                }, assemblyModelDoc);

                assemblyDoc.ForceRebuild2(true);
            }
        }
        /// <summary>
        /// For each changed footprint whose component exists in the assembly, builds one
        /// SwFootprintHolesType per component type Id from the holes associated with that
        /// designator. Later footprints of an already cached type are skipped. A failed build is
        /// logged and leaves the type unrecorded, so another footprint of that type can try again.
        /// </summary>
        private void UpdateAffectedFootprintTypes(BoardDesignData designData, List<ISwComponentProxy> assemblyComponents)
        {
            foreach (var footprint in footprints.Values.Where(p => p.HasChanges))
            {
                string assotiatedComponentDesignator = footprint.AssotiatedComponentDesignator;
                ISwComponentProxy fc = assemblyComponents.FirstOrDefault(c => footprint.AssotiatedComponentDesignator == c.Designator);
                
                if (fc == null)
                {
                    continue;
                }
                
                BoardComponent boardComponent = (BoardComponent)designData.GetBoardObjectByDesignator(assotiatedComponentDesignator);
                if (boardComponent != null && !affectedFootprintTypes.TryGetValue(boardComponent.ComponentType.Id, out SwFootprintHolesType footprintHolesType))
                {
                    try
                    {
                        List<BoardHole> allHoles = designData.Holes.Where(h => h.AssociatedComponentDesignator == assotiatedComponentDesignator).ToList();
                        footprintHolesType = new SwFootprintHolesType(assemblyDoc, fc, allHoles);
                        affectedFootprintTypes.Add(boardComponent.ComponentType.Id, footprintHolesType);
                    }
                    catch (Exception ex)
                    {
                        errorHandlingService.LogError("Could not update Footprint base sketch for " + fc.Name + ".", ex);
                        continue;
                    }
                }
            }
        }

        /// <summary>
        /// Clears the selection, then tries "Front Plane@boardPath", for example "Front
        /// Plane@Board-1@MainAsm". If that cannot be selected, it falls back to the part's first
        /// reference plane. Returns null if neither can be selected, and otherwise returns the path
        /// of the plane left selected.
        /// </summary>
        private string GetSelectionPathForReferencePlane(ModelDoc2 assemblyDoc, string boardSelectionPath)
        {
            string frontPlaneName = "Front Plane";

            assemblyDoc.ClearSelection2(true);
            string pathToFrontPlaneInaAssembly = frontPlaneName + "@" + boardSelectionPath;

            if (assemblyDoc.Extension.SelectByID2(pathToFrontPlaneInaAssembly, "PLANE", 0, 0, 0, true, 0, null, 0))
            {
                return pathToFrontPlaneInaAssembly;
            }

            var refPlane = SwParts.FindFirstRefPlane(outlinePart);
            if (refPlane == null)
            {
                return null;
            }

            pathToFrontPlaneInaAssembly = refPlane.Name + "@" + boardSelectionPath;
            if(assemblyDoc.Extension.SelectByID2(refPlane.Name + "@" + boardSelectionPath, "PLANE", 0, 0, 0, true, 0, null, 0) == false)
            {
                return null;
            }
            
            return pathToFrontPlaneInaAssembly;
        }

        /// <summary>
        /// Every added cutout gets its own new sketch source, which is registered in others so that
        /// the execute methods reach it.
        /// </summary>
        private ISwHolesObject GetDestinationForAddCutout()
        {
            var cutout = new SwSketchBasedHoles(outlinePart, isMultiRegionBoard);
            others.Add(cutout);
            return cutout;
        }

        /// <summary>
        /// Round holes go to the first wizard that accepts them, or to a new wizard registered in
        /// multiHoleWzds. All other shapes share the default sketch source, which is created
        /// already flagged as default when none exists.
        /// </summary>
        private ISwHolesObject GetDestinationForAddHole(BoardHole hole, BoardDesignData design)
        {
            HoleType ht = hole.HoleType;
            if (ht == HoleType.Round)
            {
                var fhw = multiHoleWzds.FirstOrDefault(hw => hw.IsFit(hole));
                if (fhw == null)
                {
                    fhw = new SwHoleWizard(outlinePart, hole);
                    multiHoleWzds.Add(fhw);
                }
                return fhw;
            }
            else
            {
                if (componentSlotAndRectPads == null)
                    componentSlotAndRectPads = new SwSketchBasedHoles(outlinePart, isMultiRegionBoard) { DeafultForComponentsSlotAndRectPads = true };
                return componentSlotAndRectPads;
            }
        }

        /// <summary>
        /// Gathers designators from every source; the HashSet drops duplicates across sources.
        /// </summary>
        public void CollectDesignators(HashSet<string> uniqueNames)
        {
            foreach (var desigator in AllHoleSources().SelectMany(hs => hs.Designators))
                uniqueNames.Add(desigator);
        }

        /// <summary>
        /// One shared set is passed to each source in AllHoleSources order, so each source sees the
        /// names in the set as it stands when its turn comes.
        /// </summary>
        public void DesignateUnrecognizedEntities(HashSet<string> uniqueNames)
        {
            foreach (ISwHolesObject os in AllHoleSources())
            {
                os.DesignateEntities(uniqueNames);
            }
        }
        public static void LogWarning_SplinesAreNotSupportedForObject(string objectName)
        {
            MechatronicAddin.ErrorHandlingService.LogWarning(String.Format(Properties.LocalizedStrings.MessageSplinesAreNotSupported0, objectName));
        }
        /// <summary>
        /// Built eagerly into a list; cutouts with splines are still returned, and the warning is
        /// logged only when showErrors is true.
        /// </summary>
        public IEnumerable<BoardCutout> RetrieveCutouts(bool showErrors = false)
        {
            var res = new List<BoardCutout>();
            foreach (ISwHolesObject hs in AllHoleSources())
            {
                foreach (var c in hs.RetrieveCutouts())
                {
                    if (showErrors && c.Shape.HasSpline())
                        LogWarning_SplinesAreNotSupportedForObject(String.Format(LocalizedStrings.Cutout0, c.Designator));
                    res.Add(c);
                }
            }
            return res;
        }
        /// <summary>
        /// Lazy: sources are read only as the caller enumerates, so state changes made during
        /// enumeration affect the result.
        /// </summary>
        public IEnumerable<BoardHole> RetrieveHoles()
        {
            foreach (ISwHolesObject hs in AllHoleSources())
            {
                foreach (var h in hs.RetrieveHoles())
                    yield return h;
            }
        }


        /// <summary>
        /// Only the default sketch source and the hole wizards are checked for the component's
        /// holes; footprint, outline and other sources are not moved here.
        /// </summary>
        public void UpdateComponentHolesPositions(string designator, ModelDoc2 assembly, string selectionPath, SwComponent2DTransform oldTransform2d, SwComponent2DTransform newTransform2d)
        {
            if (componentSlotAndRectPads != null && componentSlotAndRectPads.IsContainsComponentHoles(designator))
            {
                componentSlotAndRectPads.UpdateComponentHolesPositions(designator, assembly, selectionPath, oldTransform2d, newTransform2d);
            }

            foreach (var holeWzd in multiHoleWzds)
            {
                if (holeWzd.IsContainsComponentHoles(designator))
                {
                    holeWzd.UpdateComponentHolesPositions(designator, assembly, selectionPath, oldTransform2d, newTransform2d);
                }
            }
        }
    }
}
