/// <summary>
/// Builds a ChartPath from drawing calls and tracks a current point: each segment starts at that
/// point and then moves it to its own end. Segments go into a figure that AddElement creates when
/// needed and registers with the path. ClosePath marks that figure and clears it, so the next
/// segment begins another figure. MoveTo only moves the current point. Clone, AppendFrom and
/// Contents let writers copy, merge or replace the underlying path.
/// </summary>
internal class PathWriter : CanvasPoint
{
    /// <summary>
    /// Starts at (0,0) with the parameterless constructor, and every segment reads it as its start
    /// point.
    /// </summary>
    private System.Drawing.PointF currentPoint;
    /// <summary>
    /// Null means no figure is open, so the next element creates a new one.
    /// </summary>
    private PathFigure2 currentFigure;
    private ChartPath path;
    public PathWriter()
    {
        this.path = new ChartPath();
    }
    public PathWriter(float x, float y) : this()
    {
        this.currentPoint = new System.Drawing.PointF(x, y);
    }
    /// <summary>
    /// Does not chain to the parameterless constructor, so it wraps the given path instead of
    /// allocating a new one, and currentFigure stays null.
    /// </summary>
    private PathWriter(ChartPath path, float x, float y)
    {
        this.path = path;
        this.currentPoint = new System.Drawing.PointF(x, y);
    }
    private void AddElement(ChartElement element)
    {
        if (this.currentFigure == null)
        {
            this.currentFigure = new PathFigure2();
            this.path.__n454f63ac30c8322997ef025e(this.currentFigure);
        }
        this.currentFigure.__n454f63ac30c8322997ef025e(element);
    }
    public object Contents
    {
        get
        {
            return this.path;
        }
        set
        {
            // Uses as, so a value that is not a ChartPath leaves path null and later calls throw
            // NullReferenceException.
            this.path = (value as ChartPath);
        }
    }
    public void SetFillPath(IMatrixTransform transform)
    {
        if (transform == null)
        {
            // A null transform leaves the path unchanged.
            return;
        }
        this.path.izx(PdfGraphicsConverter.ConvertTextStyle(transform));
    }
    public void ClosePath()
    {
        if (this.currentFigure != null)
        {
            this.currentFigure.olh(true);
            // Clearing the field makes the next segment open a new figure rather than extend the
            // closed one.
            this.currentFigure = null;
        }
    }
    public CanvasPoint Clone()
    {
        // The clone keeps the current point but has no open figure, so its first segment starts a
        // new figure.
        return new PathWriter(this.path.jab(), this.CurrentX, this.CurrentY);
    }
    public void CurveTo(float x1, float y1, float x2, float y2, float x3, float y3)
    {
        BezierCurve2 curve = new BezierCurve2();
        curve.aszx(new System.Drawing.PointF(x1, y1));
        curve.aszy(new System.Drawing.PointF(x2, y2));
        curve.aszw(new System.Drawing.PointF(x3, y3));
        // The start point is the current point, read before it moves to (x3, y3) below.
        curve.aszv(this.currentPoint);
        BezierCommand command = new BezierCommand(curve);
        this.AddElement(command);
        this.currentPoint.X = x3;
        this.currentPoint.Y = y3;
    }
    public void CurveTo(float x2, float y2, float x3, float y3)
    {
        // Uses the current point as the first control point.
        this.CurveTo(this.CurrentX, this.CurrentY, x2, y2, x3, y3);
    }
    public void VCurveTo(float x1, float y1, float x3, float y3)
    {
        // Repeats the end point as the second control point; for example, VCurveTo(1, 2, 5, 6)
        // gives controls (1,2) and (5,6), ending at (5,6).
        this.CurveTo(x1, y1, x3, y3, x3, y3);
    }
    public void AppendRectangle(float x, float y, float width, float height)
    {
        // Draws three sides from the current point without moving to (x, y) or closing; for x=0,
        // y=0, width=10, height=5 the lines end at (10,0), (10,5) and (0,5).
        this.LineTo(x + width, y);
        this.LineTo(x + width, y + height);
        this.LineTo(x, y + height);
    }
    public void MoveTo(float x, float y)
    {
        this.currentPoint.X = x;
        this.currentPoint.Y = y;
    }
    public void LineTo(float x, float y)
    {
        // The four values are start x, start y, end x and end y.
        PathElement line = new PathElement(new float[]
        {
            this.CurrentX,
            this.CurrentY,
            x,
            y
        });
        this.AddElement(line);
        this.currentPoint.X = x;
        this.currentPoint.Y = y;
    }
    public void AppendFrom(CanvasPoint other)
    {
        // A direct cast, so Contents that is not a ChartPath throws InvalidCastException.
        ChartPath source = (ChartPath)other.Contents;
        for (int i = 0; i < source.izn(); i++)
        {
            // Items go straight into this path, not into currentFigure, and the current point does
            // not move.
            this.path.__n454f63ac30c8322997ef025e(source.izm(i));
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
    public LanvoDex.General.Render.ViewLayer.Entities.FillMode FillMode
    {
        get
        {
            switch (this.path.izz())
            {
            case System.Drawing.Drawing2D.FillMode.Alternate:
                return LanvoDex.General.Render.ViewLayer.Entities.FillMode.Alternate;
            case System.Drawing.Drawing2D.FillMode.Winding:
                return LanvoDex.General.Render.ViewLayer.Entities.FillMode.Winding;
            default:
                // Any other mode throws ArgumentOutOfRangeException.
                throw new System.ArgumentOutOfRangeException();
            }
        }
        set
        {
            switch (value)
            {
            case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Alternate:
                this.path.izx(System.Drawing.Drawing2D.FillMode.Alternate);
                return;
            case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Winding:
                this.path.izx(System.Drawing.Drawing2D.FillMode.Winding);
                return;
            default:
                throw new System.ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("2DMVWNV", 4));
            }
        }
    }
    public bool IsClosed()
    {
        // Always false, whether or not ClosePath has run.
        return false;
    }
    public bool IsEmpty()
    {
        // Counts at path level, so a writer that has only called MoveTo is still empty.
        return this.path.izn() == 0;
    }
}
