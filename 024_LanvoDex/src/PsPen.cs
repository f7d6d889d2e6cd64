/*
 * Builds a path inside a LineShape from move, line and Bézier calls. It tracks a current point
 * from which each drawing call starts and which then moves to that call's end. Segments go into
 * the open PdfPath2 figure, which is created on the first segment after construction or after
 * CloseFigure. CloseFigure marks the figure closed so that later segments start a new one, while
 * MoveTo only moves the point. PaintSettings and its subclass PsImageLayer hold flags and a
 * default colour space fixed at construction.
 */
using System.Drawing;
using LanvoDex.General.Render.ViewLayer;
using LanvoDex.General.Render.ViewLayer.Entities;
using LanvoDex.General.Render.ViewLayer.IndependentLayer;
using LanvoDex.Utilities;

internal class PsPen : RenderPath
{
    private PointF current;
    private LineShape shape;

    public PsPen()
    {
        shape = new LineShape();
    }

    public PsPen(float x, float y)
        : this()
    {
        current.X = x;
        current.Y = y;
    }

    #region implementation
    /// <summary>
    /// Used by Duplicate: it takes an already cloned shape and leaves figure null, so the
    /// duplicate's next segment opens a new figure.
    /// </summary>
    private PsPen(LineShape secendMember, float x, float y)
    {
        shape = secendMember;
        current = new PointF(x, y);
    }

    private PdfPath2 figure;

    private void AddSegment(TreeNode node)
    {
        // The figure is added to the shape as soon as it is created, so the shape already holds it
        // while segments are still being added.
        if (figure == null)
        {
            figure = new PdfPath2();
            shape.Add(figure);
        }
        figure.Add(node);
    }
    #endregion

    #region RenderPath Members
    public object Path
    {
        get
        {
            return shape;
        }
        set
        {
            shape = value as LineShape;
        }
    }

    public void AddPath(IMatrix matrix)
    {
        // A null matrix leaves the shape unchanged; otherwise the converted matrix is applied to
        // the whole shape.
        if (matrix == null)
        {
            return;
        }
        shape.Apply(GraphicsConverter.ToLayoutParameters(matrix));
    }

    public void CloseFigure()
    {
        Trace("CloseFigure");
        if (figure != null)
        {
            figure.SetClosed(true);
            figure = null;
        }
    }

    public RenderPath Duplicate()
    {
        return new PsPen(shape.Clone(), CurrentX, CurrentY);
    }

    public void CubicTo(float consolidateX, float consolidateY, float controlXLTR, float controlYLTR, float controlXRTL, float controlYRTL)
    {
        Trace("BezierTo");
        // Arguments are the first control, the second control and then the end point; the start is
        // the current point.
        BezierSegment2 segment = default(BezierSegment2);
        segment.FirstControl = new System.Drawing.PointF(consolidateX, consolidateY);
        segment.SecondControl = new System.Drawing.PointF(controlXLTR, controlYLTR);
        segment.EndPoint = new System.Drawing.PointF(controlXRTL, controlYRTL);
        segment.StartPoint = current;
        BezierSegment bezier = new BezierSegment(segment);
        this.AddSegment(bezier);

        current.X = controlXRTL;
        current.Y = controlYRTL;
    }

    public void QuadraticTo(float controlXLTR, float controlYLTR, float controlXRTL, float controlYRTL)
    {
        // Passes the current point as the first control, so that control sits on the curve's
        // start, and the quadratic control becomes the second control.
        CubicTo(CurrentX, CurrentY, controlXLTR, controlYLTR, controlXRTL, controlYRTL);
    }

    public void DrawRectangleEdges2(float controlX, float controlY, float x, float y)
    {
        // The second control and the end point are both (x, y).
        CubicTo(controlX, controlY, x, y, x, y);
    }

    public void DrawRectangleEdges(float x, float y, float sizeX, float sizeY)
    {
        // Draws lines from the current point to the three corners other than (x, y); with x 0, y 0
        // and size 10 by 5, the lines reach (10,0), (10,5) and (0,5).
        LineTo(x + sizeX, y);
        LineTo(x + sizeX, y + sizeY);
        LineTo(x, y + sizeY);
    }

    public void MoveTo(float x, float y)
    {
        Trace("MoveTo");
        current.X = x;
        current.Y = y;
    }

    public void LineTo(float x, float y)
    {
        Trace("LineTo" + x + "," + y + ")");
        // Stores the segment as four floats: start x, start y, end x, end y.
        PointPath line = new PointPath(new float[] { CurrentX, CurrentY, x, y });
        this.AddSegment(line);
        current.X = x;
        current.Y = y;
    }

    public void AppendPath(RenderPath commands)
    {
        // The cast throws if the other path's Path is not a LineShape. Its segments go straight
        // into this shape rather than the open figure, and the current point stays where it was.
        LineShape source = (LineShape)commands.Path;
        for (int i = 0; i < source.GetSegmentCount(); i++)
        {
            shape.Add(source.GetSegment(i));
        }
    }

    public float CurrentY
    {
        get
        {
            return current.Y;
        }
    }

    public float CurrentX
    {
        get
        {
            return current.X;
        }
    }

    public FillMode FillMode
    {
        get
        {
            // Maps the GDI+ fill mode to the render layer's FillMode; any other value throws.
            switch (shape.GetFillMode())
            {
                case System.Drawing.Drawing2D.FillMode.Alternate:
                    return FillMode.Alternate;
                case System.Drawing.Drawing2D.FillMode.Winding:
                    return FillMode.Winding;
                default:
                    throw new System.ArgumentOutOfRangeException();
            }
        }
        set
        {
            switch (value)
            {
                case FillMode.Winding:
                    shape.Apply(System.Drawing.Drawing2D.FillMode.Winding);
                    break;
                case FillMode.Alternate:
                    shape.Apply(System.Drawing.Drawing2D.FillMode.Alternate);
                    break;
                default:
                    throw new System.ArgumentOutOfRangeException("value");
            }
        }
    }

    public bool IsClosed()
    {
        // Reports false regardless of whether any figure was closed.
        return false;
    }

    public bool IsEmpty()
    {
        return shape.GetSegmentCount() == 0;
    }

    private static void Trace(string message)
    {
    }
    #endregion
}

internal class PaintSettings : IColorResource
{
    private IRenderTarget target;
    private bool findCanvas;
    private bool hideWidgets;
    private IColorSpace defaultColorSpace;

    public PaintSettings(IRenderTarget ref_, bool findCanvas, bool hideWidgets, IColorSpace defaultColorSpace)
    {
        target = ref_;
        this.hideWidgets = hideWidgets;
        this.findCanvas = findCanvas;
        this.defaultColorSpace = defaultColorSpace;
    }
    #region IColorResource Members
    public bool IsTransparent
    {
        get
        {
            // Reports the findCanvas flag passed to the constructor.
            return findCanvas;
        }
    }

    public bool HideWidgets
    {
        get
        {
            return hideWidgets;
        }
    }

    public IColorSpace ColorSpace
    {
        get
        {
            return defaultColorSpace;
        }
    }
    #endregion
}

internal class PsImageLayer : PaintSettings
{
    public PsImageLayer(IRenderTarget ref_, bool findCanvas, bool hideWidgets, IColorSpace defaultColorSpace) :
        base(ref_, findCanvas, hideWidgets, defaultColorSpace)
    { }
}
