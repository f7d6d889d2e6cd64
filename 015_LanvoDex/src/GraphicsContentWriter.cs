/*
 * Translates pens, brushes and images into content-stream output, sending each operator through
 * renderContext.Adapter or contentWriter. Pens go through WriteElement, which sets colour or
 * brush, width, cap, join, an optional miter limit and, for non-solid pens, a dash array scaled by
 * the pen width. Hatch, texture and linear gradient brushes are registered in resourceRegistry as
 * a pattern or shading and referenced by name. Images are placed by mapping the unit square onto
 * the target rectangle inside a saved graphics state, then either referenced as a registered
 * XObject or written inline.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

internal partial class GraphicsContentWriter
{
    private readonly RenderContext renderContext;

    private readonly ResourceRegistry2 resourceRegistry;

    private static readonly float[] emptyDash = new float[0];

    /// <summary>
    /// Dash arrays are in units of pen width; GetDashPattern clones and scales them, so these
    /// shared arrays stay unchanged.
    /// </summary>
    private static readonly float[] dashPattern = new float[2] { 3f, 1f };

    private static readonly float[] dashDotDash = new float[4] { 3f, 1f, 1f, 1f };

    private static readonly float[] dashDotDotDash = new float[6] { 3f, 1f, 1f, 1f, 1f, 1f };

    private static readonly float[] dotPattern = new float[2] { 1f, 1f };

    private GraphicsContentWriter()
    {
    }

    internal GraphicsContentWriter(RenderContext context, ResourceRegistry2 resources, PdfContentWriter writer)
    {
        renderContext = context;
        resourceRegistry = resources;
        contentWriter = writer;
    }

    internal void Write(PenSettings pen)
    {
        WriteElement(pen, false);
    }

    internal void WriteElement(PenSettings pen, bool useBrush)
    {
        // A non-solid pen, or any pen when useBrush is true, is painted with its brush as a
        // stroke; only a solid pen on the default path sets a plain stroke colour.
        if (pen.PenKind != PenType.SolidColor || useBrush)
        {
            WriteResource(pen.Brush(), true);
        }
        else
        {
            renderContext.Adapter.SetColor(pen.StrokeColor(), true, contentWriter);
        }
        renderContext.Adapter.SetLineWidth(pen.Width(), contentWriter);
        int lineCap = GetLineCap(pen);
        renderContext.Adapter.SetLineCap(lineCap, contentWriter);
        int lineJoin = GetLineJoin(pen);
        renderContext.Adapter.SetLineJoin(lineJoin, contentWriter);
        // Only MiterClipped sets a miter limit; plain Miter maps to join 0 without one.
        if (pen.LineJoin() == LineJoin.MiterClipped)
        {
            renderContext.Adapter.SetMiterLimit(pen.MiterLimit(), contentWriter);
        }
        // A solid pen stops here and emits no dash pattern at all.
        if (pen.DashStyle() == DashStyle.Solid)
        {
            return;
        }
        // A flat line cap (0) is replaced by the pen's dash cap, Round giving 1 and anything else
        // 0; the dash lengths are adjusted whenever the final cap is non-zero.
        int dashCap = 0;
        if (lineCap == 0)
        {
            dashCap = GetDashCap(pen);
            renderContext.Adapter.SetLineCap(dashCap, contentWriter);
        }
        float[] array = GetDashPattern(pen, lineCap != 0 || dashCap != 0);
        renderContext.Adapter.SetDashPattern(array, pen.DashOffset(), contentWriter);
    }

    internal void WriteResource(PsBrush brush, bool stroke)
    {
        // Brush kinds are tried in order: solid, hatch or texture, linear gradient; any other
        // brush type writes nothing.
        SolidPaintBrush solidBrush = brush as SolidPaintBrush;
        if (solidBrush != null)
        {
            renderContext.Adapter.SetColor(solidBrush.Pattern().GetColor(), stroke, contentWriter);
            return;
        }
        PsTextureBrush textureBrush = brush as PsTextureBrush;
        HatchBrush2 hatchBrush = brush as HatchBrush2;
        if (hatchBrush != null || textureBrush != null)
        {
            // Hatch and texture brushes share one path: the registry supplies the pattern
            // resource, the colour space is set, and the pattern name is emitted with an operator
            // chosen by stroke.
            BrushPatternBase pattern = resourceRegistry.GetOrAddPattern(brush);
            renderContext.Adapter.SetColorSpace(LabelPair2.Unnamed(), stroke, contentWriter);
            contentWriter.WriteOperandTriple(LanvoDex.Actions.PdfNamedAction.b("", 8), pattern.Name(), stroke ? LanvoDex.Actions.PdfNamedAction.b("", 8) : LanvoDex.Actions.PdfNamedAction.b("", 8));
            return;
        }
        LinearGradientBrush2 gradientBrush = brush as LinearGradientBrush2;
        if (gradientBrush != null)
        {
            ShadingResource shading = resourceRegistry.GetOrAddShading(brush);
            renderContext.Adapter.SetColorSpace(LabelPair2.Unnamed(), stroke, contentWriter);
            contentWriter.WriteOperandTriple(LanvoDex.Actions.PdfNamedAction.b("", 8), shading.Name(), LanvoDex.Actions.PdfNamedAction.b("", 8));
        }
    }

    internal void WriteBitmap(Bitmap bitmap, PointF location, SizeF size)
    {
        PageCache image = new PageCache(bitmap);
        WriteImageSource(image, location, size);
    }

    internal void WriteJpegBytes(byte[] data, PointF location, SizeF size)
    {
        MemoryStream memoryStream = new MemoryStream(data);
        Size imageSize;
        // The bytes are decoded only to learn the pixel size; the stream is disposed even if
        // decoding throws, and the original bytes go to JpegImageSource.
        try
        {
            Image image = Image.FromStream(memoryStream);
            imageSize = image.Size;
        }
        finally
        {
            memoryStream.Dispose();
        }
        JpegImageSource jpegImage = new JpegImageSource(data, imageSize);
        // Primary's image compression is switched to Jpeg before the image is written.
        renderContext.Primary.SetImageCompression(LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfImageCompressionCore.Jpeg);
        WriteImageSource(jpegImage, location, size);
    }

    internal void WriteJpegBytesWithId(byte[] data, PointF location, SizeF size, long id)
    {
        MemoryStream memoryStream = new MemoryStream(data);
        Size imageSize;
        try
        {
            Image image = Image.FromStream(memoryStream);
            imageSize = image.Size;
        }
        finally
        {
            memoryStream.Dispose();
        }
        JpegImageSource jpegImage = new JpegImageSource(data, imageSize);
        renderContext.Primary.SetImageCompression(LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfImageCompressionCore.Jpeg);
        WriteImageSourceWithId(jpegImage, location, size, id);
    }

    internal void WriteBitmapWithId(Bitmap bitmap, PointF location, SizeF size, long id)
    {
        PageCache image = new PageCache(bitmap);
        WriteImageSourceWithId(image, location, size, id);
    }

    internal void WriteImageSource(ImageData2 image, PointF location, SizeF size)
    {
        renderContext.Adapter.SaveState(contentWriter);
        // Maps the unit image square onto the target with y flipped: for location (10,20) and size
        // (100,50), image point (0,0) lands at (10,70) and (1,1) at (110,20).
        Matrix matrix = new Matrix(size.Width, 0f, 0f, 0f - size.Height, location.X, location.Y + size.Height);
        renderContext.Adapter.ConcatMatrix(matrix, contentWriter);
        // Images with transparency, or whose colour space is the Relaxed instance (compared by
        // reference), become registered XObjects referenced by name; others are written inline
        // through WriteImageHeader. HatchBrushPattern always reports Relaxed, so it always takes
        // the first branch.
        if (!image.IsOpaque() || ReferenceEquals(image.GetColorSpace(), LabelPair2.Relaxed()))
        {
            ImageObjectWriter imageObject = resourceRegistry.AddXObject(image);
            contentWriter.WriteOperandPair(LanvoDex.Actions.PdfNamedAction.b("", 6), imageObject.Name());
        }
        else
        {
            ImageObjectWriter.WriteImageHeader(contentWriter, image);
        }
        renderContext.Adapter.RestoreState(contentWriter);
    }

    internal void WriteImageSourceWithId(ImageData2 image, PointF location, SizeF size, long id)
    {
        renderContext.Adapter.SaveState(contentWriter);
        Matrix matrix = new Matrix(size.Width, 0f, 0f, 0f - size.Height, location.X, location.Y + size.Height);
        renderContext.Adapter.ConcatMatrix(matrix, contentWriter);
        if (!image.IsOpaque() || ReferenceEquals(image.GetColorSpace(), LabelPair2.Relaxed()))
        {
            // Uses the caller's id with GetOrAddXObjectById instead of AddXObject; otherwise the
            // same as WriteImageSource.
            ImageObjectWriter imageObject = resourceRegistry.GetOrAddXObjectById(image, id);
            contentWriter.WriteOperandPair(LanvoDex.Actions.PdfNamedAction.b("", 11), imageObject.Name());
        }
        else
        {
            ImageObjectWriter.WriteImageHeader(contentWriter, image);
        }
        renderContext.Adapter.RestoreState(contentWriter);
    }

    private static int GetLineCap(PenSettings pen)
    {
        // The start cap takes precedence: Square gives 2, Round gives 1; only when it is neither
        // is the end cap checked, and anything else yields 0. A Flat start with a Round end gives
        // 1.
        LineCap startCap = pen.StartCap();
        switch (startCap)
        {
            case LineCap.Square:
                return 2;
            case LineCap.Round:
                return 1;
        }
        LineCap endCap = pen.EndCap();
        switch (endCap)
        {
            case LineCap.Square:
                return 2;
            case LineCap.Round:
                return 1;
        }
        return 0;
    }

    private static int GetLineJoin(PenSettings pen)
    {
        // Bevel gives 2, Round gives 1; Miter, MiterClipped and any other join give 0.
        switch (pen.LineJoin())
        {
            case LineJoin.Bevel:
                return 2;
            case LineJoin.Round:
                return 1;
        }
        return 0;
    }

    private static int GetDashCap(PenSettings pen)
    {
        if (pen.DashCapStyle() == DashCap.Round)
        {
            return 1;
        }
        return 0;
    }

    private static float[] GetDashPattern(PenSettings pen, bool roundCap)
    {
        float[] array;
        switch (pen.DashStyle())
        {
            case DashStyle.Solid:
                array = emptyDash;
                break;
            case DashStyle.Dash:
                array = dashPattern;
                break;
            case DashStyle.Dot:
                array = dotPattern;
                break;
            case DashStyle.DashDot:
                array = dashDotDash;
                break;
            case DashStyle.DashDotDot:
                array = dashDotDotDash;
                break;
            case DashStyle.Custom:
                array = pen.DashPattern();
                break;
            default:
                throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", 6));
        }
        // Cloned before scaling so neither the static arrays nor the array returned by the pen is
        // altered.
        array = array.Clone() as float[];
        ScaleDashPattern(pen, array, roundCap);
        return array;
    }

    private static void ScaleDashPattern(PenSettings pen, float[] pattern, bool roundCap)
    {
        // Width is clamped to at least 1: Dash {3,1} stays {3,1} at width 0.5 and becomes {6,2} at
        // width 2. With roundCap, entries where IsOdd(i) is false lose 1 and the others gain 1
        // before the multiplication.
        float width = Math.Max(pen.Width(), 1f);
        for (int i = 0; i < pattern.Length; i++)
        {
            if (!DataUtilities.IsOdd(i))
            {
                float dash = pattern[i];
                if (roundCap)
                {
                    dash -= 1f;
                }
                pattern[i] = dash * width;
            }
            else
            {
                float gap = pattern[i];
                if (roundCap)
                {
                    gap += 1f;
                }
                pattern[i] = gap * width;
            }
        }
    }
}
