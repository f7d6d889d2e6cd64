/// <summary>
/// Draws a shape as a flat face with two slanted faces set back by a depth, then draws its label
/// inside. Render derives the depth from the first adjust value, fills the faces chosen by the
/// shape's level, outlines them, and calls RenderContent before it restores the smoothing mode.
/// SetCorners places seven corner points, and FillFace, FillShadedFace and the edge lists all index
/// into them. The depth field is shared by Render, SetCorners and RenderContent, so RenderContent
/// relies on Render having set it. A zero depth falls back to a white rectangle fill and an ellipse
/// outline.
/// </summary>
internal class PresetShapeRenderer : ShapeRenderer4 {    
    /// <summary>
    /// Offset of the slanted faces in pixels, recomputed on each Render call.
    /// </summary>
    float depth;
    internal PresetShapeRenderer(Canvas canvas, float startX, float startY, Shape shape)
        : base(canvas, startX, startY, shape) {}

    internal override void Render() {
        float left = StartX;
        float top = StartY;
        float width = Shape.getBoundsRect().Width;
        float height = Shape.getBoundsRect().Height;
        System.Drawing.RectangleF area = new System.Drawing.RectangleF(left, top, width, height);
        // The previous mode is restored only after RenderContent, so the label is also drawn
        // anti-aliased.
        System.Drawing.Drawing2D.SmoothingMode oldMode = Canvas.SmoothingMode();
        Canvas.SetSmoothingMode(
            System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
        System.Drawing.Pen pen = GraphicsHelper.CreatePen(Shape.getHandleStyle());
        System.Drawing.PointF[] points = new System.Drawing.PointF[7];

        // Adjust values are on a 0 to 21600 scale of the height: with height 100 and a value of
        // 5400, depth is 100 * 5400 / 21600 = 25. Without an adjust value, depth is 24% of the
        // height.
        if (Shape.canvas.adjustValues.Count > 0) {
            depth = area.Height * System.Convert.ToSingle(
                ((PathToken)Shape.canvas.adjustValues[0]).Value) / 21600f;
        } else {
            depth = area.Height * 0.24f;
        }

        if (!Shape.getSelectionHandler().IsVisible) {
            if (depth != 0) {
                // Levels 1 to 4 pick which corners carry the slanted faces. Any other level leaves
                // the points unset and fills nothing.
                int variant = Shape.level;
                SetCorners(points, area, variant);
                switch (variant) {
                    case 1:
                        // Each case fills one face with the plain brush and two with the scaled
                        // brush, one at scale 1 with offset 20 and one at scale 0.8 with offset 0.
                        FillShadedFace(points, 1f, 20f, 0, 1, 2, 3);
                        FillFace(points, 0, 3, 5, 6);
                        FillShadedFace(points, 0.8f, 0f, 3, 2, 4, 5);
                        break;
                    case 2:
                        FillFace(points, 0, 1, 2, 3);
                        FillShadedFace(points, 0.8f, 0f, 3, 2, 4, 5);
                        FillShadedFace(points, 1f, 20f, 0, 3, 5, 6);
                        break;
                    case 3:
                        FillFace(points, 1, 2, 3, 4);
                        FillShadedFace(points, 0.8f, 0f, 1, 4, 5, 0);
                        FillShadedFace(points, 1f, 20f, 4, 5, 6, 3);
                        break;
                    case 4:
                        FillShadedFace(points, 1f, 20f, 0, 1, 2, 3);
                        FillShadedFace(points, 0.8f, 0f, 3, 0, 6, 5);
                        FillFace(points, 3, 2, 4, 5);
                        break;
                }
            } else {
                // With zero depth there are no faces, so the whole area is filled white.
                using (System.Drawing.Brush white = new System.Drawing.SolidBrush(System.Drawing.Color.White)) {
                    Canvas.FillRectangle(white, area);
                }
            }
        }

        if (!Shape.getHandleStyle().IsActive()) {
            if (depth != 0) {
                int variant = Shape.level;
                int[] edges = null;
                switch (variant) {
                    case 1:
                        // Each list holds twelve index pairs, one line per pair, tracing the same
                        // three quadrilaterals that the fill step uses for this level.
                        edges = new int[] { 0, 1, 1, 2, 2, 3, 3, 0, 0, 3, 3, 5, 5, 6, 6, 0, 3, 2, 2, 4, 4, 5, 5, 3 };
                        break;
                    case 2:
                        edges = new int[] { 0, 1, 1, 2, 2, 3, 3, 0, 3, 2, 2, 4, 4, 5, 5, 3, 0, 3, 3, 5, 5, 6, 6, 0 };
                        break;
                    case 3:
                        edges = new int[] { 1, 2, 2, 3, 3, 4, 4, 1, 1, 4, 4, 5, 5, 0, 0, 1, 4, 5, 5, 6, 6, 3, 3, 4 };
                        break;
                    case 4:
                        edges = new int[] { 0, 1, 1, 2, 2, 3, 3, 0, 3, 0, 0, 6, 6, 5, 5, 3, 3, 2, 2, 4, 4, 5, 5, 3 };
                        break;
                }
                if (edges != null) {
                    System.Drawing.Drawing2D.GraphicsPath outline = new System.Drawing.Drawing2D.GraphicsPath();
                    // Points are rebuilt here because the fill step above is skipped when the
                    // selection handler is visible.
                    SetCorners(points, area, variant);
                    AddEdges(outline, points, edges);
                    outline.CloseFigure();
                    Canvas.DrawPath(pen, outline);
                    outline.Dispose();
                }
            } else {
                // With zero depth the outline is an ellipse over the area truncated to integers.
                Canvas.DrawEllipse(pen, (int)left, (int)top, (int)width, (int)height);
            }
        }

        // Runs while anti-aliasing is still on and before the pen is disposed.
        RenderContent();
        Canvas.SetSmoothingMode(oldMode);
        pen.Dispose();
    }

    /// <summary>
    /// Variant 1 on a 100 by 100 area at the origin with depth 25 gives (0,25), (25,0), (100,0),
    /// (75,25), (100,75), (75,100), (0,100). That yields a top face 0-1-2-3, a right face 3-2-4-5
    /// and a 75 by 75 front face 0-3-5-6. An unknown variant leaves the array as it was.
    /// </summary>
    private void SetCorners(System.Drawing.PointF[] points, System.Drawing.RectangleF area, int variant) {
        float x = area.X;
        float y = area.Y;
        float w = area.Width;
        float h = area.Height;
        switch (variant) {
            case 1:
                points[0] = new System.Drawing.PointF(x, depth + y);
                points[1] = new System.Drawing.PointF(depth + x, y);
                points[2] = new System.Drawing.PointF(w + x, y);
                points[3] = new System.Drawing.PointF(w - depth + x, depth + y);
                points[4] = new System.Drawing.PointF(w + x, h - depth + y);
                points[5] = new System.Drawing.PointF(w - depth + x, h + y);
                points[6] = new System.Drawing.PointF(x, h + y);
                break;
            case 2:
                points[0] = new System.Drawing.PointF(x, h - depth + y);
                points[1] = new System.Drawing.PointF(x, y);
                points[2] = new System.Drawing.PointF(w - depth + x, y);
                points[3] = new System.Drawing.PointF(w - depth + x, h - depth + y);
                points[4] = new System.Drawing.PointF(w + x, depth + y);
                points[5] = new System.Drawing.PointF(w + x, h + y);
                points[6] = new System.Drawing.PointF(depth + x, h + y);
                break;
            case 3:
                points[0] = new System.Drawing.PointF(x, depth + y);
                points[1] = new System.Drawing.PointF(depth + x, y);
                points[2] = new System.Drawing.PointF(w + x, y);
                points[3] = new System.Drawing.PointF(w + x, h - depth + y);
                points[4] = new System.Drawing.PointF(depth + x, h - depth + y);
                points[5] = new System.Drawing.PointF(x, h + y);
                points[6] = new System.Drawing.PointF(w - depth + x, h + y);
                break;
            case 4:
                points[0] = new System.Drawing.PointF(x, y);
                points[1] = new System.Drawing.PointF(w - depth + x, y);
                points[2] = new System.Drawing.PointF(w + x, depth + y);
                points[3] = new System.Drawing.PointF(depth + x, depth + y);
                points[4] = new System.Drawing.PointF(w + x, h + y);
                points[5] = new System.Drawing.PointF(depth + x, h + y);
                points[6] = new System.Drawing.PointF(x, h - depth + y);
                break;
        }
    }

    /// <summary>
    /// Reads ends as start and end index pairs and adds one line per pair; a trailing unpaired
    /// index is ignored.
    /// </summary>
    private static void AddEdges(System.Drawing.Drawing2D.GraphicsPath path, System.Drawing.PointF[] points, params int[] ends) {
        for (int k = 0; k + 1 < ends.Length; k += 2) {
            path.AddLine(points[ends[k]], points[ends[k + 1]]);
        }
    }

    /// <summary>
    /// Builds a closed quadrilateral p0, p1, p2, p3 and back to p0; the caller must dispose it.
    /// </summary>
    private static System.Drawing.Drawing2D.GraphicsPath CreateFace(System.Drawing.PointF[] points, int p0, int p1, int p2, int p3) {
        System.Drawing.Drawing2D.GraphicsPath face = new System.Drawing.Drawing2D.GraphicsPath();
        AddEdges(face, points, p0, p1, p1, p2, p2, p3, p3, p0);
        face.CloseFigure();
        return face;
    }

    private void FillFace(System.Drawing.PointF[] points, int p0, int p1, int p2, int p3) {
        System.Drawing.Drawing2D.GraphicsPath face = CreateFace(points, p0, p1, p2, p3);
        System.Drawing.Brush brush = GraphicsHelper.CreateFillBrushForPath(
            Shape.getSelectionHandler(), face);
        Canvas.FillPath(brush, face);
        // Texture and hatch brushes are left undisposed; every other brush is disposed after the
        // fill.
        if (!(brush is System.Drawing.TextureBrush) && !(brush is System.Drawing.Drawing2D.HatchBrush)) brush.Dispose();
        face.Dispose();
    }

    /// <summary>
    /// Same as FillFace, but the brush comes from the scaled helper with the given scale and
    /// offset.
    /// </summary>
    private void FillShadedFace(System.Drawing.PointF[] points, float scale, float offset, int p0, int p1, int p2, int p3) {
        System.Drawing.Drawing2D.GraphicsPath face = CreateFace(points, p0, p1, p2, p3);
        System.Drawing.Brush brush = GraphicsHelper.CreateFillBrushForPathScaled(
            Shape.getSelectionHandler(), face, scale, offset);
        Canvas.FillPath(brush, face);
        if (!(brush is System.Drawing.TextureBrush) && !(brush is System.Drawing.Drawing2D.HatchBrush)) brush.Dispose();
        face.Dispose();
    }

    internal override void RenderContent() {
        // The transform is reset, and the bounds come from the shape itself rather than from
        // StartX and StartY.
        Canvas.ResetTransform();
        System.Drawing.RectangleF bounds = Shape.getBoundsRect();
        // Width loses depth and Y gains it below, so the text starts under the top face and stops
        // short of the right face as laid out for level 1. The height is not reduced.
        bounds.Width -= depth;
        if (!Shape.getHandleStyle().IsActive()) {
            // The inset is half the border width on every side, applied only when the outline is
            // drawn.
            bounds.Inflate(-(Shape.getHandleStyle().BorderWidth() / 2f), -(Shape.getHandleStyle().BorderWidth() / 2f));
        }
        float indent = GraphicsHelper.GetFontScale(Shape.getFont());
        ShapeStyleKind kind = Shape.getStartCap();
        // Left and left-indent caps shift the box right by the font-derived indent, while right
        // and right-indent caps trim its width by the same amount.
        if (kind == ShapeStyleKind.Left || kind == ShapeStyleKind.LeftIndent) {
            bounds.X += indent;
        } else if (kind == ShapeStyleKind.Right || kind == ShapeStyleKind.RightIndent) {
            bounds.Width -= indent;
        }
        bounds.X += (float)Shape.getShadow().GetLeft();
        bounds.Y += (float)Shape.getShadow().GetTop() + depth;
        // A box shorter than one font line is grown to the font height around its centre. With
        // height 10 and font height 16, shift is 3, so Y moves up 3 and the height becomes 16.
        if (bounds.Height < Shape.getFont().Height) {
            float shift = (Shape.getFont().Height - bounds.Height) / 2f;
            bounds = new System.Drawing.RectangleF(bounds.X, bounds.Y - shift, bounds.Width, Shape.getFont().Height);
        }
        GraphicsHelper.DrawTextInBounds(
            Canvas, Shape, bounds, Shape.getLabel(), Shape.getAlignment(), Shape.getFont(), Shape.getColor(),
            Shape.getStartCap(), Shape.getEndCap()
        );
    }
}
