/*
 * Turns a GraphicsPath2 into text of path operators by visiting it: figure starts become "m"
 * moves, further points "l" lines, Bezier segments a move or line to their start followed by
 * control points, and closed figures "h". BuildPath and BuildTransformedPath each start a new
 * StringBuilder, then let the path call back into the On* methods in order. OnBeginFigure sets
 * isNewFigure so that the next point written is a move. The transform and applyTransform fields
 * are assigned only by BuildTransformedPath and are never cleared, so BuildPath runs with whatever
 * values the last BuildTransformedPath call left.
 */
using System.Text;

using System.Drawing;
using System.Drawing.Drawing2D;

internal class PathContentWriter : ElementVisitor2
{
    private StringBuilder builder;
    private bool isNewFigure;
    private Matrix transform;
    private bool applyTransform;
    internal string BuildPath(GraphicsPath2 path)
    {
        builder = new StringBuilder();
        // A winding fill mode is marked by a leading "n" before any path operators.
        if (path.hvr() == FillMode.Winding)
        {
            this.builder.Append("n");
        }
        path.__n7b1a278f5abe8e9da907fc9c(this);
        return builder.ToString();
    }
    internal string BuildTransformedPath(GraphicsPath2 path, bool useTransform)
    {
        builder = new StringBuilder();
        applyTransform = useTransform;

        // The matrix is rebuilt from the path's six transform values only when this check passes;
        // otherwise transform keeps any earlier value.
        if (TransformMatrix.agyn(path.__nd4735e3a265e16eee03f5971(), null))
        {
            transform = new Matrix(path.__nd4735e3a265e16eee03f5971().agyg(),
                path.__nd4735e3a265e16eee03f5971().agyh(), path.__nd4735e3a265e16eee03f5971().agyi(),
                path.__nd4735e3a265e16eee03f5971().agyj(), path.__nd4735e3a265e16eee03f5971().agyk(),
                path.__nd4735e3a265e16eee03f5971().agyl());
        }
        path.__n7b1a278f5abe8e9da907fc9c(this);
        return builder.ToString();
    }
    public override void OnBeginFigure(PathSegment3 figure)
    {
        isNewFigure = true;
    }
    public override void OnCloseFigure(PathSegment3 figure)
    {
        // Only a figure that reports itself closed gets "h"; open figures end without an operator.
        if (figure.IsClosed())
        {
            this.builder.Append("h");
        }
    }
    /// <summary>
    /// The first point after a figure start becomes a move and clears the flag, so a three-point
    /// polyline at the start of a figure gives one move and two lines.
    /// </summary>
    public override void OnPolyline(PointSequence polyline)
    {
        for (int i = 0; i < polyline.aaao().Count; i++)
        {
            if (this.isNewFigure == true)
            {
                this.MoveTo((PointF)polyline.aaao()[i]);
                this.isNewFigure = false;
                continue;
            }
            this.LineTo((PointF)polyline.aaao()[i]);
        }
    }
    /// <summary>
    /// The segment's start point becomes a move if it opens a figure, or else a line, and its three
    /// control points are then passed to CurveTo.
    /// </summary>
    public override void OnBezier(BezierSegment bezier)
    {
        PointF[] points = new PointF[3];
        if (this.isNewFigure == true)
        {
            BezierSegment2 p1 = bezier.albd();
            this.MoveTo(p1.ansd());
            this.isNewFigure = false;
        }
        else
        {
            BezierSegment2 p = bezier.albd();
            this.LineTo(p.ansd());
        }
        points[0] = bezier.albd().ansf();
        points[1] = bezier.albd().ansg();
        points[2] = bezier.albd().ansh();

        this.CurveTo(points);
    }
    private void MoveTo(PointF point)
    {
        if (applyTransform == true)
        {
            if (this.transform != null)
            {
                // TransformPoints works in place on an array, so the single point is copied into a
                // one-element array first.
                PointF[] points = {
                                      new PointF(point.X, point.Y),
                                  };
                this.transform.TransformPoints(points);
                this.builder.AppendFormat("{0} {1} m\r\n", (object)PointFormatter.adgi(points[0]));
            }
            else
            {
                this.builder.Append("m\r\n");
                this.WritePoint(point);
            }
        }
        else
        {
            this.builder.Append("m\r\n");
            this.WritePoint(point);
        }
    }
    private void LineTo(PointF point)
    {
        if (applyTransform == true)
        {
            if (this.transform != null)
            {
                PointF[] points = {
                                      new PointF(point.X, point.Y),
                                  };
                this.transform.TransformPoints(points);
                this.builder.AppendFormat("{0} {1} l\r\n", (object)PointFormatter.adgi(points[0]));
            }
            else
            {
                this.builder.Append("l\r\n");
                this.WritePoint(point);
            }
        }
        else
        {
            this.builder.Append("l\r\n");
            this.WritePoint(point);
        }
    }
    private void CurveTo(PointF[] controlPoints)
    {
        this.builder.Append("");
        // The points are copied so that transforming them in place leaves the caller's array
        // unchanged.
        PointF[] points = new PointF[controlPoints.Length];
        for (int i = 0; i < points.Length; i++)
        {
            points[i] = new PointF(controlPoints[i].X, controlPoints[i].Y);
        }
        if (applyTransform == true)
        {
            if (this.transform != null)
            {
                this.transform.TransformPoints(points);
                for (int j = 0; j < controlPoints.Length; j++)
                {
                    this.builder.Append(PointFormatter.adgi(points[j]));
                    this.builder.Append("c\r\n");
                }
            }
            else
            {

                for (int k = 0; k < controlPoints.Length; k++)
                {
                    this.WritePoint(controlPoints[k]);
                }
                return;
            }
        }
        else
        {
            for (int k = 0; k < controlPoints.Length; k++)
            {
                this.WritePoint(controlPoints[k]);
            }
            return;
        }
    }
    /// <summary>
    /// X and Y are each written through NumberFormatter, each followed by one space.
    /// </summary>
    private void WritePoint(PointF point)
    {
        this.builder.Append(NumberFormatter.anxh(point.X));
        this.builder.Append(" ");
        this.builder.Append(NumberFormatter.anxh(point.Y));
        this.builder.Append(" ");
    }
}
