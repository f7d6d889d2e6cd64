// Missing part of the program (Melnotro.Designer.Mechatronic.Contracts): the 2D shapes of the board model and the
// polygon contours over them, written from the add-in's callers. Coordinates are whole board units; curves are
// followed through sampled points where an answer needs a polygon. Polygon work goes through Clipper2.
using System;
using System.Collections.Generic;
using System.Linq;
using Clipper2Lib;
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex;

namespace Melnotro.Designer.Mechatronic.Contracts
{
    public abstract class GeometricShape
    {
        /// <summary>Points per full turn when a curve is followed as a polygon.</summary>
        protected const int CurveSamples = 72;

        public abstract GeometricShapeType ShapeType { get; }

        public bool Preprocessed { get; set; }

        public abstract BoardPoint GetStartPoint();

        public abstract BoardPoint GetEndPoint();

        /// <summary>The shape as a chain of points from its start to its end.</summary>
        public abstract List<BoardPoint> GetPoints();

        public abstract void Reverse();

        public virtual GeometricShape Clone()
        {
            return (GeometricShape)MemberwiseClone();
        }

        /// <summary>Moves the shape in place: every point it is defined by (parts of a complex shape too) moves by dx, dy.</summary>
        public void Translate(int dx, int dy)
        {
            foreach (var property in GetType().GetProperties().Where(p => p.CanRead && p.CanWrite))
            {
                var value = property.GetValue(this);
                if (value is BoardPoint point)
                    property.SetValue(this, new BoardPoint(point.X + dx, point.Y + dy, point.Z));
                else if (value is BoardPoint[] points)
                    property.SetValue(this, points.Select(p => new BoardPoint(p.X + dx, p.Y + dy, p.Z)).ToArray());
                else if (value is GeometricShape[] shapes)
                    foreach (var shape in shapes)
                        shape.Translate(dx, dy);
                else if (value is BSplineShapeHandle[] handles)
                    foreach (var handle in handles.Where(h => h != null))
                        handle.Point = new BoardPoint(handle.Point.X + dx, handle.Point.Y + dy, handle.Point.Z);
            }
        }

        /// <summary>Mirrors the shape in place about the Y axis: every X changes sign, and the direction of travel is kept by reversing.</summary>
        public void MirrorAgainstYAxis()
        {
            foreach (var property in GetType().GetProperties().Where(p => p.CanRead && p.CanWrite))
            {
                var value = property.GetValue(this);
                if (value is BoardPoint point)
                    property.SetValue(this, new BoardPoint(-point.X, point.Y, point.Z));
                else if (value is BoardPoint[] points)
                    property.SetValue(this, points.Select(p => new BoardPoint(-p.X, p.Y, p.Z)).ToArray());
                else if (value is GeometricShape[] shapes)
                    foreach (var shape in shapes)
                        shape.MirrorAgainstYAxis();
                else if (value is BSplineShapeHandle[] handles)
                    foreach (var handle in handles.Where(h => h != null))
                        handle.Point = new BoardPoint(-handle.Point.X, handle.Point.Y, handle.Point.Z);
                else if (value is bool clockwise && property.Name == "Clockwise")
                    property.SetValue(this, !clockwise);
                else if (value is double angle && (property.Name == "StartAngle" || property.Name == "EndAngle"))
                    property.SetValue(this, 180 - angle);
            }
        }

        /// <summary>The same shape, ready for the host: a complex shape with its parts in order; others as they are.</summary>
        public virtual GeometricShape Correct()
        {
            return this;
        }

        public virtual bool IsClosed()
        {
            var points = GetPoints();
            return points.Count > 2 && points[0] == points[points.Count - 1];
        }

        public virtual bool HasSpline()
        {
            return ShapeType == GeometricShapeType.BSpline || ShapeType == GeometricShapeType.Spline;
        }

        /// <summary>True when two edges that do not follow each other cross; point is where.</summary>
        public bool HasSelfIntersections(out BoardPoint point)
        {
            var lines = Segments(GetPoints());
            for (int i = 0; i < lines.Count; i++)
                for (int j = i + 2; j < lines.Count; j++)
                {
                    if (i == 0 && j == lines.Count - 1 && IsClosed())
                        continue;
                    if (lines[i].Intersection(lines[j], false))
                    {
                        point = lines[i].IntersectionPoint(lines[j]);
                        return true;
                    }
                }
            point = BoardPoint.NoPoint;
            return false;
        }

        public bool IsShapeIntersectedWith(GeometricShape other)
        {
            var mine = Segments(GetPoints());
            var theirs = Segments(other.GetPoints());
            return mine.Any(a => theirs.Any(b => a.Intersection(b, true)));
        }

        /// <summary>Collects the straight parts that are too short to be drawn; skipped tells that some were found.</summary>
        public virtual void ValidateShape(List<PolylineShape> invalidParts, ref bool skipped)
        {
            var points = GetPoints();
            if (points.Count < 2 || points.All(p => p == points[0]))
            {
                if (this is PolylineShape polyline)
                    invalidParts.Add(polyline);
                skipped = true;
            }
        }

        protected static List<BoardLine> Segments(List<BoardPoint> points)
        {
            var lines = new List<BoardLine>();
            for (int i = 0; i + 1 < points.Count; i++)
                if (points[i] != points[i + 1])
                    lines.Add(new BoardLine(points[i], points[i + 1]));
            return lines;
        }

        protected static BoardPoint Round(double x, double y)
        {
            return new BoardPoint((int)Math.Round(x), (int)Math.Round(y));
        }
    }

    public class PolylineShape : GeometricShape
    {
        public BoardPoint[] Points { get; set; } = new BoardPoint[0];

        public override GeometricShapeType ShapeType => GeometricShapeType.Polyline;

        public override BoardPoint GetStartPoint() => Points.First();

        public override BoardPoint GetEndPoint() => Points.Last();

        public override List<BoardPoint> GetPoints() => Points.ToList();

        // Enumerable's Reverse: with System.Memory referenced (through MellaRio's LanvoDex), C# 14 binds an array's
        // .Reverse() to the in-place Span one, which returns nothing.
        public override void Reverse() => Points = Enumerable.Reverse(Points).ToArray();

        public override GeometricShape Clone() => new PolylineShape { Points = (BoardPoint[])Points.Clone(), Preprocessed = Preprocessed };

        public List<BoardLine> ExtractLines() => Segments(GetPoints());
    }

    public class ArcShape : GeometricShape
    {
        public BoardPoint Center { get; set; }

        public int Radius { get; set; }

        /// <summary>Degrees, counter-clockwise from the X axis.</summary>
        public double StartAngle { get; set; }

        public double EndAngle { get; set; }

        public bool Clockwise { get; set; }

        /// <summary>The signed sweep from start to end in degrees: negative when clockwise.</summary>
        public double WalkAngle
        {
            get
            {
                double sweep = ((EndAngle - StartAngle) % 360 + 360) % 360;
                if (Clockwise)
                    sweep = sweep == 0 ? -360 : sweep - 360;
                else if (sweep == 0)
                    sweep = 360;
                return sweep;
            }
        }

        public BoardPoint StartPoint => PointAt(StartAngle);

        public BoardPoint EndPoint => PointAt(EndAngle);

        public override GeometricShapeType ShapeType => GeometricShapeType.Arc;

        public override BoardPoint GetStartPoint() => StartPoint;

        public override BoardPoint GetEndPoint() => EndPoint;

        public override List<BoardPoint> GetPoints()
        {
            int steps = Math.Max(2, (int)Math.Ceiling(Math.Abs(WalkAngle) / 360.0 * CurveSamples));
            return Enumerable.Range(0, steps + 1).Select(i => PointAt(StartAngle + WalkAngle * i / steps)).ToList();
        }

        public override void Reverse()
        {
            var start = StartAngle;
            StartAngle = EndAngle;
            EndAngle = start;
            Clockwise = !Clockwise;
        }

        private BoardPoint PointAt(double degrees)
        {
            double a = degrees * Math.PI / 180.0;
            return Round(Center.X + Radius * Math.Cos(a), Center.Y + Radius * Math.Sin(a));
        }
    }

    public class CircleShape : GeometricShape
    {
        public BoardPoint Center { get; set; }

        public int Diameter { get; set; }

        public override GeometricShapeType ShapeType => GeometricShapeType.Circle;

        public override BoardPoint GetStartPoint() => new BoardPoint(Center.X + Diameter / 2, Center.Y);

        public override BoardPoint GetEndPoint() => GetStartPoint();

        public override List<BoardPoint> GetPoints()
        {
            var arc = new ArcShape { Center = Center, Radius = Diameter / 2, StartAngle = 0, EndAngle = 360 };
            return arc.GetPoints();
        }

        public override bool IsClosed() => true;

        public override void Reverse()
        {
        }
    }

    public class EllipseShape : GeometricShape
    {
        public BoardPoint Center { get; set; }

        public BoardPoint MajorAxisPoint { get; set; }

        public BoardPoint MinorAxisPoint { get; set; }

        public override GeometricShapeType ShapeType => GeometricShapeType.Ellipse;

        public override BoardPoint GetStartPoint() => MajorAxisPoint;

        public override BoardPoint GetEndPoint() => MajorAxisPoint;

        public override List<BoardPoint> GetPoints() => Sample(Center, MajorAxisPoint, MinorAxisPoint, 0, 2 * Math.PI);

        public override bool IsClosed() => true;

        public override void Reverse()
        {
        }

        /// <summary>Points of the ellipse between two parameter angles (radians).</summary>
        internal static List<BoardPoint> Sample(BoardPoint center, BoardPoint major, BoardPoint minor, double from, double to)
        {
            double mx = major.X - center.X, my = major.Y - center.Y, nx = minor.X - center.X, ny = minor.Y - center.Y;
            int steps = Math.Max(2, (int)Math.Ceiling(Math.Abs(to - from) / (2 * Math.PI) * CurveSamples));
            return Enumerable.Range(0, steps + 1).Select(i =>
            {
                double t = from + (to - from) * i / steps;
                return Round(center.X + mx * Math.Cos(t) + nx * Math.Sin(t), center.Y + my * Math.Cos(t) + ny * Math.Sin(t));
            }).ToList();
        }
    }

    public class EllipticalArcShape : GeometricShape
    {
        public BoardPoint Center { get; set; }

        public BoardPoint MajorAxisPoint { get; set; }

        public BoardPoint MinorAxisPoint { get; set; }

        public BoardPoint StartPoint { get; set; }

        public BoardPoint EndPoint { get; set; }

        public bool Clockwise { get; set; }

        public override GeometricShapeType ShapeType => GeometricShapeType.EllipticalArc;

        public override BoardPoint GetStartPoint() => StartPoint;

        public override BoardPoint GetEndPoint() => EndPoint;

        public override List<BoardPoint> GetPoints()
        {
            double from = ParameterOf(StartPoint), to = ParameterOf(EndPoint);
            if (Clockwise && to > from) to -= 2 * Math.PI;
            if (!Clockwise && to < from) to += 2 * Math.PI;
            var points = EllipseShape.Sample(Center, MajorAxisPoint, MinorAxisPoint, from, to);
            points[0] = StartPoint;
            points[points.Count - 1] = EndPoint;
            return points;
        }

        public override void Reverse()
        {
            var start = StartPoint;
            StartPoint = EndPoint;
            EndPoint = start;
            Clockwise = !Clockwise;
        }

        private double ParameterOf(BoardPoint point)
        {
            double mx = MajorAxisPoint.X - Center.X, my = MajorAxisPoint.Y - Center.Y;
            double nx = MinorAxisPoint.X - Center.X, ny = MinorAxisPoint.Y - Center.Y;
            double px = point.X - Center.X, py = point.Y - Center.Y;
            double a2 = mx * mx + my * my, b2 = nx * nx + ny * ny;
            return Math.Atan2((px * nx + py * ny) / (b2 == 0 ? 1 : b2), (px * mx + py * my) / (a2 == 0 ? 1 : a2));
        }
    }

    public class ParabolaShape : GeometricShape
    {
        public BoardPoint Focus { get; set; }

        public BoardPoint Apex { get; set; }

        public BoardPoint StartPoint { get; set; }

        public BoardPoint EndPoint { get; set; }

        public override GeometricShapeType ShapeType => GeometricShapeType.Parabola;

        public override BoardPoint GetStartPoint() => StartPoint;

        public override BoardPoint GetEndPoint() => EndPoint;

        /// <summary>The parabola through its apex, with the end points as given, taken as a quadratic curve.</summary>
        public override List<BoardPoint> GetPoints()
        {
            double cx = 2 * Apex.X - (StartPoint.X + EndPoint.X) / 2.0, cy = 2 * Apex.Y - (StartPoint.Y + EndPoint.Y) / 2.0;
            return Enumerable.Range(0, CurveSamples / 4 + 1).Select(i =>
            {
                double t = i / (double)(CurveSamples / 4), u = 1 - t;
                return Round(u * u * StartPoint.X + 2 * u * t * cx + t * t * EndPoint.X, u * u * StartPoint.Y + 2 * u * t * cy + t * t * EndPoint.Y);
            }).ToList();
        }

        public override void Reverse()
        {
            var start = StartPoint;
            StartPoint = EndPoint;
            EndPoint = start;
        }
    }

    public class BSplineShapeHandle
    {
        public BoardPoint Point { get; set; }
    }

    public class BSplineShape : GeometricShape
    {
        public int Order { get; set; }

        public bool Closed { get; set; }

        public bool Periodic { get; set; }

        public double[] Knots { get; set; }

        public BoardPoint[] ControlPoints { get; set; } = new BoardPoint[0];

        public BSplineShapeHandle[] Handles { get; set; } = new BSplineShapeHandle[0];

        public BoardPoint StartPoint { get; set; }

        public BoardPoint EndPoint { get; set; }

        public override GeometricShapeType ShapeType => GeometricShapeType.BSpline;

        public override BoardPoint GetStartPoint() => StartPoint;

        public override BoardPoint GetEndPoint() => EndPoint;

        /// <summary>The control polygon between the end points: the spline stays within it.</summary>
        public override List<BoardPoint> GetPoints()
        {
            var points = new List<BoardPoint> { StartPoint };
            points.AddRange(ControlPoints.Skip(1).Take(Math.Max(0, ControlPoints.Length - 2)));
            points.Add(EndPoint);
            return points;
        }

        public override bool IsClosed() => Closed || base.IsClosed();

        public override void Reverse()
        {
            var start = StartPoint;
            StartPoint = EndPoint;
            EndPoint = start;
            ControlPoints = Enumerable.Reverse(ControlPoints).ToArray();
        }
    }

    /// <summary>A closed outline made of several shapes in order; IsHole marks an inner contour.</summary>
    public class ComplexShape : GeometricShape
    {
        public GeometricShape[] Shapes { get; set; } = new GeometricShape[0];

        public bool IsHole { get; set; }

        public override GeometricShapeType ShapeType => GeometricShapeType.ComplexShape;

        public override BoardPoint GetStartPoint() => Shapes.First().GetStartPoint();

        public override BoardPoint GetEndPoint() => Shapes.Last().GetEndPoint();

        public override List<BoardPoint> GetPoints()
        {
            var points = new List<BoardPoint>();
            foreach (var shape in Shapes)
            {
                var part = shape.GetPoints();
                points.AddRange(points.Count > 0 && part.Count > 0 && part[0] == points[points.Count - 1] ? part.Skip(1) : part);
            }
            return points;
        }

        public override bool IsClosed()
        {
            if (Shapes.Length == 1)
                return Shapes[0].IsClosed();
            return Shapes.Length > 1 && GetStartPoint() == GetEndPoint();
        }

        public override bool HasSpline() => Shapes.Any(s => s.HasSpline());

        public static bool HasSpline(GeometricShape shape) => shape != null && shape.HasSpline();

        public override void Reverse()
        {
            foreach (var shape in Shapes)
                shape.Reverse();
            Shapes = Enumerable.Reverse(Shapes).ToArray();
        }

        public override GeometricShape Clone()
        {
            return new ComplexShape { Shapes = Shapes.Select(s => s.Clone()).ToArray(), IsHole = IsHole, Preprocessed = Preprocessed };
        }

        /// <summary>True when one of the points lies inside the outline; on the border counts only with includeBorder.</summary>
        public bool IsAnyPointInsideComplexShape(IEnumerable<BoardPoint> points, bool includeBorder)
        {
            var path = Contour.ToPath(GetPoints());
            return points.Any(p =>
            {
                var result = Clipper.PointInPolygon(new Point64(p.X, p.Y), path);
                return result == PointInPolygonResult.IsInside || includeBorder && result == PointInPolygonResult.IsOn;
            });
        }

        /// <summary>How far this outline's lower-left corner lies from the other's, to move one onto the other.</summary>
        public BoardPoint GetShapeDeltaShifting(ComplexShape other, IBoardGeometryService boardGeometryService, IDesignShapeService designShapeService)
        {
            var mine = GetPoints();
            var theirs = other.GetPoints();
            if (mine.Count == 0 || theirs.Count == 0)
                return BoardPoint.Zero;
            return new BoardPoint(mine.Min(p => p.X) - theirs.Min(p => p.X), mine.Min(p => p.Y) - theirs.Min(p => p.Y));
        }
    }

    /// <summary>An arc given SVG style, by its end points and radius, in host units.</summary>
    public class DoubleArc
    {
        private readonly double startX, startY, endX, endY, radius;
        private readonly bool isLargeArc, reversed;

        public DoubleArc(double startX, double startY, double endX, double endY, double radius, bool isLargeArc, bool reversed)
        {
            this.startX = startX;
            this.startY = startY;
            this.endX = endX;
            this.endY = endY;
            this.radius = radius;
            this.isLargeArc = isLargeArc;
            this.reversed = reversed;
        }

        /// <summary>The arc in board units; reversed means clockwise.</summary>
        public ArcShape ToArcShape(Func<double, int> toCoords)
        {
            double mx = (startX + endX) / 2, my = (startY + endY) / 2;
            double dx = endX - startX, dy = endY - startY, chord = Math.Sqrt(dx * dx + dy * dy);
            double h = Math.Sqrt(Math.Max(0, radius * radius - chord * chord / 4));
            double nx = chord == 0 ? 0 : -dy / chord, ny = chord == 0 ? 0 : dx / chord;
            // The centre lies left of the chord for a small counter-clockwise arc, right of it otherwise.
            double side = isLargeArc == reversed ? 1 : -1;
            double cx = mx + side * h * nx, cy = my + side * h * ny;
            return new ArcShape
            {
                Center = new BoardPoint(toCoords(cx), toCoords(cy)),
                Radius = toCoords(radius),
                StartAngle = Math.Atan2(startY - cy, startX - cx) * 180 / Math.PI,
                EndAngle = Math.Atan2(endY - cy, endX - cx) * 180 / Math.PI,
                Clockwise = reversed
            };
        }
    }

    /// <summary>The closed outlines of a shape as polygons, for inside tests and offsets.</summary>
    public class Contours
    {
        public Contours(GeometricShape shape)
        {
            SubContours = new List<Contour> { new Contour(shape.GetPoints()) };
        }

        private Contours(IEnumerable<Contour> contours)
        {
            SubContours = contours.ToList();
        }

        public List<Contour> SubContours { get; }

        /// <summary>The outlines grown by offset board units (shrunk when negative), with round corners.</summary>
        public Contours GetInflatedCopy(double offset)
        {
            var paths = new Paths64(SubContours.Select(c => c.Path));
            var inflated = Clipper.InflatePaths(paths, offset, JoinType.Round, EndType.Polygon);
            return new Contours(inflated.Select(p => new Contour(p)));
        }

        public List<GeometricShape> ToShapes()
        {
            return SubContours.Select(c => (GeometricShape)new PolylineShape { Points = c.Points() }).ToList();
        }
    }
}

namespace Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex
{
    /// <summary>One closed polygon of a region outline in whole board units.</summary>
    public class Contour
    {
        internal Contour(IEnumerable<BoardPoint> points)
        {
            Path = ToPath(points);
        }

        internal Contour(Path64 path)
        {
            Path = path;
        }

        internal Path64 Path { get; }

        internal static Path64 ToPath(IEnumerable<BoardPoint> points)
        {
            return new Path64(points.Select(p => new Point64(p.X, p.Y)));
        }

        internal BoardPoint[] Points()
        {
            var points = Path.Select(p => new BoardPoint((int)p.X, (int)p.Y)).ToList();
            if (points.Count > 0)
                points.Add(points[0]);
            return points.ToArray();
        }

        /// <summary>Strictly inside: a point on the border is not.</summary>
        public bool IsPointInside(ClipperLib.IntPoint point)
        {
            return Clipper.PointInPolygon(new Point64(point.X, point.Y), Path) == PointInPolygonResult.IsInside;
        }

        /// <summary>Inside or on the border.</summary>
        public bool IsContacts(ClipperLib.IntPoint point)
        {
            return Clipper.PointInPolygon(new Point64(point.X, point.Y), Path) != PointInPolygonResult.IsOutside;
        }
    }
}
