/*
 * Turns SolidWorks sketch contours into board hole and cutout models, in the order circle, slot,
 * then rectangle. A circle is one arc that forms a full circle. A slot is four segments, either a
 * native sketch slot or two lines joined by arcs. A rectangle is four lines read from one corner
 * of the contour's edges. Coordinates and sizes go through SwUnitConverter into board units, and
 * rotations end up in degrees. A second path does no new geometry work: it finds circle or
 * rectangle contours and rewrites the Id of the matching SwHoleInfo entry with the segment's UID.
 */
using System;
using Melnotro.Designer.Mechatronic.Contracts.Utilities;
using System.Collections.Generic;
using System.Linq;
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Design;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    public static partial class SwShapeFactory
    {
        #region Get Board Shape from Sketch

        /// <summary>
        /// Builds a GeometricShape from one edge according to its curve type, and reverses the
        /// shape when Sense is false so it follows the edge direction. Closed circles and ellipses
        /// become full shapes and open ones become arcs. B-curves become a parabola or a B-spline.
        /// SPCURVE edges are only logged and give null, and any other type throws
        /// InformationMessageException.
        /// </summary>
        public static GeometricShape GetSketchShape(object[] contourEdges, Edge edge)
        {
            GeometricShape shape = null;
            Curve curve = edge.IGetCurve();
            CurveParamData curveParams3 = edge.GetCurveParams3();
            var curveType = (swCurveTypes_e)curveParams3.CurveType;
            switch (curveType)
            {
                case swCurveTypes_e.LINE_TYPE:
                    shape = GetLineShape(curve, curveParams3);
                    break;
                case swCurveTypes_e.CIRCLE_TYPE:
                    shape = IsClosed(edge) ? GetCircleShape(curve) : GetArcShape(curve, curveParams3);
                    break;
                case swCurveTypes_e.ELLIPSE_TYPE:
                    shape = IsClosed(edge) ? GetEllipseShape(curve, curveParams3) : GetEllipticalArcShape(curve, curveParams3);
                    break;
                case swCurveTypes_e.BCURVE_TYPE:
                    shape = IsParabola(edge) ? GetParabolaShape(curve, curveParams3) : GetBSplineShape(curve, curveParams3, IsClosed(edge));
                    break;
                case swCurveTypes_e.SPCURVE_TYPE:
                    MechatronicAddin.ErrorHandlingService.Logger.Info("Sketch segments of type '" + curveType.ToString() + "' are not supported.");
                    break;
                default:
                    throw new InformationMessageException("Sketch segments of type '" + curveType.ToString() + "' are not supported.");
            }
            if (shape != null && !curveParams3.Sense)
            {
                shape.Reverse();
            }
            return shape;
        }

        #endregion

        #region Recognize Referenced Holes

        /// <summary>
        /// Runs the referenced-hole recognition on every contour of the sketch and keeps only the
        /// contours that yield a hole, so the result may be shorter than the contour list or empty.
        /// </summary>
        public static List<BoardHole> GetReferencedSketchHoles(Sketch sketch)
        {
            List<BoardHole> referenceHoles = new List<BoardHole>();
            foreach (SketchContour sketchContour in (object[])sketch.GetSketchContours())
            {
                BoardHole boardHole = RecognizeReferencedBoardHole(sketchContour);
                if (boardHole != null)
                {
                    referenceHoles.Add(boardHole);
                }
            }
            return referenceHoles;
        }

        /// <summary>
        /// Tries circle, then referenced slot, then rectangle, and returns the first match or null.
        /// The order matters: a contour of four lines fails the slot test, because that test needs
        /// exactly two lines, and so reaches the rectangle test.
        /// </summary>
        public static BoardHole RecognizeReferencedBoardHole(SketchContour sketchContour)
        {
            // Retrieve segments from the SketchContour
            object[] sketchSegments = (object[])sketchContour.GetSketchSegments();

            // Recognize referenced circle hole
            BoardHole circleHoleModel = RecognizeCircleHole(sketchSegments);
            if (circleHoleModel != null)
            {
                return circleHoleModel;
            }

            // Recognize slot hole
            BoardHole slotHoleModel = RecognizeReferencedSlotHole(sketchSegments);
            if (slotHoleModel != null)
            {
                return slotHoleModel;
            }

            // Recognize rectangular hole
            BoardHole rectHoleModel = RecognizeRectHole(sketchSegments, sketchContour);
            return rectHoleModel;
        }

        #endregion

        /// <summary>
        /// For each contour of the sketch, moves matching SwHoleInfo entries from the segment ID to
        /// the segment UID. A sketch without contours leaves the entries unchanged.
        /// </summary>
        public static void UpdateHolesInfoSW2018FromSketchContours(Sketch sketch, IEnumerable<KeyValuePair<string, SwHoleInfo>> holesInfo)
        {
            object[] sketchContours = (object[])sketch.GetSketchContours();
            if (sketchContours == null)
            {
                return;
            }
            foreach (SketchContour sketchContour in sketchContours)
            {
                UpdateHoleInfoSW2018FromGeometry(sketchContour, holesInfo);
            }
        }

        /// <summary>
        /// The rectangle update is tried only when the contour is not a single circular arc.
        /// </summary>
        private static void UpdateHoleInfoSW2018FromGeometry(SketchContour sketchContour, IEnumerable<KeyValuePair<string, SwHoleInfo>> holesInfo)
        {
            // Retrieve segments from the SketchContour
            object[] sketchSegments = (object[])sketchContour.GetSketchSegments();

            // Recognize circle hole
            if (TryUpdateCircleInfoSW2018(sketchSegments, holesInfo))
            {
                return;
            }

            // Recognize rectangular hole
            TryUpdateRectangleInfoSW2018(sketchSegments, holesInfo);
        }

        /// <summary>
        /// Returns true for any one-arc full circle, even when no entry matches, so the caller
        /// stops there. Only the first circle entry whose Id equals the segment ID is rewritten to
        /// the UID.
        /// </summary>
        private static bool TryUpdateCircleInfoSW2018(object[] sketchSegments, IEnumerable<KeyValuePair<string, SwHoleInfo>> holesInfo)
        {
            if (sketchSegments.Length != 1)
            {
                return false;
            }
            var segment = (ISketchSegment)sketchSegments[0];
            if (segment.GetType() != (int)swSketchSegments_e.swSketchARC)
            {
                return false;
            }
            if (!segment.IGetCurve().IsCircle())
            {
                return false;
            }
            int id = segment.IGetID();
            int uid = segment.IGetUID();
            // Reading Value on the default KeyValuePair gives null, which is how "no match" is
            // detected below.
            var hole = holesInfo.FirstOrDefault(i => i.Value.HoleType == HoleType.Circle && i.Value.Id == id);
            if (hole.Value != null)
            {
                hole.Value.Id = uid;
            }
            return true;
        }

        /// <summary>
        /// A circle recognized earlier never reaches this method. Here four line segments form a
        /// rectangle, and the first rectangular entry whose Id equals any of the four segment IDs
        /// gets the smallest of the four UIDs.
        /// </summary>
        private static bool TryUpdateRectangleInfoSW2018(object[] sketchSegments, IEnumerable<KeyValuePair<string, SwHoleInfo>> holesInfo)
        {
            if (sketchSegments.Length != 4)
            {
                return false;
            }
            var segment0 = (ISketchSegment)sketchSegments[0];
            var segment1 = (ISketchSegment)sketchSegments[1];
            var segment2 = (ISketchSegment)sketchSegments[2];
            var segment3 = (ISketchSegment)sketchSegments[3];
            if (segment0.GetType() != (int)swSketchSegments_e.swSketchLINE || 
                segment1.GetType() != (int)swSketchSegments_e.swSketchLINE ||
                segment2.GetType() != (int)swSketchSegments_e.swSketchLINE || 
                segment3.GetType() != (int)swSketchSegments_e.swSketchLINE)
            {
                return false;
            }
            // The smallest UID is the same value RecognizeRectHole stores as MultiHoleSketchId.
            int uid = Math.Min(Math.Min(segment0.IGetUID(), segment1.IGetUID()), Math.Min(segment2.IGetUID(), segment3.IGetUID()));
            int id0 = segment0.IGetID();
            int id1 = segment1.IGetID();
            int id2 = segment2.IGetID();
            int id3 = segment3.IGetID();
            var hole = holesInfo.FirstOrDefault(i => i.Value.HoleType == HoleType.Rectangular &&
                (i.Value.Id == id0 || i.Value.Id == id1 || i.Value.Id == id2||  i.Value.Id == id3));
            if (hole.Value != null)
            {
                hole.Value.Id = uid;
            }
            return true;
        }

        #region Recognize Board Hole

        /// <summary>
        /// Same circle, slot, rectangle order as the referenced variant, but slots must be native
        /// sketch slots here.
        /// </summary>
        public static BoardHole RecognizeBoardHole(ISketchContour sketchContour)
        {
            // Retrieve segments from the SketchContour
            object[] sketchSegments = (object[])sketchContour.GetSketchSegments();

            // Recognize circle hole
            BoardHole circleHoleModel = RecognizeCircleHole(sketchSegments);
            if (circleHoleModel != null)
            {
                return circleHoleModel;
            }

            // Recognize slot hole
            BoardHole slotHoleModel = RecognizeSlotHole(sketchSegments);
            if (slotHoleModel != null)
            {
                return slotHoleModel;
            }

            // Recognize rectangular hole
            BoardHole rectHoleModel = RecognizeRectHole(sketchSegments, sketchContour);
            return rectHoleModel;
        }

        /// <summary>
        /// CircleParams holds the center at indices 0 and 1 and the radius at index 6. For example,
        /// a radius of 0.002 gives a diameter of SwToPcb(0.004), and the same value is used for
        /// both sides of Size.
        /// </summary>
        public static BoardHole RecognizeCircleHole(object[] sketchSegments)
        {
            if (sketchSegments.Length != 1)
            {
                return null;
            }
            var about = (ISketchSegment)sketchSegments[0];
            if (about.GetType() != (int)swSketchSegments_e.swSketchARC)
            {
                return null;
            }
            var curve = about.IGetCurve();
            if (!curve.IsCircle())
            {
                return null;
            }
            var circleParams = curve.CircleParams as double[];
            int diameter = SwUnitConverter.SwToPcb(2 * circleParams[6]);
            var holeModel = new BoardHole
            {
                HoleType = HoleType.Circle,
                MultiHoleSketchId = about.IGetUID()
            };
            holeModel.Location = new BoardPoint(SwUnitConverter.SwToPcb(circleParams[0]), SwUnitConverter.SwToPcb(circleParams[1]));
            holeModel.Diameter = diameter;
            holeModel.Size = new BoardPoint(diameter, diameter);
            return holeModel;
        }

        /// <summary>
        /// Recognizes a slot only when the first of four segments belongs to a SolidWorks sketch
        /// slot. The slot's own properties give the size, the slot line gives the angle, and
        /// MultiHoleSketchId comes from the center point's ID.
        /// </summary>
        public static BoardHole RecognizeSlotHole(object[] sketchSegments)
        {
            if (sketchSegments.Length != 4)
            {
                return null;
            }
            var sketchSlot = ((ISketchSegment)sketchSegments[0]).GetSketchSlot();
            if (sketchSlot == null)
            {
                return null;
            }
            var slotSketchLine = SelectSlotLine(sketchSegments);
            if (slotSketchLine == null)
            {
                return null;
            }
            double slotRotation = slotSketchLine.Angle;
            var slotCenterPoint = sketchSlot.GetCenterPointHandle();  // Warning! In SW slot center point location is independent
                                                                      // from its Length and Width, center may be outside this slot. 
            double swLength = sketchSlot.Length;
            double swWidth = sketchSlot.Width;
            // Slot Length is measured center to center, so adding Width once adds the two
            // half-round ends. For example, Length 0.010 and Width 0.004 give an overall length of
            // 0.014.
            int pcbLength = SwUnitConverter.SwToPcb(swLength + swWidth);
            int pcbWidth = SwUnitConverter.SwToPcb(swWidth);
            var holeModel = new BoardHole
            {
                HoleType = HoleType.Slot,
                Size = new BoardPoint(pcbLength, pcbWidth),
                Diameter = Math.Max(pcbLength, pcbWidth)
            };
            holeModel.Location = new BoardPoint(
                SwUnitConverter.SwToPcb(slotCenterPoint.X),
                SwUnitConverter.SwToPcb(slotCenterPoint.Y)
            );
            holeModel.Rotation = MathUtilities.RadiansToDegrees(slotRotation);
            holeModel.MultiHoleSketchId = slotCenterPoint.IGetID();
            return holeModel;
        }

        /// <summary>
        /// Recognizes a slot built from plain segments: exactly two lines plus arcs, and any other
        /// segment type rejects it.
        /// </summary>
        public static BoardHole RecognizeReferencedSlotHole(object[] sketchSegments)
        {
            if (sketchSegments.Length != 4)
            {
                return null;
            }

            ISketchSegment seg0 = (ISketchSegment)sketchSegments[0];
            ISketchSegment seg1 = (ISketchSegment)sketchSegments[1];
            ISketchSegment seg2 = (ISketchSegment)sketchSegments[2];
            ISketchSegment seg3 = (ISketchSegment)sketchSegments[3];

            SketchArc arc = null;
            SketchLine[] lines = new SketchLine[4];
            int[] uids = new int[4];

            int j = 0;
            foreach (SketchSegment segment in sketchSegments)
            {
                int type = ((ISketchSegment)segment).GetType();
                if (type == (int)swSketchSegments_e.swSketchLINE)
                {
                    // Line IDs, not UIDs, are collected here, and the smaller of the two becomes
                    // MultiHoleSketchId.
                    uids[j] = segment.IGetID();
                    lines[j++] = segment as SketchLine;
                    SketchLine sketchLine = segment as SketchLine;
                    sketchLine.GetStartPoint();
                    sketchLine.GetStartPoint2();
                }
                else if (type == (int)swSketchSegments_e.swSketchARC)
                {
                    arc = segment as SketchArc;
                }
                else
                {
                    return null;
                }
            }
            if (j != 2)
            {
                return null; //We haven't got lines to determine width and rotation.
            }

            // Rotation follows the first line's angle. The center is the mean of the four line end
            // points.
            double slotRotation = lines[0].Angle;
            var AStartPoint = (SketchPoint)lines[0].GetStartPoint2();
            var AEndPoint = (SketchPoint)lines[0].GetEndPoint2();
            var BStartPoint = (SketchPoint)lines[1].GetStartPoint2();
            var BEndPoint = (SketchPoint)lines[1].GetEndPoint2();

            double swCenterX = (AStartPoint.X + AEndPoint.X + BStartPoint.X + BEndPoint.X) / 4;
            double swCenterY = (AStartPoint.Y + AEndPoint.Y + BStartPoint.Y + BEndPoint.Y) / 4;
            double swPointsDeltaX = AStartPoint.X - AEndPoint.X;
            double swPointsDeltaY = AStartPoint.Y - AEndPoint.Y;
            // This is the length of the first line, which becomes the straight part between the
            // rounded ends.
            double swLinesDistance = Math.Sqrt(swPointsDeltaX * swPointsDeltaX + swPointsDeltaY * swPointsDeltaY);
            double swWidth = 2 * arc.GetRadius();
            // Traced example: lines (0,0)-(0.01,0) and (0,0.004)-(0.01,0.004) with arc radius
            // 0.002 give center (0.005,0.002), width 0.004 and length 0.01+0.004=0.014.
            double swLength = swLinesDistance + swWidth;
            int pcbLength = SwUnitConverter.SwToPcb(swLength);
            int pcbWidth = SwUnitConverter.SwToPcb(swWidth);
            var holeModel = new BoardHole
            {
                HoleType = HoleType.Slot,
                Size = new BoardPoint(pcbLength, pcbWidth),
                Diameter = Math.Max(pcbLength, pcbWidth)
            };
            holeModel.MultiHoleSketchId = Math.Min(uids[0], uids[1]);
            holeModel.Location = new BoardPoint(
                SwUnitConverter.SwToPcb(swCenterX),
                SwUnitConverter.SwToPcb(swCenterY)
            );
            holeModel.Rotation = MathUtilities.RadiansToDegrees(slotRotation);
            return holeModel;
        }

        /// <summary>
        /// Requires four line segments. It takes the start vertex of the first contour edge and
        /// requires exactly two edges to meet there. Those two edges, read from that corner, give
        /// the rectangle's sides, center and angle.
        /// </summary>
        public static BoardHole RecognizeRectHole(object[] sketchSegments, ISketchContour contour)
        {
            if (sketchSegments.Length != 4)
            {
                return null;
            }
            var segment0 = (ISketchSegment)sketchSegments[0];
            var segment1 = (ISketchSegment)sketchSegments[1];
            var segment2 = (ISketchSegment)sketchSegments[2];
            var segment3 = (ISketchSegment)sketchSegments[3];
            if (segment0.GetType() != (int)swSketchSegments_e.swSketchLINE ||
                segment1.GetType() != (int)swSketchSegments_e.swSketchLINE ||
                segment2.GetType() != (int)swSketchSegments_e.swSketchLINE ||
                segment3.GetType() != (int)swSketchSegments_e.swSketchLINE)
            {
                return null;
            }
            // Geometry comes from the model edges, while the line test above and the ID below come
            // from the sketch segments.
            var vertex = (Vertex)((Edge)((object[])contour.GetEdges())[0]).GetStartVertex();
            var subEdges = (object[])vertex.GetEdges();
            if (subEdges.Length != 2)
            {
                return null;
            }
            var edge1 = (Edge)subEdges[0];
            var edge2 = (Edge)subEdges[1];

            var segment11 = edge1.IGetCurve();
            var cp1 = edge1.GetCurveParams3();
            var segment12 = edge2.IGetCurve();
            var cp2 = edge2.GetCurveParams3();

            var lineEdge1Start = (double[])cp1.StartPoint;
            var lineEdge2Start = (double[])cp2.StartPoint;
            var lineEdge1End = (double[])cp1.EndPoint;
            var lineEdge2End = (double[])cp2.EndPoint;
            double epsilon = SwUnitConverter.PcbToSw(10);
            // The two edges may point either way from the shared corner. Within a tolerance of 10
            // board units, each edge is flipped as needed so that both run out from that corner.
            if (!Points2Equals(lineEdge1Start, lineEdge2Start, epsilon) &&
                !Points2Equals(lineEdge1Start, lineEdge2End, epsilon))
            {
                var tmp1 = lineEdge1Start;
                lineEdge1Start = lineEdge1End;
                lineEdge1End = tmp1;
            }
            // Trace: edge1 (0.02,0)->(0,0) and edge2 (0,0)->(0,0.01). Edge1's start matches
            // neither end of edge2, so edge1 is swapped to start at (0,0). That now equals edge2's
            // start, so edge2 stays.
            if (!Points2Equals(lineEdge1Start, lineEdge2Start, epsilon))
            {
                var tmp = lineEdge2Start;
                lineEdge2Start = lineEdge2End;
                lineEdge2End = tmp;
            }

            // The far ends of two adjacent sides are opposite corners of the rectangle, so their
            // midpoint is its center. In the trace above, (0.02,0) and (0,0.01) give (0.01,0.005).
            double px = (lineEdge1End[0] + lineEdge2End[0]) / 2;
            double py = (lineEdge1End[1] + lineEdge2End[1]) / 2;

            double deltaXL1 = lineEdge1End[0] - lineEdge1Start[0];
            double deltaYL1 = lineEdge1End[1] - lineEdge1Start[1];
            double deltaXL2 = lineEdge2End[0] - lineEdge2Start[0];
            double deltaYL2 = lineEdge2End[1] - lineEdge2Start[1];
            double lenghtL1 = Math.Sqrt(deltaXL1 * deltaXL1 + deltaYL1 * deltaYL1);
            double lenghtL2 = Math.Sqrt(deltaXL2 * deltaXL2 + deltaYL2 * deltaYL2);
            // The angle is taken from the first edge's direction whatever its length. It is
            // converted to radians here and back to degrees for Rotation.
            double angle = MathUtilities.DegreesToRadians(GeometryUtilities.CartesianAngle(deltaXL1, deltaYL1));

            double pcbL6;
            double pcbW;
            // The longer side becomes the length and the shorter the width. On a tie, the second
            // edge counts as the length.
            if (lenghtL2 >= lenghtL1)
            {
                pcbL6 = lenghtL2;
                pcbW = lenghtL1;
            }
            else
            {
                pcbL6 = lenghtL1;
                pcbW = lenghtL2;
            }
            int pcbLength = SwUnitConverter.SwToPcb(pcbL6);
            int pcbWidth = SwUnitConverter.SwToPcb(pcbW);
            var holeModel = new BoardHole
            {
                HoleType = HoleType.Rectangular,
                Size = new BoardPoint(pcbLength, pcbWidth),
                Diameter = Math.Max(pcbLength, pcbWidth)
            };
            holeModel.Location = new BoardPoint(SwUnitConverter.SwToPcb(px), SwUnitConverter.SwToPcb(py));
            holeModel.Rotation = MathUtilities.RadiansToDegrees(angle);
            holeModel.MultiHoleSketchId = Math.Min(Math.Min(segment0.IGetUID(), segment1.IGetUID()), Math.Min(segment2.IGetUID(), segment3.IGetUID()));
            return holeModel;
        }

        /// <summary>
        /// Builds a cutout from the edge array of the contour. It returns null when no shape
        /// results, and otherwise tags the cutout with the smallest segment UID.
        /// </summary>
        public static BoardCutout RecognizeCutout(ISketchContour sketchContour)
        {
            GeometricShape shape = GetSketchShape((object[])sketchContour.GetEdges());
            if (shape != null)
            {
                var cutout = new BoardCutout
                {
                    Shape = shape,
                    MultiHoleSketchId = ((object[])sketchContour.GetSketchSegments()).Select(s => ((ISketchSegment)s).IGetUID()).Min()
                };
                return cutout;
            }
            return null;
        }

        #endregion

        #region Recognize sketch holes info for SW2018

        /// <summary>
        /// Tries circle, rectangle, then slot, and otherwise falls back to a cutout. Here the
        /// rectangle comes before the slot, which is the reverse of the BoardHole recognizers. The
        /// mirror flag is passed on to each shape attempt except the cutout fallback.
        /// </summary>
        public static SwHoleGeometry GetHoleInfoGeometry(ISketchContour sketchContour, bool mirrorDueToX)
        {
            object[] sketchSegments = (object[])sketchContour.GetSketchSegments(); 

            var mould = TryRecognizeCircle(sketchSegments, sketchContour, mirrorDueToX);
            if (mould != null)
            {
                return mould;
            }
            mould = TryRecognizeRectangle(sketchSegments, sketchContour, mirrorDueToX);
            if (mould != null)
            {
                return mould;
            }
            mould = TryRecognizeSlot(sketchSegments, sketchContour, mirrorDueToX);
            if (mould != null)
            {
                return mould;
            }
            return TryRecognizeCutout(sketchSegments, sketchContour);
        }

        #endregion
    }
}
