/*
 * Renders a shape whose outline comes from its LineStyle path list. BuildPaths walks each row's
 * segments, scales their points from the row's own width and height into the target rectangle, and
 * adds lines, Béziers, arcs and figure breaks to a GraphicsPath. Render builds the fill brush and
 * pen from the shape and then draws the paths with anti-aliasing. It fills when the fill
 * definition is non-empty, strokes when the pen definition is non-empty, renders the content
 * through the base class and restores the saved smoothing mode.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class OutlineRenderer : ShapeRenderer3
{
    // Methods
    internal OutlineRenderer(Canvas A_0, float A_1, float A_2, LayoutItem A_3) : base(A_0, A_1, A_2, A_3)
    {
    }

    /// <summary>
    /// Returns null when the shape has no LineStyle; otherwise returns one array entry per row in
    /// LineStyle.Paths.
    /// </summary>
    private GraphicsPath[] BuildPaths(RectangleF A_0)
    {
        // The path is created once, outside the row loop, so every row's segments are appended to
        // the same path and each array slot refers to it.
        GraphicsPath path1 = new GraphicsPath();
        if (this.Shape.LineStyle == null)
        {
            return null;
        }
        LineStyle2 interface1 = this.Shape.LineStyle;
        int num2 = interface1.Paths.Count;
        GraphicsPath[] pathArray1 = new GraphicsPath[num2];
        int num3 = 0;
        // num5/num6 hold the current pen position, which each segment starts from; it stays at 0,0
        // until a Start segment sets it.
        int num4 = 0;
        int num5 = 0;
        int num6 = 0;
        int num7 = 0;
        int num8 = 0;
        int num9 = 0;
        int num10 = 0;
        int num11 = 0;
        int num12 = 0;
        // Rectangle values are truncated to int, so all later scaling is integer arithmetic.
        int num15 = (int)A_0.X;
        int num16 = (int)A_0.Y;
        int num17 = (int)A_0.Width;
        int num18 = (int)A_0.Height;
        for (int num19 = 0; num19 < num2; num19++)
        {
            RowInfo row = (RowInfo)interface1.Paths[num19];
            num3 = (int)row.Width;
            num4 = (int)row.Height;
            // A row size of 0 is raised to 1 so the scaling division below does not divide by
            // zero.
            if (num3 <= 0)
            {
                num3++;
            }
            if (num4 <= 0)
            {
                num4++;
            }
            foreach (ShapeContext2 obj2 in row.Segments)
            {
                Point[] points = new Point[4];
                int count = obj2.Items.Count;
                // Segments with no items or more than four leave the points at 0,0; the points a
                // segment does not supply also stay at 0,0.
                if (count >= 1 && count <= 4)
                {
                    for (int k = 0; k < count; k++)
                    {
                        points[k] = (Point)obj2.Items[k];
                    }
                }
                switch (obj2.Owner)
                {
                    case SegmentKind.Line:
                        // Each point is scaled from row space into the rectangle, for example x 50
                        // in a row 100 wide with a rectangle at X 10 and 200 wide gives
                        // 50*200/100+10 = 110.
                        num7 = points[1].X * num17 / num3 + num15;
                        num8 = points[1].Y * num18 / num4 + num16;
                        path1.AddLine(num5, num6, num7, num8);
                        num5 = num7;
                        num6 = num8;
                        break;

                    case SegmentKind.Bezier:
                        num7 = points[1].X * num17 / num3 + num15;
                        num8 = points[1].Y * num18 / num4 + num16;
                        num9 = points[2].X * num17 / num3 + num15;
                        num10 = points[2].Y * num18 / num4 + num16;
                        num11 = points[3].X * num17 / num3 + num15;
                        num12 = points[3].Y * num18 / num4 + num16;
                        path1.AddBezier(num5, num6, num7, num8, num9, num10, num11, num12);
                        // The Bézier's last control point becomes the new current position for the
                        // next segment.
                        num5 = num11;
                        num6 = num12;
                        break;

                    case SegmentKind.Start:
                        path1.StartFigure();
                        num5 = points[0].X * num17 / num3 + num15;
                        num6 = points[0].Y * num18 / num4 + num16;
                        break;

                    case SegmentKind.Close:
                        path1.CloseFigure();
                        break;

                    // The arc's box always starts at the rectangle origin. Point 1 is scaled
                    // without the offset and doubled to give the box size, and point 2, scaled the
                    // same way, supplies the start and sweep angles. The current position is not
                    // changed.
                    case SegmentKind.Arc:
                        num5 = num15;
                        num6 = num16;
                        num7 = points[1].X * num17 / num3;
                        num8 = points[1].Y * num18 / num4;
                        num9 = points[2].X * num17 / num3;
                        num10 = points[2].Y * num18 / num4;
                        path1.AddArc(num5, num6, num7 * 2, num8 * 2, (float)num9, (float)num10);
                        break;
                }
            }
            pathArray1[num19] = path1;
        }
        return pathArray1;
    }

    internal override void Render()
    {
        // The shape's offset bounds serve both as the fill brush area and as the rectangle the row
        // paths are scaled into.
        RectangleF ef1 = new RectangleF(this.Shape.OffsetBounds.X, this.Shape.OffsetBounds.Y, this.Shape.OffsetBounds.Width, this.Shape.OffsetBounds.Height);
        SmoothingMode smoothingMode = this.Target.SmoothingMode();
        this.Target.SetSmoothingMode(SmoothingMode.AntiAlias);
        GraphicsPath path1 = new GraphicsPath();
        path1.AddRectangle(ef1);
        Brush brush1 = GeometryHelper3.CreateBrush(this.Shape.LayoutHandler, path1);
        Pen pen1 = GeometryHelper3.CreatePen(this.Shape.PaddingCalc);
        GraphicsPath[] pathArray1 = this.BuildPaths(ef1);
        // No LineStyle means nothing is drawn, and the base content is not rendered either.
        if (pathArray1 == null)
        {
            return;
        }
        int num2 = pathArray1.Length;
        if (num2 == 0)
        {
            return;
        }
        for (int num1 = 0; num1 < num2; num1++)
        {
            // Fill comes before stroke so the outline stays visible on top of the fill.
            if (!this.Shape.LayoutHandler.IsEmpty)
            {
                this.Target.FillPath(brush1, pathArray1[num1]);
            }
            if (!this.Shape.PaddingCalc.IsEmpty)
            {
                this.Target.DrawPath(pen1, pathArray1[num1]);
            }
        }
        base.RenderContent();
        this.Target.SetSmoothingMode(smoothingMode);
    }
}
