/*
 * Builds temporary SolidWorks bodies that highlight pending board design changes and wraps each
 * one in an indication item. Public calls enter through CreateIndicationItem for board and MBA
 * part bodies and through CreateIndicationItemForObject for board objects. Both paths turn a board
 * shape into planar curves, trim a sheet on a plane at a given Z and extrude it along +Z, all
 * through CreateIndicatorExtrusionBody. Component previews instead copy real model bodies, or fall
 * back to a bounding-box extrusion when a part has several bodies. BeginPreviewMode and
 * EndPreviewMode are meant to be called as a pair, and they share a map that records the bend
 * features suppressed on rigid-flex boards.
 */
#pragma warning disable CS0009 // Metadata file could not be opened

using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Contracts.Design.Board;
using Melnotro.Designer.Mechatronic.Contracts.Utilities;
using Melnotro.Designer.Mechatronic.Core;
using Melnotro.Designer.Mechatronic.Design;
using Melnotro.Designer.Mechatronic.SWAddIn;
using Melnotro.Designer.Mechatronic.SWAddIn.Design;
using Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex;
using Melnotro.Designer.Mechatronic.SWAddIn.Extensions;
using Melnotro.Designer.Mechatronic.SWAddIn.Serialization;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    /// <summary>
    /// Exported through MEF as the board indication service, so every [Import] field below is set
    /// by the composition container and not by this class.
    /// </summary>
    [Export(typeof(IBoardIndicationService))]
    internal class SwBoardIndicationService : IBoardIndicationService, IApplicationSpecific
    {
        /// <summary>
        /// Used two ways: added in PCB units above the board thickness to lift the outline
        /// indicator, and as a multiplier on the board thickness to size hole indicators.
        /// </summary>
        private const int IndicationExtrudeAdditionlHeight = 50;
        /// <summary>
        /// Name of the folder under the system temp path that holds the preview part files imported
        /// for Copy and MBA indications.
        /// </summary>
        private const string SwpcbPreviews = "SWPCB_Previews";

        [Import]
        private ISwHostingService hostingService;

        [Import]
        private IRepositoryService repositoryService;

        [Import]
        private IServerConnectionService serverConnectionService;

        [Import]
        private IBoardGeometryService boardGeometryService;

        [Import]
        private ISwDocumentService documentService;

        [Import]
        private ISwBoardDesignService designService;

        [Import]
        private IErrorHandlingService errorHandlingService;

        /// <summary>
        /// Incremented before each use, so the first temporary preview part name gets 2; this keeps
        /// file names distinct within one service instance.
        /// </summary>
        private int indicationId = 1;
        /// <summary>
        /// Maps a board outline document path to the bend features that BeginPreviewMode
        /// suppressed, so EndPreviewMode can unsuppress exactly those features on the same
        /// document.
        /// </summary>
        private Dictionary<string, IEnumerable<Feature>> documentPathToSupressedBends = new Dictionary<string, IEnumerable<Feature>>();
        private SwBoardContext CreateIndicationBoardContext(object configuration, SwBoardDesignData boardData)
        {
            SwBoardContext context = new SwBoardContext
            {
                Assembly = hostingService.GetCurrentAssembly(),
                Configuration = (SwDesigndataConfiguration)configuration,
                BoardData = boardData
            };
            if (context.Assembly == null)
            {
                return null;
            }
            SwComponents.TryFindBoardOutlinePart(context.Assembly, out var boardOutlineComponent, out var boardOutlinePart);
            context.BoardOutlineComponent = (Component2)boardOutlineComponent;
            context.BoardOutlinePart = boardOutlinePart;
            context.MultiRegionContext.Initialize(null);
            SwComponents.CloseOpenParts(context);
            repositoryService.DownloadMissing3dBodyModels(serverConnectionService.CheckConnectionStatus(true, false), context.BoardData.GetAll3dBodyModels(true).ToList(), context.DownloadedModelsFolderPath, context.DownloadedProjectModelsFolderPath);
            SwHostingService.SwHostApp.ActivateDoc(((ModelDoc2)context.Assembly).GetPathName(), false);
            return context;
        }

        /// <summary>
        /// Builds a body covering the whole new board outline for Outline changes, displayed
        /// against the current board outline part when a SolidWorks context exists.
        /// </summary>
        private IChangeIndicationItem CreateIndicationItemForBoardOutline(IndicationContext dataContext)
        {
            var currentBoardData = dataContext.CurrentDesignData as SwBoardDesignData;
            SwBoardContext currentContext = currentBoardData?.SwContext;
            BoardDesignData newBoardData = dataContext.NewDesignData as BoardDesignData;

            // An identity matrix leaves the body at the coordinates it was modeled in, since the
            // extrusion already sits at the board's Z.
            MathTransform transform = SwTransform.ConvertDoubleMatrixToMathTransform(LinearAlgebra.Matricies.DoubleMatrix.Identity(4), 1.0);
            // The extrusion starts above the board and is one board thickness deep. Example:
            // thickness 1600 gives Z from 1650 to 3250 in PCB units.
            Body2 result = CreateIndicatorExtrusionBody(newBoardData.BoardOutline, newBoardData.BoardThickness + IndicationExtrudeAdditionlHeight, newBoardData.BoardThickness);
            if (result == null)
            {
                return null;
            }

            return new SwBlinkedIndicationItem(result, currentContext?.BoardOutlinePart, null, transform,
                new IndicationMaterial { Color = 0x00FF00FF, Scale = 1.0, Transparency = 0.5 });
        }

        private IChangeIndicationItem CreateIndicationItemForMBA(IndicationContext dataContext)
        {
            SwBoardContext context = (dataContext.CurrentDesignData as SwBoardDesignData)?.SwContext;
            BoardDesignData newBoardData = dataContext.NewDesignData as BoardDesignData;

            MathTransform transform = SwTransform.ConvertDoubleMatrixToMathTransform(LinearAlgebra.Matricies.DoubleMatrix.Identity(4), 1.0);
            Body2 result = CreateIndicatorExtrusionBody(newBoardData.BoardOutline, newBoardData.BoardThickness + IndicationExtrudeAdditionlHeight, newBoardData.BoardThickness);
            if (result == null)
            {
                return null;
            }

            return new SwBlinkedIndicationItem(
                result,
                context?.BoardOutlinePart,
                null,
                transform,
                new IndicationMaterial { Color = 0x00FF00FF, Scale = 1.0, Transparency = 0.5 });

        }

        /// <summary>
        /// Dispatches one board object change to the matching indication item. Outline changes are
        /// handled first because they need no current SolidWorks context; every other type needs
        /// the current SwBoardDesignData and its context, and returns null without them.
        /// </summary>
        private IChangeIndicationItem SwCreateIndicationItemForObject(
            IndicationContext dataContext,
            BoardObject boardObject,
            DesignChangeItem changeItem,
            ServerSettingsLazyCache serverSettingsCache)
        {
            DataChangeType changeType = changeItem.ChangeType;
            if (changeType == DataChangeType.Outline)
            {
                return CreateIndicationItemForBoardOutline(dataContext);
            }

            if (!(dataContext.CurrentDesignData is SwBoardDesignData currentBoardData))
            {
                return null;
            }

            SwBoardContext currentContext = currentBoardData.SwContext;
            if (currentContext == null)
            {
                return null;
            }

            SwComponents.TryFindBoardOutlinePart(currentContext.Assembly, out var boardOutlineComponent, out var boardOutlinePart);
            // One storage object, opened on the board outline part, is shared by body creation and
            // by every designator lookup below, so all of them read the same serialized component
            // data.
            SerializedSwComponentsStorage serializedSwComponentsStorage = new SerializedSwComponentsStorage((ModelDoc2)boardOutlinePart, errorHandlingService);

            Body2 indicationBody = CreateIndicationBody(dataContext, boardObject, changeType, serverSettingsCache, serializedSwComponentsStorage);
            if (indicationBody == null)
            {
                return null;
            }

            // The Z range comes from the board region named by the new object, when that object is
            // a BoardComponent.
            BoardZRange boardZRange = currentBoardData.GetBoardRegionZRange((changeItem.NewObject as BoardComponent)?.BoardRegionName);

            var copperLayers = currentContext.Assembly.GetCopperLayers().ToList();
            // A solder layer's thickness is taken either from a top layer flagged as solder or
            // from an unnumbered layer (PlatformLayerID below 1) named "Top Solder"; when neither
            // exists the thickness is 0 and the range is left unchanged.
            int topThickness = copperLayers.FirstOrDefault(l => l.IsTopLayer() && l.IsSolder() || l.PlatformLayerID < 1 && l.Name == "Top Solder")?.Thickness ?? 0;
            int bottomThickness = copperLayers.FirstOrDefault(l => l.IsBottomLayer() && l.IsSolder() || l.PlatformLayerID < 1 && l.Name == "Bottom Solder")?.Thickness ?? 0;

            // Shrinks the range by the solder thicknesses. Example: ZTop 1700, ZBottom 0, top 20
            // and bottom 20 give a range from 1680 down to 20.
            boardZRange = new BoardZRange(boardZRange.ZTop - topThickness, boardZRange.ZBottom + bottomThickness);

            // Add, Modify and Replace indications are enlarged by 10 percent; Delete, Place and
            // Copy stay at scale 1.0.
            double indicationScale = (changeType == DataChangeType.Add || changeType == DataChangeType.Modify || changeType == DataChangeType.Replace) ? 1.1 : 1.0;

            var indicationMaterial = new IndicationMaterial { Color = 0x00FF00FF, Scale = indicationScale, Transparency = 0.5 };

            switch (changeType)
            {
                // Modify and Replace keep the indicator on the existing component: start and
                // target transform are the same scaled placement, so the item does not move.
                case DataChangeType.Modify:
                case DataChangeType.Replace:
                    SwAssemblyComponent existingSwComponent = designService.GetSwComponentByDesignator(currentContext, boardObject.Designator, serializedSwComponentsStorage);
                    if (existingSwComponent == null)
                    {
                        return null;
                    }

                    // The existing component's transform is already in SolidWorks space, so it is
                    // not passed through TranslationPcbToSw, unlike the board-derived transforms
                    // further down.
                    MathTransform scaledExistingTransform = SwTransform.ConvertDoubleMatrixToMathTransform(existingSwComponent.Component.Transformation,
                        indicationMaterial.Scale);
                    return new SwTransformIndicationItem(indicationBody, currentContext.BoardOutlinePart, scaledExistingTransform,
                        scaledExistingTransform, indicationMaterial);

                // Delete moves the indicator from a start transform to a target transform. When
                // the existing component and a BoardComponent new object are both found, it moves
                // from the component's current SolidWorks placement to where the new data places
                // it.
                case DataChangeType.Delete:
                    SwAssemblyComponent existingSwComponentToDelete = designService.GetSwComponentByDesignator(currentContext, boardObject.Designator, serializedSwComponentsStorage);
                    var deleteComponent = changeItem.NewObject as BoardComponent;
                    if (existingSwComponentToDelete != null && deleteComponent != null)
                    {
                        MathTransform indicationTransform = SwTransform.ConvertDoubleMatrixToMathTransform(existingSwComponentToDelete.Component.Transformation,
                            indicationMaterial.Scale);
                        var components = deleteComponent.ComponentType?.BodyShape?.ModelData;
                        // The inner body transform is used when the current component does not
                        // take its 3D model from the AD library, or when the ECAD side supplies a
                        // raw 3D model; otherwise the whole component transform is used.
                        var computedTransform = !existingSwComponentToDelete.Component.GetIsUses3dModelFromAdLibrary() || components?.IsEcadProvidesRaw3dModel == true
                            ? deleteComponent.GetInnerBodyTransformationOnBoard(boardZRange, errorHandlingService)
                            : deleteComponent.GetComponentTransformationOnBoard(boardZRange);

                        computedTransform = SwTransform.TranslationPcbToSw(computedTransform);
                        MathTransform targetTransform = SwTransform.ConvertDoubleMatrixToMathTransform(computedTransform, indicationMaterial.Scale);
                        return new SwTransformIndicationItem(indicationBody, currentContext.BoardOutlinePart, indicationTransform,
                            targetTransform, indicationMaterial);
                    }

                    // Fallback when no SolidWorks component or no new BoardComponent is available:
                    // the start comes from the board object itself and the target from the object
                    // with the same designator in the new design data.
                    MathTransform currentTransform = SwTransform.ConvertDoubleMatrixToMathTransform(
                        boardObject.GetBoardObjectTransformation(boardZRange).TranslationPcbToSw(),
                        indicationMaterial.Scale);
                    var newBoardData = dataContext.NewDesignData as BoardDesignData;
                    BoardObject projectBoardObject;
                    // Holes are looked up by UniqueID as well as by designator; every other object
                    // type uses the designator alone.
                    if (boardObject is BoardHole hole)
                    {
                        projectBoardObject = newBoardData.GetBoardObjectByDesignator(boardObject.Designator, hole.UniqueID);
                    }
                    else
                    {
                        projectBoardObject = newBoardData.GetBoardObjectByDesignator(boardObject.Designator);
                    }

                    MathTransform projectTransform = SwTransform.ConvertDoubleMatrixToMathTransform(
                        projectBoardObject.GetBoardObjectTransformation(boardZRange).TranslationPcbToSw(),
                        indicationMaterial.Scale);

                    return new SwTransformIndicationItem(indicationBody, currentContext.BoardOutlinePart, currentTransform,
                        projectTransform, indicationMaterial);
                // Place always blinks at the new position. A free 3D body component uses its inner
                // body transform, other components use the component transform, and non-components
                // use the generic board object transformation.
                case DataChangeType.Place:
                    var transformedPlaceComponent = boardObject.ObjectType == BoardObjectType.Component && boardObject is BoardComponent placedComponent
                        ? (placedComponent.IsFree3DBody
                            ? placedComponent.GetInnerBodyTransformationOnBoard(boardZRange, errorHandlingService)
                            : placedComponent.GetComponentTransformationOnBoard(boardZRange))
                        : boardObject.GetBoardObjectTransformation(boardZRange);
                    transformedPlaceComponent = transformedPlaceComponent.TranslationPcbToSw();
                    // Scale 1.0 is passed here even though the material carries the chosen scale.
                    MathTransform placedTransform = SwTransform.ConvertDoubleMatrixToMathTransform(transformedPlaceComponent, 1.0);
                    return new SwBlinkedIndicationItem(indicationBody, currentContext.BoardOutlinePart, null, placedTransform, indicationMaterial);
                // Add and Copy blink at the new position; a component always uses its inner body
                // transform here, with no free 3D body check as in Place.
                case DataChangeType.Add:
                case DataChangeType.Copy:
                    var transformedComponent = boardObject.ObjectType == BoardObjectType.Component && boardObject is BoardComponent addedComponent
                        ? addedComponent.GetInnerBodyTransformationOnBoard(boardZRange, errorHandlingService)
                        : boardObject.GetBoardObjectTransformation(boardZRange);
                    transformedComponent = transformedComponent.TranslationPcbToSw();
                    MathTransform placeTransform = SwTransform.ConvertDoubleMatrixToMathTransform(transformedComponent, 1.0);
                    return new SwBlinkedIndicationItem(indicationBody, currentContext.BoardOutlinePart, null, placeTransform, indicationMaterial);
            }

            // Change types not listed above produce no indication.
            return null;
        }

        /// <summary>
        /// Picks the body builder by object type; a null object or any other type yields null.
        /// </summary>
        private Body2 CreateIndicationBody(
            IndicationContext dataContext,
            BoardObject boardObject,
            DataChangeType changeType,
            ServerSettingsLazyCache serverSettingsCache,
            SerializedSwComponentsStorage storage)
        {
            if (boardObject == null)
            {
                return null;
            }

            switch (boardObject.ObjectType)
            {
                case BoardObjectType.Component:
                    return CreateIndicatorBodyForComponent(dataContext, boardObject, changeType, serverSettingsCache, storage);
                case BoardObjectType.Hole:
                    return CreateIndicatorBodyForHole(dataContext, boardObject);
                case BoardObjectType.Cutout:
                    return CreateIndicatorBodyForCutout(dataContext, boardObject);
                case BoardObjectType.BoardArea:
                    return CreateIndicatorBodyForBoardArea(dataContext, boardObject);
            }

            return null;
        }

        /// <summary>
        /// Builds a slab centered on Z = 0 that reaches far above and below the board. Example:
        /// thickness 1600 gives dif 9600, start Z 800 - 9600 = -8800 and depth 19200 - 1600 =
        /// 17600, so the slab runs from -8800 to 8800, that is 5.5 thicknesses each way.
        /// </summary>
        private Body2 CreateIndicatorBodyForCutout(IndicationContext dataContext, BoardObject boardObject)
        {
            BoardDesignData currentBoardData = dataContext.NewDesignData as BoardDesignData;
            var boardCutout = boardObject as BoardCutout;
            int thickness = currentBoardData.BoardThickness;
            int dif = thickness * 6;
            return CreateIndicatorExtrusionBody(boardCutout.Shape, (thickness / 2) - dif, (dif * 2) - thickness);
        }

        private Body2 CreateIndicatorBodyForBoardArea(IndicationContext dataContext, BoardObject boardObject)
        {
            BoardDesignData currentBoardData = dataContext.NewDesignData as BoardDesignData;

            var boardArea = boardObject as BoardArea;
            // Bottom and Both start one area height below the board; any other placement starts at
            // Z = 0.
            int z = (boardArea.Placement == BoardComponentPlacement.Both || boardArea.Placement == BoardComponentPlacement.Bottom) ? -DesignConstants.BoardAreaHeightInPCBUnits : 0;
            int depth = DesignConstants.BoardAreaHeightInPCBUnits;

            // Both doubles the depth so the area spans from -height to +height; Bottom spans
            // -height to 0 and other placements 0 to +height.
            if (boardArea.Placement == BoardComponentPlacement.Both)
            {
                depth = depth * 2;
            }

            return CreateIndicatorExtrusionBody(boardArea.Shape, z, depth);
        }

        /// <summary>
        /// The hole outline comes from the geometry service, not straight from the hole object.
        /// </summary>
        private Body2 CreateIndicatorBodyForHole(IndicationContext dataContext, BoardObject boardObject)
        {
            var newBoardData = dataContext.NewDesignData as BoardDesignData;
            var hole = (BoardHole)boardObject;
            GeometricShape holeMoldShape = boardGeometryService.GetHoleShape(hole);

            int z = newBoardData.BoardThickness;
            // Example: thickness 1600 gives addition 80000, start Z 1600 - 80000 = -78400 and
            // depth 160000, so the indicator reaches Z 81600 and is centered on the board
            // thickness.
            int addition = z * IndicationExtrudeAdditionlHeight;

            return CreateIndicatorExtrusionBody(holeMoldShape, z - addition, addition * 2);
        }

        /// <summary>
        /// Converts a shape in PCB units into a solid: each segment becomes a modeler curve at
        /// height z, the curves trim a sheet on the plane at z, and the sheet is extruded depth
        /// units along +Z. Returns null when the trimmed sheet cannot be built; throws for shape
        /// types it cannot convert.
        /// </summary>
        private Body2 CreateIndicatorExtrusionBody(GeometricShape shape, int z, int depth)
        {
            List<Curve> curves = new List<Curve>();

            // A single shape is wrapped in a one-item ComplexShape so one loop handles both cases.
            if (!(shape is ComplexShape mask))
            {
                mask = new ComplexShape { Shapes = new GeometricShape[] { shape } };
            }

            // prvFinalPoint carries the end of the previous shape into the next shape's start, and
            // nextStart keeps the first shape's start so the last shape can end on it; adjacent
            // curves therefore share exact endpoints and the loop closes.
            BoardPoint? prvFinalPoint = null;
            BoardPoint? nextStart = null;
            Modeler modeler = SwHostingService.SwHostApp.Modeler?.UnsafeObject;
            foreach (GeometricShape shapeItem in mask.Shapes)
            {
                BoardPoint? prvItem = prvFinalPoint;
                BoardPoint? nextEnd = null;
                // Only the last shape gets the first shape's start as its forced end point; every
                // other shape picks its own end, which is then handed on.
                if (shapeItem == mask.Shapes.Last())
                {
                    nextEnd = nextStart;
                }

                Curve[] newCurves;
                switch (shapeItem.ShapeType)
                {
                    case GeometricShapeType.Polyline:
                        // A polyline is closed by itself only when it is the sole shape in the
                        // mask; inside a chain its ends are joined by the neighbouring shapes
                        // instead.
                        newCurves = CreateModelerCurveForPolyline((PolylineShape)shapeItem, modeler, z, mask.Shapes.Length == 1, ref prvItem, ref nextEnd);
                        break;
                    case GeometricShapeType.Circle:
                        newCurves = new[] { CreateModelerCurveForCircle((CircleShape)shapeItem, modeler, z, ref prvItem, ref nextEnd) };
                        break;
                    case GeometricShapeType.Arc:
                        newCurves = new[] { CreateModelerCurveForArc((ArcShape)shapeItem, modeler, z, ref prvItem, ref nextEnd) };
                        break;
                    case GeometricShapeType.Ellipse:
                        newCurves = new[] { CreateModelerCurveForEllipse((EllipseShape)shapeItem, modeler, z, ref prvItem, ref nextEnd) };
                        break;
                    case GeometricShapeType.EllipticalArc:
                        newCurves = new[] { CreateModelerCurveForEllipticalArc((EllipticalArcShape)shapeItem, modeler, z, ref prvItem, ref nextEnd) };
                        break;
                    case GeometricShapeType.BSpline:
                        newCurves = new[] { CreateModelerCurveForSpline((BSplineShape)shapeItem, modeler, z, ref prvItem, ref nextEnd) };
                        break;
                    default:
                        throw new Exception("Cannot build sketch from unsupported shape type");
                }

                curves.AddRange(newCurves);

                // Whatever end point the builder settled on becomes the forced start of the next
                // shape.
                prvFinalPoint = nextEnd;

                // After the first shape, prvItem holds the start that was used, and it is kept for
                // the last shape to close onto.
                if (shapeItem == mask.Shapes.First())
                {
                    nextStart = prvItem;
                }
            }

            // The sheet plane passes through height z with a +Z normal and the X axis as its
            // in-plane direction, so the curves, which are all built at the same z, lie on it.
            double[] pnt = new double[] { 0.0, 0.0, SwUnitConverter.PcbToSw(z) };
            double[] nrm = new double[] { 0, 0, 1.0 };
            double[] dir = new double[] { 1, 0, 0 };
            Surface surface = modeler.CreatePlanarSurface2(pnt, nrm, dir);

            Body2 sheet = surface.CreateTrimmedSheet4(curves.ToArray(), true);
            if (sheet == null)
            {
                return null;
            }

            // The extrusion direction is +Z, so the body always grows upward from z by depth
            // converted to SolidWorks units.
            var normzVector = (MathVector)(SwHostingService.SwHostApp.MathUtility?.UnsafeObject).CreateVector(new double[] { 0, 0, 1 });
            return modeler.CreateExtrudedBody(sheet, normzVector, SwUnitConverter.PcbToSw(depth));
        }

        /// <summary>
        /// Turns a polyline into trimmed line curves. startPoint and finalPoint work both ways: a
        /// value that is already set replaces the first or last vertex, and a null one is filled
        /// with that vertex so the caller can chain it on.
        /// </summary>
        private Curve[] CreateModelerCurveForPolyline(PolylineShape polyline, Modeler modeler, int z, bool closed, ref BoardPoint? startPoint, ref BoardPoint? finalPoint)
        {
            List<Curve> curves = new List<Curve>();

            List<BoardPoint> points = new List<BoardPoint>(polyline.Points);

            // Closing appends the first vertex again unless the ends already lie within a
            // tolerance of 10 PCB units of each other.
            if (closed && !MathUtilities.AreClose(polyline.Points.First(), polyline.Points.Last(), 10))
            {
                points.Add(polyline.Points.First());
            }

            BoardPoint? previousPoint = null;
            for (int i = 0; i < points.Count; i++)
            {
                BoardPoint? currentPoint = points[i];
                if (i == 0)
                {
                    if (!startPoint.HasValue)
                    {
                        startPoint = currentPoint;
                    }
                    else
                    {
                        // Snaps the first vertex to the start handed in, so this polyline begins
                        // exactly where the previous shape ended.
                        currentPoint = startPoint;
                    }
                }
                else
                {
                    if (i == points.Count - 1)
                    {
                        if (!finalPoint.HasValue)
                        {
                            finalPoint = currentPoint;
                        }

                        // The last vertex is always replaced by finalPoint, which is either the
                        // forced end or this vertex itself.
                        currentPoint = finalPoint;
                    }

                    double[] lnStart = new double[] { SwUnitConverter.PcbToSw(previousPoint.Value.X), SwUnitConverter.PcbToSw(previousPoint.Value.Y), SwUnitConverter.PcbToSw(z) };
                    double[] lnEnd = new double[] { SwUnitConverter.PcbToSw(currentPoint.Value.X), SwUnitConverter.PcbToSw(currentPoint.Value.Y), SwUnitConverter.PcbToSw(z) };
                    double[] lineRayDir = new double[] { lnEnd[0] - lnStart[0], lnEnd[1] - lnStart[1], 0 };
                    // Segments shorter than 1e-6 in SolidWorks units are skipped; previousPoint is
                    // left unchanged, so the next segment starts from the last kept vertex.
                    if (Math.Abs(lineRayDir[0]) < 1e-6 && Math.Abs(lineRayDir[1]) < 1e-6)
                    {
                        continue;
                    }

                    lineRayDir = SwTransform.NormalizeVector3(lineRayDir);

                    // The modeler builds an infinite line from a point and a unit direction, which
                    // is then trimmed to the segment.
                    Curve line = (modeler.CreateLine(lnStart, lineRayDir)) as Curve;
                    if (line == null)
                    {
                        continue;
                    }

                    line = line.CreateTrimmedCurve2(lnStart[0], lnStart[1], lnStart[2], lnEnd[0], lnEnd[1], lnEnd[2]);
                    if (line != null)
                    {
                        curves.Add(line);
                    }
                }

                previousPoint = currentPoint;
            }

            return curves.ToArray();
        }

        /// <summary>
        /// Builds the circle as a full arc from the shape's start and end points, and records those
        /// points as the chain points when none are forced. Forced points do not change this curve.
        /// </summary>
        private Curve CreateModelerCurveForCircle(CircleShape circle, Modeler modeler, int z, ref BoardPoint? startPoint, ref BoardPoint? finalPoint)
        {
            double startX = SwUnitConverter.PcbToSw(circle.GetStartPoint().X);
            double startY = SwUnitConverter.PcbToSw(circle.GetStartPoint().Y);
            double endX = SwUnitConverter.PcbToSw(circle.GetEndPoint().X);
            double endY = SwUnitConverter.PcbToSw(circle.GetEndPoint().Y);

            if (!startPoint.HasValue)
            {
                startPoint = circle.GetStartPoint();
            }

            if (!finalPoint.HasValue)
            {
                finalPoint = circle.GetEndPoint();
            }

            double[] center = new double[] { SwUnitConverter.PcbToSw(circle.Center.X), SwUnitConverter.PcbToSw(circle.Center.Y), SwUnitConverter.PcbToSw(z) };
            double[] normal = new double[] { 0, 0, 1 };
            double[] start = new double[] { startX, startY, SwUnitConverter.PcbToSw(z) };
            double[] end = new double[] { endX, endY, SwUnitConverter.PcbToSw(z) };
            // Despite its name the variable holds half the diameter, that is the radius, which is
            // what CreateArc receives.
            double diameter = SwUnitConverter.PcbToSw(circle.Diameter) * 0.5;

            return modeler.CreateArc(center, normal, diameter, start, end) as Curve;
        }

        /// <summary>
        /// Computes the arc's end coordinates from center, radius and angles in degrees. Example:
        /// center (0,0), radius 1000 and start angle 90 give a start point at (0,1000) before unit
        /// conversion.
        /// </summary>
        private Curve CreateModelerCurveForArc(ArcShape arc, Modeler modeler, int z, ref BoardPoint? startPoint, ref BoardPoint? finalPoint)
        {
            double sAngle = MathUtilities.DegreesToRadians(arc.StartAngle);
            double sX = SwUnitConverter.PcbToSw(arc.Center.X) + (SwUnitConverter.PcbToSw(arc.Radius) * Math.Cos(sAngle));
            double sY = SwUnitConverter.PcbToSw(arc.Center.Y) + (SwUnitConverter.PcbToSw(arc.Radius) * Math.Sin(sAngle));
            double eAngle = MathUtilities.DegreesToRadians(arc.EndAngle);
            double eX = SwUnitConverter.PcbToSw(arc.Center.X) + (SwUnitConverter.PcbToSw(arc.Radius) * Math.Cos(eAngle));
            double eY = SwUnitConverter.PcbToSw(arc.Center.Y) + (SwUnitConverter.PcbToSw(arc.Radius) * Math.Sin(eAngle));

            if (!startPoint.HasValue)
            {
                startPoint = arc.StartPoint;
            }

            if (!finalPoint.HasValue)
            {
                finalPoint = arc.EndPoint;
            }

            double[] center = new double[] { SwUnitConverter.PcbToSw(arc.Center.X), SwUnitConverter.PcbToSw(arc.Center.Y), SwUnitConverter.PcbToSw(z) };
            // A clockwise arc gets a -Z normal so that the arc runs the other way round between
            // the same two points.
            double[] normal = new double[] { 0, 0, arc.Clockwise ? -1 : 1 };
            double[] start = new double[] { sX, sY, SwUnitConverter.PcbToSw(z) };
            double[] end = new double[] { eX, eY, SwUnitConverter.PcbToSw(z) };

            // The arc is trimmed to the computed start and end; forced chain points only replace
            // the recorded ref values and do not move these ends.
            return ((modeler.CreateArc(center, normal, SwUnitConverter.PcbToSw(arc.Radius), start, end)) as Curve).CreateTrimmedCurve2(start[0], start[1], start[2], end[0], end[1], end[2]);
        }

        private Curve CreateModelerCurveForEllipse(EllipseShape ellipse, Modeler modeler, int z, ref BoardPoint? startPoint, ref BoardPoint? finalPoint)
        {
            // Major radius: center to major axis point, minor radius: center to minor axis point
            double majorAxisRadius = MathUtilities.GetDistanceBetweenPoints(SwUnitConverter.PcbToSw(ellipse.MajorAxisPoint.X), SwUnitConverter.PcbToSw(ellipse.MajorAxisPoint.Y),
                SwUnitConverter.PcbToSw(ellipse.Center.X), SwUnitConverter.PcbToSw(ellipse.Center.Y));
            double minorAxisRadius = MathUtilities.GetDistanceBetweenPoints(SwUnitConverter.PcbToSw(ellipse.MinorAxisPoint.X), SwUnitConverter.PcbToSw(ellipse.MinorAxisPoint.Y),
                SwUnitConverter.PcbToSw(ellipse.Center.X), SwUnitConverter.PcbToSw(ellipse.Center.Y));

            // vector from center to major axis point, vector from center to minor axis point
            double[] majorAxisPointDir = new double[] { SwUnitConverter.PcbToSw(ellipse.MajorAxisPoint.X) - SwUnitConverter.PcbToSw(ellipse.Center.X),
                SwUnitConverter.PcbToSw(ellipse.MajorAxisPoint.Y) - SwUnitConverter.PcbToSw(ellipse.Center.Y), 0 };
            double[] minorAxisPointDir = new double[] { SwUnitConverter.PcbToSw(ellipse.MinorAxisPoint.X) - SwUnitConverter.PcbToSw(ellipse.Center.X),
                SwUnitConverter.PcbToSw(ellipse.MinorAxisPoint.Y) - SwUnitConverter.PcbToSw(ellipse.Center.Y) , 0};

            double[] majorDir = SwTransform.NormalizeVector3(majorAxisPointDir);
            double[] minorDir = SwTransform.NormalizeVector3(minorAxisPointDir);

            return modeler.CreateEllipse(new double[] { SwUnitConverter.PcbToSw(ellipse.Center.X), SwUnitConverter.PcbToSw(ellipse.Center.Y), SwUnitConverter.PcbToSw(z) },
                majorAxisRadius, minorAxisRadius, majorDir, minorDir);
        }

        /// <summary>
        /// Builds the full ellipse and then trims it to the arc's end points.
        /// </summary>
        private Curve CreateModelerCurveForEllipticalArc(EllipticalArcShape arc, Modeler modeler, int z, ref BoardPoint? startPoint, ref BoardPoint? finalPoint)
        {
            if (!startPoint.HasValue)
            {
                startPoint = arc.StartPoint;
            }

            if (!finalPoint.HasValue)
            {
                finalPoint = arc.EndPoint;
            }

            BoardPoint majorPoint = arc.MajorAxisPoint;
            BoardPoint minorPoint = arc.MinorAxisPoint;

            Curve ellipse = CreateModelerCurveForEllipse(new EllipseShape { Center = arc.Center, MajorAxisPoint = majorPoint, MinorAxisPoint = minorPoint },
                modeler, z, ref startPoint, ref finalPoint);

            int sX;
            int sY;
            int eX;
            int eY;
            // For a clockwise arc the end points are swapped, so the trim runs from the end point
            // to the start point.
            if (!arc.Clockwise)
            {
                sX = arc.StartPoint.X;
                sY = arc.StartPoint.Y;
                eX = arc.EndPoint.X;
                eY = arc.EndPoint.Y;
            }
            else
            {
                sX = arc.EndPoint.X;
                sY = arc.EndPoint.Y;
                eX = arc.StartPoint.X;
                eY = arc.StartPoint.Y;
            }

            return ellipse.CreateTrimmedCurve2(SwUnitConverter.PcbToSw(sX), SwUnitConverter.PcbToSw(sY), SwUnitConverter.PcbToSw(z), SwUnitConverter.PcbToSw(eX),
                SwUnitConverter.PcbToSw(eY), SwUnitConverter.PcbToSw(z));
        }

        /// <summary>
        /// Builds a B-spline from the shape's order, periodic flag, knots and control points. The
        /// two integer pairs are packed into single doubles to form the properties array passed to
        /// CreateBsplineCurve.
        /// </summary>
        private Curve CreateModelerCurveForSpline(BSplineShape spline, Modeler modeler, int z, ref BoardPoint? startPoint, ref BoardPoint? finalPoint)
        {
            int sign = 3;
            int order = spline.Order;
            int numberOfControlPoints = spline.ControlPoints.Length;
            int periodic = spline.Periodic ? 1 : 0;

            SwIntToDoublePacker.Pack(sign, order, out var dOrder);
            SwIntToDoublePacker.Pack(numberOfControlPoints, periodic, out var dPeriodic);

            if (!startPoint.HasValue)
            {
                startPoint = spline.ControlPoints.First();
            }

            if (!finalPoint.HasValue)
            {
                finalPoint = spline.ControlPoints.Last();
            }

            List<double> controlPoints = new List<double>();
            for (int i = 0; i < spline.ControlPoints.Length; i++)
            {
                BoardPoint cPoint;
                // The first control point is snapped to the chain start, so the spline joins the
                // previous shape.
                if (i == 0)
                {
                    cPoint = startPoint.Value;
                }
                else if (i == spline.ControlPoints.Length - 1)
                {
                    // The last control point is snapped to the chain end only when the spline's
                    // first and last control points coincide, which keeps a closed spline closed
                    // on the shared point; otherwise the original last point is kept.
                    if (spline.ControlPoints.First() == spline.ControlPoints.Last())
                    {
                        cPoint = finalPoint.Value;
                    }
                    else
                    {
                        cPoint = spline.ControlPoints.Last();
                    }
                }
                else
                {
                    cPoint = spline.ControlPoints[i];
                }

                controlPoints.Add(SwUnitConverter.PcbToSw(cPoint.X));
                controlPoints.Add(SwUnitConverter.PcbToSw(cPoint.Y));
                controlPoints.Add(SwUnitConverter.PcbToSw(z));
            }

            return modeler.CreateBsplineCurve(new[] { dOrder, dPeriodic }, spline.Knots, controlPoints.ToArray()) as Curve;
        }

        /// <summary>
        /// Makes a component indicator from real model bodies when possible. Place never uses an
        /// existing SolidWorks component; otherwise the component is looked up by designator.
        /// Document notifications are suspended for the whole call and restored in the finally
        /// block, including on early returns.
        /// </summary>
        private Body2 CreateIndicatorBodyForComponent(
            IndicationContext dataContext,
            BoardObject boardObject,
            DataChangeType changeType,
            ServerSettingsLazyCache serverSettingsCache,
            SerializedSwComponentsStorage serializedSwComponentsStorage)
        {
            var currentBoardData = dataContext.CurrentDesignData as SwBoardDesignData;
            SwBoardContext currentContext = currentBoardData?.SwContext;
            object[] bodies = null;
            documentService.DocumentNotificationsSuspended = true;

            try
            {
                PartDoc td = null;
                ISwComponentProxy sourceComponent = changeType != DataChangeType.Place ? designService.GetSwComponentByDesignator(currentContext, boardObject.Designator, serializedSwComponentsStorage)?.Component : null;
                // With no existing component, a component type without a model part name is shown
                // as its footprint extruded from Z = 0 up to the body height; otherwise its model
                // part is opened hidden.
                if (sourceComponent == null)
                {
                    BoardComponentType componentType = ((BoardComponent)boardObject).ComponentType;
                    ComponentBodyShape bodyShape = componentType.BodyShape;
                    if (bodyShape.ModelData.ModelPartName == null)
                    {
                        return CreateIndicatorExtrusionBody(bodyShape.Shape, 0, bodyShape.Height);
                    }

                    // Part documents are hidden while the model opens and shown again in a finally
                    // block; the assembly is then activated again so later calls work on it.
                    SwHostingService.SwHostApp.DocumentVisible(false, (int)swDocumentTypes_e.swDocPART);
                    try
                    {
                        PartDoc ipd = td = SwParts.OpenComponentModelPart(((BoardComponent)boardObject).ComponentType, currentContext, serverSettingsCache, false);
                        if (ipd == null)
                        {
                            return null;
                        }

                        bodies = (object[])ipd.GetBodies2((int)swBodyType_e.swAllBodies, false);
                    }
                    finally
                    {
                        SwHostingService.SwHostApp.DocumentVisible(true, (int)swDocumentTypes_e.swDocPART);
                    }

                    SwHostingService.SwHostApp.ActivateDoc(((ModelDoc2)currentContext.Assembly).GetPathName(), false);
                }
                else
                {
                    // Copy takes its bodies from a separate preview part file; other changes read
                    // the bodies of the existing component's instance.
                    if (changeType == DataChangeType.Copy)
                    {
                        SwHostingService.SwHostApp.DocumentVisible(false, (int)swDocumentTypes_e.swDocPART);
                        try
                        {
                            BoardComponentType componentType = ((BoardComponent)boardObject).ComponentType;
                            // With no model file path, the existing instance's bodies are used
                            // instead of a separate preview part.
                            if (string.IsNullOrEmpty(componentType.BodyShape.ModelData.ModelFilePath))
                            {
                                bodies = (object[])sourceComponent.Instance?.GetBodies2((int)swBodyType_e.swAllBodies);
                            }
                            else
                            {
                                indicationId++;
                                // The file name is the cleaned model name plus the counter, kept
                                // under the temp preview folder; a file that already exists is
                                // opened silent, read-only and lightweight instead of imported
                                // again.
                                string iName = SwDesignUtils.RemoveIllegalPathChars(componentType.GenerateMcadModelName(serverSettingsCache, errorHandlingService)) + indicationId + ".sldprt";
                                string indicationsPath = Path.Combine(Path.GetTempPath(), SwpcbPreviews);
                                if (!Directory.Exists(indicationsPath))
                                {
                                    Directory.CreateDirectory(indicationsPath);
                                }

                                string indicationPath = Path.Combine(indicationsPath, iName);
                                if (!File.Exists(indicationPath))
                                {
                                    td = SwParts.ImportComponentModelIntoPart(componentType, indicationPath, serverSettingsCache);
                                }
                                else
                                {
                                    td = SwHostingService.SwHostApp.OpenDoc(indicationPath, (int)swDocumentTypes_e.swDocPART, (int)(swOpenDocOptions_e.swOpenDocOptions_Silent | swOpenDocOptions_e.swOpenDocOptions_ReadOnly) | (int)swOpenDocOptions_e.swOpenDocOptions_LoadLightweight, string.Empty)?.UnsafeObject as PartDoc;
                                }

                                bodies = (object[])td.GetBodies2((int)swBodyType_e.swAllBodies, false);
                            }
                        }
                        finally
                        {
                            SwHostingService.SwHostApp.DocumentVisible(true, (int)swDocumentTypes_e.swDocPART);
                        }

                        SwHostingService.SwHostApp.ActivateDoc(((ModelDoc2)currentContext.Assembly).GetPathName(), false);
                    }
                    else
                    {
                        bodies = (object[])sourceComponent.Instance?.GetBodies2((int)swBodyType_e.swAllBodies);
                    }
                }

                if (bodies == null)
                {
                    return null;
                }

                Body2 result = null;
                // A single body is copied as is; several bodies are replaced by one box extrusion
                // over their combined bounding box, converted back to PCB units.
                if (bodies.Length == 1)
                {
                    result = ((Body2)bodies[0])?.Copy();
                }
                else
                {
                    CalculateBodiesBoundingBox(bodies, out double minX, out double minY, out double minZ,
                        out double maxX, out double maxY, out double maxZ);
                    var points = new PolylineShape
                    {
                        Points = new BoardPoint[]
                        {
                            new BoardPoint(SwUnitConverter.SwToPcb(minX), SwUnitConverter.SwToPcb(minY), 0),
                            new BoardPoint(SwUnitConverter.SwToPcb(minX), SwUnitConverter.SwToPcb(maxY), 0),
                            new BoardPoint(SwUnitConverter.SwToPcb(maxX), SwUnitConverter.SwToPcb(maxY), 0),
                            new BoardPoint(SwUnitConverter.SwToPcb(maxX), SwUnitConverter.SwToPcb(minY), 0),
                            new BoardPoint(SwUnitConverter.SwToPcb(minX), SwUnitConverter.SwToPcb(minY), 0)
                        }
                    };
                    // Example: a bounding box from Z 0.001 to 0.004 in SolidWorks units becomes an
                    // offset and depth in PCB units through SwToPcb, and the box is extruded from
                    // that offset.
                    int differ = SwUnitConverter.SwToPcb(maxZ - minZ);
                    int offset = SwUnitConverter.SwToPcb(minZ);

                    result = CreateIndicatorExtrusionBody(points, offset, differ);
                }

                // The temporary body is displayed in the context of the board outline part.
                result?.Display3(currentContext.BoardOutlinePart, 0, (int)swTempBodySelectOptions_e.swTempBodySelectOptionNone);
                return result;
            }
            finally
            {
                documentService.DocumentNotificationsSuspended = false;
            }
        }

        /// <summary>
        /// Combines the boxes of all given bodies. GetBodyBox returns six values: minimum X, Y, Z
        /// followed by maximum X, Y, Z.
        /// </summary>
        private void CalculateBodiesBoundingBox(object[] bodies, out double minX, out double minY, out double minZ, out double maxX, out double maxY, out double maxZ)
        {
            // Starts from the extreme values so the first body sets every bound; with an empty
            // array the minimums stay at MaxValue and the maximums at MinValue.
            minX = double.MaxValue;
            minY = double.MaxValue;
            minZ = double.MaxValue;
            maxX = double.MinValue;
            maxY = double.MinValue;
            maxZ = double.MinValue;

            foreach (Body2 item in bodies)
            {
                double[] bboxData = (double[])item.GetBodyBox();
                double itemMinX = bboxData[0];
                double itemMinY = bboxData[1];
                double itemMinZ = bboxData[2];
                double itemMaxX = bboxData[3];
                double itemMaxY = bboxData[4];
                double itemMaxZ = bboxData[5];

                if (itemMinX < minX)
                {
                    minX = itemMinX;
                }

                if (itemMinY < minY)
                {
                    minY = itemMinY;
                }

                if (itemMinZ < minZ)
                {
                    minZ = itemMinZ;
                }

                if (itemMaxX < minX)
                {
                    minX = itemMaxX;
                }

                if (itemMaxY < minY)
                {
                    minY = itemMaxY;
                }

                if (itemMaxZ < minZ)
                {
                    minZ = itemMaxZ;
                }

                if (itemMinX > maxX)
                {
                    maxX = itemMinX;
                }

                if (itemMinY > maxY)
                {
                    maxY = itemMinY;
                }

                if (itemMinZ > maxZ)
                {
                    maxZ = itemMinZ;
                }

                if (itemMaxX > maxX)
                {
                    maxX = itemMaxX;
                }

                if (itemMaxY > maxY)
                {
                    maxY = itemMaxY;
                }

                if (itemMaxZ > maxZ)
                {
                    maxZ = itemMaxZ;
                }
            }
        }

        /// <summary>
        /// Only the SolidWorks host is handled by this service.
        /// </summary>
        public bool SupportsApplication(HostingApplicationType application)
        {
            return application == HostingApplicationType.SolidWorks;
        }

        /// <summary>
        /// Always reports false.
        /// </summary>
        public bool IsRunning => false;

        /// <summary>
        /// Removes a preview component from the assembly by clearing the selection, selecting the
        /// component by its select-by-ID string and deleting the selection. CreateIndicationItem
        /// calls it on every failure path after inserting a virtual part.
        /// </summary>
        private void ClearVirtualPart(AssemblyDoc assembly, Component2 previewComponent)
        {
            string id = previewComponent.GetSelectByIDString();
            ModelDoc2 doc = assembly as ModelDoc2;
            ModelDocExtension modelDocExtension = doc.Extension;
            doc.ClearSelection();
            modelDocExtension.SelectByID2(id, "COMPONENT", 0, 0, 0, false, 0, null, 0);
            assembly?.DeleteSelections(0);
        }

        /// <summary>
        /// Handles batch items tied to an MBA object, whose transform, converted from PCB to
        /// SolidWorks space, places the indicator. A Board item becomes an outline extrusion shown
        /// in the assembly; an MbaPartBody item becomes a body on a newly inserted virtual part;
        /// any other object type returns null.
        /// </summary>
        public IChangeIndicationItem CreateIndicationItem(IndicationContext dataContext, DesignChangeItem changeItem)
        {
            BoardDesignData overrideBoardData = changeItem.DesignData as BoardDesignData;
            AssemblyDoc currentAssembly = hostingService.GetCurrentAssembly();
            var matrix = changeItem.MbaObject.Transform;
            MathTransform transform = SwTransform.ConvertDoubleMatrixToMathTransform(matrix.TranslationPcbToSw(), 1.0);

            if (changeItem.ObjectType == DataChangeObjectType.Board)
            {
                // Same slab as for an outline change, but built from the design data carried by
                // the change item: it starts thickness + 50 PCB units up and is one thickness
                // deep.
                Body2 batchIndicationBody = CreateIndicatorExtrusionBody(overrideBoardData.BoardOutline,
                                    overrideBoardData.BoardThickness + IndicationExtrudeAdditionlHeight,
                                    overrideBoardData.BoardThickness);
                if (batchIndicationBody == null)
                {
                    return null;
                }

                return new SwBlinkedIndicationItem(batchIndicationBody, null, hostingService.GetCurrentAssembly(), transform,
                    new IndicationMaterial { Color = 0x00FF00FF, Scale = 1.0, Transparency = 0.5 });
            }

            if (changeItem.ObjectType == DataChangeObjectType.MbaPartBody)
            {
                MbaPartBody body = changeItem.MbaObject as MbaPartBody;
                BoundingBox indicationBox = body.BoundingBox;

                // The virtual part is inserted before anything can fail, so each return below that
                // yields null removes it again through ClearVirtualPart.
                currentAssembly.InsertNewVirtualPart(null, out Component2 previewComponent);

                string indicationsPath = Path.Combine(Path.GetTempPath(), SwpcbPreviews);
                if (!Directory.Exists(indicationsPath))
                {
                    Directory.CreateDirectory(indicationsPath);
                }

                // The preview file path is named after the new component.
                string indicationPath = Path.Combine(indicationsPath, previewComponent.Name2);
                PartDoc indicationPartDoc = previewComponent.GetModelDoc2() as PartDoc;

                // Place shows only a box built from the MBA body's bounding box, whose values are
                // used directly as PCB units; a missing box or a failed extrusion removes the
                // virtual part and returns null.
                if (changeItem.ChangeType == DataChangeType.Place)
                {
                    if (indicationBox == null)
                    {
                        ClearVirtualPart(currentAssembly, previewComponent);
                        return null;
                    }

                    var indicationPolyline = new PolylineShape
                    {
                        Points = new BoardPoint[]
                       {
                        new BoardPoint(indicationBox.Min.X, indicationBox.Min.Y, 0),
                        new BoardPoint(indicationBox.Min.X, indicationBox.Max.Y, 0),
                        new BoardPoint(indicationBox.Max.X, indicationBox.Max.Y, 0),
                        new BoardPoint(indicationBox.Max.X, indicationBox.Min.Y, 0),
                        new BoardPoint(indicationBox.Min.X, indicationBox.Min.Y, 0)
                       }
                    };
                    // Example: a box from Z 100 to 900 gives an extrusion starting at 100 with
                    // depth 800.
                    int indicationDepth = indicationBox.Max.Z - indicationBox.Min.Z;
                    int indicationZ = indicationBox.Min.Z;
                    Body2 modelIndicationBody = CreateIndicatorExtrusionBody(indicationPolyline, indicationZ, indicationDepth);
                    if (modelIndicationBody == null)
                    {
                        ClearVirtualPart(currentAssembly, previewComponent);
                        return null;
                    }

                    return new SwBlinkedIndicationItem(modelIndicationBody, indicationPartDoc, currentAssembly, transform,
                        new IndicationMaterial { Color = 0x00FF00FF, Scale = 1.0, Transparency = 0.5 }, previewComponent);
                }

                IMbaPartBody mbaPartBody = changeItem.MbaObject as IMbaPartBody;
                // The body's model is imported into the preview file if that file does not exist
                // yet; otherwise the existing file is opened silent, read-only and lightweight.
                if (!File.Exists(indicationPath))
                {
                    SwParts.ImportComponentModelIntoPart(mbaPartBody.ModelData, indicationPath);
                }
                else
                {
                    SwHostingService.SwHostApp.OpenDoc(indicationPath, (int)swDocumentTypes_e.swDocPART,
                        (int)(swOpenDocOptions_e.swOpenDocOptions_Silent | swOpenDocOptions_e.swOpenDocOptions_ReadOnly) | (int)swOpenDocOptions_e.swOpenDocOptions_LoadLightweight, string.Empty);
                }

                // The model document comes first from the MBA body's instance component; when that
                // gives nothing, a component whose file name matches the model display name,
                // compared in upper case, is searched for in the assembly.
                PartDoc listDoc = ((changeItem.MbaObject as IMbaPartBody)?.Instance as Component2)?.GetModelDoc2() as PartDoc;
                if (listDoc == null)
                {
                    if (changeItem.MbaObject is IMbaPartBody mbaObject)
                    {
                        Component2 foundComponent = ((object[])currentAssembly.GetComponents(true)).OfType<Component2>().FirstOrDefault(c =>
                            c != null && !string.IsNullOrEmpty(c.GetPathName()) &&
                            Path.GetFileNameWithoutExtension(c.GetPathName()).ToUpper() == mbaObject.ModelData.ModelDisplayName.ToUpper());
                        if (foundComponent != null)
                        {
                            listDoc = foundComponent.GetModelDoc2() as PartDoc;
                        }
                    }

                    if (listDoc == null)
                    {
                        ClearVirtualPart(currentAssembly, previewComponent);
                        return null;
                    }
                }

                object[] bodies = (object[])listDoc.GetBodies2((int)swBodyType_e.swAllBodies, false);
                Body2 modelBody;
                // As with components, a single body is copied and several bodies are replaced by
                // their bounding-box extrusion.
                if (bodies.Length == 1)
                {
                    modelBody = ((Body2)bodies[0])?.Copy();
                }
                else
                {
                    CalculateBodiesBoundingBox(bodies, out double minX, out double minY, out double minZ,
                        out double maxX, out double maxY, out double maxZ);
                    var points = new PolylineShape
                    {
                        Points = new BoardPoint[]
                        {
                            new BoardPoint(SwUnitConverter.SwToPcb(minX), SwUnitConverter.SwToPcb(minY), 0),
                            new BoardPoint(SwUnitConverter.SwToPcb(minX), SwUnitConverter.SwToPcb(maxY), 0),
                            new BoardPoint(SwUnitConverter.SwToPcb(maxX), SwUnitConverter.SwToPcb(maxY), 0),
                            new BoardPoint(SwUnitConverter.SwToPcb(maxX), SwUnitConverter.SwToPcb(minY), 0),
                            new BoardPoint(SwUnitConverter.SwToPcb(minX), SwUnitConverter.SwToPcb(minY), 0)
                        }
                    };
                    int differ = SwUnitConverter.SwToPcb(maxZ - minZ);
                    int offset = SwUnitConverter.SwToPcb(minZ);

                    modelBody = CreateIndicatorExtrusionBody(points, offset, differ);
                }

                if (modelBody == null)
                {
                    ClearVirtualPart(currentAssembly, previewComponent);
                    return null;
                }

                return new SwBlinkedIndicationItem(modelBody, indicationPartDoc, currentAssembly, transform,
                    new IndicationMaterial { Color = 0x00FF00FF, Scale = 1.0, Transparency = 0.5 }, previewComponent);
            }

            return null;
        }

        /// <summary>
        /// Public entry point for board object changes; all the work is done in
        /// SwCreateIndicationItemForObject.
        /// </summary>
        public IChangeIndicationItem CreateIndicationItemForObject(IndicationContext dataContext, BoardObject boardObject, DesignChangeItem changeItem, ServerSettingsLazyCache serverSettingsCache)
        {
            return SwCreateIndicationItemForObject(dataContext, boardObject, changeItem, serverSettingsCache);
        }

        /// <summary>
        /// On a multi-region (rigid-flex) board, suppresses the bend features of the board outline
        /// part so previews appear on the unbent board. The assembly is rebuilt and the suppressed
        /// set is recorded by document path only when something was actually suppressed.
        /// </summary>
        public void BeginPreviewMode(IndicationContext dataContext)
        {
            if (!(dataContext?.CurrentDesignData is SwBoardDesignData currentBoardData))
            {
                return;
            }

            SwBoardContext currentContext = currentBoardData.SwContext;
            if (currentContext == null)
            {
                return;
            }

            ModelDoc2 currentModel = (ModelDoc2)currentContext.BoardOutlinePart;
            if (RigidFlexHelper.IsMultiRegionBoard(null, currentModel))
            {
                IEnumerable<Feature> bends = RigidFlexDocFeatures.GetBendFeatures(currentModel);
                IEnumerable<Feature> supressedBends = SwDocFeatures.SuppressFeatures(currentModel, bends);
                string currentModelPath = currentModel.GetPathName();
                if (supressedBends.Any())
                {
                    currentContext.Assembly.ForceRebuild();
                    // Keyed by document path so EndPreviewMode can find the set for the same
                    // board; a second Begin on the same path replaces the earlier entry.
                    documentPathToSupressedBends[currentModelPath] = supressedBends;
                }
            }
        }

        /// <summary>
        /// Undoes BeginPreviewMode for the same board: unsuppresses the recorded bends, rebuilds
        /// when there were any, and removes the entry. If Begin recorded nothing for this path,
        /// nothing happens.
        /// </summary>
        public void EndPreviewMode(IndicationContext dataContext)
        {
            if (!(dataContext?.CurrentDesignData is SwBoardDesignData currentBoardData))
            {
                return;
            }

            SwBoardContext currentContext = currentBoardData.SwContext;
            if (currentContext == null)
            {
                return;
            }

            ModelDoc2 currentModel = (ModelDoc2)currentContext.BoardOutlinePart;
            if (RigidFlexHelper.IsMultiRegionBoard(null, currentModel))
            {
                string currentModelPath = currentModel.GetPathName();
                if (documentPathToSupressedBends.TryGetValue(currentModelPath, out IEnumerable<Feature> supressedBends))
                {
                    SwDocFeatures.UnsuppressFeatures(currentModel, supressedBends);
                    if (supressedBends.Any())
                    {
                        currentContext.Assembly.ForceRebuild();
                    }

                    documentPathToSupressedBends.Remove(currentModelPath);
                }
            }
        }

        public void BeginCreateIndicationItems(IndicationContext dataContext)
        {
        }

        public void EndCreateIndicationItems(IndicationContext dataContext)
        {
        }
    }
}
