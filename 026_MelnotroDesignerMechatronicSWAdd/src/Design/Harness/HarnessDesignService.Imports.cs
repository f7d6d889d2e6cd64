// Missing part of the harness design service: the services its partial files use, filled by MEF when the
// add-in composes its parts.
using System.ComponentModel.Composition;
using Melnotro.Designer.Mechatronic.Contracts;

namespace Melnotro.Designer.Mechatronic.SWAddIn.Design.Harness
{
    public partial class HarnessDesignService
    {
        [Import]
        private IErrorHandlingService errorHandlingService;

        [Import]
        private ISwDocumentService documentServiceSW;

        [Import]
        private IUiService uiService;

        [Import]
        private IServerSettingselneTra serverSettingselneTra;

        [Import]
        private IServerConnectionService serverConnectionService;

        [Import]
        private IRepositoryService repositoryService;

        [Import]
        private IMeasurementUnitselneTra measurementUnitselneTra;
    }
}

namespace Melnotro.Designer.Mechatronic.SWAddIn.Design.Harness
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using SolidWorks.Interop.sldworks;
    using SolidWorks.Interop.SWRoutingLib;

    public partial class HarnessDesignService
    {
        /// <summary>
        /// The harness context of the project: its assembly and harness component, and the library files and
        /// model folders beside the project file. With reuseLibraries, the libraries already read are kept.
        /// </summary>
        private HarnessContext CreateHarnessContext(string projectFullPath, bool reuseLibraries, bool isEmptyDesign,
            ServerSettingsLazyCache serverSettingsCache)
        {
            string folder = System.IO.Path.GetDirectoryName(projectFullPath) ?? string.Empty;
            var assembly = documentServiceSW.ActiveProjectContext?.ProjectAssembly as AssemblyDoc ?? context?.Assembly;
            var newContext = new HarnessContext
            {
                Assembly = assembly,
                Harness = assembly?.GetHarnessComponent(),
                ModlesImportFolder = System.IO.Path.Combine(folder, "Models"),
                ComponentsRoot = System.IO.Path.Combine(folder, "Components"),
                ComponentsLibraryPath = System.IO.Path.Combine(folder, "components.xml"),
                CablesLibraryPath = System.IO.Path.Combine(folder, "cables.xml"),
                IdToSketchSegmentMap = new Dictionary<int, List<SketchSegment>>()
            };
            System.IO.Directory.CreateDirectory(newContext.ModlesImportFolder);
            System.IO.Directory.CreateDirectory(newContext.ComponentsRoot);

            if (reuseLibraries && context != null)
            {
                newContext.CablesLibrary = context.CablesLibrary;
                newContext.ComponentsLibrary = context.ComponentsLibrary;
            }
            else
            {
                newContext.CablesLibrary = new CablesLibrary(newContext, measurementUnitselneTra, errorHandlingService);
                newContext.ComponentsLibrary = new ComponentsLibrary(newContext, measurementUnitselneTra, documentServiceSW,
                    serverSettingsCache, errorHandlingService);
            }

            return newContext;
        }

        /// <summary>The harness sub-assembly's document, or null when there is no harness.</summary>
        private AssemblyDoc GetHarnessAssembly()
        {
            return context?.Harness?.GetModelDoc2() as AssemblyDoc;
        }

        /// <summary>Makes the harness sub-assembly the one edited in context of the top assembly.</summary>
        private void EditHarness()
        {
            if (context?.Harness == null)
                return;
            context.Harness.Select(false);
            GetAssemblyDocForSketchOperations()?.EditAssembly();
        }

        /// <summary>True when one of the component's features is a routing connection point.</summary>
        private bool HasHarnessConnectionPoint(Component2 component)
        {
            for (var feature = component.FirstFeature(); feature != null; feature = (Feature)feature.GetNextFeature())
            {
                if (feature.GetTypeName2() == "ConnectionPoint")
                    return true;
            }

            return false;
        }

        private WireProperty GetWireProperty(object wire)
        {
            return ((IWire)wire).GetWireProperty();
        }

        /// <summary>The IDs of the route segments the wire runs through, or null when it has none.</summary>
        private int[] GetRouteSegmentIDs(object wire)
        {
            return (((IWire)wire).GetRouteSegmentIDs() as IEnumerable)?.Cast<int>().ToArray();
        }

        /// <summary>Maps each route segment ID to the segments of the harness sketch that carry it.</summary>
        private void RebuildSketchSegmentsMap(ISketch sketch, ElectricalRoute route)
        {
            var map = new Dictionary<int, List<SketchSegment>>();
            if (sketch?.GetSketchSegments() is object[] segments && route != null)
            {
                foreach (var segment in segments.OfType<SketchSegment>())
                {
                    int id = route.GetRouteSegmentID(segment);
                    if (!map.TryGetValue(id, out var list))
                        map[id] = list = new List<SketchSegment>();
                    list.Add(segment);
                }
            }

            context.IdToSketchSegmentMap = map;
        }
    }
}

namespace Melnotro.Designer.Mechatronic.SWAddIn.Design.Harness
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Melnotro.Designer.Mechatronic.Contracts;
    using Melnotro.Designer.Mechatronic.Contracts.Harness;
    using SolidWorks.Interop.sldworks;
    using SolidWorks.Interop.SWRoutingLib;

    public partial class HarnessDesignService
    {
        /// <summary>Connectors go into the harness sub-assembly when there is one, else into the top assembly.</summary>
        private AssemblyDoc GetConnectorTargetAssembly()
        {
            return GetHarnessAssembly() ?? context.Assembly;
        }

        private void AddWiresToLibrary(List<Wire> wires)
        {
            foreach (var wire in wires)
                context.CablesLibrary.Add(wire);
            context.CablesLibrary.Save();
        }

        private void AddCablesToLibrary(List<Cable> cables)
        {
            foreach (var cable in cables)
                context.CablesLibrary.Add(cable);
            context.CablesLibrary.Save();
        }

        /// <summary>The wire becomes a core of the library cable of that designator; a cable not in the library is logged.</summary>
        private void AddCableWire(string cableDesignator, Wire wire)
        {
            var libraryCable = context.CablesLibrary.FindCable(cableDesignator);
            if (libraryCable == null)
            {
                errorHandlingService.Logger.Warn($"Cannot add wire '{wire.Designator}': cable '{cableDesignator}' is not in the library");
                return;
            }
            var core = new LibraryWire();
            context.CablesLibrary.SetProperties(core, wire);
            libraryCable.Wires = libraryCable.Wires ?? new List<LibraryWire>();
            libraryCable.Wires.RemoveAll(w => w.Name == core.Name);
            libraryCable.Wires.Add(core);
            context.CablesLibrary.Save();
        }

        private void RemoveWiresFromLibrary(List<Wire> wires)
        {
            foreach (var wire in wires.Where(w => !context.CablesLibrary.RemoveWire(w)))
                errorHandlingService.Logger.Warn($"Wire '{wire.Designator}' is not in the library");
            context.CablesLibrary.Save();
        }

        private void RemoveCablesFromLibrary(List<Cable> cables)
        {
            foreach (var cable in cables.Where(c => !context.CablesLibrary.RemoveCable(c)))
                errorHandlingService.Logger.Warn($"Cable '{cable.Designator}' is not in the library");
            context.CablesLibrary.Save();
        }

        /// <summary>Each old cable's library entry (index i of the old list) takes the properties of the new cable at i.</summary>
        private void UpdateCableProperties(List<Cable> oldCables, List<Cable> newCables)
        {
            for (int i = 0; i < oldCables.Count; i++)
            {
                var entry = context.CablesLibrary.FindCable(oldCables[i]);
                if (entry != null)
                    context.CablesLibrary.SetProperties(entry, newCables[i]);
                else
                    context.CablesLibrary.Add(newCables[i]);
            }
            context.CablesLibrary.Save();
        }

        /// <summary>Each old wire's library entry (a standalone wire or a cable core) takes the properties of the new wire.</summary>
        private void UpdateWireProperties(List<Wire> oldWires, List<Wire> newWires)
        {
            for (int i = 0; i < oldWires.Count; i++)
            {
                var entry = context.CablesLibrary.FindWire(oldWires[i]) ?? context.CablesLibrary.FindCableWire(oldWires[i]);
                if (entry != null)
                    context.CablesLibrary.SetProperties(entry, newWires[i]);
                else
                    context.CablesLibrary.Add(newWires[i]);
            }
            context.CablesLibrary.Save();
        }

        /// <summary>
        /// The custom properties of each connector's component follow the new connector: changed and new parameters
        /// are written, parameters the new connector no longer has are deleted.
        /// </summary>
        private void UpdateConnectorProperties(IEnumerable<Connector> oldConnectors, IEnumerable<Connector> newConnectors)
        {
            var connectors = GetConnectorsInfo();
            foreach (var pair in oldConnectors.Zip(newConnectors, (o, n) => new { Old = o, New = n }))
            {
                if (!connectors.TryGetValue(pair.Old.Designator, out var designConnector))
                {
                    errorHandlingService.Logger.Warn($"Connector '{pair.Old.Designator}' is not in the harness");
                    continue;
                }
                var properties = GetCustomPropertyManager(designConnector);
                if (properties == null)
                    continue;
                foreach (var parameter in pair.Old.Parameters.Where(p => pair.New.Parameters[p.Item1] == null))
                    properties.Delete2(parameter.Item1);
                foreach (var parameter in pair.New.Parameters)
                {
                    if (properties.Set2(parameter.Item1, parameter.Item2) != 0)
                        properties.Add2(parameter.Item1, 30, parameter.Item2);
                }
            }
        }

        /// <summary>The components of the removed connectors are deleted from the harness.</summary>
        private void RemoveConnectors(List<Connector> connectors)
        {
            var designConnectors = GetConnectorsInfo();
            var targetDoc = (ModelDoc2)GetConnectorTargetAssembly();
            targetDoc.ClearSelection2(true);
            bool any = false;
            foreach (var connector in connectors)
            {
                if (designConnectors.TryGetValue(connector.Designator, out var designConnector) && designConnector.Component != null)
                    any |= designConnector.Component.Select(true);
                else
                    errorHandlingService.Logger.Warn($"Connector '{connector.Designator}' is not in the harness");
            }
            if (any)
                GetConnectorTargetAssembly().DeleteSelections(0);
            targetDoc.ClearSelection2(true);
        }

        /// <summary>The sketch lines that stand for the connection points (named in their Tag) leave the harness sketch.</summary>
        private void RemoveConnectionPoints(List<ConnectionPoint> connectionPoints)
        {
            var names = new HashSet<string>(connectionPoints.Where(cp => !string.IsNullOrEmpty(cp.Tag)).Select(cp => cp.Tag));
            if (names.Any())
                RemoveSegmentsFromSketch(names);
        }

        /// <summary>After the library parts changed, the from-to list of the working design is imported again.</summary>
        private void ReimportFromTo(IEnumerable<DesignChangeItem> changes)
        {
            var count = changes.Count(c => c.ObjectType == DataChangeObjectType.Wire || c.ObjectType == DataChangeObjectType.Cable);
            if (!SetRecentImportFromToFile(context.WorkingDesign))
                errorHandlingService.LogWarning($"The from-to list could not be imported again after {count} wire and cable change(s).");
        }

        /// <summary>
        /// The bundle segment's length: the distance between its two connection points in the design; false when
        /// either point is not found.
        /// </summary>
        private bool UpdateLength(BundleSegment bundleSegment, List<ConnectionPoint> connectionPoints, ElectricalRoute route, ISketch sketch)
        {
            var start = connectionPoints.FirstOrDefault(cp => cp.Designator.Equals(bundleSegment.StartCPId, StringComparison.InvariantCultureIgnoreCase));
            var end = connectionPoints.FirstOrDefault(cp => cp.Designator.Equals(bundleSegment.EndCPId, StringComparison.InvariantCultureIgnoreCase));
            if (start == null || end == null)
                return false;
            bundleSegment.Length = (long)Math.Round(start.Location.Distance(end.Location));
            return true;
        }

        /// <summary>
        /// Routes the wire from its start pin to its end pin: the end points of both connection lines are handed to
        /// the auto route. The wire is noted under its from-to pair and under its path, so alternate paths can be told.
        /// </summary>
        private void RouteWire(AutoRoute autoRoute, Wire wire, Dictionary<string, DesignConnector> connectorsInfo,
            Dictionary<string, ISketchLine> pointsFromDesign, Cable cable)
        {
            var from = FindRoutePoint(wire.DesignatorFrom, wire.PinFrom, connectorsInfo, pointsFromDesign);
            var to = FindRoutePoint(wire.DesignatorTo, wire.PinTo, connectorsInfo, pointsFromDesign);
            if (from == null || to == null)
            {
                errorHandlingService.LogWarning($"Unable to route wire {wire.Designator}: its connection points are not found.");
                return;
            }
            autoRoute.ClearPoints();
            autoRoute.AddPoint(from);
            autoRoute.AddPoint(to);
            if (!autoRoute.Route())
            {
                errorHandlingService.LogWarning($"Unable to route wire {wire.Designator}.");
                return;
            }
            var name = cable == null ? wire.Designator : cable.Designator + "/" + wire.Designator;
            var fromTo = string.CompareOrdinal(wire.DesignatorFrom, wire.DesignatorTo) <= 0
                ? wire.DesignatorFrom + "|" + wire.DesignatorTo
                : wire.DesignatorTo + "|" + wire.DesignatorFrom;
            Note(context.FromToForWires, fromTo, name);
            Note(context.RoutingPathsForWires, autoRoute.GetRoutePath() ?? fromTo, name);
        }

        private static void Note(Dictionary<string, HashSet<string>> map, string key, string wire)
        {
            if (!map.TryGetValue(key, out var set))
                map[key] = set = new HashSet<string>();
            set.Add(wire);
        }

        /// <summary>The pin's connection line end on the connector, else the sketch line of the connection point of that designator.</summary>
        private static object FindRoutePoint(string designator, string pin, Dictionary<string, DesignConnector> connectorsInfo,
            Dictionary<string, ISketchLine> pointsFromDesign)
        {
            if (connectorsInfo.TryGetValue(designator, out var connector))
            {
                var point = connector.ConnectionPoints?.FirstOrDefault(p => p.PinId == pin) ?? connector.ConnectionPoints?.FirstOrDefault();
                var line = point?.ConnectionLineDescriptor;
                if (line != null)
                    return (object)line.End ?? line.Line;
            }
            return pointsFromDesign.TryGetValue(designator, out var sketchLine) ? sketchLine : null;
        }
    }
}
