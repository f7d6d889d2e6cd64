/*
 * Matches rigid-flex outline geometry using squared distances between board points, so no square
 * roots are taken. FindNextShape and FindSplitlineCommonEdgesInfo each pick the nearest candidate,
 * testing both directions and reporting through an out flag whether the winner runs reversed.
 * FindCommonEdges reads straight edges from SolidWorks sketch regions, converts them to board
 * points oriented by face sense, and keeps for each unordered pair of regions the longest line
 * that matches a line of the other region end to end. FindRegionSplitline looks up a split line by
 * region name.
 */
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Contracts.Utilities;
using SolidWorks.Interop.sldworks;
using System;
using System.Collections.Generic;

namespace Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex.Topology
{
    public class TopologyMathHelper : TopologyHelper
    {
        /// <summary>
        /// Tests both ends of every shape and returns the one whose start or end is nearest
        /// lastPoint; reversed is true when the end was nearer. The strict comparisons keep the
        /// first candidate on ties, and the start is tested before the end.
        /// </summary>
        public static GeometricShape FindNextShape(
            BoardPoint lastPoint,
            Dictionary<GeometricShape, Edge> shapes,
            out bool reversed)
        {
            GeometricShape nextShape = null;
            long minDistance = long.MaxValue;
            reversed = false;

            foreach (var shape in shapes.Keys)
            {
                var startPoint = shape.GetStartPoint();
                var endPoint = shape.GetEndPoint();

                long deltaX = lastPoint.X - startPoint.X;
                long deltaY = lastPoint.Y - startPoint.Y;
                long testDistance = deltaX * deltaX + deltaY * deltaY;
                if (minDistance > testDistance)
                {
                    minDistance = testDistance;
                    reversed = false;
                    nextShape = shape;
                }

                deltaX = lastPoint.X - endPoint.X;
                deltaY = lastPoint.Y - endPoint.Y;
                testDistance = deltaX * deltaX + deltaY * deltaY;
                if (minDistance > testDistance)
                {
                    minDistance = testDistance;
                    reversed = true;
                    nextShape = shape;
                }
            }

            // The best match must lie within 20, compared squared as 400; e.g. from (0,0) an end
            // at (12,16) gives 400 and is accepted, while one at (20,1) gives 401 and null is
            // returned. An empty dictionary also yields null.
            const int minAllowedDistance = 20;
            if (minDistance > minAllowedDistance * minAllowedDistance)
            {
                return null;
            }

            return nextShape;
        }

        static long LengthSqr(BoardPoint pointa, BoardPoint pointb)
        {
            long dx = pointa.X - pointb.X;
            long dy = pointa.Y - pointb.Y;
            return dx * dx + dy * dy;
        }

        /// <summary>
        /// Pairs two adjacent sketch regions with the line they share, taken from LeftRegion's loop
        /// in its face-sense direction.
        /// </summary>
        public class CommonEdgesInfo
        {
            public SketchRegion LeftRegion { get; set; }
            public SketchRegion RightRegion { get; set; }

            public BoardLine CommonLine { get; set; }
        }

        /// <summary>
        /// Sums the squared endpoint distances twice, once with the ends matched directly and once
        /// crossed, and keeps the lowest; e.g. split line (0,0)-(100,0) against common line
        /// (100,0)-(0,0) gives a direct sum of 20000 and a crossed sum of 0, so reverted becomes
        /// true. There is no distance limit, so null comes back only for an empty list.
        /// </summary>
        public static CommonEdgesInfo FindSplitlineCommonEdgesInfo(SplitLine splitLine,
            List<CommonEdgesInfo> commonEdges, out bool reverted)
        {
            reverted = false;
            CommonEdgesInfo bestCommon = null;

            long minDist = long.MaxValue;
            
            foreach (var commonEdge in commonEdges)
            {
                var distsa = LengthSqr(splitLine.StartPoint, commonEdge.CommonLine.StartPoint) + LengthSqr(splitLine.EndPoint, commonEdge.CommonLine.EndPoint);
                var distsb = LengthSqr(splitLine.StartPoint, commonEdge.CommonLine.EndPoint) + LengthSqr(splitLine.EndPoint, commonEdge.CommonLine.StartPoint);

                if (minDist > distsa)
                {
                    minDist = distsa;
                    bestCommon = commonEdge;
                    reverted = false;
                }

                if (minDist > distsb)
                {
                    minDist = distsb;
                    bestCommon = commonEdge;
                    reverted = true;
                }
            }

            return bestCommon; 
        }

        /// <summary>
        /// Returns the first split line that names the region on either side, or null when none
        /// does.
        /// </summary>
        public static SplitLine FindRegionSplitline(BoardRegion boardRegion, List<SplitLine> splitLines)
        {
            foreach (var squareCut in splitLines)
            {
                if (squareCut.LeftRegionName == boardRegion.Name) return squareCut;
                if (squareCut.RightRegionName == boardRegion.Name) return squareCut;
            }
            
            return null;
        }

        /// <summary>
        /// Order-insensitive, so (A,B) and (B,A) count as the same pair.
        /// </summary>
        private static bool HasPair(List<Tuple<SketchRegion, SketchRegion>> pairs, SketchRegion itema, SketchRegion itemb)
        {
            foreach (var pair in pairs)
            {
                if(pair.Item1 == itema && pair.Item2 == itemb) return true;
                if(pair.Item1 == itemb && pair.Item2 == itema) return true;
            }

            return false;
        }

        public static List<CommonEdgesInfo> FindCommonEdges(object[] sketchRegions)
        {
            var regionLines = new Dictionary<SketchRegion, List<BoardLine>>();

            //collecting lines
            foreach (SketchRegion skRegion in sketchRegions)
            {
                // Dictionary.Add throws if the same region appears twice in sketchRegions.
                regionLines.Add(skRegion, new List<BoardLine>());

                // Only the first loop of each region is read.
                var loop = skRegion.GetFirstLoop();

                Face2 myFace = loop.GetFace();
                var edges = loop.EnumEdges();
                int nextEdgeIndex = 0;
                while (true)
                {
                    Edge nextEdge;
                    edges.Next(1, out nextEdge, ref nextEdgeIndex);
                    // Next reports through its last argument how many edges it fetched; zero ends
                    // the enumeration.
                    if (nextEdgeIndex == 0)
                    {
                        break;
                    }

                    // Only straight edges become board lines; edges with no curve or a non-line
                    // curve are skipped.
                    Curve curve = nextEdge.GetCurve();
                    if (curve == null)
                    {
                        continue;
                    }

                    if (!curve.IsLine())
                    {
                        continue;
                    }

                    Vertex edgeStartPoint = nextEdge.GetStartVertex();
                    double[] pointCoord = (double[])edgeStartPoint.GetPoint();
                    // Only X and Y are converted; Z is set to 0.
                    var startPoint = new BoardPoint(SwUnitConverter.SwToPcb(pointCoord[0]),
                        SwUnitConverter.SwToPcb(pointCoord[1]), 0);

                    Vertex edgeEndPoint = nextEdge.GetEndVertex();
                    double[] edgePointCoord = (double[])edgeEndPoint.GetPoint();
                    var endPoint = new BoardPoint(SwUnitConverter.SwToPcb(edgePointCoord[0]),
                        SwUnitConverter.SwToPcb(edgePointCoord[1]), 0);
                    // Orients each line along the region's loop, so the overlap test below accepts
                    // both directions.
                    var edge = nextEdge.EdgeInFaceSense(myFace) ? new BoardLine(startPoint, endPoint) : new BoardLine(endPoint, startPoint);

                    regionLines[skRegion].Add(edge);
                }
            }

            var result = new List<CommonEdgesInfo>();

            //needed for faster search, optimization
            var pairsList = new List<Tuple<SketchRegion, SketchRegion>>();

            // The nested loops visit each pair in both orders, and pairsList lets only the first
            // order through, so each unordered pair yields at most one entry, with LeftRegion
            // being the region enumerated first.
            foreach (var regionA in regionLines.Keys)
            {
                var linesA = regionLines[regionA];
                foreach (var regionB in regionLines.Keys)
                {
                    if (regionA == regionB) continue;

                    if (HasPair(pairsList, regionA, regionB)) continue;

                    pairsList.Add(new Tuple<SketchRegion, SketchRegion>(regionA, regionB));

                    var linesB = regionLines[regionB];
                    CommonEdgesInfo commonEdge = null;
                    long maximumLineLengthSqr = 0;

              
                    foreach (var line in linesA)
                    {
                        long difinitionx = line.StartPoint.X - line.EndPoint.X;
                        long difinitiony = line.StartPoint.Y - line.EndPoint.Y;
                        long lineLengthSqr = difinitionx * difinitionx + difinitiony * difinitiony;

                        // Lines shorter than the best match so far are skipped; a line of equal
                        // length is still checked, and its match replaces the earlier one.
                        if (maximumLineLengthSqr > lineLengthSqr) continue;

                        foreach (var subline in linesB)
                        {
                            // Both ends must lie within 20 of the other line's ends, either in the
                            // same order or swapped.
                            bool checkStartOverlap = line.StartPoint.IsCloseTo(subline.StartPoint, 20);
                            bool checkEndOverlap = line.EndPoint.IsCloseTo(subline.EndPoint, 20);
                            bool isOverlap = checkStartOverlap && checkEndOverlap;
                            if (!isOverlap)
                            {
                                bool invertedStartOverlap = line.StartPoint.IsCloseTo(subline.EndPoint, 20);
                                bool invertedEndOverlap = line.EndPoint.IsCloseTo(subline.StartPoint, 20);
                                bool isInvertedOverlap = invertedStartOverlap && invertedEndOverlap;
                                if (!isInvertedOverlap) continue;
                            }

                            // One matching line in B is enough for this line of A, so the inner
                            // search stops.
                            maximumLineLengthSqr = lineLengthSqr;
                            commonEdge = new CommonEdgesInfo()
                            {
                                CommonLine = line,
                                LeftRegion = regionA,
                                RightRegion = regionB
                            };
                            break;
                        }
                    }

                    if (commonEdge != null)
                    {
                        result.Add(commonEdge);
                    }
                }
            }

            return result;
        }
    }
}
