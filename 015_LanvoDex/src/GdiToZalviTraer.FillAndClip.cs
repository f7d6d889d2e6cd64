/*
 * Mirrors GDI+ fill, transform, clip and save/restore calls onto a PDF canvas, keeping a
 * System.Drawing Graphics from GetGraphics in step with the canvas from GetCanvas. Fill methods
 * run a FlushPending, convert-brush, draw, ClearPendingState sequence. Transform methods write a
 * canvas comment, then apply the same change to both sides. Clip methods change only the GDI clip
 * and set clipChanged; ApplyClip later turns that clip's bounding rectangle into a canvas clip.
 * SaveState and RestoreState pair GDI state tokens with canvas states through savedStates, and
 * BeginCapture and EndCapture bracket the session with a saved canvas base state.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Runtime;
using System.Windows.Forms;
using LanvoDex;
using LanvoDex.IO;
using LanvoDex.Graphics;
using LanvoDex.Exporting.XPS;
using LanvoDex.Exporting.XPS.Schema;
using Brush = System.Drawing.Brush;
using Microsoft.Win32;
using LanvoDex.Actions;

internal partial class GdiToZalviTraer : IDisposable
{
    // Methods
    public void FillPie(Brush A_0, float A_1, float A_2, float A_3, float A_4, float A_5, float A_6)
    {
        // The number goes with an empty string to PdfNamedAction.b to build the exception text; a
        // null brush throws before any pending state is flushed.
        int num = 0;
        if (A_0 == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", num));
        }
        // Flushing before drawing and clearing afterwards makes the pie use the canvas state
        // current at this call, the same sequence each fill method here follows.
        this.FlushPending();
        // A_1 to A_4 are the ellipse's x, y, width and height; A_5 and A_6 pass straight to
        // DrawPie as start and sweep angles.
        RectangleF rectangle = new RectangleF(A_1, A_2, A_3, A_4);
        PdfBrush brush = this.ToPdfBrush(A_0);
        this.GetCanvas().DrawPie(brush, rectangle, A_5, A_6);
        this.ClearPendingState();
    }

    public void FillPolygon(Brush A_0, PointF[] A_1)
    {
        int num = 2;
        if (A_0 == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", num));
        }
        // Both arguments are checked before FlushPending, so a null point array leaves the canvas
        // untouched.
        if (A_1 == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", num));
        }
        this.FlushPending();
        PdfBrush brush = this.ToPdfBrush(A_0);
        this.GetCanvas().DrawPolygon(brush, A_1);
        this.ClearPendingState();
    }

    public void FillRectangles(Brush A_0, RectangleF[] A_1)
    {
        PdfBrush brush = null;
        int num2 = 11;
        if (A_0 == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", num2));
        }
        if (A_1 == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", num2));
        }
        this.FlushPending();
        // The brush is converted once and reused for each rectangle; an empty array draws nothing
        // but still flushes and clears pending state.
        brush = this.ToPdfBrush(A_0);
        for (int i = 0; i < A_1.Length; i++)
        {
            RectangleF ef = A_1[i];
            this.GetCanvas().DrawRectangle(brush, ef);
        }
        this.ClearPendingState();
    }

    public void FillRegion(Brush A_0, Region A_1)
    {
        int num = 3;
        if (A_0 == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", num));
        }
        if (A_1 == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", num));
        }
        this.FlushPending();
        // GetRegionScans splits the region into rectangles under the current GDI transform, so a
        // curved region such as an ellipse is filled as a stack of thin horizontal strips.
        Matrix matrix = this.GetGraphics().Transform;
        RectangleF[] rectangles = A_1.GetRegionScans(matrix);
        // FillRectangles does its own flush and clear, so that sequence runs both inside this call
        // and around it.
        this.FillRectangles(A_0, rectangles);
        this.ClearPendingState();
    }

    public void MultiplyTransform2(Matrix A_0, MatrixOrder A_1)
    {
        int num = 1;
        if (A_0 == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", num));
        }
        // The GDI side is multiplied in the requested order, while the canvas gets the matrix from
        // BuildFlippedMatrix with no order argument.
        this.GetGraphics().MultiplyTransform(A_0, A_1);
        this.GetCanvas().WriteComment(PdfNamedAction.b("", num));
        Transform2 e = BuildFlippedMatrix(A_0);
        this.GetCanvas().ApplyTransform(e);
    }

    public void TranslateClip2(float A_0, float A_1)
    {
        this.GetGraphics().TranslateClip(A_0, A_1);
        // Only the flag is set here; the canvas clip is rebuilt later from the GDI clip.
        this.clipChanged = true;
    }

    public void ResetClip2()
    {
        this.GetGraphics().ResetClip();
    }

    public void ResetTransform2()
    {
        int num = 7;
        this.GetCanvas().WriteComment(PdfNamedAction.b("", num));
        // Reset and SyncGraphicsState return the canvas to its saved state before the GDI
        // transform is cleared, so both sides end up untransformed.
        this.Reset();
        this.SyncGraphicsState();
        this.GetGraphics().ResetTransform();
    }

    public void RotateTransform2(float A_0, MatrixOrder A_1)
    {
        int num = 0;
        this.GetCanvas().WriteComment(PdfNamedAction.b("", num));
        this.GetGraphics().RotateTransform(A_0, A_1);
        this.GetCanvas().RotateTransform(A_0);
    }

    /// <summary>
    /// Canvas and GDI state are saved together and linked in savedStates under the GDI token, so
    /// RestoreState can find the canvas state from the token the caller gets back.
    /// </summary>
    public System.Drawing.Drawing2D.GraphicsState SaveState()
    {
        int num = 11;
        this.GetCanvas().WriteComment(PdfNamedAction.b("", num));
        this.Reset();
        this.MarkDisposed();
        PdfGraphicsState graphics = this.GetCanvas().Save();
        System.Drawing.Drawing2D.GraphicsState graphicsState = this.GetGraphics().Save();
        this.savedStates[graphicsState] = graphics;
        return graphicsState;
    }

    public void RestoreState(System.Drawing.Drawing2D.GraphicsState A_0)
    {
        int num = 2;
        this.GetCanvas().WriteComment(PdfNamedAction.b("", num));
        // If the stored entry is not a PdfGraphicsState, the canvas restore is skipped and only
        // the GDI state is restored.
        PdfGraphicsState graphics = this.savedStates[A_0] as PdfGraphicsState;
        if (graphics != null)
        {
            this.GetCanvas().Restore(graphics);
        }
        this.GetGraphics().Restore(A_0);
        // All four flags are set after a restore; isDirty makes the next SyncGraphicsState skip
        // its canvas Restore and just save again.
        this.clipChanged = true;
        this.enableTracking = true;
        this.isContainerOpen = false;
        this.isDirty = true;
    }

    public void ScaleTransform2(float A_0, float A_1, MatrixOrder A_2)
    {
        int num = 11;
        this.GetCanvas().WriteComment(PdfNamedAction.b("", num));
        this.GetGraphics().ScaleTransform(A_0, A_1, A_2);
        this.GetCanvas().ScaleTransform(A_0, A_1);
    }

    public void SetClip3(GraphicsPath A_0, CombineMode A_1)
    {
        this.GetGraphics().SetClip(A_0, A_1);
        this.MarkClipChanged();
    }

    public void SetClipRect(RectangleF A_0, CombineMode A_1)
    {
        // A clone is tested so the live clip stays unchanged, and the finally block disposes it
        // even if the visibility test throws.
        Region clip = this.GetGraphics().Clip.Clone();
        try
        {
            bool visible = clip.IsVisible(A_0, this.GetGraphics());
            RectangleF bounds = this.GetGraphics().ClipBounds;
            // clipVisible is true only when the new rectangle lies wholly outside the old clip and
            // neither is empty; for example an old clip of (0,0,10,10) and a new rectangle at
            // (20,20,5,5) set it, which lets ApplyClip install an empty clip.
            if (!visible && !bounds.IsEmpty && !(A_0.IsEmpty))
            {
                this.clipVisible = true;
            }
            else
            {
                this.clipVisible = false;
            }
        }
        finally
        {
            if (clip != null)
            {
                clip.Dispose();
            }
        }
        this.GetGraphics().SetClip(A_0, A_1);
        this.SetBounds(A_0);
        this.MarkClipChanged();
    }

    public void SetClip2(Region A_0, CombineMode A_1)
    {
        this.GetGraphics().SetClip(A_0, A_1);
        this.MarkClipChanged();
    }

    public void ExcludeClip3(Rectangle A_0)
    {
        this.GetGraphics().ExcludeClip(A_0);
        this.MarkClipChanged();
    }

    public void ExcludeClip2(Region A_0)
    {
        this.GetGraphics().ExcludeClip(A_0);
        this.MarkClipChanged();
    }

    public void IntersectClip2(RectangleF A_0)
    {
        this.GetGraphics().IntersectClip(A_0);
        this.MarkClipChanged();
    }

    public void IntersectClip3(Region A_0)
    {
        this.GetGraphics().IntersectClip(A_0);
        this.MarkClipChanged();
    }

    public void TransformPoints2(CoordinateSpace A_0, CoordinateSpace A_1, PointF[] A_2)
    {
        this.GetGraphics().TransformPoints(A_0, A_1, A_2);
    }

    public void SetRenderingOrigin(Point A_0)
    {
        int num = 4;
        this.GetCanvas().WriteComment(PdfNamedAction.b("", num));
        this.GetGraphics().RenderingOrigin = A_0;
        // The canvas moves by the negated origin, so origin (5, 8) translates by (-5, -8), and the
        // state is then re-synced.
        this.GetCanvas().TranslateTransform(-A_0.X, -A_0.Y);
        this.SyncGraphicsState();
    }

    public void SetTransform2(Matrix A_0)
    {
        int num = 17;
        if (A_0 == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", num));
        }
        this.GetCanvas().WriteComment(PdfNamedAction.b("", num));
        this.Reset();
        this.SetTransform(A_0);
    }

    public void TranslateTransform2(float A_0, float A_1, MatrixOrder A_2)
    {
        int num = 10;
        this.GetCanvas().WriteComment(PdfNamedAction.b("", num));
        // The null check lets the canvas translation still be written when no GDI graphics is
        // available.
        if (this.GetGraphics() != null)
        {
            this.GetGraphics().TranslateTransform(A_0, A_1, A_2);
        }
        this.GetCanvas().TranslateTransform(A_0, A_1);
    }

    public void BeginCapture()
    {
        // A 1x1 bitmap is enough to back a Graphics object whose transform, clip and saved states
        // are queried and mirrored here.
        this.gdiGraphics = Graphics.FromImage(new Bitmap(1, 1));
        int num = 11;
        this.GetCanvas().WriteComment(PdfNamedAction.b("", num));
        // The base state is saved before the SetOffset transform is applied, so the restore in
        // EndCapture removes that transform as well.
        this.baseState = this.GetCanvas().Save();
        if (this.currentTransformState != null)
        {
            this.GetCanvas().ApplyTransform(this.currentTransformState);
        }
    }

    public void EndCapture()
    {
        int num = 0;
        if (this.baseState != null)
        {
            this.GetCanvas().WriteComment(PdfNamedAction.b("", num));
            this.GetCanvas().Restore(this.baseState);
        }
        if (this.gdiGraphics != null)
        {
            this.gdiGraphics.Dispose();
        }
    }

    /// <summary>
    /// Ending the capture on error restores the canvas base state and disposes the GDI graphics.
    /// </summary>
    public void OnError(Exception A_0)
    {
        this.EndCapture();
    }

    public void Dispose()
    {
        this.canvas = null;
        this.enableTracking = true;
        if (this.gdiGraphics != null)
        {
            this.gdiGraphics.Dispose();
        }
        this.gdiGraphics = null;
        if (this.names != null)
        {
            this.names = null;
        }
        if (this.registryKey != null)
        {
            this.registryKey.Close();
        }
        if (this.fontPathCache != null)
        {
            this.fontPathCache.Clear();
            this.fontPathCache = null;
        }
        if (this.currentTransformState != null)
        {
            this.currentTransformState.Dispose();
            this.currentTransformState = null;
        }
    }

    internal void SetOffset(PointF A_0, SizeF A_1)
    {
        // A fresh transform is scaled before it is translated, with Y negated: offset (10, 20)
        // gives a translation of (10, -20); an empty size or point skips its step.
        this.currentTransformState = new Transform2();
        if (!A_1.IsEmpty)
        {
            this.currentTransformState.Scale(A_1);
        }
        if (!A_0.IsEmpty)
        {
            this.currentTransformState.Translate(A_0.X, -A_0.Y);
        }
    }

    internal void SetPageBounds(RectangleF A_0)
    {
        this.canvas.SetClipRectangle(A_0);
    }

    /// <summary>
    /// When a container is open or the state is dirty, both flags are cleared and no Restore runs;
    /// otherwise the previous canvas save is restored. Either way a new Save follows, so later
    /// calls always have a state to return to.
    /// </summary>
    private void SyncGraphicsState()
    {
        this.Reset();
        int num = 17;
        this.GetCanvas().WriteComment(PdfNamedAction.b("", num));
        if (this.isContainerOpen || this.isDirty)
        {
            this.isContainerOpen = false;
            this.isDirty = false;
        }
        else
        {
            this.GetCanvas().Restore();
        }
        this.GetCanvas().Save();
    }

    private void MarkClipChanged()
    {
        this.clipChanged = true;
    }

    private void ApplyClip()
    {
        // A non-null clip path becomes the canvas clip and ends the method; only without one is
        // the empty-clip case checked.
        GraphicsPath graphicsPath = this.GetCurrentClipPath();
        if (graphicsPath != null)
        {
            PointF[] pathPoints = graphicsPath.PathPoints;
            byte[] pathTypes = graphicsPath.PathTypes;
            PdfFillMode mode = this.ToFillMode(graphicsPath);
            PdfPath path = new PdfPath(pathPoints, pathTypes);
            this.GetCanvas().SetClip(path, mode);
            return;
        }
        if (this.clipVisible && this.GetGraphics().IsVisibleClipEmpty)
        {
            // Four points at the origin, typed as start, two lines and a line that closes the
            // subpath, make a closed path with no area; as a clip it hides all later drawing.
            PointF[] pts = new PointF[] { new PointF(0f, 0f), new PointF(0f, 0f), new PointF(0f, 0f), new PointF(0f, 0f) };
            byte[] typs = new byte[] { 0, 1, 1, 129 };
            PdfPath path2 = new PdfPath(pts, typs);
            this.GetCanvas().SetClip(path2, PdfFillMode.Winding);
        }
    }

    private PdfFillMode ToFillMode(GraphicsPath A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 9));
        }
        // Any GDI fill mode other than Winding maps to Alternate.
        if (A_0.FillMode == FillMode.Winding)
        {
            return PdfFillMode.Winding;
        }
        return PdfFillMode.Alternate;
    }

    private GraphicsPath GetCurrentClipPath()
    {
        // Only the clip's bounding rectangle is kept, so a non-rectangular clip widens to its
        // bounds; an empty or infinite clip returns null and leaves ApplyClip to its fallback.
        GraphicsPath path = null;
        Region clip = this.GetGraphics().Clip;
        if (!clip.IsEmpty(this.GetGraphics()))
        {
            if (!clip.IsInfinite(this.GetGraphics()))
            {
                path = new GraphicsPath(FillMode.Winding);
                RectangleF bounds = clip.GetBounds(this.GetGraphics());
                path.AddRectangle(bounds);
            }
        }
        return path;
    }
}
