/*
 * Models a line segment between two points on top of LineBase. It adds containment tests and a
 * point at a given distance along the segment. Its intersection tests accept a LineBase result
 * only if the point lies within the segment or segments involved.
 */
using System;
using System.Linq;
using System.Drawing;

internal class LineSegment : LineBase {
    private readonly PointF start;
    private readonly PointF end;
    /// <summary>
    /// Cached at construction for Contains; Length recomputes the distance on each call.
    /// </summary>
    private readonly float length;

    internal LineSegment(PointF startPoint, PointF endPoint) : base(startPoint, endPoint) {
        this.start = startPoint;
        this.end = endPoint;
        this.length = GeometryHelper.Distance(this.start, this.end);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal float Length() {
        return GeometryHelper.Distance(this.start, this.end);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal PointF Start() {
        return this.start;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal PointF End() {
        return this.end;
    }

    internal bool Contains(PointF point) {
        if (GeometryHelper.AreEqual(this.start, point)) {
            return true;
        }
        if (GeometryHelper.AreEqual(this.end, point)) {
            return true;
        }
        if (!this.IsOnLine(point)) {
            return false;
        }
        // A point on the line within length of start may still lie behind start, and the sign
        // checks below reject it. Example: start (0,0), end (4,0), point (-2,0) passes the
        // distance test. But end.X - start.X > 0 while point.X - start.X is not, so the method
        // returns false.
        float num = GeometryHelper.Distance(this.start, point);
        if (num > this.length) {
            return false;
        }
        if (this.IsVertical()) {
            return (this.end.Y - this.start.Y > 0f) == (point.Y - this.start.Y > 0f);
        }
        return (this.end.X - this.start.X > 0f) == (point.X - this.start.X > 0f);
    }

    internal PointF PointAt(float distance) {
        float num = this.Length();
        // Distances outside zero to the length return PointF.Empty, which is the point (0,0).
        if (distance < 0f) {
            return System.Drawing.PointF.Empty;
        }
        if (distance > num) {
            return System.Drawing.PointF.Empty;
        }
        if (distance == 0f) {
            return this.Start();
        }
        if (GeometryHelper.AreEqual(distance, num)) {
            return this.End();
        }
        bool flag = false;
        if (this.Slope() >= 0f && this.Start().X > this.End().X) {
            flag = true;
        }
        else if (this.Slope() < 0f && this.Start().X < this.End().X) {
            flag = true;
        }
        else if (this.IsVertical() && this.Start().Y > this.End().Y) {
            flag = true;
        }
        PointF[] array = new PointF[]
        {
                System.Drawing.PointF.Empty
        };
        // The direction is -1 for the start and end arrangements tested above; GetPointAtDistance
        // walks from Start by the signed distance and writes the result into the one-element
        // array.
        int sign = flag ? -1 : 1;
        this.GetPointAtDistance(this.Start(), distance * (float)sign, array);
        return array[0];
    }

    internal static bool Intersect(LineSegment first, LineSegment second, PointF[] intersection, bool flag) {
        // LineBase.Intersect must write the point into intersection[0]; the && short-circuits, so
        // Contains runs only after it returns true.
        return LineBase.Intersect(first, second, intersection, flag) && first.Contains(intersection[0]) && second.Contains(intersection[0]);
    }

    internal static bool Intersect(LineSegment segment, LineBase line, PointF[] intersection, bool flag) {
        return LineBase.Intersect(segment, line, intersection, flag) && segment.Contains(intersection[0]);
    }

    internal static bool Intersect(LineSegment first, LineSegment second, PointF[] intersection) {
        return LineBase.Intersect(first, second, intersection) && first.Contains(intersection[0]) && second.Contains(intersection[0]);
    }

    internal static bool Intersect(LineSegment first, LineSegment second) {
        PointF[] array = new PointF[1];
        array[0] = System.Drawing.PointF.Empty;

        return Intersect(first, second, array);
    }
}
