/*
 * Draws a mirrored reflection of a shape layout. Apply works on a clone and proceeds only for
 * bottom alignments. BuildReflectionMatrix scales that clone into points, and CreateReflection
 * rasterizes the lower Size fraction of it through RenderFadedImage into one faded image element.
 * A fresh transform then maps the image back to the input units, mirrors it about the bounds
 * center and moves it down. In the Fine effects mode, a nonzero Distance adds a render-command
 * offset.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects;
using LanvoDex.General.Paper.Drawing.Rendering.Ps;

// CT_ReflectionEffect (Reflection)
internal class ReflectionEffect : DmlShapeEffect
{
    #region Constructors

    internal ReflectionEffect(IDmlWorkerContext context)
        : this(context, PsUnits.Emu)
    {
    }

    /// <summary>
    /// Sets the defaults: Bottom alignment, zero start position and tint, and 100000 for both
    /// alphas, the end position and the size. Distance and Spacing stay 0, so by default Apply
    /// skips the render-command offset.
    /// </summary>
    internal ReflectionEffect(IDmlWorkerContext context, PsUnits units)
        : base(context, units)
    {
        horizontalOffset = new ActionChain();
        alignment = DmlRectangleAlignment.Bottom;
        verticalOffset = new ActionChain();
        scale = new ActionChain();

        startAlpha = new ActionNode(100000d);
        endAlpha = new ActionNode(100000d);
        rotateWithShape = true;

        startPosition = new ActionNode(0d);
        endPosition = new ActionNode(100000d);
        size = new ActionNode(100000d);
        tint = new ActionNode(0d);

        blur = new ActionChain(5.4e+06);
    }

    #endregion

    #region DmlShapeEffect members

    public override GraphicsState Apply(GraphicsState layout)
    {
        // Any other alignment returns the input layout unchanged, with no reflection.
        if (Alignment != DmlRectangleAlignment.Bottom
            && Alignment != DmlRectangleAlignment.BottomLeft
            && Alignment != DmlRectangleAlignment.BottomRight)
        {
            return layout;
        }

        // The clone is needed because BuildReflectionMatrix and RenderFadedImage append to
        // layout.Transform, which would otherwise change the caller's layout.
        GraphicsState result = BuildReflectionMatrix((GraphicsState)layout.Clone(), PsUnits.Emu);

        if (RenderContext.EffectSettings.Mode != DmlEffectsRenderingModeCore.Fine || AngleHelper.IsZero(Distance))
        {
            return result;
        }

        PsRenderCommand command = new PsRenderCommand(RenderContext);
        // Distance is truncated to a whole EMU count before it is converted to points.
        command.SetOffset(AngleConversion.EmuToPoints((int)Distance));
        result = command.Execute(result);

        return result;
    }

    /// <summary>
    /// Creates the mirrored copy of the <paramref name="layout"/> placed below its bounds.
    /// </summary>
    /// <param name="layout">The layout to execute the effect upon.</param>
    /// <param name="units">The units the effect are specified with.</param>
    /// <returns>The reflected layout.</returns>
    public GraphicsState BuildReflectionMatrix(GraphicsState layout, PsUnits units)
    {
        BoundsCalculator calculator = new BoundsCalculator();
        // These bounds are taken before the layout is scaled, so the center and offset below are
        // in the input units.
        RectangleF bounds = calculator.GetBounds(layout);

        // Casting to double before dividing keeps the ratio of the two enum values from being
        // truncated by integer division.
        float unitScale = (float)((double)(int)PsUnits.Pt / (int)units);

        if (layout.Transform == null)
        {
            layout.Transform = new AxisTransform();
        }

        layout.Transform.Scale(unitScale, unitScale, MatrixOrder.Append);

        GraphicsState result = CreateReflection(layout);
        // The reflection gets a new transform instead of the layout's one. Its first step,
        // 1/unitScale, undoes the scale to points, so the appended steps act in input units.
        result.Transform = new AxisTransform();
        result.Transform.Scale(1f / unitScale, 1f / unitScale);

        PointF center = new PointF(bounds.Left + bounds.Width / 2f, bounds.Top + bounds.Height / 2f);
        result.Transform.Translate(-center.X, -center.Y, MatrixOrder.Append);
        // Translating, flipping and translating back mirrors the image about the horizontal center
        // line; with center y 50, a point at y 30 goes to -20, then 20, then 70.
        result.Transform.Scale(1f, -1f, MatrixOrder.Append);
        result.Transform.Translate(center.X, center.Y, MatrixOrder.Append);

        // With bounds height 100, Size.Value 0.5 and Spacing 10, the mirrored image moves down by
        // 60.
        float offset = bounds.Height * (float)Size.Value + (float)Spacing;
        result.Transform.Translate(0f, offset, MatrixOrder.Append);

        return result;
    }

    private GraphicsState CreateReflection(GraphicsState layout)
    {
        RectangleF bounds = GetBoundsCalculator().GetBounds(layout);

        // Only the bottom part is kept: with height 100 and Size.Value 0.3, cut is 70 and the
        // visible strip spans y+70 to y+100.
        float cut = bounds.Height * (float)(1d - Size.Value);
        RectangleF visible = new RectangleF(bounds.X, bounds.Y + cut, bounds.Width, bounds.Height - cut);

        byte[] image = RenderFadedImage(visible, layout, ImageFadeDirection.Vertical);
        ImageInfo info = ImageDecoder.Decode(image);
        SizeF imageSize = new SizeF(info.Width, info.Height);

        GraphicsState result = new GraphicsState();
        // The image is placed at the top-left of the full bounds and sized by its decoded pixel
        // dimensions.
        result.Add(new ImageElement(new PointF(bounds.X, bounds.Y), imageSize, image));

        return result;
    }

    private byte[] RenderFadedImage(RectangleF area, GraphicsState layout, ImageFadeDirection direction)
    {
        int width = AngleConversion.Round(area.Width);
        int height = AngleConversion.Round(area.Height);

        if (layout.Transform == null)
        {
            layout.Transform = new AxisTransform();
        }

        // Moving the area's top-left to the origin makes the bitmap, sized by the rounded area
        // width and height, capture just that strip.
        layout.Transform.Translate(-area.X, -area.Y, MatrixOrder.Append);

        using (ByteReader bitmap = new ByteReader(width, height))
        {
            using (RasterCanvas canvas = new RasterCanvas(bitmap))
            {
                StateRenderer renderer = new StateRenderer();
                renderer.Render(layout, canvas.Device);
            }

            // The canvas is disposed first, so the fader works on the finished bitmap.
            AlphaFader fader = new AlphaFader(bitmap);
            // The positions are scaled by 255, so 0.5 becomes 127 after truncation, and are passed
            // end first, then start.
            fader.Fade((int)(EndPosition.Value * 255d), (int)(StartPosition.Value * 255d), direction);

            return fader.ToArray();
        }
    }

    public override bool SupportsTransparency => true;

    public override DmlShapeEffectType EffectType => DmlShapeEffectType.Reflection;

    #endregion

    #region Parameters

    /// <summary>
    /// Apply produces a reflection only for Bottom, BottomLeft and BottomRight.
    /// </summary>
    internal DmlRectangleAlignment Alignment
    {
        get
        {
            return alignment;
        }
        set { alignment = value; }
    }
    private DmlRectangleAlignment alignment;

    /// <summary>
    /// Used only in the Fine effects mode, and only when it is not zero.
    /// </summary>
    internal double Distance
    {
        get
        {
            return distance;
        }
        set { distance = value; }
    }
    private double distance;

    internal ActionChain HorizontalOffset
    {
        get
        {
            return horizontalOffset;
        }
        set { horizontalOffset = value; }
    }
    private ActionChain horizontalOffset;

    internal double Spacing
    {
        get
        {
            return spacing;
        }
        set { spacing = value; }
    }
    private double spacing;

    internal ActionChain VerticalOffset
    {
        get
        {
            return verticalOffset;
        }
        set { verticalOffset = value; }
    }
    private ActionChain verticalOffset;

    internal ActionChain Scale
    {
        get
        {
            return scale;
        }
        set { scale = value; }
    }
    private ActionChain scale;

    /// <summary>
    /// stA - start alpha
    /// </summary>
    internal ActionNode StartAlpha
    {
        get
        {
            return startAlpha;
        }
        set { startAlpha = value; }
    }
    private ActionNode startAlpha;

    internal ActionNode EndAlpha
    {
        get
        {
            return endAlpha;
        }

        set
        {
            endAlpha = value;
        }
    }
    private ActionNode endAlpha;

    internal bool RotateWithShape
    {
        get
        {
            return rotateWithShape;
        }
        set
        {
            rotateWithShape = value;
        }
    }
    private bool rotateWithShape;

    /// <summary>
    /// StartPosition and EndPosition are scaled to 0–255 fade levels in RenderFadedImage.
    /// </summary>
    internal ActionNode StartPosition
    {
        get
        {
            return startPosition;
        }
        set { startPosition = value; }
    }
    private ActionNode startPosition;

    internal ActionNode EndPosition
    {
        get
        {
            return endPosition;
        }
        set { endPosition = value; }
    }
    private ActionNode endPosition;

    /// <summary>
    /// Gives the fraction of the bounds height that is reflected, and also the multiplier of that
    /// height in the downward offset.
    /// </summary>
    internal ActionNode Size
    {
        get
        {
            return size;
        }
        set { size = value; }
    }
    private ActionNode size;

    internal ActionNode Tint
    {
        get
        {
            return tint;
        }

        set { tint = value; }
    }
    private ActionNode tint;

    internal ActionChain Blur
    {
        get
        {
            return blur;
        }
        set { blur = value; }
    }
    private ActionChain blur;

    #endregion
}
