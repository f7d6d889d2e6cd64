/*
 * Keeps one active fill mode for a style (gradient, hatch, texture or image) and hands out GDI+
 * brushes or paints areas for it. The Set methods record the mode in kind and build the matching
 * brush or gradient description. Every Create method then switches on kind to choose a brush, so
 * kind only changes through those Set calls. Hatch, image and texture brushes are cached and
 * returned as the same instance on each call, while other brushes are made per call. PaintGradient
 * relies on that split to dispose only the per-call ones.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

// Represents a fill of a shape.
internal class BrushBuilder2
{
    private GradientFill2 gradient;
    /// <summary>
    /// Selects which of the fields below the Create and Paint methods read; only the Set methods
    /// change it, and fields for other kinds keep their earlier values.
    /// </summary>
    private BrushKind kind;
    /// <summary>
    /// Created in the constructor and used by SetTexture to build the path texture brush.
    /// </summary>
    private ImageFill imageFill;
    /// <summary>
    /// This and the two texture brushes below are cached and returned as-is by the Create methods,
    /// so callers must not dispose them; PaintGradient compares against all three before disposing.
    /// </summary>
    private HatchBrush hatchBrush;
    private TextureBrush pathTexture;
    private TextureBrush imageTexture;
    /// <summary>
    /// Created on first use by PathBrushes.
    /// </summary>
    private GradientBrushBuilder pathGradient;
    /// <summary>
    /// Style given to the constructor; CreateGradientPathBrush reads the outline from its element.
    /// </summary>
    private ElementStyle2 owner;
    /// <summary>
    /// Read through Context by the gradient case of CreateGradientPathBrush.
    /// </summary>
    private GradientFill context;

    public BrushBuilder2(ElementStyle2 style)
    {
        owner = style;
        imageFill = new ImageFill();
    }
    
    #region method
    /**
    * Gets the image fill used for drawing the picture backgrounds.
    * 
    * @return The image fill, if none, it's created.
    */
    internal ImageFill Textures()
    {
        // Lazy creation keeps this getter from returning null.
        if (imageFill == null)
        {
            imageFill = new ImageFill();
        }
        return imageFill;
    }
    /**
     * Gets the gradient brush builder used for paths.
     * 
     * @return The builder, if none, it's created.
     */
    internal GradientBrushBuilder PathBrushes()
    {
        // Built on the first call, so every gradient call of CreatePathBrush shares one builder.
        if (pathGradient == null)
        {
            pathGradient = new GradientBrushBuilder();
        }
        return pathGradient;
    }

    /**
     * Gets the style that owns this fill.
     * @return Owning style
     */
    internal object Owner()
    {
        return owner;
    }
    /**
     * Gets the gradient fill context of this fill.
     *
     * @return The gradient fill context.
     */
    internal GradientFill Context()
    {
        return context;
    }
    /// <summary>
    /// Sets the gradient fill of the shape.
    /// </summary>
    internal void SetGradient(Color startColor, Color endColor, GradientKind gradientKind, BlendDirection direction, ColorBlend blend)
    {
        // Switches the mode to gradient; any earlier hatch or texture brushes stay in their fields
        // but are no longer returned.
        kind = BrushKind.Gradient;
        this.gradient = new GradientFill2(startColor, endColor, gradientKind, direction, blend);
    }
    /// <summary>
    /// Sets the gradient fill of the shape.
    /// </summary>
    internal void SetGradient(Color startColor, Color endColor, int gradientType, float angle, float focus, ColorBlend blend)
    {
        kind = BrushKind.Gradient;
        // This overload takes the gradient type as an integer plus an angle and focus, where the
        // other takes a kind and a blend direction; PaintGradient's corner split reads only Kind
        // and Mode from the result.
        this.gradient = new GradientFill2(startColor, endColor, gradientType, angle, focus, blend);
    }
    /// <summary>
    /// Sets the hatched fill of the shape.
    /// </summary>
    internal void SetHatch(Color foreColor, Color backColor, HatchStyle style)
    {
        {
            this.kind = BrushKind.Hatch;
            // Built once here; the Create methods return this same instance until the next
            // SetHatch call.
            this.hatchBrush = new HatchBrush(style, foreColor, backColor);
        }
    }
    /// <summary>
    /// Sets the picture fill of the shape.
    /// </summary>
    internal void SetTexture(Image image, System.Drawing.Drawing2D.GraphicsPath path)
    {
        {
            this.kind = BrushKind.Texture;
            // The cast throws InvalidCastException if the image fill returns some other Brush
            // type.
            this.pathTexture = (TextureBrush)imageFill.CreateBrush(image, path);
        }
    }
    /// <summary>
    /// Sets the picture fill of the shape.
    /// </summary>
    internal void SetImage(Image image, RectangleF bounds)
    {
        {
            this.kind = BrushKind.Image;
            // The brush wraps the whole image with the default Tile wrap mode.
            this.imageTexture = new TextureBrush(image);
        }
    }

    /// <summary>
    /// Gradient fills get a brush for bounds in the normal direction; the other handled kinds
    /// ignore bounds and return their cached brush. Any kind without a case gets a new white
    /// SolidBrush, which the caller owns.
    /// </summary>
    public Brush CreateBrush(RectangleF bounds)
    {
        BrushKind current;
        current = kind;
        switch (current)
        {
            default:
                return new System.Drawing.SolidBrush(Color.White);

            case BrushKind.Gradient:
                return gradient.CreateBrush(bounds, false);

            case BrushKind.Hatch:
                return hatchBrush;

            case BrushKind.Image:
                return imageTexture;

            case BrushKind.Texture:
                return pathTexture;
        }
    }

    /// <summary>
    /// Dispatches as CreateBrush does, but the gradient case goes to the shared path builder with
    /// the path, pen, reverse flag and scale, not to the stored gradient fill.
    /// </summary>
    public Brush CreatePathBrush(GraphicsPath path, Pen pen, bool reverse, float scale)
    {
        BrushKind current;
        current = kind;
        switch (current)
        {
            default:
                return new System.Drawing.SolidBrush(Color.White);

            case BrushKind.Gradient:
                return PathBrushes().CreateBrush(path, pen, reverse, scale);

            case BrushKind.Hatch:
                return hatchBrush;

            case BrushKind.Image:
                return imageTexture;

            case BrushKind.Texture:
                return pathTexture;
        }
    }

    /// <summary>
    /// Same as CreateBrush except that reverse reaches the gradient fill, which lets PaintGradient
    /// flip its direction.
    /// </summary>
    public Brush CreateOutlinedBrush(RectangleF bounds, bool reverse)
    {
        BrushKind current;
        current = kind;
        switch (current)
        {
            default:
                return new System.Drawing.SolidBrush(Color.White);

            case BrushKind.Gradient:
                return gradient.CreateBrush(bounds, reverse);

            case BrushKind.Hatch:
                return hatchBrush;

            case BrushKind.Image:
                return imageTexture;

            case BrushKind.Texture:
                return pathTexture;
        }
    }

    /// <summary>
    /// Darkens the fill by multiplying colour channels by factor, so factors below 1 give darker
    /// colours.
    /// </summary>
    public Brush CreateFadedBrush(RectangleF bounds, float factor)
    {
        BrushKind current;
        current = kind;
        switch (current)
        {
            case BrushKind.Gradient:
                return gradient.CreateScaledBrush(bounds, factor);

            case BrushKind.Hatch:
                {
                    Color color = hatchBrush.ForegroundColor;
                    // Each RGB channel is scaled and truncated: R 201 with factor 0.5 gives 100.
                    // The factor must keep every channel within 0 to 255 or Color.FromArgb throws,
                    // and the three-argument overload makes the result opaque.
                    int red = (int)(color.R * factor);
                    color = hatchBrush.ForegroundColor;
                    int green = (int)(color.G * factor);
                    color = hatchBrush.ForegroundColor;
                    Color foregroundColor = Color.FromArgb(red, green, (int)(color.B * factor));
                    color = hatchBrush.BackgroundColor;
                    int backRed = (int)(color.R * factor);
                    color = hatchBrush.BackgroundColor;
                    int backGreen = (int)(color.G * factor);
                    color = hatchBrush.BackgroundColor;
                    Color backgroundColor = Color.FromArgb(backRed, backGreen, (int)(color.B * factor));
                    // A new brush is returned so the cached hatch brush keeps its original
                    // colours.
                    return new HatchBrush(hatchBrush.HatchStyle, foregroundColor, backgroundColor);
                }

            case BrushKind.Image:
                // Image and texture fills come back unchanged, ignoring factor.
                return imageTexture;

            case BrushKind.Texture:
                return pathTexture;

            default:
                return new System.Drawing.SolidBrush(Color.White);
        }
    }

    public void PaintGradient(Canvas canvas, GraphicsPath path, RectangleF bounds, bool reverse)
    {
        // Saved so the clip set below is undone by Restore before returning.
        GraphicsState state = canvas.Save();
        canvas.ClipBounds();
        if (path != null)
        {
            // Clipping to the path makes the corner triangles, which cover the whole rectangle,
            // show only inside the shape.
            canvas.SetClip(path);
        }
        bool useBrush = false;
        if (kind == BrushKind.Gradient)
        {
            Color startColor = gradient.StartColor;
            Color endColor = gradient.EndColor;
            // Reverse swaps the colours here because the corner triangles are painted directly and
            // never see the flag.
            if (reverse)
            {
                startColor = gradient.EndColor;
                endColor = gradient.StartColor;
            }
            PointF topLeft = new PointF(bounds.X, bounds.Y);
            PointF topRight = new PointF(bounds.Right, bounds.Y);
            PointF bottomLeft = new PointF(bounds.X, bounds.Bottom);
            PointF bottomRight = new PointF(bounds.Right, bounds.Bottom);
            // Only corner gradients are split into triangles; other gradients and every
            // non-gradient kind use a single brush fill.
            if (gradient.Kind != GradientKind.Corner)
            {
                useBrush = true;
            }
            else
            {
                // Each case cuts the rectangle along one diagonal into two triangles, one shaded
                // horizontally (0°) and one vertically (90°). For example, FromTopLeft splits
                // along the top-left to bottom-right diagonal. A Mode outside these four paints
                // nothing.
                switch (gradient.Mode)
                {
                    case BlendDirection.FromTopLeft:
                        FillTriangle(canvas, bounds, startColor, endColor, 90f, topLeft, bottomLeft, bottomRight);
                        FillTriangle(canvas, bounds, startColor, endColor, 0f, topLeft, topRight, bottomRight);
                        break;

                    case BlendDirection.FromTopRight:
                        FillTriangle(canvas, bounds, endColor, startColor, 0f, topLeft, topRight, bottomLeft);
                        FillTriangle(canvas, bounds, startColor, endColor, 90f, topRight, bottomLeft, bottomRight);
                        break;

                    case BlendDirection.FromBottomLeft:
                        FillTriangle(canvas, bounds, endColor, startColor, 90f, topLeft, topRight, bottomLeft);
                        FillTriangle(canvas, bounds, startColor, endColor, 0f, topRight, bottomLeft, bottomRight);
                        break;

                    case BlendDirection.FromBottomRight:
                        FillTriangle(canvas, bounds, endColor, startColor, 0f, topLeft, bottomLeft, bottomRight);
                        FillTriangle(canvas, bounds, endColor, startColor, 90f, topLeft, topRight, bottomRight);
                        break;
                }
            }
        }
        else
        {
            useBrush = true;
        }
        if (useBrush)
        {
            Brush brush = CreateOutlinedBrush(bounds, reverse);
            if (path != null)
            {
                canvas.FillPath(brush, path);
            }
            else
            {
                canvas.FillRectangle(brush, bounds);
            }
            // Cached hatch, image and texture brushes are reused by later calls, so only brushes
            // made for this call are disposed.
            if (brush != hatchBrush && brush != imageTexture && brush != pathTexture)
            {
                brush.Dispose();
            }
        }
        canvas.Restore(state);
    }

    private static void FillTriangle(Canvas canvas, RectangleF bounds, Color fromColor, Color toColor, float angle, PointF first, PointF second, PointF third)
    {
        // The gradient spans the full bounds with angle scaling on, so it runs edge to edge of the
        // rectangle while the polygon limits where it is drawn.
        LinearGradientBrush brush = new LinearGradientBrush(bounds, fromColor, toColor, angle, true);
        // TileFlipXY mirrors the gradient wherever the fill reaches beyond the brush rectangle.
        brush.WrapMode = WrapMode.TileFlipXY;
        // A bell shape with focus 1 and scale 1 puts the full toColor at the far end, with a
        // smooth falloff from fromColor.
        brush.SetSigmaBellShape(1f, 1f);
        canvas.FillPolygon(brush, new PointF[] { first, second, third });
        brush.Dispose();
    }
            
    /// <summary>
    /// Gradient fills go through a StyledBrushBuilder built from the context and the owning
    /// element's outline; hatch colours are scaled by scale; image, texture and unhandled kinds
    /// behave as in CreateBrush.
    /// </summary>
    public Brush CreateGradientPathBrush(GraphicsPath path, bool reverse, float scale)
    {
        BrushKind current;
        current = kind;
        switch (current)
        {
            case BrushKind.Gradient:
                StyledBrushBuilder builder = new StyledBrushBuilder(Context());
                return builder.CreateBrush(path, null, owner.GetElement().Outline, reverse, scale);

            case BrushKind.Texture:
                return pathTexture;

            case BrushKind.Hatch:
                {
                    Color color = hatchBrush.ForegroundColor;
                    // Unlike CreateFadedBrush, this keeps each colour's alpha and scales only RGB:
                    // scale 0.5 turns ARGB (128, 200, 100, 50) into (128, 100, 50, 25).
                    byte alpha = color.A;
                    color = hatchBrush.ForegroundColor;
                    int red = (int)(color.R * scale);
                    color = hatchBrush.ForegroundColor;
                    int green = (int)(color.G * scale);
                    color = hatchBrush.ForegroundColor;
                    Color foregroundColor = Color.FromArgb(alpha, red, green, (int)(color.B * scale));
                    color = hatchBrush.BackgroundColor;
                    byte backAlpha = color.A;
                    color = hatchBrush.BackgroundColor;
                    int backRed = (int)(color.R * scale);
                    color = hatchBrush.BackgroundColor;
                    int backGreen = (int)(color.G * scale);
                    color = hatchBrush.BackgroundColor;
                    Color backgroundColor = Color.FromArgb(backAlpha, backRed, backGreen, (int)(color.B * scale));
                    return new HatchBrush(hatchBrush.HatchStyle, foregroundColor, backgroundColor);
                }

            case BrushKind.Image:
                return imageTexture;

            default:
                return new System.Drawing.SolidBrush(Color.White);
        }
    }
   #endregion

}
