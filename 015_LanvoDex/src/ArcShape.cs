/*
 * Holds an elliptical arc's two radii and its start and sweep angles, and appends that arc to a
 * path builder so that it starts at the canvas's current point and leaves the current point at its
 * end.
 */
using System;

internal class ArcShape : ActionElement {
    private NamedValue verticalRadius;

    private NamedValue horizontalRadius;

    private TextValue2 startAngle;

    private TextValue2 sweepAngle;

    internal NamedValue VerticalRadius {
        get {
            return this.verticalRadius;
        }
        set {
            this.verticalRadius = value;
        }
    }

    internal NamedValue HorizontalRadius {
        get {
            return this.horizontalRadius;
        }
        set {
            this.horizontalRadius = value;
        }
    }

    internal TextValue2 StartAngle {
        get {
            return this.startAngle;
        }
        set {
            this.startAngle = value;
        }
    }

    internal TextValue2 SweepAngle {
        get {
            return this.sweepAngle;
        }
        set {
            this.sweepAngle = value;
        }
    }

    public void RenderArc(Canvas2 canvas, PathBuilder4 path) {
        // If either radius is below 1 in magnitude under the canvas transform, nothing is drawn
        // and the current point is unchanged.
        if (Math.Abs(VerticalRadius.ToNumber(canvas.Transform())) < 1 || Math.Abs(HorizontalRadius.ToNumber(canvas.Transform())) < 1) {
            return;
        }
        double start = StartAngle.EvaluateRounded(canvas.Transform());
        double sweep = this.SweepAngle.EvaluateRounded(canvas.Transform());
        System.Drawing.PointF current = canvas.GetCurrentPoint();
        double radiusY = canvas.ToLength(this.VerticalRadius, false);
        double radiusX = canvas.ToLength(this.HorizontalRadius, true);
        // The current point is taken to lie on the ellipse at the start angle, so the angle is
        // turned into the ellipse's own angle before stepping back to the center; for example
        // radii 10 and 10, start 0 and current point (100, 50) give angle 0, center (90, 50) and
        // bounds (80, 40, 20, 20).
        double angle = System.Math.Atan2(1 / radiusY * System.Math.Sin(start), 1 / radiusX * System.Math.Cos(start));
        double centerX = System.Math.Round(current.X - radiusX * System.Math.Cos(angle));
        double centerY = System.Math.Round(current.Y - radiusY * System.Math.Sin(angle));
        double left = centerX - radiusX;
        double top = centerY - radiusY;
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF((float)left, (float)top, (float)(radiusX * 2), (float)(radiusY * 2));
        // The angles are used as radians above and are handed to the Bezier builder in degrees.
        ArcBezierBuilder arc = new ArcBezierBuilder(bounds, MathUtil.ToDegrees(start), MathUtil.ToDegrees(sweep));
        path.AddElements(arc);
        canvas.SetCurrentPoint(arc.PointAtEndAngle());
    }
}
