/*
 * Renders a tree of drawing elements onto a GDI+ Graphics, and optionally mirrors fills, strokes
 * and pictures onto a WPF DrawingContext, by acting as the visitor the element tree calls back.
 * Each Render overload switches the Graphics to points at scale 1, stores it with a fresh
 * RenderState for the walk, then puts back the caller's page unit and scale. During the walk
 * BeginNode pushes graphics state, transform and clip onto three stacks and EndNode pops them in
 * reverse, so each node's begin and end visits must pair up. Shape outlines come from
 * pathConverter, pictures are decoded and rasterized or resampled before drawing, and the measure
 * and fit helpers wrap Render in an extra offset and scale transform.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

internal partial class sprᵦ : ElementVisitor
{
    public void Render(sprΩ element, Graphics graphics)
    {
        if (element == null)
        {
            throw new ArgumentNullException();
        }
        if (graphics == null)
        {
            throw new ArgumentNullException();
        }
        // The caller's page unit and scale are saved so they can be restored after the walk,
        // because element coordinates are drawn as points at scale 1.
        GraphicsUnit pageUnit = graphics.PageUnit;
        graphics.PageUnit = GraphicsUnit.Point;
        float pageScale = graphics.PageScale;
        graphics.PageScale = 1.0f;
        this.graphics = graphics;
        // The RenderState exists only while element.ᜀ(this) walks the tree, so visitor methods
        // that read renderState, such as the font lookup in VisitTextRun, must run inside this
        // block.
        using (renderState = new RenderState())
        {
            element.ᜀ(this);
        }
        graphics.PageScale = pageScale;
        graphics.PageUnit = pageUnit;
    }

    public void Render(sprΩ element, Graphics graphics, PointF offset)
    {
        if (element == null)
        {
            throw new ArgumentNullException();
        }
        if (graphics == null)
        {
            throw new ArgumentNullException();
        }
        GraphicsUnit pageUnit = graphics.PageUnit;
        graphics.PageUnit = GraphicsUnit.Point;
        float pageScale = graphics.PageScale;
        graphics.PageScale = 1.0f;
        this.graphics = graphics;
        // The offset is kept in origin and applied later by BeginNode, only to nodes whose
        // transform is applied while the Graphics transform is still the identity.
        origin = offset;
        using (renderState = new RenderState())
        {
            element.ᜀ(this);
        }
        graphics.PageScale = pageScale;
        graphics.PageUnit = pageUnit;
    }

    public void Render(sprΩ element, Graphics graphics, System.Windows.Media.DrawingContext context)
    {
        if (element == null)
        {
            throw new ArgumentNullException();
        }
        if (graphics == null)
        {
            throw new ArgumentNullException();
        }
        GraphicsUnit pageUnit = graphics.PageUnit;
        graphics.PageUnit = GraphicsUnit.Point;
        float pageScale = graphics.PageScale;
        graphics.PageScale = 1.0f;
        this.graphics = graphics;
        // When context is null, drawingContext is not assigned here, and the visitor methods send
        // their WPF output only if drawingContext is non-null.
        if (context != null)
        {
            drawingContext = new DrawingContextAdapter(context);
        }
        using (renderState = new RenderState())
        {
            element.ᜀ(this);
        }
        graphics.PageScale = pageScale;
        graphics.PageUnit = pageUnit;
    }

    public SizeF MeasureScaledSize(sprΩ element, SizeF size, Graphics graphics, float x, float y, float scale)
    {
        if (element == null)
        {
            throw new ArgumentNullException();
        }
        if (graphics == null)
        {
            throw new ArgumentNullException();
        }
        if (scale <= 0.0f)
        {
            throw new ArgumentOutOfRangeException();
        }
        // The scale is prepended, so element coordinates are scaled first and then moved by the
        // offset matrix. For scale 2, an element point at (10, 5) lands 20 and 10 points past the
        // offset.
        Matrix matrix = CreateOffsetMatrix(graphics, x, y);
        matrix.Scale(scale, scale, MatrixOrder.Prepend);
        Matrix previous = graphics.Transform;
        graphics.Transform = matrix;
        // Render sets the page unit to points during the walk and restores it, so the DeviceToPage
        // call below uses the caller's page unit again.
        Render(element, graphics);
        graphics.Transform = previous;
        // The size is turned back into the caller's page units and then multiplied by scale. With
        // page unit Point, PageScale 1, a size of 100 by 50 and scale 2, the result is 200 by 100.
        PointF point = DeviceToPage(size.ToPointF(), graphics);
        return new SizeF(point.X * scale, point.Y * scale);
    }

    public float FitScaleFactor(sprΩ element, SizeF size, Graphics graphics, float x, float y, float width, float height)
    {
        if (element == null)
        {
            throw new ArgumentNullException();
        }
        if (graphics == null)
        {
            throw new ArgumentNullException();
        }
        if (width <= 0.0f)
        {
            throw new ArgumentOutOfRangeException();
        }
        if (height <= 0.0f)
        {
            throw new ArgumentOutOfRangeException();
        }
        Matrix matrix = CreateOffsetMatrix(graphics, x, y);
        // The target box is converted to points so that it matches the units of size. A zero width
        // or height in size gives an infinite float ratio on that axis, so Math.Min takes the
        // other axis.
        PointF available = PageToDevice(new PointF(width, height), graphics);
        float scaleX = available.X / size.Width;
        float scaleY = available.Y / size.Height;
        // The smaller ratio keeps the whole element inside the box without changing its
        // proportions. With 200 by 100 points available and a size of 100 by 100, scaleX is 2,
        // scaleY is 1 and the scale is 1.
        float scale = Math.Min(scaleX, scaleY);
        matrix.Scale(scale, scale, MatrixOrder.Prepend);
        Matrix previous = graphics.Transform;
        graphics.Transform = matrix;
        Render(element, graphics);
        graphics.Transform = previous;
        return scale;
    }

    /// <summary>
    /// Builds a matrix that keeps the linear part of the current transform, with its offset
    /// converted from page units to points, and then prepends a translation by (x, y), also
    /// converted to points.
    /// </summary>
    private static Matrix CreateOffsetMatrix(Graphics graphics, float x, float y)
    {
        Matrix current = graphics.Transform;
        PointF offset = PageToDevice(new PointF(current.OffsetX, current.OffsetY), graphics);
        float[] elements = current.Elements;
        Matrix matrix = new Matrix(elements[0], elements[1], elements[2], elements[3], offset.X, offset.Y);
        PointF translation = PageToDevice(new PointF(x, y), graphics);
        matrix.Translate(translation.X, translation.Y, MatrixOrder.Prepend);
        return matrix;
    }

    /// <summary>
    /// Converts a point from the current page unit through ScaleHelper and then multiplies by
    /// PageScale. World and Point pass through unchanged, and any unit not listed throws.
    /// </summary>
    private static PointF PageToDevice(PointF point, Graphics graphics)
    {
        switch (graphics.PageUnit)
        {
            case GraphicsUnit.World:
            case GraphicsUnit.Point:
                break;
            case GraphicsUnit.Display:
                // For Display units, a device at 300 dpi or more on both axes is converted with a
                // resolution of 100, while other devices use their own DpiX and DpiY.
                if (graphics.DpiX >= 300.0f && graphics.DpiY >= 300.0f)
                {
                    point.X = (float)ScaleHelper.ᜄ(point.X, 100.0);
                    point.Y = (float)ScaleHelper.ᜄ(point.Y, 100.0);
                }
                else
                {
                    point.X = (float)ScaleHelper.ᜄ(point.X, graphics.DpiX);
                    point.Y = (float)ScaleHelper.ᜄ(point.Y, graphics.DpiY);
                }
                break;
            case GraphicsUnit.Pixel:
                point.X = (float)ScaleHelper.ᜄ(point.X, graphics.DpiX);
                point.Y = (float)ScaleHelper.ᜄ(point.Y, graphics.DpiY);
                break;
            case GraphicsUnit.Inch:
                point.X = (float)ScaleHelper.__ne22aa5195d3e052c35b9387e(point.X);
                point.Y = (float)ScaleHelper.__ne22aa5195d3e052c35b9387e(point.Y);
                break;
            case GraphicsUnit.Document:
                point.X = (float)ScaleHelper.ᜄ(point.X, 300.0);
                point.Y = (float)ScaleHelper.ᜄ(point.Y, 300.0);
                break;
            case GraphicsUnit.Millimeter:
                point.X = (float)ScaleHelper.__n6235e2d6b703075f237d6e78(point.X);
                point.Y = (float)ScaleHelper.__n6235e2d6b703075f237d6e78(point.Y);
                break;
            default:
                throw new InvalidOperationException();
        }
        return new PointF(point.X * graphics.PageScale, point.Y * graphics.PageScale);
    }

    /// <summary>
    /// Reverses PageToDevice by dividing by what one page unit on each axis converts to. With page
    /// unit Point and PageScale 2, one unit maps to 2, so (10, 10) becomes (5, 5).
    /// </summary>
    private static PointF DeviceToPage(PointF point, Graphics graphics)
    {
        PointF unit = PageToDevice(new PointF(1.0f, 1.0f), graphics);
        return new PointF(point.X / unit.X, point.Y / unit.Y);
    }

    public override void VisitTextRun(IPolygonSource text)
    {
        // This value is also passed to AddString as the em size below. Runs where it is under 0.1
        // are skipped before BeginNode, so no state is pushed that EndNode would need to pop.
        if (text.ᜑ().ᜐ() < 0.1f)
        {
            return;
        }
        BeginNode((RenderableNode)text);
        PointF location = new PointF(text.ᜎ(), text.ᜊ());
        // The fill pass uses DrawString with the shared typographic format. The outline pass below
        // uses the same text, font, location and format, so the outline lines up with the fill.
        if (BrushProvider.ᜀ(text.__n8e460346e8391531988bbcb9(), BrushProvider.ទ))
        {
            using (Brush brush = PathFactory.ᜀ((sprᾩ)new FontInfo(text.__n8e460346e8391531988bbcb9())))
            {
                using (Font font = sprỈ.ᜀ(text.ᜑ(), renderState))
                {
                    graphics.DrawString(text.__n9ba8e90e2376b82eff7294a5(), font, brush, location, typographicFormat);
                }
            }
        }
        if (BrushProvider.ᜀ(text.ᜍ(), BrushProvider.ទ))
        {
            // The outline is built as a path from the font's family and style so that a pen can
            // stroke the glyph edges, which DrawString cannot do.
            GraphicsPath path = new GraphicsPath();
            using (Font font = sprỈ.ᜀ(text.ᜑ(), renderState))
            {
                path.AddString(text.__n9ba8e90e2376b82eff7294a5(), font.FontFamily, (int)font.Style, text.ᜑ().ᜐ(), location, typographicFormat);
            }
            using (Pen pen = BrushFactory.ᜀ(new DashPattern2(text.ᜍ())))
            {
                graphics.DrawPath(pen, path);
            }
        }
        EndNode((RenderableNode)text);
    }

    public override void VisitGroup(DrawingElement group)
    {
        BeginNode((RenderableNode)group);
    }

    public override void VisitGroupEnd(DrawingElement group)
    {
        EndNode((RenderableNode)group);
    }

    /// <summary>
    /// BeginNode runs here and EndNode runs only in VisitShapeOutline, so the node's state,
    /// transform and clip stay pushed while pathConverter collects the geometry visited in between.
    /// </summary>
    public override void VisitShape(ShapeNode shape)
    {
        BeginNode((RenderableNode)shape);
        ((ElementVisitor)pathConverter).VisitShape(shape);
    }

    public override void VisitShapeOutline(ShapeNode shape)
    {
        // The path and geometry must be finished before filling. The fill is drawn before the
        // stroke so the pen line stays on top.
        pathConverter.FinishPath(shape);
        if (shape.ᜈ() != null)
        {
            using (Brush brush = PathFactory.ᜀ(shape.ᜈ()))
            {
                graphics.FillPath(brush, pathConverter.Path);
                if (drawingContext != null)
                {
                    drawingContext.ᜀ(PathFactory.ᜁ(shape.ᜈ()), null, pathConverter.Geometry);
                }
            }
        }
        if (shape.ᜀ() != null)
        {
            using (Pen pen = BrushFactory.ᜀ(shape.ᜀ()))
            {
                graphics.DrawPath(pen, pathConverter.Path);
                if (drawingContext != null)
                {
                    // The GDI+ pen is converted for WPF so the mirrored stroke matches the one
                    // just drawn on the Graphics.
                    drawingContext.ᜀ(null, Instance.ToMediaPen(pen), pathConverter.Geometry);
                }
            }
        }
        EndNode((RenderableNode)shape);
    }

    /// <summary>
    /// Image, table and section visits only feed geometry into pathConverter. They draw nothing and
    /// push no node state.
    /// </summary>
    public override void VisitImage(IGeometryTarget target)
    {
        ((ElementVisitor)pathConverter).VisitImage(target);
    }

    public override void VisitImageContent(IGeometryTarget target)
    {
        pathConverter.EndFigure(target);
    }

    public override void VisitTable(PathSegment segment)
    {
        ((ElementVisitor)pathConverter).VisitTable(segment);
    }

    public override void VisitSection(spr᳛ section)
    {
        ((ElementVisitor)pathConverter).VisitSection(section);
    }

    public override void VisitPicture(EmfCanvas picture)
    {
        // Any exception while drawing makes one retry with the canvas returned by
        // EmfCanvas.ᜀ(picture). An exception from that retry reaches the caller.
        try
        {
            DrawPicture(picture);
        }
        catch
        {
            DrawPicture(EmfCanvas.ᜀ(picture));
        }
    }

    /// <summary>
    /// Returns the same instance when it already fits. Otherwise it returns a new bitmap of exactly
    /// the truncated maximum size, at least 1 by 1, so the aspect ratio can change: a maximum of
    /// 0.5 by 40 gives 1 by 40.
    /// </summary>
    private Image ShrinkImage(Image image, float maxWidth, float maxHeight)
    {
        if (image.Width <= maxWidth && image.Height <= maxHeight)
        {
            return image;
        }
        int width = (int)maxWidth;
        int height = (int)maxHeight;
        if (width <= 0)
        {
            width = 1;
        }
        if (height <= 0)
        {
            height = 1;
        }
        Bitmap bitmap = new Bitmap(width, height);
        bitmap.SetResolution(image.HorizontalResolution, image.VerticalResolution);
        using (Graphics target = Graphics.FromImage(bitmap))
        {
            target.InterpolationMode = InterpolationMode.HighQualityBicubic;
            target.DrawImage(image, new Rectangle(0, 0, width, height), new Rectangle(0, 0, image.Width, image.Height), GraphicsUnit.Pixel);
        }
        return bitmap;
    }

    private void DrawPicture(EmfCanvas picture)
    {
        // Metafiles are rasterized first, so every later step works on a bitmap-style image with
        // pixel bounds.
        Image image = Image.FromStream(new MemoryStream(picture.ᜉ()));
        if (image is Metafile)
        {
            image = ConvertMetafile(image);
        }
        spr៏ crop = picture.ᜄ();
        ImageAttributes attributes = null;
        if (picture.ᜇ() != null)
        {
            attributes = new ImageAttributes();
            attributes.SetColorKey(picture.ᜇ().ᜂ().ᜈ(), picture.ᜇ().ᜁ().ᜈ());
        }
        GraphicsUnit unit = GraphicsUnit.Pixel;
        RectangleF sourceRect = image.GetBounds(ref unit);
        RectangleF bounds = picture.ᜂ();
        // DrawImage's three points mark the upper-left, upper-right and lower-left corners of the
        // target, which maps the source rectangle onto the bounds rectangle.
        PointF[] destPoints = new PointF[] { bounds.Location, new PointF(bounds.X + bounds.Width, bounds.Y), new PointF(bounds.X, bounds.Y + bounds.Height) };
        if (!spr៏.ᜀ(crop))
        {
            sourceRect = crop.ᜀ(sourceRect);
        }
        if (limitImageResolution)
        {
            // The bounds are multiplied by factors from the parent element's transform, which
            // gives the size passed to ResampleToDpi.
            TransformBuilder transform = ((object)((sprΩ)picture).__ne22aa5195d3e052c35b9387e() as DrawingElement).ᜀ();
            float width = bounds.Width * transform.ᜐ();
            float height = bounds.Height * transform.ᜌ();
            image = ResampleToDpi(image, width, height);
            // After resampling, the source rectangle covers the whole new image, so the crop
            // rectangle set above is not used on this path.
            sourceRect = new RectangleF(0.0f, 0.0f, image.Width, image.Height);
        }
        graphics.DrawImage(image, destPoints, sourceRect, unit, attributes);
        if (drawingContext != null)
        {
            // The WPF side gets its own bitmap with the crop and color key already applied, and it
            // is disposed as soon as it has been handed over.
            Image rendered = RenderToBitmap(image, bounds, sourceRect, unit, attributes);
            drawingContext.ᜀ(Instance.ToBitmapSource(rendered), Instance.ToWpfRect(bounds));
            rendered.Dispose();
        }
        if (image != null)
        {
            image.Dispose();
        }
    }

    /// <summary>
    /// The bitmap is sized from the truncated bounds when both are positive, and from the image
    /// size otherwise or when creating it throws. The image is drawn at the bounds' own location
    /// within that bitmap.
    /// </summary>
    private Image RenderToBitmap(Image image, RectangleF bounds, RectangleF sourceRect, GraphicsUnit unit, ImageAttributes attributes)
    {
        Bitmap bitmap = null;
        try
        {
            if (bounds.Width > 0.0f && bounds.Height > 0.0f)
            {
                bitmap = new Bitmap((int)bounds.Width, (int)bounds.Height);
            }
            else
            {
                bitmap = new Bitmap(image.Width, image.Height);
            }
        }
        catch
        {
            bitmap = new Bitmap(image.Width, image.Height);
        }
        using (Graphics target = Graphics.FromImage(bitmap))
        {
            PointF[] destPoints = new PointF[] { bounds.Location, new PointF(bounds.X + bounds.Width, bounds.Y), new PointF(bounds.X, bounds.Y + bounds.Height) };
            target.InterpolationMode = InterpolationMode.HighQualityBicubic;
            target.DrawImage(image, destPoints, sourceRect, unit, attributes);
        }
        return bitmap;
    }

    /// <summary>
    /// Starts at 300 dpi and halves the dpi until the pixel area fits the IsTooLarge limit. A 2000
    /// by 1500 image at 96 dpi gives 6250 by 4687 at 300 dpi, which is too large, and 3125 by 2343
    /// at 150 dpi, which fits.
    /// </summary>
    private Bitmap RasterizeMetafile(Image image, SizeF resolution)
    {
        int dpi = 300;
        int width;
        int height;
        while (true)
        {
            float scaleY = dpi / resolution.Height;
            float scaleX = dpi / resolution.Width;
            Size size = image.Size;
            width = (int)(size.Width * scaleX);
            height = (int)(size.Height * scaleY);
            if (!IsTooLarge(width, height))
            {
                break;
            }
            dpi /= 2;
        }
        Bitmap bitmap = new Bitmap(width, height);
        bitmap.SetResolution(dpi, dpi);
        using (Graphics target = CreateGraphics(bitmap))
        {
            target.InterpolationMode = InterpolationMode.HighQualityBicubic;
            target.DrawImage(image, 0, 0);
            // The source metafile is disposed here, so callers must use only the returned bitmap.
            image.Dispose();
        }
        return bitmap;
    }

    private Graphics CreateGraphics(Image image)
    {
        return Graphics.FromImage(image);
    }

    private Bitmap ConvertMetafile(Image image)
    {
        if (image == null)
        {
            return null;
        }
        return RasterizeMetafile(image, new SizeF(image.HorizontalResolution, image.VerticalResolution));
    }

    private bool IsTooLarge(int width, int height)
    {
        double limit = 10485760.0;
        // The area is multiplied in double so that large dimensions cannot overflow an int
        // product.
        double area = width * (double)height;
        return area > limit;
    }

    internal Image ResampleToDpi(Image image, float width, float height)
    {
        Image result = image;
        // Only bitmaps above 300 dpi on either axis are resampled to 300 dpi. A 1200-pixel-wide
        // image at 600 dpi becomes 600 pixels wide, and the input is disposed.
        if (image is Bitmap && (image.HorizontalResolution > 300.0f || image.VerticalResolution > 300.0f))
        {
            int newWidth = (int)Math.Round((double)(image.Width * (300.0f / image.HorizontalResolution)));
            int newHeight = (int)Math.Round((double)(image.Height * (300.0f / image.VerticalResolution)));
            Bitmap resampled = new Bitmap(newWidth, newHeight);
            resampled.SetResolution(300.0f, 300.0f);
            using (Graphics target = Graphics.FromImage(resampled))
            {
                target.DrawImage(image, new RectangleF(0.0f, 0.0f, newWidth, newHeight));
            }
            image.Dispose();
            result = resampled;
        }
        // The pixel size is then capped at 6.25 times the given width and height. For a width of
        // 100 the image is redrawn at 625 pixels wide, and the replaced image is disposed, so the
        // caller must keep only the returned image.
        if (width * 6.25 < result.Width || height * 6.25 < result.Height)
        {
            int targetWidth = (int)Math.Round(width * 6.25);
            int targetHeight = (int)Math.Round(height * 6.25);
            Bitmap scaled = new Bitmap(targetWidth, targetHeight);
            scaled.SetResolution(result.HorizontalResolution, result.VerticalResolution);
            using (Graphics target = Graphics.FromImage(scaled))
            {
                target.DrawImage(result, new RectangleF(0.0f, 0.0f, targetWidth, targetHeight));
            }
            result.Dispose();
            return scaled;
        }
        return result;
    }

    private void BeginNode(RenderableNode node)
    {
        // The saved graphics state is pushed for every node, before the optional transform and
        // clip, so EndNode restores it last.
        stateStack.Push(graphics.Save());
        if (__n17e12bfab38fe7d3d2504c3f.ᜁ(node))
        {
            transformStack.Push(graphics.Transform.Clone());
            using (Matrix matrix = sprẬ.ᜁ(node.ᜀ()))
            {
                // The stored origin is applied only while the transform is still the identity,
                // which in practice means the first transformed node when no outer transform is
                // set.
                if (!origin.IsEmpty && graphics.Transform.IsIdentity)
                {
                    graphics.TranslateTransform(origin.X, origin.Y, MatrixOrder.Prepend);
                }
                graphics.MultiplyTransform(matrix, MatrixOrder.Prepend);
                if (drawingContext != null)
                {
                    // An entry already pushed on the drawing context is popped first, and then a
                    // group holding the full current GDI+ transform is pushed.
                    if (drawingContext.ᜀ() > 0)
                    {
                        drawingContext.ᜃ();
                    }
                    System.Windows.Media.TransformGroup group = new System.Windows.Media.TransformGroup();
                    group.Children.Add(new System.Windows.Media.MatrixTransform());
                    group.Children.Add(new System.Windows.Media.MatrixTransform() { Matrix = new System.Windows.Media.Matrix(graphics.Transform.Elements[0], graphics.Transform.Elements[1], graphics.Transform.Elements[2], graphics.Transform.Elements[3], graphics.Transform.OffsetX, graphics.Transform.OffsetY) });
                    drawingContext.ᜀ(group);
                }
            }
        }
        if (__n17e12bfab38fe7d3d2504c3f.ᜀ(node))
        {
            // The node's clip geometry is built by pathConverter and intersected with the current
            // clip, so nested clips can only shrink the drawable area.
            clipStack.Push(graphics.Clip.Clone());
            ((sprΩ)node.ᜁ()).ᜀ((ElementVisitor)pathConverter);
            graphics.SetClip(pathConverter.Path, CombineMode.Intersect);
        }
    }

    /// <summary>
    /// Pops in the reverse order of BeginNode. It must see the same two predicate results as
    /// BeginNode for this node, or the stacks get out of step.
    /// </summary>
    private void EndNode(RenderableNode node)
    {
        if (__n17e12bfab38fe7d3d2504c3f.ᜀ(node))
        {
            graphics.Clip = (Region)clipStack.Pop();
        }
        if (__n17e12bfab38fe7d3d2504c3f.ᜁ(node))
        {
            graphics.Transform = (Matrix)transformStack.Pop();
        }
        graphics.Restore((GraphicsState)stateStack.Pop());
    }

    static sprᵦ()
    {
        // A copy of GenericTypographic is used so the shared flags are not changed.
        // MeasureTrailingSpaces makes layout include trailing spaces.
        typographicFormat = new StringFormat(StringFormat.GenericTypographic);
        typographicFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
    }

    internal sprᾹ Instance
    {
        get
        {
            // The constructor already assigns wpfConverter, so this lazy branch runs only if the
            // field is null again.
            if (wpfConverter == null)
            {
                wpfConverter = new sprᾹ();
            }
            return wpfConverter;
        }
    }

    /// <summary>
    /// The transform, clip and saved-state stacks start empty and are filled and emptied by
    /// BeginNode and EndNode. layerIndex starts at -1.
    /// </summary>
    public sprᵦ()
    {
        pathConverter = new GraphicsPathConverter();
        transformStack = new System.Collections.Stack();
        clipStack = new System.Collections.Stack();
        stateStack = new System.Collections.Stack();

        layerStack = new System.Collections.Stack();
        layerIndex = -1;

        wpfConverter = new sprᾹ();
    }
}
