/*
 * Builds a PathGeometry2 from drawing commands while tracking a current point. Each line or curve
 * starts at the current point and moves it to its own end. Elements go into a figure that is
 * created lazily on the first element and added to the geometry at once; CloseFigure marks it
 * closed and drops it, so the next element opens a new figure. MoveTo only moves the current point
 * and never opens or ends a figure.
 */
using System;
using System.Drawing;
using LanvoDex.General.Render.ViewLayer.Entities;

internal partial class PathBuilder : IPath
{
    private PointF currentPoint;
    /// <summary>
    /// Null means the next element opens a new figure.
    /// </summary>
    private PathFigure2 currentFigure;
    private PathGeometry2 geometry;
    public PathBuilder()
    {
        this.geometry = new PathGeometry2();
    }
    public PathBuilder(float x, float y) : this()
    {
        this.currentPoint = new PointF(x, y);
    }
    /// <summary>
    /// Used by Clone; it does not chain to the parameterless constructor, so the given geometry is
    /// kept, and with no open figure the next element starts a new one.
    /// </summary>
    private PathBuilder(PathGeometry2 geometry, float x, float y)
    {
        this.geometry = geometry;
        this.currentPoint = new PointF(x, y);
    }
    private void AddElement(PathElement2 element)
    {
        if (this.currentFigure == null)
        {
            this.currentFigure = new PathFigure2();
            this.geometry.Add3(this.currentFigure);
        }
        this.currentFigure.Add3(element);
    }
    public object GetPath()
    {
        return this.geometry;
    }
    public void SetPath(object path)
    {
        this.geometry = (path as PathGeometry2);
    }
    public void Transform(AffineMatrix2 matrix)
    {
        if (matrix == null)
        {
            // A null matrix leaves the geometry as it is.
            return;
        }
        this.geometry.AssignOwner(RenderConverter.ToFontInfo(matrix));
    }
    public void CloseFigure()
    {
        // Without an open figure this does nothing.
        if (this.currentFigure != null)
        {
            this.currentFigure.IsClosed = true;
            this.currentFigure = null;
        }
    }
    public IPath Clone()
    {
        // The geometry is duplicated and the current point carried over.
        return new PathBuilder(this.geometry.Duplicate(), this.CurrentX, this.CurrentY);
    }
    public IPath Copy()
    {
        return this.Clone();
    }
    public void CurveTo(float x1, float y1, float x2, float y2, float x3, float y3)
    {
        CubicBezier curve = default(CubicBezier);
        curve.FirstControl = new PointF(x1, y1);
        curve.SecondControl = new PointF(x2, y2);
        curve.EndPoint = new PointF(x3, y3);
        // The curve starts at the current point, which then moves to the end point.
        curve.StartPoint = this.currentPoint;
        QuadElement bezier = new QuadElement(curve.StartPoint, curve.FirstControl, curve.SecondControl, curve.EndPoint);
        this.AddElement(bezier);
        this.currentPoint.X = x3;
        this.currentPoint.Y = y3;
    }
    public void QuadraticTo(float x2, float y2, float x3, float y3)
    {
        // The current point is passed as the first control point, so the quadratic is stored as a
        // cubic whose first control equals its start: from (0,0), QuadraticTo(5,5,10,0) gives
        // controls (0,0) and (5,5).
        this.CurveTo(this.CurrentX, this.CurrentY, x2, y2, x3, y3);
    }
    public void SmoothCurveTo(float x1, float y1, float x3, float y3)
    {
        // The second control point is set equal to the end point.
        this.CurveTo(x1, y1, x3, y3, x3, y3);
    }
    public void AddRectangle(float x, float y, float width, float height)
    {
        // Lines run from the current point, so only three edges are added and no figure is closed:
        // from (0,0) with x 0, y 0, width 10, height 5 they go to (10,0), (10,5) and (0,5).
        this.LineTo(x + width, y);
        this.LineTo(x + width, y + height);
        this.LineTo(x, y + height);
    }
    public void MoveTo(float x, float y)
    {
        // If a figure is open, the next element continues it from this new point.
        this.currentPoint.X = x;
        this.currentPoint.Y = y;
    }
    public void StartAt(float x, float y)
    {
        this.MoveTo(x, y);
    }
    public void LineTo(float x, float y)
    {
        // The polyline holds the start point then the end point, as four coordinates.
        Polyline line = new Polyline(new float[]{this.CurrentX, this.CurrentY, x, y});
        this.AddElement(line);
        this.currentPoint.X = x;
        this.currentPoint.Y = y;
    }
    public void AddPath(IPath path)
    {
        // The other path's figures are appended to this geometry; the open figure and the current
        // point stay as they were. A path whose GetPath is not a PathGeometry2 makes the cast
        // throw.
        PathGeometry2 other = (PathGeometry2)path.GetPath();
        for (int i = 0; i < other.GetCount(); i++)
        {
            this.geometry.Add3(other.GetItem(i));
        }
    }
    public float CurrentY
    {
        get
        {
            return this.currentPoint.Y;
        }
    }
    public float CurrentX
    {
        get
        {
            return this.currentPoint.X;
        }
    }
    public FillMode FillMode
    {
        get
        {
            // Maps the System.Drawing fill mode to the library's own enum; any other value throws.
            switch (this.geometry.FillMode())
            {
                case System.Drawing.Drawing2D.FillMode.Alternate:
                {
                    FillMode result = FillMode.Alternate;
                    return result;
                }
                case System.Drawing.Drawing2D.FillMode.Winding:
                {
                    FillMode result = FillMode.Winding;
                    return result;
                }
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        set
        {
            switch (value)
            {
                case FillMode.Alternate:
                    this.geometry.FillMode(System.Drawing.Drawing2D.FillMode.Alternate);
                    break;
                case FillMode.Winding:
                    this.geometry.FillMode(System.Drawing.Drawing2D.FillMode.Winding);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("fillMode");
            }
        }
    }
    public void SetFillMode(FillMode fillMode)
    {
        this.FillMode = fillMode;
    }
    public bool IsClosed()
    {
        // Returns false whatever the figures hold.
        return false;
    }
    public bool IsEmpty()
    {
        // Counts figures, so a builder that has only had MoveTo calls is still empty.
        return this.geometry.GetCount() == 0;
    }
}
