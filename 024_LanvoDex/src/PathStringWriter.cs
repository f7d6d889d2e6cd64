/*
 * Turns a path into PostScript-style text. RenderToString resets the buffer, copies the path's
 * transform into a Matrix, and has the path accept this object, which calls the RenderState
 * overrides for each figure and segment. Those overrides share StartPoint as the current pen
 * position and figureStarted, which is true from BeginFigure until the first drawing call and
 * decides whether a segment opens with moveto or joins the previous one with lineto. Points go
 * through the matrix only when the path has a transform and transformPoints was true.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using LanvoDex.Actions;

/// <summary>
/// Writes path geometry as text drawing commands.
/// </summary>
internal class PathStringWriter : RenderState
{
    #region Fields and constants

    /// <summary>
    /// End point of the last written segment; WritePoints compares against it to skip repeated
    /// points.
    /// </summary>
    private PointF StartPoint;
    private StringBuilder PostscriptBuilder;
    /// <summary>
    /// Set by BeginFigure and cleared by whichever segment writer runs first in the figure.
    /// </summary>
    private bool figureStarted;
    private Matrix originalMatrix;
    private bool flipYAxis;

    #endregion

    #region Ctor

    public PathStringWriter()
    {
    }

    #endregion

    #region Internal methods

    internal string RenderToString(GraphicsPath3 path, bool transformPoints)
    {
        // A new builder on each call, so the output holds only this path's commands.
        PostscriptBuilder = new StringBuilder();
        this.flipYAxis = transformPoints;
        if (path.Transform != null)
        {
            // Rebuilds the affine transform from its six components so that System.Drawing can
            // apply it to points.
            this.originalMatrix = new Matrix(
                path.Transform.M11,
                path.Transform.M12,
                path.Transform.M21,
                path.Transform.M22,
                path.Transform.OffsetX,
                path.Transform.OffsetY);
        }

        ((PdfElement2)path).Accept(this);
        return PostscriptBuilder.ToString();
    }

    #endregion

    #region RenderState Members

    public override void BeginFigure(BezierSegment2 segment)
    {
        WriteMoveTo(segment.StartPoint);
        // Records the pen position so later segments in the figure know where they start.
        StartPoint = segment.StartPoint;
        figureStarted = true;
    }

    public override void WriteStartPoint(BezierSegment2 segment)
    {
        // Closing text is appended only for closed figures; open ones end with their last segment.
        if (segment.IsClosed)
        {
            PostscriptBuilder.Append(PdfNamedAction.b("", 9));
        }
    }

    public override void WriteFigures(ArcShape arc)
    {
        BezierSegment[] segments = arc.Segments;
        if (segments.Length > 0)
        {
            BezierSegment segment = segments[0];
            // The first arc of a figure moves to its start, while later arcs are joined to the
            // current point with a straight line.
            if (figureStarted)
            {
                WriteMoveTo(segment.StartPoint);
                figureStarted = false;
            }
            else
            {
                WriteLineTo(segment.StartPoint);
            }

            // One array is reused for every segment because WriteCurve only reads it.
            PointF[] points = new PointF[3];
            for (int i = 0; i < segments.Length; i++)
            {
                segment = segments[i];
                points[0] = segment.ControlPoint1;
                points[1] = segment.ControlPoint2;
                points[2] = segment.EndPoint;
                WriteCurve(points);
                StartPoint = segment.EndPoint;
            }
        }
    }

    public override void WritePoints(IPointList list)
    {
        if (list.Points.Count > 0)
        {
            if (figureStarted)
            {
                figureStarted = false;
            }

            for (int i = 0; i < list.Points.Count; i++)
            {
                PointF point = (PointF)list.Points[i];
                // Points equal to the current position are skipped; for example, from (0,0), the
                // points (0,0), (0,0), (5,0) write a single lineto to (5,0).
                if (point.X != StartPoint.X || point.Y != StartPoint.Y)
                {
                    WriteLineTo(point);
                    StartPoint = point;
                }
            }
        }
    }

    public override void WriteSegments(BezierSequence sequence)
    {
        BezierSegment first = (BezierSegment)sequence.Segments[0];
        if (figureStarted)
        {
            figureStarted = false;
        }
        else
        {
            // A sequence that does not open a figure is joined to the current point by a line to
            // its first start point.
            WriteLineTo(first.StartPoint);
        }

        foreach (BezierSegment segment in sequence.Segments)
        {
            PointF[] points = new PointF[3];
            points[0] = segment.ControlPoint1;
            points[1] = segment.ControlPoint2;
            points[2] = segment.EndPoint;
            WriteCurve(points);
            StartPoint = segment.EndPoint;
        }
    }

    public override void WriteTextRun(BezierShape shape)
    {
        var curve = shape.Curve;
        if (figureStarted)
        {
            figureStarted = false;
            StringBuilder start = new StringBuilder();
            start.AppendFormat(PdfNamedAction.b("", 6), PointFormatter.Format(curve.StartPoint));
            if (!PostscriptBuilder.ToString().Equals(start.ToString()))
            {
                PostscriptBuilder.Replace(PostscriptBuilder.ToString(), start.ToString());
                PostscriptBuilder.AppendFormat(PdfNamedAction.b("", 6), PointFormatter.Format(curve.StartPoint));
            }
        }
        else
        {
            // Outside a new figure, the curve is joined to the current point with a line before it
            // is drawn.
            WriteLineTo(curve.StartPoint);
        }

        PointF[] points = new PointF[3];
        points[0] = curve.ControlPoint1;
        points[1] = curve.ControlPoint2;
        points[2] = curve.EndPoint;
        WriteCurve(points);
        StartPoint = curve.EndPoint;
    }

    #endregion

    #region Private methods

    private void WriteMoveTo(PointF point)
    {
        // The point is wrapped in a one-element array because Matrix.TransformPoints works in
        // place on an array.
        if (this.originalMatrix != null && this.flipYAxis)
        {
            PointF[] pts = new PointF[] {
                new PointF(point.X, point.Y)
            };
            this.originalMatrix.TransformPoints(pts);
            PostscriptBuilder.AppendFormat("{0} moveto\n", PointFormatter.Format(pts[0]));
            return;
        }

        PostscriptBuilder.AppendFormat("{0} moveto\n", PointFormatter.Format(point));
    }

    private void WriteLineTo(PointF point)
    {
        if (this.originalMatrix != null && this.flipYAxis)
        {
            PointF[] pts = new PointF[] {
                new PointF(point.X, point.Y)
            };
            this.originalMatrix.TransformPoints(pts);
            PostscriptBuilder.AppendFormat("{0} lineto\n", PointFormatter.Format(pts[0]));
            return;
        }

        PostscriptBuilder.AppendFormat("{0} lineto\n", PointFormatter.Format(point));
    }

    private void WriteCurve(PointF[] points)
    {
        // Writes a fixed separator, then each of the three points followed by that same separator.
        PostscriptBuilder.Append(PdfNamedAction.b("", 18));
        if (this.originalMatrix != null && this.flipYAxis)
        {
            // Copies the points first, so the in-place transform does not change the caller's
            // array.
            PointF[] pts = new PointF[points.Length];
            for (int i = 0; i < pts.Length; i++)
            {
                pts[i] = new PointF(points[i].X, points[i].Y);
            }

            this.originalMatrix.TransformPoints(pts);
            for (int i = 0; i < points.Length; i++)
            {
                PostscriptBuilder.Append(PointFormatter.Format(pts[i]));
                PostscriptBuilder.Append(PdfNamedAction.b("", 18));
            }
            return;
        }

        for (int i = 0; i < points.Length; i++)
        {
            PostscriptBuilder.Append(PointFormatter.Format(points[i]));
            PostscriptBuilder.Append(PdfNamedAction.b("", 18));
        }
    }

    #endregion
}
