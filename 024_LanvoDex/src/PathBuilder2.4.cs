/*
 * Builds a vector path as a group of figures made of line and curve segments, while tracking a
 * current point. Each drawing call appends a segment to the open figure, then moves the current
 * point to that segment's end. The first segment after construction or EndSegment creates a new
 * figure and adds it to the group. EndSegment marks the open figure closed, so the next segment
 * starts another figure.
 */
using LanvoDex.Actions;
using LanvoDex.General.Render.ViewLayer.Entities;
using System;
using System.Drawing;

internal partial class PathBuilder2 : PdfGraphicsContext
{
    /// <summary>
    /// Current point: the start of the next segment, moved to each added segment's end.
    /// </summary>
    private PointF wyb;

    public PathBuilder2()
    {
        this.wyd = new AxisShapeGroup();
    }

    public PathBuilder2(float inX, float inY)
      : this()
    {
        this.wyb = new PointF(inX, inY);
    }

    private PathBuilder2(AxisShapeGroup pathPointList, float inX, float inY)
    {
        this.wyd = pathPointList;
        this.wyb = new PointF(inX, inY);
    }

    /// <summary>
    /// A null open figure means the next segment must start a new figure in the group.
    /// </summary>
    private void AddSegment(ChildElement itemToAdd)
    {
        if (this.wyc == null)
        {
            this.wyc = new PathFigure2();
            this.wyd.igq(this.wyc);
        }
        this.wyc.igq(itemToAdd);
    }

    public object Data()
    {
        return this.wyd;
    }

    public void SetData(object data)
    {
        this.wyd = data as AxisShapeGroup;
    }

    public void LineTo(Matrix2 matrix)
    {
        if (matrix == null)
            return;
        this.wyd.__n5ef6fdf32513aa7cd11f72be(BorderHelper.aoxr(matrix));
    }

    public void EndSegment()
    {
        if (this.wyc == null)
            return;
        this.wyc.IsClosed(true);
        this.wyc = null;
    }

    public PdfGraphicsContext Clone()
    {
        // The clone keeps the current point but has no open figure, so its next segment starts a
        // new figure.
        return new PathBuilder2(this.wyd.ihe(), this.CurrentX(), this.CurrentY());
    }

    public void CurveTo(float x1, float y1, float x2, float y2, float x3, float y3)
    {
        PathSegmentData segmentData = new PathSegmentData();
        segmentData.asgk(new PointF(x1, y1));
        segmentData.asgh(new PointF(x2, y2));
        segmentData.asgl(new PointF(x3, y3));
        // The curve starts at the current point, so consecutive calls join end to start.
        segmentData.asgi(this.wyb);
        CubicBezierSegment itemToAdd = new CubicBezierSegment(segmentData);
        this.AddSegment(itemToAdd);
        this.wyb.X = x3;
        this.wyb.Y = y3;
    }

    public void QuadraticTo(float x2, float y2, float x3, float y3)
    {
        // The current point becomes the first control point, e.g. from (0,0),
        // QuadraticTo(5,5,10,0) uses controls (0,0) and (5,5).
        this.CurveTo(this.CurrentX(), this.CurrentY(), x2, y2, x3, y3);
    }

    public void ShorthandCurveTo(float x1, float y1, float x3, float y3)
    {
        // The end point is reused as the second control point.
        this.CurveTo(x1, y1, x3, y3, x3, y3);
    }

    public void AddRectangle(float x, float y, float width, float height)
    {
        // Three lines run from the current point through (x+width,y), (x+width,y+height) and
        // (x,y+height).
        this.LineToXY(x + width, y);
        this.LineToXY(x + width, y + height);
        this.LineToXY(x, y + height);
    }

    public void MoveTo(float x, float y)
    {
        // Moving does not end the open figure, so later segments still join it.
        this.wyb.X = x;
        this.wyb.Y = y;
    }

    public void LineToXY(float x, float y)
    {
        PointCollection line = new PointCollection(new float[4] { this.CurrentX(), this.CurrentY(), x, y });
        this.AddSegment(line);
        this.wyb.X = x;
        this.wyb.Y = y;
    }

    public void AppendPath(PdfGraphicsContext path)
    {
        // The other path's data must be an AxisShapeGroup; its items join this group and the
        // current point is unchanged.
        AxisShapeGroup items = (AxisShapeGroup) path.Data();
        for (int index = 0; index < items.igp(); ++index)
            this.wyd.igq(items.igo(index));
    }

    public float CurrentY()
    {
        return this.wyb.Y;
    }

    public float CurrentX()
    {
        return this.wyb.X;
    }

    public FillMode FillRule()
    {
        switch (this.wyd.ihc())
        {
            case System.Drawing.Drawing2D.FillMode.Alternate:
                return FillMode.Alternate;
            case System.Drawing.Drawing2D.FillMode.Winding:
                return FillMode.Winding;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    public void SetFillRule(FillMode fillMode)
    {
        switch (fillMode)
        {
            case FillMode.Alternate:
                this.wyd.igz(System.Drawing.Drawing2D.FillMode.Alternate);
                break;
            case FillMode.Winding:
                this.wyd.igz(System.Drawing.Drawing2D.FillMode.Winding);
                break;
            default:
                throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 8));
        }
    }

    public bool IsClosed()
    {
        return false;
    }

    public bool IsEmpty()
    {
        // Empty means the group holds no items, even if the current point was moved.
        return this.wyd.igp() == 0;
    }
}
