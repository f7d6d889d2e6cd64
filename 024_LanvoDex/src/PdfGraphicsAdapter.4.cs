internal partial class PdfGraphicsAdapter : System.IDisposable {
    /// <summary>
    /// Converts the GDI+ brush and path to their PDF forms and draws the path with that brush.
    /// Texture brushes get extra work: their tiling brush receives a transform built from the
    /// canvas matrix, the brush offset, the scale and the wrap mode.
    /// </summary>
    public void FillPath(System.Drawing.Brush brush, System.Drawing.Drawing2D.GraphicsPath path) {
        if (brush == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 4));
        }
        if (path == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 4));
        }
        // Every fill method here calls this first, before any conversion or drawing, and calls
        // ResetState2 after the draw.
        this.ProcessPendingRefresh();
        LanvoDex.Graphics.PdfBrush pdfBrush = this.ToPdfBrush(brush);
        // The path is rebuilt from its point and type arrays, so the PDF path carries the same
        // figures as the GDI+ path.
        LanvoDex.Graphics.PdfPath pdfPath = new LanvoDex.Graphics.PdfPath(path.PathPoints, path.PathTypes);
        if (pdfBrush is LanvoDex.Graphics.PdfTilingBrush && brush is System.Drawing.TextureBrush) {
            System.Drawing.TextureBrush textureBrush = brush as System.Drawing.TextureBrush;
            pdfPath.GetBounds();
            // The clone is the copy that the translate and scale below change.
            System.Drawing.Drawing2D.Matrix matrix = this.GetCanvas().Matrix.ToMatrix().Clone();
            // Elements[3] is the vertical scale of the brush transform. An image 50 pixels tall
            // with a vertical scale of 2 gives imageHeight 100.
            float imageHeight = textureBrush.Image.Height * textureBrush.Transform.Elements[3];
            System.Drawing.Drawing2D.WrapMode wrapMode = textureBrush.WrapMode;
            // Clamp, Tile and TileFlipX shift the pattern down by one scaled image height.
            // TileFlipY and TileFlipXY shift it by two. Any other wrap mode gets no translation.
            if (wrapMode == System.Drawing.Drawing2D.WrapMode.Clamp
                || wrapMode == System.Drawing.Drawing2D.WrapMode.TileFlipX
                || wrapMode == System.Drawing.Drawing2D.WrapMode.Tile) {
                // The Y offset is negated. With OffsetY 10 and imageHeight 100, the matrix is
                // translated by -110 vertically. Under TileFlipY the same numbers give -210.
                matrix.Translate(textureBrush.Transform.OffsetX, -textureBrush.Transform.OffsetY - imageHeight);
            } else if (wrapMode == System.Drawing.Drawing2D.WrapMode.TileFlipY
                || wrapMode == System.Drawing.Drawing2D.WrapMode.TileFlipXY) {
                matrix.Translate(textureBrush.Transform.OffsetX, -textureBrush.Transform.OffsetY - 2f * imageHeight);
            }
            // The scale comes after the translation and uses the horizontal (Elements[0]) and
            // vertical (Elements[3]) scale of the brush transform.
            matrix.Scale(textureBrush.Transform.Elements[0], textureBrush.Transform.Elements[3]);
            (pdfBrush as LanvoDex.Graphics.PdfTilingBrush).SetTransform(matrix);
        }
        this.GetCanvas().DrawPath(pdfBrush, pdfPath);
        this.ResetState2();
    }
    /// <summary>
    /// The pie's bounding box is built from x, y, width and height. The start and sweep angles go
    /// to the canvas unchanged.
    /// </summary>
    public void FillPie(System.Drawing.Brush brush, float x, float y, float width, float height, float startAngle, float sweepAngle) {
        if (brush == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 5));
        }
        this.ProcessPendingRefresh();
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(x, y, width, height);
        LanvoDex.Graphics.PdfBrush pdfBrush = this.ToPdfBrush(brush);
        this.GetCanvas().DrawPie(pdfBrush, bounds, startAngle, sweepAngle);
        this.ResetState2();
    }
    /// <summary>
    /// The points go straight to the canvas. An empty array is not rejected here.
    /// </summary>
    public void FillPolygon(System.Drawing.Brush brush, System.Drawing.PointF[] points) {
        if (brush == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19));
        }
        if (points == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19));
        }
        this.ProcessPendingRefresh();
        LanvoDex.Graphics.PdfBrush pdfBrush = this.ToPdfBrush(brush);
        this.GetCanvas().DrawPolygon(pdfBrush, points);
        this.ResetState2();
    }
    /// <summary>
    /// The brush is converted once and reused for each rectangle. An empty array draws nothing, but
    /// the refresh and ResetState2 calls still run.
    /// </summary>
    public void FillRectangles(System.Drawing.Brush brush, System.Drawing.RectangleF[] rects) {
        if (brush == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 17));
        }
        if (rects == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 17));
        }
        this.ProcessPendingRefresh();
        LanvoDex.Graphics.PdfBrush pdfBrush = this.ToPdfBrush(brush);
        for (int i = 0; i < rects.Length; i++) {
            System.Drawing.RectangleF rect = rects[i];
            this.GetCanvas().DrawRectangle(pdfBrush, rect);
        }
        this.ResetState2();
    }
    /// <summary>
    /// A region is filled as the set of scan rectangles GDI+ produces for it. The rectangles come
    /// from the measuring Graphics' current transform and are drawn through FillRectangles.
    /// </summary>
    public void FillRegion(System.Drawing.Brush brush, System.Drawing.Region region) {
        if (brush == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6));
        }
        if (region == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6));
        }
        this.ProcessPendingRefresh();
        // Graphics.Transform returns a copy of the matrix, so using it here does not change the
        // measuring Graphics.
        System.Drawing.Drawing2D.Matrix transform = this.GetMeasureGraphics().Transform;
        System.Drawing.RectangleF[] scans = region.GetRegionScans(transform);
        this.FillRectangles(brush, scans);
        this.ResetState2();
    }
    /// <summary>
    /// The matrix order is applied only on the measuring Graphics. The canvas is concatenated with
    /// the matrix that CreateFlipMatrix builds from the argument.
    /// </summary>
    public void MultiplyTransform2(System.Drawing.Drawing2D.Matrix matrix, System.Drawing.Drawing2D.MatrixOrder order) {
        if (matrix == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 7));
        }
        this.GetMeasureGraphics().MultiplyTransform(matrix, order);
        this.GetCanvas().MarkOperation(LanvoDex.Actions.PdfNamedAction.DecryptString("", 7));
        TransformMatrix flipMatrix = this.CreateFlipMatrix(matrix);
        this.GetCanvas().ConcatenateMatrix(flipMatrix);
    }
    /// <summary>
    /// Only the measuring Graphics' clip moves. The flag records that the canvas clip must be
    /// rebuilt from it.
    /// </summary>
    public void TranslateClip2(float dx, float dy) {
        this.GetMeasureGraphics().TranslateClip(dx, dy);
        this.clipChanged = true;
    }
    public void ResetClip2() {
        this.GetMeasureGraphics().ResetClip();
    }
    /// <summary>
    /// The order of steps matters. ResetState runs, then SyncGraphicsState swaps the canvas's saved
    /// state, and only then is the measuring Graphics' transform reset.
    /// </summary>
    public void ResetTransform2() {
        this.GetCanvas().MarkOperation(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19));
        this.ResetState();
        this.SyncGraphicsState();
        this.GetMeasureGraphics().ResetTransform();
    }
    /// <summary>
    /// The measuring Graphics uses the given order. The canvas rotates by the same angle without an
    /// order.
    /// </summary>
    public void RotateTransform2(float angle, System.Drawing.Drawing2D.MatrixOrder order) {
        this.GetCanvas().MarkOperation(LanvoDex.Actions.PdfNamedAction.DecryptString("", 8));
        this.GetMeasureGraphics().RotateTransform(angle, order);
        this.GetCanvas().RotateTransform(angle);
    }
    /// <summary>
    /// Both sides are saved together. The GDI+ state token is the key to the PDF state, so
    /// RestoreState can later restore both.
    /// </summary>
    public System.Drawing.Drawing2D.GraphicsState SaveState() {
        this.GetCanvas().MarkOperation(LanvoDex.Actions.PdfNamedAction.DecryptString("", 0));
        this.ResetState();
        this.MarkDisposed();
        LanvoDex.Graphics.PdfGraphicsState pdfState = this.GetCanvas().Save();
        System.Drawing.Drawing2D.GraphicsState state = this.GetMeasureGraphics().Save();
        // The indexer assignment replaces any earlier entry under the same token.
        this.graphicsStates[state] = pdfState;
        return state;
    }
    /// <summary>
    /// Restores the canvas state paired with the token if the lookup yields a PdfGraphicsState,
    /// then restores the measuring Graphics. Afterwards it sets flags that force the clip to be
    /// rebuilt.
    /// </summary>
    public void RestoreState(System.Drawing.Drawing2D.GraphicsState state) {
        this.GetCanvas().MarkOperation(LanvoDex.Actions.PdfNamedAction.DecryptString("", 1));
        LanvoDex.Graphics.PdfGraphicsState pdfState = this.graphicsStates[state] as LanvoDex.Graphics.PdfGraphicsState;
        if (pdfState != null) {
            this.GetCanvas().Restore(pdfState);
        }
        this.GetMeasureGraphics().Restore(state);
        this.clipChanged = true;
        this.isDisposed = true;
        this.isDisposed2 = false;
        // With stateChanged set, the next SyncGraphicsState skips its canvas Restore and only
        // saves.
        this.stateChanged = true;
    }
    /// <summary>
    /// As with rotation, only the measuring Graphics uses the order. The canvas gets a plain scale.
    /// </summary>
    public void ScaleTransform2(float sx, float sy, System.Drawing.Drawing2D.MatrixOrder order) {
        this.GetCanvas().MarkOperation(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19));
        this.GetMeasureGraphics().ScaleTransform(sx, sy, order);
        this.GetCanvas().ScaleTransform(sx, sy);
    }
    public void SetClipPath(System.Drawing.Drawing2D.GraphicsPath path, System.Drawing.Drawing2D.CombineMode combineMode) {
        this.GetMeasureGraphics().SetClip(path, combineMode);
        this.MarkClipChanged();
    }
    /// <summary>
    /// Before applying the rectangle, this records whether it misses the current clip entirely.
    /// ApplyClipState later uses that record to set a zero-area clip.
    /// </summary>
    public void SetClipRect(System.Drawing.RectangleF rect, System.Drawing.Drawing2D.CombineMode combineMode) {
        // Graphics.Clip returns a copy. The copy is disposed in the finally block even if the
        // visibility test throws.
        System.Drawing.Region clip = this.GetMeasureGraphics().Clip.Clone();
        try {
            bool visible = clip.IsVisible(rect, this.GetMeasureGraphics());
            System.Drawing.RectangleF clipBounds = this.GetMeasureGraphics().ClipBounds;
            // clipRectEmpty becomes true only when the rectangle and the current clip bounds are
            // both non-empty and the rectangle is not visible within the clip. Otherwise it is
            // cleared.
            if (!visible && !clipBounds.IsEmpty && !rect.IsEmpty) {
                this.clipRectEmpty = true;
            } else {
                this.clipRectEmpty = false;
            }
        } finally {
            if (clip != null) {
                clip.Dispose();
            }
        }
        this.GetMeasureGraphics().SetClip(rect, combineMode);
        // Clip bounds are updated after SetClip, with the same rectangle the caller passed in.
        this.UpdateClipBounds(rect);
        this.MarkClipChanged();
    }
    public void SetClipRegion(System.Drawing.Region region, System.Drawing.Drawing2D.CombineMode combineMode) {
        this.GetMeasureGraphics().SetClip(region, combineMode);
        this.MarkClipChanged();
    }
    /// <summary>
    /// Each clip change here edits only the measuring Graphics and sets the clip flag. The canvas
    /// clip is derived from that Graphics in ApplyClipState.
    /// </summary>
    public void ExcludeClipRect(System.Drawing.Rectangle rect) {
        this.GetMeasureGraphics().ExcludeClip(rect);
        this.MarkClipChanged();
    }
    public void ExcludeClipRegion(System.Drawing.Region region) {
        this.GetMeasureGraphics().ExcludeClip(region);
        this.MarkClipChanged();
    }
    public void IntersectClipRect(System.Drawing.RectangleF rect) {
        this.GetMeasureGraphics().IntersectClip(rect);
        this.MarkClipChanged();
    }
    public void IntersectClipRegion(System.Drawing.Region region) {
        this.GetMeasureGraphics().IntersectClip(region);
        this.MarkClipChanged();
    }
    /// <summary>
    /// Pure coordinate conversion through the measuring Graphics. The canvas is not touched.
    /// </summary>
    public void TransformPoints2(System.Drawing.Drawing2D.CoordinateSpace destSpace, System.Drawing.Drawing2D.CoordinateSpace srcSpace, System.Drawing.PointF[] points) {
        this.GetMeasureGraphics().TransformPoints(destSpace, srcSpace, points);
    }
    /// <summary>
    /// The canvas is translated by the negated origin. For example, an origin of (10, 20) becomes
    /// TranslateTransform(-10, -20). The canvas state is then re-synced.
    /// </summary>
    public void SetRenderingOrigin(System.Drawing.Point origin) {
        this.GetCanvas().MarkOperation(LanvoDex.Actions.PdfNamedAction.DecryptString("", 3));
        this.GetMeasureGraphics().RenderingOrigin = origin;
        this.GetCanvas().TranslateTransform((float)-origin.X, (float)-origin.Y);
        this.SyncGraphicsState();
    }
    /// <summary>
    /// Unlike the other transform methods, this one leaves the measuring Graphics unchanged.
    /// ApplyMatrix receives the matrix after ResetState.
    /// </summary>
    public void ConcatenateTransform(System.Drawing.Drawing2D.Matrix matrix) {
        if (matrix == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 13));
        }
        this.GetCanvas().MarkOperation(LanvoDex.Actions.PdfNamedAction.DecryptString("", 13));
        this.ResetState();
        this.ApplyMatrix(matrix);
    }
    public void TranslateTransform2(float dx, float dy, System.Drawing.Drawing2D.MatrixOrder order) {
        this.GetCanvas().MarkOperation(LanvoDex.Actions.PdfNamedAction.DecryptString("", 11));
        // This is the only transform method that tests the measuring Graphics for null before
        // using it.
        if (this.GetMeasureGraphics() != null) {
            this.GetMeasureGraphics().TranslateTransform(dx, dy, order);
        }
        this.GetCanvas().TranslateTransform(dx, dy);
    }
    /// <summary>
    /// Creates the measuring Graphics on a 1x1 bitmap and saves the canvas's initial state for
    /// EndCanvas. It then applies any matrix stored by RecordTransform, so RecordTransform must run
    /// before this call to take effect.
    /// </summary>
    public void BeginCanvas() {
        System.Drawing.Image image = new System.Drawing.Bitmap(1, 1);
        this.measureGraphics = System.Drawing.Graphics.FromImage(image);
        this.GetCanvas().MarkOperation(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2));
        this.initialState = this.GetCanvas().Save();
        if (this.pendingTransform != null) {
            this.GetCanvas().ConcatenateMatrix(this.pendingTransform);
        }
    }
    /// <summary>
    /// Returns the canvas to the state saved in BeginCanvas and disposes the measuring Graphics.
    /// Without BeginCanvas, no restore happens.
    /// </summary>
    public void EndCanvas() {
        if (this.initialState != null) {
            this.GetCanvas().MarkOperation(LanvoDex.Actions.PdfNamedAction.DecryptString("", 17));
            this.GetCanvas().Restore(this.initialState);
        }
        if (this.measureGraphics != null) {
            this.measureGraphics.Dispose();
        }
    }
    /// <summary>
    /// The exception is not inspected. Recovery is the same as a normal EndCanvas.
    /// </summary>
    public void RecoverFromException(System.Exception exception) {
        this.EndCanvas();
    }
    /// <summary>
    /// Drops the canvas, disposes the measuring Graphics and pending matrix, closes the registry
    /// key, and clears the font name cache. Any later call that needs the canvas finds it null.
    /// </summary>
    public void Dispose() {
        this.pdfCanvas = null;
        this.isDisposed = true;
        if (this.measureGraphics != null) {
            this.measureGraphics.Dispose();
        }
        this.measureGraphics = null;
        if (this.registeredNames != null) {
            this.registeredNames = null;
        }
        if (this.registryKey != null) {
            this.registryKey.Close();
        }
        if (this.fontNameCache != null) {
            this.fontNameCache.Clear();
            this.fontNameCache = null;
        }
        if (this.pendingTransform != null) {
            this.pendingTransform.Dispose();
            this.pendingTransform = null;
        }
    }
    /// <summary>
    /// Each call replaces the previous pending matrix. An empty scale (0, 0) or an empty offset is
    /// skipped. Otherwise the scale is applied before the translation, with Y negated: offset (5,
    /// 8) becomes Translate(5, -8).
    /// </summary>
    internal void RecordTransform(System.Drawing.PointF offset, System.Drawing.SizeF scale) {
        this.pendingTransform = new TransformMatrix();
        if (!scale.IsEmpty) {
            this.pendingTransform.Scale(scale);
        }
        if (!offset.IsEmpty) {
            this.pendingTransform.Translate(offset.X, -offset.Y);
        }
    }
    internal void ApplyBounds(System.Drawing.RectangleF bounds) {
        // Uses the field directly rather than GetCanvas.
        this.pdfCanvas.SetBounds(bounds);
    }
    /// <summary>
    /// Normally pops the previous canvas save and pushes a fresh one. When isDisposed2 or
    /// stateChanged is set, for example just after RestoreState, the pop is skipped and both flags
    /// are cleared. A Save happens in both cases.
    /// </summary>
    private void SyncGraphicsState() {
        this.ResetState();
        this.GetCanvas().MarkOperation(LanvoDex.Actions.PdfNamedAction.DecryptString("", 16));
        if (this.isDisposed2 || this.stateChanged) {
            this.isDisposed2 = false;
            this.stateChanged = false;
        } else {
            this.GetCanvas().Restore();
        }
        this.GetCanvas().Save();
    }
    private void MarkClipChanged() {
        this.clipChanged = true;
    }
    /// <summary>
    /// Sets the canvas clip from the bounding box of the measuring Graphics' clip. If there is no
    /// box and SetClipRect recorded a missed rectangle while the visible clip is empty, it sets a
    /// clip whose four points all sit at the origin, so nothing is drawn.
    /// </summary>
    private void ApplyClipState() {
        System.Drawing.Drawing2D.GraphicsPath clipPath = this.BuildClipPath();
        if (clipPath != null) {
            System.Drawing.PointF[] pathPoints = clipPath.PathPoints;
            byte[] pathTypes = clipPath.PathTypes;
            LanvoDex.Graphics.PdfFillMode fillMode = this.ToFillMode(clipPath);
            LanvoDex.Graphics.PdfPath pdfPath = new LanvoDex.Graphics.PdfPath(pathPoints, pathTypes);
            this.GetCanvas().SetClip(pdfPath, fillMode);
            // Returning here keeps the zero-area branch from overriding a real clip path.
            return;
        }
        if (this.clipRectEmpty && this.GetMeasureGraphics().IsVisibleClipEmpty) {
            System.Drawing.PointF[] emptyPoints = new System.Drawing.PointF[] {
                    new System.Drawing.PointF(0f, 0f),
                    new System.Drawing.PointF(0f, 0f),
                    new System.Drawing.PointF(0f, 0f),
                    new System.Drawing.PointF(0f, 0f)
                };
            byte[] emptyTypes = new byte[] {
                    (byte)0,
                    (byte)1,
                    (byte)1,
                    (byte)129
                };
            LanvoDex.Graphics.PdfPath emptyPath = new LanvoDex.Graphics.PdfPath(emptyPoints, emptyTypes);
            this.GetCanvas().SetClip(emptyPath, LanvoDex.Graphics.PdfFillMode.Winding);
        }
    }
    /// <summary>
    /// GDI+ Winding maps to PDF Winding. Every other fill mode maps to Alternate.
    /// </summary>
    private LanvoDex.Graphics.PdfFillMode ToFillMode(System.Drawing.Drawing2D.GraphicsPath path) {
        if (path == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 8));
        }
        if (path.FillMode == System.Drawing.Drawing2D.FillMode.Winding) {
            return LanvoDex.Graphics.PdfFillMode.Winding;
        }
        return LanvoDex.Graphics.PdfFillMode.Alternate;
    }
    /// <summary>
    /// Returns null for an empty or infinite clip. Otherwise it returns a winding path holding one
    /// rectangle, the clip's bounds, so a non-rectangular clip is widened to its bounding box.
    /// </summary>
    private System.Drawing.Drawing2D.GraphicsPath BuildClipPath() {
        System.Drawing.Drawing2D.GraphicsPath clipPath = null;
        System.Drawing.Region clip = this.GetMeasureGraphics().Clip;
        if (clip.IsEmpty(this.GetMeasureGraphics())) {
            return clipPath;
        }
        if (clip.IsInfinite(this.GetMeasureGraphics())) {
            return clipPath;
        }
        clipPath = new System.Drawing.Drawing2D.GraphicsPath(System.Drawing.Drawing2D.FillMode.Winding);
        System.Drawing.RectangleF bounds = clip.GetBounds(this.GetMeasureGraphics());
        clipPath.AddRectangle(bounds);
        return clipPath;
    }
}
