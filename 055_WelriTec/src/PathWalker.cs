/*
 * Finds the point at a given fraction of a figure's length by walking its straight path commands.
 * GetPointAtDistance visits the figure twice. The first pass, through MeasureLength, sums the
 * segment lengths into travelled. StartSeek then puts Layout into seek mode, where it stops at the
 * segment that reaches the target and interpolates with OffsetPoint.
 */
using System;
using System.Drawing;

internal class PathWalker : ElementVisitor
{
    private bool seeking;
    private bool found;
    private System.Drawing.PointF position;
    private float travelled;
    private float targetLength;

    public override void Layout(PathCommand command)
    {
        // Once the target is found, later path commands of the same figure are skipped.
        if (seeking && found)
        {
            return;
        }
        System.Collections.ArrayList list = command.GetPoints();
        if (list.Count < 2)
        {
            return;
        }
        for (int i = 1; i < list.Count; i++)
        {
            System.Drawing.PointF start = (System.Drawing.PointF)list[i - 1];
            PointF end = (PointF)list[i];
            float length = Distance(start, end);
            travelled += length;
            if (seeking && travelled >= targetLength)
            {
                // The distance into this segment is its length minus the overshoot. With two
                // segments of length 5 and a target of 5, the first segment gives an offset of 5,
                // which is its end point.
                position = OffsetPoint(start, end, length - (travelled - targetLength));
                found = true;
                return;
            }
        }
    }

    public override void Visit(BezierCommand command)
    {
        throw new ShapeException(WelriTec.BookmarkStart.b("", 10));
    }

    private float MeasureLength(ShapeFigure figure)
    {
        ResetMeasure();
        ((IVisitable)figure).Accept(this);
        float result = travelled;
        ResetMeasure();
        return result;
    }

    internal System.Drawing.PointF GetPointAtDistance(ShapeFigure figure, float fraction)
    {
        float length = MeasureLength(figure);
        targetLength = length * fraction;
        StartSeek();
        ((IVisitable)figure).Accept(this);
        return position;
    }

    /// <summary>
    /// Steps the given distance from start toward end along the slope, and a vertical line steps
    /// along Y by the sign of dy. From (0,0) toward (3,4) with distance 5, the root is 5/3, so the
    /// step is (3,4).
    /// </summary>
    internal static System.Drawing.PointF OffsetPoint(System.Drawing.PointF start, System.Drawing.PointF end, float distance)
    {
        float stepX = 0f;
        float dy = end.Y - start.Y;
        float dx = end.X - start.X;
        float slope = dy / dx;
        if (dx == 0f)
        {
            return new System.Drawing.PointF(start.X, start.Y + (float)(distance * Math.Sign(dy)));
        }
        stepX = distance / (float)Math.Sqrt((double)(1f + slope * slope));
        if (start.X > end.X)
        {
            stepX = 0f - stepX;
        }
        float stepY = slope * stepX;
        return new System.Drawing.PointF(start.X + stepX, start.Y + stepY);
    }

    internal static float Distance(System.Drawing.PointF start, System.Drawing.PointF end)
    {
        float dx = end.X - start.X;
        float dy = end.Y - start.Y;
        return (float)Math.Sqrt((double)(dx * dx + dy * dy));
    }

    private void ResetMeasure()
    {
        travelled = 0f;
        seeking = false;
        found = false;
    }

    private void StartSeek()
    {
        travelled = 0f;
        seeking = true;
        found = false;
    }

    public PathWalker()
    {
        position = System.Drawing.PointF.Empty;
    }
}
