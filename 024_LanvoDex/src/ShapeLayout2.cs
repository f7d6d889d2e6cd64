/*
 * Holds the layout state for drawing one shape. That state is its width and height, an extent that
 * sets the scale factors, an origin and a flip flag, plus the evaluator, block, context and
 * palette it was built with. SetExtent must run before ScaleValue or ResolvePoint, because until
 * then both scale factors are 0 and every scaled value rounds to 0. CreateOutline and
 * RenderWithStyle both hand the stored context to the evaluator and the block.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ShapeLayout2 : GraphicsContext
{
    private readonly ColorContext context;
    private readonly ChartBlock block;
    private readonly ColorPalette4 palette;
    private readonly IEvaluator evaluator;

    private PointF origin = PointF.Empty;

    private readonly double height;

    private readonly double width;

    /// <summary>
    /// The offsets hold the extent set by SetExtent, not a position.
    /// </summary>
    private double offsetY;

    private double offsetX;

    private double scaleX;

    private double scaleY;

    private bool isFlipped;

    public ShapeLayout2(double width, double height, IEvaluator evaluator, ChartBlock block, ColorContext context, ColorPalette4 palette)
    {
        this.width = width;
        this.height = height;
        this.evaluator = evaluator;
        this.block = block;
        this.context = context;
        this.palette = palette;
    }

    public double OffsetX
    {
        get
        {
            return this.offsetX;
        }
    }

    public double OffsetY
    {
        get
        {
            return this.offsetY;
        }
    }

    public ColorContext Shape
    {
        get
        {
            return this.context;
        }
    }

    public double Width
    {
        get
        {
            return this.width;
        }
    }

    public double Height
    {
        get
        {
            return this.height;
        }
    }

    public PointF Origin
    {
        get
        {
            return this.origin;
        }
        set
        {
            this.origin = value;
        }
    }

    public ColorPalette4 Palette
    {
        get
        {
            return this.palette;
        }
    }

    public bool IsFlipped
    {
        get
        {
            return this.isFlipped;
        }
        set
        {
            this.isFlipped = value;
        }
    }

    public void SetExtent(double extentX, double extentY)
    {
        // An extent of -1 means the shape's own size. With width 200, extentX -1 gives offsetX 200
        // and scaleX 1, while extentX 400 gives scaleX 0.5. A zero or negative extent sets the
        // scale to 0.
        this.offsetX = (-1.0 != extentX) ? extentX : this.width;
        this.offsetY = (-1.0 != extentY) ? extentY : this.height;
        this.scaleY = (0.0 < this.OffsetY) ? (this.Height / this.OffsetY) : 0.0;
        this.scaleX = (0.0 < this.OffsetX) ? (this.Width / this.OffsetX) : 0.0;
        this.Origin = PointF.Empty;
    }

    public PointF ResolvePoint(AnnotationLink link)
    {
        PointF point = new PointF((float)this.ScaleValue(link.aqir(), true), (float)this.ScaleValue(link.aqis(), false));
        if (link.aqir().alaf() == ""
            || link.aqir().alaf() == ""
            || link.aqir().alaf() == ""
            || link.aqir().alaf() == "")
        {
            // RectangleF.Contains excludes the right and bottom edges, so a point exactly at x =
            // width is kept rather than replaced by Origin.
            var rect = new RectangleF(0, 0, (float)this.width, (float)this.height);
            if (rect.Contains(point))
                point = this.Origin;
        }

        return point;
    }

    public double ScaleValue(ColorStopAnchor anchor, bool horizontal)
    {
        double value = anchor.alaf(this.Palette);
        // Math.Round uses banker's rounding by default, so 2.5 becomes 2. An anchor value of 50
        // with scaleX 0.5 yields 25.
        return Math.Round(value * (horizontal ? this.scaleX : this.scaleY));
    }

    public Pen2 CreateOutline()
    {
        Pen2 pen = this.evaluator.__n5feceb66ffc86f38d952786c(this.Shape);
        // Outset alignment is set only for flipped shapes, and a null pen is returned unchanged.
        if (this.IsFlipped && null != pen)
        {
            pen.yzf(PenAlignment.Outset);
        }

        return pen;
    }

    public Brush2 RenderWithStyle(INodeCollection nodes, ChartPath path)
    {
        // The context's nodes, path and bounds are saved and then replaced: the bounds move to
        // origin (0,0) but keep their size. The block evaluates the modified context, and the
        // finally block restores all three values even if the block throws.
        INodeCollection savedNodes = this.Shape.alas();
        ChartPath savedPath = this.Shape.alaw();
        RectangleF savedBounds = this.Shape.alau();
        Brush2 result;
        try
        {
            this.Shape.alat(nodes);
            this.Shape.alat(path);
            this.Shape.alat(new RectangleF(0, 0, savedBounds.Width, savedBounds.Height));
            result = this.block.__ne629fa6598d732768f7c726b(this.Shape);
        }
        finally
        {
            this.Shape.alat(savedNodes);
            this.Shape.alat(savedPath);
            this.Shape.alat(savedBounds);
        }

        return result;
    }
}
