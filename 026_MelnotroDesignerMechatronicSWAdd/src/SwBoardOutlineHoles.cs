/*
 * Tracks the holes and cutouts drawn in a board outline extrusion's profile sketch and keeps their
 * stored records in step with that sketch; the records live in an attribute on the sketch feature.
 * The constructor pairs each stored record with a sketch shape by entity id, drops records that
 * have no shape, and leaves shapes with no record for DesignateEntities to name and record. Edits
 * arrive through the Enqueue methods but take effect only when ExecuteRemoving or UpdateHoles
 * runs, and each of these saves the records back to the sketch feature. RetrieveHoles and
 * RetrieveCutouts turn the paired entries into board objects.
 */
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Contracts.Utilities;
using Melnotro.Designer.Mechatronic.SWAddIn.Design;
using Melnotro.Designer.Mechatronic.SWAddIn.Properties;
using SolidWorks.Interop.sldworks;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Attribute = SolidWorks.Interop.sldworks.Attribute;
using LogEntry = Melnotro.Designer.Mechatronic.Contracts.LogEntry;

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
  public class SwBoardOutlineHoles : ISwHolesObject
  {
    public const string SwFeatureName = "Extrusion";
    /// <summary>
    /// Records keyed by designator, loaded from and saved to the profile sketch feature's
    /// attribute.
    /// </summary>
    private SwMultiHoleInfo holesInfo = new SwMultiHoleInfo(false);
    /// <summary>
    /// Designator to paired record and sketch shape, filled by the constructor and
    /// DesignateEntities; the queued edits below change holesInfo and the sketch but not this map.
    /// </summary>
    private Dictionary<string, SwHole> boardHoles = new Dictionary<string, SwHole>();
    private List<BoardCutAbstruct> removeQueue = new List<BoardCutAbstruct>();
    private List<BoardHole> addHoleQueue = new List<BoardHole>();
    private List<BoardHole> moveHoleQueue = new List<BoardHole>();
    private List<BoardCutout> addCutoutQueue = new List<BoardCutout>();
    private Dictionary<BoardHole, string> uniqueIdChangedQueue = new Dictionary<BoardHole, string>();
    private Dictionary<BoardHole, string> designatorChangedQueue = new Dictionary<BoardHole, string>();
    /// <summary>
    /// Sketch shapes left without a record after the constructor's matching pass.
    /// </summary>
    private List<SwHoleGeometry> unresolvedGeometry;
    private ModelDoc2 partModelDoc;
    private Feature profileFeature;

    public SwBoardOutlineHoles(ModelDoc2 modelDoc, Feature extrusion)
    {
      this.partModelDoc = modelDoc;
      this.profileFeature = SwDocFeatures.GetSketchSubFeature(extrusion);
      Attribute specificAttribute = SwDocFeatures.GetSpecificAttribute(this.profileFeature, (Func<Attribute, bool>) null);
      // The record set is loaded only when the attribute's definition is the registered hole
      // extruded-cut definition; any other attribute leaves holesInfo as constructed.
      if (specificAttribute != null && (object) (AttributeDef) specificAttribute.GetDefinition() == (object) SwHostingService.RegisteredAttributes.HoleExtrudedCutFeatureAttributeDef.UnsafeObject)
        this.holesInfo.Load(specificAttribute);
      Sketch sketch = (Sketch) this.profileFeature.GetSpecificFeature();
      this.unresolvedGeometry = SwShapeFactory.GetBoardSketchHoles(sketch);
      List<string> missingDesignators = new List<string>();
      foreach (KeyValuePair<string, SwHoleInfo> storedHole in this.holesInfo.HolesInfo)
      {
        // A record matches a shape with the same entity id and either the same shape type or, for
        // a cutout record, any shape type; for example, a cutout record with id 7 pairs with a
        // circle whose id is 7.
        SwHoleGeometry hole = this.unresolvedGeometry.FirstOrDefault<SwHoleGeometry>(g => (g.ShapeType == storedHole.Value.HoleType || storedHole.Value.HoleType == HoleType.Cutout) && g.EntityId == storedHole.Value.Id);
        if (hole != null)
        {
          this.boardHoles.Add(storedHole.Key, new SwHole()
          {
            Designator = storedHole.Key,
            Geometry = hole,
            Info = storedHole.Value
          });
          // Removing the matched shape stops a second record from claiming it and leaves only
          // unmatched shapes in the list.
          this.unresolvedGeometry.Remove(hole);
        }
        else
          missingDesignators.Add(storedHole.Key);
      }
      // Saving happens only when stale records were dropped, so opening an outline whose records
      // all match writes nothing back.
      if (!missingDesignators.Any<string>())
        return;
      foreach (string designator in missingDesignators)
        this.holesInfo.Remove(designator);
      this.holesInfo.Save(this.profileFeature, modelDoc);
    }

    /// <summary>
    /// Enumerated lazily from the records, so it reflects later additions and removals.
    /// </summary>
    public IEnumerable<string> Designators
    {
      get
      {
        return this.holesInfo.HolesInfo.Select<KeyValuePair<string, SwHoleInfo>, string>(p => p.Key);
      }
    }

    /// <summary>
    /// Intentionally does nothing for a board outline.
    /// </summary>
    public void EnqueueCounterHolePropertiesChange(BoardHole newHole)
    {
    }

    /// <summary>
    /// The caller's set of designators in use is extended with each new name as it is made, so the
    /// next MakeNewDesignator call in the loop cannot return the same name.
    /// </summary>
    public void DesignateEntities(HashSet<string> designators)
    {
      if (!this.unresolvedGeometry.Any<SwHoleGeometry>())
        return;
      foreach (SwHoleGeometry shape in this.unresolvedGeometry)
      {
        // Shapes that RecognizeFreePad rejects are reclassified as cutouts, and that type decides
        // which kind of designator is generated.
        if (!SwHoleGeometry.RecognizeFreePad(shape))
          shape.ShapeType = HoleType.Cutout;
        string newDesignator = SwHoleCollector.MakeNewDesignator(designators, shape.ShapeType == HoleType.Cutout);
        designators.Add(newDesignator);
        // New records start unplated (IsPlated 0), which RetrieveHoles reports as IsPlated false.
        SwHoleInfo info = new SwHoleInfo()
        {
          Designator = newDesignator,
          OriginalDesignator = newDesignator,
          Id = shape.EntityId,
          HoleType = shape.ShapeType,
          IsPlated = 0
        };
        // Dictionary.Add throws if the designator is already a key.
        this.boardHoles.Add(newDesignator, new SwHole()
        {
          Designator = newDesignator,
          Geometry = shape,
          Info = info
        });
        this.holesInfo.Add(newDesignator, info);
      }
      this.holesInfo.Save(this.profileFeature, this.partModelDoc);
    }

    public bool IsContains(string designator)
    {
      return this.holesInfo.IsContains(designator);
    }

    public void EnqueueAdding(BoardHole hole)
    {
      this.addHoleQueue.Add(hole);
    }

    public void EnqueueAdding(BoardCutout cutout)
    {
      this.addCutoutQueue.Add(cutout);
    }

    public void EnqueueMoving(BoardHole hole)
    {
      this.moveHoleQueue.Add(hole);
    }

    public void EnqueueRemoving(BoardCutAbstruct hole)
    {
      this.removeQueue.Add(hole);
    }

    public void EnqueueUniqueIdChanged(BoardHole hole, string uniqueID)
    {
      // Dictionary.Add throws if the same hole is queued twice before UpdateHoles drains the
      // queue.
      this.uniqueIdChangedQueue.Add(hole, uniqueID);
    }

    public void EnqueueHoleDesignatorChanged(BoardHole hole, string newHoleDesignator)
    {
      this.designatorChangedQueue.Add(hole, newHoleDesignator);
    }

    public void ExecuteRemoving(ModelDoc2 activeDoc, string editingPartSelectionPath)
    {
      if (!this.removeQueue.Any<BoardCutAbstruct>() || this.profileFeature == null)
        return;
      // Records are looked up before they are removed, because afterwards GetInfo could no longer
      // find them; holes with no record are skipped for the sketch deletion.
      List<SwHoleInfo> removedRecords = this.removeQueue.Select<BoardCutAbstruct, SwHoleInfo>(h => this.holesInfo.GetInfo(h.Designator, h.UniqueID)).Where<SwHoleInfo>(i => i != null).ToList<SwHoleInfo>();
      foreach (BoardCutAbstruct boardCutAbstruct in this.removeQueue)
        this.holesInfo.Remove(boardCutAbstruct);
      // The feature name is qualified with "@" and the selection path so the sketch can be found
      // inside the active document.
      string featureEntityName = this.profileFeature.Name + "@" + editingPartSelectionPath;
      SwMultiHoleSketch.RemoveHolesFromMultiholeSketch(activeDoc, removedRecords, featureEntityName);
      this.holesInfo.Save(this.profileFeature, this.partModelDoc);
      // When the queue is empty or there is no profile feature, the method returns early and the
      // queue is kept.
      this.removeQueue.Clear();
    }

    public void UpdateHoles(string editingPartSelectionPath, ComplexShape boardOutlineShape, IBoardGeometryService boardGeometryService, List<string> outOfBoardHolesIds, bool isRF20, bool activatePart = true, AssemblyDoc assemblyDoc = null, Dictionary<string, GeometricShape> sketchesData = null, string selectionPath = "")
    {
      // Steps run in a fixed order: moves, then additions, unique id changes and designator
      // changes, followed by one save if any records changed.
      using (new ScopesLogger(MechatronicAddin.ErrorHandlingService.Logger, false))
      {
        // Without a profile feature there is no sketch to edit, so pending moves, additions and
        // designator changes are discarded.
        if (this.profileFeature == null)
        {
          this.addHoleQueue.Clear();
          this.addCutoutQueue.Clear();
          this.moveHoleQueue.Clear();
          this.designatorChangedQueue.Clear();
        }
        else
        {
          string featureEntityName = this.profileFeature.Name + "@" + editingPartSelectionPath;
          bool recordsChanged = false;
          // Moves change only sketch geometry and do not set recordsChanged, so a call with only
          // moves saves nothing.
          if (this.moveHoleQueue.Any<BoardHole>())
          {
            // Moves are applied in the assembly document when one is given, otherwise in the part.
            ModelDoc2 modelDoc = assemblyDoc != null ? assemblyDoc as ModelDoc2 : this.partModelDoc;
            SwMultiHoleSketch.MoveHoles(this.moveHoleQueue, modelDoc, featureEntityName);
            this.moveHoleQueue.Clear();
          }
          if (this.addHoleQueue.Any<BoardHole>() || this.addCutoutQueue.Any<BoardCutout>())
          {
            bool is_fixed_micro_segments = false;
            // AddSketchHoles sets the flag when it had to fix micro segments; the warning then
            // names the sketch active at that moment.
            SwSketchFactory.AddSketchHoles(featureEntityName, this.partModelDoc, this.addHoleQueue, this.addCutoutQueue, ref is_fixed_micro_segments);
            if (is_fixed_micro_segments)
            {
              Feature sketchFeature = (Feature) this.partModelDoc.GetActiveSketch2();
              string actualSketchName = sketchFeature != null ? sketchFeature.Name : null;
              MechatronicAddin.ErrorHandlingService.LogWarning(string.Format(LocalizedStrings.MessageMicroSegmentsFixed, actualSketchName), LogEntry.LogType.Warning, null, null, null);
            }
            // Records are added only after the sketch holes are drawn.
            this.holesInfo.Add((IEnumerable<BoardHole>) this.addHoleQueue);
            this.holesInfo.Add((IEnumerable<BoardCutout>) this.addCutoutQueue);
            recordsChanged = true;
            this.addHoleQueue.Clear();
            this.addCutoutQueue.Clear();
          }
          if (this.uniqueIdChangedQueue.Any<KeyValuePair<BoardHole, string>>())
          {
            foreach (KeyValuePair<BoardHole, string> uniqueIdChange in this.uniqueIdChangedQueue)
            {
              SwHoleInfo info = this.holesInfo.GetInfo(uniqueIdChange.Key.Designator, uniqueIdChange.Key.UniqueID);
              if (info != null)
              {
                info.UniqueID = uniqueIdChange.Value;
                // A unique id change also resets OriginalDesignator to the current designator.
                info.OriginalDesignator = info.Designator;
              }
            }
            recordsChanged = true;
            this.uniqueIdChangedQueue.Clear();
          }
          if (this.designatorChangedQueue.Any<KeyValuePair<BoardHole, string>>())
          {
            foreach (KeyValuePair<BoardHole, string> designatorChange in this.designatorChangedQueue)
            {
              SwHoleInfo info = this.holesInfo.GetInfo(designatorChange.Key.Designator, designatorChange.Key.UniqueID);
              if (info != null)
              {
                // A designator change sets both the current and the original designator to the new
                // name.
                info.OriginalDesignator = designatorChange.Value;
                info.Designator = designatorChange.Value;
              }
            }
            recordsChanged = true;
            this.designatorChangedQueue.Clear();
          }
          // Records are saved only when at least one record step ran.
          if (!recordsChanged)
            return;
          this.holesInfo.Save(this.profileFeature, this.partModelDoc);
        }
      }
    }

    public IEnumerable<BoardCutout> RetrieveCutouts()
    {
      // Entries typed as cutouts, or whose IsBoardCutout returns true, are reported as cutouts.
      foreach (SwHole swHole in this.boardHoles.Values.Where<SwHole>(h => h.Info.HoleType == HoleType.Cutout || h.IsBoardCutout()))
      {
        GeometricShape geometricShape = swHole.Geometry.Shape;
        if (swHole.Geometry.Shape.ShapeType == GeometricShapeType.Circle)
        {
          // A circle is replaced by a complex shape built from the arcs ConvertCircleIntoTwoArcs
          // returns.
          List<ArcShape> arcShapeList = ShapeUtils.ConvertCircleIntoTwoArcs((CircleShape) swHole.Geometry.Shape, 0.0, 180.0, true);
          geometricShape = new ComplexShape()
          {
            Shapes = Enumerable.Cast<GeometricShape>(arcShapeList).ToArray<GeometricShape>()
          };
        }
        BoardCutout boardCutout = new BoardCutout()
        {
          Designator = swHole.Designator,
          Shape = geometricShape
        };
        // The location stays default because the outline shape carries the position.
        boardCutout.Location = default(BoardPoint);
        yield return boardCutout;
      }
    }

    public IEnumerable<BoardHole> RetrieveHoles()
    {
      // Every entry not typed as cutout is reported as a hole, so an entry that IsBoardCutout
      // accepts but that is not typed as a cutout appears in both retrievals.
      foreach (SwHole swHole in this.boardHoles.Values.Where<SwHole>(h => h.Info.HoleType != HoleType.Cutout))
      {
        BoardHole boardHole = new BoardHole()
        {
          MultiHoleSketchId = swHole.Info.Id,
          Designator = swHole.Designator,
          AssociatedComponentDesignator = SwMultiHoleInfo.AssociatedComponentDesignator(swHole.Info.ActualDesignator),
          IsPlated = swHole.Info.IsPlated == 1,
          HoleType = swHole.Info.HoleType,
          OriginalDesignator = swHole.Info.OriginalDesignator,
          UniqueID = swHole.Info.UniqueID
        };
        // Position and size are copied from the sketch shape into the board hole.
        swHole.Geometry.UpdateBoardHole(boardHole);
        yield return boardHole;
      }
    }

    /// <summary>
    /// Component holes are not tracked by the board outline, so this always returns false.
    /// </summary>
    public bool IsContainsComponentHoles(string componentDesignator)
    {
      return false;
    }

    /// <summary>
    /// Component moves do not affect outline holes, so this does nothing.
    /// </summary>
    public void UpdateComponentHolesPositions(string designator, ModelDoc2 assembly, string selectionPath, SwComponent2DTransform oldTransform2d, SwComponent2DTransform newTransform2d)
    {
    }

    /// <summary>
    /// Suppressing, unsuppressing and deleting the feature are no-ops for the board outline.
    /// </summary>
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
