/*
 * Edits the contours of a SolidWorks sketch that holds many board holes by deleting, moving or
 * repositioning them one contour at a time. Each public method does its work inside a lambda that
 * it passes to SwSketchFactory.ExecuteSketchAction, along with the sketch (as a selection path or
 * an object) and the model document. Deletion matches contours by an id that GetContourMultiHoleId
 * derives from their segments. Moving and repositioning use SwShapeFactory to recognize each
 * contour as a BoardHole and match it on MultiHoleSketchId. Each move selects the contour, rotates
 * it about its old location unless it is a plain hole, translates it, and then clears the
 * selection.
 */
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Contracts.Utilities;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    internal class SwMultiHoleSketch
    {
        /// <summary>
        /// Remove all holes of this multihole sketch, by id.
        /// </summary>
        public static void RemoveHolesFromMultiholeSketch(ModelDoc2 modelDoc, IEnumerable<SwHoleInfo> boardHoles, string sketchSelectionPath)
        {
            // The set collapses duplicate ids and gives a quick lookup for each contour in the
            // loop.
            var multiHolesIds = new HashSet<int>(boardHoles.Select(bh => bh.Id));
            SwSketchFactory.ExecuteSketchAction(() =>
            {
                var sk = modelDoc.SketchManager.ActiveSketch;
                // GetSketchContours returns an object array, or null when there is nothing to
                // process, so the method exits early in that case.
                var sketchContours = (object[])sk.GetSketchContours();
                if (sketchContours == null)
                {
                    return;
                }
                foreach (ISketchContour sketchContour in sketchContours)
                {
                    var currentId = GetContourMultiHoleId(sketchContour);
                    if (multiHolesIds.Contains(currentId))
                    {
                        // Select(true) appends to the selection, so every matching contour builds
                        // up and one EditDelete removes them all together.
                        sketchContour.Select(true);
                    }
                }
                modelDoc.EditDelete();
                // Clearing afterwards keeps leftover selection from affecting later sketch edits.
                modelDoc.ClearSelection2(true);
            }, sketchSelectionPath, modelDoc);
        }

        /// <summary>
        /// Repositions all plated slots to their corresponding boardHoles.
        /// Repositions all holes to their corresponding boardHoles.
        /// </summary>
        public static void MoveHoles(IEnumerable<BoardHole> holes, ModelDoc2 activeDoc, string sketchSelectionPath)
        {
            using (new ScopesLogger(MechatronicAddin.ErrorHandlingService.Logger, expandException: false))
            {
                SwSketchFactory.ExecuteSketchAction(() =>
                {
                    // One SelectData instance is reused for every Select2 call in the loop.
                    SelectData selectData = ((SelectionMgr)activeDoc.SelectionManager).CreateSelectData();
                    var sk = (object[])activeDoc.SketchManager.ActiveSketch.GetSketchContours();
                    if (sk == null)
                    {
                        return;
                    }

                    foreach (ISketchContour skContour in sk)
                    {
                        // Contours that are not recognized as a board hole are skipped.
                        var currentHole = SwShapeFactory.RecognizeBoardHole(skContour);
                        if (currentHole == null)
                        {
                            continue;
                        }
                        // A contour is matched to the first hole that has the same
                        // MultiHoleSketchId and HoleType; contours with no match stay where they
                        // are.
                        var newHole = holes.FirstOrDefault(bh => bh.MultiHoleSketchId == currentHole.MultiHoleSketchId && bh.HoleType == currentHole.HoleType);
                        if (newHole != null)
                        {
                            // Passing false replaces the current selection, so only this contour
                            // is moved.
                            skContour.Select2(false, selectData);
                            
                            // Rotation is skipped for HoleType.Hole and when
                            // AreHolesPlacementEqual reports no change. The pivot is the current
                            // location and the angle is the degree difference in radians: for
                            // example, 90 minus 30 gives 60 degrees, about 1.047 radians, about
                            // the Z axis (0,0,1).
                            if (currentHole.HoleType != HoleType.Hole && !ChangeDetectionHelper.AreHolesPlacementEqual(currentHole, newHole))
                            {
                                activeDoc.Extension.RotateOrCopy(
                                    false,
                                    1,
                                    false,
                                    SwUnitConverter.PcbToSw(currentHole.Location.X),
                                    SwUnitConverter.PcbToSw(currentHole.Location.Y),
                                    0,
                                    0,
                                    0,
                                    1,
                                    MathUtilities.DegreesToRadians(newHole.Rotation - currentHole.Rotation));
                            }

                            // The translation runs after the rotation because the rotation pivots
                            // on the old location, which stays in place, so moving from the old
                            // point to the new one is still correct.
                            activeDoc.Extension.MoveOrCopy(
                                false,
                                1,
                                false,
                                SwUnitConverter.PcbToSw(currentHole.Location.X),
                                SwUnitConverter.PcbToSw(currentHole.Location.Y),
                                0,
                                SwUnitConverter.PcbToSw(newHole.Location.X),
                                SwUnitConverter.PcbToSw(newHole.Location.Y),
                                0);
                            // Clearing here makes the next contour's Select2 start from an empty
                            // selection.
                            activeDoc.ClearSelection2(true);
                        }
                    }
                }, sketchSelectionPath, activeDoc);
            }
        }

        /// <summary>
        /// Gets hole id from sketch contour.
        /// </summary>
        private static int GetContourMultiHoleId(ISketchContour sketchContour)
        {
            var segments = (object[])sketchContour.GetSketchSegments();
            var segmentsCount = sketchContour.GetSketchSegmentsCount();
            if (segments == null || segmentsCount == 0)
            {
                // -1 marks a contour with no segments.
                return -1;
            }

            // A lone arc segment takes its own UID as the id.
            if (segmentsCount == 1)
            {
                var segment = (ISketchSegment)segments[0];
                if (segment.GetType() == (int)swSketchSegments_e.swSketchARC)
                {
                    return segment.IGetUID();
                }
            }

            // Four segments that belong to a slot take the id of the slot's center point handle.
            if (segmentsCount == 4)
            {
                var sketchSlot = ((ISketchSegment)segments[0]).GetSketchSlot();
                if (sketchSlot != null)
                {
                    return sketchSlot.GetCenterPointHandle().IGetID();
                }
            }

            // In every other case, including a lone non-arc segment, the id is the smallest
            // segment UID: segments with UIDs 7, 3 and 9 give 3.
            return segments.Select(s => ((ISketchSegment)s).IGetUID()).Min();
        }

        /// <summary>
        /// Moves the listed holes so that they keep their position relative to a component whose 2D
        /// transform changed from the old transform to the new one.
        /// </summary>
        public static void UpdateHolePosition(Sketch sketch, ModelDoc2 modelDoc, IEnumerable<int> multiHoleHoleIds, SwComponent2DTransform oldComponentTransform, SwComponent2DTransform newComponentTransform)
        {
            SwSketchFactory.ExecuteSketchAction(() =>
                {
                    var sketchContours = (object[])sketch.GetSketchContours();
                    if (sketchContours == null)
                    {
                        return;
                    }
                    var extension = modelDoc.Extension;
                    foreach (ISketchContour skContour in sketchContours)
                    {
                        BoardHole boardHole = SwShapeFactory.RecognizeBoardHole(skContour);
                        // Only recognized holes whose MultiHoleSketchId is in multiHoleHoleIds are
                        // moved.
                        if (boardHole != null && multiHoleHoleIds.Contains(boardHole.MultiHoleSketchId))
                        {
                            var oldX = SwUnitConverter.PcbToSw(boardHole.Location.X);
                            var oldY = SwUnitConverter.PcbToSw(boardHole.Location.Y);
                            // The old world position is mapped into the component's local frame
                            // with the old transform, then back to world coordinates with the new
                            // transform.
                            var local = oldComponentTransform.WorldToLocal(new[] { oldX, oldY });
                            var newXY = newComponentTransform.LocalToWorld(local);

                            foreach (ISketchSegment sketchSegment in (object[])skContour.GetSketchSegments())
                            {
                                // Each segment is selected by name with append set to true, so the
                                // whole contour is selected before it is rotated and moved.
                                extension.SelectByID2(sketchSegment.GetName(), "SKETCHSEGMENT", 0, 0, 0, true, 0, null, 0);
                            }

                            if (boardHole.HoleType != HoleType.Hole)
                            {
                                // Non-plain holes turn about their old point by the new rotation
                                // minus the old rotation, passed to RotateOrCopy without
                                // conversion.
                                modelDoc.Extension.RotateOrCopy(
                                    false, 1, false,
                                    oldX,
                                    oldY,
                                    0,
                                    0,
                                    0,
                                    1,
                                    newComponentTransform.Rotation - oldComponentTransform.Rotation);
                            }

                            // The translation goes from the old point to the transformed point;
                            // rotating first about the old point leaves that point in place.
                            modelDoc.Extension.MoveOrCopy(
                               false,
                               1,
                               false,
                               oldX,
                               oldY,
                               0,
                               newXY[0],
                               newXY[1],
                               0);
                            // Clearing keeps this contour's segments out of the next contour's
                            // appended selection.
                            modelDoc.ClearSelection2(true);
                        }
                    }
                },
                sketch,
                modelDoc,
                false,
                false);
        }
    }
}
