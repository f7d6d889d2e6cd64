/*
 * Turns the points a ScaleFactor yields into a TextElement of closed FigurePath figures, built
 * from straight PathElement steps and three-point BezierSegment curves. BuildPath walks indexes 1
 * through rfh(), and SetFigureStart swaps the shared figureStart field so that a figure's closing
 * point is the previous start. CloseFigure commits each finished figure and returns an empty one.
 * Y values are negated unless invertY is false.
 */
#region

using System.Drawing;
using SR = System.Reflection;

#endregion


internal class CurveBuilder
{
    const int Units = 1024;


    readonly ScaleFactor
        scale;

    CurvePoint figureStart;

    public CurveBuilder(
        int size)
    {
        // This is float division: size 2048 gives 0.5, and size 0 gives infinity rather than
        // throwing.
        scale = new ScaleFactor(1024f / size);
    }


    public ScaleFactor Scale => scale;

    public TextElement BuildPath()
    {
        return BuildPath(true);
    }

    public TextElement BuildPath(
        bool invertY)
    {
        int direction = invertY ? -1 : 1;
        var result = new TextElement();
        var figure = new FigurePath();
        // Each call restarts from point 0, replacing any figureStart left by an earlier call.
        figureStart = scale.rfg(0);
        figureStart.wdp(true);
        CurvePoint previous = figureStart;
        figure.iho(new PathElement(new float[] { figureStart.wdn(), direction * figureStart.wdo() }));

        int index = 1;
        while (index <= scale.rfh())
        {
            CurvePoint point;
            // At the last index, or after a point with wdq() set, point becomes the old
            // figureStart and rfg(index) becomes the new start.
            if (index >= scale.rfh() || previous.wdq())
            {
                point = SetFigureStart(scale.rfg(index));
            }
            else
            {
                point = scale.rfg(index);
            }

            if (!point.wdp() && !point.wdr())
            {
                CurvePoint next;
                if (index + 1 >= scale.rfh() || point.wdq())
                {
                    next = SetFigureStart(scale.rfg(index + 1));
                }
                else
                {
                    next = scale.rfg(index + 1);
                }

                // If next has wdp() set, it ends the curve and the extra index step consumes it.
                // Otherwise the curve ends at a midpoint, and next is read again on the following
                // pass.
                if (next.wdp())
                {
                    figure.iho(new BezierSegment(
                        new PointF(previous.wdn(), direction * previous.wdo()),
                        new PointF(point.wdn(), direction * point.wdo()),
                        new PointF(next.wdn(), direction * next.wdo())));
                    previous = point;
                    point = next;
                    index++;
                }
                else
                {
                    int dx = MathHelper2.aize((next.wdn() - point.wdn()) / 2f);
                    int dy = MathHelper2.aize((next.wdo() - point.wdo()) / 2f);
                    var middle = new CurvePoint(dx, dy, point.wdn() + dx, point.wdo() + dy, true, false);
                    figure.iho(new BezierSegment(
                        new PointF(previous.wdn(), direction * previous.wdo()),
                        new PointF(point.wdn(), direction * point.wdo()),
                        new PointF(middle.wdn(), direction * middle.wdo())));
                    previous = point;
                    point = middle;
                }
            }
            else
            {
                figure.iho(new PathElement(new float[] { point.wdn(), direction * point.wdo() }));
            }

            // After a Bezier branch, previous is still the control point here; the loop end then
            // overwrites it.
            if (previous.wdq())
            {
                figure = CloseFigure(figure, result);
                if (index < scale.rfh())
                {
                    point = scale.rfg(index);
                }
            }

            previous = point;
            index++;
        }

        if (figureStart != null)
        {
            figure.iho(new PathElement(new float[] { figureStart.wdn(), direction * figureStart.wdo() }));
        }

        CloseFigure(figure, result);
        return result;
    }


    static FigurePath CloseFigure(
        FigurePath figure,
        TextElement target)
    {
        figure.IsClosed(true);
        target.iho(figure);
        // Callers must replace their figure with this return value, and the final BuildPath call
        // discards it.
        return new FigurePath();
    }


    CurvePoint SetFigureStart(
        CurvePoint point)
    {
        // A null point leaves figureStart unchanged and returns it.
        CurvePoint previousStart = figureStart;
        if (point != null)
        {
            figureStart = point;
            figureStart.wdp(true);
        }

        return previousStart;
    }
}
