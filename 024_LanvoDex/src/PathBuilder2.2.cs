using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
internal class PathBuilder2 : ContentVisitor
{
    private GraphicsPath m_path;

    /// <summary>
    /// Gets the path.
    /// </summary>
    /// <value>The path.</value>
    public GraphicsPath Path
    {
        get
        {
            return m_path;
        }
    }

    /// <summary>
    /// Begins a new path.
    /// </summary>
    /// <param name="path">Path.</param>
    public override void BeginPath(ChartPath path)
    {
        m_path = new GraphicsPath(path.GetFillMode());
    }

    /// <summary>
    /// Begins the figure.
    /// </summary>
    /// <param name="figure">Figure.</param>
    public override void StartFigure(PathFigure2 figure)
    {
        m_path.StartFigure();
    }

    /// <summary>
    /// Ends the figure.
    /// </summary>
    /// <param name="figure">Figure.</param>
    public override void EndFigure(PathFigure2 figure)
    {
        // Only figures marked closed get a closing segment back to their start; open figures stay
        // open.
        if (figure.IsClosed())
        {
            m_path.CloseFigure();
        }
    }

    /// <summary>
    /// Draws the lines.
    /// </summary>
    /// <param name="span">Span.</param>
    public override void AddPolyline(PathElement span)
    {
        PathFigure2 figure = span.GetCurrentFigure() as PathFigure2;
        ArrayList lines = span.GetLines();
        if (figure != null && lines != null && lines.Count > 0)
        {
            PointF firstPoint = figure.GetFirstPoint();
            // When the first line point differs from the figure's start, that start is prepended
            // so the polyline continues from the figure origin. This happens only when m_target is
            // set.
            if (!firstPoint.Equals(lines[0]) && m_target != null)
            {
                lines.Insert(0, figure.GetFirstPoint());
            }
        }
        PointF[] points = lines.ToArray(typeof(PointF)) as PointF[];
        m_path.AddLines(points);
    }

    /// <summary>
    /// Draws the curves.
    /// </summary>
    /// <param name="span">Span.</param>
    public override void AddBeziers(BezierList span)
    {
        // Each Bézier is added on its own. GraphicsPath joins it to the previous segment of the
        // same figure with a straight line when the end points differ.
        foreach (BezierPoint current in span.GetPoints())
        {
            m_path.AddBezier(current.GetStart(), current.GetControl1(), current.GetControl2(), current.GetEnd());
        }
    }

    /// <summary>
    /// Draws the arc.
    /// </summary>
    /// <param name="span">Span.</param>
    public override void AddArc(ArcCommand span)
    {
        // The arc is given by its bounding rectangle and by start and sweep angles in degrees, as
        // GraphicsPath.AddArc expects.
        m_path.AddArc(span.GetLocation().X, span.GetLocation().Y, span.GetSize().Width, span.GetSize().Height, span.GetStartAngle(), span.GetSweepAngle());
    }

    /// <summary>
    /// Draws the curve.
    /// </summary>
    /// <param name="span">Span.</param>
    public override void AddBezier(BezierCommand span)
    {
        m_path.AddBezier(span.GetSegment().GetStart(), span.GetSegment().GetFirstControl(), span.GetSegment().GetSecondControl(), span.GetSegment().GetEnd());
    }
}
