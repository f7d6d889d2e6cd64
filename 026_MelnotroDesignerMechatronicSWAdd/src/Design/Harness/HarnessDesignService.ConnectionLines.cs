/*
 * Reads the straight lines of the harness routing sketch, places their endpoints in assembly
 * coordinates, and matches them to connector connection points. It also finds which connection
 * points a wire or cable passes through between its two connectors. GetConnectionLineDescriptors
 * supplies the line descriptors, and GetConnectorsInfo attaches one to each connection point that
 * lies close to either end of a line, then keys the connectors by designator.
 * GetOrderedConnectionPoints walks the bundle segments that carry a link, starting at a connection
 * point of the start connector, and collects the intermediate points whose components are all
 * inline connectors or inline splices.
 */
using Melnotro.Designer.Mechatronic.Core.Server.Net;
using Melnotro.Designer.Mechatronic.Core.Utils;
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Contracts.Design.Harness;
using Melnotro.Designer.Mechatronic.Contracts.Harness;
using Melnotro.Designer.Mechatronic.Contracts.Utilities;
using Newtonsoft.Json;
using SolidWorksTools;
using SolidWorksTools.File;
using System.Linq;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows.Media.Media3D;

namespace Melnotro.Designer.Mechatronic.SWAddIn.Design.Harness
{
    public partial class HarnessDesignService : IHarnessDesignService, IApplicationSpecific
    {

        public List<ConnectionLineDescriptor> GetConnectionLineDescriptors()
        {
            using (new ScopesLogger(MechatronicAddin.ErrorHandlingService, true))
            {
                var list = new List<ConnectionLineDescriptor>();
                string name;
                // Without a routing sketch, the returned list stays empty.
                var wirecut = SwHarnessUtils.GetRoutingSketch(context.Harness, out name);
                if (wirecut != null)
                {
                    // The cast yields null when the sketch has no segments, which is checked just
                    // below.
                    var segments = (object[]) wirecut.GetSketchSegments();
                    if (segments == null)
                        return list;
                    foreach (ISketchSegment segment in segments)
                    {
                        // Only straight lines become descriptors; arcs, splines and other segment
                        // kinds are skipped.
                        if (segment.GetType() == (int) swSketchSegments_e.swSketchLINE)
                        {
                            var line = segment as ISketchLine;
                            var descr = new ConnectionLineDescriptor
                            {
                                Start = line.GetStartPoint2(),
                                End = line.GetEndPoint2()
                            };
                            descr.StartCoordsInSketch = new Point3D(descr.Start.X, descr.Start.Y, descr.Start.Z);
                            descr.EndCoordsInSketch = new Point3D(descr.End.X, descr.End.Y, descr.End.Z);

                            // The inverse of ModelToSketchTransform takes sketch coordinates back
                            // into model space, so line ends can be compared with connection point
                            // positions in the assembly.
                            descr.StartCoordsInAssembly = DoTransform(descr.StartCoordsInSketch, wirecut.ModelToSketchTransform.Inverse());
                            descr.EndCoordsInAssembly = DoTransform(descr.EndCoordsInSketch, wirecut.ModelToSketchTransform.Inverse());
                            descr.Line = line;
                            list.Add(descr);
                        }
                    }
                }
                return list;
            }
        }

        private Dictionary<string, DesignConnector> GetConnectorsInfo()
        {
            using (new ScopesLogger(MechatronicAddin.ErrorHandlingService, true))
            {
                var list = GetConnectorsWithConnectionPoints();
                var linedesc = GetConnectionLineDescriptors();
                foreach (var dc in list)
                {
                    foreach (var cp in dc.ConnectionPoints)
                    {
                        // Takes the first line whose start or end is close to the point, so list
                        // order decides ties; a point with no nearby line gets null.
                        cp.ConnectionLineDescriptor =
                            linedesc.FirstOrDefault(
                                l =>
                                    l.EndCoordsInAssembly.IsCloseTo(cp.PositionInAssembly)
                                    || l.StartCoordsInAssembly.IsCloseTo(cp.PositionInAssembly));
                    }
                }
                var ret = new Dictionary<string, DesignConnector>();
                foreach (var c in list)
                {
                    // Keys are compared by exact case, and a repeated designator keeps only the
                    // last connector.
                    ret[c.Designator] = c;
                }
                return ret;
            }
        }

        /// <summary>
        /// Returns the connection points a link passes between its two connectors, or an empty list
        /// when no complete walk is found.
        /// </summary>
        private List<ConnectionPoint> GetOrderedConnectionPoints(IHarnessDesign design, HarnessLink link,
            Dictionary<string, DesignConnector> connectors)
        {
            using (new ScopesLogger(MechatronicAddin.ErrorHandlingService, true))
            {
                var ret = new List<ConnectionPoint>();
                var connectorstart =
                    connectors.Values.FirstOrDefault(
                        c => c.Designator.Equals(link.DesignatorFrom, StringComparison.InvariantCultureIgnoreCase));
                var connectorend =
                    connectors.Values.FirstOrDefault(
                        c => c.Designator.Equals(link.DesignatorTo, StringComparison.InvariantCultureIgnoreCase));
                // The designator lookups ignore case; if either connector is missing, the result
                // is empty.
                if (connectorstart == null || connectorend == null)
                    return ret;
                // These are the connection points that list the start connector (and, below, the
                // end connector) among their components.
                var cpstarts =
                    design.ConnectionPoints.Where(c => c.Components.Any(cc => cc.Equals(connectorstart.Designator,StringComparison.InvariantCultureIgnoreCase)));
                var cpends =
                    design.ConnectionPoints.Where(c => c.Components.Any(cc => cc.Equals(connectorend.Designator,StringComparison.InvariantCultureIgnoreCase)));
                if (!cpends.Any() || !cpstarts.Any())
                    return ret;
                var inlineConnectorIds =
                    design.Connectors.Where(
                        c =>
                            c.Type == ConnectorType.Inline || c.Type == ConnectorType.InlineSplice)
                        .Select(c => c.Designator).ToList();

                // Tries every start/end connection point pair and returns the first walk that
                // reaches the end point with any intermediate points; if no pair yields one, the
                // empty list is returned.
                foreach (var cpstart in cpstarts)
                {
                    foreach (var cpend in cpends)
                    {
                        // The walk begins at a segment that touches the start point and carries
                        // the link's designator as a wire or cable id.
                        var bundlestart = design.BundleSegments.FirstOrDefault(b => (b.StartCPId == cpstart.Designator ||
                                b.EndCPId == cpstart.Designator) && (b.WireIds.Contains(link.Designator) ||
                                 b.CableIds.Contains(link.Designator)));
                        if (bundlestart != null)
                        {
                            var currentCpId = cpstart.Designator;
                            var route = new List<BundleSegment> { bundlestart };
                            var currentsegment = bundlestart;
                            // If the first segment already touches the end point, the loop never
                            // runs, ret stays empty, and this pair is dropped below. Example: A
                            // joins CP1–CP2 and B joins CP2–CP3, for a link from CP1 to CP3. The
                            // walk steps to CP2, adds CP2 if its components are all inline, finds
                            // B, and stops because B touches CP3, so the result is [CP2].
                            while (currentsegment != null && currentsegment.StartCPId != cpend.Designator && currentsegment.EndCPId != cpend.Designator)
                            {
                                // Steps across the segment to whichever end the walk did not
                                // arrive from.
                                if (currentCpId == currentsegment.StartCPId)
                                {
                                    currentCpId = currentsegment.EndCPId;
                                }
                                else
                                {
                                    currentCpId = currentsegment.StartCPId;
                                }
                                var cp = design.ConnectionPoints.FirstOrDefault(c => c.Designator == currentCpId);
                                if (cp != null)
                                {
                                    // A point is collected only when none of its components is a
                                    // non-inline connector; a point with no components also
                                    // qualifies.
                                    if (!cp.Components.Any(cid => !inlineConnectorIds.Contains(cid)))
                                        ret.Add(cp);
                                }
                                currentsegment = design.BundleSegments.FirstOrDefault(b =>
                                {
                                    // Segments already on the route are skipped, so every step
                                    // adds a new segment and the walk ends on cyclic bundles.
                                    if (!route.Contains(b))
                                    {
                                        if (b.StartCPId == currentCpId || b.EndCPId == currentCpId)
                                        {
                                            return b.WireIds.Contains(link.Designator) || b.CableIds.Contains(link.Designator);
                                        }
                                    }
                                    return false;
                                });
                                if (currentsegment != null)
                                    route.Add(currentsegment);
                            }
                            // A result counts only if the end point was reached and at least one
                            // intermediate point was collected; otherwise ret is cleared for the
                            // next pair.
                            if (currentsegment != null && ret.Any())
                                return ret;
                            ret.Clear();
                        }
                    }
                }
                return ret;
            }
        }
    }
}
