/*
 * Renders a script object tree onto a GDI+ surface, acting as the visitor that the script's own
 * ᜀ(this) call drives through text, group, path and picture nodes. The public ᜀ entry points
 * switch the surface to points at scale 1, store it in dsw, create a fresh context in ᜈ, and then
 * hand control to the script. Positioned and fit-to-area variants first build a transform that
 * re-expresses the caller's offset and origin in points. Each node's state is bracketed by
 * PushState and PopState, which share three stacks that must unwind in reverse order. Pictures are
 * decoded from bytes, rasterized when they are metafiles, and optionally downsampled.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

/// <summary>
/// 使用GDI+绘制脚本对象
/// </summary>
internal partial class spr᪴ : __ncdc1a40f29e64dd2442b8361
{
    /// <summary>
    /// 以指定的<paramref name="graphics"/>绘制脚本。
    /// </summary>
    /// <param name="script">脚本</param>
    /// <param name="graphics">GDI+绘图表面</param>
    public void ᜀ(sprᢎ script, Graphics graphics)
    {
        GraphicsUnit pageUnit;

        float pageScale;

        spr᷹ context;

        if (script == null)
            throw new ArgumentNullException("");

        if (graphics == null)
            throw new ArgumentNullException("");

        // Script coordinates are taken as points, so the unit and scale are forced to Point and 1
        // for the run and restored once the script returns.
        pageUnit = graphics.PageUnit;
        graphics.PageUnit = GraphicsUnit.Point;
        pageScale = graphics.PageScale;
        graphics.PageScale = 1.0F;
        dsw = graphics;
        // The context is kept in ᜈ so text nodes can build fonts from it, and it is disposed in
        // the finally block even when the script throws.
        ᜈ = context = new spr᷹();
        try
        {
            script.ᜀ(this);
        }
        finally
        {
            ((IDisposable)context)?.Dispose();
        }
        graphics.PageScale = pageScale;
        graphics.PageUnit = pageUnit;
    }

    /// <summary>
    /// 以指定的<paramref name="graphics"/>和<paramref name="offset"/>绘制脚本。
    /// </summary>
    /// <param name="script">脚本</param>
    /// <param name="graphics">GDI+绘图表面</param>
    /// <param name="offset">绘制偏移</param>
    public void ᜀ(sprᢎ script, Graphics graphics, PointF offset)
    {
        GraphicsUnit pageUnit;

        float pageScale;

        spr᷹ context;

        if (script == null)
            throw new ArgumentNullException("");

        if (graphics == null)
            throw new ArgumentNullException("");

        pageUnit = graphics.PageUnit;
        graphics.PageUnit = GraphicsUnit.Point;
        pageScale = graphics.PageScale;
        graphics.PageScale = 1.0F;
        dsw = graphics;
        // The offset is read later by PushState and applied only while the surface transform is
        // still the identity.
        dsy = offset;
        ᜈ = context = new spr᷹();
        try
        {
            script.ᜀ(this);
        }
        finally
        {
            ((IDisposable)context)?.Dispose();
        }
        graphics.PageScale = pageScale;
        graphics.PageUnit = pageUnit;
    }

    /// <summary>
    /// 绘制以<paramref name="script"/>为输入脚本、以<paramref name="scale"/>为缩放倍数的图形，并返回输出图形的尺寸。
    /// </summary>
    /// <param name="script">输入脚本</param>
    /// <param name="size">要绘制的图形尺寸</param>
    /// <param name="graphics">GDI+绘图表面</param>
    /// <param name="x">图形绘制在GDI+绘图表面上的原点的X坐标</param>
    /// <param name="y">图形绘制在GDI+绘图表面上的原点的Y坐标</param>
    /// <param name="scale">缩放倍数</param>
    /// <returns>输出图形的尺寸</returns>
    public SizeF ᜀ(sprᢎ script, SizeF size, Graphics graphics, float x, float y, float scale)
    {
        if (script == null)
            throw new ArgumentNullException("");

        if (graphics == null)
            throw new ArgumentNullException("");

        if (scale <= 0)
            throw new ArgumentOutOfRangeException("");

        // The transform is built in points because the drawing call below switches the page unit
        // to Point before the script runs.
        Matrix transform = CreateTransform(graphics, x, y);
        transform.Scale(scale, scale, MatrixOrder.Prepend);
        Matrix previous = graphics.Transform;
        graphics.Transform = transform;
        this.ᜀ(script, graphics);
        graphics.Transform = previous;
        // The page unit has been restored here, so the size is turned from points back into the
        // caller's page units before scaling. With Point units and PageScale 2, a 100x50 size
        // becomes 50x25, and a scale of 1.5 returns 75x37.5.
        PointF outputSize = ToPageUnits(size.ToPointF(), graphics);
        return new SizeF(outputSize.X * scale, outputSize.Y * scale);
    }

    /// <summary>
    /// 绘制以<paramref name="script"/>为输入脚本的图形，使其适应以<paramref name="width"/>和<paramref name="height"/>为宽和高的区域，并返回缩放倍数。
    /// </summary>
    /// <param name="script">输入脚本</param>
    /// <param name="size">要绘制的图形尺寸</param>
    /// <param name="graphics">GDI+绘图表面</param>
    /// <param name="x">图形绘制在GDI+绘图表面上的原点的X坐标</param>
    /// <param name="y">图形绘制在GDI+绘图表面上的原点的Y坐标</param>
    /// <param name="width">输出图形的宽</param>
    /// <param name="height">输出图形的高</param>
    /// <returns>缩放倍数</returns>
    public float ᜀ(sprᢎ script, SizeF size, Graphics graphics, float x, float y, float width, float height)
    {
        if (script == null)
            throw new ArgumentNullException("");

        if (graphics == null)
            throw new ArgumentNullException("");

        if (width <= 0)
            throw new ArgumentOutOfRangeException("");

        if (height <= 0)
            throw new ArgumentOutOfRangeException("");

        Matrix transform = CreateTransform(graphics, x, y);
        // The target area is given in page units and converted to points so it can be compared
        // with the script size, which is in points.
        PointF target = ToPoints(new PointF(width, height), graphics);
        float scaleX = target.X / size.Width;
        float scaleY = target.Y / size.Height;
        // The smaller ratio keeps the aspect and fits both sides. With a 200x100 area in points
        // and a 400x100 size, scaleX is 0.5 and scaleY is 1, so 0.5 is used.
        float scale = Math.Min(scaleX, scaleY);
        transform.Scale(scale, scale, MatrixOrder.Prepend);
        Matrix previous = graphics.Transform;
        graphics.Transform = transform;
        this.ᜀ(script, graphics);
        graphics.Transform = previous;
        return scale;
    }

    /// <summary>
    /// Keeps the linear part of the current matrix but converts its translation from page units to
    /// points, then prepends a translation to the origin (x, y) in points, so the origin is applied
    /// before any existing rotation or scale.
    /// </summary>
    private static Matrix CreateTransform(Graphics graphics, float x, float y)
    {
        Matrix current = graphics.Transform;
        PointF offset = ToPoints(new PointF(current.OffsetX, current.OffsetY), graphics);
        float[] elements = current.Elements;
        Matrix result = new Matrix(elements[0], elements[1], elements[2], elements[3], offset.X, offset.Y);
        PointF origin = ToPoints(new PointF(x, y), graphics);
        result.Translate(origin.X, origin.Y, MatrixOrder.Prepend);
        return result;
    }

    private static PointF ToPoints(PointF point, Graphics graphics)
    {
        // World and Point need no conversion. The other units go through sprᥗ helpers, each fed
        // the resolution or factor matching that unit.
        switch (graphics.PageUnit)
        {
            case GraphicsUnit.World:
            case GraphicsUnit.Point:
            {
                break;
            }
            case GraphicsUnit.Display:
            {
                // When both resolutions are at least 300, Display is converted with a fixed 100
                // instead of the device DPI.
                if (graphics.DpiX >= 300 && graphics.DpiY >= 300)
                {
                    point.X = (float)sprᥗ.ᜄ((double)point.X, 100.0D);
                    point.Y = (float)sprᥗ.ᜄ((double)point.Y, 100.0D);
                }
                else
                {
                    point.X = (float)sprᥗ.ᜄ((double)point.X, (double)graphics.DpiX);
                    point.Y = (float)sprᥗ.ᜄ((double)point.Y, (double)graphics.DpiY);
                }
                break;
            }
            case GraphicsUnit.Pixel:
            {
                point.X = (float)sprᥗ.ᜄ((double)point.X, (double)graphics.DpiX);
                point.Y = (float)sprᥗ.ᜄ((double)point.Y, (double)graphics.DpiY);
                break;
            }
            case GraphicsUnit.Inch:
            {
                point.X = (float)sprᥗ.gfm(point.X);
                point.Y = (float)sprᥗ.gfm(point.Y);
                break;
            }
            case GraphicsUnit.Document:
            {
                point.X = (float)sprᥗ.ᜄ((double)point.X, 300.0D);
                point.Y = (float)sprᥗ.ᜄ((double)point.Y, 300.0D);
                break;
            }
            case GraphicsUnit.Millimeter:
            {
                point.X = (float)sprᥗ.gfo((double)point.X);
                point.Y = (float)sprᥗ.gfo((double)point.Y);
                break;
            }
            // Every named GraphicsUnit is handled above, so this branch is reached only for values
            // outside the enum.
            default:
            {
                throw new InvalidOperationException("");
            }
        }
        // PageScale is applied last, so the result is in points as seen at the current scale.
        return new PointF(point.X * graphics.PageScale, point.Y * graphics.PageScale);
    }

    private static PointF ToPageUnits(PointF point, Graphics graphics)
    {
        // Takes the number of points in one page unit and divides by it, which is the inverse of
        // ToPoints for each axis.
        PointF unit = ToPoints(new PointF(1.0F, 1.0F), graphics);
        return new PointF(point.X / unit.X, point.Y / unit.Y);
    }

    /// <summary>
    /// 以当前设置绘制以<paramref name="script"/>为输入脚本的文本片段。
    /// </summary>
    /// <param name="script">输入脚本</param>
    public override void ᜀ(sprἚ script)
    {
        PointF location;

        // The value checked here is also passed as the em size to AddString, so text whose size is
        // below 0.1 is skipped before any state is pushed.
        if (script.ᜑ().ᜐ() < 0.1F)
        {
            return;
        }
        PushState(script);
        location = new PointF(script.ᜎ(), script.ᜊ());
        // Fill and outline are tested separately against the same constant, so a run can be
        // filled, outlined, both or neither. The outline is drawn second and lands on top of the
        // fill.
        if (__n4c149e6dc63a8546e3f9af18.ᜀ(script.__n8e460346e8391531988bbcb9(), __n4c149e6dc63a8546e3f9af18.ទ))
        {
            sprᨠ fill = new sprᨠ(script.__n8e460346e8391531988bbcb9());
            using (Brush brush = __n2d19cdf41fabebb5ec84932b.ᜀ(fill))
            {
                using (Font font = sprᬗ.ᜀ(script.ᜑ(), ᜈ))
                {
                    // The shared typographic format ᜇ is used so that trailing spaces are
                    // measured.
                    dsw.DrawString(script.__n9ba8e90e2376b82eff7294a5(), font, brush, location, ᜇ);
                }
            }
        }
        if (__n4c149e6dc63a8546e3f9af18.ᜀ(script.ᜍ(), __n4c149e6dc63a8546e3f9af18.ទ))
        {
            // The outline is drawn by turning the text into a path with the same family, style,
            // size, location and format as the fill, so both line up.
            GraphicsPath path = new GraphicsPath();
            using (Font font = sprᬗ.ᜀ(script.ᜑ(), ᜈ))
            {
                path.AddString(script.__n9ba8e90e2376b82eff7294a5(), font.FontFamily, (int)font.Style, script.ᜑ().ᜐ(), location, ᜇ);
            }
            __n30a02f765a8f13d06e7db2c2 outline = new __n30a02f765a8f13d06e7db2c2(script.ᜍ());
            using (Pen pen = sprℎ.ᜀ(outline))
            {
                dsw.DrawPath(pen, path);
            }
        }
        // PopState is reached only after PushState, because the early return above happens before
        // anything is pushed.
        PopState(script);
    }

    /// <summary>
    /// The two methods bracket a group. State is pushed when the group opens and popped when it
    /// closes, so every open call needs its close call.
    /// </summary>
    public override void ᜀ(sprᰐ script)
    {
        PushState(script);
    }

    public override void ᜁ(sprᰐ script)
    {
        PopState(script);
    }

    public override void ᜀ(sprᰢ script)
    {
        // State is pushed before path building starts, so the path is built under the element's
        // transform and clip.
        PushState(script);
        ᜃ.ᜀ(script);
    }

    public override void ᜂ(sprᰢ script)
    {
        ᜃ.ᜂ(script);
        // The fill comes before the stroke so the outline is not covered. A null brush or pen
        // source skips that step.
        if (script.ᜈ() != null)
        {
            using (Brush brush = __n2d19cdf41fabebb5ec84932b.ᜀ(script.ᜈ()))
            {
                dsw.FillPath(brush, ᜃ.ᜀ());
            }
        }
        if (script.ᜀ() != null)
        {
            using (Pen pen = sprℎ.ᜀ(script.ᜀ()))
            {
                dsw.DrawPath(pen, ᜃ.ᜀ());
            }
        }
        // This pop matches the push made in the opening ᜀ(sprᰢ), so the two calls must be paired.
        PopState(script);
    }

    public override void ᜀ(sprᰣ script)
    {
        ᜃ.ᜀ(script);
    }

    public override void ᜁ(sprᰣ script)
    {
        ᜃ.ᜁ(script);
    }

    public override void ᜀ(__n33744b3a830a4ea5c14f7ba5 script)
    {
        ᜃ.ᜀ(script);
    }

    public override void ᜀ(sprỠ script)
    {
        ᜃ.ᜀ(script);
    }

    public override void ᜀ(__n061af98d9e3d804df54fa906 script)
    {
        // Any exception from the first attempt causes a retry with the picture returned by the
        // static ᜀ. A failure in the retry propagates.
        try
        {
            RenderPicture(script);
        }
        catch
        {
            RenderPicture(__n061af98d9e3d804df54fa906.ᜀ(script));
        }
    }

    /// <summary>
    /// Returns the same instance when it already fits. Otherwise the output is exactly the
    /// truncated bounds (at least 1 pixel each), so the aspect is kept only when the bounds are
    /// proportional.
    /// </summary>
    private Image ResizeImage(Image image, float maxWidth, float maxHeight)
    {
        if (image.Width <= maxWidth && image.Height <= maxHeight)
        {
            return image;
        }
        int sourceWidth;
        int sourceHeight;
        int targetWidth, targetHeight;
        sourceWidth = image.Width;
        sourceHeight = image.Height;
        targetWidth = (int)maxWidth > 0 ? (int)maxWidth : 1;
        targetHeight = (int)maxHeight > 0 ? (int)maxHeight : 1;
        Bitmap result = new Bitmap(targetWidth, targetHeight);
        result.SetResolution(image.HorizontalResolution, image.VerticalResolution);
        using (Graphics graphics = Graphics.FromImage(result))
        {
            graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
            graphics.DrawImage(image, new Rectangle(0, 0, targetWidth, targetHeight), new Rectangle(0, 0, sourceWidth, sourceHeight), GraphicsUnit.Pixel);
        }
        return result;
    }

    private void RenderPicture(__n061af98d9e3d804df54fa906 picture)
    {
        Image image = Image.FromStream(new MemoryStream(picture.ᜉ()));
        // Metafiles are rasterized through a PNG round trip so the drawing code below only handles
        // raster images. Results above 300 dpi are shrunk to 55% per side, so 1000x800 becomes
        // 550x440.
        if (image is Metafile)
        {
            using (MemoryStream buffer = new MemoryStream())
            {
                image.Save(buffer, ImageFormat.Png);
                buffer.Position = 0;
                image = Image.FromStream(buffer);
                if (image.HorizontalResolution > 300)
                {
                    image = ResizeImage(image, (int)(image.Width * 0.55), (int)(image.Height * 0.55));
                }
            }
        }
        sprᣇ transform = picture.ᜄ();
        ImageAttributes attributes = null;
        if (picture.ᜇ() != null)
        {
            attributes = new ImageAttributes();
            // The two colors passed here give the low and high ends of the color-key range, and
            // pixels inside that range are drawn transparent.
            attributes.SetColorKey(picture.ᜇ().ᜂ().ᜈ(), picture.ᜇ().ᜁ().ᜈ());
        }
        GraphicsUnit unit = GraphicsUnit.Pixel;
        RectangleF sourceBounds = image.GetBounds(ref unit);
        RectangleF bounds = picture.ᜂ();
        // DrawImage maps the source onto a parallelogram given as upper-left, upper-right and
        // lower-left corners, so these three points cover the picture's bounds.
        PointF[] destination = new[]
        {
            bounds.Location,
            new PointF(bounds.X + bounds.Width, bounds.Y),
            new PointF(bounds.X, bounds.Y + bounds.Height)
        };
        // Unless sprᣇ.ᜀ reports true for the transform, the pixel source rectangle is mapped
        // through it to select the drawn part of the image.
        if (!sprᣇ.ᜀ(transform))
        {
            sourceBounds = transform.ᜀ(sourceBounds);
        }
        // When dsx is set, the image is downsampled to the bounds multiplied by the parent group's
        // factors, and the source rectangle is reset to the whole new image.
        if (dsx)
        {
            __n87ddeee92ed64c8e3edae0bf scale = (((sprᢎ)picture).__ne22aa5195d3e052c35b9387e() as sprᰐ).ᜀ();
            float width = bounds.Width * scale.ᜐ();
            float height = bounds.Height * scale.ᜌ();
            image = this.ᜁ(image, width, height);
            sourceBounds = new RectangleF(0, 0, image.Width, image.Height);
        }
        // The image is disposed right after drawing. When ᜁ replaces it, ᜁ has already disposed
        // the earlier image.
        dsw.DrawImage(image, destination, sourceBounds, unit, attributes);
        if (image != null)
        {
            image.Dispose();
        }
    }

    private Image RenderToBitmap(Image image, RectangleF destination, RectangleF source, GraphicsUnit unit, ImageAttributes attributes)
    {
        Bitmap result;
        try
        {
            // Falls back to the image's own size when the destination has no positive width or
            // height, or when creating the bitmap throws.
            if (destination.Width <= 0 || destination.Height <= 0)
            {
                result = new Bitmap(image.Width, image.Height);
            }
            else
            {
                result = new Bitmap((int)destination.Width, (int)destination.Height);
            }
        }
        catch
        {
            result = new Bitmap(image.Width, image.Height);
        }
        using (Graphics graphics = Graphics.FromImage(result))
        {
            PointF[] points = new[]
            {
                destination.Location,
                new PointF(destination.X + destination.Width, destination.Y),
                new PointF(destination.X, destination.Y + destination.Height)
            };
            graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
            graphics.DrawImage(image, points, source, unit, attributes);
        }
        return result;
    }

    internal Image ᜁ(Image image, float width, float height)
    {
        Image result = image;
        if (image is Bitmap)
        {
            // Bitmaps above 300 dpi on either axis are first resampled to 300 dpi. For example,
            // 1200 px at 600 dpi becomes 600 px. The input is then disposed, so callers must use
            // only the returned image.
            if (image.HorizontalResolution > 300.0F || image.VerticalResolution > 300.0F)
            {
                int resampledWidth;
                int resampledHeight;
                resampledWidth = (int)Math.Round((double)(image.Width * (300.0F / image.HorizontalResolution)));
                resampledHeight = (int)Math.Round((double)(image.Height * (300.0F / image.VerticalResolution)));
                Bitmap resampled;
                resampled = new Bitmap(resampledWidth, resampledHeight);
                resampled.SetResolution(300.0F, 300.0F);
                using (Graphics graphics = Graphics.FromImage(resampled))
                {
                    graphics.DrawImage(image, new RectangleF(0, 0, resampledWidth, resampledHeight));
                }
                image.Dispose();
                result = resampled;
            }
        }
        // Pixel size is capped at 6.25 times the target size. A width of 80 allows up to 500
        // pixels, and a 900-pixel image is redrawn at 500 while keeping its resolution.
        if (width * 6.25 < result.Width || height * 6.25 < result.Height)
        {
            int scaledWidth;
            int scaledHeight;
            scaledWidth = (int)Math.Round(width * 6.25);
            scaledHeight = (int)Math.Round(height * 6.25);
            Bitmap scaled;
            scaled = new Bitmap(scaledWidth, scaledHeight);
            scaled.SetResolution(result.HorizontalResolution, result.VerticalResolution);
            using (Graphics graphics = Graphics.FromImage(scaled))
            {
                graphics.DrawImage(result, new RectangleF(0, 0, scaledWidth, scaledHeight));
            }
            result.Dispose();
            return scaled;
        }
        return result;
    }

    private void PushState(__n4e9bf7187111ce4e26cd49bf element)
    {
        // The surface state is always saved first and restored last in PopState. The transform and
        // clip stacks are used only when the element passes the matching check, and PopState
        // repeats the same checks on the same element to keep the stacks balanced.
        ᜆ.Push(dsw.Save());

        if (__n235c60f5b5e5172e398130cb.ᜁ(element))
        {
            ᜄ.Push(dsw.Transform.Clone());
            using (Matrix transform = sprủ.ᜁ(element.ᜀ()))
            {
                // The stored offset is added only while the transform is still the identity, so it
                // is not stacked on a transform that is already set.
                if (!dsy.IsEmpty && dsw.Transform.IsIdentity)
                {
                    dsw.TranslateTransform(dsy.X, dsy.Y, MatrixOrder.Prepend);
                }
                // Prepending applies the element's transform in its local space, before the
                // transforms of enclosing elements.
                dsw.MultiplyTransform(transform, MatrixOrder.Prepend);
            }
        }

        if (__n235c60f5b5e5172e398130cb.ᜀ(element))
        {
            ᜅ.Push(dsw.Clip.Clone());
            ((sprᢎ)element.ᜁ()).ᜀ(ᜃ);
            // The clip path built into ᜃ is intersected with the current clip, so nested clips can
            // only shrink the drawable area.
            dsw.SetClip(ᜃ.ᜀ(), CombineMode.Intersect);
        }
    }

    private void PopState(__n4e9bf7187111ce4e26cd49bf element)
    {
        // Pops in reverse push order, clip then transform, before restoring the saved state.
        if (__n235c60f5b5e5172e398130cb.ᜀ(element))
        {
            dsw.Clip = (Region)ᜅ.Pop();
        }
        if (__n235c60f5b5e5172e398130cb.ᜁ(element))
        {
            dsw.Transform = (Matrix)ᜄ.Pop();
        }
        dsw.Restore((GraphicsState)ᜆ.Pop());
    }

    static spr᪴()
    {
        // One shared format is built for all instances: the typographic preset with trailing
        // spaces measured.
        ᜇ = new StringFormat(StringFormat.GenericTypographic);
        ᜇ.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
    }

    /// <summary>
    /// 初始化类spr᪴的新实例
    /// </summary>
    public spr᪴()
    {
        // The three stacks start empty and are filled only by PushState and emptied only by
        // PopState.
        ᜃ = new sprᡞ();
        ᜄ = new Stack();
        ᜅ = new Stack();
        ᜆ = new Stack();
    }
}
