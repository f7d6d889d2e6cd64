/*
 * Draws an elliptical arc that starts at the renderer's current point, then moves the current
 * point to the arc's end. DrawArc turns both edges into radii, works out the ellipse's center from
 * the current point and the start angle, and passes the bounding rectangle and the angles in
 * degrees to the path.
 */
using System;
using System.Drawing;

internal class ArcShape : ProcessorBase {

    private Edge firstEdge;
    private Edge secondEdge;
    private TextValue2 startAngle;
    private TextValue2 endAngle;

    internal Edge FirstEdge {
        get {
            return this.firstEdge;
        }
        set {
            this.firstEdge = value;
        }
    }

    internal Edge SecondEdge {
        get {
            return this.secondEdge;
        }
        set {
            this.secondEdge = value;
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

    internal TextValue2 EndAngle {
        get {
            return this.endAngle;
        }
        set {
            this.endAngle = value;
        }
    }

    public void DrawArc(RenderContext3 player, PathSegment3 graphics) {
        // An edge whose transformed length has a magnitude below 1 leaves the path and current
        // point unchanged.
        if (!(Math.Abs(this.FirstEdge.TransformedLength(player.CoordinateSpaceAffineTransform)) < 1)) {
            if (!(Math.Abs(this.SecondEdge.TransformedLength(player.CoordinateSpaceAffineTransform)) < 1)) {
                double d = this.StartAngle.ParseNumberToPoints(player.CoordinateSpaceAffineTransform);
                double e = this.EndAngle.ParseNumberToPoints(player.CoordinateSpaceAffineTransform);
                PointF pointF = player.CurrentPoint();
                // FirstEdge gives the vertical radius and SecondEdge the horizontal one, as the
                // rectangle's height and width show.
                double d2 = player.ReduceDouble(this.FirstEdge, false);
                double num = player.ReduceDouble(this.SecondEdge, true);
                // Converts the start angle into the ellipse's parametric angle. For example, with
                // radii of 10 across and 5 down and a start angle of 0, this is atan2(0, 0.1) = 0.
                double d3 = Math.Atan2(1 / d2 * Math.Sin(d), 1 / num * Math.Cos(d));
                // The center sits one parametric step back from the current point, rounded to
                // whole units. With the radii above, the center is (px-10, py) and the rectangle
                // is at (px-20, py-5), 20 wide and 10 high.
                double d4 = Math.Round(pointF.X - num * Math.Cos(d3));
                double d5 = Math.Round(pointF.Y - d2 * Math.Sin(d3));
                double d6 = d4 - num;
                double d7 = d5 - d2;
                System.Drawing.RectangleF rect = new System.Drawing.RectangleF((float)d6, (float)d7, (float)(num * 2.0), (float)(d2 * 2.0));
                ArcGeometry2 arc = new ArcGeometry2(rect, MathHelper.RadianToDegree(d), MathHelper.RadianToDegree(e));
                graphics.WriteSegments(arc);
                player.CurrentPoint(arc.EndPoint());
            }
        }
    }
}
