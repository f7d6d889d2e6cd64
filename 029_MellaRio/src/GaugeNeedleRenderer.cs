/// <summary>
/// Draws a box seen at an angle by filling and outlining a front rectangle plus two slanted faces
/// inside bounds at (ilg, ilh), sized by ile.acxm(). The face thickness, depth, comes from
/// ile.acwr.lop[0] as a fraction of the height, or defaults to 24% of it, and ile.acwe picks which
/// two edges of the front carry the extra faces. A fill pass runs first and an outline pass second,
/// each with its own skip test. Both passes write corners into one shared seven-point array.
/// Anti-aliasing is on for both passes and for the base call, and the earlier smoothing mode is
/// restored last.
/// </summary>
internal class GaugeNeedleRenderer : ShapeBase
{
    internal GaugeNeedleRenderer(Canvas context, float x, float y, ShapeStyle style)
        : base(context, x, y, style)
    {
    }

    /// <summary>
    /// With left L, top T, width W, height H and depth d, the front face is a W-d by H-d rectangle,
    /// and each extra face is a parallelogram d thick along one of its edges, slanted at 45 degrees
    /// because both offsets equal d.
    /// </summary>
    internal override void __n5feceb66ffc86f38d952786c()
    {
        // left and top hold the same values as ilg and ilh; the point formulas use ilg and ilh,
        // while the brush rectangles use left and top.
        float left = ilg;
        float top = ilh;
        float width = ile.acxm().Width;
        float height = ile.acxm().Height;
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(left, top, width, height);
        // The current mode is saved so that it can be put back after every drawing call below.
        System.Drawing.Drawing2D.SmoothingMode oldMode = ila.__nb17ef6d19c7a5b1ee83b907c();
        ila.__n5feceb66ffc86f38d952786c(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
        // fillBrush is fitted to the whole bounds and paints the front face and the flat
        // rectangle; the other faces get brushes from the same fill with extra arguments (1f, 20f
        // or 0.8f, 0f), fitted to smaller rectangles.
        System.Drawing.Brush fillBrush = BrushFactory2.afrz(ile.acxn(), bounds);
        System.Drawing.Pen outlinePen = BrushFactory2.afrz(ile.acxo());
        // Filled per case; the outline pass overwrites the entries with the same corners before
        // using them.
        System.Drawing.PointF[] points = new System.Drawing.PointF[7];
        float depth = 0f;
        // The value is divided by 100000 and scaled by the height: with H = 50 and a value of
        // 25000, depth = 50 * 25000 / 100000 = 12.5. A null acwr or an empty list gives 0.24 * 50
        // = 12 instead.
        if (ile.acwr != null && ile.acwr.lop.Count > 0) {
            depth = bounds.Height * System.Convert.ToSingle(ile.acwr.lop[0]) / 100000f;
        }
        else {
            depth = bounds.Height * 0.24f;
        }

        // The fill pass is skipped when ile.acxn().auba() is true; the outline pass has its own
        // test, so either pass can run without the other.
        if (!ile.acxn().auba()) {
            // With depth zero there are no faces to offset, so the else branch fills the plain
            // bounds.
            if (depth != 0f) {
                // Only acwe values 1 to 4 are handled; with nonzero depth any other value draws no
                // fill here and no outline in the later switch.
                switch (ile.acwe) {
                    case 1: {
                        // Layout 1 adds faces above and to the right. For L=0, T=0, W=100, H=50,
                        // d=12: top (0,12),(12,0),(100,0),(88,12); front
                        // (0,12),(88,12),(88,50),(0,50); side (88,12),(100,0),(100,38),(88,50).
                        points[0] = new System.Drawing.PointF(ilg, depth + ilh);
                        points[1] = new System.Drawing.PointF(depth + ilg, ilh);
                        points[2] = new System.Drawing.PointF(bounds.Width + ilg, ilh);
                        points[3] = new System.Drawing.PointF(bounds.Width - depth + ilg, depth + ilh);
                        points[4] = new System.Drawing.PointF(bounds.Width + ilg, bounds.Height - depth + ilh);
                        points[5] = new System.Drawing.PointF(bounds.Width - depth + ilg, bounds.Height + ilh);
                        points[6] = new System.Drawing.PointF(ilg, bounds.Height + ilh);
                        System.Drawing.Drawing2D.GraphicsPath topFace = new System.Drawing.Drawing2D.GraphicsPath();
                        // The top brush is fitted to a strip the full width and d tall along the
                        // top of the bounds.
                        System.Drawing.RectangleF topRect = new System.Drawing.RectangleF(left, top, width, depth);
                        topFace.AddLine(points[0], points[1]);
                        topFace.AddLine(points[1], points[2]);
                        topFace.AddLine(points[2], points[3]);
                        topFace.AddLine(points[3], points[0]);
                        topFace.CloseFigure();
                        ila.__n5feceb66ffc86f38d952786c(BrushFactory2.afrz(ile.acxn(), topRect, 1f, 20f), topFace);
                        // Only the front face uses fillBrush, fitted to the whole bounds.
                        System.Drawing.Drawing2D.GraphicsPath frontFace = new System.Drawing.Drawing2D.GraphicsPath();
                        frontFace.AddLine(points[0], points[3]);
                        frontFace.AddLine(points[3], points[5]);
                        frontFace.AddLine(points[5], points[6]);
                        frontFace.AddLine(points[6], points[0]);
                        frontFace.CloseFigure();
                        ila.__n5feceb66ffc86f38d952786c(fillBrush, frontFace);
                        System.Drawing.Drawing2D.GraphicsPath sideFace = new System.Drawing.Drawing2D.GraphicsPath();
                        // The side brush is fitted to the d-wide strip along the right edge, full
                        // height.
                        System.Drawing.RectangleF sideRect = new System.Drawing.RectangleF(left + width - depth, top, depth, height);
                        sideFace.AddLine(points[3], points[2]);
                        sideFace.AddLine(points[2], points[4]);
                        sideFace.AddLine(points[4], points[5]);
                        sideFace.AddLine(points[5], points[3]);
                        sideFace.CloseFigure();
                        ila.__n5feceb66ffc86f38d952786c(BrushFactory2.afrz(ile.acxn(), sideRect, 0.8f, 0f), sideFace);
                        // Each face path is disposed once it has been passed to ila.
                        topFace.Dispose();
                        frontFace.Dispose();
                        sideFace.Dispose();
                        break;
                    }
                    case 2: {
                        // Layout 2 adds faces to the right and below: the front spans (L, T) to
                        // (L+W-d, T+H-d), the side reaches x = L+W between y = T+d and T+H, and
                        // the bottom reaches y = T+H between x = L+d and L+W.
                        points[0] = new System.Drawing.PointF(ilg, bounds.Height - depth + ilh);
                        points[1] = new System.Drawing.PointF(ilg, ilh);
                        points[2] = new System.Drawing.PointF(bounds.Width - depth + ilg, ilh);
                        points[3] = new System.Drawing.PointF(bounds.Width - depth + ilg, bounds.Height - depth + ilh);
                        points[4] = new System.Drawing.PointF(bounds.Width + ilg, depth + ilh);
                        points[5] = new System.Drawing.PointF(bounds.Width + ilg, bounds.Height + ilh);
                        points[6] = new System.Drawing.PointF(depth + ilg, bounds.Height + ilh);
                        // In layouts 2 and 3 the front face is filled first, then the side, then
                        // the bottom.
                        System.Drawing.Drawing2D.GraphicsPath frontFace = new System.Drawing.Drawing2D.GraphicsPath();
                        frontFace.AddLine(points[0], points[1]);
                        frontFace.AddLine(points[1], points[2]);
                        frontFace.AddLine(points[2], points[3]);
                        frontFace.AddLine(points[3], points[0]);
                        frontFace.CloseFigure();
                        ila.__n5feceb66ffc86f38d952786c(fillBrush, frontFace);
                        System.Drawing.Drawing2D.GraphicsPath sideFace = new System.Drawing.Drawing2D.GraphicsPath();
                        // Here the side brush is fitted to the region below the top d rows, and
                        // the bottom brush to the d-wide strip on the right, full height.
                        System.Drawing.RectangleF sideRect = new System.Drawing.RectangleF(left, top + depth, width, height - depth);
                        sideFace.AddLine(points[3], points[2]);
                        sideFace.AddLine(points[2], points[4]);
                        sideFace.AddLine(points[4], points[5]);
                        sideFace.AddLine(points[5], points[3]);
                        sideFace.CloseFigure();
                        ila.__n5feceb66ffc86f38d952786c(BrushFactory2.afrz(ile.acxn(), sideRect, 0.8f, 0f), sideFace);
                        System.Drawing.Drawing2D.GraphicsPath bottomFace = new System.Drawing.Drawing2D.GraphicsPath();
                        System.Drawing.RectangleF bottomRect = new System.Drawing.RectangleF(left + width - depth, top, depth, height);
                        bottomFace.AddLine(points[0], points[3]);
                        bottomFace.AddLine(points[3], points[5]);
                        bottomFace.AddLine(points[5], points[6]);
                        bottomFace.AddLine(points[6], points[0]);
                        bottomFace.CloseFigure();
                        ila.__n5feceb66ffc86f38d952786c(BrushFactory2.afrz(ile.acxn(), bottomRect, 1f, 20f), bottomFace);
                        frontFace.Dispose();
                        sideFace.Dispose();
                        bottomFace.Dispose();
                        break;
                    }
                    case 3: {
                        // Layout 3 adds faces to the left and below: the front spans (L+d, T) to
                        // (L+W, T+H-d), the side fills the strip left of it from (L, T+d) to (L,
                        // T+H), and the bottom runs to y = T+H between x = L and L+W-d.
                        points[0] = new System.Drawing.PointF(ilg, depth + ilh);
                        points[1] = new System.Drawing.PointF(depth + ilg, ilh);
                        points[2] = new System.Drawing.PointF(bounds.Width + ilg, ilh);
                        points[3] = new System.Drawing.PointF(bounds.Width + ilg, bounds.Height - depth + ilh);
                        points[4] = new System.Drawing.PointF(depth + ilg, bounds.Height - depth + ilh);
                        points[5] = new System.Drawing.PointF(ilg, bounds.Height + ilh);
                        points[6] = new System.Drawing.PointF(bounds.Width - depth + ilg, bounds.Height + ilh);
                        System.Drawing.Drawing2D.GraphicsPath frontFace = new System.Drawing.Drawing2D.GraphicsPath();
                        // The front face uses points 1 to 4 only; point 0 belongs to the side face
                        // and point 6 to the bottom.
                        frontFace.AddLine(points[1], points[2]);
                        frontFace.AddLine(points[2], points[3]);
                        frontFace.AddLine(points[3], points[4]);
                        frontFace.AddLine(points[4], points[1]);
                        frontFace.CloseFigure();
                        ila.__n5feceb66ffc86f38d952786c(fillBrush, frontFace);
                        System.Drawing.Drawing2D.GraphicsPath sideFace = new System.Drawing.Drawing2D.GraphicsPath();
                        // Both the side and the bottom brush in this layout are fitted to the
                        // full-width strip d tall at the top.
                        System.Drawing.RectangleF sideRect = new System.Drawing.RectangleF(left, top, width, depth);
                        sideFace.AddLine(points[1], points[4]);
                        sideFace.AddLine(points[4], points[5]);
                        sideFace.AddLine(points[5], points[0]);
                        sideFace.AddLine(points[0], points[1]);
                        sideFace.CloseFigure();
                        ila.__n5feceb66ffc86f38d952786c(BrushFactory2.afrz(ile.acxn(), sideRect, 0.8f, 0f), sideFace);
                        System.Drawing.Drawing2D.GraphicsPath bottomFace = new System.Drawing.Drawing2D.GraphicsPath();
                        System.Drawing.RectangleF bottomRect = new System.Drawing.RectangleF(left, top, width, depth);
                        bottomFace.AddLine(points[4], points[5]);
                        bottomFace.AddLine(points[5], points[6]);
                        bottomFace.AddLine(points[6], points[3]);
                        bottomFace.AddLine(points[3], points[4]);
                        bottomFace.CloseFigure();
                        ila.__n5feceb66ffc86f38d952786c(BrushFactory2.afrz(ile.acxn(), bottomRect, 1f, 20f), bottomFace);
                        frontFace.Dispose();
                        sideFace.Dispose();
                        bottomFace.Dispose();
                        break;
                    }
                    case 4: {
                        // Layout 4 adds faces above and to the left: the top runs from (L,
                        // T)–(L+W-d, T) down to the front's top edge at y = T+d, the side fills
                        // the left strip down to (L, T+H-d), and the front spans (L+d, T+d) to
                        // (L+W, T+H).
                        points[0] = new System.Drawing.PointF(ilg, ilh);
                        points[1] = new System.Drawing.PointF(bounds.Width - depth + ilg, ilh);
                        points[2] = new System.Drawing.PointF(bounds.Width + ilg, depth + ilh);
                        points[3] = new System.Drawing.PointF(depth + ilg, depth + ilh);
                        points[4] = new System.Drawing.PointF(bounds.Width + ilg, bounds.Height + ilh);
                        points[5] = new System.Drawing.PointF(depth + ilg, bounds.Height + ilh);
                        points[6] = new System.Drawing.PointF(ilg, bounds.Height - depth + ilh);
                        System.Drawing.Drawing2D.GraphicsPath topFace = new System.Drawing.Drawing2D.GraphicsPath();
                        System.Drawing.RectangleF topRect = new System.Drawing.RectangleF(left, top, width, depth);
                        topFace.AddLine(points[0], points[1]);
                        topFace.AddLine(points[1], points[2]);
                        topFace.AddLine(points[2], points[3]);
                        topFace.AddLine(points[3], points[0]);
                        topFace.CloseFigure();
                        ila.__n5feceb66ffc86f38d952786c(BrushFactory2.afrz(ile.acxn(), topRect, 1f, 20f), topFace);
                        System.Drawing.Drawing2D.GraphicsPath sideFace = new System.Drawing.Drawing2D.GraphicsPath();
                        System.Drawing.RectangleF sideRect = new System.Drawing.RectangleF(left, top, width, depth);
                        sideFace.AddLine(points[3], points[0]);
                        sideFace.AddLine(points[0], points[6]);
                        sideFace.AddLine(points[6], points[5]);
                        sideFace.AddLine(points[5], points[3]);
                        sideFace.CloseFigure();
                        ila.__n5feceb66ffc86f38d952786c(BrushFactory2.afrz(ile.acxn(), sideRect, 0.8f, 0f), sideFace);
                        // Unlike the other layouts, the front face is filled last here, after the
                        // top and side.
                        System.Drawing.Drawing2D.GraphicsPath frontFace = new System.Drawing.Drawing2D.GraphicsPath();
                        frontFace.AddLine(points[3], points[2]);
                        frontFace.AddLine(points[2], points[4]);
                        frontFace.AddLine(points[4], points[5]);
                        frontFace.AddLine(points[5], points[3]);
                        frontFace.CloseFigure();
                        ila.__n5feceb66ffc86f38d952786c(fillBrush, frontFace);
                        topFace.Dispose();
                        sideFace.Dispose();
                        frontFace.Dispose();
                        break;
                    }
                }
            }
            else {
                // Depth zero: the whole bounds is filled with fillBrush as a flat rectangle.
                ila.__n6b86b273ff34fce19d6b804e(fillBrush, bounds);
            }
        }

        // Skipped when ile.acxo().aapb() is true, independently of the fill test.
        if (!ile.acxo().aapb()) {
            // Depth zero falls through to a plain rectangle outline.
            if (depth != 0f) {
                switch (ile.acwe) {
                    case 1: {
                        // Each outline case rebuilds its fill case's seven points and puts the
                        // edges of all three faces into one figure, which is drawn with a single
                        // call and then disposed.
                        System.Drawing.Drawing2D.GraphicsPath outline = new System.Drawing.Drawing2D.GraphicsPath();
                        points[0] = new System.Drawing.PointF(ilg, depth + ilh);
                        points[1] = new System.Drawing.PointF(depth + ilg, ilh);
                        points[2] = new System.Drawing.PointF(bounds.Width + ilg, ilh);
                        points[3] = new System.Drawing.PointF(bounds.Width - depth + ilg, depth + ilh);
                        points[4] = new System.Drawing.PointF(bounds.Width + ilg, bounds.Height - depth + ilh);
                        points[5] = new System.Drawing.PointF(bounds.Width - depth + ilg, bounds.Height + ilh);
                        points[6] = new System.Drawing.PointF(ilg, bounds.Height + ilh);
                        // Within one figure, an AddLine that does not start where the previous
                        // line ended also gets a joining segment. In every case below, each join
                        // and the closing segment fall on an edge that is already in the path, so
                        // no stray diagonal appears.
                        outline.AddLine(points[0], points[1]);
                        outline.AddLine(points[1], points[2]);
                        outline.AddLine(points[2], points[3]);
                        outline.AddLine(points[3], points[0]);
                        // The front face starts at point 0, where the top face ended, so no join
                        // is added.
                        outline.AddLine(points[0], points[3]);
                        outline.AddLine(points[3], points[5]);
                        outline.AddLine(points[5], points[6]);
                        outline.AddLine(points[6], points[0]);
                        // The join from point 0 to point 3 placed before this side face retraces
                        // the front face's top edge.
                        outline.AddLine(points[3], points[2]);
                        outline.AddLine(points[2], points[4]);
                        outline.AddLine(points[4], points[5]);
                        outline.AddLine(points[5], points[3]);
                        // CloseFigure joins point 3 back to point 0, the front face's top edge
                        // again.
                        outline.CloseFigure();
                        ila.__n5feceb66ffc86f38d952786c(outlinePen, outline);
                        outline.Dispose();
                        break;
                    }
                    case 2: {
                        System.Drawing.Drawing2D.GraphicsPath outline = new System.Drawing.Drawing2D.GraphicsPath();
                        points[0] = new System.Drawing.PointF(ilg, bounds.Height - depth + ilh);
                        points[1] = new System.Drawing.PointF(ilg, ilh);
                        points[2] = new System.Drawing.PointF(bounds.Width - depth + ilg, ilh);
                        points[3] = new System.Drawing.PointF(bounds.Width - depth + ilg, bounds.Height - depth + ilh);
                        points[4] = new System.Drawing.PointF(bounds.Width + ilg, depth + ilh);
                        points[5] = new System.Drawing.PointF(bounds.Width + ilg, bounds.Height + ilh);
                        points[6] = new System.Drawing.PointF(depth + ilg, bounds.Height + ilh);
                        outline.AddLine(points[0], points[1]);
                        outline.AddLine(points[1], points[2]);
                        outline.AddLine(points[2], points[3]);
                        outline.AddLine(points[3], points[0]);
                        // The side face starts at point 3; the join from point 0 lies on the
                        // bottom face's top edge.
                        outline.AddLine(points[3], points[2]);
                        outline.AddLine(points[2], points[4]);
                        outline.AddLine(points[4], points[5]);
                        outline.AddLine(points[5], points[3]);
                        // The bottom face starts at point 0, so its join from point 3 retraces the
                        // same edge; the figure also ends at point 0, where it began.
                        outline.AddLine(points[0], points[3]);
                        outline.AddLine(points[3], points[5]);
                        outline.AddLine(points[5], points[6]);
                        outline.AddLine(points[6], points[0]);
                        outline.CloseFigure();
                        ila.__n5feceb66ffc86f38d952786c(outlinePen, outline);
                        outline.Dispose();
                        break;
                    }
                    case 3: {
                        System.Drawing.Drawing2D.GraphicsPath outline = new System.Drawing.Drawing2D.GraphicsPath();
                        points[0] = new System.Drawing.PointF(ilg, depth + ilh);
                        points[1] = new System.Drawing.PointF(depth + ilg, ilh);
                        points[2] = new System.Drawing.PointF(bounds.Width + ilg, ilh);
                        points[3] = new System.Drawing.PointF(bounds.Width + ilg, bounds.Height - depth + ilh);
                        points[4] = new System.Drawing.PointF(depth + ilg, bounds.Height - depth + ilh);
                        points[5] = new System.Drawing.PointF(ilg, bounds.Height + ilh);
                        points[6] = new System.Drawing.PointF(bounds.Width - depth + ilg, bounds.Height + ilh);
                        // This outline starts at point 1, the front face's top-left corner, as
                        // point 0 belongs to the side face.
                        outline.AddLine(points[1], points[2]);
                        outline.AddLine(points[2], points[3]);
                        outline.AddLine(points[3], points[4]);
                        outline.AddLine(points[4], points[1]);
                        // The side face begins at point 1, where the front face ended, so no join
                        // is added.
                        outline.AddLine(points[1], points[4]);
                        outline.AddLine(points[4], points[5]);
                        outline.AddLine(points[5], points[0]);
                        outline.AddLine(points[0], points[1]);
                        // The bottom face starts at point 4 after the side face ended at point 1;
                        // that join is the side face's right edge.
                        outline.AddLine(points[4], points[5]);
                        outline.AddLine(points[5], points[6]);
                        outline.AddLine(points[6], points[3]);
                        outline.AddLine(points[3], points[4]);
                        outline.CloseFigure();
                        ila.__n5feceb66ffc86f38d952786c(outlinePen, outline);
                        outline.Dispose();
                        break;
                    }
                    case 4: {
                        System.Drawing.Drawing2D.GraphicsPath outline = new System.Drawing.Drawing2D.GraphicsPath();
                        points[0] = new System.Drawing.PointF(ilg, ilh);
                        points[1] = new System.Drawing.PointF(bounds.Width - depth + ilg, ilh);
                        points[2] = new System.Drawing.PointF(bounds.Width + ilg, depth + ilh);
                        points[3] = new System.Drawing.PointF(depth + ilg, depth + ilh);
                        points[4] = new System.Drawing.PointF(bounds.Width + ilg, bounds.Height + ilh);
                        points[5] = new System.Drawing.PointF(depth + ilg, bounds.Height + ilh);
                        points[6] = new System.Drawing.PointF(ilg, bounds.Height - depth + ilh);
                        // Top face first; it ends at point 0.
                        outline.AddLine(points[0], points[1]);
                        outline.AddLine(points[1], points[2]);
                        outline.AddLine(points[2], points[3]);
                        outline.AddLine(points[3], points[0]);
                        // The side face repeats the edge from point 3 to point 0; the join from 0
                        // to 3 before it lies on the same edge.
                        outline.AddLine(points[3], points[0]);
                        outline.AddLine(points[0], points[6]);
                        outline.AddLine(points[6], points[5]);
                        outline.AddLine(points[5], points[3]);
                        // The front face starts at point 3, where the side face ended.
                        outline.AddLine(points[3], points[2]);
                        outline.AddLine(points[2], points[4]);
                        outline.AddLine(points[4], points[5]);
                        outline.AddLine(points[5], points[3]);
                        // Closing joins point 3 back to point 0, the edge shared by the top and
                        // side faces.
                        outline.CloseFigure();
                        ila.__n5feceb66ffc86f38d952786c(outlinePen, outline);
                        outline.Dispose();
                        break;
                    }
                }
            }
            else {
                // The int casts truncate toward zero, so a left of 10.7 becomes 10 and a width of
                // 20.9 becomes 20; the flat fill at depth zero keeps the float bounds.
                ila.__nd4735e3a265e16eee03f5971(outlinePen, (int)left, (int)top, (int)width, (int)height);
            }
        }

        // The base call still runs with anti-aliasing on; the saved mode is restored only after
        // it.
        base.__n6b86b273ff34fce19d6b804e();
        ila.__n5feceb66ffc86f38d952786c(oldMode);
    }
}
