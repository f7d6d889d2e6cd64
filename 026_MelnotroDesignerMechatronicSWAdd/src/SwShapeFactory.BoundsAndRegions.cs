/*
 * Holds geometry helpers for matching sketch shapes to split lines. ShapeBoundsHash grows an
 * axis-aligned box point by point and compares boxes within a fixed tolerance. RegionDescription
 * walks a sketch region's loop chain once to record its outer loop and its loop counts. The
 * remaining helpers snap a point to the nearer end of a segment, test whether an angle falls on an
 * arc's sweep, and convert each split line's endpoints to sketch units before finding the nearest
 * sketch edge for each.
 */
using Melnotro.Designer.Mechatronic.Contracts;
using Newtonsoft.Json;
using SolidWorks.Interop.sldworks;
using System;
using System.Collections.Generic;

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    public static partial class SwShapeFactory
    {
        #region ShapeMatch by bounds
        private class ShapeBoundsHash
        {
            private const double Epsilon = 0.00000001;
            public double MinX { get; set; }
            public double MinY { get; set; }
            public double MaxX { get; set; }
            public double MaxY { get; set; }
            /// <summary>
            /// Starting min at MaxValue and max at MinValue lets the first AddValue call set all
            /// four bounds.
            /// </summary>
            public ShapeBoundsHash()
            {
                MinX = double.MaxValue;
                MinY = double.MaxValue;
                MaxX = double.MinValue;
                MaxY = double.MinValue;
            }

            /// <summary>
            /// Two boxes are equal only when all four bounds differ by strictly less than Epsilon.
            /// </summary>
            public override bool Equals(object obj)
            {
                var other = obj as ShapeBoundsHash;
                if (other == null)
                    return false;

                var minXdifference = Math.Abs(MinX - other.MinX);
                var minYdifference = Math.Abs(MinY - other.MinY);
                var maxXdifference = Math.Abs(MaxX - other.MaxX);
                var maxYdifference = Math.Abs(MaxY - other.MaxY);

                return minXdifference < Epsilon && minYdifference < Epsilon && maxXdifference < Epsilon && maxYdifference < Epsilon;
            }

            public override int GetHashCode()
            {
                return base.GetHashCode();
            }

            /// <summary>
            /// Each call widens the box to include the point. For example, (2,3) then (1,5) gives
            /// MinX 1, MinY 3, MaxX 2, MaxY 5.
            /// </summary>
            public void AddValue(double x, double y)
            {
                MinX = MinX < x ? MinX : x;
                MinY = MinY < y ? MinY : y;
                MaxX = MaxX > x ? MaxX : x;
                MaxY = MaxY > y ? MaxY : y;
            }

        }
        #endregion ShapeMatch by bounds



        public class RegionDescription
        {
            public SketchRegion Region { get; private set; }
            public Loop2 OuterLoop { get; private set; }
            public int CountInnerLoops { get; private set; }
            public int CountOuterLoops { get; private set; }

            /// <summary>
            /// Visits every loop in the region's linked list. OuterLoop ends up as the last outer
            /// loop met, and each loop is counted as either outer or inner.
            /// </summary>
            public RegionDescription(SketchRegion region)
            {
                Region = region;


                var loop = region.GetFirstLoop() as Loop2;
                while (loop != null)
                {
                    if (loop.IsOuter())
                    {
                        OuterLoop = loop;
                        CountOuterLoops++;
                    }
                    else
                    {
                        CountInnerLoops++;
                    }

                    loop = (Loop2)loop.GetNext();
                }
            }
        }


        /// <summary>
        /// Copies the segment endpoint nearer to (x,y,z) into slots 0 to 2 and zeroes slots 3 and
        /// 4, so the array needs at least five elements. On a tie the end point wins.
        /// </summary>
        private static void UpdateDoubleArrayWithStartEndPoint(ref double[] pointOnEdge, SketchPoint startPoint,
            SketchPoint endPoint, double x, double y, double z)
        {
            var firstPointLength = SwMathExtenstions.GetLineLength(
                startPoint.X, startPoint.Y, startPoint.Z, x, y, z);
            var secondPointLength = SwMathExtenstions.GetLineLength(
                endPoint.X, endPoint.Y, endPoint.Z, x, y, z);

            var points = firstPointLength < secondPointLength ? startPoint : endPoint;

            pointOnEdge[0] = points.X;
            pointOnEdge[1] = points.Y;
            pointOnEdge[2] = points.Z;
            pointOnEdge[3] = 0;
            pointOnEdge[4] = 0;
        }

        /// <summary>
        /// The bounds are inclusive. Direction -1 sweeps downward from startAngle to endAngle, and
        /// any other value sweeps upward. When the sweep passes the wrap point, an OR replaces the
        /// AND. For example, with direction 1, start 5.5 and end 0.5, the angle 6 is in range.
        /// </summary>
        public static bool IsAngleInRange(double angle, double startAngle, double endAngle, int rotationDirection)
        {
            if (rotationDirection == -1)
            {
                if (startAngle > endAngle)
                {
                    return angle <= startAngle && angle >= endAngle;
                }
                return angle <= startAngle || angle >= endAngle;
            }
            else
            {
                if (startAngle < endAngle)
                {
                    return angle >= startAngle && angle <= endAngle;
                }
                return angle >= startAngle || angle <= endAngle;
            }
        }

        /// <summary>
        /// Actual split line lies on sketch-point, this method returns edges with indexed points that are near to actual split lines.
        /// </summary>
        public static Dictionary<SplitLine, Tuple<Tuple<double[], SketchSegment>, Tuple<double[], SketchSegment>>> GetSnappedSplitlines(Sketch sketch, List<SplitLine> splitLines)
        {
            var edges = (object[])sketch.GetSketchSegments();
            var splitLinesWithNearestPoints = new Dictionary<SplitLine, Tuple<Tuple<double[], SketchSegment>, Tuple<double[], SketchSegment>>>();
            // The same tolerance is used for both endpoints of every split line.
            var epsilon = SwUnitConverter.PcbToSw(0);

            foreach (var splitLine in splitLines)
            {
                // Split line coordinates are in PCB units and are converted to sketch units before
                // the search.
                var x = SwUnitConverter.PcbToSw(splitLine.StartPoint.X);
                var y = SwUnitConverter.PcbToSw(splitLine.StartPoint.Y);
                var firstPointWithSketchSegmentPositive = FindNearestEdgePoint(edges, x, y, epsilon);

                x = SwUnitConverter.PcbToSw(splitLine.EndPoint.X);
                y = SwUnitConverter.PcbToSw(splitLine.EndPoint.Y);
                var secondPointWithSketchSegmentPositive = FindNearestEdgePoint(edges, x, y, epsilon);

                // Add throws if a split line equal to one already stored appears again in the
                // list.
                splitLinesWithNearestPoints.Add(splitLine,
                    new Tuple<Tuple<double[], SketchSegment>, Tuple<double[], SketchSegment>>(
                        firstPointWithSketchSegmentPositive, secondPointWithSketchSegmentPositive));
            }

            return splitLinesWithNearestPoints;
        }
    }
}
