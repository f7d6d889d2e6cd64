/*
 * Mirrors each drawing, transform and clip call onto a GDI+ Graphics object, which tracks state,
 * and onto a PDF canvas, which receives the matching operators. InitializeGraphics creates the
 * mirror on a 1x1 bitmap and saves the canvas state, and ReleaseGraphics restores it, so the two
 * must bracket the other calls. Clip setters only raise a flag. ApplyClip later writes the clip to
 * the canvas as the bounding rectangle of the mirror's clip. Save2 and Restore2 pair each GDI+
 * GraphicsState token with a canvas state through savedStates.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal partial class PdfGraphicsAdapter : IDisposable
{
    public void FillRectangles(Brush brush, RectangleF[] rects)
    {
        if (brush == null)
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 1));
        if (rects == null)
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 1));

        // The brush is converted once and reused for every rectangle; an empty array still runs
        // PrepareDrawing and FinishDrawing but draws nothing.
        PrepareDrawing();
        PdfBrush pdfBrush = ConvertBrush(brush);
        for (int i = 0; i < rects.Length; i++)
        {
            RectangleF rect = rects[i];
            Canvas().DrawRectangle(pdfBrush, rect);
        }
        FinishDrawing();
    }

    public void FillRegion(Brush brush, Region region)
    {
        if (brush == null)
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 1));
        if (region == null)
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 1));

        PrepareDrawing();
        Matrix transform = Graphics().Transform;
        // GetRegionScans applies the mirror's current matrix and breaks the region into
        // rectangles, so any region shape is filled through the rectangle path above.
        RectangleF[] scans = region.GetRegionScans(transform);
        FillRectangles(brush, scans);
        FinishDrawing();
    }

    public void MultiplyTransform2(Matrix matrix, MatrixOrder order)
    {
        if (matrix == null)
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 18));

        // The mirror is updated first so later TransformPoints2 and clip queries see the combined
        // matrix; the canvas receives the matrix built by BuildFlippedTransform rather than the
        // raw one.
        Graphics().MultiplyTransform(matrix, order);
        Canvas().ShowText(PdfNamedAction.DecryptString("", 18));
        Transform2 transform = BuildFlippedTransform(matrix);
        Canvas().ApplyMatrix(transform);
    }

    public void TranslateClip2(float dx, float dy)
    {
        Graphics().TranslateClip(dx, dy);
        // Sets the same flag as MarkClipChanged, so the next ApplyClip re-emits the moved clip.
        clipChanged = true;
    }

    public void ResetClip2()
    {
        Graphics().ResetClip();
    }

    public void ResetTransform2()
    {
        Canvas().ShowText(PdfNamedAction.DecryptString("", 6));
        ResetState();
        SyncGraphicsState();
        Graphics().ResetTransform();
    }

    public void RotateTransform2(float angle, MatrixOrder order)
    {
        Canvas().ShowText(PdfNamedAction.DecryptString("", 9));
        Graphics().RotateTransform(angle, order);
        Canvas().RotateTransform(angle);
    }

    public GraphicsState Save2()
    {
        Canvas().ShowText(PdfNamedAction.DecryptString("", 9));
        ResetState();
        Dispose2();
        // The canvas state is pushed before the mirror's, and the returned token becomes the key
        // that Restore2 uses to find this canvas state.
        PdfGraphicsState pdfState = Canvas().Save();
        System.Drawing.Drawing2D.GraphicsState state = Graphics().Save();
        savedStates[state] = pdfState;
        return state;
    }

    public void Restore2(GraphicsState state)
    {
        Canvas().ShowText(PdfNamedAction.DecryptString("", 19));
        // When the lookup yields no PdfGraphicsState, only the mirror is restored.
        PdfGraphicsState pdfState = savedStates[state] as PdfGraphicsState;
        if (pdfState != null)
        {
            Canvas().Restore(pdfState);
        }

        Graphics().Restore(state);
        // Restoring can change clip and brush, so both are marked for re-emission. With isLocked
        // set, the next SyncGraphicsState clears the flags and skips its Restore, so it does not
        // pop a canvas level that was already popped here.
        clipChanged = true;
        brushDirty = true;
        hasPendingSave = false;
        isLocked = true;
    }

    public void ScaleTransform2(float sx, float sy, MatrixOrder order)
    {
        Canvas().ShowText(PdfNamedAction.DecryptString("", 11));
        Graphics().ScaleTransform(sx, sy, order);
        Canvas().ScaleTransform(sx, sy);
    }

    public void SetClipPath(GraphicsPath path, CombineMode mode)
    {
        Graphics().SetClip(path, mode);
        MarkClipChanged();
    }

    public void SetClipRect(RectangleF rect, CombineMode mode)
    {
        // The cloned clip is disposed at the end of the block. The test runs against the clip as
        // it was before SetClip changes it.
        using (Region clip = Graphics().Clip.Clone())
        {
            bool isVisible = clip.IsVisible(rect, Graphics());
            RectangleF clipBounds = Graphics().ClipBounds;
            // clipVisible is true only when the new rectangle lies outside the current clip and
            // neither the clip bounds nor the rectangle is empty. For example, clip (0,0,100,100)
            // and rect (200,200,10,10) give true; after an intersect the clip becomes empty, and
            // ApplyClip then emits a zero-area clip.
            if (isVisible || clipBounds.IsEmpty || rect.IsEmpty)
            {
                clipVisible = false;
            }
            else
            {
                clipVisible = true;
            }
        }

        Graphics().SetClip(rect, mode);
        PageBounds(rect);
        MarkClipChanged();
    }

    public void SetClipRegion(Region region, CombineMode mode)
    {
        Graphics().SetClip(region, mode);
        MarkClipChanged();
    }

    public void ExcludeClipRect(Rectangle rect)
    {
        Graphics().ExcludeClip(rect);
        MarkClipChanged();
    }

    public void ExcludeClipRegion(Region region)
    {
        Graphics().ExcludeClip(region);
        MarkClipChanged();
    }

    public void IntersectClipRect(RectangleF rect)
    {
        Graphics().IntersectClip(rect);
        MarkClipChanged();
    }

    public void IntersectClipRegion(Region region)
    {
        Graphics().IntersectClip(region);
        MarkClipChanged();
    }

    public void TransformPoints2(CoordinateSpace destSpace, CoordinateSpace srcSpace, PointF[] points)
    {
        Graphics().TransformPoints(destSpace, srcSpace, points);
    }

    public void SetRenderingOrigin(Point origin)
    {
        Canvas().ShowText(PdfNamedAction.DecryptString("", 2));
        Graphics().RenderingOrigin = origin;
        // The canvas is shifted by the negated origin, so origin (5,8) becomes
        // TranslateTransform(-5,-8).
        Canvas().TranslateTransform(-origin.X, -origin.Y);
        SyncGraphicsState();
    }

    public void SetTransform(Matrix matrix)
    {
        if (matrix == null)
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 3));

        Canvas().ShowText(PdfNamedAction.DecryptString("", 3));
        ResetState();
        Transform(matrix);
    }

    public void TranslateTransform2(float dx, float dy, MatrixOrder order)
    {
        Canvas().ShowText(PdfNamedAction.DecryptString("", 6));
        if (Graphics() != null)
        {
            Graphics().TranslateTransform(dx, dy, order);
        }
        Canvas().TranslateTransform(dx, dy);
    }

    public void InitializeGraphics()
    {
        // A 1x1 bitmap gives a real Graphics for tracking matrix and clip state without a usable
        // drawing surface.
        drawingGraphics = System.Drawing.Graphics.FromImage(new Bitmap(1, 1));
        Canvas().ShowText(PdfNamedAction.DecryptString("", 14));
        // The saved state is taken before pageTransform is applied, so ReleaseGraphics also
        // removes the page transform.
        graphicsState = Canvas().Save();
        if (pageTransform != null)
        {
            Canvas().ApplyMatrix(pageTransform);
        }
    }

    public void ReleaseGraphics()
    {
        if (graphicsState != null)
        {
            Canvas().ShowText(PdfNamedAction.DecryptString("", 0));
            Canvas().Restore(graphicsState);
        }
        if (drawingGraphics != null)
        {
            drawingGraphics.Dispose();
        }
    }

    public void HandleException(Exception exception)
    {
        ReleaseGraphics();
    }

    public void Dispose()
    {
        canvas = null;
        brushDirty = true;

        if (drawingGraphics != null)
        {
            drawingGraphics.Dispose();
        }
        drawingGraphics = null;

        if (cachedNames != null)
        {
            cachedNames = null;
        }

        if (registryKey != null)
        {
            registryKey.Close();
        }

        if (fontNameCache != null)
        {
            fontNameCache.Clear();
            fontNameCache = null;
        }
    }

    internal void SetPageTransform(PointF location, SizeF size)
    {
        // Size is applied as a scale before location as a translation, with Y negated: location
        // (10,20) gives Translate(10,-20). Empty size or location skips its step. This only takes
        // effect if it runs before InitializeGraphics.
        pageTransform = new Transform2();
        if (!size.IsEmpty)
        {
            pageTransform.Scale(size);
        }
        if (!location.IsEmpty)
        {
            pageTransform.Translate(location.X, -location.Y);
        }
    }

    internal void SetCanvasBounds(RectangleF bounds)
    {
        // Uses the field directly, so this throws after Dispose has set canvas to null.
        canvas.SetBounds(bounds);
    }

    private void SyncGraphicsState()
    {
        ResetState();
        Canvas().ShowText(PdfNamedAction.DecryptString("", 5));
        // Normally the previous canvas level is popped and a fresh one pushed, which keeps one
        // level of nesting. After a Restore2 the pop is skipped once and the flags are cleared.
        if (hasPendingSave || isLocked)
        {
            hasPendingSave = false;
            isLocked = false;
        }
        else
        {
            Canvas().Restore();
        }
        Canvas().Save();
    }

    private void MarkClipChanged()
    {
        clipChanged = true;
    }

    private void ApplyClip()
    {
        // GetClipPath gives null for an empty or infinite clip. Otherwise it gives the clip's
        // bounding rectangle, so a non-rectangular clip reaches the canvas as its bounding box.
        GraphicsPath clipPath = GetClipPath();
        if (clipPath != null)
        {
            PointF[] points = clipPath.PathPoints;
            byte[] types = clipPath.PathTypes;
            PdfFillMode fillMode = ToPdfFillMode(clipPath);
            PdfPath pdfPath = new PdfPath(points, types);
            Canvas().SetClip(pdfPath, fillMode);
            return;
        }

        // An empty clip produces no path above. When SetClipRect flagged it, a degenerate path is
        // emitted instead, so nothing outside stays drawable.
        if (clipVisible && Graphics().IsVisibleClipEmpty)
        {
            PointF[] emptyPoints = new PointF[]
            {
                new PointF(0f, 0f),
                new PointF(0f, 0f),
                new PointF(0f, 0f),
                new PointF(0f, 0f)
            };
            // GDI+ path point types are used: 0 starts a figure, 1 is a line, and 129 is a line
            // with the close-subpath bit (0x80).
            byte[] emptyTypes = new byte[] { 0, 1, 1, 129 };
            PdfPath emptyPath = new PdfPath(emptyPoints, emptyTypes);
            Canvas().SetClip(emptyPath, PdfFillMode.Winding);
        }
    }

    private PdfFillMode ToPdfFillMode(GraphicsPath path)
    {
        if (path == null)
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 7));

        if (path.FillMode == FillMode.Winding)
        {
            // Only Winding maps to Winding; every other fill mode becomes Alternate.
            return PdfFillMode.Winding;
        }
        return PdfFillMode.Alternate;
    }

    private GraphicsPath GetClipPath()
    {
        GraphicsPath path = null;
        Region clip = Graphics().Clip;
        if (!clip.IsEmpty(Graphics()) && !clip.IsInfinite(Graphics()))
        {
            path = new GraphicsPath(FillMode.Winding);
            // Bounds are taken in the mirror's coordinate space.
            RectangleF bounds = clip.GetBounds(Graphics());
            path.AddRectangle(bounds);
        }
        return path;
    }
}
