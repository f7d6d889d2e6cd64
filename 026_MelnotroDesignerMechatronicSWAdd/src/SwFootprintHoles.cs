/*
 * Keeps the drill holes of one board component's footprint in a SolidWorks board part, held as a
 * sketch plus an extruded through-all cut. An instance is rebuilt from an existing sketch, cut and
 * stored attribute, or started from a component designator alone. SynchronizeHoles keeps, deletes
 * or recreates the cut. Recreating converts the component's Footprint sketch edges into a new
 * sketch, cuts through all, matches sketch holes to design holes by position and saves the
 * per-hole data on the cut's sketch. Each Enqueue method either only sets HasChanges or does
 * nothing.
 */
using Newtonsoft.Json.Linq;
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Contracts.Utilities;
using Melnotro.Designer.Mechatronic.SWAddIn.Design;
using SolidWorks.Interop.sldworks;
using SolidWorksTools;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Feature = SolidWorks.Interop.sldworks.Feature;
using Attribute = SolidWorks.Interop.sldworks.Attribute;

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    internal class SwFootprintHoles : ISwHolesObject
    {
        /// <summary>
        /// Set to true by the hole add, move and remove enqueue methods and never reset in this
        /// class.
        /// </summary>
        public bool HasChanges { get; private set; }

#region Fields
        /// <summary>
        /// Comes from the constructor argument, or from the first loaded hole when rebuilding from
        /// the model; it stays null if that sketch has no holes.
        /// </summary>
        private string assotiatedComponentDesignator;
        private ISwComponentProxy assotiatedComponent;

        private SwFootprintHolesType footprintType;

        /// <summary>
        /// Per-hole data persisted with the cut. It is loaded from the attribute on rebuild, filled
        /// and saved after a new cut is made, and emptied when the cut is deleted.
        /// </summary>
        private SwMultiHoleInfo holesInfo = new SwMultiHoleInfo(false) { ReferencedComponentHoles = true };
        private List<BoardHole> holes = new List<BoardHole>();

        /// <summary>
        /// A null cutFeature means no cut exists in the model; SynchronizeHoles and
        /// IsFootprintTypeChanged branch on it.
        /// </summary>
        private Feature sketchFeature, cutFeature;
#endregion Fields

        public string AssotiatedComponentDesignator => assotiatedComponentDesignator;



        /// <summary>
        /// This constructor is used to represent the existing footprint in SolidWorks model
        /// </summary>
        public SwFootprintHoles(Feature profileFeature, Feature parentFeature, Attribute attribute)
        {
            sketchFeature = profileFeature;
            cutFeature = parentFeature;

            holesInfo.Load(attribute);

            var scetch = ((Sketch)profileFeature.GetSpecificFeature());
            holes = SwShapeFactory.GetReferencedSketchHoles(scetch);
            // Equal counts are required so that every stored entry can claim its own sketch hole;
            // any mismatch is reported as a user edit of the sketch.
            if (holes.Count != holesInfo.HolesInfo.Count())
            {
                throw new InformationMessageException("Footprint referenced sketch was changed by user");
            }

            foreach (var holeInfo in holesInfo.HolesInfo)
            {
                // Pairing uses both hole type and the sketch id written by FillHoleIds when the
                // cut was created.
                var hole = holes.FirstOrDefault(h => h.HoleType == holeInfo.Value.HoleType && h.MultiHoleSketchId == holeInfo.Value.Id);
                if (hole == null)
                {
                    throw new InformationMessageException("Footprint referenced sketch was changed by user");
                }

                hole.Designator = holeInfo.Value.Designator;
                hole.OriginalDesignator = holeInfo.Value.OriginalDesignator;
                hole.AssociatedComponentDesignator = SwMultiHoleInfo.AssociatedComponentDesignator(holeInfo.Value.ActualDesignator);
                hole.UniqueID = holeInfo.Value.UniqueID;
                // The plated flag is stored as a number: only 1 means plated, and any other value
                // means not plated.
                hole.IsPlated = holeInfo.Value.IsPlated == 1;
            }

            if (holes.Any())
            {
                var sampleHole = holes.First();
                // All holes of one footprint are taken to share the same owning component, so the
                // first hole supplies the designator.
                assotiatedComponentDesignator = sampleHole.AssociatedComponentDesignator;
            }
        }


        /// <summary>
        /// Starts with no sketch or cut, so the first SynchronizeHoles call with a known footprint
        /// type creates them.
        /// </summary>
        public SwFootprintHoles(string componentDesignator)
        {
            assotiatedComponentDesignator = componentDesignator;
        }


        /// <summary>
        /// Projected lazily from the current list, so it reflects any later replacement of holes.
        /// </summary>
        public IEnumerable<string> Designators => holes.Select(h => h.Designator);

        public void DesignateEntities(HashSet<string> designators)
        {
            
        }

        public void EnqueueAdding(BoardHole hole)
        {
            HasChanges = true;
        }

        public void EnqueueAdding(BoardCutout cutout)
        {
        }

        public void EnqueueMoving(BoardHole hole)
        {
            HasChanges = true;
        }

        public void EnqueueCounterHolePropertiesChange(BoardHole newHole)
        {
        }

        public void EnqueueRemoving(BoardCutAbstruct hole)
        {
            HasChanges = true;
        }

        public void EnqueueUniqueIdChanged(BoardHole hole, string uniqueID)
        {
        }

        public void EnqueueHoleDesignatorChanged(BoardHole hole, string newHoleDesignator)
        {
        }

        public void UpdateHoles(string editingPartSelectionPath, ComplexShape boardOutlineShape, IBoardGeometryService boardGeometryService, List<string> outOfBoardHolesIds, bool isRF20, bool activatePart = true, AssemblyDoc assemblyDoc = null, Dictionary<string, GeometricShape> sketchesData = null, string selectionPath = "")
        {
            
        }

        /// <summary>
        /// Is false until SynchronizeHoles has resolved a footprint type. After that it is true
        /// when that type's sketch changed or no cut exists.
        /// </summary>
        public bool IsFootprintTypeChanged => footprintType != null && (footprintType.FootprintSketchChanged || cutFeature == null);

        public void SynchronizeHoles(AssemblyDoc assembly, BoardDesignData designData, List<ISwComponentProxy> assemblyComponents, Dictionary<string, SwFootprintHolesType> footprintTypes, string boardSelectionPath, string referencePlaneSelectionPath, ModelDoc2 boardOutlineDoc)
        {
            using (new ScopesLogger(MechatronicAddin.ErrorHandlingService.Logger))
            {
                var assemblyDoc = assembly as ModelDoc2;

                // Find the associated BoardComponent
                var boardComponent = (BoardComponent)designData.GetBoardObjectByDesignator(assotiatedComponentDesignator);

                // Find the associated Component2 assembly
                assotiatedComponent = assemblyComponents.FirstOrDefault(c => assotiatedComponentDesignator == c.Designator);

                // A component missing from the design data or from the assembly is treated as
                // unmanaged, so any cut it left behind is removed.
                if (boardComponent == null || assotiatedComponent == null /*unmanaged*/)
                {
                    if (cutFeature != null)
                    {
                        DeleteFootprintCuFeature(assemblyDoc, boardSelectionPath);
                    }

                    return;
                }

                // TryGetValue also resets footprintType when the component type has no entry, and
                // the model is left untouched.
                if (!footprintTypes.TryGetValue(boardComponent.ComponentType.Id, out footprintType))
                {
                    return;
                }

                // An existing cut is kept unless the footprint type reports a changed sketch.
                // Reaching the next step therefore means either no cut exists or it is stale.
                if (!footprintType.FootprintSketchChanged && cutFeature != null)
                {
                    return;
                }

                if (cutFeature != null) // footprintType changed
                {
                    DeleteFootprintCuFeature(assemblyDoc, boardSelectionPath);
                }


                // Holes are taken fresh from the design data by exact designator match, replacing
                // whatever was loaded or cleared before.
                holes = designData.Holes.Where(h => assotiatedComponentDesignator.Equals(h.AssociatedComponentDesignator)).ToList();

                CreateFootprintCutFeature(assemblyDoc, referencePlaneSelectionPath, boardOutlineDoc);
            }
        }

        private void CreateFootprintCutFeature(ModelDoc2 assemblyDoc, string referencePlaneSelectionPath, ModelDoc2 boardOutlineDoc = null)
        {
            using (new ScopesLogger(MechatronicAddin.ErrorHandlingService.Logger))
            {
                // Guards against a call made before SynchronizeHoles has found the assembly
                // component.
                if (assotiatedComponent == null)
                {
                    return;
                }

                var cut = CreateReferencedSketch(assemblyDoc, referencePlaneSelectionPath);

                // The sketch is cast to its feature to get its name, which the cut uses as its
                // profile.
                var profileName = ((Feature)cut)?.Name;
                cutFeature = (Feature)SwFromPcbImporter.MakeExtrudedCutThroughAll(boardOutlineDoc, profileName);

                if (cutFeature == null)
                {
                    throw new InformationMessageException("Could not create ExtrudedCut for " + assotiatedComponent.Name + ".");
                }

                // For example, designator U1 gives a cut named "U1-Holes".
                cutFeature.Name = assotiatedComponentDesignator + "-Holes";

                // Sketch ids must be filled in before saving, so the stored info can later be
                // matched back to sketch holes by the rebuilding constructor.
                FillHoleIds(cut);

                var cutSketch = ((Feature)cutFeature).GetSketchSubFeature();

                holesInfo.Add(holes);
                holesInfo.Save(cutSketch, boardOutlineDoc);
            }
        }

        private void DeleteFootprintCuFeature(ModelDoc2 modelDoc, string boardPartSelectionPath)
        {
            using (new ScopesLogger(MechatronicAddin.ErrorHandlingService.Logger))
            {
                if (cutFeature != null)
                {
                    modelDoc.ClearSelection2(true);
                    // The cut is selected as "Name@path" within the board part.
                    string cutFeaturePath = cutFeature.Name + "@" + boardPartSelectionPath;
                    modelDoc.Extension.SelectByID2(cutFeaturePath, "BODYFEATURE", 0, 0, 0, false, 0, null, 0);
                    modelDoc.Extension.DeleteSelection2(3);

                    cutFeature = null;
                    // The sketch reference is dropped along with the cut, so the standalone sketch
                    // deletion below runs only when there was no cut.
                    sketchFeature = null;
                }

                if (sketchFeature != null)
                {
                    modelDoc.ClearSelection2(true);
                    string sketchPath = sketchFeature.Name + "@" + boardPartSelectionPath;
                    modelDoc.Extension.SelectByID2(sketchPath, "SKETCH", 0, 0, 0, false, 0, null, 0);
                    modelDoc.EditDelete();

                    sketchFeature = null;
                }

                // The cached holes and stored info are cleared in both branches, so a later create
                // starts empty.
                holes.Clear();
                holesInfo.RemoveAll();
            }
        }

        private Sketch CreateReferencedSketch(ModelDoc2 assemblyDoc, string referencePlaneSelectionPath)
        {
            assemblyDoc.ClearSelection2(true);
            // The reference plane must be selected before InsertSketch so that the new sketch is
            // placed on it.
            assemblyDoc.Extension.SelectByID2(referencePlaneSelectionPath, "PLANE", 0, 0, 0, true, 0, null, 0);

            SketchManager swSketchManager = assemblyDoc.SketchManager;
            // The first InsertSketch opens a sketch, and the second one below closes it.
            // ActiveSketch is read between them while the new sketch is still open.
            swSketchManager.InsertSketch(true);
            Sketch newSketch = swSketchManager.ActiveSketch;

            // Converting edges happens only if the component's Footprint sketch could be selected;
            // otherwise the new sketch stays empty.
            if (SelectFootprintReferenceSketch(assemblyDoc))
            {
                swSketchManager.SketchUseEdge2(true);
            }

            swSketchManager.InsertSketch(true);

            return newSketch;
        }

        private void FillHoleIds(Sketch sketch)
        {
            var refHoles = SwShapeFactory.GetReferencedSketchHoles(sketch);
            foreach (var hole in holes)
            {
                // A design hole matches a sketch hole of the same type lying within 10 units on
                // both axes. For example, (100, 50) matches (105, 48) but not (112, 50). Matched
                // sketch holes are removed so that each one is used at most once.
                var refHole = refHoles.FirstOrDefault(h =>
                  h.HoleType == hole.HoleType && Math.Abs(h.Location.X - hole.Location.X) < 10 &&
                  Math.Abs(h.Location.Y - hole.Location.Y) < 10);
                if (refHole != null)
                {
                    hole.MultiHoleSketchId = refHole.MultiHoleSketchId;
                    refHoles.Remove(refHole);
                }
            }
        }

        private bool SelectFootprintReferenceSketch(ModelDoc2 assemblyDoc)
        {
            // For component "U1-1" in an assembly titled "Board.SLDASM", this builds
            // "Footprint@U1-1@Board".
            var componentName = assotiatedComponent.Name + "@" + Path.GetFileNameWithoutExtension(assemblyDoc.GetTitle());
            var footprintPathInAssembly = $"Footprint@{componentName}";
            assemblyDoc.ClearSelection2(true);
            return assemblyDoc.Extension.SelectByID2(footprintPathInAssembly, "SKETCH", 0, 0, 0, true, 0, null, 0);
        }


        public void ExecuteRemoving(ModelDoc2 activeDoc, string editingPartSelectionPath)
        {
        }

        public void Delete(ModelDoc2 activeDoc, string editingPartSelectionPath)
        {
            // Only a footprint with a cut is removed; a standalone sketch without a cut is left in
            // place here.
            if (cutFeature != null)
            {
                DeleteFootprintCuFeature(activeDoc, editingPartSelectionPath);
            }
        }

        public bool IsContains(string designator)
        {
            // The hole designator is first mapped to its owning component's designator, and only
            // holes of this footprint's component can match.
            var associatedComponentDesignator = SwMultiHoleInfo.AssociatedComponentDesignator(designator);
            if (string.IsNullOrEmpty(associatedComponentDesignator))
            {
                return false;
            }

            if (!associatedComponentDesignator.Equals(assotiatedComponentDesignator))
            {
                return false;
            }

            var componentHole = holes.FirstOrDefault(h => h.Designator == designator);

            return componentHole != null;
        }

        public bool IsContainsComponentHoles(string componentDesignator)
        {
            // Plain ordinal comparison with the owning component's designator.
            return componentDesignator.Equals(assotiatedComponentDesignator);
        }

        public IEnumerable<BoardCutout> RetrieveCutouts()
        {
            // Footprints here carry holes only, never cutouts.
            return Enumerable.Empty<BoardCutout>();
        }

        public IEnumerable<BoardHole> RetrieveHoles()
        {
            // Returns the live list, so callers see later changes to it.
            return holes;
        }

        public void UpdateComponentHolesPositions(string designator, ModelDoc2 assembly, string selectionPath, SwComponent2DTransform oldTransform2d, SwComponent2DTransform newTransform2d)
        {
        }

        public void ExecuteSuppress()
        {
        }

        public void ExecuteUnSuppress()
        {
        }

        public void DeleteFeature()
        {
        }
    }
}
