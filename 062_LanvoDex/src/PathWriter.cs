/*
 * Walks a geometry path as a visitor and writes it as text: formatted points followed by
 * single-letter operators. BuildPath reads the owner's affine matrix, starts a fresh builder, then
 * has the shape call back the Enter and Exit overrides for each figure and segment. Fields carry
 * state between callbacks. lastPoint holds the current end point, and atFigureStart marks that the
 * figure's opening point was just written. Together, applyTransform and transform decide whether
 * each point is mapped through the matrix before formatting.
 */
using System.Linq;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

class PathWriter : ElementVisitor
{
    PointF lastPoint;
    StringBuilder pathBuilder;
    bool atFigureStart;
    System.Drawing.Drawing2D.Matrix transform;
    bool applyTransform;

    /// <summary>
    /// Points are transformed only when useTransform is true and a matrix has been read from an
    /// owner. The builder is recreated on each call.
    /// </summary>
    internal string BuildPath(GeometryPath shape, bool useTransform)
    {
        if (shape.Owner() != null)
        {
            // The arguments follow the affine order m11, m12, m21, m22, dx, dy.
            transform = new Matrix(shape.Owner().M11(), shape.Owner().M12(), shape.Owner().M21(), shape.Owner().M22(), shape.Owner().OffsetX(), shape.Owner().OffsetY());
        }
        pathBuilder = new StringBuilder();
        applyTransform = useTransform;
        // Accept drives the overrides below, which append to pathBuilder in visiting order.
        shape.Accept(this);
        return pathBuilder.ToString();
    }

    public override void Enter(PathFigure2 figure)
    {
        WriteStartPoint(figure.StartPoint);
        lastPoint = figure.StartPoint;
        // Set after writing the start point, so the first segment does not also emit a connecting
        // point.
        atFigureStart = true;
    }

    public override void Exit(PathFigure2 figure)
    {
        // A closed figure gets a trailing h after its last segment's text.
        if (figure.IsClosed)
        {
            pathBuilder.Append("h");
        }
    }

    public override void Enter(ArcSegment arc)
    {
        QuadPoints[] segments = arc.BuildBezierSegments();
        QuadPoints segment;
        // An arc with no Bezier pieces writes nothing and leaves atFigureStart as it was, so the
        // next segment still treats itself as first.
        if (segments.Length == 0)
        {
            return;
        }
        segment = segments[0];
        // At a figure start, the arc's first point is written with l through WriteStartPoint.
        // Later in the figure, it is written with m as a connecting point.
        if (atFigureStart)
        {
            WriteStartPoint(segment.GetFirstPoint());
            atFigureStart = false;
        }
        else
        {
            WritePoint(segment.GetFirstPoint());
        }
        PointF[] points = new PointF[3];
        // Each piece adds its two control points and end point. The end point becomes lastPoint,
        // so a following polyline skips a repeated start.
        for (int i = 0; i < segments.Length; i++)
        {
            segment = segments[i];
            points[0] = segment.GetSecondPoint();
            points[1] = segment.GetThirdPoint();
            points[2] = segment.GetFourthPoint();
            WritePoints(points);
            lastPoint = segment.GetFourthPoint();
        }
    }

    public override void Enter(Polyline polyline)
    {
        if (polyline.Points.Count > 0)
        {
            atFigureStart = false;
            for (int i = 0; i < polyline.Points.Count; i++)
            {
                PointF point = (PointF)polyline.Points[i];
                // Points equal to the current end are skipped. For example, if lastPoint is
                // (10,20), a polyline beginning at (10,20) writes only its later points.
                if (point.X != lastPoint.X || point.Y != lastPoint.Y)
                {
                    WritePoint(point);
                    lastPoint = point;
                }
            }
        }
    }

    public override void Enter(ElementList4 list)
    {
        // The first piece supplies the connecting point. At a figure start, none is written,
        // because Enter(PathFigure2) already wrote the start.
        QuadPoints first = (QuadPoints)list.Items()[0];
        if (atFigureStart)
        {
            atFigureStart = false;
        }
        else
        {
            WritePoint(first.GetFirstPoint());
        }
        foreach (QuadPoints segment in list.Items())
        {
            PointF[] points = new PointF[3];
            points[0] = segment.GetSecondPoint();
            points[1] = segment.GetThirdPoint();
            points[2] = segment.GetFourthPoint();
            WritePoints(points);
            lastPoint = segment.GetFourthPoint();
        }
    }

    public override void Enter(BezierSegment segment)
    {
        // This follows the same pattern as the list above, but for a single cubic curve with its
        // start, two control points and end.
        CubicBezier curve = segment.Quad();
        if (atFigureStart)
        {
            atFigureStart = false;
        }
        else
        {
            WritePoint(curve.StartPoint());
        }
        PointF[] points = new PointF[3];
        points[0] = curve.FirstControl();
        points[1] = curve.SecondControl();
        points[2] = curve.EndPoint();

        WritePoints(points);
        lastPoint = curve.EndPoint();
    }

    private void WriteStartPoint(PointF point)
    {
        if (transform != null && applyTransform)
        {
            // The point is copied into a fresh array because TransformPoints rewrites its array in
            // place.
            PointF[] transformed = new PointF[] { new PointF(point.X, point.Y) };
            transform.TransformPoints(transformed);
            pathBuilder.AppendFormat("{0} l ", PdfValueFormatter.FormatPoint(transformed[0]));
        }
        else
        {
            pathBuilder.AppendFormat("{0} l ", PdfValueFormatter.FormatPoint(point));
        }
    }

    private void WritePoint(PointF point)
    {
        if (transform != null && applyTransform)
        {
            PointF[] transformed = new PointF[] { new PointF(point.X, point.Y) };
            transform.TransformPoints(transformed);
            pathBuilder.AppendFormat("{0} m ", PdfValueFormatter.FormatPoint(transformed[0]));
        }
        else
        {
            pathBuilder.AppendFormat("{0} m ", PdfValueFormatter.FormatPoint(point));
        }
    }

    private void WritePoints(PointF[] points)
    {
        PointF[] transformed;
        int num;
        // A leading space separates this run from earlier text, and every point is followed by a
        // space. For example, three points give " p1 p2 p3 ".
        pathBuilder.Append(" ");
        if (transform != null && applyTransform)
        {
            transformed = new PointF[points.Length];
            for (int i = 0; i < points.Length; i++)
            {
                transformed[i] = new PointF(points[i].X, points[i].Y);
            }
            transform.TransformPoints(transformed);
            num = 0;
            while (num < transformed.Length)
            {
                pathBuilder.Append(PdfValueFormatter.FormatPoint(transformed[num]));
                pathBuilder.Append(" ");
                num++;
            }
        }
        else
        {
            num = 0;
            while (num < points.Length)
            {
                pathBuilder.Append(PdfValueFormatter.FormatPoint(points[num]));
                pathBuilder.Append(" ");
                num++;
            }
        }
    }

}
