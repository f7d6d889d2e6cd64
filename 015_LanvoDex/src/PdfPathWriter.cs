/*
 * Builds a vector path one step at a time. A current point tracks the pen, and each drawing call
 * appends a segment to an open sub-path that is created on demand inside the shared path object.
 * Straight runs become PointSequence entries and curves become BezierSegment entries; each one
 * starts at the current point and then moves the current point to its own end. ClosePath marks the
 * open sub-path closed, so the next drawing call starts a new one. MiterLimit and PenWidth simply
 * return the current point's X and Y.
 */
using System;
using System.Drawing;
using LanvoDex.General.Render.ViewLayer.Entities;
using LanvoDex.General.Render.ViewLayer.IndependentLayer;

internal partial class PdfPathWriter : IGraphicsContext
{
    /// <summary>
    /// Pen position where every new segment begins. MiterLimit reads back its X and PenWidth reads
    /// back its Y.
    /// </summary>
    private PointF currentPoint;
    /// <summary>
    /// Initializes a new instance of the <see cref="PdfPathWriter" /> class.
    /// </summary>
    public PdfPathWriter()
    {
        path = new GraphicsPath2();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfPathWriter" /> class.
    /// </summary>
    public PdfPathWriter(float x, float y)
        : this()
    {
        currentPoint = new PointF(x, y);
    }

    private PdfPathWriter(GraphicsPath2 sourcePath, float x, float y)
    {
        path = sourcePath;
        currentPoint = new PointF(x, y);
    }

    private void AddSegment(IDrawable segment)
    {
        // A sub-path is created on first use after construction or after ClosePath, and it is
        // added to path before it receives any segments.
        if (currentSegment == null)
        {
            currentSegment = new PathSegment3();
            path.hvf(currentSegment);
        }
        currentSegment.hvf(segment);
    }

    public object GetSegments()
    {
        return path;
    }

    public void SetSegments(object value)
    {
        path = value as GraphicsPath2;
    }

    public void Multiply(IGraphicsState matrix)
    {
        if (matrix == null)
        {
            return;
        }
        path.__nd6d824abba4afde81129c71d(DrawingConverter.ConvertFont(matrix));
    }

    public void ClosePath()
    {
        if (currentSegment != null)
        {
            currentSegment.IsClosed(true);
        // Clearing it makes the next AddSegment open a new sub-path instead of extending the
        // closed one.
        currentSegment = null;
        }
    }

    public IGraphicsContext Clone()
    {
        // Passing MiterLimit and PenWidth carries the current point (X, Y) into the clone.
        return new PdfPathWriter(path.hvt(), MiterLimit(), PenWidth());
    }

    /// <summary>
    /// Appends a cubic Bezier that starts at the current point, with control points (x1,y1) and
    /// (x2,y2) and end point (x3,y3), then moves the current point to the end.
    /// </summary>
    public void ApplyMatrix(float x1, float y1, float x2, float y2, float x3, float y3)
    {
        var bezier = new BezierSegment2();
        bezier.ansg(new PointF(x1, y1));
        bezier.ansd(new PointF(x2, y2));
        bezier.ansh(new PointF(x3, y3));
        bezier.anse(currentPoint);
        var flag = new BezierSegment(bezier);
        AddSegment(flag);
        currentPoint.X = x3;
        currentPoint.Y = y3;
    }

    public void AddRectangle(float x2, float y2, float x3, float y3)
    {
        // The first control point is the current point itself.
        ApplyMatrix(MiterLimit(), PenWidth(), x2, y2, x3, y3);
    }

    public void QuadTo(float x1, float y1, float x3, float y3)
    {
        // The second control point equals the end point. For example, QuadTo(1,2,5,6) gives
        // control points (1,2) and (5,6) and end point (5,6).
        ApplyMatrix(x1, y1, x3, y3, x3, y3);
    }

    public void AddArc(float x, float y, float width, float height)
    {
        // Each MoveTo appends a straight run from the current point, so this traces three edges:
        // to (x+width,y), then to (x+width,y+height), then to (x,y+height), leaving the pen there.
        MoveTo(x + width, y);
        MoveTo(x + width, y + height);
        MoveTo(x, y + height);
    }

    public void Translate(float x, float y)
    {
        // Only moves the pen. No segment is added, so nothing connects the old point to the new
        // one.
        currentPoint.X = x;
        currentPoint.Y = y;
    }

    public void MoveTo(float x, float y)
    {
        // Two-point run: the current point (X, Y) followed by (x, y).
        var flag = new PointSequence(new float[] { MiterLimit(), PenWidth(), x, y });
        AddSegment(flag);
        currentPoint.X = x;
        currentPoint.Y = y;
    }

    public void AppendPath(IGraphicsContext other)
    {
        GraphicsPath2 otherPath = (GraphicsPath2)other.GetSegments();
        int index = 0;
        // Appends each entry of the other path to this path while index is below hve().
        // currentSegment is not changed, so later segments still go to the sub-path that was open
        // before.
        while (index < otherPath.hve())
        {
            path.hvf(otherPath[index]);
            index++;
        }
    }


    public float PenWidth()
    {
        return currentPoint.Y;
    }

    public float MiterLimit()
    {
        return currentPoint.X;
    }

    public FillMode FillRule()
    {
        switch (path.hvr())
        {
            case System.Drawing.Drawing2D.FillMode.Alternate:
                return FillMode.Alternate;
            case System.Drawing.Drawing2D.FillMode.Winding:
                return FillMode.Winding;
            default:
                // Any fill mode other than Alternate or Winding throws.
                throw new ArgumentOutOfRangeException();
        }
    }

    public void SetFillMode(FillMode value)
    {
        switch (value)
        {
            case FillMode.Alternate:
                path.hvo(System.Drawing.Drawing2D.FillMode.Alternate);
                return;
            case FillMode.Winding:
                path.hvo(System.Drawing.Drawing2D.FillMode.Winding);
                return;
            default:
                throw new ArgumentOutOfRangeException("value");
        }
    }

    public bool IsEmpty()
    {
        return false;
    }

    public bool IsVisible()
    {
        return path.hve() == 0;
    }
}
