/*
 * Turns a ShapePath into path data text by visiting it. ConvertFillPath or ConvertPath resets the
 * builder and calls Accept, which drives VisitStart, VisitSubpaths, VisitCurve and VisitEnd for
 * each figure. The first point of a figure is written as a move, and later points are written as
 * lines or curves. When transforming is requested and a matrix is set, points pass through that
 * matrix before formatting.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using LanvoDex.Actions;

/// <summary>
/// Writes the figures of a shape path as path data text.
/// </summary>
internal class PathDataWriter : IElementVisitor
{
    #region Fields
    private StringBuilder _builder;
    /// <summary>
    /// Set by VisitStart and cleared by the first MoveTo, so the next point written after it opens
    /// the figure and the rest continue it.
    /// </summary>
    private bool _isFigureStart;
    /// <summary>
    /// Built from path.Children in ConvertPath and applied only while _applyTransform is true.
    /// </summary>
    private Matrix _matrix;
    private bool _applyTransform;
    #endregion

    /// <summary>
    /// Converts a path that is filled, writing its fill rule first.
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    internal string ConvertFillPath(ShapePath path)
    {
        _builder = new StringBuilder();
        if (path.FillRule == FillMode.Winding)
        {
            // Only FillMode.Winding adds this prefix; any other fill mode starts straight with the
            // first figure.
            _builder.Append(PdfNamedAction.b("", 7));
        }
        path.Accept(this);
        return _builder.ToString();
    }

    /// <summary>
    /// Converts a path, optionally transforming its points.
    /// </summary>
    /// <param name="path"></param>
    /// <param name="applyTransform"></param>
    /// <returns></returns>
    internal string ConvertPath(ShapePath path, bool applyTransform)
    {
        _builder = new StringBuilder();
        _applyTransform = applyTransform;
        if (TransformMatrix2.AreDifferent(path.Children, null))
        {
            // Copies the six affine values; with M11=2, M22=2, OffsetX=10 and the rest 0, point
            // (1,3) maps to (2·1+10, 2·3) = (12,6).
            _matrix = new Matrix(path.Children.M11, path.Children.M12, path.Children.M21, path.Children.M22, path.Children.OffsetX, path.Children.OffsetY);
        }
        path.Accept(this);
        return _builder.ToString();
    }

    public override void VisitStart(PathFigure2 figure)
    {
        _isFigureStart = true;
    }

    public override void VisitEnd(PathFigure2 figure)
    {
        if (figure.IsClosed)
        {
            _builder.Append(PdfNamedAction.b("", 19));
        }
    }

    public override void VisitSubpaths(PointList points)
    {
        // An empty list writes nothing and leaves _isFigureStart set, so the next segment still
        // opens the figure.
        if (points.Points.Count <= 0)
        {
            return;
        }
        for (int i = 0; i < points.Points.Count; i++)
        {
            // At a figure start index 0 becomes the move and indices 1 onward become lines;
            // otherwise every point, index 0 included, is written as a line.
            if (_isFigureStart)
            {
                MoveTo((PointF)points.Points[0]);
                _isFigureStart = false;
            }
            else
            {
                LineTo((PointF)points.Points[i]);
            }
        }
    }

    public override void VisitCurve(CurveSegment segment)
    {
        if (_isFigureStart)
        {
            BezierCurve startCurve = segment.Curve;
            MoveTo(startCurve.StartPoint);
            _isFigureStart = false;
        }
        else
        {
            BezierCurve lineCurve = segment.Curve;
            // Mid-figure the curve's start point is joined with a line before the curve itself is
            // written.
            LineTo(lineCurve.StartPoint);
        }
        // The three points CurveTo writes after its prefix: both control points, then the end
        // point.
        PointF[] points = new PointF[3];
        points[0] = segment.Curve.FirstControlPoint;
        points[1] = segment.Curve.SecondControlPoint;
        points[2] = segment.Curve.EndPoint;
        CurveTo(points);
    }

    #region Private Methods

    private void MoveTo(PointF point)
    {
        if (_matrix != null && _applyTransform)
        {
            PointF[] transformed = new PointF[] { new PointF(point.X, point.Y) };
            // TransformPoints changes the array in place, hence the copy; the result is written
            // through AppendFormat with the index-4 string as the format.
            _matrix.TransformPoints(transformed);
            _builder.AppendFormat(PdfNamedAction.b("", 4), SvgFormatter.PointToString(transformed[0]));
            return;
        }
        _builder.Append(PdfNamedAction.b("", 4));
        AppendPoint(point);
    }

    private void LineTo(PointF point)
    {
        if (_matrix != null && _applyTransform)
        {
            PointF[] transformed = new PointF[] { new PointF(point.X, point.Y) };
            _matrix.TransformPoints(transformed);
            _builder.AppendFormat(PdfNamedAction.b("", 15), SvgFormatter.PointToString(transformed[0]));
            return;
        }
        _builder.Append(PdfNamedAction.b("", 15));
        AppendPoint(point);
    }

    private void CurveTo(PointF[] points)
    {
        _builder.Append(PdfNamedAction.b("", 12));
        if (_matrix != null && _applyTransform)
        {
            PointF[] transformed = new PointF[points.Length];
            for (int i = 0; i < transformed.Length; i++)
            {
                transformed[i] = new PointF(points[i].X, points[i].Y);
            }
            _matrix.TransformPoints(transformed);
            for (int i = 0; i < points.Length; i++)
            {
                _builder.Append(SvgFormatter.PointToString(transformed[i]));
                _builder.Append(PdfNamedAction.b("", 12));
            }
            return;
        }
        for (int i = 0; i < points.Length; i++)
        {
            AppendPoint(points[i]);
        }
    }

    /// <summary>
    /// Each coordinate is formatted with FormatFloatPattern16 and followed by the same separator
    /// string, so a point adds X, separator, Y, separator.
    /// </summary>
    private void AppendPoint(PointF point)
    {
        _builder.Append(ValueFormatter.FormatFloatPattern16(point.X));
        _builder.Append(PdfNamedAction.b("", 17));
        _builder.Append(ValueFormatter.FormatFloatPattern16(point.Y));
        _builder.Append(PdfNamedAction.b("", 17));
    }

    #endregion
}
