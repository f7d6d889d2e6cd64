/*
 * Finds wires and cables whose routed shape has to change after a harness design update, and
 * queues them for rerouting by adding Removed/Added change pairs to the shared change list.
 * Candidate ids come from three sources: removed connection points (looked up in the current
 * design's bundle segments), added connection points (looked up in the new design), and the
 * affected children of modified changes. Each candidate is then checked against the SolidWorks
 * electrical route while the harness sketch is open for editing, and assembly editing is restored
 * afterwards. The partial class also loads the routing add-in and checks that routing is
 * available, throwing InformationMessageException when either fails.
 */
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Contracts.Design;
using Melnotro.Designer.Mechatronic.Contracts.Design.Harness;
using Melnotro.Designer.Mechatronic.Contracts.Harness;
using Newtonsoft.Json;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using SolidWorks.Interop.SWRoutingLib;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace Melnotro.Designer.Mechatronic.SWAddIn.Design.Harness
{
    public partial class HarnessDesignService : IHarnessDesignService, IApplicationSpecific
    {
        /// <summary>
        /// Appends to allchanges in place. cidsOfShapesChanged holds the cids of parent objects
        /// whose shape already changed, and it limits which connection points count as triggers.
        /// </summary>
        private void DetectCableWireShapeChangeBasedOnConnectionPointAndBundleSegmentsChanges(IHarnessDesign currentdesign, IHarnessDesign newdesign, List<DesignChangeItem> allchanges, IEnumerable<string> cidsOfShapesChanged)
        {
            // Splice ids come from the new design and take part only in the second half of the
            // connection point filter below.
            var spliceIds = (from splice
                             in newdesign.Connectors.Where(x => x.ConnectorType == ConnectorEnum.Splice)
                             select splice.Id).ToList();

            var removedConnectionPoints =
                    from change
                    in allchanges.Where(x => x.ChangeType == DataChangeType.Removed &&
                         x.ObjectType == DataChangeObjectType.ConnectionPoint)
                    select (ConnectionPoint)change.OldObject;
            var cidsToSearchCables = new List<string>();
            var cidsToSearchBundleSegments = new List<string>();
            // A point is kept when its parent's shape is unchanged; otherwise it is kept only if
            // its parent is not a Connector or it is a Pin, and it is not a splice. For example, a
            // non-Pin point on a Connector whose cid is in cidsOfShapesChanged is skipped.
            foreach (var removedcp in removedConnectionPoints.Where(cp => !cidsOfShapesChanged.Contains(cp.ParentICOpenCore.Cid) || ((!(cp.ParentICOpenCore is Connector) || cp.Type == ConnectionPointType.Pin) && !spliceIds.Contains(cp.Id))))
            {
                // Removed points no longer exist in the new design, so they are matched against
                // the current design's bundle segments. Segment Cids feed the cable list and
                // ComponentCids feed the wire list.
                var bsfounds = currentdesign.BundleSegments.Where(x => x.ConnectionPoints.Contains(removedcp)).Distinct();
                cidsToSearchBundleSegments.AddRange(bsfounds.SelectMany(x => x.Cids));
                cidsToSearchCables.AddRange(bsfounds.SelectMany(x => x.ComponentCids));
            }
            var addedConnectionPoints =
                    from change
                    in allchanges.Where(x => x.ChangeType == DataChangeType.Added &&
                         x.ObjectType == DataChangeObjectType.ConnectionPoint)
                    select (ConnectionPoint)change.NewObject;
            //add additional check to filter out cps of particular connectors
            foreach (var addedcp in addedConnectionPoints.Where(cp => !cidsOfShapesChanged.Contains(cp.ParentICOpenCore.Cid) || ((!(cp.ParentICOpenCore is Connector) || cp.Type == ConnectionPointType.Pin) && !spliceIds.Contains(cp.Id))))
            {
                // Added points are matched against the new design, which is where their segments
                // are found.
                var bsfounds = newdesign.BundleSegments.Where(x => x.ConnectionPoints.Contains(addedcp)).Distinct();
                cidsToSearchBundleSegments.AddRange(bsfounds.SelectMany(x => x.Cids));
                cidsToSearchCables.AddRange(bsfounds.SelectMany(x => x.ComponentCids));
            }

            foreach (var change in allchanges.Where(x => x.ChangeType == DataChangeType.Modified))
            {
                if (change.AffectedChildren?.Any() == true)
                {
                    // Wires under a modified object become reroute candidates directly.
                    cidsToSearchCables.AddRange(change.AffectedChildren.OfType<Wire>().Select(x => x.Cid));
                    var unaffectedcables = change.AffectedChildren.OfType<Cable>();
                    // Cables go into the list that is later resolved with GetCableById, even
                    // though that list is named for bundle segments.
                    cidsToSearchBundleSegments.AddRange(unaffectedcables.Select(x => x.Cid));
                    //unaffected cables can have reroutable wires too
                    cidsToSearchCables.AddRange(unaffectedcables.SelectMany(x => x.Wires).Select(x => x.Cid));
                }
            }

            // Designators are captured before any pairs are added below, so an id that already has
            // a change of its own is skipped rather than queued twice.
            var changeditems = allchanges.Where(x => x.ChangeType != DataChangeType.Unchanged).Select(x => x.ObjectDesignator).ToList();
            cidsToSearchCables = cidsToSearchCables.Distinct().ToList();
            cidsToSearchBundleSegments = cidsToSearchBundleSegments.Distinct().ToList();
            // Returning here avoids entering harness and sketch edit mode when there is nothing to
            // check.
            if (!(cidsToSearchBundleSegments.Any() || cidsToSearchCables.Any()))
            {
                return;
            }

            // EditHarness is called outside the try, so the finally block only restores assembly
            // editing once the harness edit has started.
            EditHarness();
            try
            {
                EditSketch();
                // The electrical route is read after EditSketch so that wires and cables can be
                // looked up by id.
                var er = GetRouteManager().GetElectricalRoute();
                foreach (var wireid in cidsToSearchCables)
                {
                    if (!changeditems.Any(x => x == wireid))
                    {
                        var swire = SwHarnessUtils.GetWireById(er, wireid);
                        if (swire != null)
                        {
                            // Wire wasn't rerouted before. Try it now. This is just fallback
                            if (swire.GetRouteSegmentIDsCount() > 0)
                            {
                                // Don't reroute wires routed along a user-defined route (the route is always reset)
                                if (!HasCustomLocations(swire))
                                {
                                    // A routed wire gets a Removed plus Added pair so that it is
                                    // deleted and drawn again. OldObject is null if the current
                                    // design has no wire with that cid.
                                    var dic1 = new DesignChangeItem() { ObjectType = DataChangeObjectType.Wire, ChangeType = DataChangeType.Removed, OldObject = currentdesign.Wires.FirstOrDefault(x => x.Cid == wireid), ObjectDesignator = wireid };
                                    allchanges.Add(dic1);
                                    var dic2 = new DesignChangeItem() { ObjectType = DataChangeObjectType.Wire, ChangeType = DataChangeType.Added, NewObject = newdesign.Wires.FirstOrDefault(x => x.Cid == wireid), ObjectDesignator = wireid };
                                    allchanges.Add(dic2);
                                }
                                else
                                    errorHandlingService.LogWarning("Wire " + wireid + " was not re-reouted due to it routed via user defined locations");
                            }
                            else
                            {
                                // A wire with no route segments has nothing to delete, so only an
                                // Added entry is queued.
                                var dic2 = new DesignChangeItem() { ObjectType = DataChangeObjectType.Wire, ChangeType = DataChangeType.Added, NewObject = newdesign.Wires.FirstOrDefault(x => x.Cid == wireid), ObjectDesignator = wireid };
                                allchanges.Add(dic2);
                            }
                        }
                    }
                }
                // Cable ids are resolved against the route here. Ids that already carry a change,
                // or that the route cannot resolve, are ignored.
                foreach (var cableid in cidsToSearchBundleSegments)
                {
                    if (!changeditems.Any(x => x == cableid))
                    {
                        var scable = SwHarnessUtils.GetCableById(er, cableid);
                        if (scable != null)
                        {
                            var reroute = false;
                            // A positive cutting length counts as an already routed cable.
                            // Embedded cables report none and take the core-by-core path.
                            if (scable.GetCuttingLength() > 0) // Cable (except the embedded ones) is routed already
                            {
                                if (!HasCustomLocations(scable))
                                    reroute = true;
                                else
                                    errorHandlingService.LogWarning("Cable " + cableid + " was not re-reouted due to it routed via user defined locations");
                            }
                            else
                            {
                                // An unrouted cable that is missing from the current design is
                                // skipped entirely, with no pair queued.
                                var cable = currentdesign.Cables.FirstOrDefault(x => x.Cid == cableid);
                                if (cable == null)
                                    continue;
                                foreach (IWire smartcableinnerwire in scable.GetCores())
                                {
                                    // Core ids are built as "cableName:coreName", for example "C1"
                                    // and "W2" give "C1:W2", so they match the designators in
                                    // changeditems.
                                    var innerwireId = scable.GetCableProperty().Name + ":" + smartcableinnerwire.GetWireProperty().Name;
                                    // Any routed, unchanged core without custom locations sets
                                    // reroute to true. The first such core with custom locations
                                    // forces reroute back to false and stops the scan, even if
                                    // earlier cores had set it to true.
                                    if (!changeditems.Any(x => x == innerwireId) && smartcableinnerwire.GetRouteSegmentIDsCount() > 0)
                                    {
                                        if (!HasCustomLocations(smartcableinnerwire))
                                        {
                                            reroute = true;
                                        }
                                        else
                                        {
                                            reroute = false;
                                            errorHandlingService.LogWarning("Cable " + cableid + " was not re-reouted due to it routed via user defined locations");
                                            break;
                                        }
                                    }
                                }
                            }
                            // A rerouted cable is queued as a Removed plus Added pair, in the same
                            // way as a routed wire.
                            if (reroute)
                            {
                                var dic1 = new DesignChangeItem() { ObjectType = DataChangeObjectType.Cable, ChangeType = DataChangeType.Removed, OldObject = currentdesign.Cables.FirstOrDefault(x => x.Cid == cableid), ObjectDesignator = cableid };
                                allchanges.Add(dic1);
                                var dic2 = new DesignChangeItem() { ObjectType = DataChangeObjectType.Cable, ChangeType = DataChangeType.Added, NewObject = newdesign.Cables.FirstOrDefault(x => x.Cid == cableid), ObjectDesignator = cableid };
                                allchanges.Add(dic2);
                            }
                        }
                    }
                }
            }
            finally
            {
                // Runs even if a lookup throws, so the document does not stay in harness or sketch
                // editing.
                context.Assembly.EditAssembly();
            }
        }

        private void LoadAddIn()
        {
            // The routing add-in DLL is loaded from the SolidWorks executable folder, and the
            // integer result is cast to swLoadAddinError_e.
            switch ((swLoadAddinError_e)SwHostingService.SwHostApp.UnsafeObject.LoadAddIn(SwHostingService.SwHostApp.UnsafeObject.GetExecutablePath() + "\\" + "sldrtadd.dll"))
            {
                case swLoadAddinError_e.swSuccess:
                // An add-in that is already loaded is accepted in the same way as a fresh load.
                case swLoadAddinError_e.swAddinAlreadyLoaded:
                    break;
                default:
                    // Any other load result stops the operation with a message for the user.
                    throw new InformationMessageException("Routing Add-in for SolidWorks is not loaded. Please check if Routing Add-in for SolidWorks was installed correctly.");
            }
        }

        private void CheckRoutingFunctionality()
        {
            // If there is no host, no active document, a document that is not an AssemblyDoc, or
            // no route manager, the pattern test fails and the exception is thrown.
            if (!((SwHostingService.SwHostApp?.SolidActiveDoc?.UnsafeObject as AssemblyDoc)?.GetRouteManager() is IRouteManager))
                throw new InformationMessageException("Routing functionality is not accessible. Please check if Routing Add-in for SolidWorks was installed correctly.");
        }
    }
}
