/*
 * Forwards fill, transform and clip calls to two targets at once: the System.Drawing Graphics
 * returned by GetGraphics and the PDF canvas returned by Canvas(). Each fill method converts the
 * GDI+ brush and geometry to PDF types and places the canvas call between FlushPending and
 * ResetState2. Transform setters update the Graphics and the canvas matrix together, most of them
 * passing "q" to awwy first, while ResetTransform2 and RestoreState pass "Q". Most clip methods
 * change only the Graphics clip and set hasPendingState, and ApplyClip with GetClipPath later
 * turns that clip into a canvas clip. SaveState and RestoreState link each GraphicsState to a
 * PdfGraphicsState through containerStates.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Graphics;

internal partial class FontResolver3 : IDisposable
{
    /// <summary>
    /// The GDI+ point and type arrays go straight into a PdfPath, so subpaths and curves keep their
    /// structure; a texture brush also gets a pattern matrix before the fill.
    /// </summary>
    public void FillPath(Brush brush, GraphicsPath path)
    {
        // Check parameters
        if (brush == null)
            throw new ArgumentNullException("brush");
        if (path == null)
            throw new ArgumentNullException("path");

        FlushPending();
        PdfBrush pdfBrush = ToPdfBrush(brush);
        PdfPath pdfPath = new PdfPath(path.PathPoints, path.PathTypes);

        if (pdfBrush is PdfTilingBrush && brush is TextureBrush)
        {
            TextureBrush textureBrush = brush as TextureBrush;
            pdfPath.GetBounds();
            // Clone gives a separate Matrix, so the translations and scaling below leave the
            // canvas matrix unchanged.
            Matrix transform = Canvas().Matrix.abxb().Clone();
            // Elements[3] is the vertical scale of the brush transform, so a 50-pixel-high image
            // scaled by 2 gives imageHeight 100.
            float imageHeight = textureBrush.Image.Height * textureBrush.Transform.Elements[3];

            // Vertical flip modes shift by two image heights and the other modes by one; with
            // imageHeight 100 and OffsetY 10, TileFlipY moves y by -210 and Tile moves it by -110.
            if (textureBrush.WrapMode == WrapMode.TileFlipY ||
                textureBrush.WrapMode == WrapMode.TileFlipXY)
                transform.Translate(textureBrush.Transform.OffsetX,
                    -textureBrush.Transform.OffsetY - 2f * imageHeight);
            else if (textureBrush.WrapMode == WrapMode.Tile
                || textureBrush.WrapMode == WrapMode.TileFlipX
                || textureBrush.WrapMode == WrapMode.Clamp)
                transform.Translate(textureBrush.Transform.OffsetX,
                    -textureBrush.Transform.OffsetY - imageHeight);

            // Only the diagonal scale factors Elements[0] and Elements[3] are applied, after the
            // translation.
            transform.Scale(textureBrush.Transform.Elements[0], textureBrush.Transform.Elements[3]);
            (pdfBrush as PdfTilingBrush).axel(transform);
        }

        Canvas().DrawPath(pdfBrush, pdfPath);
        ResetState2();
    }

    public void FillPie(Brush brush, float x, float y, float width, float height, float startAngle, float sweepAngle)
    {
        // Check parameters
        if (brush == null)
            throw new ArgumentNullException("brush");

        FlushPending();
        RectangleF bounds = new RectangleF(x, y, width, height);
        PdfBrush pdfBrush = ToPdfBrush(brush);

        Canvas().DrawPie(pdfBrush, bounds, startAngle, sweepAngle);
        ResetState2();
    }

    public void FillPolygon(Brush brush, PointF[] points)
    {
        // Check parameters
        if (brush == null)
            throw new ArgumentNullException("brush");
        if (points == null)
            throw new ArgumentNullException("points");

        FlushPending();
        PdfBrush pdfBrush = ToPdfBrush(brush);
        Canvas().DrawPolygon(pdfBrush, points);

        ResetState2();
    }

    public void FillRectangles(Brush brush, RectangleF[] rects)
    {
        // Check parameters
        if (brush == null)
            throw new ArgumentNullException("brush");
        if (rects == null)
            throw new ArgumentNullException("rects");

        FlushPending();
        PdfBrush pdfBrush = ToPdfBrush(brush);
        // Every rectangle uses the same converted brush; an empty array draws nothing but still
        // reaches ResetState2.
        for (int i = 0; i < rects.Length; i++)
        {
            RectangleF rect = rects[i];
            Canvas().DrawRectangle(pdfBrush, rect);
        }

        ResetState2();
    }

    public void FillRegion(Brush brush, Region region)
    {
        // Check parameters
        if (brush == null)
            throw new ArgumentNullException("brush");
        if (region == null)
            throw new ArgumentNullException("region");

        FlushPending();
        Matrix transform = GetGraphics().Transform;
        // GetRegionScans applies the current Graphics transform before it splits the region into
        // rectangles, which FillRectangles then fills one by one.
        RectangleF[] scans = region.GetRegionScans(transform);
        FillRectangles(brush, scans);
        ResetState2();
    }

    public void MultiplyTransform2(Matrix matrix, MatrixOrder order)
    {
        if (matrix == null)
            throw new ArgumentNullException("matrix");

        // The Graphics receives the raw matrix, while the canvas receives the matrix that
        // CreateFlippedMatrix builds from it.
        GetGraphics().MultiplyTransform(matrix, order);
        Canvas().awwy("q");
        TransformMatrix m = CreateFlippedMatrix(matrix);
        Canvas().awwx(m);
    }

    public void TranslateClip2(float dx, float dy)
    {
        // Set new current clip path
        GetGraphics().TranslateClip(dx, dy);
        hasPendingState = true;
    }

    public void ResetClip2()
    {
        // Set new current clip path
        GetGraphics().ResetClip();
    }

    public void ResetTransform2()
    {
        // RefreshGraphicsState rebuilds the canvas state before the Graphics transform is cleared.
        Canvas().awwy("Q");

        ResetState();
        RefreshGraphicsState();
        GetGraphics().ResetTransform();
    }

    public void RotateTransform2(float angle, MatrixOrder order)
    {
        // Perform action
        Canvas().awwy("q");
        GetGraphics().RotateTransform(angle, order);
        Canvas().RotateTransform(angle);
    }

    public GraphicsState SaveState()
    {
        // Prepare graphics state
        Canvas().awwy("q");
        ResetState();
        MarkDisposed();

        // Perform action
        PdfGraphicsState pdfState = Canvas().Save();
        GraphicsState state = GetGraphics().Save();

        containerStates[state] = pdfState;

        return state;
    }

    public void RestoreState(GraphicsState state)
    {
        Canvas().awwy("Q");
        // The entry is cast with as, so the canvas is restored only when the entry is a
        // PdfGraphicsState; the Graphics is restored in either case.
        PdfGraphicsState pdfState = (containerStates[state] as PdfGraphicsState);
        if (pdfState != null)
        {
            Canvas().Restore(pdfState);
        }

        GetGraphics().Restore(state);

        hasPendingState = true;
        disposed = true;

        // With isPrinting set, the next RefreshGraphicsState clears both flags and skips its
        // Restore call.
        hasContainer = false;
        isPrinting = true;
    }

    public void ScaleTransform2(float sx, float sy, MatrixOrder order)
    {
        Canvas().awwy("q");
        GetGraphics().ScaleTransform(sx, sy, order);
        Canvas().ScaleTransform(sx, sy);
    }

    public void SetClipPath(GraphicsPath path, CombineMode combineMode)
    {
        GetGraphics().SetClip(path, combineMode);
        MarkClipDirty();
    }

    public void SetClipRect(RectangleF rect, CombineMode combineMode)
    {
        // Get current clip region
        Region clip = GetGraphics().Clip.Clone();

        try
        {
            // Get information about rectangle location
            bool visible = clip.IsVisible(rect, GetGraphics());
            RectangleF clipBounds = GetGraphics().ClipBounds;

            // Determine visibility state
            if (!visible || clipBounds.IsEmpty || rect.IsEmpty)
                clipEmpty = false;
            else
                clipEmpty = true;
        }
        finally
        {
            if (clip != null)
                clip.Dispose();
        }

        GetGraphics().SetClip(rect, combineMode);
        SetBounds2(rect);

        MarkClipDirty();
    }

    public void SetClipRegion(Region region, CombineMode combineMode)
    {
        GetGraphics().SetClip(region, combineMode);
        MarkClipDirty();
    }

    public void ExcludeClipRect(Rectangle rect)
    {
        GetGraphics().ExcludeClip(rect);
        MarkClipDirty();
    }

    public void ExcludeClipRegion(Region region)
    {
        GetGraphics().ExcludeClip(region);
        MarkClipDirty();
    }

    public void IntersectClipRect(RectangleF rect)
    {
        // Set new clip
        GetGraphics().IntersectClip(rect);
        MarkClipDirty();
    }

    public void IntersectClipRegion(Region region)
    {
        GetGraphics().IntersectClip(region);
        MarkClipDirty();
    }

    public void TransformPoints2(CoordinateSpace destSpace, CoordinateSpace srcSpace, PointF[] points)
    {
        GetGraphics().TransformPoints(destSpace, srcSpace, points);
    }

    public void SetRenderingOrigin(Point origin)
    {
        Canvas().awwy("q");
        GetGraphics().RenderingOrigin = origin;
        // The canvas moves by the negated origin, so an origin of (5, 8) becomes
        // TranslateTransform(-5, -8).
        Canvas().TranslateTransform(-origin.X, -origin.Y);
        RefreshGraphicsState();
    }

    public void SetWorldTransform(Matrix matrix)
    {
        // Check parameters
        if (matrix == null)
            throw new ArgumentNullException("matrix");

        // Perform action
        Canvas().awwy("q");

        ResetState();
        SetTransform(matrix);
    }

    public void TranslateTransform2(float dx, float dy, MatrixOrder order)
    {
        Canvas().awwy("q");

        if (GetGraphics() != null)
        {
            GetGraphics().TranslateTransform(dx, dy, order);
        }

        Canvas().TranslateTransform(dx, dy);
    }

    public void BeginDrawing()
    {
        // Graphics.FromImage needs an image, and a 1x1 bitmap is the smallest one that produces a
        // Graphics instance.
        gdiGraphics = Graphics.FromImage(new Bitmap(1, 1));
        Canvas().awwy("q");
        // EndDrawing restores savedState; if InitTemplate ran earlier, its matrix is passed to
        // awwx here.
        savedState = Canvas().Save();
        if (savedTransform != null)
            Canvas().awwx(savedTransform);
    }

    internal TransformMatrix GetTemplate()
    {
        return savedTransform;
    }

    public void EndDrawing()
    {
        // Restoring only when savedState is set lets EndDrawing run even if BeginDrawing never
        // reached the save.
        if (savedState != null)
        {
            Canvas().awwy("Q");
            Canvas().Restore(savedState);
        }

        if (gdiGraphics != null)
            gdiGraphics.Dispose();
    }

    public void HandleException(Exception exception)
    {
        // The exception only triggers EndDrawing; it is neither inspected nor rethrown here.
        EndDrawing();
    }

    public void Dispose()
    {
        canvas = null;
        disposed = true;

        if (gdiGraphics != null)
            gdiGraphics.Dispose();
        gdiGraphics = null;

        if (cachedValueNames != null)
            cachedValueNames = null;

        if (registry != null)
            registry.Close();

        if (cache != null)
        {
            cache.Clear();
            cache = null;
        }

        if (savedTransform != null)
        {
            savedTransform.Dispose();
            savedTransform = null;
        }
    }

    internal void InitTemplate(PointF location, SizeF size)
    {
        // A zero size or a (0, 0) location is skipped, because IsEmpty is true only when both
        // components are zero; the location's Y is negated before it is passed to abwz.
        savedTransform = new TransformMatrix();

        if (!size.IsEmpty)
            savedTransform.abxa(size);

        if (!location.IsEmpty)
            savedTransform.abwz(location.X, -location.Y);
    }

    internal void SetBounds(RectangleF bounds)
    {
        canvas.awws(bounds);
    }

    private void RefreshGraphicsState()
    {
        ResetState();
        Canvas().awwy("<unreadable>");

        // If either flag is set, both are cleared and Restore is skipped. Otherwise the canvas is
        // restored. Save follows in both cases.
        if (hasContainer || isPrinting)
        {
            hasContainer = false;
            isPrinting = false;
        }
        else
        {
            Canvas().Restore();
        }

        Canvas().Save();
    }

    private void MarkClipDirty()
    {
        hasPendingState = true;
    }

    private void ApplyClip()
    {
        GraphicsPath clipPath = GetClipPath();
        // A non-null rectangle path becomes the canvas clip. Otherwise a clip is set only when
        // clipEmpty is true and the visible clip is empty.
        if (clipPath != null)
        {
            PointF[] points = clipPath.PathPoints;
            byte[] types = clipPath.PathTypes;
            PdfFillMode fillMode = ToFillMode(clipPath);
            PdfPath pdfPath = new PdfPath(points, types);
            Canvas().SetClip(pdfPath, fillMode);
            return;
        }

        if (clipEmpty && GetGraphics().IsVisibleClipEmpty)
        {
            // Four identical (0, 0) points make a path with zero area, so clipping to it leaves
            // nothing visible.
            PointF[] emptyPoints = new PointF[] { new PointF(0f, 0f), new PointF(0f, 0f), new PointF(0f, 0f), new PointF(0f, 0f) };
            byte[] emptyTypes = new byte[] { 0, 1, 1, 129 };
            PdfPath emptyPath = new PdfPath(emptyPoints, emptyTypes);
            Canvas().SetClip(emptyPath, PdfFillMode.Winding);
        }
    }

    private PdfFillMode ToFillMode(GraphicsPath path)
    {
        if (path == null)
            throw new ArgumentNullException("<unreadable>");

        // Only Winding maps to Winding; every other fill mode maps to Alternate.
        if (path.FillMode == FillMode.Winding)
            return PdfFillMode.Winding;

        return PdfFillMode.Alternate;
    }

    private GraphicsPath GetClipPath()
    {
        GraphicsPath path = null;
        Region clip = GetGraphics().Clip;

        // Empty and infinite clips return null. Any other clip is replaced by its bounding
        // rectangle, so a non-rectangular clip widens to that box.
        if (!clip.IsEmpty(GetGraphics()) && !clip.IsInfinite(GetGraphics()))
        {
            path = new GraphicsPath(FillMode.Winding);
            RectangleF bounds = clip.GetBounds(GetGraphics());
            path.AddRectangle(bounds);
        }

        return path;
    }
}
