/*
 * Turns layout positions into points by scaling them with the ratio of a fixed image size to a
 * changeable current size. SetSize must run first, because the scales stay zero until it sets
 * them. Pens come from the visitor and brushes from the brush builder. Render hands the builder
 * the shared shape context with its filter, path and bounds swapped in for that one call only.
 */
using System;
using System.Drawing;

using LanvoDex.Actions;

internal class ShapeCanvas : Canvas5
{
    #region private fields

    /// <summary>
    /// Shared with the brush builder; Render changes it only while one build runs.
    /// </summary>
    private readonly Context shapeInfo;
    private readonly BaseBrush brush;
    private readonly Canvas3 renderContext;
    private readonly IVisitor visitor;
    private readonly double height;
    private readonly double width;
    private PointF location = PointF.Empty;
    private double currentHeight;
    private double currentWidth;
    private double widthScale;
    private double heightScale;
    private bool visible;
  

    #endregion

    #region constructors

    public ShapeCanvas(double imageWidth, double imageHeight, IVisitor canvas, BaseBrush
           canvasDrawing, Context shape, Canvas3 context)
    {
        width = imageWidth;
        height = imageHeight;
        visitor = canvas;
        brush = canvasDrawing;
        shapeInfo = shape;
        renderContext = context;
    }

    #endregion

    #region properties
    public double CurrentWidth()
    {
        return currentWidth;
    }

    public double CurrentHeight()
    {
        return currentHeight;
    }

    public Context ShapeInfo()
    {
        return shapeInfo;
    }
    #endregion
    #region methods

    /// <summary>
    /// Passing -1 for either argument uses the image size, which gives a scale of 1. Example: image
    /// width 200 and x = 100 give widthScale 2. Each call resets the location to empty.
    /// </summary>
    public void SetSize(double x, double y)
    {
        if(x!=-1)
        currentWidth = x;
        else
        {
            currentWidth = width;
        }
        if (y!=-1)
        currentHeight = y;
        else
        {
            currentHeight = height;
        }

        // A current size of zero or less sets the scale to 0, so every scaled coordinate becomes 0
        // instead of dividing by zero.
        if (CurrentHeight() > 0)
        {
            heightScale = Height() / CurrentHeight();
        }
        else
        {
            heightScale = 0;
        }
        if (CurrentWidth() > 0)
        {
            widthScale = Width() / CurrentWidth();
        }
        else
        {
            widthScale = 0;
        }
        SetLocation(PointF.Empty);
    }

    /// <summary>
    /// Scales both axes. If the horizontal unit name matches the decoded name and the scaled point
    /// lies inside the image rectangle, the stored location is returned in its place.
    /// </summary>
    public PointF ComputeLocation(LayoutPosition point)
    {
        int key = 1;
        PointF p = new PointF((float)ScaleCoordinate(point.Horizontal(), true),
            (float)ScaleCoordinate(point.Vertical(), false));

        if (point.Horizontal().UnitName() == PdfNamedAction.DecodeString("", key)
            || point.Horizontal().UnitName() == PdfNamedAction.DecodeString("", key)
            || point.Horizontal().UnitName() == PdfNamedAction.DecodeString("", key)
            || point.Horizontal().UnitName() == PdfNamedAction.DecodeString("", key))
        {
            if (new RectangleF(0, 0, (float)width, (float)height).Contains(p))
                p = Location();
        }
        return p;
    }

    /// <summary>
    /// Evaluates the dimension against the render context and multiplies by widthScale when wUsed
    /// is true, otherwise heightScale. It then rounds half to even: 10.25 with widthScale 2 gives
    /// 20.5, which rounds to 20.
    /// </summary>
    public double ScaleCoordinate(DocumentScale dimension, bool wUsed)
    {
        return Math.Round(dimension.Evaluate(RenderContext())*((!wUsed) ? heightScale : widthScale));
    }

    public PenDefinition CreatePen()
    {
        PenDefinition pen = visitor.Visit(ShapeInfo());

        // A null pen from the visitor is returned unchanged, with no alignment set.
        if(IsVisible() && pen!=null)
            pen.SetAlignment(System.Drawing.Drawing2D.PenAlignment.Outset);
        return pen;
    }


    #endregion
    #region Canvas5 members
    /// <summary>
    /// The explicit interface members forward to the public ones.
    /// </summary>
    PenDefinition Canvas5.CreatePen()
    {
        return this.CreatePen();
    }

    public double Width()
    {
        return width;
    }

    double Canvas5.Width()
    {
        return this.Width();
    }

    public double Height()
    {
        return height;
    }

    double Canvas5.Height()
    {
        return this.Height();
    }

    public PointF Location()
    {
        return location;
    }

    PointF Canvas5.Location()
    {
        return this.Location();
    }

    public void SetLocation(PointF value)
    {
        location = value;
    }

    public Canvas3 RenderContext()
    {
        return renderContext;
    }

    public bool IsVisible()
    {
        return visible;
    }

    public void SetVisible(bool value)
    {
        visible = value;
    }

    /// <summary>
    /// The old filter, path and bounds are saved so the finally block restores them even if Build
    /// throws.
    /// </summary>
    public BrushBase Render(IFilter _renderType, PdfPath2 _measurement)
    {
        IFilter previousRenderType = ShapeInfo().Filter();
        PdfPath2 previousMeasurement = ShapeInfo().Path();
        RectangleF previousBounds = ShapeInfo().Bounds();

        try
        {
            ShapeInfo().SetFilter(_renderType);
            ShapeInfo().SetPath(_measurement);
            // Moves the bounds to the origin and keeps their size, so the brush is built in local
            // coordinates.
            ShapeInfo().SetBounds(new RectangleF(0, 0, previousBounds.Width, previousBounds.Height));
            return brush.Build(ShapeInfo());
        }
        finally
        {
            ShapeInfo().SetFilter(previousRenderType);
            ShapeInfo().SetPath(previousMeasurement);
            ShapeInfo().SetBounds(previousBounds);
        }
    }
    #endregion
}
