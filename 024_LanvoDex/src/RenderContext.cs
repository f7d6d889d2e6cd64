/*
 * Wraps a graphics sink and forwards path, color, line-style, text-state and image calls to it or
 * to its Page and TextState objects. When constructed with setUp true, it computes a
 * page-to-device matrix from the page bounds and rotation, sizes the context from that result,
 * creates the layer with the matrix, adds a rectangle path over the page bounds and saves the
 * layer state. Every member except IsVisible dereferences Layer, so Layer must be set, by the
 * constructor or the setter, before any of them is called. The visible flag is only stored and
 * returned.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.General.Render.ViewLayer;
using LanvoDex.General.Render.ViewLayer.Entities;
using LanvoDex.General.Render.ColorSpace;
using LanvoDex.General.Render.ViewLayer.IndependentLayer;

internal class RenderContext
{
    /// <summary>
    /// Receives all drawing calls; stays null unless the constructor runs with setUp true or the
    /// Layer setter is used.
    /// </summary>
    private IGraphicsSink layer;
    private bool visible;

    internal IGraphicsSink Layer
    {
        get { return layer; }
        set { layer = value; }
    }

    /// <summary>
    /// The layer's page object also holds the stroke and fill colors, color spaces and line
    /// settings used by the methods below.
    /// </summary>
    internal BlendModeTarget ColorState
    {
        get { return Layer.Page; }
    }

    internal ITextState TextState
    {
        get { return Layer.TextState; }
    }

    internal bool IsVisible
    {
        get { return visible; }
        set { visible = value; }
    }

    internal PDFColorSpace StrokeColorSpace
    {
        // The cast throws InvalidCastException if the page holds an IColorSpace that is not a
        // PDFColorSpace.
        get { return (PDFColorSpace)Layer.Page.GetStrokeColorSpace(); }
        set { Layer.Page.SetStrokeColorSpace((IColorSpace)value); }
    }

    internal PDFColorSpace FillColorSpace
    {
        get { return (PDFColorSpace)Layer.Page.GetFillColorSpace(); }
        set { Layer.Page.SetFillColorSpace((IColorSpace)value); }
    }

    /// <summary>
    /// With setUp false nothing is initialized, so Layer must be assigned afterwards.
    /// </summary>
    public RenderContext(PdfPage page, PdfGraphicsContext context, bool setUp)
    {
        if (setUp)
        {
            // Scale is fixed at 1, so the M11 and M22 multiplications and the pixel size keep the
            // computed values unchanged.
            float scale = 1f;
            double width;
            double height;
            FontEncoding pageMatrix;
            // A 72 by 72 size makes width and height equal the rotated bounds in points, because
            // CalculatePageMatrix divides by 72; with extraRotation 0 the landscape flag has no
            // effect.
            CalculatePageMatrix(page, context, new PageSize(72f, 72f), 0f, 0f, true, 0, out width, out height, out pageMatrix);
            FontEncoding matrix = FontFactory.CreateMatrix((float)pageMatrix.GetM11() * scale, pageMatrix.GetM12(), pageMatrix.GetM21(), (float)pageMatrix.GetM22() * scale, pageMatrix.GetOffsetX(), pageMatrix.GetOffsetY(), context.GetLayerType());
            // The int cast truncates, so a width of 612.9 gives 612 pixels.
            context.SetSize(new PixelSize((int)(width * scale), (int)(height * scale)));
            if (matrix == null)
            {
                matrix = FontFactory.CreateMatrix(1f, 0f, 0f, 1f, 0f, 0f, context.GetLayerType());
            }
            Layer = FontFactory.CreateLayer(context, matrix);
            RectangleF rectangleF = page.GetBounds();
            // Builds a closed rectangle that starts and ends at the left-top corner of the page
            // bounds; Save then pushes the layer state with that path already added.
            DrawTarget path = FontFactory.CreatePath(context.GetLayerType());
            path.MoveTo((float)rectangleF.Left, (float)rectangleF.Top);
            path.LineTo((float)rectangleF.Left, (float)rectangleF.Bottom);
            path.LineTo((float)rectangleF.Right, (float)rectangleF.Bottom);
            path.LineTo((float)rectangleF.Right, (float)rectangleF.Top);
            path.LineTo((float)rectangleF.Left, (float)rectangleF.Top);
            path.CloseFigure();
            Layer.MoveCursor((float)rectangleF.Left, (float)rectangleF.Top);
            Layer.Writer.AddPath(path);
            Layer.Save();
        }
    }

    /// <summary>
    /// Normalises the bounds so left and top are the minima, folds the page rotation into 0 to 359
    /// degrees, optionally adds extraRotation, rotates two corners, then scales so the rotated box
    /// spans size/72 units per point and is shifted to offsetX, offsetY.
    /// </summary>
    private void CalculatePageMatrix(PdfPage page, PdfGraphicsContext context, PageSize size, float offsetX, float offsetY, bool landscape, int extraRotation, out double width, out double height, out FontEncoding matrix)
    {
        double angle = 0d;
        RectangleF rectangleF = page.GetBounds();
        float right = (float)Math.Max(rectangleF.Right, rectangleF.Left);
        float bottom = (float)Math.Max(rectangleF.Bottom, rectangleF.Top);
        float left = (float)Math.Min(rectangleF.Left, rectangleF.Right);
        float top = (float)Math.Min(rectangleF.Top, rectangleF.Bottom);
        float boxWidth = right - left;
        float boxHeight = bottom - top;
        PdfPageRotateAngle pdfPageRotateAngle = page.GetRotation();
        if (pdfPageRotateAngle != PdfPageRotateAngle.RotateAngle0)
        {
            // The rotation enum's integer value is treated as a count of quarter turns; the loops
            // bring any result into 0 to 359, so -1 gives -90 and then 270.
            angle = (int)pdfPageRotateAngle * 90;
            while (angle < 0d)
            {
                angle += 360d;
            }
            while (angle >= 360d)
            {
                angle -= 360d;
            }
        }
        if (extraRotation != 0)
        {
            // Swaps width and height once per quarter turn, so 90 and 270 swap them and 180 leaves
            // them as they were.
            for (int turn = 0; turn < angle / 90d; turn++)
            {
                float swap = boxWidth;
                boxWidth = boxHeight;
                boxHeight = swap;
            }
            // ExtraRotation is added only when the turned box is wider than tall with landscape
            // true, or taller than wide with landscape false.
            if (landscape ? boxWidth > boxHeight : boxHeight > boxWidth)
            {
                angle += extraRotation;
            }
        }
        FontEncoding rotationMatrix;
        if (angle == 0d)
        {
            rotationMatrix = FontFactory.CreateMatrix(1f, 0f, 0f, 1f, 0f, 0f, context.GetLayerType());
        }
        else
        {
            rotationMatrix = CreateRotationMatrix(angle, right, bottom, context.GetLayerType());
        }
        // Only two opposite corners are transformed, which is why the minima and maxima are taken
        // again below.
        rotationMatrix.TransformPoint(left, top, out left, out top);
        rotationMatrix.TransformPoint(right, bottom, out right, out bottom);
        float maxX = Math.Max(right, left);
        float maxY = Math.Max(bottom, top);
        float minX = Math.Min(left, right);
        float minY = Math.Min(top, bottom);
        double rotatedWidth = maxX - minX;
        double rotatedHeight = maxY - minY;
        // With size 72 the width equals rotatedWidth; with 144 it doubles, so 612 points become
        // 1224.
        width = size.Width * rotatedWidth / 72d;
        height = size.Height * rotatedHeight / 72d;
        // Each scale equals size/72; bounds of zero width or height make this zero divided by
        // zero, which yields NaN.
        float scaleX = (float)(width / rotatedWidth);
        float scaleY = (float)(height / rotatedHeight);
        matrix = FontFactory.CreateMatrix(scaleX, 0f, 0f, scaleY, offsetX, offsetY, context.GetLayerType());
        // The translation by the rotated box's minimum corner and the rotation are combined in
        // this order; the order decides which transform applies first, so swapping the two calls
        // changes the matrix.
        matrix.Translate(-minX, -minY);
        matrix.Multiply(rotationMatrix);
    }

    private FontEncoding CreateRotationMatrix(double angle, float x, float y, LayerType layerType)
    {
        double[] array = GetRotationElements(angle, x, y);
        // Elements are used in array order: the two rotation rows, then the x and y offsets.
        FontEncoding result = FontFactory.CreateMatrix((float)array[0], (float)array[1], (float)array[2], (float)array[3], (float)array[4], (float)array[5], layerType);
        return result;
    }

    /// <summary>
    /// The offsets are chosen by the truncated angle, so only angles in 90, 180 or 270 to just
    /// under the next whole degree get them; 45 gets zero offsets, while 90.5 truncates to 90 and
    /// gets them.
    /// </summary>
    internal static double[] GetRotationElements(double angle, float x, float y)
    {
        while (angle < 0d)
        {
            angle += 360d;
        }
        while (angle >= 360d)
        {
            angle -= 360d;
        }
        double radians = angle * Math.PI / 180d;
        float offsetX = 0f;
        float offsetY = 0f;
        switch ((int)angle)
        {
            case 90:
                offsetX = 0f;
                // At 90 degrees the y offset is the x argument; at 270 the x offset is the y
                // argument; at 180 both are used.
                offsetY = x;
                break;
            case 180:
                offsetX = x;
                offsetY = y;
                break;
            case 270:
                offsetX = y;
                offsetY = 0f;
                break;
        }
        // Every value passes through float, so for 90 degrees the cosine entries are a tiny
        // nonzero value rather than exactly 0.
        return new double[6]
        {
            (float)Math.Cos(radians),
            0f - (float)Math.Sin(radians),
            (float)Math.Sin(radians),
            (float)Math.Cos(radians),
            offsetX,
            offsetY
        };
    }

    public void Save()
    {
        Layer.Save();
    }

    public void Restore()
    {
        Layer.Restore();
    }

    public void SetStrokeColor(Color value)
    {
        // The Color is wrapped in a ColorHolder before the page stores it; SetFillColor does the
        // same for the fill color.
        ColorValue color = new ColorHolder(value);
        Layer.Page.SetStrokeColor(color);
    }

    public void SetFillColor(Color value)
    {
        ColorValue color = new ColorHolder(value);
        Layer.Page.SetFillColor(color);
    }

    internal PDFColorSpace FillColorSpaceValue()
    {
        // Same cast and failure mode as the FillColorSpace getter.
        return (PDFColorSpace)Layer.Page.GetFillColorSpace();
    }

    internal void SetFillColorSpaceValue(IColorSpace value)
    {
        Layer.Page.SetFillColorSpace(value);
    }

    internal PDFColorSpace StrokeColorSpaceValue()
    {
        return (PDFColorSpace)Layer.Page.GetStrokeColorSpace();
    }

    internal void SetStrokeColorSpaceValue(IColorSpace value)
    {
        Layer.Page.SetStrokeColorSpace(value);
    }

    public void ConcatMatrix(Matrix value)
    {
        // Passes M11, M12, M21, M22, dx and dy in that order; Matrix.Elements builds a new array
        // on every access, so six arrays are created here.
        Layer.SetMatrix(value.Elements[0], value.Elements[1], value.Elements[2], value.Elements[3], value.Elements[4], value.Elements[5]);
    }

    internal void AddRectangle(float x, float y, float width, float height)
    {
        Layer.AddRectangle(x, y, width, height);
    }

    internal void ApplyPattern(Pattern2 value)
    {
        Layer.ApplyPattern(value);
    }

    internal void DrawPath(Pattern2 value)
    {
        Layer.DrawPath(value);
    }

    public void BeginText()
    {
        Layer.Rewind();
    }

    public void EndText()
    {
        Layer.Reset();
    }

    public void SetLineWidth(float width)
    {
        Layer.Page.SetLineWidth(width);
    }

    public void SetLineCap(int lineCap)
    {
        Layer.Page.SetLineCap((LineCap)lineCap);
    }

    public void SetDashPattern(float[] dashes)
    {
        // An empty array is passed on as null; a null dashes argument throws
        // NullReferenceException at the Length check.
        if (dashes.Length > 0)
        {
            Layer.Page.SetDashPattern(dashes);
        }
        else
        {
            Layer.Page.SetDashPattern(null);
        }
    }

    public void SetLineJoin(int lineJoin)
    {
        Layer.Page.SetLineJoin((LineJoin)lineJoin);
    }

    public void MoveTo(float value)
    {
        // Marks the page's path as open; EndPath clears the same flag.
        Layer.Page.SetStartPoint(value);
        Layer.Page.SetPathOpen(true);
    }

    public void SetMiterLimit(float limit)
    {
        Layer.Page.SetMiterLimit(limit);
    }

    public void LineTo(float[] point)
    {
        // Only the first two elements are read; a shorter array throws IndexOutOfRangeException.
        Layer.MoveCursor(point[0], point[1]);
    }

    public void ClosePath()
    {
        Layer.ClosePath();
    }

    public void Stroke()
    {
        // Each painting method runs one layer operation and then BeginDocument.
        Layer.Resume();
        Layer.BeginDocument();
    }

    public void Fill()
    {
        Layer.Clip();
        Layer.BeginDocument();
    }

    public void FillAndStroke()
    {
        Layer.Fill();
        Layer.BeginDocument();
    }

    public void NewPath()
    {
        Layer.Stroke();
    }

    public void ClipAndStroke()
    {
        Layer.Shade();
        Layer.BeginDocument();
    }

    public void SetRenderingIntent()
    {
        Layer.TranslateGraphics();
        Layer.BeginDocument();
    }

    public void ClipFillAndStroke()
    {
        Layer.RotateGraphics();
        Layer.BeginDocument();
        // This is the only painting method that also calls EndDocument after BeginDocument.
        Layer.EndDocument();
    }

    public void ClipStroke()
    {
        Layer.SkewGraphics();
        Layer.BeginDocument();
    }

    public void ClipFill()
    {
        Layer.ScaleGraphics();
        Layer.BeginDocument();
    }

    public void EndPath()
    {
        Layer.BeginGroup();
        Layer.Page.SetPathOpen(false);
    }

    public void ClipPath()
    {
        Layer.EndGroup();
    }

    public void MoveToPoint(float[] point)
    {
        Layer.MoveTextPosition(point[0], point[1]);
    }

    public void RotateText(float[] point)
    {
        float x = point[0];
        float y = point[1];
        // The text rise is set to the negated y before the text position moves by x and y.
        Layer.TextState.SetTextRise(-y);
        Layer.MoveTextPosition(x, y);
    }

    public void ShowTextLine()
    {
        // Moves down by one leading, so a leading of 12 moves the text position by (0, -12).
        float leading = (float)Layer.TextState.GetLeading();
        Layer.MoveTextPosition(0f, -leading);
    }

    public void SetTransform(float[] elements)
    {
        // The array must hold at least six elements, used in matrix order.
        Layer.ApplyTransform(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
    }

    public void SetCharacterSpacing(double spacing)
    {
        Layer.TextState.SetCharacterSpacing(spacing);
    }

    public void SetWordSpacing(double spacing)
    {
        Layer.TextState.SetWordSpacing(spacing);
    }

    internal void SetTextRenderingMode(int mode)
    {
        Layer.TextState.SetRenderingMode((TextRenderingMode)mode);
    }

    internal void SetRenderingIntentByName(string name)
    {
        int intent;
        // A numeric string is cast straight to RenderingIntents, so any integer, defined in the
        // enum or not, is passed through.
        if (int.TryParse(name, out intent))
        {
            Layer.Page.SetRenderingIntent((RenderingIntents)intent);
            return;
        }
        // A null name and any name that matches no comparison both fall back to
        // RelativeColorimetric.
        if (name == null)
        {
            Layer.Page.SetRenderingIntent(RenderingIntents.RelativeColorimetric);
        }
        else if (name == PdfNamedAction.b("", 2))
        {
            Layer.Page.SetRenderingIntent(RenderingIntents.AbsoluteColorimetric);
        }
        else if (name == PdfNamedAction.b("", 2))
        {
            Layer.Page.SetRenderingIntent(RenderingIntents.RelativeColorimetric);
        }
        else if (name == PdfNamedAction.b("", 2))
        {
            Layer.Page.SetRenderingIntent(RenderingIntents.Saturation);
        }
        else if (name == PdfNamedAction.b("", 2))
        {
            Layer.Page.SetRenderingIntent(RenderingIntents.Perceptual);
        }
        else
        {
            Layer.Page.SetRenderingIntent(RenderingIntents.RelativeColorimetric);
        }
    }

    public void SetFont(FontResource font, float size)
    {
        // The font is stored first and then its size, both on the layer's text state.
        Layer.TextState.SetFont((object)font);
        Layer.TextState.SetFontSize(size);
    }

    public void SetTextRise(float value)
    {
        Layer.TextState.SetTextRise(value);
    }

    public void SetLeading(float value)
    {
        Layer.TextState.SetLeading(value);
    }

    public void SetHorizontalScaling(float value)
    {
        Layer.TextState.SetHorizontalScaling(value);
    }

    public void DrawBitmap(Bitmap image, bool smask)
    {
        // The image resource is built from the layer's own Layer object and the smask flag and
        // then set as the layer's brush.
        ImageResource image2 = FontFactory.CreateImage(Layer.Layer, image, smask);
        Layer.SetBrush(image2);
    }

    public void DrawImage(Image image, bool smask)
    {
        // The as cast yields null for an Image that is not a Bitmap, such as a Metafile, and that
        // null is what CreateImage receives.
        ImageResource image2 = FontFactory.CreateImage(Layer.Layer, image as Bitmap, smask);
        Layer.SetBrush(image2);
    }
}
