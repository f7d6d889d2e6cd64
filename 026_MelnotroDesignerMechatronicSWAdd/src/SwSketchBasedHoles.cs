/*
 * Maps the cut and hole sketches of a board part to board holes and cutouts, and applies queued
 * edits back to the SolidWorks model. The feature constructor binds a sketch and its cut, loads
 * saved hole info from a feature attribute, and matches each entry to a sketch contour by entity
 * id. Entries with no contour are dropped. Callers then queue adds, moves, removals and renames,
 * which UpdateHoles and ExecuteRemoving apply: geometry goes into the existing sketch, or into new
 * sketches with through-all or blind cuts. Paths that change holes save hole info back to a sketch
 * attribute, and RetrieveHoles and RetrieveCutouts read the matched contours back out.
 */
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.SWAddIn.Design;
using Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex;
using Melnotro.Designer.Mechatronic.SWAddIn.Extensions;
using Melnotro.Designer.Mechatronic.SWAddIn.Properties;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Attribute = SolidWorks.Interop.sldworks.Attribute;

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    internal class SwSketchBasedHoles : ISwHolesObject
    {
        /// <summary>
        /// Set from the sketch's multi-region attribute in the feature constructor. When true, new
        /// sketches go on the front plane and SetName tags and renames them.
        /// </summary>
        public bool IsMultiRegionBoardCutout { get; set; }

        /// <summary>
        /// Attribute name that IsDeafaultForSlotsAndRects looks for on the cut feature's hole
        /// attribute.
        /// </summary>
        public const string DefaultComponentSlotAndRectPadsFeature = "DefaultComponentSlotAndRectPads";
        /// <summary>
        /// Instance name given to the multi-region attribute when a new sketch is tagged. When
        /// tagging succeeds, the sketch is renamed to DefaultMultiRegionBoardCutoutSketchName.
        /// </summary>
        public const string MultiRegionBoardCutoutSketchFeature = "MultiRegionBoardCutoutSketch";
        public const string DefaultMultiRegionBoardCutoutSketchName = "Board Cutouts";
        /// <summary>
        /// True when the parent cut carries the hole attribute named
        /// DefaultComponentSlotAndRectPads. It is computed once in the feature constructor.
        /// </summary>
        public bool DeafultForComponentsSlotAndRectPads { get; set; }

        /// <summary>
        /// Persisted designator-to-info map. It is loaded from the sketch or parent attribute in
        /// the constructor and saved back to a sketch after changes.
        /// </summary>
        private SwMultiHoleInfo holesInfo = new SwMultiHoleInfo(false);

        /// <summary>
        /// When true, unresolved contours keep their own shape type and get designators from
        /// MakeNewDesignator with false. RetrieveCutouts then yields nothing, and RetrieveHoles
        /// skips its UniqueID and cutout filter.
        /// </summary>
        private readonly bool isSimpleHolesOnly;
        private ModelDoc2 modelDoc;

        /// <summary>
        /// The cut built on sketchFeature. It is null for sketch-only holes and is replaced
        /// whenever this object builds a new cut.
        /// </summary>
        private Feature parentFeature;
        private string parentFeatureName;

        /// <summary>
        /// Maps each designator to its contour plus info. The constructor fills it for saved
        /// entries and DesignateEntities for new ones; the Retrieve methods read from it.
        /// </summary>
        private Dictionary<string, SwHole> boardHoles = new Dictionary<string, SwHole>();

        private Feature sketchFeature;

        /// <summary>
        /// Sketch contours left with no saved info after construction; DesignateEntities assigns
        /// them designators.
        /// </summary>
        private List<SwHoleGeometry> unresolvedGeometry;

        /// <summary>
        /// Pending edits, applied by ExecuteRemoving and UpdateHoles and then cleared.
        /// </summary>
        private List<BoardCutAbstruct> removeQueue = new List<BoardCutAbstruct>();
        private List<BoardHole> addHoleQueue = new List<BoardHole>();
        private List<BoardHole> moveHoleQueue = new List<BoardHole>();
        private List<BoardCutout> addCutoutQueue = new List<BoardCutout>();
        /// <summary>
        /// Enqueuing a key already present before the queue is drained throws, because
        /// Dictionary.Add rejects duplicate keys.
        /// </summary>
        private Dictionary<BoardHole, string> uniqueIdChangedQueue = new Dictionary<BoardHole, string>();
        private Dictionary<BoardHole, string> designatorChangedQueue = new Dictionary<BoardHole, string>();


        /// <summary>
        /// Starts with no sketch or cut, so the first UpdateHoles call builds them from the queued
        /// holes and cutouts.
        /// </summary>
        public SwSketchBasedHoles(ModelDoc2 modelDoc, bool isMultiRegionBoardCutout = false)
        {
            UiFactory.ComponentCompositionServiceInstance.SatisfyImportsOnce(this);

            this.modelDoc = modelDoc;
            IsMultiRegionBoardCutout = isMultiRegionBoardCutout;
        }

        /// <summary>
        /// Binds an existing sketch and its cut and loads their hole info. The early returns before
        /// the attribute load leave holesInfo and boardHoles empty, so the object then reports no
        /// holes.
        /// </summary>
        public SwSketchBasedHoles(Feature profileFeature, Feature parentFeature, ModelDoc2 modelDocument,
            bool isSimpleHolesOnly = false)
        {
            UiFactory.ComponentCompositionServiceInstance.SatisfyImportsOnce(this);

            this.parentFeature = parentFeature;

            sketchFeature = profileFeature;
            modelDoc = modelDocument;
            this.isSimpleHolesOnly = isSimpleHolesOnly;

            IsMultiRegionBoardCutout = RigidFlexDocFeatures.IsMultiRegionBoardCutoutSketchFeature(profileFeature);

            unresolvedGeometry = new List<SwHoleGeometry>();

            // With no cut, only multi-region or cut-and-hole sketches go on. CreateNewCutFeature
            // runs here while every queue is still empty.
            if (parentFeature == null)
            {
                if (IsMultiRegionBoardCutout || RigidFlexDocFeatures.IsCutAndHoleSketchFeature(profileFeature))
                {
                    CreateNewCutFeature(true);
                }
                else
                {
                    return;
                }
            }
            else
            {
                var parentTypeName2 = parentFeature.GetTypeName2();
                var parentTypeName1 = parentFeature.GetTypeName();

                // A parent is accepted when either type name is Cut, when its GetTypeName2 is ICE
                // and the sketch is not a boss-extrude sketch, or when it is a SketchHole or
                // ProfileFeature.
                var isExtruded = parentTypeName2 == "Cut" || parentTypeName1 == "Cut";
                var isAssemblyExtruded = parentTypeName2 == "ICE" && !SwDocFeatures.IsBossExtrudeSketchFeature(profileFeature);
                var isProfileFeature = parentTypeName2 == "SketchHole" || parentTypeName2 == "ProfileFeature";

                if (!(isExtruded || isAssemblyExtruded || isProfileFeature)) { return; }
            }

            parentFeatureName = this.parentFeature?.Name;
            DeafultForComponentsSlotAndRectPads = IsDeafaultForSlotsAndRects(parentFeature);

            // Takes a sketch attribute other than the multi-region tag. Only the hole-extruded-cut
            // definition is loaded; any other definition leaves holesInfo empty.
            var sketchAttribute = SwDocFeatures.GetSpecificAttribute(sketchFeature,
                   attr => attr.GetDefinition() != SwHostingService.RegisteredAttributes.MultiRegionBoardCutoutSketchFeatureAttributeDef.UnsafeObject);
            if (sketchAttribute != null)
            {
                var atrDef = (AttributeDef)sketchAttribute.GetDefinition();
                if (atrDef == SwHostingService.RegisteredAttributes.HoleExtrudedCutFeatureAttributeDef.UnsafeObject)
                {
                    holesInfo.Load(sketchAttribute);
                }
            }
            else
            {
                // With no attribute on the sketch, this converts an attribute found on the cut
                // feature into sketch hole info and saves it to the sketch.
                CheckSW2018VersionHolesAndCutouts();
            }

            var sketch = (Sketch)profileFeature.GetSpecificFeature();

            // Derived sketches keep the loaded info but are not matched to contours, so boardHoles
            // stays empty and DesignateEntities has nothing to do.
            if (sketch.IsDerived())
            {
                return;
            }

            unresolvedGeometry = SwShapeFactory.GetSketchContoursAsHoles(sketch);

            var designatorsToRemove = new List<string>();
            // Each saved entry binds to the contour with the same entity id whose shape type
            // matches, or to any shape when the entry is a CutOut. For example, saved H1 {Id 5,
            // Circle} with contours 5 and 7 binds H1 to contour 5 and leaves 7 unresolved.
            foreach (var pair in holesInfo.HolesInfo)
            {
                var hole = unresolvedGeometry.FirstOrDefault(g =>
                  (g.ShapeType == pair.Value.HoleType || HoleType.CutOut == pair.Value.HoleType) &&
                  g.EntityId == pair.Value.Id);
                if (hole != null)
                {
                    boardHoles.Add(pair.Key, new SwHole()
                    {
                        Designator = pair.Value.Designator,
                        Geometry = hole,
                        Info = pair.Value,
                        IsCavity = holesInfo.IsCavity

                    });
                    unresolvedGeometry.Remove(hole);
                }
                else
                {
                    designatorsToRemove.Add(pair.Key);
                }
            }
            // Entries whose contour is gone are removed, and the pruned map is saved at once so
            // the attribute stops listing them.
            if (designatorsToRemove.Any())
            {
                foreach (var key in designatorsToRemove)
                {
                    holesInfo.Remove(key);
                }
                holesInfo.Save(profileFeature, this.modelDoc);
            }

        }

        /// <summary>
        /// Reads the cut feature's attribute. ComponentsHoles names a multi-hole entry, any other
        /// hole name one hole, and the cutout definition one cutout. Each path saves the result
        /// onto the sketch.
        /// </summary>
        private void CheckSW2018VersionHolesAndCutouts()
        {
            var attribute = SwDocFeatures.GetSpecificAttribute(parentFeature,
                attr => attr.GetDefinition() != SwHostingService.RegisteredAttributes.MultiRegionBoardCutoutSketchFeatureAttributeDef.UnsafeObject);
            if (attribute == null) { return; }

            var atrDef = (AttributeDef)attribute.GetDefinition();
            if (atrDef == SwHostingService.RegisteredAttributes.HoleExtrudedCutFeatureAttributeDef.UnsafeObject)
            {
                if (attribute.GetName() == "ComponentsHoles")
                {
                    UpdateSW2018MultiHole(parentFeature, attribute);
                }
                else
                {
                    UpdateSW2018SingleHole(attribute);
                }
            }
            else if (atrDef == SwHostingService.RegisteredAttributes.CutoutExtrudedCutFeatureAttributeDef.UnsafeObject)
            {
                UpdateSW2018SingleCutout(attribute);
            }
        }

        private void UpdateSW2018MultiHole(Feature parentFeature, Attribute attribute)
        {
            holesInfo.Load(attribute);

            var sketch = (Sketch)sketchFeature.GetSpecificFeature();
            // Passes the loaded entries to SwShapeFactory together with the sketch contours, then
            // saves them on the sketch rather than on the cut.
            SwShapeFactory.UpdateHolesInfoSW2018FromSketchContours(sketch, holesInfo.HolesInfo);
            holesInfo.Save(sketchFeature, modelDoc);
        }

        private void UpdateSW2018SingleHole(Attribute attribute)
        {
            var sketch = (Sketch)sketchFeature.GetSpecificFeature();
            var unresolvedGeometry = SwShapeFactory.GetSketchContoursAsHoles(sketch);
            // Only the first contour is used; a sketch with no contour leaves holesInfo unchanged.
            var geometry = unresolvedGeometry?.FirstOrDefault();
            if (geometry == null) { return; }

            var platedParameter = (Parameter)attribute.GetParameter("MelnotroMechatronic_HolePlated");
            // Plated only when the stored double is exactly 1; any other value maps to IsPlated 0.
            var isPlated = platedParameter.GetDoubleValue() == 1;

            var associatedComponentDesignatorParam =
                (Parameter)attribute.GetParameter("MelnotroMechatronic_HoleAssociatedComponentDesignator");
            var associatedComponentDesignator = associatedComponentDesignatorParam.GetStringValue();

            var isRectPadParam = (Parameter)attribute.GetParameter("MelnotroMechatronic_HoleIsRectangular");
            var isRectPad = isRectPadParam.GetDoubleValue() != 0;

            var designatorParam = (Parameter)attribute.GetParameter("MelnotroMechatronic_HoleID");
            var string_value = designatorParam?.GetStringValue();
            var info = new SwHoleInfo()
            {
                Designator = string_value,
                Id = geometry.EntityId,
                HoleType = geometry.ShapeType,
                IsPlated = isPlated ? 1 : 0,
            };
            // The attribute's hole id becomes both the map key and the designator.
            holesInfo.Add(string_value, info);
            holesInfo.Save(sketchFeature, modelDoc);
        }

        private void UpdateSW2018SingleCutout(Attribute attribute)
        {
            var sketch = (Sketch)sketchFeature.GetSpecificFeature();
            var unresolvedGeometry = SwShapeFactory.GetSketchContoursAsHoles(sketch);
            var geometry = unresolvedGeometry?.FirstOrDefault();
            if (geometry == null) { return; }

            var designatorParam = (Parameter)attribute.GetParameter("MelnotroMechatronic_CutoutID");
            var designatorString = designatorParam?.GetStringValue();
            // Cutouts are stored as CutOut with IsPlated 0, whatever shape the contour has.
            var info = new SwHoleInfo()
            {
                Designator = designatorString,
                Id = geometry.EntityId,
                HoleType = HoleType.CutOut,
                IsPlated = 0,
            };
            holesInfo.Add(designatorString, info);
            holesInfo.Save(sketchFeature, modelDoc);
        }

        /// <summary>
        /// Returns true only when f has a hole-extruded-cut attribute (other than the multi-region
        /// tag) named DefaultComponentSlotAndRectPads. A null feature gives false.
        /// </summary>
        private bool IsDeafaultForSlotsAndRects(Feature f)
        {
            if(f == null) { return false; }

            var defaultForAllAttr = SwDocFeatures.GetSpecificAttribute(f,
               attr => attr.GetDefinition() != SwHostingService.RegisteredAttributes.MultiRegionBoardCutoutSketchFeatureAttributeDef.UnsafeObject);
            if (defaultForAllAttr == null) { return false; }

            var defaultForAllAttrDef = (AttributeDef)defaultForAllAttr.GetDefinition();
            if (defaultForAllAttrDef != SwHostingService.RegisteredAttributes.HoleExtrudedCutFeatureAttributeDef.UnsafeObject) { return false; }

            return defaultForAllAttr.GetName() == DefaultComponentSlotAndRectPadsFeature;
        }

        /// <summary>
        /// Keys of the saved map, so entries pruned in the constructor are not listed.
        /// </summary>
        public IEnumerable<string> Designators => holesInfo.HolesInfo.Select(p => p.Key);

        /// <summary>
        /// Gives each unresolved contour a new designator, records it in both boardHoles and
        /// holesInfo, and saves once at the end. Each designator is added to the caller's set, so
        /// later contours in the same pass, and later callers sharing the set, cannot get the same
        /// name.
        /// </summary>
        public void DesignateEntities(HashSet<string> designators)
        {
            if (!unresolvedGeometry.Any()) { return; }

            var geometries = unresolvedGeometry;
            foreach (var geometry in geometries)
            {
                // Outside simple-holes mode, every new contour becomes a cutout and
                // MakeNewDesignator is called with true.
                if (!isSimpleHolesOnly)
                {
                    geometry.ShapeType = HoleType.CutOut;
                }

                var allow = true;
                if (isSimpleHolesOnly)
                {
                    allow = false;
                }

                var designator = SwHoleCollector.MakeNewDesignator(designators, allow);
                designators.Add(designator);
                var info = new SwHoleInfo()
                {
                    Designator = designator,
                    OriginalDesignator = designator,
                    Id = geometry.EntityId,
                    HoleType = geometry.ShapeType,
                    IsPlated = 0
                };
                boardHoles.Add(designator,
                               new SwHole()
                               {
                                   Designator = designator,
                                   Geometry = geometry,
                                   Info = info
                               });
                holesInfo.Add(designator, info);
            }
            holesInfo.Save(sketchFeature, modelDoc);
        }


        public bool IsContains(string designator)
        {
            return holesInfo.IsContains(designator);
        }

        /// <summary>
        /// The Enqueue methods only record the request; nothing touches the model until
        /// ExecuteRemoving or UpdateHoles runs.
        /// </summary>
        public void EnqueueAdding(BoardHole hole)
        {
            addHoleQueue.Add(hole);
        }

        public void EnqueueAdding(BoardCutout cutout)
        {
            addCutoutQueue.Add(cutout);
        }

        public void EnqueueMoving(BoardHole hole)
        {
            moveHoleQueue.Add(hole);
        }

        public void EnqueueRemoving(BoardCutAbstruct hole)
        {
            removeQueue.Add(hole);
        }

        public void EnqueueUniqueIdChanged(BoardHole hole, string uniqueID)
        {
            uniqueIdChangedQueue.Add(hole, uniqueID);
        }

        public void EnqueueHoleDesignatorChanged(BoardHole hole, string newHoleDesignator)
        {
            designatorChangedQueue.Add(hole, newHoleDesignator);
        }

        public void EnqueueCounterHolePropertiesChange(BoardHole newHole)
        {
        }

        /// <summary>
        /// Deletes the whole feature when the last entry goes; otherwise removes just the queued
        /// shapes from the sketch. Infos are looked up before holesInfo.Remove, since removal drops
        /// them from the map.
        /// </summary>
        public void ExecuteRemoving(ModelDoc2 activeDoc, string editingPartSelectionPath)
        {
            // A missing sketch discards the queue without changing the model.
            if (!removeQueue.Any() || sketchFeature == null)
            {
                removeQueue.Clear();

                return;
            }

            var infos = removeQueue
                .Select(h => holesInfo.GetInfo(h.Designator, h.UniqueID))
                .Where(i => i != null)
                .ToList();

            foreach (var hole in removeQueue)
            {
                holesInfo.Remove(hole);
            }

            // When nothing remains, the cut (as BODYFEATURE) or the bare sketch (as SKETCH) is
            // selected by name@editingPartSelectionPath in activeDoc and deleted. DeleteFeature
            // then runs on modelDoc and nulls both references, and the emptied map is not saved.
            if (!holesInfo.HolesInfo.Any())
            {
                removeQueue.Clear();
                activeDoc.ClearSelection2(true);

                var featureName = parentFeature != null ? parentFeature.Name : sketchFeature.Name;
                var type = parentFeature != null ? "BODYFEATURE" : "SKETCH";

                var template = featureName + "@" + editingPartSelectionPath;

                activeDoc.Extension.SelectByID2(template, type, 0, 0, 0, false, 0, null, 0);

                activeDoc.Extension.DeleteSelection2(3);
                DeleteFeature();
                return;
            }

            // For the remaining entries, sketch geometry for the collected infos is removed, then
            // the reduced map is saved.
            var template2 = sketchFeature.Name + "@" + editingPartSelectionPath;
            SwMultiHoleSketch.RemoveHolesFromMultiholeSketch(activeDoc, infos, template2);
            holesInfo.Save(sketchFeature, modelDoc);
            removeQueue.Clear();
        }

        /// <summary>
        /// Applies the queues in a fixed order: moves, additions, UniqueID changes, designator
        /// changes, then one save. With activatePart the part is opened first and closed at the
        /// end. A missing sketch instead hands everything to CreateNewCutFeature and returns before
        /// the save and close.
        /// </summary>
        public void UpdateHoles(string editingPartSelectionPath, ComplexShape boardOutlineShape, IBoardGeometryService boardGeometryService, List<string> outOfBoardHolesIds, bool isRF20,
            bool activatePart = true, AssemblyDoc assemblyDoc = null, Dictionary<string, GeometricShape> sketchesData = null, string selectionPath = "")
        {
            if (activatePart)
            {
                SwHostingService.SwHostApp.ActivateDoc(modelDoc.GetPathName(), false);
            }

            if (sketchFeature == null)
            {
                CreateNewCutFeature(isRF20, sketchesData, assemblyDoc, selectionPath);
                return;
            }
            else
            {
                var sketchSelectionPath = sketchFeature.Name + "@" + editingPartSelectionPath;

                if (moveHoleQueue.Any())
                {
                    // Moves go through the assembly when one is given, otherwise through the part.
                    SwMultiHoleSketch.MoveHoles(moveHoleQueue, assemblyDoc != null ? assemblyDoc as ModelDoc2 : modelDoc, sketchSelectionPath);
                    moveHoleQueue.Clear();
                }

                if (addHoleQueue.Any() || addCutoutQueue.Any())
                {
                    // Only the first hole group goes into the existing sketch, along with all
                    // queued cutouts; each later group gets its own sketch and through-all cut.
                    // The cutout queue is cleared first, so later groups get holes only.
                    // ConstructNewCutFeature replaces sketchFeature and parentFeature, so the save
                    // below targets the last sketch built.
                    var groupsForSeparateCut = SwSketchFactory.GroupHolesForSeparateCutFeatures(addHoleQueue);
                    var holesList = groupsForSeparateCut.Any() ? groupsForSeparateCut.First() : new List<BoardHole>();

                    UpdateExistingHolesFeture(modelDoc, sketchSelectionPath, holesList, addCutoutQueue);
                    addCutoutQueue.Clear();

                    if (groupsForSeparateCut.Any())
                    {
                        foreach (var holesGroup in groupsForSeparateCut.Skip(1))
                        {
                            ConstructNewCutFeature(holesGroup);
                        }
                    }

                    addHoleQueue.Clear();
                    addCutoutQueue.Clear();
                }
                // Updates stored info in place, looked up by the hole's current designator and
                // UniqueID, and resets OriginalDesignator to the current designator. Holes with no
                // stored info are skipped.
                if (uniqueIdChangedQueue.Any())
                {
                    foreach(var uniqueIdChanged in uniqueIdChangedQueue)
                    {
                        var info = holesInfo.GetInfo(uniqueIdChanged.Key.Designator, uniqueIdChanged.Key.UniqueID);
                        if(info != null)
                        {
                            info.UniqueID = uniqueIdChanged.Value;
                            info.OriginalDesignator = info.Designator;
                        }
                    }
                    uniqueIdChangedQueue.Clear();
                }
                // Sets both Designator and OriginalDesignator on the stored info object; the
                // holesInfo key itself is left as it was.
                if (designatorChangedQueue.Any())
                {
                    foreach (var designatorChanged in designatorChangedQueue)
                    {
                        var info = holesInfo.GetInfo(designatorChanged.Key.Designator, designatorChanged.Key.UniqueID);
                        if (info != null)
                        {
                            info.OriginalDesignator = designatorChanged.Value;
                            info.Designator = designatorChanged.Value;
                        }
                    }
                    designatorChangedQueue.Clear();
                }
            }

            holesInfo.Save(sketchFeature, modelDoc);
            if (activatePart)
            {
                SwHostingService.SwHostApp.CloseDoc(modelDoc.GetPathName());
                return;
            }
        }

        /// <summary>
        /// Builds a new sketch and cut for the given holes plus the queued cutouts. When
        /// sketchesData has entries, matching cutouts are first derived from an assembly sketch,
        /// and the rest are split into cavities and through-all cutouts. Holes or through-all
        /// cutouts go to BuildHoles; cavities are built only when neither exists.
        /// </summary>
        private void ConstructNewCutFeature(List<BoardHole> holesToAdd,
            Dictionary<string, GeometricShape> sketchesData = null, AssemblyDoc assemblyDoc = null, string selectionPath = "")
        {
            if (!holesToAdd.Any() && !addCutoutQueue.Any()) { return; }

            var sketchHandled = false;

            var isNestedRF = sketchesData != null && sketchesData.Any();
            // A cutout matches when ShapeComparisonUtility.Equal holds against any sketchesData
            // value; the matched key names the sketch to derive from.
            var cutoutsToBeHandledSeparately = isNestedRF
                ? addCutoutQueue.Where(c => sketchesData.Values.Any(s => ShapeComparisonUtility.Equal(c.Shape, s))).ToList()
                : new List<BoardCutout>();
            Sketch holesSketch = null;

            if (isNestedRF)
            {
                var assDoc = assemblyDoc as ModelDoc2;
                assDoc.ClearSelection2(true);

                // For each cutout: edit the component part, select its front plane, derive a
                // sketch from the matching assembly sketch, close it, cut through all, then return
                // to the assembly.
                foreach (var cutout in cutoutsToBeHandledSeparately)
                {
                    assemblyDoc.EditAssembly();
                    var sketchData = sketchesData.FirstOrDefault(s => ShapeComparisonUtility.Equal(cutout.Shape, s.Value));
                    assDoc.Extension.SelectByID2(selectionPath, "COMPONENT", 0, 0, 0, false, 0, null, 0);
                    assemblyDoc.EditPart();

                    assDoc.ClearSelection2(true);

                    // If no front plane is found, every queued designator is logged and the method
                    // returns without building anything further, including the remaining cutouts.
                    if (!SelectFrontPlane(assDoc, selectionPath))
                    {
                        var allDeisgnatirs = holesToAdd.Where(h => !string.IsNullOrEmpty(h.OriginalDesignator)).Select(h => h.OriginalDesignator).ToList();
                        allDeisgnatirs.AddRange(addCutoutQueue.Where(c => !string.IsNullOrEmpty(c.OriginalDesignator)).Select(c => c.OriginalDesignator));


                        MechatronicAddin.ErrorHandlingService.LogError(LocalizedStrings.CannotFindBoardTopSurface
                                + string.Join(", ", allDeisgnatirs), null);

                        return;
                    }

                    assDoc.Extension.SelectByID2(sketchData.Key, "SKETCH", 0, 0, 0, false, 0, null, 0);
                    assDoc.DeriveSketch();
                    holesSketch = assDoc.SketchManager.ActiveSketch;
                    assDoc.SketchManager.InsertSketch(true);
                    assDoc.ClearSelection2(true);

                    sketchFeature = (Feature)holesSketch;
                    parentFeature = SwFromPcbImporter.MakeExtrudedCutThroughAll(assDoc, sketchFeature.GetNameForSelection(out var sketchType));

                    assemblyDoc.EditAssembly();
                    SwHostingService.SwHostApp.ActivateDoc(modelDoc.GetPathName(), false);

                    // The derived sketch is looked up again in the part by name and type name, so
                    // the attribute is stored on the part's own feature.
                    var newlyAddedSketchHoleFeature = SwDocFeatures.GetDocumentFeatures(modelDoc)
                         .FirstOrDefault(f => f.Name == sketchFeature.Name && f.GetTypeName2() == sketchFeature.GetTypeName2());

                    if (newlyAddedSketchHoleFeature != null)
                    {
                        var sketch = (Sketch)newlyAddedSketchHoleFeature.GetSpecificFeature();

                        if (IsMultiRegionBoardCutout)
                        {
                            var attribute2 =
                                SwHostingService.RegisteredAttributes.MultiRegionBoardCutoutSketchFeatureAttributeDef.UnsafeObject.CreateInstance5(modelDoc, sketch,
                                    MultiRegionBoardCutoutSketchFeature, 0, 2);
                            if (attribute2 != null)
                            {
                                ((Feature)sketch).Name = DefaultMultiRegionBoardCutoutSketchName;
                            }
                            if (sketchHandled)
                            {
                            var sketchName = ((Feature)sketch).Name;
                                MechatronicAddin.ErrorHandlingService.LogWarning(
                                 string.Format(LocalizedStrings.MessageMicroSegmentsFixed, sketchName));
                            }

                        }



                        // Stores info for all holes and every queued cutout on the derived sketch,
                        // not only the matched cutout.
                        var associatedComponentsInfo = new SwMultiHoleInfo(false);
                        associatedComponentsInfo.Add(holesToAdd);
                        associatedComponentsInfo.Add(addCutoutQueue);
                        associatedComponentsInfo.Save(newlyAddedSketchHoleFeature, modelDoc);
                        SwHostingService.SwHostApp.CloseDoc(modelDoc.GetPathName());
                    }
                }
            }

            // Cutouts not derived above still need a sketch of their own.
            var sketchesToCreate = addCutoutQueue.Except(cutoutsToBeHandledSeparately).ToList();

            if (!holesToAdd.Any() && !sketchesToCreate.Any()) { return; }

            SwHostingService.SwHostApp.ActivateDoc(modelDoc.GetPathName(), true);

            // BoardCavity entries take a blind cut; the rest are cut through all.
            var cavities = sketchesToCreate.OfType<BoardCavity>();
            var throughAllCutouts = sketchesToCreate.Except(cavities);

            if (holesToAdd.Any() || throughAllCutouts.Any())
            {
                BuildHoles(holesToAdd, sketchesData, ref sketchHandled, ref holesSketch, sketchesToCreate, throughAllCutouts);
            }
            else if (cavities.Any())
            {
                BuildCavity(sketchesData, ref sketchHandled, ref holesSketch, sketchesToCreate, cavities);
            }
        }

        /// <summary>
        /// Selects the sketch plane, draws holes and through-all cutouts into one new sketch, cuts
        /// through all, saves their info on the sketch and closes the part. A failed plane
        /// selection logs the designators of the holes and queued cutouts and leaves the model
        /// unchanged.
        /// </summary>
        private void BuildHoles(List<BoardHole> holesToAdd, Dictionary<string, GeometricShape> sketchesData, ref bool sketchHandled, ref Sketch holesSketch, List<BoardCutout> addCutouts, IEnumerable<BoardCutout> throughAllCutouts)
        {
            if (!SelectPlane(modelDoc))
            {
                var allDeisgnatirs = holesToAdd.Where(h => !string.IsNullOrEmpty(h.OriginalDesignator)).Select(h => h.OriginalDesignator).ToList();
                allDeisgnatirs.AddRange(addCutoutQueue.Where(c => !string.IsNullOrEmpty(c.OriginalDesignator)).Select(c => c.OriginalDesignator));


                MechatronicAddin.ErrorHandlingService.LogError(LocalizedStrings.CannotFindBoardTopSurface
                                + string.Join(", ", allDeisgnatirs), null);

                return;
            }

            holesSketch = SwSketchFactory.CreateHolesSketch(modelDoc, holesToAdd, throughAllCutouts, ref sketchHandled, sketchesData);
            if (IsMultiRegionBoardCutout)
            {
                SetName(sketchHandled, holesSketch);
            }
            sketchFeature = (Feature)holesSketch;

            parentFeature = SwFromPcbImporter.MakeExtrudedCutThroughAll(modelDoc, sketchFeature.GetNameForSelection(out var sketchType));

            // Counts every cutout being created, cavities included. For example, one cutout and
            // three holes still names the cut after that cutout.
            if (addCutouts.Count == 1 && parentFeature != null)
            {
                var cutoutDesignator = addCutouts.First().Designator;
                parentFeature.Name = cutoutDesignator;
            }

            // Only the holes and through-all cutouts drawn above are recorded.
            var associatedComponentsInfo = new SwMultiHoleInfo(false);
            associatedComponentsInfo.Add(holesToAdd);
            associatedComponentsInfo.Add(throughAllCutouts);
            associatedComponentsInfo.Save(sketchFeature, modelDoc);

            SwHostingService.SwHostApp.CloseDoc(modelDoc.GetPathName());
        }

        /// <summary>
        /// Builds one blind cut for a single cavity. The sketch goes on the front plane, and Height
        /// and Bottom, converted by PcbToSw, are passed to MakeExtrudedCut with a blind end
        /// condition. More than one cavity logs an error and builds nothing.
        /// </summary>
        private void BuildCavity(Dictionary<string, GeometricShape> sketchesData, ref bool sketchHandled, ref Sketch holesSketch, List<BoardCutout> addCutouts, IEnumerable<BoardCavity> cavities)
        {
            if (cavities.Count() > 1)
            {
                MechatronicAddin.ErrorHandlingService.LogError("Cavities must be handeled one by one.", null);
                return;
            }

            modelDoc.SelectPlane(RefPlaneType.FrontRefPlane);

            holesSketch = SwSketchFactory.CreateHolesSketch(modelDoc, Enumerable.Empty<BoardHole>(), cavities, ref sketchHandled, sketchesData);
            if (IsMultiRegionBoardCutout)
            {
                SetName(sketchHandled, holesSketch);
            }
            sketchFeature = (Feature)holesSketch;

            parentFeature = SwFromPcbImporter.MakeExtrudedCut(modelDoc, sketchFeature.GetNameForSelection(out var sketchType), SwUnitConverter.PcbToSw(cavities.First().Height), SwUnitConverter.PcbToSw(cavities.First().Bottom), swEndConditions_e.swEndCondBlind);

            if (parentFeature != null)
            {
                var cutoutDesignator = cavities.First().Designator;
                parentFeature.Name = cutoutDesignator;
            }

            // Constructed with true here, while the through-all paths pass false. The loaded map's
            // IsCavity is what the feature constructor copies into each SwHole.
            var associatedComponentsInfo = new SwMultiHoleInfo(true);
            associatedComponentsInfo.Add(cavities);
            associatedComponentsInfo.Save(sketchFeature, modelDoc);

            SwHostingService.SwHostApp.CloseDoc(modelDoc.GetPathName());
        }

        /// <summary>
        /// Tags the sketch with the multi-region attribute and, when that succeeds, renames it
        /// Board Cutouts. If sketch creation reported fixed micro segments, a warning names the
        /// sketch.
        /// </summary>
        private void SetName(bool sketchHandled, Sketch holesSketch)
        {
            var attribute2 = SwHostingService.RegisteredAttributes.MultiRegionBoardCutoutSketchFeatureAttributeDef.UnsafeObject.CreateInstance5(modelDoc, holesSketch, MultiRegionBoardCutoutSketchFeature, 0, 2);
            if (attribute2 != null)
            {
                ((Feature)holesSketch).Name = DefaultMultiRegionBoardCutoutSketchName;
            }

            if (sketchHandled)
            {
                var sketchName = ((Feature)holesSketch).Name;
                MechatronicAddin.ErrorHandlingService.LogWarning(string.Format(LocalizedStrings.MessageMicroSegmentsFixed, sketchName));
            }
        }

        /// <summary>
        /// Adds geometry to the existing sketch by its selection path and warns with the active
        /// sketch's name when micro segments were fixed. It then records the new entries and saves.
        /// </summary>
        private void UpdateExistingHolesFeture(ModelDoc2 activeDoc, string sketchSelectionPath,
           List<BoardHole> holesToUpdate, List<BoardCutout> cutoutsToUpdate)
        {
            var sketchHandled = false;

            if (holesToUpdate.Any() || cutoutsToUpdate.Any())
            {
                SwSketchFactory.AddSketchHoles(sketchSelectionPath, activeDoc, holesToUpdate, cutoutsToUpdate, ref sketchHandled);
            }

            if (sketchHandled)
            {
                var featureName = ((Feature)activeDoc.GetActiveSketch2())?.Name;
                MechatronicAddin.ErrorHandlingService.LogWarning(
                       string.Format(LocalizedStrings.MessageMicroSegmentsFixed, featureName));
            }

            holesInfo.Add(holesToUpdate);
            holesInfo.Add(cutoutsToUpdate);

            holesInfo.Save(sketchFeature, modelDoc);
        }

        /// <summary>
        /// Multi-region sketches use the front plane; others need the board top face. False from
        /// either lookup stops the build.
        /// </summary>
        private bool SelectPlane(ModelDoc2 modelDoc2)
        {
            if (IsMultiRegionBoardCutout)
            {
                return modelDoc2.SelectPlane(RefPlaneType.FrontRefPlane);
            }
            var boardTop = SwDocFeatures.FindBoardTopFace(modelDoc2);
            if (boardTop == null) { return false; }

            return ((Entity)boardTop).Select4(false, null);

        }

        /// <summary>
        /// Finds the front plane in the part but selects it through mainDoc using
        /// name@baseSelectionString, appending to the current selection with mark 1.
        /// </summary>
        private bool SelectFrontPlane(ModelDoc2 mainDoc, string baseSelectionString)
        {
            var front = SwParts.FindRefPlaneByType(modelDoc, RefPlaneType.FrontRefPlane);
            var selectionTemplate = front.GetNameForSelection(out var planeType) + "@" + baseSelectionString;

            return mainDoc.Extension.SelectByID2(selectionTemplate, "PLANE", 0, 0, 0, true, 1, null, 0);
        }

        /// <summary>
        /// Used when no sketch exists. Cutouts alone go through one ConstructNewCutFeature call
        /// with the nested data; otherwise each hole group gets its own sketch and cut. If grouping
        /// yields nothing and every hole is a circle, each hole becomes a hole-wizard feature.
        /// </summary>
        private void CreateNewCutFeature(bool isRF20,
            Dictionary<string, GeometricShape> sketchesData = null, AssemblyDoc assemblyDoc = null, string selectionPath = "")
        {
            if (!addHoleQueue.Any() && addCutoutQueue.Any())
            {
                ConstructNewCutFeature(new List<BoardHole>(), sketchesData, assemblyDoc, selectionPath);
                addCutoutQueue.Clear();
                return;
            }

            var groupsForSeparateCut = SwSketchFactory.GroupHolesForSeparateCutFeatures(addHoleQueue);
            if (groupsForSeparateCut.Any())
            {
                foreach (var holesToAdd in groupsForSeparateCut)
                {
                    // Groups are built without sketchesData, and the cutout queue is cleared after
                    // the first, so cutouts go into the first new cut only.
                    ConstructNewCutFeature(holesToAdd);
                    addCutoutQueue.Clear();
                }
            }
            else if (addHoleQueue.All(x => x.HoleType == HoleType.Circle))
            {
                foreach (var holeToAdd in addHoleQueue)
                {
                    var holeFeature = SwHoleWizard.CreateCircleStraightHoleWzd(holeToAdd, modelDoc, isRF20);
                    // A null result is retried once with the part opened, then the part is closed
                    // again.
                    if (holeFeature == null)
                    {
                        SwHostingService.SwHostApp.ActivateDoc(modelDoc.GetPathName(), false);
                        holeFeature = SwHoleWizard.CreateCircleStraightHoleWzd(holeToAdd, modelDoc, isRF20);
                        SwHostingService.SwHostApp.CloseDoc(modelDoc.GetPathName());
                    }


                    var circleIsCreated = false;

                    if (holeFeature != null)
                    {
                        // The wizard's first sub-feature is taken as its sketch; the hole's
                        // geometry and info go there, keyed by UniqueKey rather than by
                        // designator.
                        var subFeature = (Feature)holeFeature.GetFirstSubFeature();
                        if (subFeature != null)
                        {
                            SwHoleWzdSketch.CreateSketch(new List<BoardHole>() { holeToAdd }, modelDoc, (Sketch)subFeature.GetSpecificFeature(), false);

                            holesInfo.Add(holeToAdd.UniqueKey, SwHoleInfo.CreateFromBoardHole(holeToAdd));
                            // holesInfo is shared, so each sketch is saved with every entry added
                            // so far. For example, the third hole's sketch gets three entries.
                            holesInfo.Save(subFeature, modelDoc);
                            circleIsCreated = true;
                        }
                    }
                    if (!circleIsCreated)
                    {
                        MechatronicAddin.ErrorHandlingService.Logger.Error($"Failed to created hole: {holeToAdd} ");
                    }
                }
            }

            addHoleQueue.Clear();
        }

        /// <summary>
        /// Yields nothing in simple-holes mode. Otherwise, each entry stored as CutOut, or whose
        /// SwHole reports a board cutout, becomes a BoardCavity when flagged as a cavity, else a
        /// plain BoardCutout at the default location.
        /// </summary>
        public IEnumerable<BoardCutout> RetrieveCutouts()
        {
            if (isSimpleHolesOnly)
            {
                yield break;
            }
            var boardCutouts = boardHoles.Values
               .Where(h => h.Info.HoleType == HoleType.CutOut || h.IsBoardCutout());

            foreach (var hole in boardCutouts)
            {
                if (hole.IsCavity)
                {
                    // Cavity bounds come from the cut definition: the second argument is the
                    // from-offset and the third is offset plus depth, both converted to board
                    // units. For example, offset 0.0002 and depth 0.0008 in SolidWorks units give
                    // SwToPcb(0.0002) and SwToPcb(0.001).
                    var cavityData = (ExtrudeFeatureData2)parentFeature.GetDefinition();
                    var cavityHeight = cavityData.GetDepth(true);
                    var cavityOffset = cavityData.FromOffsetDistance;
                    var p = new BoardCavity(hole.Geometry.Shape, SwUnitConverter.SwToPcb(cavityOffset), SwUnitConverter.SwToPcb(cavityOffset + cavityHeight))
                    {
                        Designator = hole.Designator,
                        AssociatedComponentDesignator = hole.Info.AssociatedComponentDesignator
                    };

                    yield return p;
                }
                else
                {
                    yield return new BoardCutout()
                    {
                        Designator = hole.Designator,
                        Shape = hole.Geometry.Shape,
                        Location = default(BoardPoint),
                        AssociatedComponentDesignator = hole.Info.AssociatedComponentDesignator
                    };
                }

            }
        }

        /// <summary>
        /// Simple-holes mode returns every bound entry; otherwise only entries that have a UniqueID
        /// and are not cutouts.
        /// </summary>
        public IEnumerable<BoardHole> RetrieveHoles()
        {
            IEnumerable<SwHole> holesToReturn = boardHoles.Values;
            if (!isSimpleHolesOnly)
            {
                holesToReturn = holesToReturn
                    .Where(h => !string.IsNullOrEmpty(h.Info.UniqueID) && h.Info.HoleType != HoleType.CutOut);
            }
            foreach (var hole in holesToReturn)
            {
                // The associated component designator is derived from the info's ActualDesignator,
                // then UpdateBoardHole fills in the geometry from the sketch contour.
                var newHole = new BoardHole()
                {
                    MultiHoleSketchId = hole.Info.Id,
                    Designator = hole.Designator,
                    AssociatedComponentDesignator = SwMultiHoleInfo.AssociatedComponentDesignator(hole.Info.ActualDesignator),
                    IsPlated = hole.Info.IsPlated == 1,
                    HoleType = hole.Info.HoleType,
                    OriginalDesignator = hole.Info.OriginalDesignator,
                    UniqueID = hole.Info.UniqueID
                };
                hole.Geometry.UpdateBoardHole(newHole);
                // A hole still typed CutOut is returned but logged with its shape as an SVG path,
                // or the word empty when no path is produced.
                if (newHole.HoleType == HoleType.CutOut)
                {
                    var str = string.Empty;
                    if (hole.Geometry.Shape != null)
                    {
                        var stringBuilder = new StringBuilder();
                        BoardCutoutExtension.GenerateSvgPath(hole.Geometry.Shape, stringBuilder);
                        str = stringBuilder.ToString();
                    }

                    if (string.IsNullOrEmpty(str))
                    {
                        str = "empty";
                    }
                    MechatronicAddin.ErrorHandlingService.Logger.Warn($"Hole {newHole.UniqueKey} is of type {newHole.HoleType}, shape info: {str}");
                }
                yield return newHole;
            }
        }

        public bool IsContainsComponentHoles(string componentDesignator)
        {
            return holesInfo.IsContainsComponentHoles(componentDesignator);
        }

        /// <summary>
        /// Enters the board sketch through the assembly and moves every contour stored for the
        /// component from the old transform to the new one. selectionPath is appended to the sketch
        /// name as given, with no @ added. Returns early with no sketch, no sketch object or no
        /// stored holes for the designator.
        /// </summary>
        public void UpdateComponentHolesPositions(string designator, ModelDoc2 assembly, string selectionPath,
            SwComponent2DTransform oldTransform2d, SwComponent2DTransform newTransform2d)
        {
            if (sketchFeature == null) { return; }

            var sketch = (Sketch)sketchFeature.GetSpecificFeature();
            if (sketch == null) { return; }

            var foundInfos = holesInfo.ComponentHoles(designator);
            if (foundInfos == null || !foundInfos.Any()) { return; }

            var ids = foundInfos.Select(i => i.Id);
            var sketchSelectionPath = sketchFeature.Name + selectionPath;
            assembly.Extension.SelectByID2(sketchSelectionPath, "SKETCH", 0.0, 0.0, 0.0, false, 0, null, 0);
            assembly.EditSketch();
            assembly.ClearSelection2(true);

            SwMultiHoleSketch.UpdateHolePosition(sketch, assembly, ids, oldTransform2d, newTransform2d);
        }

        /// <summary>
        /// Suppresses or unsuppresses each hole cut found by CollectBoardHoleFeatures. Each is
        /// selected alone, by its selection name and the type that GetNameForSelection reports.
        /// </summary>
        public void ExecuteSuppressImpl(bool suppress = true)
        {
            var features = CollectBoardHoleFeatures(modelDoc);
            foreach (var feature in features)
            {
                var type = feature.GetTypeName2();
                var selectionTemplate = feature.GetNameForSelection(out type);
                modelDoc.Extension.SelectByID2(selectionTemplate, type, 0, 0, 0, false, 0, null, 0);
                if (suppress)
                {
                    modelDoc.EditSuppress2();
                }
                else
                {
                    modelDoc.EditUnsuppress2();
                }

            }
        }

        /// <summary>
        /// Lists Cut and ICE features carrying a hole-extruded-cut attribute whose
        /// MelnotroMechatronic_HoleID is in holeDesignators. A null holeDesignators keeps all of
        /// them.
        /// </summary>
        public static IEnumerable<Feature> CollectBoardHoleFeatures(ModelDoc2 boardPart, IEnumerable<string> holeDesignators = null)
        {
            var allFeatures = SwDocFeatures.GetDocumentFeatures(boardPart)
                .Where(x => x.GetTypeName2() == "ICE" || x.GetTypeName2() == "Cut")
                .TryFindFeaturesWithAttribute(SwHostingService.RegisteredAttributes.HoleExtrudedCutFeatureAttributeDef.UnsafeObject)
                .Where(x =>
                {
                    var param = (Parameter)x.Value.GetParameter("MelnotroMechatronic_HoleID");
                    var holeId = param.GetStringValue();
                    return holeDesignators == null || holeDesignators.Contains(holeId);
                })
                .Select(pair => pair.Key);

            return allFeatures;
        }

        public void ExecuteSuppress()
        {
            ExecuteSuppressImpl();
        }

        public void ExecuteUnSuppress()
        {
            ExecuteSuppressImpl(false);
        }

        /// <summary>
        /// Deletes the cut before its sketch and nulls each reference, so a second call does
        /// nothing and a later UpdateHoles builds a fresh sketch.
        /// </summary>
        public void DeleteFeature()
        {
            if (parentFeature != null)
            {
                modelDoc.ClearSelection2(true);
                parentFeature.Select2(true, -1);
                modelDoc.DeleteSelection(false);

                parentFeature = null;
            }
            if (sketchFeature != null)
            {
                modelDoc.ClearSelection2(true);
                sketchFeature.Select2(true, -1);
                modelDoc.DeleteSelection(false);

                sketchFeature = null;
            }
        }
    }
}
