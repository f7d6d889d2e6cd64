/*
 * Deletes the harness sketch segments used by wires and cables that are being removed, and keeps
 * any segment that a remaining wire or cable core still runs through. It enters harness editing
 * and then route editing, opens the harness sketch, rebuilds, and refreshes the sketch segment
 * map. It then sorts route segment IDs from the route's wires and cable cores into a delete set
 * and a keep set, and subtracts the keep set from the delete set. If IDs remain, it reselects and
 * reopens the sketch, selects the matching segments, deletes them in one action, rebuilds and
 * refreshes the map again. Once route editing has begun, the finally block exits it and returns to
 * assembly editing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Contracts.Assemblies;
using Melnotro.Designer.Mechatronic.Contracts.Design.Harness;
using Melnotro.Designer.Mechatronic.Contracts.Harness;
using Melnotro.Designer.Mechatronic.Contracts.Spatial;
using Melnotro.Designer.Mechatronic.Contracts.Utilities;
using Melnotro.Designer.Mechatronic.Core;
using Melnotro.Designer.Mechatronic.Plugin.Common;
using Assembly = Melnotro.Designer.Mechatronic.Contracts.Assemblies.Assembly;
using Point = Melnotro.Designer.Mechatronic.Contracts.Spatial.Point;
using Thread = System.Threading.Thread;

namespace Melnotro.Designer.Mechatronic.SWAddIn.Design.Harness
{
    public partial class HarnessDesignService : IHarnessDesignService, IApplicationSpecific
    {
        private void RemoveCablesAndWiresSegmentsFromSketch(IEnumerable<Cable> cablesToRemove, IEnumerable<Wire> wiresToRemove)
        {
            using ( var logger = new ScopesLogger(MechatronicAddin.ErrorHandlingService, true) )
            {
                SolidWorks.Interop.sldworks.AssemblyDoc assemblyDoc = this.GetAssemblyDocForSketchOperations();
                SolidWorks.Interop.sldworks.ModelDoc2 rootModelDoc = (SolidWorks.Interop.sldworks.ModelDoc2)assemblyDoc;

                // Harness editing is entered before the route manager is fetched and route editing
                // begins, and the finally block undoes both steps in reverse order.
                this.EditHarness();

                var routeManager = this.GetRouteManager();

                routeManager.EditRoute();

                // The try starts only after EditRoute, so ExitRoute also runs on the early return
                // below or on an exception.
                try
                {
                    SolidWorks.Interop.sldworks.ISketch harnessSketch = this.EditSketch();

                    var route = routeManager.GetElectricalRoute();

                    // Forcing a rebuild before RebuildSketchSegmentsMap means the map is built
                    // from the current state of the sketch.
                    context.Assembly.ForceRebuild();
                    this.RebuildSketchSegmentsMap(harnessSketch, route);

                    // One segment can land in both sets when a deleted wire and a kept wire share
                    // it; the keep set wins later. For example, deleted W1 on {3,4} and kept W2 on
                    // {4,5} leave only 3 to delete.
                    HashSet<int> segmentIDsToDelete = new HashSet<int>();
                    HashSet<int> segmentIDsToSave = new HashSet<int>();

                    dynamic wires = route.GetWires();

                    if (wires != null)
                    {
                        foreach (dynamic wire in wires)
                        {
                            string wireName = this.GetWireProperty(wire).Name;

                            // A wire counts as deleted if its designator matches a wire to remove
                            // or any wire inside a cable to remove; the == true check treats a
                            // cable with null Wires as no match.
                            bool isDeletedWire = wiresToRemove.Any(w => w.Designator == wireName) ||
                                                 cablesToRemove.Any(c => c.Wires?.Any(w => w.Designator == wireName) == true);

                            var routeSegmentIDs = this.GetRouteSegmentIDs(wire);

                            // A wire without route segment IDs is only logged, so it adds nothing
                            // to either set.
                            if (routeSegmentIDs == null)
                            {
                                logger.Debug($"Wire '{wireName}' has no route segments");
                            }
                            else
                            {
                                foreach (int routeSegmentID in routeSegmentIDs)
                                {
                                    if (isDeletedWire)
                                    {
                                        segmentIDsToDelete.Add(routeSegmentID);
                                    }
                                    else
                                    {
                                        segmentIDsToSave.Add(routeSegmentID);
                                    }
                                }
                            }
                        }
                    }

                    dynamic cables = route.GetCables();

                    if (cables != null)
                    {
                        foreach (SolidWorks.Interop.SWRoutingLib.ICable cable in cables)
                        {
                            string cableName = cable.GetCableProperty().Name;

                            dynamic cores = cable.GetCores();

                            // A cable with null cores adds nothing to either set.
                            if (cores != null)
                            {
                                // The segments of every core of a kept cable are protected, while
                                // every core of a cable being removed sends its segments to the
                                // delete set.
                                if (!cablesToRemove.Any(c => c.Designator == cableName))
                                {
                                    foreach (var core in cores)
                                    {
                                        var routeSegmentIDs = this.GetRouteSegmentIDs(core);

                                        if (routeSegmentIDs != null)
                                        {
                                            foreach (int routeSegmentID in routeSegmentIDs)
                                            {
                                                segmentIDsToSave.Add(routeSegmentID);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    foreach (var core in cores)
                                    {
                                        string wireName = this.GetWireProperty(core).Name;
                                        var routeSegmentIDs = this.GetRouteSegmentIDs(core);

                                        if (routeSegmentIDs == null)
                                        {
                                            logger.Debug($"Wire '{wireName}' for cable '{cableName}' has no route segments");
                                        }
                                        else
                                        {
                                            foreach (int routeSegmentID in routeSegmentIDs)
                                            {
                                                segmentIDsToDelete.Add(routeSegmentID);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Subtracting the kept IDs means a segment survives if any remaining wire or
                    // core runs through it.
                    foreach (int routeSegmentIDToSave in segmentIDsToSave.Distinct().ToList())
                    {
                        segmentIDsToDelete.Remove(routeSegmentIDToSave);
                    }

                    // Returning here still passes through the finally block, so route editing is
                    // exited even when nothing is deleted.
                    if (!segmentIDsToDelete.Any())
                        return;

                    string harnessSketchName = ((SolidWorks.Interop.sldworks.Feature)harnessSketch).Name;

                    // The sketch is selected by its feature name and reopened, and harnessSketch
                    // is replaced with the sketch that EditSketch returns.
                    rootModelDoc.Extension.SelectByID2(harnessSketchName, "SKETCH", 0, 0, 0, false, 0, null, 0);
                    harnessSketch = this.EditSketch();

                    SwSketchFactory.ExecuteSketchAction(
                        () =>
                        {
                            // Clearing the selection first ensures that only the segments picked
                            // in the loop below are deleted.
                            rootModelDoc.ClearSelection2(true);

                            // ReSharper disable once CoVariantArrayConversion
                            foreach (SolidWorks.Interop.sldworks.SketchSegment segment in (object[])harnessSketch.GetSketchSegments())
                            {
                                // Each sketch segment is mapped back to its route segment ID so
                                // that it can be matched against the delete set.
                                int routeSegmentID = route.GetRouteSegmentID(segment);

                                // Line segments are never selected here, even when their ID is in
                                // the delete set.
                                if (segment.GetType() != (int)SolidWorks.Interop.swconst.swSketchSegments_e.swSketchLINE &&
                                    segmentIDsToDelete.Contains(routeSegmentID))
                                {
                                    string segmentName = segment.GetName();
                                    // The append argument is true, so each match is added to the
                                    // selection and the selected segments are deleted together.
                                    rootModelDoc.Extension.SelectByID2(segmentName, "SKETCHSEGMENT", 0, 0, 0, true, 0, null, 0);
                                }
                            }

                            // EditDelete removes everything in the current selection, and the
                            // selection is cleared afterwards so nothing stays selected.
                            rootModelDoc.EditDelete();

                            rootModelDoc.ClearSelection2(true);
                        }, harnessSketch as SolidWorks.Interop.sldworks.Sketch, rootModelDoc, false, false);

                    // Rebuilding and refreshing the map after the deletion keeps the segment map
                    // in step with the sketch that is left.
                    context.Assembly.ForceRebuild();

                    this.RebuildSketchSegmentsMap(harnessSketch, route);
                }
                finally
                {
                    // Route editing is exited before assembly editing is restored, which mirrors
                    // the order in which they were entered.
                    routeManager.ExitRoute();
                    context.Assembly.EditAssembly();
                }
            }
        }
    }
}
