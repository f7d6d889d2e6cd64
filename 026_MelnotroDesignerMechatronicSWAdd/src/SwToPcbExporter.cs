/*
 * Builds the board design data (SwBoardDesignData) for a SolidWorks board assembly: outline, Z
 * range and thickness, copper layers, holes, cutouts, areas, component types, configuration
 * variants, and fillet and chamfer point transforms. GetDesignData is the entry point. It hands
 * RF20 boards to GetDesignRF20Data and otherwise builds a single-region or multi-region outline
 * itself. Both paths store the result in boardContext.BoardData. Variant collection switches the
 * assembly's active configuration, but only while the Variants sequence is being enumerated. Most
 * validation steps log warnings through the error handling service, and many do so only when
 * showErrors is true.
 */
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.SWAddIn.Design;
using Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex;
using Melnotro.Designer.Mechatronic.SWAddIn.Extensions;
using Melnotro.Designer.Mechatronic.SWAddIn.Serialization;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using System;
using System.Collections.Generic;
using System.Linq;
using Melnotro.Designer.Mechatronic.Contracts.Design.Board;
using static Melnotro.Designer.Mechatronic.Contracts.ShapeComparisonUtility;
using Melnotro.Designer.Mechatronic.Design;
using System.Data;
using Melnotro.Designer.Mechatronic.Contracts.Utilities;
using Melnotro.Designer.Mechatronic.SWAddIn.Design.SmartSketches;
using static Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex.RegionsExporter;
using System.ComponentModel.Composition;
using LogEntry = Melnotro.Designer.Mechatronic.Contracts.LogEntry;

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    /// <summary>
    /// Holds the injected services used by the instance methods. The static helpers (outline,
    /// regions, RF20 areas) take everything they need as parameters and can be called without an
    /// instance.
    /// </summary>
    public class SwToPcbExporter
    {
        /// <summary>
        /// Set only by the constructor. Most of these services are passed on to SwComponents when
        /// component types are built. settingselneTra supplies the copper and via collaboration
        /// switches and the minimum component height.
        /// </summary>
        readonly IErrorHandlingService errorHandlingService;
        readonly ServerSettingsLazyCache serverSettingsCache;
        readonly IDesignChangesPolicy designChangesPolicy;
        readonly IBoardGeometryService boardGeometryService;
        readonly IDocumentService documentService;
        readonly ISwSettingselneTra settingselneTra;
        readonly SerializedSwComponentsStorage serializedSwComponentsStorage;
        readonly IMeasurementUnitselneTra measurementUnitselneTra;
        /// <summary>
        /// Tolerance passed to TopologyHelper when region outlines are merged into one contour and
        /// when that contour is simplified. It is expressed in the same integer coordinates the
        /// shapes use.
        /// </summary>
        private const int Epsilon = 1000;

        /// <summary>
        /// MEF import: it is filled in by composition after construction, not by the constructor,
        /// so it stays null until the container satisfies imports. Shape equality in cutout
        /// de-duplication, cutout synchronization and RF20 area merging depends on it.
        /// </summary>
        [Import] IDesignShapeService designShapeService;
        /// <summary>
        /// Stores the services without checking them. Any null argument only fails later, when the
        /// method that uses it runs.
        /// </summary>
        public SwToPcbExporter(
            IErrorHandlingService errorHandlingService,
            ServerSettingsLazyCache serverSettingsCache,
            IDesignChangesPolicy designChangesPolicy,
            IBoardGeometryService boardGeometryService,
            IDocumentService documentService,
            ISwSettingselneTra settingselneTra,
            IMeasurementUnitselneTra measurementUnitselneTra,
            SerializedSwComponentsStorage serializedSwComponentsStorage)
        {
            this.errorHandlingService = errorHandlingService;
            this.serverSettingsCache = serverSettingsCache;
            this.designChangesPolicy = designChangesPolicy;
            this.boardGeometryService = boardGeometryService;
            this.documentService = documentService;
            this.settingselneTra = settingselneTra;
            this.measurementUnitselneTra = measurementUnitselneTra;
            this.serializedSwComponentsStorage = serializedSwComponentsStorage;
        }

        /// <summary>
        /// Returns the outline of a single-region board part as a ComplexShape, read from the
        /// sketch of its board extrusion. It also reports the board's Z range through boardZRange.
        /// It returns null when the part, the extrusion feature or its sketch is missing.
        /// </summary>
        public static ComplexShape GetSingleRegionBoardOutline(
            AssemblyDoc assembly,
            PartDoc outlinePart,
            IErrorHandlingService errorHandlingService,
            out BoardZRange boardZRange,
            bool showErrors = false)
        {
            using (new ScopesLogger(MechatronicAddin.ErrorHandlingService))
            {
                // Assigned first so that the out parameter has a value on every early null return.
                boardZRange = default(BoardZRange);
                ModelDoc2 partDoc = (ModelDoc2)outlinePart;
                if (partDoc == null)
                {
                    return null;
                }
                // The extrusion's Z range is converted from SolidWorks units to board coordinates,
                // one value at a time, through SwToPcb.
                boardZRange = partDoc.GetBoardExtrusionZRange().Convert(d => SwUnitConverter.SwToPcb(d));
                // When the board body does not include solder, each collaboration copper layer
                // widens the range outward. Example: ZTop 1600 and ZBottom 0 with 35-thick top and
                // bottom layers become ZTop 1635 and ZBottom -35.
                if (!partDoc.GetBoardIncludesSolder())
                {
                    foreach (BoardCopperLayer copperLayer in assembly.GetCopperLayers().Where(copperLayer => copperLayer.IsCopperCollaborationLayer()))
                    {
                        if (copperLayer.IsTopLayer())
                        {
                            boardZRange = new BoardZRange(boardZRange.ZTop + copperLayer.Thickness, boardZRange.ZBottom);
                        }
                        else if (copperLayer.IsBottomLayer())
                        {
                            boardZRange = new BoardZRange(boardZRange.ZTop, boardZRange.ZBottom - copperLayer.Thickness);
                        }
                    }
                }

                // A range with no positive thickness is only reported, and only when showErrors is
                // set. The outline is still returned.
                if (showErrors && boardZRange.ZTop <= boardZRange.ZBottom)
                {
                    errorHandlingService.LogWarning(Properties.LocalizedStrings.WarningFailedRetrieveBoardThickness);
                }

                Feature outlineExtrusionFeature = partDoc.GetBoardExtrusionFeature();

                if (outlineExtrusionFeature == null)
                {
                    return null;
                }

                // The outline comes from the sketch sub-feature of the extrusion. The
                // null-conditional call means a missing sub-feature ends in the null check below.
                Sketch outlineSketch = (Sketch)outlineExtrusionFeature.GetSketchSubFeature()?.GetSpecificFeature();

                if (outlineSketch == null)
                {
                    return null;
                }

                var shape = SwShapeFactory.GetBoardSketchShape(outlineSketch);

                if (showErrors && ComplexShape.HasSpline(shape))
                {
                    SwHoleCollector.LogWarning_SplinesAreNotSupportedForObject(Properties.LocalizedStrings.BoardOutline);
                }

                // Callers always receive a ComplexShape, so a single shape is wrapped as its only
                // member.
                if (shape is ComplexShape complexShape)
                {
                    return complexShape;
                }
                return new ComplexShape() { Shapes = new[] { shape } };
            }
        }

        /// <summary>
        /// Get board design data from active doc
        /// </summary>
        /// <param name="boardContext"></param>
        /// <param name="showErrors"></param>
        /// <returns></returns>
        public SwBoardDesignData GetDesignData(SwBoardContext boardContext, bool showErrors)
        {
            using (new ScopesLogger(MechatronicAddin.ErrorHandlingService))
            {
                // RF20 boards take a separate path that builds everything from the region parts.
                // The code below handles single-region boards and multi-region boards detected on
                // the outline part.
                if (boardContext.MultiRegionContext.IsRF20Board)
                {
                    return GetDesignRF20Data(boardContext, serializedSwComponentsStorage, showErrors);
                }

                if (boardContext.BoardOutlinePart == null)
                {
                    errorHandlingService.LogError("Board part is missing");
                    return null;
                }

                List<SplitLine> splitLines = null;
                Dictionary<BoardRegion, Feature> boardRegions = null;
                // This test picks the outline builder. Both branches assign boardZRange, which is
                // declared inside the first branch. splitLines and boardRegions stay null on the
                // single-region branch, and that is what the region block further down checks.
                var isBoardRF20 = RigidFlexHelper.IsMultiRegionBoard(null, (ModelDoc2)boardContext.BoardOutlinePart);
                ComplexShape boardOutline = isBoardRF20 ?
                    RegionsExporter.GetMultiRegionBoardOutline(boardContext, out splitLines, out boardRegions, out var boardZRange, showErrors) :
                    GetSingleRegionBoardOutline(boardContext.Assembly, boardContext.SwBoard.OutlinePart, errorHandlingService, out boardZRange, showErrors);
                List<BoardComponentType> boardStackupComponentTypes = SwComponents.GetBoardComponents(boardContext, errorHandlingService, serverSettingsCache, designChangesPolicy, boardGeometryService, documentService, settingselneTra, serializedSwComponentsStorage);

                // Component types whose model cannot be uploaded are left out of the output. Their
                // designators are still added to boardDesignators below, so the hole collector
                // sees them.
                List<BoardComponentType> hiddenComponentTypes = boardStackupComponentTypes.Where(BoardComponentTypeUtils.IsMcadComponentTypeModelUnableToUpload).ToList();
                if (showErrors)
                {
                    foreach (var x in hiddenComponentTypes)
                        errorHandlingService.LogWarning(string.Format(Plugin.Common.Properties.LocalizedStrings.Part__0_not_sent_to_ecad_because_no_physical_geometry, x.BodyShape.ModelData.ModelDisplayName));
                }

                List<BoardComponentType> boardComponentTypes = boardStackupComponentTypes.Except(hiddenComponentTypes).ToList();

                // Flattens every component's designator into one set, so duplicate designators
                // collapse. The set is filled in by CollectDesignators and then used by
                // DesignateUnrecognizedEntities, in that order, before holes and cutouts are
                // retrieved.
                var boardDesignators = new HashSet<string>(boardStackupComponentTypes.Select(x => x.Components).SelectMany(x => x).Select(x => x.Designator));

                boardContext.SwBoard.HoleCollector.CollectDesignators(boardDesignators);
                boardContext.SwBoard.HoleCollector.DesignateUnrecognizedEntities(boardDesignators);
                var holes = boardContext.SwBoard.HoleCollector.RetrieveHoles();
                // ValidateHoles is lazy. ToList runs it exactly once here, so each no-circle
                // warning is logged once.
                var filteredHoles = ValidateHoles(holes, errorHandlingService, showErrors).ToList();
                var cutouts = boardContext.SwBoard.HoleCollector.RetrieveCutouts(showErrors);
                var routeToolPathCutouts = boardContext.Assembly.GetRouteToolPathCutouts();
                // Route tool path cutouts from the assembly are appended after the ones the hole
                // collector found in the board part.
                cutouts = cutouts.Concat(routeToolPathCutouts);
                var areas = this.GetBoardAreas(boardContext, showErrors);

                // Prefers the active project's assembly and falls back to the active SolidWorks
                // document. When both are null, the coordinate system translation becomes a
                // default point.
                var currDoc = documentService.ActiveProjectContext?.GetProjectAssembly() as ModelDoc2 ?? SwHostingService.SwHostApp.SolidActiveDoc?.UnsafeObject;

                // The same integer thickness is used for BoardThickness and for the single
                // electrical layer below.
                int thickness = System.Convert.ToInt32(boardZRange.Thickness);

                var designData = new SwBoardDesignData(boardContext, boardComponentTypes, filteredHoles, cutouts, areas, errorHandlingService)
                {
                    BoardOutline = boardOutline,
                    BoardThickness = thickness,
                    BoardLayers = new[]
                    {
                        new BoardLayer
                        {
                            LayerType = BoardLayerType.BoarElectricalLayer,
                            Thickness = thickness
                        }
                    }.ToList(),
                    CopperLayers = boardContext.Assembly.GetCopperLayers().ToList(),

                    Vias = boardContext.Assembly.GetCopperLayerFeatures(DesignConstants.ViaLayerName).Any() ? new List<BoardVia>().ToArray() : null,
                    BoardColor = GetBoardPartColor((ModelDoc2)boardContext.BoardOutlinePart, boardRegions),
                    CoordinateSystemTranslation = GetActiveProjectCoorinateSystemTranslation(currDoc),
                    CopperLayersOffsets = boardContext.Assembly.GetCopperLayersZOffsets(),
                    PointTransformSets = GetFilletsAndChamfers(boardContext)
                };

                // The minimum component height setting is in millimetres and is converted into
                // board coordinates.
                designData.MinimalHeightComponentsShown = measurementUnitselneTra.UnitToCoord(BoardUnitType.Mm, settingselneTra.IgnoreComponentsSmallerThanHeight);

                // The board offset is set only when both named reference planes exist in the
                // assembly. Otherwise BoardOffsetMcadToEcadOrigin keeps its initial value.
                var refPlaneX = SwParts.FindFirstRefPlane((ModelDoc2)boardContext.Assembly, (feature) =>
                {
                    return feature.Name == DesignConstants.EcadOriginRefPlaneNameX;
                });
                var refPlaneY = SwParts.FindFirstRefPlane((ModelDoc2)boardContext.Assembly, (feature) =>
                {
                    return feature.Name == DesignConstants.EcadOriginRefPlaneNameY;
                });
                if (refPlaneX != null && refPlaneY != null)
                {
                    var refX = refPlaneX.GetDefinition();
                    var refY = refPlaneY.GetDefinition();

                    // The plane distance is unsigned, and ReverseDirection supplies the sign.
                    // Example: Distance 0.01 with ReverseDirection gives -0.01 before conversion.
                    // Z is always 0.
                    double xTransform = refX.ReverseDirection ? -refX.Distance : refX.Distance;
                    double yTransform = refY.ReverseDirection ? -refY.Distance : refY.Distance;

                    designData.BoardOffsetMcadToEcadOrigin = new BoardPoint(SwUnitConverter.SwToPcb(xTransform), SwUnitConverter.SwToPcb(yTransform), 0);
                }

                // The variants are built lazily. Configurations are switched and variant component
                // types are added only when Variants is enumerated.
                designData.Variants = GetBoardVariants(boardContext);

                // The context receives the same object that is returned. The region data added
                // below is therefore visible through boardContext.BoardData as well.
                boardContext.BoardData = designData;

                // Only the multi-region branch fills regions, split lines and bending lines.
                // Dictionary.Add throws if two regions share a name.
                if (isBoardRF20 && boardRegions != null)
                {
                    designData.BoardRegions = new Dictionary<string, BoardRegion>();
                    foreach (var item in boardRegions)
                    {
                        designData.BoardRegions.Add(item.Key.Name, item.Key);
                    }

                    designData.BoardSplitLines = splitLines;
                    designData.BoardBendingLines = BendingExporter.GetBoardBendingLines(boardContext, boardContext.BoardOutlinePart as ModelDoc2);
                }

                // Runs after the data is built, so the configuration warnings are logged last.
                UpdateCopperAndViasToSettingsCorrespondance(boardContext.Assembly);

                return designData;
            }
        }

        /// <summary>
        /// Returns only the areas whose shape is closed. Each open area is reported with its
        /// designator and dropped. Geometry is not requested here.
        /// </summary>
        private IEnumerable<BoardArea> GetBoardAreas(SwBoardContext boardContext, bool showErrors)
        {
            var swBoardAreasHandler = new SwBoardAreasHandler((ModelDoc2)boardContext.BoardOutlinePart);
            var result = swBoardAreasHandler.GetBoardAreas(includeGeometry: false, showErrors: showErrors);
            var unclosed = result.Where(area => !area.Shape.IsClosed());
            foreach (var area in unclosed)
            {
                errorHandlingService.LogWarning("Board area " + area.Designator + " is ignored because it’s based on open sketch. Only closed single-contour sketches are supported for board areas.");
            }

            return result.Where(area => area.Shape.IsClosed());
        }

        /// <summary>
        /// Collects fillet and chamfer transforms: one set per RF20 region part, keyed by region
        /// name, or one set for the outline part with an empty region name. A part without usable
        /// fillets or chamfers adds nothing, so the list may be empty.
        /// </summary>
        private List<PointTransformSet> GetFilletsAndChamfers(SwBoardContext boardContext)
        {
            var swToPcb = new List<PointTransformSet>();
            if (boardContext.MultiRegionContext.IsRF20Board)
            {
                foreach (var rp in boardContext.MultiRegionContext.RegionParts20)
                {
                    // The pattern test skips any region whose model document is not a ModelDoc2,
                    // null included, and logs the region key.
                    if (rp.Value.GetModelDoc2() is ModelDoc2 regionPart == false)
                    {
                        errorHandlingService.Logger.Warn("Region model doc is null: " + rp.Key);
                        continue;
                    }

                    var points = GetPointTransformSet(boardContext, regionPart, rp.Key);

                    if (points != null)
                    {
                        swToPcb.Add(points);
                    }
                }
            }
            else
            {
                var boardPart = boardContext.BoardOutlinePart as ModelDoc2;
                if (boardPart == null)
                {
                    errorHandlingService.Logger.Warn("Board outline model doc is null");
                    return new List<PointTransformSet>();
                }
                var points = GetPointTransformSet(boardContext, boardPart, String.Empty);

                if (points == null)
                {
                    return swToPcb;
                }

                swToPcb.Add(points);
            }

            return swToPcb;
        }

        /// <summary>
        /// Returns null when the part has neither a usable fillet nor a usable chamfer, so callers
        /// can leave the part out. It also returns null when the extrusion feature or its sketch
        /// is missing.
        /// </summary>
        private PointTransformSet GetPointTransformSet(SwBoardContext boardContext, ModelDoc2 modelDoc, string regionName)
        {
            var transformSet = new List<PointBasedTransform>();

            var boardExtrusionFeature = modelDoc.GetBoardExtrusionFeature();
            Sketch outlineSketch = (Sketch)boardExtrusionFeature?.GetSketchSubFeature()?.GetSpecificFeature();
            if (outlineSketch == null)
            {
                return null;
            }

            var features = modelDoc.GetDocumentFeatures();

            // Type names are matched case-insensitively, and feature-tree order is kept. In
            // Transforms, all fillet transforms come before all chamfer transforms.
            var filletsBoardFeatures = features.Where(f => f.GetTypeName2().Equals("Fillet", StringComparison.OrdinalIgnoreCase));
            var chamfersBoardFeatures = features.Where(f => f.GetTypeName2().Equals("Chamfer", StringComparison.OrdinalIgnoreCase));

            transformSet.AddRange(GetFilletsPointTransformSet(boardContext, modelDoc, filletsBoardFeatures));
            transformSet.AddRange(GetChamfersPointTransformSet(boardContext, modelDoc, chamfersBoardFeatures));

            if (!transformSet.Any())
            {
                return null;
            }

            // SketchPart is always the board outline part, even for an RF20 region. The
            // SketchChangesApplicator is bound to the part the features were read from.
            return new PointTransformSet()
            {
                RegionName = regionName,
                SketchFeature = outlineSketch,
                Transforms = transformSet,
                SketchPart = boardContext.BoardOutlinePart,
                SketchChangesApplicator = new SketchChangesApplicator(modelDoc, errorHandlingService)
            };
        }

        /// <summary>
        /// Turns each qualifying fillet into one FiletTransform per edge, holding the fillet's
        /// default radius and the edge's X and Y. A fillet that fails any shape check is logged and
        /// skipped as a whole.
        /// </summary>
        private IEnumerable<PointBasedTransform> GetFilletsPointTransformSet(SwBoardContext boardContext, ModelDoc2 modelDoc, IEnumerable<Feature> filletsBoardFeatures)
        {
            var result = new List<PointBasedTransform>();

            foreach (var feature in filletsBoardFeatures)
            {
                var filletDef = feature.GetDefinition() as ISimpleFilletFeatureData2;
                // Only circular, non-curvature-continuous, simple (Type 0), single-radius,
                // full-edge, symmetric fillets pass. That leaves one constant radius per corner.
                if (filletDef.ConicTypeForCrossSectionProfile != (int)swFeatureFilletProfileType_e.swFeatureFilletCircular
                    || filletDef.CurvatureContinuous)
                {
                    errorHandlingService.Logger.Warn("Fillet is skipped. Fillet type is not circular. " + feature.Name);
                    continue;
                }

                if (filletDef.Type != 0)
                {
                    errorHandlingService.Logger.Warn("Fillet is skipped. Fillet type is not simple. " + feature.Name);
                    continue;
                }

                if (filletDef.IsMultipleRadius)
                {
                    errorHandlingService.Logger.Warn("Fillet is skipped. IsMultipleRadius is true. " + feature.Name);
                    continue;
                }
                if (filletDef.EnablePartialEdgeParameters)
                {
                    errorHandlingService.Logger.Warn("Fillet is skipped. EnablePartialEdgeParameters is true. " + feature.Name);
                    continue;
                }

                if (filletDef.AsymmetricFillet)
                {
                    errorHandlingService.Logger.Warn("Fillet is skipped. AsymmetricFillet is true. " + feature.Name);
                    continue;
                }

                // Edges can be read only after AccessSelections. Every path out of this iteration,
                // the early continue included, calls ReleaseSelectionAccess once.
                filletDef.AccessSelections(modelDoc, null);
                var edges = (object[])filletDef.Edges;
                if (edges == null || edges.Any() == false)
                {
                    errorHandlingService.Logger.Warn("Fillet edges are absent in: " + feature.Name);
                    filletDef.ReleaseSelectionAccess();
                    continue;
                }

                // Marks where this fillet's transforms start, so that a failing edge can roll back
                // only this fillet's entries.
                int firstFilletTransformIndex = result.Count;
                for (int i = 0; i < edges.Length; i++)
                {
                    var edge = (Edge)edges[i];
                    double[] startPoint = edge.IGetStartVertex().GetPoint();
                    double[] endPoint = edge.IGetEndVertex().GetPoint();

                    // The start and end must match in X and Y, so the edge projects to one board
                    // point. An edge running straight along Z, such as a vertical corner edge of
                    // an extruded board, satisfies this. The comparison against double.Epsilon
                    // means the match must be practically exact.
                    if (Math.Abs(startPoint[0] - endPoint[0]) > double.Epsilon || Math.Abs(startPoint[1] - endPoint[1]) > double.Epsilon)
                    {
                        errorHandlingService.Logger.Warn("Fillet is skipped. Start and End of Edge not equal. " + feature.Name);
                        result.RemoveRange(firstFilletTransformIndex, result.Count - firstFilletTransformIndex);
                        // This break abandons the rest of this fillet's edges, and transforms
                        // already added for its earlier edges are removed. Access is released
                        // after the loop.
                        break;
                    }

                    // Radius and point are converted to board coordinates, and Z is fixed at 0.
                    // The start vertex is used because it equals the end vertex in X and Y.
                    var filletPoint = new FiletTransform
                    {
                        Name = feature.Name,
                        OriginalFeature = feature,
                        Radius = SwUnitConverter.SwToPcb(filletDef.DefaultRadius),
                        Point = new BoardPoint(SwUnitConverter.SwToPcb(startPoint[0]), SwUnitConverter.SwToPcb(startPoint[1]), 0)
                    };
                    result.Add(filletPoint);
                }

                filletDef.ReleaseSelectionAccess();
            }

            return result;
        }

        /// <summary>
        /// Same procedure as for fillets: one ChamferTransform per edge, and the whole chamfer is
        /// skipped if any edge fails.
        /// </summary>
        private IEnumerable<PointBasedTransform> GetChamfersPointTransformSet(SwBoardContext boardContext, IModelDoc2 modelDoc, IEnumerable<Feature> chamfersBoardFeatures)
        {
            var result = new List<PointBasedTransform>();

            foreach (var feature in chamfersBoardFeatures)
            {
                var chamferDef = feature.GetDefinition() as IChamferFeatureData2;

                chamferDef.AccessSelections(modelDoc, null);
                var edges = (object[])chamferDef.Edges;
                if (edges == null || edges.Any() == false)
                {
                    errorHandlingService.Logger.Warn("Chamfer edges are absent in: " + feature.Name);
                    chamferDef.ReleaseSelectionAccess();
                    continue;
                }

                // Only equal-distance chamfers are kept, compared at indices 0 and 1. The first
                // distance is then stored as the chamfer size.
                double firstDistance = chamferDef.GetEdgeChamferDistance(0);
                double secondDistance = chamferDef.GetEdgeChamferDistance(1);

                if (Math.Abs(firstDistance - secondDistance) > double.Epsilon)
                {
                    errorHandlingService.Logger.Warn("Chamfer is skipped. Distances are not equal. " + feature.Name);
                    chamferDef.ReleaseSelectionAccess();
                    continue;
                }

                // Start of this chamfer's entries, used to roll them back when a later edge of the
                // same chamfer fails the X/Y test.
                int firstChamferTransformIndex = result.Count;
                for (int i = 0; i < edges.Length; i++)
                {
                    var edge = (Edge)edges[i];
                    double[] startPoint = edge.IGetStartVertex().GetPoint();
                    double[] endPoint = edge.IGetEndVertex().GetPoint();

                    if (Math.Abs(startPoint[0] - endPoint[0]) > double.Epsilon || Math.Abs(startPoint[1] - endPoint[1]) > double.Epsilon)
                    {
                        errorHandlingService.Logger.Warn("Chamfer is skipped. Start and End of Edge not equal. " + feature.Name);
                        result.RemoveRange(firstChamferTransformIndex, result.Count - firstChamferTransformIndex);
                        break;
                    }

                    var chamferPoint = new ChamferTransform
                    {
                        Name = feature.Name,
                        OriginalFeature = feature,
                        Distance = SwUnitConverter.SwToPcb(firstDistance),
                        Point = new BoardPoint(SwUnitConverter.SwToPcb(startPoint[0]), SwUnitConverter.SwToPcb(startPoint[1]), 0)
                    };
                    result.Add(chamferPoint);
                }

                chamferDef.ReleaseSelectionAccess();
            }
            return result;
        }


        #region Logs
        /// <summary>
        /// Warns when copper or via geometry exists in the assembly but the matching collaboration
        /// setting is off. At most one warning is logged, and the first matching case wins.
        /// </summary>
        void UpdateCopperAndViasToSettingsCorrespondance(AssemblyDoc assembly)
        {
            bool isEnableCopperSettings = settingselneTra.EnableCopperCollaboration;
            bool isEnableViaSettings = settingselneTra.EnableViasCollaboration;
            bool isCopperExists = assembly.IsAnyTrueCopperLayerExistsAndNotSuppressed();
            bool isViasExists = assembly.IsAnyTrueCopperLayerExistsAndNotSuppressed(DesignConstants.InterLayerName, DesignConstants.ViaLayerName);

            // Case order matters. Example: both settings off, copper present, no vias skips the
            // first two cases and logs the Critical copper warning. Both off with copper and vias
            // present logs only the Alert.
            if (!isEnableCopperSettings && !isEnableViaSettings && isCopperExists && isViasExists)
            {
                errorHandlingService.LogWarning(Plugin.Common.Properties.LocalizedStrings.WarningCopperAndViasArePeresetButSettignsIsOff, logType: LogEntry.LogType.Alert);
                return;
            }

            if (isEnableCopperSettings && !isEnableViaSettings && isViasExists)
            {
                errorHandlingService.LogWarning(Plugin.Common.Properties.LocalizedStrings.WarningViasIArePresentButSettingsIsOff, logType: LogEntry.LogType.ConfigurationWarning);
                return;
            }

            if (!isEnableCopperSettings && isCopperExists)
            {
                errorHandlingService.LogWarning(Plugin.Common.Properties.LocalizedStrings.WarningCopperIsPresentButSettingsIsOff, logType: LogEntry.LogType.Critical);
                return;
            }
        }
        #endregion

        /// <summary>
        /// Lazily drops holes of type HoleNoCircle and passes the others through in order. A
        /// warning is logged only when showErrors is set.
        /// </summary>
        IEnumerable<BoardHole> ValidateHoles(IEnumerable<BoardHole> holes, IErrorHandlingService errorHandlingService, bool showErrors)
        {
            foreach (var hole in holes)
            {
                if (hole.HoleType == HoleType.HoleNoCircle)
                {
                    if (showErrors)
                    {
                        errorHandlingService.LogWarning(string.Format(Properties.LocalizedStrings.Unable_send_hole__0_no_circle_in_sketch, hole.UniqueKey));
                    }
                    continue;
                }
                yield return hole;
            }
        }

        /// <summary>
        /// Builds the component variations for the configuration that is active when enumeration
        /// starts. Results are keyed by designator for base parts and by variant name for hidden
        /// variant parts. Hidden variants also add missing component types to compTypeLib and may
        /// export their 3D part.
        /// </summary>
        private IEnumerable<ComponentVariation> CollectVariantVariations(
            SwBoardContext boardContext,
            List<BoardComponentType> compTypeLib,
            string exportedPartsFolderPath)
        {
            IEnumerable<SwAssemblyComponent> swAssemblyComponents;
            if (boardContext.MultiRegionContext.IsRF20Board == false)
            {
                var assemblyComponents = ComponentAssemblies.CollectSwAssemblyComponents(boardContext.Assembly, serializedSwComponentsStorage);
                swAssemblyComponents = assemblyComponents;
            }
            else
            {
                swAssemblyComponents = ComponentAssemblies.CollectSwAssemblyComponentsRF20(boardContext.Assembly, serializedSwComponentsStorage);
            }

            var results = new Dictionary<string, ComponentVariation>();

            foreach (var swAssemblyComponent in swAssemblyComponents)
            {
                var swComponent = swAssemblyComponent.Component;
                string designator = swComponent.Designator;
                string baseDesignator;
                string variantName;

                // Splits a variant reference into its base designator and variant name. When it
                // returns false, the designator is treated as a base part.
                bool isVariant = BoardVariants.VariantNameFromReference(designator, false, out baseDesignator, out variantName);

                // True when the instance exists and is not suppressed.
                bool instanceVisible = swComponent.Instance != null
                    && swComponent.Instance.GetSuppression() != (int)swComponentSuppressionState_e.swComponentSuppressed;

                // For base parts the first occurrence of a designator wins, and later duplicates
                // are ignored.
                if (isVariant == false)
                {
                    if (!results.ContainsKey(designator))
                    {
                        var x = new ComponentVariation()
                        {
                            Designator = designator,
                            VariantKind = instanceVisible ? ComponentVariation.Kind.BaseVisible : ComponentVariation.Kind.BaseHidden
                        };
                        results.Add(designator, x);
                    }
                    continue;
                }

                // Only suppressed or missing variant instances are recorded. A visible variant
                // instance adds nothing.
                if (!instanceVisible)
                {
                    string compTypeId = SwComponents.GetBoardComponentTypeId(
                        swComponent, errorHandlingService, serverSettingsCache);
                    bool isCCID = SwComponents.ComponentHasCCID(
                        swComponent, errorHandlingService, serverSettingsCache);

                    ComponentVariation x;
                    // A variation already stored under this variant name is updated in place.
                    // Otherwise a new one is created and added.
                    results.TryGetValue(variantName, out x);
                    if (x == null)
                    {
                        x = new ComponentVariation()
                        {
                            Designator = variantName
                        };
                        results.Add(variantName, x);
                    }
                    x.VariantKind = ComponentVariation.Kind.VariantHidden;
                    x.ComponentTypeId = compTypeId;

                    // The region's extrusion range is narrowed by the solder layer thicknesses
                    // before the top or bottom test. Example: ZTop 1635 with a 35-thick top solder
                    // layer becomes 1600. A missing layer gives a correction of 0.
                    var boardRegionExtrusionZRange = RigidFlexDocFeatures.GetBoardRegionExtrusionZRange((ModelDoc2)boardContext.BoardOutlinePart, swAssemblyComponent.BoardRegionName);
                    var copperLayers = boardContext.Assembly.GetCopperLayers().ToList();
                    int topCorrection = copperLayers.FirstOrDefault(l => ((l.IsTopLayer() && l.IsSolder()) || (l.PlatformLayerID < 1 && l.Name == "Top Solder")))?.Thickness ?? 0;
                    int bottomCorrection = copperLayers.FirstOrDefault(l => ((l.IsBottomLayer() && l.IsSolder()) || (l.PlatformLayerID < 1 && l.Name == "Bottom Solder")))?.Thickness ?? 0;

                    boardRegionExtrusionZRange = new BoardZRange(boardRegionExtrusionZRange.ZTop - topCorrection, boardRegionExtrusionZRange.ZBottom + bottomCorrection);
                    var bodyTransformation = BodyTransformation.FromTransformationMatrix(swComponent.Transformation);
                    // Translation is converted to integers with Convert.ToInt32, which rounds to
                    // the nearest value and sends halves to the even neighbour.
                    x.Location = new BoardPoint(Convert.ToInt32(bodyTransformation.TranslationX), Convert.ToInt32(bodyTransformation.TranslationY), 0);
                    x.Rotation = bodyTransformation.RotationZ;
                    x.Placement = boardGeometryService.IsTransformationOnTopOfBoard(swComponent.Transformation, boardRegionExtrusionZRange)
                        ? BoardComponentPlacement.Top : BoardComponentPlacement.Bottom;

                    // A component type is added only when no type in the library already has this
                    // Id. For a CCID part, the id is stored as CompanyComponentId and Id is left
                    // empty.
                    if (!compTypeLib.Exists(n => n.Id == compTypeId))
                    {
                        var componentVariant = new BoardComponentType()
                        {
                            BodyShape = SwComponents.MakeDefaultComponentShape(),
                            Id = isCCID ? "" : compTypeId,
                            CompanyComponentId = isCCID ? compTypeId : "",
                            ItemGuid = swComponent.GetProperty("Mechatronic Item Guid"),
                            RevisionGuid = swComponent.GetProperty("Mechatronic Revision Guid")
                        };

                        SwComponents.RetrieveModelParametersFromPart(componentVariant, swComponent, errorHandlingService, serverSettingsCache);
                        // The body is exported into the parts folder only when the component does
                        // not use a library 3D model.
                        if (!swComponent.GetIsUses3dModelFromAdLibrary())
                        {
                            SwComponents.Export3dBodyPart(exportedPartsFolderPath,
                                swComponent, componentVariant.BodyShape.ModelData, componentVariant.Id, false);
                        }

                        compTypeLib.Add(componentVariant);
                    }
                }
            }
            // All results are yielded after the whole loop. The side effects on compTypeLib
            // therefore happen on the first MoveNext, not as items are read.
            foreach (var x in results.Values)
            {
                yield return x;
            }
        }

        /// <summary>
        /// Yields one variant per configuration other than "Default", showing each configuration
        /// before its variations are collected. Variations is lazy too: it reads whichever
        /// configuration is active when it is enumerated, so it must be enumerated before the outer
        /// sequence advances.
        /// </summary>
        private IEnumerable<BoardVariant> CollectConfigurationVariants(SwBoardContext boardContext, List<BoardComponentType> compTypeLib, string exportedPartsFolderPath)
        {
            var assemblyDoc = (ModelDoc2)boardContext.Assembly;
            // Read on the first MoveNext, like the rest of this iterator body, and restored in
            // finally.
            string currentConfiguration = assemblyDoc.ConfigurationManager.ActiveConfiguration.Name;
            try
            {
                foreach (string configName in (assemblyDoc.GetConfigurationNames() as object[]).Select(s => s as string).Where(s => s != "Default"))
                {
                    var variant = new BoardVariant()
                    {
                        Name = configName,
                        Description = configName
                    };
                    assemblyDoc.ShowConfiguration2(configName);

                    variant.Variations = CollectVariantVariations(boardContext, compTypeLib, exportedPartsFolderPath);
                    yield return variant;
                }
            }
            finally
            {
                // Runs when enumeration finishes or the enumerator is disposed, for example by
                // foreach. The user's configuration is therefore shown again even after an
                // exception.
                assemblyDoc.ShowConfiguration2(currentConfiguration);
            }
        }

        /// <summary>
        /// The library is passed in empty and filled in as the variants are enumerated.
        /// </summary>
        private BoardVariants GetBoardVariants(SwBoardContext boardContext)
        {
            var variants = new BoardVariants();
            variants.Variants = CollectConfigurationVariants(boardContext, variants.ComponentTypeVariantLibrary, boardContext.ExportedPartsFolderPath);

            return variants;
        }

        /// <summary>
        /// Returns 0 for a null document. Otherwise it uses the part's material values, or the
        /// given feature's values for all configurations, and converts them to a packed colour.
        /// </summary>
        uint GetBoardPartColor(ModelDoc2 partModelDoc, Feature regionExtrusionFeature = null)
        {
            if (partModelDoc == null)
            {
                return 0;
            }

            double[] materialPropertyValues = partModelDoc.MaterialPropertyValues;
            if (regionExtrusionFeature != null)
            {
                materialPropertyValues = (double[])regionExtrusionFeature.GetMaterialPropertyValues2((int)swInConfigurationOpts_e.swAllConfiguration, null);
            }

            return SwDocFeatures.GetMaterialPropertyValuesFromArray(materialPropertyValues);
        }

        /// <summary>
        /// For region boards, the colour comes from the extrusion of the first rigid region in
        /// dictionary order. Without regions, or with only flex regions, the part colour is used.
        /// </summary>
        uint GetBoardPartColor(ModelDoc2 partModelDoc, Dictionary<BoardRegion, Feature> boardRegions)
        {
            if (boardRegions != null)
            {
                if (boardRegions.Any(x => !x.Key.IsFlex))
                {
                    return GetBoardPartColor(partModelDoc, boardRegions.First(x => !x.Key.IsFlex).Value);
                }
            }

            return GetBoardPartColor(partModelDoc);
        }

        /// <summary>
        /// Reads the translation from two document custom properties. A missing document, an empty
        /// value or a value that does not parse as an int gives a default point.
        /// </summary>
        BoardPoint GetActiveProjectCoorinateSystemTranslation(ModelDoc2 currDoc)
        {
            if (currDoc == null)
            {
                return new BoardPoint();
            }

            string xCoord = SwDocumentService.GetDocumentCustomProperty(currDoc, "Mechatronic_CSTranslationX");
            string yCoord = SwDocumentService.GetDocumentCustomProperty(currDoc, "Mechatronic_CSTranslationY");

            if (string.IsNullOrEmpty(xCoord) || string.IsNullOrEmpty(yCoord))
            {
                return new BoardPoint();
            }

            // Both parses always run, and the combined result is true only if both succeed.
            // Example: "1200" and "abc" give a default point.
            bool isParsed = int.TryParse(xCoord, out int x);
            isParsed &= int.TryParse(yCoord, out int y);

            if (!isParsed)
            {
                return new BoardPoint();
            }

            return new BoardPoint(x, y, 0);
        }

        /// <summary>
        /// Flattens the per-part cutout lists and keeps one cutout per geometric shape. It then
        /// keeps the first cutout of each designator, warning when other cutouts under that
        /// designator have a different shape.
        /// </summary>
        IEnumerable<BoardCutout> ExcludeDuplicateCuouts(List<List<BoardCutout>> cutouts)
        {
            if (!cutouts.Any())
            {
                return new List<BoardCutout>();
            }
            var result = new List<BoardCutout>();

            var allCutouts = cutouts.SelectMany(c => c).ToList();

            var boardCutouts = new List<BoardCutout>();
            // Grouping relies on GeometricShapeComparer. Shapes that Equal treats as the same must
            // also hash the same, or they land in separate groups.
            var groups = allCutouts.GroupBy(x => x.Shape, new GeometricShapeComparer(designShapeService));

            foreach (var group in groups)
            {
                boardCutouts.Add(group.First());
            }

            var designatorsGroup = boardCutouts.GroupBy(c => c.Designator);
            var designators = designatorsGroup.Select(g => g.Key).ToList();

            foreach (var group in designatorsGroup)
            {
                BoardCutout firstCutout = group.First();
                result.Add(firstCutout);
                if (group.Count() <= 1)
                {
                    continue;
                }

                // Example: if C1 is found in two region parts with different sketches, the first
                // C1 is kept and the warning names C1.
                foreach (var cutout in group.Skip(1))
                {
                    if (!Equal(firstCutout.Shape, cutout.Shape, designShapeService))
                    {
                        MechatronicAddin.ErrorHandlingService.LogWarning(string.Format(Properties.LocalizedStrings.MessageCutoutSketchShouldBeUpdatedInAllRegions0, group.First().Designator));
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Sets NeedUpdate on each cutout that overlaps at least one region: true when some
        /// overlapped region part has no sketch whose first hole contour equals the cutout's shape.
        /// Cutouts that overlap no region keep their NeedUpdate value.
        /// </summary>
        private void ValidateCutoutsSynchronization(
          IEnumerable<BoardCutout> cutouts,
          IEnumerable<RegionObjectInfo> regionObjectInfos,
          List<BoardRegion> boardRegions,
          bool showErrors)
        {
            var cutoutRegions = new Dictionary<BoardCutout, List<BoardRegion>>();

            // Builds the cutout-to-regions map from shape intersection. A cutout may map to
            // several regions.
            foreach (var cutout in cutouts)
            {
                foreach (var region in boardRegions)
                {
                    if (cutout.Shape.IsShapeIntersectedWith(region.Shape))
                    {
                        if (cutoutRegions.TryGetValue(cutout, out var regions))
                        {
                            regions.Add(region);
                        }
                        else
                        {
                            cutoutRegions[cutout] = new List<BoardRegion> { region };
                        }
                    }
                }
            }

            foreach (var cutout in cutoutRegions)
            {
                foreach (var affectedRegion in cutout.Value)
                {
                    var cutoutNeedUpdate = true;
                    // Regions with no matching region info are skipped, so they cannot mark the
                    // cutout as outdated.
                    var regionObjectInfo = regionObjectInfos.FirstOrDefault(i => i.BoardRegion.Name == affectedRegion.Name);
                    if (regionObjectInfo == null)
                    {
                        continue;
                    }
                    var boardFeatures = regionObjectInfo.RegionPart.GetDocumentFeatures();
                    if (boardFeatures.Any())
                    {
                        foreach (var feature in boardFeatures)
                        {
                            var sketchFeature = feature.GetSketchSubFeature();
                            if (sketchFeature != null && sketchFeature.GetSpecificFeature() is Sketch sketch)
                            {
                                // Only the first hole contour of each sketch is compared. One
                                // equal sketch is enough to treat that region as up to date.
                                var existCutoutRegion = SwShapeFactory.GetSketchContoursAsHoles(sketch).FirstOrDefault();
                                if (existCutoutRegion != null && Equal(cutout.Key.Shape, existCutoutRegion.Shape, designShapeService))
                                {
                                    cutoutNeedUpdate = false;
                                    break;
                                }
                            }
                        }
                    }

                    cutout.Key.NeedUpdate = cutoutNeedUpdate;
                    if (cutout.Key.NeedUpdate)
                    {
                        if (showErrors)
                        {
                            MechatronicAddin.ErrorHandlingService.LogWarning(string.Format(Properties.LocalizedStrings.WarningCutoutIsExtendsFromRegionRF20, cutout.Key.Designator), logType: LogEntry.LogType.CutoutWarning);
                        }
                        // On the first region that needs an update, the warning is logged (if
                        // showErrors) and the remaining regions of this cutout are not checked.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// For each RF20 region part, reports cut features overlapping the region that appear in
        /// the feature tree after the first split line. Their names are listed in a single error
        /// per part.
        /// </summary>
        private void ValidateRF20CutoutHoleFeatureTreePosition(SwBoardContext context, List<BoardRegion> boardRegions)
        {
            foreach (var part in context.MultiRegionContext.RegionParts20)
            {

                var features = (part.Value.GetModelDoc() as ModelDoc2).GetDocumentFeatures();

                // index tracks each feature's position in the tree. Every branch, the early
                // continues included, advances it once per feature.
                int index = 0;
                List<Tuple<int, string>> holeFeatureIndexes = new List<Tuple<int, string>>();
                int firstSplitLineFeatureIndex = -1;
                var sktRegion = boardRegions.FirstOrDefault(r => r.Name == part.Key);
                if (sktRegion == null)
                {
                    errorHandlingService.Logger.Error("Can't find region " + part.Key + " to validate holes indexes");
                    continue;
                }

                foreach (var feature in features)
                {
                    // Only the first PLine sets this index. It stays -1 when there is none, and
                    // then no check is done.
                    if (feature.GetTypeName2() == "PLine" &&
                        firstSplitLineFeatureIndex == -1)
                    {
                        firstSplitLineFeatureIndex = index;
                    }

                    // Hole features are cuts, matched by either type name, or ICE features that
                    // are not the region's own extrusion.
                    if (feature.GetTypeName2() == "Cut" ||
                        feature.GetTypeName() == "Cut" ||
                        (feature.GetTypeName2() == "ICE" && !RigidFlexDocFeatures.IsRegionExtrusionFeature(feature)))
                    {

                        var sketch = feature.IGetFirstSubFeature()?.GetSpecificFeature2() as Sketch;
                        if (sketch == null)
                        {
                            errorHandlingService.Logger.Error("Can't find sketch for feature " + feature.Name + " to validate holes indexes.");
                            index++;
                            continue;
                        }

                        object[] contours = (object[])sketch.GetSketchRegions();
                        if (contours == null)
                        {
                            errorHandlingService.Logger.Error("Feature " + feature.Name + " does not have inner regions.");
                            index++;
                            continue;
                        }

                        for (int i = 0; i < contours.Length; i++)
                        {
                            var regionDescription = new SwShapeFactory.RegionDescription((SketchRegion)contours[i]);
                            if (regionDescription != null && regionDescription.OuterLoop != null)
                            {
                                // A feature is recorded once, at its first sketch region whose
                                // outer loop intersects this region's outline.
                                if (TopologyHelper.HasIntersections(
                                        sktRegion.Shape, SwShapeFactory.GetSketchShape(regionDescription.OuterLoop.GetEdges()), true))
                                {
                                    holeFeatureIndexes.Add(new Tuple<int, string>(index, feature.Name));
                                    break;
                                }
                            }
                        }
                    }

                    index++;
                }

                // The check also does nothing when the first PLine is feature 0, because only
                // holes positioned after a split line are reported.
                if (firstSplitLineFeatureIndex > 0)
                {
                    var errorFeatureNameList = holeFeatureIndexes.Where(p => p.Item1 > firstSplitLineFeatureIndex).Select(p => p.Item2);
                    if (errorFeatureNameList.Any())
                    {
                        errorHandlingService.LogError(
                            string.Format(
                                Properties.LocalizedStrings.ErrorMessageCutoutPositionInvalid,
                                part.Key,
                                string.Join(", ", errorFeatureNameList))
                            );
                    }
                }
            }
        }

        /// <summary>
        /// Merges the sketch outlines of all region extrusions into one board contour using the
        /// Epsilon tolerance, and simplifies it. Nested ComplexShapes in the result are flattened
        /// into primitives, so Shapes holds a flat list.
        /// </summary>
        public static ComplexShape GetMultiRegionBoardOutlineRF20(SwBoardContext boardContext, List<SplitLine> splitLines, Dictionary<BoardRegion, Feature> boardRegions)
        {
            using (new ScopesLogger(MechatronicAddin.ErrorHandlingService))
            {
                var regions = new Dictionary<BoardRegion, ComplexShape>();
                foreach (var boardRegion in boardRegions)
                {
                    var sketchSubFeature = boardRegion.Value.GetSketchSubFeature();
                    var regionOutlineShape = SwShapeFactory
                      .GetBoardSketchShape(sketchSubFeature?.GetSpecificFeature() as Sketch);
                    regions[boardRegion.Key] = new ComplexShape() { Shapes = new[] { regionOutlineShape } };
                }

                IEnumerable<GeometricShape> contour = TopologyHelper
                  .SimplifyContour(TopologyHelper.GetContourAndExtractSplitLines(regions, Epsilon, out splitLines), Epsilon).ToList();

                var outlineShape = new List<GeometricShape>();
                foreach (var shape in contour)
                {
                    if (shape is ComplexShape complexShape)
                    {
                        outlineShape.AddRange(ShapeComparisonUtility.SplitShapeToPrimitives(complexShape.Shapes));
                        continue;
                    }

                    outlineShape.Add(shape);
                }

                return new ComplexShape() { Shapes = outlineShape.ToArray() };
            }
        }

        /// <summary>
        /// Maps each RF20 region to its outline shape. ToDictionary throws if two entries share the
        /// same region key.
        /// </summary>
        public static Dictionary<BoardRegion, ComplexShape> GetRegions(SwBoardContext boardContext)
        {
            return GetRegionsInfoRF20(boardContext)?.Select(o => o.BoardRegion)
                .ToDictionary(x => x, y => y.Shape);
        }

        /// <summary>
        /// Lazily yields one RegionObjectInfo per RF20 region part. The part, region, extrusion and
        /// optional sheet-metal conversion feature are looked up on every enumeration.
        /// </summary>
        public static IEnumerable<RegionObjectInfo> GetRegionsInfoRF20(SwBoardContext boardContext, IEnumerable<BoardRegion> regions = null)
        {
            // Runs only when enumeration starts, and again on every new enumeration, because this
            // is an iterator.
            boardContext.MultiRegionContext.Initialize(regions);

            foreach (var regionPartPair in boardContext.MultiRegionContext.RegionParts20)
            {
                var regionPart = regionPartPair.Value.GetModelDoc2() as ModelDoc2;

                // The conversion feature must be a SolidToSheetMetal named "Convert-Solid..."
                // whose name ends with one of the region keys. Otherwise the property is null.
                var sheetMetalConversion = regionPart.GetDocumentFeatures().FirstOrDefault(f =>
                    f.GetTypeName2() == "SolidToSheetMetal"
                    && f.Name.StartsWith("Convert-Solid")
                    && boardContext.MultiRegionContext.RegionParts20.Any(r => f.Name.EndsWith(r.Key)));

                var region = RegionsExporter.GetRegions(boardContext.Assembly, regionPart, boardContext.MultiRegionContext.ComponentAssemblies, boardContext.MultiRegionContext.IsRF20Board)
                    .FirstOrDefault();

                // A part with no region gives the default pair and is skipped.
                if (region.Equals(new KeyValuePair<BoardRegion, Feature>()))
                {
                    continue;
                }

                yield return new RegionObjectInfo()
                {
                    RegionPart = regionPart,
                    BoardRegion = region.Key,
                    Extrusion = region.Value,
                    SheetMetalConversion = sheetMetalConversion,
                    RegionContour = region.Key.Shape.GetSketchRegionContour()
                };
            }
        }

        /// <summary>
        /// Builds the RF20 design data from the region parts: layers, split lines, holes,
        /// de-duplicated cutouts, areas, outline and components. It runs the cutout validations and
        /// stores the result in boardContext.BoardData.
        /// </summary>
        public SwBoardDesignData GetDesignRF20Data(SwBoardContext boardContext, SerializedSwComponentsStorage componentsStorage, bool showErrors = false)
        {
            boardContext.MultiRegionContext.Initialize();

            // allRegionInfos is a deferred sequence. Each enumeration below reruns
            // GetRegionsInfoRF20, including its Initialize call.
            var allRegionInfos = GetRegionsInfoRF20(boardContext);

            var boardRegions = allRegionInfos.Select(o => o.BoardRegion).ToList();
            var splitLines = new List<SplitLine>();
            var allRegions = new List<KeyValuePair<BoardRegion, List<BoardLine>>>();
            foreach (var regionInfo in allRegionInfos)
            {
                var boardLines = TopologyHelper.ExtractLines(regionInfo.BoardRegion.Shape);
                allRegions.Add(new KeyValuePair<BoardRegion, List<BoardLine>>(regionInfo.BoardRegion, boardLines));
            }
            var boardLayers = new List<BoardCopperLayer>();
            // Rigid regions come first (IsFlex false sorts before true). A layer id and name pair
            // is kept from the first region that has it, so rigid layer definitions win.
            foreach (var rigidRegionInfo in allRegionInfos.OrderBy(info => info.BoardRegion.IsFlex))
            {
                foreach (var copperLayer in RigidFlexDocFeatures.GetRegionCopperLayers(rigidRegionInfo.RegionPart))
                {
                    if (!boardLayers.HasLayerWithIdAndName(copperLayer.PlatformLayerID, copperLayer.Name))
                    {
                        boardLayers.Add(copperLayer);
                    }
                }
            }
            splitLines = RegionsExporter.ExtractBoardSplitlines(allRegions);

            var currDoc = documentService.ActiveProjectContext?.ProjectAssembly as ModelDoc2 ?? SwHostingService.SwHostApp.SolidActiveDoc?.UnsafeObject;

            var boardDesignators = new HashSet<string>();

            boardContext.MultiRegionContext.SwBoardAssemblyRF20.HoleCollector.CollectDesignators(boardDesignators);
            boardContext.MultiRegionContext.SwBoardAssemblyRF20.HoleCollector.DesignateUnrecognizedEntities(boardDesignators);
            var holes = boardContext.MultiRegionContext.SwBoardAssemblyRF20.HoleCollector.RetrieveHoles();
            // Cutouts are collected per part, then de-duplicated across parts before the route
            // tool path cutouts are appended.
            var cutouts = ExcludeDuplicateCuouts(boardContext.MultiRegionContext.SwBoardAssemblyRF20.HoleCollector.RetrieveCutoutsByParts());
            var routeToolPathCutouts = boardContext.Assembly.GetRouteToolPathCutouts();
            cutouts = cutouts.Concat(routeToolPathCutouts);
            // Both validations run before the design data is created. The first sets NeedUpdate on
            // the cutout objects passed on below.
            ValidateCutoutsSynchronization(cutouts, allRegionInfos, boardRegions, showErrors);
            ValidateRF20CutoutHoleFeatureTreePosition(boardContext, boardRegions);
            var areas = GetBoardAreas(boardContext, designShapeService, componentsStorage, includeGeometry: true, showErrors);
            // Thickness is the highest region layer top among the regions.
            var boardThickness = allRegionInfos.Max(r => r.BoardRegion.RegionLayerZTop);

            // Component types go in through the initializer rather than the constructor, and
            // hidden component types are not filtered out on this path.
            var designData = new SwBoardDesignData(boardContext, new List<BoardComponentType>(), holes, cutouts, areas, errorHandlingService)
            {
                BoardOutline = GetMultiRegionBoardOutlineRF20(boardContext, splitLines, allRegionInfos.ToDictionary(r => r.BoardRegion, r => r.Extrusion)),
                BoardThickness = boardThickness,
                BoardLayers = new[]
                {
                    new BoardLayer
                    {
                        LayerType = BoardLayerType.BoarElectricalLayer,
                        Thickness = boardThickness
                    }
                }.ToList(),
                CopperLayers = boardLayers,

                Vias = boardContext.Assembly.GetCopperLayerFeatures(DesignConstants.ViaLayerName).Any() ? new List<BoardVia>().ToArray() : null,

                BoardColor = GetBoardPartColor((ModelDoc2)boardContext.BoardOutlinePart, allRegionInfos.ToDictionary(r => r.BoardRegion, r => r.Extrusion)),
                CoordinateSystemTranslation = GetActiveProjectCoorinateSystemTranslation(currDoc),

                CopperLayersOffsets = boardContext.Assembly.GetCopperLayersZOffsets(isRigidFlex: true),
                ComponentTypes = SwComponents.GetBoardComponents(
                        boardContext, errorHandlingService, serverSettingsCache, designChangesPolicy, boardGeometryService, documentService, settingselneTra, componentsStorage),
                IsRF20Design = true,
                PointTransformSets = GetFilletsAndChamfers(boardContext)
            };

            // Dictionary.Add throws if two regions share a name.
            designData.BoardRegions = new Dictionary<string, BoardRegion>();
            foreach (var region in boardRegions)
            {
                designData.BoardRegions.Add(region.Name, region);
            }

            designData.BoardSplitLines = splitLines;
            designData.BoardBendingLines = BendingExporter.GetBendingLinesRf20(allRegionInfos);
            designData.MinimalHeightComponentsShown = measurementUnitselneTra.UnitToCoord(BoardUnitType.Mm, settingselneTra.IgnoreComponentsSmallerThanHeight);

            boardContext.BoardData = designData;

            return designData;
        }

        /// <summary>
        /// Merges board areas from the rigid RF20 region parts only. The first area with a given
        /// UniqueID and Designator is kept. When a later copy's shape differs, that area is
        /// reported once if showErrors is set.
        /// </summary>
        public static List<BoardArea> GetBoardAreas(SwBoardContext boardContext, IDesignShapeService designShapeService, SerializedSwComponentsStorage componentsStorage, bool includeGeometry = false, bool showErrors = false)
        {
            var result = new List<BoardArea>();
            var areasWithDifferentGeometry = new List<BoardArea>();
            foreach (var boardRF20RegionPart in boardContext.MultiRegionContext.RigidRegionParts20)
            {
                var boardAreasHandler = new SwBoardAreasHandler(boardRF20RegionPart.IGetModelDoc());
                var areas = boardAreasHandler.GetBoardAreas(includeGeometry: false, showErrors: showErrors);
                foreach (var boardArea in areas)
                {
                    var existBoardArea = result.FirstOrDefault(x => x.UniqueID == boardArea.UniqueID && x.Designator == boardArea.Designator);
                    if (existBoardArea == null)
                    {
                        result.Add(boardArea);
                    }
                    else
                    {
                        if (!ShapeComparisonUtility.Equal(existBoardArea.Shape, boardArea.Shape, designShapeService))
                        {
                            if (!areasWithDifferentGeometry.Any(x => x.UniqueID == existBoardArea.UniqueID && x.Designator == existBoardArea.Designator))
                            {
                                areasWithDifferentGeometry.Add(existBoardArea);
                            }
                        }
                    }
                }
            }

            if (showErrors)
            {
                // The warning names the area's designator when there is one, and its UniqueID
                // otherwise.
                areasWithDifferentGeometry.ToList()
                    .ForEach(d => MechatronicAddin.ErrorHandlingService.LogWarning(string.Format(Properties.LocalizedStrings.MessageBoardAreaSketchShouldBeUpdatedInAllRegions0, !string.IsNullOrEmpty(d.Designator) ? d.Designator ?? "" : d.UniqueID)));
            }

            return result;
        }

        /// <summary>
        /// Equality comparer that treats shapes as equal when ShapeComparisonUtility.Equal does. It
        /// is used to group cutouts by geometry.
        /// </summary>
        private class GeometricShapeComparer : IEqualityComparer<GeometricShape>
        {
            private IDesignShapeService designShapeService;

            public GeometricShapeComparer(IDesignShapeService designShapeService)
            {
                this.designShapeService = designShapeService;
            }

            public bool Equals(GeometricShape first, GeometricShape second)
            {
                return ShapeComparisonUtility.Equal(first, second, designShapeService);
            }

            /// <summary>
            /// The hash is built from the integer coordinates of the start and end points, so the
            /// same shape object always hashes the same.
            /// </summary>
            public int GetHashCode(GeometricShape value)
            {
                return value.GetStartPoint().X ^ value.GetStartPoint().Y + 10 * (value.GetEndPoint().X ^ value.GetEndPoint().Y);
            }
        }
    }
}
