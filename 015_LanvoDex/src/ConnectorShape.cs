/*
 * Represents a path segment defined by two stored points. When drawn, it joins the canvas's
 * current point with those two points in one QuadrilateralShape, then moves the current point to
 * the second point so the next element continues from there.
 */
using System.Drawing;

internal class ConnectorShape : ActionElement
{
    private PointValue start;
    private PointValue end;

    internal ConnectorShape(PointValue[] points)
    {
        // Null entries become a new PointValue. A missing second entry, or an empty array, leaves
        // the matching field null.
        if (points.Length > 0)
            SetStart(points[0] ?? new PointValue());

        if (points.Length > 1)
            SetEnd(points[1] ?? new PointValue());
    }

    internal PointValue GetStart()
    {
        return start;
    }

    internal void SetStart(PointValue value)
    {
        start = value;
    }

    internal PointValue GetEnd()
    {
        return end;
    }

    internal void SetEnd(PointValue value)
    {
        end = value;
    }

    public void DrawConnector(Canvas2 canvas, PathBuilder4 path)
    {
        PointF startPoint = canvas.ResolvePoint(GetStart());
        PointF endPoint = canvas.ResolvePoint(GetEnd());
        QuadrilateralShape segment = new QuadrilateralShape(canvas.GetCurrentPoint(), startPoint, endPoint);
        path.AddElement(segment);
        // Moving the current point to the end lets the next segment start where this one finished.
        canvas.SetCurrentPoint(endPoint);
    }
}
