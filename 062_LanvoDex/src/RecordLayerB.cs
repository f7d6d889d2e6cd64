// Written from its callers (062 RenderObjectFactory.CreatePath for LayerType.GDIPlus; 015 PathElement.Fill, whose path goes into FillPathBatch as the GraphicsPath FillPaths fills): the GDI+ view-layer path, member for member the PS path 062 PathBuilder over a GraphicsPath.
using System.Drawing;
using System.Drawing.Drawing2D;

internal class RecordLayerB : IPath
{
    private GraphicsPath path;
    private PointF currentPoint;

    public RecordLayerB()
    {
        this.path = new GraphicsPath();
    }

    private RecordLayerB(GraphicsPath path, PointF currentPoint)
    {
        this.path = path;
        this.currentPoint = currentPoint;
    }

    // The GraphicsPath itself (FillPathBatch casts it back).
    public object GetPath()
    {
        return this.path;
    }

    public void Transform(AffineMatrix2 matrix)
    {
        if (matrix == null)
        {
            return;
        }
        using (Matrix gdiMatrix = new Matrix(matrix.M11(), matrix.M12(), matrix.M21(), matrix.M22(), matrix.OffsetX(), matrix.OffsetY()))
        {
            this.path.Transform(gdiMatrix);
        }
    }

    public void CloseFigure()
    {
        this.path.CloseFigure();
    }

    public IPath Clone()
    {
        return new RecordLayerB((GraphicsPath)this.path.Clone(), this.currentPoint);
    }

    public IPath Copy()
    {
        return this.Clone();
    }

    public void CurveTo(float x1, float y1, float x2, float y2, float x3, float y3)
    {
        this.path.AddBezier(this.currentPoint, new PointF(x1, y1), new PointF(x2, y2), new PointF(x3, y3));
        this.currentPoint = new PointF(x3, y3);
    }

    // As the PS path: the three further corners from the current point.
    public void AddRectangle(float x, float y, float width, float height)
    {
        this.LineTo(x + width, y);
        this.LineTo(x + width, y + height);
        this.LineTo(x, y + height);
    }

    // A move starts a new figure, so GDI+ draws no line from the last point.
    public void MoveTo(float x, float y)
    {
        this.path.StartFigure();
        this.currentPoint = new PointF(x, y);
    }

    public void StartAt(float x, float y)
    {
        this.MoveTo(x, y);
    }

    public void LineTo(float x, float y)
    {
        PointF point = new PointF(x, y);
        this.path.AddLine(this.currentPoint, point);
        this.currentPoint = point;
    }

    public void AddPath(IPath path)
    {
        this.path.AddPath((GraphicsPath)path.GetPath(), false);
    }

    public float CurrentX
    {
        get
        {
            return this.currentPoint.X;
        }
    }

    public float CurrentY
    {
        get
        {
            return this.currentPoint.Y;
        }
    }

    public LanvoDex.General.Render.ViewLayer.Entities.FillMode FillMode
    {
        get
        {
            return this.path.FillMode == System.Drawing.Drawing2D.FillMode.Winding ? LanvoDex.General.Render.ViewLayer.Entities.FillMode.Winding : LanvoDex.General.Render.ViewLayer.Entities.FillMode.Alternate;
        }
        set
        {
            this.path.FillMode = value == LanvoDex.General.Render.ViewLayer.Entities.FillMode.Winding ? System.Drawing.Drawing2D.FillMode.Winding : System.Drawing.Drawing2D.FillMode.Alternate;
        }
    }

    public void SetFillMode(LanvoDex.General.Render.ViewLayer.Entities.FillMode fillMode)
    {
        this.FillMode = fillMode;
    }

    public bool IsEmpty()
    {
        return this.path.PointCount == 0;
    }

    // The last figure ends with a close.
    public bool IsClosed()
    {
        int count = this.path.PointCount;
        return count > 0 && (this.path.PathTypes[count - 1] & (byte)PathPointType.CloseSubpath) != 0;
    }
}
