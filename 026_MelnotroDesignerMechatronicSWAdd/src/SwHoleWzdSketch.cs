using System;
using System.Collections.Generic;
using System.Linq;

using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Contracts.Utilities;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    /// <summary>
    /// Keeps hole-wizard sketches and board hole positions in step, converting between sketch
    /// coordinates and board units.
    /// </summary>
    internal class SwHoleWzdSketch
    {
        public static void CreateSketch(IEnumerable<BoardHole> boardHoles, ModelDoc2 modelDoc, Sketch sketch, bool isSlot)
        {
            using (var scopeLogger = new ScopesLogger(MechatronicAddin.ErrorHandlingService.Logger, false))
            {
                SwSketchFactory.ExecuteSketchAction(() =>
                {
                    scopeLogger.Trace("Before sketch cleanup");

                    // Clear all pre-existing points
                    modelDoc.ClearSelection2(true);

                    // Every existing point is selected before EditDelete, so the sketch is rebuilt
                    // from boardHoles alone and earlier point IDs no longer exist.
                    foreach (SketchPoint sketchPoint in (object[])sketch.GetSketchPoints2())
                    {
                        sketchPoint.Select(true);
                    }

                    modelDoc.EditDelete();
                    modelDoc.ClearSelection2(true);

                    scopeLogger.Trace("After sketch cleanup");

                    var sketchManager = modelDoc.SketchManager;

                    // The inverse maps model coordinates into sketch space, which is the direction
                    // needed to place board positions as sketch points.
                    var modelDocTransform = (MathTransform)sketch.ModelToSketchTransform.Inverse();
                    var transformData = (double[])modelDocTransform.ArrayData;

                    scopeLogger.Trace("Before sketch drawing");

                    if (isSlot)
                    {
                        // Only the first hole defines the slot centre line, and First() throws if
                        // boardHoles is empty while isSlot is true.
                        InsertSlotCenterLine(boardHoles.First(), sketchManager, transformData);
                    }

                    // Insert sketch points
                    foreach (var boardHole in boardHoles)
                    {
                        scopeLogger.Debug($"Inserting board hole {boardHole}");
                        // A failed point creation stores -1 as the ID rather than throwing.
                        boardHole.MultiHoleSketchId = InsertHoleLocation(boardHole.Location, sketchManager, transformData, 0);
                    }

                    scopeLogger.Trace("After sketch drawing");
                }, sketch, modelDoc, true, true);
            }
        }

        public static void AppendHoleLocations(IEnumerable<BoardHole> boardHoles, ModelDoc2 modelDoc, string sketchSelectionPath)
        {
            using (var scopeLogger = new ScopesLogger(MechatronicAddin.ErrorHandlingService.Logger, false))
            {
                SwSketchFactory.ExecuteSketchAction(() =>
                {
                    var sketchManager = modelDoc.SketchManager;
                    var selectMgr = (SelectionMgr)modelDoc.SelectionManager;

                    // Clear the selection
                    modelDoc.ClearSelection2(true);

                    // Get the active sketch
                    Sketch activeSketch = (Sketch)modelDoc.SketchManager.ActiveSketch;
                    // Takes the Z of an existing point so new points land on the same face as the
                    // ones already there. It is read before any insertion, because the sketch may
                    // still be empty.
                    double zCoord = GetSketchPointZcood(activeSketch);
                    // Read once before inserting, from the first existing point, so every new
                    // point reuses the same plane entity.
                    Entity objectOnPlane = Get3dSketchBasePlane(activeSketch);

                    var modelDocTransform = (MathTransform)activeSketch.ModelToSketchTransform.Inverse();
                    var transformData = (double[])modelDocTransform.ArrayData;

                    // Insert sketch points
                    foreach (var boardHole in boardHoles)
                    {
                        scopeLogger.Debug($"Inserting board hole {boardHole}");

                        boardHole.MultiHoleSketchId = InsertHoleLocation(boardHole.Location, sketchManager, transformData, zCoord);

                        if (objectOnPlane != null)
                        {
                            // Add coincidence constraints from created
                            // sketch point onto the object's plane
                            objectOnPlane.Select(true);

                            // Exactly two selected objects means the new point (left selected by
                            // InsertHoleLocation) and the plane. Any other count skips the
                            // constraint rather than adding it to a wrong pair.
                            if (selectMgr.GetSelectedObjectCount() == 2)
                            {
                                modelDoc.SketchAddConstraints("sgCOINCIDENT");
                            }

                            // Clearing after each hole keeps the next point and plane as the only
                            // selection.
                            modelDoc.ClearSelection2(true);
                        }
                    }
                }, sketchSelectionPath, modelDoc, true, true);
            }
        }

        /// <summary>
        /// Returns the Z coordinate of an active sketch e.g for to fix the insertion when a sketch is created on an object's face
        /// </summary>
        public static double GetSketchPointZcood(Sketch sketch)
        {
            // We use points from the sketch to find the Z coordinate instead of  z = (MinHoleZ + MaxHoleZ) / 2
            // because position of the last might be updated in PCB and those positions might not be transformed to SW yet.
            var pts = (object[])sketch.GetSketchPoints2();

            if (pts == null || pts.Length == 0)
            {
                // An empty sketch yields Z = 0, the sketch plane itself.
                return 0;
            }

            return ((SketchPoint)pts[0]).Z;
        }
        /// <summary>
        /// Returns the entity on which the sketch was inserted. If the sketch is in assembly edit mode then returns
        /// the base plane.
        /// </summary>
        private static Entity Get3dSketchBasePlane(Sketch sketch)
        {
            // Have to access sketch points to use the relation bellow
            var pts = (object[])sketch.GetSketchPoints2();

            if (pts == null || pts.Length == 0)
            {
                return null;
            }

            // Only the first point's relations are searched, so all points are assumed to share
            // its plane.
            var point = (SketchPoint)pts[0];
            var relations = (object[])point.GetRelations();

            if (relations == null || relations.Length == 0)
            {
                return null;
            }

            // Try to find relation on a plane and return it
            foreach (SketchRelation relation in relations)
            {
                if (relation.GetRelationType() == (int)swConstraintType_e.swConstraintType_COINCIDENT)
                {
                    int entitiesCount = relation.GetEntitiesCount();
                    var entitiesType = (int[])relation.GetEntitiesType();
                    var defintionEntities = (object[])relation.GetDefinitionEntities2();

                    for (int i = 0; i < entitiesCount; i++)
                    {
                        if (entitiesType[i] == (int)swSketchRelationEntityTypes_e.swSketchRelationEntityType_Plane)
                        {
                            // Returns null if the entity is not an Entity, as the as-cast allows.
                            return defintionEntities[i] as Entity;
                        }
                    }
                }
            }

            return null;
        }

        public static void RemoveHoleLocations(HashSet<int> sketchPointsIds, ModelDoc2 modelDoc, string sketchSelectionPath)
        {
            // Necesseary (insert sketch, edit sketch) cycle
            // to remove selection marks on the sketch and keep it closed afterwards
            modelDoc.ClearSelection2(true);

            // If the sketch cannot be selected, nothing is edited or deleted.
            if (!modelDoc.Extension.SelectByID2(sketchSelectionPath, "SKETCH", 0, 0, 0, false, 0, null, 0))
            {
                return;
            }

            modelDoc.EditSketch();

            Sketch sketch = modelDoc.SketchManager.ActiveSketch;

            if (sketch != null)
            {
                // The sketch is checked for null, but GetSketchPoints2 on a sketch with no points
                // throws in this foreach.
                foreach (SketchPoint sketchPoint in (object[])sketch.GetSketchPoints2())
                {
                    var sketchPointId = sketchPoint.IGetID();

                    if (sketchPointsIds.Contains(sketchPointId))
                    {
                        sketchPoint.Select(true);
                    }
                }
            }

            // Delete all selected marks and close sketch
            modelDoc.EditDelete();
            // InsertSketch(true) closes the sketch opened by EditSketch, so the sketch is left
            // closed.
            modelDoc.SketchManager.InsertSketch(true);
            modelDoc.ClearSelection2(true);
        }

        public static void MoveHoleLocations(Dictionary<int, BoardPoint> newHoleLocations, ModelDoc2 modelDoc, string sketchSelectionPath)
        {
            using (new ScopesLogger(MechatronicAddin.ErrorHandlingService.Logger, false))
            {
                SwSketchFactory.ExecuteSketchAction(() =>
                {
                    Sketch sketch = modelDoc.SketchManager.ActiveSketch;

                    // Translation in this inverse transform turns board positions (converted to
                    // sketch units) into sketch coordinates.
                    var modelDocTransform = (MathTransform)sketch.ModelToSketchTransform.Inverse();
                    var transformData = (double[])modelDocTransform.ArrayData;

                    foreach (SketchPoint sketchPoint in (object[])sketch.GetSketchPoints2())
                    {
                        var sketchPointId = sketchPoint.IGetID();

                        if (newHoleLocations.ContainsKey(sketchPointId))
                        {
                            TransformToSketch(newHoleLocations[sketchPointId], transformData,
                                out var pointX, out var pointY);

                            if (sketchPoint.GetRelationsCount() > 0)
                            {
                                // Coincidence constraint does not work properly with other constraint types.
                                // After hole position is updated the location of a coincidence constraint becomes undefined.
                                // Currently coincidence constraints are only supported for holes drawn on top
                                // of an object's face.
                                if (!IsSketchPointOnPlaneRelation((object[])sketchPoint.GetRelations()))
                                {
                                    // This deletes every relation in the sketch, not only those of
                                    // this point.
                                    sketch.RelationManager.DeleteAllRelations();
                                }
                            }

                            // Update the data at the end of the function in order
                            // to prevent "Access Violation" Exception
                            sketchPoint.X = pointX;
                            // X and Y are set after the relation handling, as required by the
                            // comment above.
                            sketchPoint.Y = pointY;
                        }
                    }
                }, sketchSelectionPath, modelDoc, true, true);
            }
        }

        /// <summary>
        /// Returns true if the relation constrains a sketch point to a plane
        /// </summary>
        private static bool IsSketchPointOnPlaneRelation(object[] sketchPointRelations)
        {
            foreach (SketchRelation relation in sketchPointRelations)
            {
                if (relation.GetRelationType() == (int)swConstraintType_e.swConstraintType_COINCIDENT)
                {
                    int entitiesCount = relation.GetEntitiesCount();

                    if (entitiesCount == 2)
                    {
                        var entitiesType = (int[])relation.GetEntitiesType();

                        // Only two-entity coincident relations count; either side may be the
                        // plane.
                        if (entitiesType[0] == (int)swSketchRelationEntityTypes_e.swSketchRelationEntityType_Plane
                            || entitiesType[1] == (int)swSketchRelationEntityTypes_e.swSketchRelationEntityType_Plane)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        public static Dictionary<int, BoardPoint> GetHoleLocations(Sketch sketch, WizardHoleFeatureData2 definition)
        {
            Dictionary<int, BoardPoint> holeLocations = new Dictionary<int, BoardPoint>();
            // Define sketch position inside feature
            var modelDocTransform = sketch.ModelToSketchTransform;
            var transformData = (double[])modelDocTransform.ArrayData;

            // In sw interops none of the sketch points are declared as ISketchPoint or SketchPoint, but rather as System.__ComObject (that corresponds to IDispatch).
            // As it is impossible to transform types from AssemblySketch.GetSketchPoints() or access IGetId we use the defintion passed
            // to this method as a mean to identify the sketch points.
            // The definition is the one used for WizardHoleFeatureData2 (the hole dialog the user filled) and it contains all "selected entities" in the sketch he drew.
            // As we only support points and line on the surface of the hole we allow only points to be passed on. We also need to check for constrains since the user can not touch
            // constrained lines of the sketch in the hole dialog. We iterate over each of the points and return their ids and location.
            foreach (SketchPoint cSketchPoint in (object[])definition.GetSketchPoints())
            {

                if (CheckPointTypeAndConstrains(cSketchPoint))
                {
                    // Sketch Z is dropped; BoardPoint always gets Z = 0.
                    BoardPoint boardPoint = TransformToBoard(transformData, cSketchPoint.X, cSketchPoint.Y);
                    int cSketchPointID = cSketchPoint.IGetID();
                    // Add throws if the definition lists the same point ID twice.
                    holeLocations.Add(cSketchPointID, boardPoint);
                }

            }

            return holeLocations;
        }

        /// <summary>
        /// Returns the slot direction based on the sketch base line
        /// </summary>
        /// <param name="sketch">The active sketch used for a hole creation</param>
        public static double GetSlotDirection(Sketch sketch)
        {
            // Have to access sketch segments to use methods bellow.
            var segments = (object[])sketch.GetSketchSegments();

            if (segments == null || segments.Length == 0)
            {
                return 0;
            }
            // Get line direction
            var baseSegment = (SketchSegment)segments[0];
            // Only a line as the first segment gives a direction; any other first segment yields
            // 0.
            if (((ISketchSegment)baseSegment).GetType() != (int)swSketchSegments_e.swSketchLINE)
            {
                return 0;
            }
            var baseLine = baseSegment as ISketchLine;
            if (baseLine == null)
            {
                return 0;
            }

            // Angle is in XY plane, where Z = 0
            return baseLine.Angle;
        }


        // Recalculate hole positions
        public static void UpdateHolePosition(Sketch sketch, ModelDoc2 modelDoc,
                                               HashSet<int> holeIds,
                                               SwComponent2DTransform oldComponentTransform,
                                               SwComponent2DTransform newComponentTransform)
        {
            SwSketchFactory.ExecuteSketchAction(() =>
            {
                ModelDocExtension modelDocExtension = modelDoc.Extension;

                // sketch transformation matrix
                var modelDocTransformData = (double[])sketch.ModelToSketchTransform.ArrayData;

                // loop through the sketch vertices
                foreach (SketchPoint sketchPoint in (object[])sketch.GetSketchPoints2())
                {
                    var sketchPointId = sketchPoint.IGetID();

                    if (holeIds.Contains(sketchPointId))
                    {
                        // sketch origin
                        var pointSW = Transform2D(modelDocTransformData, sketchPoint.X, sketchPoint.Y);

                        // old reference point
                        var oldLocalCoord = oldComponentTransform.WorldToLocal(pointSW);

                        // transform into new world coord = apply rotation again
                        var newWorldCoord = newComponentTransform.LocalToWorld(oldLocalCoord);

                        // new sketch origin
                        var newPointSW = Transform2D(modelDocTransformData, newWorldCoord[0], newWorldCoord[1]);

                        // select hole in model
                        modelDocExtension.SelectByID2("", "SKETCHPOINT",
                                                      pointSW[0],
                                                      pointSW[1],
                                                      0,
                                                      true,
                                                      0,
                                                      null,
                                                      0);
                        // move hole from old position to new position
                        modelDoc.Extension.MoveOrCopy(false,
                                                      1,
                                                      false,
                                                      sketchPoint.X, sketchPoint.Y, 0,
                                                      newPointSW[0], newPointSW[1], 0);

                        // Clearing after each move stops the next MoveOrCopy from also moving this
                        // point.
                        modelDoc.ClearSelection2(true);
                    }
                }
            }, sketch, modelDoc, true, true);
        }

        internal static double[] Transform2D(double[] transformData, double x, double y)
        {
            // Uses the rotation terms (0,1,3,4) and the translation terms (9,10) of the SOLIDWORKS
            // transform array and drops Z. Example: with identity rotation and translation (0.01,
            // 0.02), the point (0.1, 0.2) maps to (0.11, 0.22).
            var newX = x * transformData[0] + y * transformData[3] + transformData[9];
            var newY = x * transformData[1] + y * transformData[4] + transformData[10];

            return new double[] { newX, newY };
        }

        // Checks if point is of type EndPoint and has under, full or no constraints
        private static bool CheckPointTypeAndConstrains(SketchPoint sketchPoint)
        {
            // Only end points are accepted, which excludes points such as centres that belong to
            // other segments.
            if (sketchPoint.Type != (int)swSketchPointType_e.swSketchEndPoint)
            {
                return false;
            }
            var constrains = (swConstrainedStatus_e)sketchPoint.Status;
            // Over-constrained and other statuses are excluded, since such points cannot be used
            // from the hole dialog.
            return constrains == swConstrainedStatus_e.swUnknownConstraint
                || constrains == swConstrainedStatus_e.swUnderConstrained
                || constrains == swConstrainedStatus_e.swFullyConstrained;
        }

        private static double[] TransformDirection2D(double[] transformData, double x, double y)
        {
            // Same rotation terms as Transform2D but without translation (9,10), because a
            // direction vector must rotate without shifting. Adding the offset would skew the slot
            // half-length.
            var newX = x * transformData[0] + y * transformData[3];
            var newY = x * transformData[1] + y * transformData[4];

            return new double[] { newX, newY };
        }

        private static BoardPoint TransformToBoard(double[] transformData, double x, double y)
        {
            var newX = x * transformData[0] + y * transformData[3] + transformData[9];
            var newY = x * transformData[1] + y * transformData[4] + transformData[10];

            // Output Z is always 0; board points are 2D.
            return new BoardPoint(SwUnitConverter.SwToPcb(newX), SwUnitConverter.SwToPcb(newY), 0);
        }

        private static void TransformToSketch(BoardPoint point, double[] inverseTransformData, out double x, out double y)
        {
            var pointX = SwUnitConverter.PcbToSw(point.X);
            var pointY = SwUnitConverter.PcbToSw(point.Y);

            // The board point is converted to sketch units before the transform, because the
            // matrix translation is in sketch units.
            x = pointX * inverseTransformData[0] + pointY * inverseTransformData[3] + inverseTransformData[9];
            y = pointX * inverseTransformData[1] + pointY * inverseTransformData[4] + inverseTransformData[10];
        }

        private static int InsertHoleLocation(BoardPoint holeLocation, SketchManager sketchManager, double[] inverseTransformData, double zcoord)
        {
            TransformToSketch(holeLocation, inverseTransformData, out var x, out var y);

            // CreatePoint returns null on failure, which is reported as ID -1.
            var sketchPoint = sketchManager.CreatePoint(x, y, zcoord) as SketchPoint; // if there is more than one sketch, the new point will be added to the last opened one
            if (sketchPoint == null)
            {
                return -1;
            }

            // The point is left selected so AppendHoleLocations can pair it with a plane for a
            // coincident relation.
            sketchPoint.Select(true);
            return sketchPoint.IGetID();
        }

        private static void InsertSlotCenterLine(BoardHole hole, SketchManager sketchManager, double[] inverseTransformData)
        {
            TransformToSketch(hole.Location, inverseTransformData, out var x, out var y);

            // The half-length is half of Size.X plus Size.Y converted to sketch units. Example:
            // sizes 2 and 1 in board units give (2+1)/2 = 1.5 board units each side of the centre.
            var halfTheLength = SwUnitConverter.PcbToSw(hole.Size.X + hole.Size.Y) / 2.0;
            var rotationRadians = MathUtilities.DegreesToRadians(hole.Rotation);
            var offsetX = halfTheLength * Math.Cos(rotationRadians);
            var offsetY = halfTheLength * Math.Sin(rotationRadians);

            var offset = TransformDirection2D(inverseTransformData, offsetX, offsetY);
            offsetX = offset[0];
            offsetY = offset[1];

            // The centre line is symmetric about the hole location, so start and end are the
            // location minus and plus the rotated offset.
            var startPointX = x - offsetX;
            var endPointX = x + offsetX;
            var startPointY = y - offsetY;
            var endPointY = y + offsetY;

            // The centre line is drawn at Z = 0 whatever the sketch Z, unlike the points added by
            // AppendHoleLocations.
            sketchManager.CreateCenterLine(startPointX, startPointY, 0, endPointX, endPointY, 0);
        }
    }
}
