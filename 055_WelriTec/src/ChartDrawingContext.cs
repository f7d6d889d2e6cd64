/*
 * Wraps a render target as a page-sized drawing surface for charts. The constructors build a
 * drawing context, a scaling matrix and a canvas clipped to the page rectangle. The drawing
 * methods then issue commands on that canvas, cast to PdfCanvas. Most of them bracket their work
 * in Save and Restore, so each translation, prepended transform or fill colour applies only to
 * that one call. Canvas and Page are the shared state, and Dispose releases the canvas and drops
 * the page.
 */
using LanvoDex.General.Render.ViewLayer;
using System;
using System.Linq;
using System.Drawing;
using sd = System.Drawing;
using System.IO;

internal class ChartDrawingContext:IDisposable
{
    /// <summary>
    /// Backing field for Canvas. The size constructor sets it only when convertPiece is true;
    /// otherwise it stays null until something assigns it through the internal setter.
    /// </summary>
    private RenderTarget _viewRender;
    /// <summary>
    /// Set only by the page constructor, so it stays null when the context is built from a size
    /// alone.
    /// </summary>
    private DocumentPage _page;
    public RenderTarget Canvas
    {
        get
        {
            return _viewRender;
        }
        internal set
        {
            _viewRender = value;
        }
    }
    public DocumentPage Page
    {
        get
        {
            return _page;
        }
    }
    /// <summary>
    /// Takes the size from the page's PDF page and hands the canvas setup to the size constructor,
    /// then records the page so Page can return it.
    /// </summary>
    public ChartDrawingContext( DocumentPage page, bool convertPiece)
        :this(page.GetPdfPage().PageSize, convertPiece)
    {
        int key = 8;
        if (page == null)
        {
            throw new ArgumentNullException(WelriTec.Collections.ColumnCollection.b("[IamG_I[AI]UU", key));
        }
        _page = page;
    }
    /// <summary>
    /// With convertPiece false nothing is built and Canvas stays null. With it true, the page size
    /// becomes a matrix and a pixel size at 72 DPI, and a canvas is created from them. A closed
    /// rectangle over the whole page is then painted and made the clip, so later drawing outside
    /// the page is cut off.
    /// </summary>
    public ChartDrawingContext(SizeF pageSize, bool convertPiece)
    {
        // Scale factor applied to the matrix diagonal and to the pixel size; at 1.0 both pass
        // through unchanged.
        float pieceRatio = 1.0f;
        IDrawingContext context = new DrawingContext3();
        if (convertPiece)
        {
            double pixelWidth;
            double pixelHeight;
            TransformMatrix ctm;
            ConvertToCTMs(pageSize, context, new Resolution(72f, 72f), 0f, 0f, out pixelWidth, out pixelHeight, out ctm);
            TransformMatrix matrix = MatrixFactory.CreateMatrix((float)ctm.GetA() * pieceRatio, ctm.GetB(), ctm.GetC(),
                (float)ctm.GetD() * pieceRatio, ctm.GetE(), ctm.GetF(), context.GetMode());
            // The int casts truncate, so a page 612.7 units wide gives a pixel width of 612.
            context.SetValue(new PageSizeValue((int)(pixelWidth * pieceRatio), (int)(pixelHeight * pieceRatio)));
            // Falls back to an identity matrix if the factory returned none, so CreateCanvas
            // always receives a matrix.
            if (matrix == null)
            {
                matrix = MatrixFactory.CreateMatrix(1f, 0f, 0f, 1f, 0f, 0f, context.GetMode());
            }
            _viewRender = MatrixFactory.CreateCanvas(context, matrix) as RenderTarget;

            RectangleF rect = new RectangleF(0, 0, pageSize.Width, pageSize.Height);
            // Traces the page rectangle corner by corner and closes it; this path becomes the clip
            // region below.
            DrawingPath path = MatrixFactory.CreatePath(context.GetMode());
            path.MoveTo(rect.Left, rect.Top);
            path.LineTo(rect.Left, rect.Bottom);
            path.LineTo(rect.Right, rect.Bottom);
            path.LineTo(rect.Right, rect.Top);
            path.LineTo(rect.Left, rect.Top);
            path.CloseFigure();

            ((PdfCanvas)Canvas).MoveTo(rect.Left, rect.Top);
            ((PdfCanvas)Canvas).GetDevice().PaintPath(path);

            ((PdfCanvas)Canvas).Clip();
        }
    }

    /// <summary>
    /// Measures the source rectangle after an identity transform and scales that extent by DPI/72
    /// to get the output size. It then builds ctm as a scale, offset by x and y and translated by
    /// minus the rectangle's origin. Example: a 612x792 page at 72 DPI gives 612x792 pixels and
    /// factors of 1, while 144 DPI would give 1224x1584 and factors of 2.
    /// </summary>
    private void ConvertToCTMs(SizeF sourceSize, IDrawingContext context, Resolution resolution, float x, float y,
                                out double pSimpleWidth, out double pSimpleHeight, out TransformMatrix ctm)
    {

        RectangleF rect = new RectangleF(0, 0, sourceSize.Width, sourceSize.Height);
        // Max and Min order the corners, so a size with a negative width or height still yields a
        // positive extent.
        float dstWidth = Math.Max(rect.Right, rect.Left);
        float dstHeight = Math.Max(rect.Bottom, rect.Top);
        float srcWidth =Math.Min(rect.Left, rect.Right);
        float srcHeight = Math.Min(rect.Top, rect.Bottom);
        var newCtm = MatrixFactory.CreateMatrix(1f, 0f, 0f, 1f, 0f, 0f, context.GetMode());
        newCtm.Transform(srcWidth, srcHeight, out srcWidth, out srcHeight);
        newCtm.Transform(dstWidth, dstHeight, out dstWidth, out dstHeight);
        float sWidth = Math.Max(dstWidth, srcWidth);
        float sHeight = Math.Max(dstHeight, srcHeight);
        float sX = Math.Min(srcWidth, dstWidth);
        float sY = Math.Min(srcHeight, dstHeight);
 
        double sourceWidth = sWidth - sX;
        double sourceHeight = sHeight - sY;
        double realWidth = sourceWidth;
        double realHeight = sourceHeight;

        pSimpleWidth = resolution.DpiX * realWidth / 72.0;
        pSimpleHeight = resolution.DpiY * realHeight / 72.0;
        // A zero source width or height turns these divisions into 0/0, which makes the factor
        // NaN.
        var widthFactor = (float)(pSimpleWidth / sourceWidth);
        var heightFactor = (float)(pSimpleHeight / sourceHeight);
        ctm = MatrixFactory.CreateMatrix(widthFactor, 0f, 0f, heightFactor, x, y, context.GetMode());
        ctm.Translate(-sX, -sY);
        ctm.Prepend(newCtm);
    }

    public void Save()
    {
        ((PdfCanvas)Canvas).Save();
    }


    public void Restore()
    {
        ((PdfCanvas)Canvas).Restore();
    }

    public void BeginLayer(RectangleF rect)
    {
        var p = MatrixFactory.CreatePath(LayerType.Path, rect.X, rect.Y);
        p.AddRectangle(rect.X, rect.Y, rect.Width, rect.Height);
        Canvas.AddPath(p);
    }

    public void Flush()
    {
        Canvas.Flush();
    }



    public void FillRectangle(sd.Color color, RectangleF rect)
    {
        FillRectangle(color, rect.X, rect.Y, rect.Width, rect.Height);
    }
    /// <summary>
    /// Save and Restore keep the rectangle path and fill colour from reaching later drawing. Only
    /// R, G and B are passed on, so the colour's alpha is dropped.
    /// </summary>
    public void FillRectangle( sd.Color color, float x, float y, float width, float height)
    {
        ((PdfCanvas)Canvas).Save();
        ((PdfCanvas)Canvas).Rectangle(x, y, width, height);
        ((PdfCanvas)Canvas).GetState().SetFillColor(new RgbColor(color.R, color.G, color.B));
        ((PdfCanvas)Canvas).Fill();
        ((PdfCanvas)Canvas).Restore();
    }

    /// <summary>
    /// Converts the GDI+ pen through BrushFactory and strokes a two-point line built from start and
    /// end.
    /// </summary>
    public void DrawLine(sd.Pen pen, PointF start, PointF end)
    {
        var p = BrushFactory.FromPen(pen);
        var points = ShapeNode.CreateLine(start, end);
        Canvas.Stroke(p, points);
    }

    public void DrawText(string drawstring,
        FontDescriptor font, sd.Color brush, PointF point,
        SizeF size,
        TransformBuilder format, StringFormat textfor)
    {
        ((PdfCanvas)Canvas).Save();
        IPolygonSource text = new IPolygonSource(font, BrushProvider.FromColor(brush), BrushProvider.None,
            new PointF(0, 0), drawstring, size, 0f);

        // Any underline bit in the font style turns underlining on.
        if ((font.GetStyle() & sd.FontStyle.Underline) != 0)
        {
            text.Underline = 1;
        }
        // The optional format transform is prepended to the current matrix before the position
        // translation is applied to that same matrix.
        if (TransformBuilder.AreNotEqual(null, format))
        {
            ((PdfCanvas)Canvas).GetState().GetMatrix().Prepend(format.M11(), format.M12(), format.M21(),
                format.M22(), format.OffsetX(), format.OffsetY());
        }

        TransformMatrix matrix = ((PdfCanvas)Canvas).GetState().GetMatrix();
        RectangleF bounds = text.GetBounds();
        // Subtracting bounds.Y aligns the top of the text bounds with point.Y rather than the text
        // origin. For example, bounds.Y of -10 and point.Y of 50 give a vertical translation of
        // 60.
        matrix.Translate(point.X, point.Y - bounds.Y);
        Canvas.Draw(text);
        ((PdfCanvas)Canvas).Restore();
    }

    public void DrawText(string drawstring, FontDescriptor font, System.Drawing.Color brush, float x, float y, StringFormat format)
    {
        ((PdfCanvas)Canvas).Save();
        IPolygonSource text = new IPolygonSource(font, brush, new PointF(0, 0), drawstring);
        ((PdfCanvas)Canvas).GetState().GetMatrix().Translate(x, y - text.GetBounds().Y);
        Canvas.Draw(text);
        ((PdfCanvas)Canvas).Restore();
    }
    
    /// <summary>
    /// Rebuilds a System.Drawing font from its name, size and style, then hands off to the
    /// descriptor overload.
    /// </summary>
    public void DrawText(string drawstring, sd.Font aggFont, sd.Color brush, float x, float y, StringFormat format)
    {
        FontDescriptor font = new FontSource(aggFont.Name, aggFont.Size, aggFont.Style).CreateDescriptor();
        DrawText(drawstring, font, brush, x, y, format);
    }

    /// <summary>
    /// The element is drawn at its own origin, with the matrix shifted to point for this call only.
    /// </summary>
    public void DrawElement(PointF point, DrawingElement element)
    {
        ((PdfCanvas)Canvas).Save();
        ((PdfCanvas)Canvas).GetState().GetMatrix().Translate(point.X, point.Y);
        Canvas.Draw(element);
        ((PdfCanvas)Canvas).Restore();
    }

    public void DrawImage(System.Drawing.Image image, RectangleF rect)
    {
        DrawImage(image, rect, null);
    }
    /// <summary>
    /// Encodes the image into memory and hands its bytes to an EmfCanvas of rect's size placed at
    /// the origin; the matrix then moves it to rect's location. ToArray returns a copy, so the
    /// using block can dispose the stream afterwards.
    /// </summary>
    public void DrawImage(System.Drawing.Image image, RectangleF rect, TransformBuilder transform)
    {
        using (MemoryStream ms = new MemoryStream())
        {
            ImageEncoder.Save(image, ms);
            ((PdfCanvas)Canvas).Save();
            if (TransformBuilder.AreNotEqual(transform, null))
            {
                ((PdfCanvas)Canvas).GetState().GetMatrix().Prepend(transform.M11(), transform.M12(), transform.M21(),
                    transform.M22(), transform.OffsetX(), transform.OffsetY());
            }
            TransformMatrix matrix = ((PdfCanvas)Canvas).GetState().GetMatrix();
            matrix.Translate(rect.Location.X, rect.Location.Y);
            EmfCanvas pDfImage = new EmfCanvas(new PointF(0, 0), rect.Size,
                ms.ToArray());
            Canvas.Draw(pDfImage);
            ((PdfCanvas)Canvas).Restore();
        }
        
    }

    /// <summary>
    /// Disposes the canvas only if one was created or assigned, then clears the page reference.
    /// </summary>
    public void Dispose()
    {
        if (_viewRender != null)
        {
            ((PdfCanvas)_viewRender).Dispose();
        }
        _page = null;
    }
}
