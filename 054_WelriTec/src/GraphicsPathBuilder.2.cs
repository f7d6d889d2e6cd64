/*
 * Builds a System.Drawing GraphicsPath from the path events it receives as a PathVisitor.
 * BeginPath creates the path with the given fill mode, the figure, line and Bezier calls add to
 * it, and Path returns the result. BeginPath must come first, and calling it again starts a new
 * path.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class GraphicsPathBuilder : PathVisitor
{
    private GraphicsPath graphicsPath;

    public override void BeginPath(PathInfo info)
    {
        graphicsPath = new GraphicsPath(info.GetFillMode());
    }

    public override void StartFigure(PaintContext context)
    {
        graphicsPath.StartFigure();
    }

    public override void CloseFigures(PaintContext context)
    {
        // Closes only the current figure, and only when the context reports a closed path.
        if (context.IsClosed())
            graphicsPath.CloseFigure();
    }

    public override void EndPath(PathInfo info)
    {
        return;
    }

    public override void AddLines(CoordinateList points)
    {
        PointF[] array;
        array = (points.Points().ToArray(typeof(PointF)) as PointF[]);
        if (array != null && array.Length > 1)
        {
            bool flag = true;
            PointF pt = array[0];
            for (int i = 1; i < array.Length; i++)
            {
                if (pt != array[i])
                {
                    flag = false;
                    break;
                }
            }
            // When every point equals the first, the last point is moved half a unit right so the
            // figure has some extent: (3,4),(3,4) becomes (3,4),(3.5,4).
            if (flag)
                array[array.Length - 1] = new PointF(pt.X + 0.5f, pt.Y);
        }
        graphicsPath.AddLines(array);
    }

    public override void AddBezier(AnimationContext bezier)
    {
        graphicsPath.AddBezier(bezier.Bezier().Start(), bezier.Bezier().Control1(), bezier.Bezier().Control2(), bezier.Bezier().End());
    }

    public GraphicsPath Path
    {
        get
        {
            return graphicsPath;
        }
    }
}
