/*
 * Builds a harness design snapshot from the active routing assembly and returns it to the caller.
 * GetDesignData replaces the shared `context` field, sets the new design as its working design,
 * and then opens the harness sketch for editing. It then collects connection points, wires,
 * cables, connectors, twisted pairs and bundle segments, drawing on JSON kept in document custom
 * properties and on the electrical route. After that it applies user lengths from the saved design
 * and copies the prefixed project properties. A finally block always tries to return the document
 * to assembly editing, whether the method returns a design, returns null or throws.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reflection;
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Contracts.Design.Harness;
using Melnotro.Designer.Mechatronic.Contracts.Harness;
using Melnotro.Designer.Mechatronic.Contracts.UiDesignService;
using Melnotro.Designer.Mechatronic.Contracts.Utilities;
using Melnotro.Designer.Mechatronic.Design;
using Melnotro.Designer.Mechatronic.Design.Harness;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using SolidWorks.Interop.SWRoutingLib;
using SolidWorksTools;
using ApplicationCacheService = Melnotro.Designer.Mechatronic.Contracts.UiDesignService.ApplicationCacheService;
using ConnectorType = Melnotro.Designer.Mechatronic.Contracts.Harness.ConnectorType;
using HarnessUtils = Melnotro.Designer.Mechatronic.Contracts.Design.Harness.HarnessUtils;
using ICable = SolidWorks.Interop.SWRoutingLib.ICable;
using IWire = SolidWorks.Interop.SWRoutingLib.IWire;
using UnfoldRouteMode = SolidWorks.Interop.SWRoutingLib.swRouteUnfoldRouteMode_e;
using UnfoldRouteModeOld = SolidWorks.Interop.SWRoutingLib.swUnfoldRouteMode_e;
using Utilities = Melnotro.Designer.Mechatronic.Contracts.Utilities;
using swConnectorOrientation_e = SolidWorks.Interop.SWRoutingLib.swConnectorOrientation_e;
using swConnectorVariableSizeEffect_e = SolidWorks.Interop.SWRoutingLib.swConnectorVariableSizeEffect_e;

namespace Melnotro.Designer.Mechatronic.SWAddIn.Design.Harness
{
    [Export(typeof(IHarnessDesignService))]
    public partial class HarnessDesignService : IHarnessDesignService, IApplicationSpecific
    {
        /// <summary>
        /// Returns null when CollectConnectors reports failure. Otherwise it returns the filled
        /// design. Callers must handle both outcomes.
        /// </summary>
        public IHarnessDesign GetDesignData(ProjectData project, ServerSettingsLazyCache serverSettingCache, UiProgressData progressData = null)
        {
            // The scoped logger is disposed when the method leaves, including on the null return
            // and on exceptions.
            using (var logger = new ScopesLogger(MechatronicAddin.ErrorHandlingService, true))
            {
                LoadAddIn();

                CheckRoutingFunctionality();

                // creating new design
                var design = new HarnessDesign();

                // bulding structure
                context = CreateHarnessContext(project.ProjectFullPath, false, false, serverSettingCache);
                
                // A true result means root connectors were moved into the harness subassembly, so
                // the user is warned that the structure changed.
                bool isStructureBeingChanged = MoveRootHarnessConnectorsToHarnessSubassembly();
                if (isStructureBeingChanged)
                {
                    ShowHarnessAssemblyStructureChangedWarning();
                }

                ModelDoc2 doc = context.Assembly as ModelDoc2;
                var configurations = SwDocumentService.GetDocumentCustomProperty(doc, "ConnectionPointsStorage");
                logger.Debug("Deserializing ConnectionPointsStorage property");
                // A null result from deserializing ConnectionPointsStorage is replaced with an
                // empty list, so the filtering loop below never sees null.
                var connectionPoints = Contracts.Utilities.JsonConvertWrapper.DeserializeObject<List<ConnectionPoint>>(configurations) ?? new List<ConnectionPoint>();
                design.ConnectionPoints = connectionPoints;
                // The working design is attached to the context before UpdateDesign and
                // EditHarness run, so those calls operate on this new design.
                context.WorkingDesign = design;
                UpdateDesign();
                EditHarness();

                // Everything after the harness is opened for editing sits in this try, so the
                // finally block can leave sketch editing on every exit path.
                try
                {
                    ISketch mainSketch = EditSketch();
                    ElectricalRoute electricalRoute = GetEletricalRoute(doc);
                    logger.Debug("Rebuilding entities map");
                    // The segment map is rebuilt before filtering, because the filter below
                    // consults context.ConnectionPoints.
                    RebuildSketchSegmentsMap(mainSketch, electricalRoute);

                    logger.Debug("Filtering connection points");
                    // The loop walks a copy, because removing items from the list it enumerates
                    // would throw InvalidOperationException.
                    foreach (var connectionPoint in connectionPoints.ToList())
                    {
                        ISketchLine line;
                        // A stored point is dropped only when both conditions hold: it has no
                        // components and its designator is absent from context.ConnectionPoints. A
                        // point that has components is kept even when its designator is unknown.
                        if (!connectionPoint.Components.Any() && !context.ConnectionPoints.TryGetValue(connectionPoint.Designator, out line))
                        {
                            connectionPoints.Remove(connectionPoint);
                        }
                    }
                    design.ConnectionPoints = connectionPoints;

                    var cablesLibrary = context.CablesLibrary;

                    // If the electrical route is null, the null-conditional call skips wire
                    // collection entirely.
                    if (electricalRoute?.GetWires() != null)
                    {
                        logger.Debug("Collecting wires");
                        foreach (IWire wire in electricalRoute.GetWires())
                        {
                            string wireName = wire.GetWireProperty().Name;
                            object routeSegments = wire.GetRouteSegmentIDs();
                            // A wire without route segments is only logged. It is still passed to
                            // GetWire below.
                            if (routeSegments == null)
                            {
                                errorHandlingService.LogWarning($"Wire '{wireName}' has no route segments");
                            }

                            // Wires for which the library returns null are left out of the design.
                            var wireBundleSegments = cablesLibrary.GetWire(wire);
                            if (wireBundleSegments != null)
                            {
                                design.Wires.Add(wireBundleSegments);
                            }
                        }
                    }

                    // This list keeps only designators of connectors that are not WireConnector.
                    // It is built before CollectConnectors runs, so it reflects the connectors the
                    // design holds at this point.
                    List<string> connectorsDesignators = design.Connectors.Where(c=> c.Type != ConnectorType.WireConnector).Select(c => c.Designator).ToList();
                    if (electricalRoute?.GetCables() != null)
                    {
                        logger.Debug("Collecting cables");
                        foreach (ICable cable in electricalRoute.GetCables())
                        {
                            string cableName = cable.GetCableProperty().Name;

                            var cableWires = cable.GetCores();
                            // Missing cores and missing route segments are only logged. The cable
                            // is still passed to GetCable.
                            if (cableWires == null)
                            {
                                errorHandlingService.LogWarning($"Cable '{cableName}' has no wires");
                            }
                            else
                            {
                                foreach (var wire in cableWires)
                                {
                                    string wireName = wire.GetWireProperty().Name;
                                    var routeSegments = wire.GetRouteSegmentIDs();
                                    if (routeSegments == null)
                                    {
                                        errorHandlingService.LogWarning($"Wire '{wireName}' for cable '{cableName}' has no route segments");
                                    }
                                }
                            }

                            var harnessCable = cablesLibrary.GetCable(cable, connectorsDesignators);
                            if (harnessCable != null)
                            {
                                design.Cables.Add(harnessCable);
                            }
                        }
                    }

                    // When connector collection fails, null is returned and the finally block
                    // still restores assembly editing.
                    if (!CollectConnectors(design))
                    {
                        return null;
                    }

                    logger.Debug("Collecting serialized twisted pairs");
                    configurations = SwDocumentService.GetDocumentCustomProperty(doc, "TwistedPairStorage");
                    // This result has no empty-list fallback. A null value simply skips the loop.
                    var twistedPairs = Contracts.Utilities.JsonConvertWrapper.DeserializeObject<List<Cable>>(configurations);
                    // The snapshot holds the single main stream cables from the route. Twisted
                    // pairs are appended only after it is taken.
                    var singleMainStreams = design.Cables.Where(c => c.Type == CableType.SingleMainStreamCable).ToList();
                    if (twistedPairs != null)
                    {
                        foreach (var twistedPair in twistedPairs)
                        {
                            HarnessUtils.UpdateTwistLength(twistedPair, singleMainStreams);
                            design.Cables.Add(twistedPair);
                        }
                    }


                    logger.Debug("Collecting bundle segments");
                    configurations = SwDocumentService.GetDocumentCustomProperty(doc, "BundleSegmentsStorage");
                    var bundlesegments = Contracts.Utilities.JsonConvertWrapper.DeserializeObject<List<BundleSegment>>(configurations) ?? new List<BundleSegment>();
                    // A missing or empty BundleSegmentsStorage property is replaced with an
                    // empty list here.
                    foreach (var bundleSegment in bundlesegments.ToList())
                    {
                        // Short-circuiting means that when the route or the sketch is null, every
                        // stored segment is dropped without calling UpdateLength. Otherwise a
                        // segment is dropped when UpdateLength returns false.
                        if (electricalRoute == null || mainSketch == null || !UpdateLength(bundleSegment, design.ConnectionPoints, electricalRoute, mainSketch))
                        {
                            bundlesegments.Remove(bundleSegment);
                            // Endpoint designators are matched case-insensitively against the
                            // filtered connection points. If no match is found, the
                            // null-conditional leaves that name empty in the warning.
                            var firstCp = connectionPoints.FirstOrDefault(cp => cp.Designator.Equals(bundleSegment.StartCPId, StringComparison.InvariantCultureIgnoreCase));
                            var SecondCp = connectionPoints.FirstOrDefault(cp => cp.Designator.Equals(bundleSegment.EndCPId, StringComparison.InvariantCultureIgnoreCase));
                            errorHandlingService.Logger.Warn($"Original bundle segment '{firstCp?.NameForUI} - {SecondCp?.NameForUI}' is removed");
                        }
                    }

                    design.BundleSegments = bundlesegments;

                    logger.Debug("Updating wires length for twists");
                    // Wire lengths for twists are updated only after cables, twisted pairs and
                    // bundle segments are all on the design.
                    Melnotro.Designer.Mechatronic.Contracts.Design.Harness.HarnessUtils.UpdateWiresLengthForTwists(design, errorHandlingService);

                    logger.Debug("Updating design with user lengths");

                    // User lengths are merged from the saved harness design of the project, and
                    // then mismatching custom lengths are reported as warnings.
                    ExportUtils.UpdateDesignWithUserLengths(design, documentServiceSW.GetSavedHarnessDesign(project, false, false), true);
                    ExportUtils.ShowWarningsForWrongCustomLengths(design, errorHandlingService);

                    var properties = new List<Tuple<string,string>>();
                    var doc2 = documentServiceSW.GetCurrentDocument();
                    // In the SolidWorks API an empty configuration name selects the document-level
                    // custom properties.
                    var custProps = doc2.Extension.CustomPropertyManager[""];
                    // Only names starting with the project prefix are copied, matched ordinally.
                    // The prefix is stripped, so a name made of the prefix followed by Voltage is
                    // stored as Voltage.
                    foreach (string propName in ((string[])custProps.GetNames()).Where(x => x.StartsWith(DesignConstants.ProjectPropertiesPrefix, StringComparison.Ordinal)))
                    {
                        var realName = propName.Substring(DesignConstants.ProjectPropertiesPrefix.Length);
                        properties.Add(new Tuple<string, string>(realName, custProps.Get(propName)));
                    }
                    design.Properties = properties.ToArray();

                    return design;
                }
                finally
                {
                    // The inner try keeps a failure to switch back to assembly editing from
                    // replacing the returned design or the original exception. Such a failure is
                    // only logged.
                    try
                    {
                        //after collecting data we should not edit the sketch
                        GetAssemblyDocForSketchOperations()?.EditAssembly();
                    }
                    catch (Exception e)
                    {
                        MechatronicAddin.ErrorHandlingService.Logger.Warn(e, "Failed to activate assebly after collecting design");
                    }
                }
            }
        }
    }
}
