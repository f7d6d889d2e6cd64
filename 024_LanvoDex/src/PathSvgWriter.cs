/*
 * Turns a visited element tree into a path command string. Figure starts become " m " moves,
 * straight points become bare coordinates, Bezier segments become " c " commands with three points
 * each, and closed figures end with " x e ". SerializePath resets the buffer, stores the area flag
 * and an optional affine matrix built from the group's transform, then lets the group drive the
 * visitor callbacks. The isFristLoad flag is set by each figure start and tells the next segment
 * not to draw a line from the previous point. Points pass through the matrix only when isArea is
 * true.
 */
using System;
using System.Drawing;
using System.Text;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

/// <summary>
/// Defines the <see cref="ElementVisitor"/> implementation for
/// generating path for displaying <see cref="object"/>
/// </summary>
internal class PathSvgWriter : ElementVisitor
{
    /// <summary>
    /// Last emitted end point, used to join segments and to drop repeated points.
    /// </summary>
    private PointF prev;
    private StringBuilder sbPath;
    private bool isFristLoad = false;
    /// <summary>
    /// The Matrix to transform the coordinates to bound rect on DIP.
    /// Can be null.
    /// </summary>
    private Matrix matrix = null;

    private bool isArea = false;

    /// <summary>
    /// Generate a bezier path for displaying.
    /// </summary>
    /// <param name="group"><see cref="TextElement"/> object</param>
    internal string SerializePath(TextElement group, bool isArea)
    {
        sbPath = new StringBuilder();

        this.isArea = isArea;

        // The six transform values fill Matrix(m11, m12, m21, m22, dx, dy), so the matrix applies
        // the same affine mapping as the group's transform.
        if (group.Transform != null)
            this.matrix = new Matrix(group.Transform.M11,
                group.Transform.M12, group.Transform.M21,
                group.Transform.M22, group.Transform.OffsetX, group.Transform.OffsetY);

        group.Accept(this);

        return sbPath.ToString();
    }

    public override void MoveTo(FigurePath figure)
    {
        MoveTo(figure.StartPoint);
        // Setting prev to the figure start makes AppendPoints drop a first point that equals it.
        this.prev = figure.StartPoint;
        isFristLoad = true;
    }

    public override void ClosePath(FigurePath figure)
    {
        // Only closed figures get the end marker; an open figure simply stops after its last
        // segment.
        if (figure.IsClosed)
            sbPath.Append(" x e ");
    }

    public override void AppendBezierPath(BezierPath path)
    {
        BezierPoint[] points = path.Points;
        if (points.Length > 0)
        {
            BezierPoint point = points[0];
            // The first Bezier run after a figure start emits its own move to its start point;
            // later runs are joined to the previous point by a straight line.
            if (isFristLoad)
            {
                MoveTo(point.StartPoint);
                isFristLoad = false;
            }
            else
            {
                DrawLine(point.StartPoint);
            }

            PointF[] ar = new PointF[3];
            for (int ii = 0; ii < points.Length; ++ii)
            {
                point = points[ii];
                ar[0] = point.Control1;
                ar[1] = point.Control2;
                ar[2] = point.EndPoint;
                this.LineToBezier(ar);
                this.prev = point.EndPoint;
            }
        }
    }

    public override void AppendPoints(PathElement element)
    {
        if (element.Points.Count > 0)
        {
            // Clearing the flag is enough here, because the figure's move already stands and the
            // point lines start from it.
            if (isFristLoad)
                isFristLoad = false;

            for (int i = 0; i < element.Points.Count; i++)
            {
                PointF p = (PointF)element.Points[i];
                // Points equal to the previous one are skipped, e.g. prev (0,0) with points
                // (0,0),(5,0),(5,0) emits only the coordinate for (5,0), once.
                if (p != prev)
                {
                    DrawLine(p);
                    prev = p;
                }
            }
        }
    }

    public override void AppendSegments(NodeList line)
    {
        BezierPoint first = (BezierPoint)line.Items[0];
        // Right after a figure start nothing is added before the curves; otherwise a straight line
        // reaches the first segment's start.
        if (isFristLoad)
            isFristLoad = false;
        else
            DrawLine(first.StartPoint);

        foreach (BezierPoint s in line.Items)
        {
            PointF[] ar = new PointF[3];
            ar[0] = s.Control1;
            ar[1] = s.Control2;
            ar[2] = s.EndPoint;
            this.LineToBezier(ar);
            this.prev = s.EndPoint;
        }
    }

    public override void AppendCurve(BezierSegment pie)
    {
        CurveData curve = pie.Curve;
        if (isFristLoad)
        {
            isFristLoad = false;
            StringBuilder start = new StringBuilder();
            start.AppendFormat(" m {0} ", MathHelper.FormatPoint(curve.StartPoint));
            if (!sbPath.ToString().Equals(start.ToString()))
            {
                sbPath.Replace(sbPath.ToString(), start.ToString());
                sbPath.AppendFormat(" m {0} ", MathHelper.FormatPoint(curve.StartPoint));
            }
        }
        else
        {
            // A curve that is not first in its figure is joined to the previous point by a
            // straight line.
            DrawLine(curve.StartPoint);
        }

        PointF[] ar = new PointF[3];
        ar[0] = curve.Control1;
        ar[1] = curve.Control2;
        ar[2] = curve.EndPoint;
        this.LineToBezier(ar);
        this.prev = curve.EndPoint;
    }

    private void MoveTo(PointF start)
    {
        // The start point is copied into a one-element array so that the transform leaves the
        // caller's value unchanged.
        if (this.matrix != null && this.isArea)
        {
            PointF[] tmp = new PointF[] { new PointF(start.X, start.Y) };
            matrix.TransformPoints(tmp);
            sbPath.AppendFormat(" m {0} ", MathHelper.FormatPoint(tmp[0]));
            return;
        }

        sbPath.AppendFormat(" m {0} ", MathHelper.FormatPoint(start));
    }

    private void DrawLine(PointF p)
    {
        if (this.matrix != null && this.isArea)
        {
            PointF[] tmp = new PointF[] { new PointF(p.X, p.Y) };
            matrix.TransformPoints(tmp);
            sbPath.AppendFormat(" {0} ", MathHelper.FormatPoint(tmp[0]));
            return;
        }

        sbPath.AppendFormat(" {0} ", MathHelper.FormatPoint(p));
    }

    /// <summary>
    /// Appends a curve command made of the given points.
    /// </summary>
    private void LineToBezier(PointF[] points)
    {
        sbPath.Append(" c ");

        if (this.matrix != null && this.isArea)
        {
            // The points are copied first because TransformPoints writes its results back into the
            // array it is given, which would otherwise alter the caller's control points.
            PointF[] apt = new PointF[points.Length];
            for (int i = 0; i < points.Length; i++)
                apt[i] = new PointF(points[i].X, points[i].Y);

            matrix.TransformPoints(apt);

            for (int i = 0; i < apt.Length; i++)
            {
                sbPath.Append(MathHelper.FormatPoint(apt[i]));
                sbPath.Append(" ");
            }
            return;
        }

        for (int i = 0; i < points.Length; i++)
        {
            sbPath.Append(MathHelper.FormatPoint(points[i]));
            sbPath.Append(" ");
        }
    }
}
