// Missing part of the program (Melnotro.Designer.Mechatronic.Contracts.Utilities), written from the add-in's callers.
using System.Linq;
using SolidWorks.Interop.sldworks;
using LinearAlgebra.Matricies;
using Melnotro.Designer.Mechatronic.Contracts.Harness;
using Melnotro.Designer.Mechatronic.SWAddIn;
using Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex;
using Melnotro.Designer.Mechatronic.SWAddIn.Serialization;
using System;
using System.Collections.Generic;
using Melnotro.Designer.Mechatronic.Contracts;
using System.Runtime.CompilerServices;

namespace Melnotro.Designer.Mechatronic.Contracts.Utilities
{
    public class ArcUtils
    {
        /// <summary>True when the arc from start to end round the centre sweeps more than half a turn.</summary>
        public static bool GetIsLargeArc(double startX, double startY, double endX, double endY, double centerX, double centerY, bool clockwise)
        {
            double a1 = Math.Atan2(startY - centerY, startX - centerX), a2 = Math.Atan2(endY - centerY, endX - centerX);
            double sweep = clockwise ? a1 - a2 : a2 - a1;
            sweep = (sweep % (2 * Math.PI) + 2 * Math.PI) % (2 * Math.PI);
            return sweep > Math.PI;
        }

        public static bool GetIsLargeArc(BoardPoint start, BoardPoint end, BoardPoint center, bool clockwise)
        {
            return GetIsLargeArc(start.X, start.Y, end.X, end.Y, center.X, center.Y, clockwise);
        }

        /// <summary>The point halfway along the arc.</summary>
        public static void GetArcMidPoint(ArcShape arc, out double x, out double y)
        {
            double angle = (arc.StartAngle + arc.WalkAngle / 2) * Math.PI / 180;
            x = arc.Center.X + arc.Radius * Math.Cos(angle);
            y = arc.Center.Y + arc.Radius * Math.Sin(angle);
        }
    }

    public static class JsonConvertWrapper
    {
        public static string SerializeObject(object value)
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(value);
        }

        public static T DeserializeObject<T>(string json)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(json);
        }
    }

    public class MathUtilities
    {
        public const double DefaultEpsilon = 1e-6;

        public static bool AreClose(BoardPoint a, BoardPoint b, int tolerance)
        {
            return a.IsCloseTo(b, tolerance);
        }

        public static bool AreClose(double a, double b, double epsilon = DefaultEpsilon)
        {
            return Math.Abs(a - b) <= epsilon;
        }

        public static double DegreesToRadians(double degrees)
        {
            return degrees * Math.PI / 180.0;
        }

        public static double RadiansToDegrees(double radians)
        {
            return radians * 180.0 / Math.PI;
        }

        /// <summary>The angle moved into [0, 360).</summary>
        public static double ToPositiveAngle(double degrees)
        {
            degrees %= 360.0;
            return degrees < 0 ? degrees + 360.0 : degrees;
        }

        public static double GetDistanceBetweenPoints(BoardPoint a, BoardPoint b) => a.Distance(b);

        public static double GetDistanceBetweenPoints(double x1, double y1, double x2, double y2)
        {
            double dx = x2 - x1, dy = y2 - y1;
            return Math.Sqrt(dx * dx + dy * dy);
        }

        public static void Swap<T>(ref T a, ref T b)
        {
            var temp = a;
            a = b;
            b = temp;
        }

        /// <summary>
        /// Scale, then rotation about X, Y and Z (degrees), then translation, for row vectors: the
        /// translation stands in row 3.
        /// </summary>
        public static DoubleMatrix GetTransformationMatrix(double rotationX, double rotationY, double rotationZ,
            double translateX, double translateY, double translateZ, double scaleX, double scaleY, double scaleZ)
        {
            double ax = DegreesToRadians(rotationX), ay = DegreesToRadians(rotationY), az = DegreesToRadians(rotationZ);
            var scale = DoubleMatrix.Identity(4);
            scale[0, 0] = scaleX;
            scale[1, 1] = scaleY;
            scale[2, 2] = scaleZ;
            var rx = DoubleMatrix.Identity(4);
            rx[1, 1] = Math.Cos(ax); rx[1, 2] = Math.Sin(ax); rx[2, 1] = -Math.Sin(ax); rx[2, 2] = Math.Cos(ax);
            var ry = DoubleMatrix.Identity(4);
            ry[0, 0] = Math.Cos(ay); ry[0, 2] = -Math.Sin(ay); ry[2, 0] = Math.Sin(ay); ry[2, 2] = Math.Cos(ay);
            var rz = DoubleMatrix.Identity(4);
            rz[0, 0] = Math.Cos(az); rz[0, 1] = Math.Sin(az); rz[1, 0] = -Math.Sin(az); rz[1, 1] = Math.Cos(az);
            var result = scale * rx * ry * rz;
            result[3, 0] = translateX;
            result[3, 1] = translateY;
            result[3, 2] = translateZ;
            return result;
        }
    }

    /// <summary>
    /// Logs the start and the end of a scope (the calling member by default) and passes messages on to the
    /// log, prefixed with the scope name. Meant for a using block.
    /// </summary>
    public sealed class ScopesLogger : IDisposable
    {
        private readonly NLog.ILogger logger;
        private readonly string scopeName;
        private readonly bool shallLogFinish;
        private readonly bool logTraceOnly;
        private readonly bool flush;

        public ScopesLogger(IErrorHandlingService errorHandlingService, bool shallLogFinish = true, bool logInfo = true,
            bool showErrors = true, bool logTraceOnly = true, bool flush = false, [CallerMemberName] string scopeName = "")
            : this(errorHandlingService.Logger, shallLogFinish && logInfo, logTraceOnly, flush, scopeName, logInfo)
        {
        }

        public ScopesLogger(NLog.ILogger logger, bool expandException = true, bool flush = false, [CallerMemberName] string scopeName = "")
            : this(logger, true, true, flush, scopeName, true)
        {
        }

        private ScopesLogger(NLog.ILogger logger, bool shallLogFinish, bool logTraceOnly, bool flush, string scopeName, bool logStart)
        {
            this.logger = logger;
            this.scopeName = scopeName;
            this.shallLogFinish = shallLogFinish;
            this.logTraceOnly = logTraceOnly;
            this.flush = flush;
            if (logStart)
                Write("start");
        }

        public void Debug(string message)
        {
            logger.Debug(scopeName + ": " + message);
        }

        public void Trace(string message)
        {
            logger.Trace(scopeName + ": " + message);
        }

        private void Write(string message)
        {
            if (logTraceOnly)
                Trace(message);
            else
                Debug(message);
        }

        public void Dispose()
        {
            if (shallLogFinish)
                Write("finish");
            if (flush)
                NLog.LogManager.Flush();
        }
    }

    /// <summary>Topology answers over board shapes: lines, containment, shared edges and merged outlines.</summary>
    public static class BoardLineExtensions
    {
        /// <summary>True when one of the lines crosses an edge of the shape; touching counts only with includeTouching.</summary>
        public static bool HasIntersections(this List<BoardLine> lines, GeometricShape shape, bool includeTouching)
        {
            var edges = TopologyHelper.ExtractLines(shape);
            return lines.Any(l => edges.Any(e => l.Intersection(e, includeTouching)));
        }

        /// <summary>True when a line of the first set crosses one of the second; point is the first crossing found.</summary>
        public static bool AreLinesSetsIntersected(this List<BoardLine> lines, List<BoardLine> others, out BoardPoint point)
        {
            foreach (var line in lines)
                foreach (var other in others)
                    if (line.Intersection(other, true))
                    {
                        point = line.IntersectionPoint(other);
                        return true;
                    }
            point = BoardPoint.NoPoint;
            return false;
        }
    }

    public class TopologyHelper
    {
        public static List<BoardLine> ExtractLines(GeometricShape shape, bool closeContour = true)
        {
            var points = shape.GetPoints();
            if (closeContour && points.Count > 2 && points[0] != points[points.Count - 1])
                points.Add(points[0]);
            var lines = new List<BoardLine>();
            for (int i = 0; i + 1 < points.Count; i++)
                if (points[i] != points[i + 1])
                    lines.Add(new BoardLine(points[i], points[i + 1]));
            return lines;
        }

        public static List<BoardPoint> GetShapePoints(GeometricShape shape, IBoardGeometryService boardGeometryService)
        {
            return boardGeometryService.GetShapeOutlinePoints(shape).ToList();
        }

        public static bool IsAnyPointInComplexShape(ComplexShape shape, IEnumerable<BoardPoint> points)
        {
            return shape.IsAnyPointInsideComplexShape(points, false);
        }

        public static bool HasIntersections(GeometricShape shape, GeometricShape other)
        {
            return shape.IsShapeIntersectedWith(other);
        }

        /// <summary>True when an edge of one shape crosses an edge of the other; touching counts only with includeTouching.</summary>
        public static bool HasIntersections(GeometricShape shape, GeometricShape other, bool includeTouching)
        {
            return ExtractLines(shape).HasIntersections(other, includeTouching);
        }

        public static bool IsBoardHoleInShape(ComplexShape shape, BoardHole hole, IBoardGeometryService boardGeometryService)
        {
            return shape.IsAnyPointInsideComplexShape(new[] { hole.Location }, true);
        }

        /// <summary>The shape whose end points lie nearest to the split line's end points.</summary>
        public static GeometricShape FindNeareshShape(IEnumerable<GeometricShape> shapes, SplitLine splitLine)
        {
            double Distance(BoardPoint a, BoardPoint b) => Math.Sqrt(Math.Pow((double)a.X - b.X, 2) + Math.Pow((double)a.Y - b.Y, 2));
            return shapes.OrderBy(s => Math.Min(
                    Distance(s.GetStartPoint(), splitLine.StartPoint) + Distance(s.GetEndPoint(), splitLine.EndPoint),
                    Distance(s.GetStartPoint(), splitLine.EndPoint) + Distance(s.GetEndPoint(), splitLine.StartPoint)))
                .FirstOrDefault();
        }

        /// <summary>
        /// The stretch that a left and a right line share, lying on one another within tolerance; the two lines
        /// it was found on are handed back. Null when no pair overlaps.
        /// </summary>
        public static BoardLine FindCommonLine(List<BoardLine> leftLines, List<BoardLine> rightLines, int tolerance,
            ref BoardLine leftCommonLine, ref BoardLine rightCommonLine)
        {
            foreach (var left in leftLines)
                foreach (var right in rightLines)
                {
                    if (!right.StartPoint.IsPointOnLineSegment2d(left, tolerance) && !right.EndPoint.IsPointOnLineSegment2d(left, tolerance)
                        && !left.StartPoint.IsPointOnLineSegment2d(right, tolerance))
                        continue;
                    var onBoth = new[] { left.StartPoint, left.EndPoint, right.StartPoint, right.EndPoint }
                        .Where(p => p.IsPointOnLineSegment2d(left, tolerance) && p.IsPointOnLineSegment2d(right, tolerance))
                        .Distinct().ToList();
                    if (onBoth.Count < 2)
                        continue;
                    var common = new BoardLine(onBoth[0], onBoth.OrderByDescending(p => new BoardLine(onBoth[0], p).Length).First());
                    if (common.Length <= tolerance)
                        continue;
                    leftCommonLine = left;
                    rightCommonLine = right;
                    return common;
                }
            return null;
        }

        /// <summary>
        /// The outline of all regions together, and as split lines the edges that two regions share.
        /// </summary>
        public static List<GeometricShape> GetContourAndExtractSplitLines(Dictionary<BoardRegion, ComplexShape> regions, double epsilon, out List<SplitLine> splitLines)
        {
            splitLines = new List<SplitLine>();
            var list = regions.ToList();
            for (int i = 0; i < list.Count; i++)
                for (int j = i + 1; j < list.Count; j++)
                {
                    BoardLine l = null, r = null;
                    var common = FindCommonLine(ExtractLines(list[i].Value), ExtractLines(list[j].Value), (int)Math.Ceiling(epsilon), ref l, ref r);
                    if (common != null)
                        splitLines.Add(new SplitLine(common.StartPoint, common.EndPoint, null) { LeftRegionName = list[i].Key.Name, RightRegionName = list[j].Key.Name });
                }
            var paths = new Clipper2Lib.Paths64(list.Select(p => Contour.ToPath(p.Value.GetPoints())));
            var union = Clipper2Lib.Clipper.Union(paths, Clipper2Lib.FillRule.NonZero);
            return union.Select(p => (GeometricShape)new PolylineShape
            {
                Points = p.Select(q => new BoardPoint((int)q.X, (int)q.Y)).Concat(p.Take(1).Select(q => new BoardPoint((int)q.X, (int)q.Y))).ToArray()
            }).ToList();
        }

        /// <summary>The contour with points closer than epsilon to their neighbours dropped.</summary>
        public static IEnumerable<GeometricShape> SimplifyContour(IEnumerable<GeometricShape> contour, double epsilon)
        {
            foreach (var shape in contour)
            {
                if (shape is PolylineShape polyline)
                {
                    var path = Contour.ToPath(polyline.Points);
                    var simple = Clipper2Lib.Clipper.SimplifyPath(path, epsilon, true);
                    var points = simple.Select(q => new BoardPoint((int)q.X, (int)q.Y)).ToList();
                    if (points.Count > 0)
                        points.Add(points[0]);
                    yield return new PolylineShape { Points = points.ToArray() };
                }
                else
                    yield return shape;
            }
        }
    }

}
