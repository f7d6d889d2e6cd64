/*
 * Turns a ChartPath into a string by passing this visitor to the path's
 * __n454f63ac30c8322997ef025e, which calls back the Visit methods to append to one shared
 * StringBuilder. Both Build methods replace that builder before the walk and return its text
 * afterwards. Figure starts set isNewFigure, so the first point drawn after one is written by
 * MoveTo and later points by LineTo. Points are written as they are, or run through a Matrix first
 * when the transform field is set and applyTransform is true.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;

internal class PathContentWriter : ContentVisitor
{
    private StringBuilder content;
    private bool isNewFigure;
    /// <summary>
    /// Stays null until BuildTransformedPath finds a matrix on the path, and is kept for later
    /// calls.
    /// </summary>
    private Matrix transform;
    private bool applyTransform;

    /// <summary>
    /// Neither transform nor applyTransform is reset here, so values left by an earlier
    /// BuildTransformedPath call still decide whether MoveTo and LineTo transform points.
    /// </summary>
    internal string BuildPath(ChartPath path)
    {
        content = new StringBuilder();
        // The string fetched with index 1 is written first, and only for paths whose fill mode is
        // Winding.
        if (path.izz() == FillMode.Winding)
        {
            content.Append(LanvoDex.Actions.PdfNamedAction.b("", 1));
        }
        ((ChartElement)path).__n454f63ac30c8322997ef025e(this);
        return content.ToString();
    }

    internal string BuildTransformedPath(ChartPath path, bool applyTransform)
    {
        content = new StringBuilder();
        this.applyTransform = applyTransform;
        // The six matrix values are copied into a System.Drawing Matrix, so later point writes can
        // use TransformPoints.
        if (TransformMatrix.alhv(path.__nd4735e3a265e16eee03f5971(), null))
        {
            transform = new Matrix(
                path.__nd4735e3a265e16eee03f5971().alho(),
                path.__nd4735e3a265e16eee03f5971().alhp(),
                path.__nd4735e3a265e16eee03f5971().alhq(),
                path.__nd4735e3a265e16eee03f5971().alhr(),
                path.__nd4735e3a265e16eee03f5971().alhs(),
                path.__nd4735e3a265e16eee03f5971().alht());
        }
        ((ChartElement)path).__n454f63ac30c8322997ef025e(this);
        return content.ToString();
    }

    public override void VisitFigureStart(PathFigure2 figure)
    {
        isNewFigure = true;
    }

    public override void VisitFigureEnd(PathFigure2 figure)
    {
        // The string with index 6 is appended only when figure.olg() is true; otherwise the figure
        // ends with nothing written.
        if (figure.olg())
        {
            content.Append(LanvoDex.Actions.PdfNamedAction.b("", 6));
        }
    }

    public override void VisitPolyline(PathElement polyline)
    {
        // A NaN coordinate in any point drops the whole polyline.
        if (!HasValidPoints(polyline.adle().ToArray()))
        {
            return;
        }
        // HasValidPoints accepts an empty list, so this check is what keeps an empty polyline from
        // writing anything.
        if (polyline.adle().Count > 0)
        {
            for (int index = 0; index < polyline.adle().Count; index++)
            {
                // At the start of a figure, point 0 is written by MoveTo and the loop skips LineTo
                // for it. In a figure already under way every point, point 0 included, becomes a
                // LineTo. Three points therefore give one MoveTo and two LineTos in the first
                // case, and three LineTos in the second.
                if (isNewFigure)
                {
                    MoveTo((PointF)polyline.adle()[0]);
                    isNewFigure = false;
                    continue;
                }

                LineTo((PointF)polyline.adle()[index]);
            }
        }
    }

    public override void VisitBezier(BezierCommand bezier)
    {
        if (!HasValidPoints(
            bezier.aqef().aszv(),
            bezier.aqef().aszw(),
            bezier.aqef().aszx(),
            bezier.aqef().aszz()))
        {
            return;
        }

        // The curve's start point either opens the figure or is joined to the current point. The
        // three remaining points then follow as curve coordinates.
        if (isNewFigure)
        {
            MoveTo(bezier.aqef().aszv());
            isNewFigure = false;
        }
        else
        {
            LineTo(bezier.aqef().aszv());
        }

        AppendCurvePoints(new PointF[] {
            bezier.aqef().aszw(),
            bezier.aqef().aszx(),
            bezier.aqef().aszz() });
    }

    private void MoveTo(PointF point)
    {
        // TransformPoints changes the array it is given, so the point is copied into a one-element
        // array first. In this branch the string with index 2 is used as a format string for the
        // formatted point. In the other branch the string is appended and the coordinates follow
        // it.
        if (transform != null && applyTransform)
        {
            PointF[] points = new PointF[] {
                new PointF(point.X, point.Y) };
            transform.TransformPoints(points);
            content.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 2),
                PdfValueFormatter.ToPdfPoint(points[0]));
            return;
        }

        content.Append(LanvoDex.Actions.PdfNamedAction.b("", 2));
        AppendPoint(point);
    }

    private void LineTo(PointF point)
    {
        if (transform != null && applyTransform)
        {
            PointF[] points = new PointF[] {
                new PointF(point.X, point.Y) };
            transform.TransformPoints(points);
            content.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 3),
                PdfValueFormatter.ToPdfPoint(points[0]));
            return;
        }

        content.Append(LanvoDex.Actions.PdfNamedAction.b("", 3));
        AppendPoint(point);
    }

    /// <summary>
    /// The string with index 2 goes in first. After that come the points, transformed or not.
    /// </summary>
    private void AppendCurvePoints(PointF[] points)
    {
        content.Append(LanvoDex.Actions.PdfNamedAction.b("", 2));
        if (transform != null && applyTransform)
        {
            // The points are copied before TransformPoints so the caller's array is left
            // unchanged.
            PointF[] transformed = new PointF[points.Length];
            for (int index = 0; index < transformed.Length; index++)
            {
                transformed[index] = new PointF(
                    points[index].X, points[index].Y);
            }
            transform.TransformPoints(transformed);
            for (int index = 0; index < points.Length; index++)
            {
                content.Append(PdfValueFormatter.ToPdfPoint(transformed[index]));
                content.Append(LanvoDex.Actions.PdfNamedAction.b("", 2));
            }
            return;
        }

        for (int index = 0; index < points.Length; index++)
        {
            AppendPoint(points[index]);
        }
    }

    /// <summary>
    /// Each coordinate, X then Y, is followed by the string with index 0.
    /// </summary>
    private void AppendPoint(PointF point)
    {
        content.Append(NumberFormatter3.atge(point.X));
        content.Append(LanvoDex.Actions.PdfNamedAction.b("", 0));
        content.Append(NumberFormatter3.atge(point.Y));
        content.Append(LanvoDex.Actions.PdfNamedAction.b("", 0));
    }

    private bool HasValidPoints(params object[] points)
    {
        foreach (object item in points)
        {
            // Every argument must be a boxed PointF, or the cast throws.
            PointF point = (PointF)item;
            if (float.IsNaN(point.X) || float.IsNaN(point.Y))
            {
                return false;
            }
        }
        return true;
    }
}
