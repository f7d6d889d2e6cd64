internal partial struct BarChartLayout {
    /// <summary>
    /// Draws one bar as a box from eight corner points. Indices 0 to 3 are one quadrilateral face
    /// and 4 to 7 the opposite face, with corner i joined to corner i+4. A zero depth draws only
    /// the first quad as a flat shaded area. Otherwise, two side faces chosen by ShadowSize and an
    /// optional cap chosen by BorderSize are filled over the wireframe. Callers must pass at least
    /// four points, and eight whenever depth is non-zero.
    /// </summary>
    private static void DrawShadedCube(Canvas canvas, PagePreview preview, LayoutNode node, System.Drawing.PointF[] points, float depth)
    {
        // The child layout field supplies both the shaded area fills (FillArea) and the per-face
        // brushes (CreateBrush) used below.
        var brushFactory = node.GetChildLayoutField();
        var outline = new System.Drawing.Drawing2D.GraphicsPath();
        outline.AddPolygon(points);
        // The pen is created by the main controller for the outline of the front quad. Its alpha
        // decides below whether face outlines are stroked or seams are drawn with a brush-based
        // pen instead. It is disposed at the end of the method.
        var pen = node.GetMainController().CreatePenForPath(outline);
        // The four edges of the front quad are always stroked, even for a flat bar; with a fully
        // transparent pen they leave nothing visible.
        canvas.DrawLine(pen, points[0], points[1]);
        canvas.DrawLine(pen, points[1], points[2]);
        canvas.DrawLine(pen, points[2], points[3]);
        canvas.DrawLine(pen, points[0], points[3]);
        // The back quad edges and the four connectors from corner i to corner i+4 complete the
        // twelve-edge wireframe.
        if (depth != 0f)
        {
            canvas.DrawLine(pen, points[4], points[5]);
            canvas.DrawLine(pen, points[5], points[6]);
            canvas.DrawLine(pen, points[6], points[7]);
            canvas.DrawLine(pen, points[4], points[7]);
            canvas.DrawLine(pen, points[0], points[4]);
            canvas.DrawLine(pen, points[1], points[5]);
            canvas.DrawLine(pen, points[2], points[6]);
            canvas.DrawLine(pen, points[3], points[7]);
        }
        // A flat bar skips the side faces entirely and shades only quad 0 to 3.
        if (depth == 0f)
        {
            var path = new System.Drawing.Drawing2D.GraphicsPath();
            path.AddPolygon(new[] { points[0], points[1], points[2], points[3] });
            // A positive BorderSize shades the flat face with factor 0.6666667, and zero or
            // negative with 0.33333334. The controller then draws the same path.
            if (preview.BorderSize() > 0)
            {
                brushFactory.FillArea(path, 0.6666667f);
            }
            else
            {
                brushFactory.FillArea(path, 0.33333334f);
            }
            node.GetMainController().DrawPath(path);
        }
        else
        {
            // ShadowSize is split into eight 45-degree sectors. Each adjacent pair of sectors
            // shows the same two side faces but swaps which one gets the plain brush and which the
            // 0.5 brush. Values at or below 45, including negative ones, and exactly 360 take this
            // first branch. Values above 360 match no branch, so no side face is filled. Example:
            // 60 takes the 45 to 90 branch, filling face 1-2-6-5 with the plain brush and face
            // 0-1-5-4 at 0.5.
            if (preview.ShadowSize() <= 45 || preview.ShadowSize() == 360)
            {
                var path = new System.Drawing.Drawing2D.GraphicsPath();
                path.AddPolygon(new[] { points[0], points[1], points[5], points[4] });
                // CreateBrush without a factor gives the plain fill used for the first face of
                // every pair.
                var brush = brushFactory.CreateBrush(path);
                // When the outline pen is fully transparent, no outline is stroked later. So the
                // edge shared by the two faces (here 1 to 5) is drawn first with a pen built from
                // the first face's brush. The using block disposes only that pen; the brush lives
                // on until after its fill.
                if (pen.Color.A == 0)
                {
                    using (var edgePen = new System.Drawing.Pen(brush))
                    {
                        canvas.DrawLine(edgePen, points[1].X, points[1].Y, points[5].X, points[5].Y);
                    }
                }
                // Each brush is disposed right after its single fill.
                canvas.FillPath(brush, path);
                brush.Dispose();
                var path2 = new System.Drawing.Drawing2D.GraphicsPath();
                path2.AddPolygon(new[] { points[1], points[2], points[6], points[5] });
                // The second face's brush is created with factor 0.5, which sets it apart from the
                // first face's plain brush.
                var brush2 = brushFactory.CreateBrush(path2, 0.5f);
                canvas.FillPath(brush2, path2);
                brush2.Dispose();
                // Outlines are stroked over both faces only when the pen is visible. They come
                // after the fills so the fills do not paint over them.
                if (pen.Color.A != 0)
                {
                    canvas.DrawPath(pen, path);
                    canvas.DrawPath(pen, path2);
                }
            }
            else if (preview.ShadowSize() > 45 && preview.ShadowSize() <= 90)
            {
                // Sector above 45 up to 90 uses the same two faces as the first sector with their
                // roles swapped; the seam is again edge 1 to 5.
                var path = new System.Drawing.Drawing2D.GraphicsPath();
                path.AddPolygon(new[] { points[1], points[2], points[6], points[5] });
                var brush = brushFactory.CreateBrush(path);
                if (pen.Color.A == 0)
                {
                    using (var edgePen = new System.Drawing.Pen(brush))
                    {
                        canvas.DrawLine(edgePen, points[1].X, points[1].Y, points[5].X, points[5].Y);
                    }
                }
                canvas.FillPath(brush, path);
                brush.Dispose();
                var path2 = new System.Drawing.Drawing2D.GraphicsPath();
                path2.AddPolygon(new[] { points[0], points[1], points[5], points[4] });
                var brush2 = brushFactory.CreateBrush(path2, 0.5f);
                canvas.FillPath(brush2, path2);
                brush2.Dispose();
                if (pen.Color.A != 0)
                {
                    canvas.DrawPath(pen, path);
                    canvas.DrawPath(pen, path2);
                }
            }
            else if (preview.ShadowSize() > 90 && preview.ShadowSize() <= 135)
            {
                // Sector above 90 up to 135 fills faces 1-2-6-5 with the plain brush and 2-3-7-6
                // at 0.5; the seam is edge 2 to 6.
                var path = new System.Drawing.Drawing2D.GraphicsPath();
                path.AddPolygon(new[] { points[1], points[2], points[6], points[5] });
                var brush = brushFactory.CreateBrush(path);
                if (pen.Color.A == 0)
                {
                    using (var edgePen = new System.Drawing.Pen(brush))
                    {
                        canvas.DrawLine(edgePen, points[2].X, points[2].Y, points[6].X, points[6].Y);
                    }
                }
                canvas.FillPath(brush, path);
                brush.Dispose();
                var path2 = new System.Drawing.Drawing2D.GraphicsPath();
                path2.AddPolygon(new[] { points[2], points[3], points[7], points[6] });
                var brush2 = brushFactory.CreateBrush(path2, 0.5f);
                canvas.FillPath(brush2, path2);
                brush2.Dispose();
                if (pen.Color.A != 0)
                {
                    canvas.DrawPath(pen, path);
                    canvas.DrawPath(pen, path2);
                }
            }
            else if (preview.ShadowSize() > 135 && preview.ShadowSize() <= 180)
            {
                // Sector above 135 up to 180 uses the same faces as the previous sector with their
                // roles swapped; the seam is still edge 2 to 6.
                var path = new System.Drawing.Drawing2D.GraphicsPath();
                path.AddPolygon(new[] { points[2], points[3], points[7], points[6] });
                var brush = brushFactory.CreateBrush(path);
                if (pen.Color.A == 0)
                {
                    using (var edgePen = new System.Drawing.Pen(brush))
                    {
                        canvas.DrawLine(edgePen, points[2].X, points[2].Y, points[6].X, points[6].Y);
                    }
                }
                canvas.FillPath(brush, path);
                brush.Dispose();
                var path2 = new System.Drawing.Drawing2D.GraphicsPath();
                path2.AddPolygon(new[] { points[1], points[2], points[6], points[5] });
                var brush2 = brushFactory.CreateBrush(path2, 0.5f);
                canvas.FillPath(brush2, path2);
                brush2.Dispose();
                if (pen.Color.A != 0)
                {
                    canvas.DrawPath(pen, path);
                    canvas.DrawPath(pen, path2);
                }
            }
            else if (preview.ShadowSize() > 180 && preview.ShadowSize() <= 225)
            {
                // Sector above 180 up to 225 fills faces 2-3-7-6 with the plain brush and 3-0-4-7
                // at 0.5; the seam is edge 3 to 7.
                var path = new System.Drawing.Drawing2D.GraphicsPath();
                path.AddPolygon(new[] { points[2], points[3], points[7], points[6] });
                var brush = brushFactory.CreateBrush(path);
                if (pen.Color.A == 0)
                {
                    using (var edgePen = new System.Drawing.Pen(brush))
                    {
                        canvas.DrawLine(edgePen, points[3].X, points[3].Y, points[7].X, points[7].Y);
                    }
                }
                canvas.FillPath(brush, path);
                brush.Dispose();
                var path2 = new System.Drawing.Drawing2D.GraphicsPath();
                path2.AddPolygon(new[] { points[3], points[0], points[4], points[7] });
                var brush2 = brushFactory.CreateBrush(path2, 0.5f);
                canvas.FillPath(brush2, path2);
                brush2.Dispose();
                if (pen.Color.A != 0)
                {
                    canvas.DrawPath(pen, path);
                    canvas.DrawPath(pen, path2);
                }
            }
            else if (preview.ShadowSize() > 225 && preview.ShadowSize() <= 270)
            {
                // Sector above 225 up to 270 swaps the roles of the previous sector's faces; the
                // seam stays edge 3 to 7.
                var path = new System.Drawing.Drawing2D.GraphicsPath();
                path.AddPolygon(new[] { points[3], points[0], points[4], points[7] });
                var brush = brushFactory.CreateBrush(path);
                if (pen.Color.A == 0)
                {
                    using (var edgePen = new System.Drawing.Pen(brush))
                    {
                        canvas.DrawLine(edgePen, points[3].X, points[3].Y, points[7].X, points[7].Y);
                    }
                }
                canvas.FillPath(brush, path);
                brush.Dispose();
                var path2 = new System.Drawing.Drawing2D.GraphicsPath();
                path2.AddPolygon(new[] { points[2], points[3], points[7], points[6] });
                var brush2 = brushFactory.CreateBrush(path2, 0.5f);
                canvas.FillPath(brush2, path2);
                brush2.Dispose();
                if (pen.Color.A != 0)
                {
                    canvas.DrawPath(pen, path);
                    canvas.DrawPath(pen, path2);
                }
            }
            else if (preview.ShadowSize() > 270 && preview.ShadowSize() <= 315)
            {
                // Sector above 270 up to 315 fills faces 3-0-4-7 with the plain brush and 0-1-5-4
                // at 0.5; the seam is edge 0 to 4.
                var path = new System.Drawing.Drawing2D.GraphicsPath();
                path.AddPolygon(new[] { points[3], points[0], points[4], points[7] });
                var brush = brushFactory.CreateBrush(path);
                if (pen.Color.A == 0)
                {
                    using (var edgePen = new System.Drawing.Pen(brush))
                    {
                        canvas.DrawLine(edgePen, points[0].X, points[0].Y, points[4].X, points[4].Y);
                    }
                }
                canvas.FillPath(brush, path);
                brush.Dispose();
                var path2 = new System.Drawing.Drawing2D.GraphicsPath();
                path2.AddPolygon(new[] { points[0], points[1], points[5], points[4] });
                var brush2 = brushFactory.CreateBrush(path2, 0.5f);
                canvas.FillPath(brush2, path2);
                brush2.Dispose();
                if (pen.Color.A != 0)
                {
                    canvas.DrawPath(pen, path);
                    canvas.DrawPath(pen, path2);
                }
            }
            else if (preview.ShadowSize() > 315 && preview.ShadowSize() < 360)
            {
                // Sector above 315 and below 360 swaps the previous roles; the seam stays edge 0
                // to 4. Exactly 360 was already taken by the first branch.
                var path = new System.Drawing.Drawing2D.GraphicsPath();
                path.AddPolygon(new[] { points[0], points[1], points[5], points[4] });
                var brush = brushFactory.CreateBrush(path);
                if (pen.Color.A == 0)
                {
                    using (var edgePen = new System.Drawing.Pen(brush))
                    {
                        canvas.DrawLine(edgePen, points[0].X, points[0].Y, points[4].X, points[4].Y);
                    }
                }
                canvas.FillPath(brush, path);
                brush.Dispose();
                var path2 = new System.Drawing.Drawing2D.GraphicsPath();
                path2.AddPolygon(new[] { points[3], points[0], points[4], points[7] });
                var brush2 = brushFactory.CreateBrush(path2, 0.5f);
                canvas.FillPath(brush2, path2);
                brush2.Dispose();
                if (pen.Color.A != 0)
                {
                    canvas.DrawPath(pen, path);
                    canvas.DrawPath(pen, path2);
                }
            }
            // The cap is drawn after the side faces, so it lies over them. A BorderSize of zero
            // draws no cap. A positive value shades with 0.6666667 and picks the front quad when
            // depth is positive, or the back quad when depth is negative. Example: BorderSize 2
            // with depth -5 fills points 4 to 7.
            if (preview.BorderSize() > 0)
            {
                var path = new System.Drawing.Drawing2D.GraphicsPath();
                if (depth > 0f)
                {
                    path.AddPolygon(new[] { points[0], points[1], points[2], points[3] });
                }
                else
                {
                    path.AddPolygon(new[] { points[4], points[5], points[6], points[7] });
                }
                brushFactory.FillArea(path, 0.6666667f);
                node.GetMainController().DrawPath(path);
            }
            else if (preview.BorderSize() < 0)
            {
                // A negative BorderSize mirrors the positive case: it uses factor 0.33333334 and
                // picks the opposite quad for the same sign of depth, so depth 5 fills points 4 to
                // 7.
                var path = new System.Drawing.Drawing2D.GraphicsPath();
                if (depth > 0f)
                {
                    path.AddPolygon(new[] { points[4], points[5], points[6], points[7] });
                }
                else
                {
                    path.AddPolygon(new[] { points[0], points[1], points[2], points[3] });
                }
                brushFactory.FillArea(path, 0.33333334f);
                node.GetMainController().DrawPath(path);
            }
        }
        // The controller-created pen is released only after every edge, seam and outline above has
        // used it.
        if (pen != null)
        {
            pen.Dispose();
        }
    }
}
