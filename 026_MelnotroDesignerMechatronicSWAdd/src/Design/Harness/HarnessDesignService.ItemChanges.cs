/*
 * Applies a flat list of design change items to the harness, one object kind and change kind at a
 * time. Connectors, wires, cables and connection points are filtered by ObjectType and ChangeType,
 * read from OldObject for deletions and from NewObject for additions, and passed in batches to
 * helpers such as RemoveConnectors, AddWiresToLibrary or UpdateCableProperties. Each Apply method
 * advances the optional progress data after every phase, whether or not anything matched, so each
 * method adds a fixed number of steps. The connection point methods also keep a caller-supplied
 * list in line with the changes. RemoveSegmentsFromSketch enters harness, route and sketch
 * editing, deletes named sketch segments through the document selection, and rebuilds.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Contracts.Design.Harness;
using Melnotro.Designer.Mechatronic.Contracts.Harness;
using Melnotro.Designer.Mechatronic.Contracts.Utilities;
using SolidWorks.Interop.swconst;
using sldWorks = SolidWorks.Interop.sldworks.SldWorks;
using AssemblyDoc = SolidWorks.Interop.sldworks.AssemblyDoc;
using ModelDoc2 = SolidWorks.Interop.sldworks.ModelDoc2;

namespace Melnotro.Designer.Mechatronic.SWAddIn.Design.Harness
{
    public partial class HarnessDesignService : IHarnessDesignService, IApplicationSpecific
    {
        /// <summary>
        /// Shared harness context; its Assembly is read by the connection point methods and by
        /// RemoveSegmentsFromSketch to rebuild and to return to assembly editing, so it must be set
        /// before those run.
        /// </summary>
        private HarnessContext context;

        /// <summary>
        /// Old and new connectors are passed as two parallel sequences projected from the same
        /// filtered query, so the i-th old item and the i-th new item come from the same change; an
        /// `as` cast yields null where the stored object is not a Connector.
        /// </summary>
        private void ApplyPropertyChangesForConnectors(IEnumerable<DesignChangeItem> changesFlat,
                                                UiProgressData progressData = null)
        {
            // Modified.
            var modifiedPointChanges = changesFlat.Where(c => c.ObjectType == DataChangeObjectType.Connector
                                                && c.ChangeType == DataChangeType.Modified);
            if (modifiedPointChanges.Any())
            {
                UpdateConnectorProperties(modifiedPointChanges.Select(c => c.OldObject as Connector),
                                          modifiedPointChanges.Select(c => c.NewObject as Connector));
            }

            // Progress moves on even when no connector was modified, so the step count stays the
            // same.
            progressData?.IncProgress();
        }

        /// <summary>
        /// Deleted connectors are taken from OldObject, the state before the change, and
        /// materialized once before being removed in one batch.
        /// </summary>
        private void ApplyRemoveChangesForConnectors(IEnumerable<DesignChangeItem> changesFlat,
                                                     UiProgressData progressData = null)
        {
            var removePointChanges = changesFlat.Where(c => c.ObjectType == DataChangeObjectType.Connector
                                               && c.ChangeType == DataChangeType.Deleted)
                                                .Select(c => c.OldObject as Connector)
                                                .ToList();
            if (removePointChanges.Any())
            {
                RemoveConnectors(removePointChanges);
            }

            progressData?.IncProgress();
        }

        /// <summary>
        /// Removes deleted wires, then deleted cables, from the library, and then their spline
        /// segments from the sketch; progress advances three times.
        /// </summary>
        private void ApplyRemoveChangesForCablesAndWires(IEnumerable<DesignChangeItem> changesFlat,
                                                         UiProgressData progressData = null)
        {
            var removeWireChanges = changesFlat.Where(c => c.ObjectType == DataChangeObjectType.Wire
                                                     && c.ChangeType == DataChangeType.Deleted)
                                               .Select(c => c.OldObject as Wire)
                                               .ToList();

            // The flags let the sketch step run when either list has items; that step then gets
            // both lists, one of which may be empty.
            var hasWires = removeWireChanges.Any();
            if (hasWires)
            {
                RemoveWiresFromLibrary(removeWireChanges);
            }

            progressData?.IncProgress();

            var removeCableChanges = changesFlat.Where(c => c.ObjectType == DataChangeObjectType.Cable
                                                 && c.ChangeType == DataChangeType.Deleted)
                                                .Select(c => c.OldObject as Cable)
                                                .ToList();

            var hasCables = removeCableChanges.Any();
            if (hasCables)
            {
                RemoveCablesFromLibrary(removeCableChanges);
            }

            progressData?.IncProgress();

            // Sketch cleanup runs only after both library removals have finished.
            if (hasCables || hasWires)
            {
                // Удалить элементы сплайнов из скетчей.
                RemoveCablesAndWiresSegmentsFromSketch(removeCableChanges, removeWireChanges);
            }

            progressData?.IncProgress();
        }

        /// <summary>
        /// Wire additions are split by AssociatedComponentDesignator: a null or empty designator
        /// means a standalone wire, anything else an internal wire of the cable with that
        /// designator. Cables are added in the step before those internal wires, so a cable added
        /// in the same batch is handled before its wires.
        /// </summary>
        private void ApplyAddChangesForCablesAndWires(
            IEnumerable<DesignChangeItem> changesFlat,
            UiProgressData progressData = null)
        {
            // A lazy query, filtered twice below, so it is enumerated once for each filter.
            var added = changesFlat.Where(c => c.ObjectType == DataChangeObjectType.Wire && c.ChangeType == DataChangeType.Added);

            // Добавляем провода в проект.
            var addedWireChanges = added.Where(x => string.IsNullOrEmpty(x.AssociatedComponentDesignator))
                                        .Select(c => c.NewObject as Wire)
                                        .ToList();
            if (addedWireChanges.Any())
            {
                AddWiresToLibrary(addedWireChanges);
            }

            progressData?.IncProgress();

            // Добавляем кабели в проект.
            var addedCableChanges = changesFlat.Where(c => c.ObjectType == DataChangeObjectType.Cable && c.ChangeType == DataChangeType.Added)
                                               .Select(c => c.NewObject as Cable)
                                               .ToList();
            if (addedCableChanges.Any())
            {
                AddCablesToLibrary(addedCableChanges);
            }

            progressData?.IncProgress();

            // Only added wires whose designator is non-empty; each is added on its own together
            // with its cable designator.
            var addedCableWireChanges = added.Where(x => !string.IsNullOrEmpty(x.AssociatedComponentDesignator))
                                             .ToList();

            // Добавляем внутренние провода кабелей.
            if (addedCableWireChanges.Any())
            {
                foreach (var addedCableWire in addedCableWireChanges)
                {
                    var wire = addedCableWire.NewObject as Wire;
                    var cableDesignator = addedCableWire.AssociatedComponentDesignator;

                    AddCableWire(cableDesignator, wire);
                }
            }

            progressData?.IncProgress();
        }

        /// <summary>
        /// Old and new lists are materialized from the same filtered query, so they pair by index
        /// with one entry per Modified change; cables are updated before wires.
        /// </summary>
        private void ApplyPropertiesChangesForCablesAndWires(IEnumerable<DesignChangeItem> changesFlat,
                                                             UiProgressData progressData = null)
        {
            // Кабели.
            var modifiedCableChanges = changesFlat.Where(c => c.ObjectType == DataChangeObjectType.Cable
                                                 && c.ChangeType == DataChangeType.Modified);
            if (modifiedCableChanges.Any())
            {
                var oldCables = modifiedCableChanges.Select(c => c.OldObject as Cable).ToList();
                var newCables = modifiedCableChanges.Select(c => c.NewObject as Cable).ToList();
                UpdateCableProperties(oldCables, newCables);
            }

            progressData?.IncProgress();

            // Провода.
            var modifiedWireChanges = changesFlat.Where(c => c.ObjectType == DataChangeObjectType.Wire
                                                     && c.ChangeType == DataChangeType.Modified);
            if (modifiedWireChanges.Any())
            {
                var oldWires = modifiedWireChanges.Select(c => c.OldObject as Wire).ToList();
                var newWires = modifiedWireChanges.Select(c => c.NewObject as Wire).ToList();
                UpdateWireProperties(oldWires, newWires);
            }

            progressData?.IncProgress();
        }

        /// <summary>
        /// Only added connection points whose components all appear among Socket or Pin connector
        /// designators in the incoming data are built in the model; every added point is still
        /// appended to the caller's list when it is given.
        /// </summary>
        private void ApplyAddChangesForConnectionPoints(IEnumerable<DesignChangeItem> connectionPointChanges,
                                                        List<ConnectionPoint> connectionPoints,
                                                        IHarnessDesign incomingData,
                                                        UiProgressData progressData = null)
        {
            var harnessAssemblyDoc = context.Assembly;
            // The cast to DesignatedObject throws if a Socket or Pin connector is not one.
            var spliceIds = incomingData.Connectors.Where(c => c.Type == ConnectorType.Socket
                                                            || c.Type == ConnectorType.Pin)
                                                   .Select(c => ((DesignatedObject)c).Designator)
                                                   .ToList();

            var addedConnectionPoints = connectionPointChanges.Where(c => c.ChangeType == DataChangeType.Added)
                                                              .Select(c => c.NewObject as ConnectionPoint);
            if (addedConnectionPoints.Any())
            {
                // Keeps a point when none of its components is missing from spliceIds; a point
                // with no components passes as well. Example: components A and B with only A in
                // spliceIds gives B missing, so the point is skipped here.
                var pointsToAdd = addedConnectionPoints.Where(cp => !cp.Components.Any(c => !spliceIds.Contains(c)))
                                                       .ToList();
                if (pointsToAdd.Any())
                {
                    AddConnectionPoints(pointsToAdd);
                }

                if (connectionPoints != null)
                {
                    // Adds all added points, including those skipped above; this enumerates the
                    // lazy query again.
                    connectionPoints.AddRange(addedConnectionPoints);
                }
            }

            progressData?.IncProgress();
        }

        /// <summary>
        /// Only deleted points that have at least one component are removed from the model, but
        /// every deleted point is dropped from the caller's list.
        /// </summary>
        private void ApplyRemoveChangesForConnectionPoints(IEnumerable<DesignChangeItem> connectionPointChanges,
                                                           List<ConnectionPoint> connectionPoints,
                                                           UiProgressData progressData = null)
        {
            var harnessAssemblyDoc = context.Assembly;
            var connectionPointsToRemove = connectionPointChanges.Where(c => c.ChangeType == DataChangeType.Deleted)
                                                                 .Select(c => c.OldObject as ConnectionPoint)
                                                                 .ToList();
            if (connectionPointsToRemove.Any())
            {
                var pointsToRemove = connectionPointsToRemove.Where(cp => cp.Components.Any())
                                                             .ToList();
                if (pointsToRemove.Any())
                {
                    RemoveConnectionPoints(pointsToRemove);
                }

                if (connectionPoints != null)
                {
                    // Matching uses Contains, so ConnectionPoint equality decides which entries
                    // go. The matches are copied with ToList first, so removing them from the list
                    // does not disturb the enumeration.
                    var pointsToRemoveFromList = connectionPoints.Where(cp => connectionPointsToRemove.Contains(cp)).ToList();
                    foreach (var p in pointsToRemoveFromList)
                    {
                        connectionPoints.Remove(p);
                    }
                }
            }

            progressData?.IncProgress();
        }

        private void RemoveSegmentsFromSketch(HashSet<string> segmentNamesToDelete)
        {
            using (new ScopesLogger(MechatronicAddin.ErrorHandlingService, true))
            {
                var rootDoc = GetAssemblyDocForSketchOperations();
                ModelDoc2 rootModelDoc = (ModelDoc2)rootDoc;
                // Harness editing is entered before route editing, and the route manager is
                // fetched after that.
                EditHarness();

                var routeManager = GetRouteManager();
                routeManager.EditRoute();

                // The try starts after EditRoute, so ExitRoute in finally runs only once route
                // editing has been entered.
                try
                {
                    var harnessSketch = EditSketch();

                    var route = routeManager.GetElectricalRoute();

                    // The sketch feature is selected by name with append set to false, which
                    // replaces any selection, and EditSketch is called again; the sketch it
                    // returns is the one used below.
                    var name = ((SolidWorks.Interop.sldworks.Feature)harnessSketch).Name;
                    rootModelDoc.Extension.SelectByID2(name, "SKETCH",
                                                   0, 0, 0,
                                                   false, 0, null, 0);
                    harnessSketch = EditSketch();

                    SwSketchFactory.ExecuteSketchAction(() =>
                                                        {
                                                            // The selection is cleared first, so that EditDelete
                                                            // removes only the segments selected in this loop.
                                                            rootModelDoc.ClearSelection2(true);

                                                            foreach (SolidWorks.Interop.sldworks.SketchSegment sketchSegment in
                                                                (object[])harnessSketch.GetSketchSegments())
                                                            {
                                                                var sketchSegmentName = sketchSegment.GetName();
                                                                // Segments are matched by exact name against the
                                                                // set; names in the set that are not in this sketch
                                                                // are ignored.
                                                                if (segmentNamesToDelete
                                                                    .Contains(sketchSegmentName))
                                                                {
                                                                    // The append argument is true, so each matching
                                                                    // segment is added to one selection instead of
                                                                    // replacing it.
                                                                    rootModelDoc
                                                                        .Extension.SelectByID2(
                                                                          sketchSegmentName,
                                                                          "SKETCHSEGMENT",
                                                                          0, 0, 0,
                                                                          true, 0, null, 0);
                                                                }
                                                            }

                                                            // Deletes every selected segment in one call, and
                                                            // then the selection is cleared again.
                                                            rootModelDoc.EditDelete();
                                                            rootModelDoc.ClearSelection2(true);
                                                        },
                                        harnessSketch as SolidWorks.Interop.sldworks.Sketch, rootModelDoc,
                                        false, false);

                    // The rebuild comes before the segment map is rebuilt, so the map is built
                    // from the sketch after the deletion; the route was obtained before the
                    // deletion.
                    context.Assembly.ForceRebuild();
                    RebuildSketchSegmentsMap(harnessSketch, route);
                }
                finally
                {
                    // Leaves route editing and returns to assembly editing even if anything in the
                    // try block throws.
                    routeManager.ExitRoute();
                    context.Assembly.EditAssembly();
                }
            }
        }
    }
}
