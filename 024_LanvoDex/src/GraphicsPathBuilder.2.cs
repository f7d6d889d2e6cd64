/*
 * Builds a GDI+ GraphicsPath by receiving visitor calls for path elements. StartPath must run
 * first because it creates the path that every other method appends to. Figures are started and
 * optionally closed around line, Bezier and arc additions, and the result is read from Path.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class GraphicsPathBuilder : IElementVisitor
{
    GraphicsPath path;

    public GraphicsPath Path
    {
        get
        {
            return path;
        }
    }

    public override void StartPath(ElementCollection2 elements)
    {
        // Each call replaces any earlier path, so one builder instance holds only the latest path.
        path = new GraphicsPath(elements.old());
    }

    public override void BeginFigure(ElementWrapper figure)
    {
        path.StartFigure();
    }

    public override void CloseFigure(ElementWrapper figure)
    {
        // Figures whose lhz() is false stay open.
        if (figure.lhz())
        {
            path.CloseFigure();
        }
    }

    public override void AddLines(PointPath pointPath)
    {
        var figure = pointPath.dgw() as ElementWrapper;
        var points = pointPath.Points;
        if (figure != null)
        {
            if (points != null)
            {
                if (points.Count > 0)
                {
                    var start = figure.lia();
                    // When the first point differs from the figure's lia() point, that point may
                    // be inserted at the front so the lines start there.
                    if (!start.Equals(points[0]))
                    {
                        if (die != null)
                        {
                            points.Insert(0, figure.lia());
                        }
                    }
                }
            }
        }

        // ArrayList.ToArray with a type throws if any element is not a PointF.
        var lines = points.ToArray(typeof(PointF)) as PointF[];
        path.AddLines(lines);
    }

    public override void AddBeziers(BezierRun run)
    {
        foreach (BezierSegment2 segment in run.wlu())
        {
            // Each segment adds one cubic Bezier from its four points, in order.
            path.AddBezier(segment.wmi(), segment.wmj(), segment.wmk(), segment.wml());
        }
    }

    public override void AddArc(ArcSegment arc)
    {
        // GDI+ takes the bounding rectangle's corner and size, then start and sweep angles in
        // degrees.
        path.AddArc(arc.onf().X, arc.onf().Y, arc.ong().Width, arc.ong().Height, arc.onh(), arc.oni());
    }

    public override void AddBezier(BezierCommand command)
    {
        path.AddBezier(command.zqx().wlz(), command.zqx().wma(), command.zqx().wmb(), command.zqx().wmd());
    }
}
