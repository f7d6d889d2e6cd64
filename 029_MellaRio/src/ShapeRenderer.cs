/*
 * Lays out and paints the box behind a 3D chart. ArrangeFrame solves for a frame size whose
 * projected front, slant and rise fit inside a bounding rectangle, then centers it and stores
 * width, height, depth, left and bottom on plot.GetFrame(). DrawShape reads those stored values
 * back, projects eight box corners from the rotation and elevation, fills the visible floor and
 * walls, draws gridlines for each axis across them and strokes the edges. ArrangeFrame therefore
 * has to run before DrawShape for the same plot, and both return at once for surface chart kinds.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Every member is static and the struct keeps no fields; all results are written through
/// plot.GetFrame().
/// </summary>
internal struct ShapeRenderer
{
    /// <summary>
    /// Depth is carried as unitDepth, the frame width (or height, when horizontal) divided by the
    /// depth, so each size can be solved in closed form. Two candidates are computed: one that
    /// fills the width of the bounds and one that fills its height. The pair with the smaller
    /// height is kept, which is the one that stays within both limits because both pairs share the
    /// same proportions.
    /// </summary>
    internal static void ArrangeFrame(PlotContext plot, Rectangle bounds, bool horizontal)
    {
        // Surface kinds leave the frame untouched, and so do empty bounds.
        if (IsSurfaceKind(plot))
            return;
        if (MathUtil.IsEmpty(bounds))
            return;

        // Percent settings become fractions: a depth of 100 gives 1.0 and a gap of 150 gives 1.5.
        double depthRatio = plot.GetDepthPercent() / 100d;
        double gapRatio = plot.GetGapWidth() / 100d;
        double gapDepthRatio = plot.GetGapDepth() / 100d;
        // slotCount is the number of category slots along the floor; with the series count it
        // decides how deep the box is relative to its width.
        int slotCount;
        int pointCount = plot.GetSeries().GetMaxPointCount();
        int seriesCount = plot.GetSeries().Count;
        // Stacked kinds place all series in one row, so they count as a single series.
        bool stacked = IsStackedKind(plot.GetChartType());
        if (stacked)
            seriesCount = 1;

        // On an axis that is not a time axis, the slots come straight from the largest point
        // count.
        if (plot.GetCategoryAxis().GetOrientation() != Orientation.Time)
        {
            // Area and line kinds whose points sit on the category lines span one slot fewer than
            // their points, so 5 points give 4 slots; a single point would give 0, which is raised
            // to 1 so unitDepth stays nonzero.
            if (IsEdgeAlignedKind(plot.GetChartType()) && !plot.GetCategoryAxis().IsCrossBetween() && !plot.IsBetweenCategories())
            {
                slotCount = pointCount - 1;
                if (slotCount == 0)
                    slotCount = 1;
            }
            else
            {
                slotCount = pointCount;
            }
        }
        else
        {
            // On a time axis the slots are counted in base units between the axis minimum and
            // maximum, using the same one-fewer rule for edge-aligned area and line kinds.
            if (IsEdgeAlignedKind(plot.GetChartType()) && !plot.GetCategoryAxis().IsCrossBetween() && !plot.IsBetweenCategories())
            {
                slotCount = Interpolator.CountUnits(plot.GetCategoryAxis().GetScale(), (int)plot.GetCategoryAxis().GetMaximum(), (int)plot.GetCategoryAxis().GetMinimum(), plot.GetBaseUnit());
                if (slotCount == 0)
                    slotCount = 1;
            }
            else
            {
                // Adding 1 counts both ends of the range: if CountUnits returns 6 for the axis
                // range, the floor gets 7 slots.
                slotCount = Interpolator.CountUnits(plot.GetCategoryAxis().GetScale(), (int)plot.GetCategoryAxis().GetMaximum(), (int)plot.GetCategoryAxis().GetMinimum(), plot.GetBaseUnit()) + 1;
            }
        }

        // Stacked kinds use slots over the depth ratio. Kinds in IsRotatedKind give each series
        // its own depth row. All others add gap depth to the series count and widen by the gap
        // width. For example, 5 slots, 2 clustered series, depth 100%, gap width 150% and gap
        // depth 150% give 5 × (2 + 1.5) / (1 + 1.5 × 1) = 17.5 / 2.5 = 7, so the box is seven
        // times as wide as it is deep.
        double unitDepth;
        if (stacked)
            unitDepth = slotCount / depthRatio;
        else if (IsRotatedKind(plot))
            unitDepth = slotCount / (seriesCount * depthRatio);
        else
            unitDepth = slotCount * (seriesCount + gapDepthRatio) / (depthRatio + gapRatio * depthRatio);

        // Only the size of the elevation matters for the vertical extent, so a view from below
        // reserves as much room as the same angle from above.
        double elevationSine = Math.Abs(Math.Sin(plot.GetElevation() * Math.PI / 180d));
        // Rotation is folded into 0 to 45 degrees before taking its sine: 70 becomes 20 and 100
        // stays 10. DrawShape folds the same way, so the slant reserved here matches the slant
        // drawn there.
        int rotation = plot.GetRotation() % 90;
        if (rotation >= 45)
            rotation = 90 - rotation;
        double rotationSine = Math.Sin(rotation * Math.PI / 180d);
        // octant is the 45 degree sector of the rotation, for example 100 degrees gives 2. Sectors
        // 1, 2, 5 and 6 swap width and depth when drawn, which is why the switches below have a
        // separate branch for them.
        int octant = plot.GetRotation() / 45;

        if (plot.IsAutoScaling())
        {
            // Single-series cone, cylinder, pyramid and column kinds are shortened to 67 percent
            // of the fitted height.
            float heightScale = 1f;
            if (plot.GetSeries().Count == 1)
            {
                TokenKind kind = plot.GetChartType();
                if (kind == TokenKind.Cone3D || kind == TokenKind.Cylinder3D || kind == TokenKind.Pyramid3D || kind == TokenKind.Column3D)
                    heightScale = 0.67f;
            }

            // In auto-scaling the frame keeps the aspect ratio of the bounds. width is chosen so
            // the front plus its slant fills bounds.Width, and altWidth so the height plus its
            // rise fills bounds.Height.
            double width = 0d;
            double height = 0d;
            double altWidth = 0d;
            double altHeight = 0d;
            switch (octant)
            {
                case 0:
                case 3:
                case 4:
                case 7:
                case 8:
                    if (horizontal)
                    {
                        // When horizontal, depth follows the height (height / unitDepth) and
                        // height is width × H / W, so width + width × H / W × rotationSine /
                        // unitDepth = W solves to this expression.
                        width = bounds.Width * bounds.Width / (bounds.Height * rotationSine / unitDepth + bounds.Width);
                        // Height × (1 + elevationSine / unitDepth) fills bounds.Height; the width
                        // follows from that height through the bounds' aspect ratio.
                        altWidth = bounds.Width / (1d + elevationSine / unitDepth);
                    }
                    else
                    {
                        // When vertical, depth is width / unitDepth, so width × (1 + rotationSine
                        // / unitDepth) must equal the available width.
                        width = bounds.Width / (1d + rotationSine / unitDepth);
                        // Height (width × H / W) plus depth × elevationSine fills bounds.Height,
                        // solved here for the width.
                        altWidth = bounds.Height * bounds.Width / (bounds.Width * elevationSine / unitDepth + bounds.Height);
                    }
                    break;
                case 1:
                case 2:
                case 5:
                case 6:
                    // These sectors draw the depth along x and the width on the slant, so width /
                    // unitDepth + width × rotationSine fills the width, and the rise is width ×
                    // elevationSine.
                    width = bounds.Width / (1d / unitDepth + rotationSine);
                    altWidth = bounds.Height * bounds.Width / (bounds.Width * elevationSine + bounds.Height);
                    break;
            }
            // Worked example, vertical, octant 0, bounds 400 × 300, unitDepth 7, rotation 20 (sine
            // 0.342), elevation 30 (sine 0.5): width = 400 / 1.049 ≈ 381.4 with height ≈ 286.0,
            // and altWidth = 120000 / (28.6 + 300) ≈ 365.2 with altHeight ≈ 273.9.
            height = width * bounds.Height / bounds.Width;
            altHeight = altWidth * bounds.Height / bounds.Width;

            // In the example, altHeight 273.9 is the smaller one, so the frame becomes 365.2 ×
            // 273.9 and the width no longer fills the bounds.
            if (height < altHeight)
            {
                plot.GetFrame().SetWidth((float)width);
                plot.GetFrame().SetHeight((float)height);
            }
            else
            {
                plot.GetFrame().SetWidth((float)altWidth);
                plot.GetFrame().SetHeight((float)altHeight);
            }
            // The height factor is applied after fitting and only to the height, so the box gets
            // shorter while keeping the fitted width. The depth below is derived from these final
            // values.
            plot.GetFrame().SetHeight(plot.GetFrame().GetHeight() * heightScale);
        }
        else
        {
            // Manual sizing ties height to width through the height percent. It is height over
            // width for vertical charts and width over height for horizontal ones, so 50 makes a
            // vertical frame half as tall as it is wide.
            double heightRatio = plot.GetHeightPercent() / 100d;
            if (plot.GetSeries().Count == 1)
            {
                TokenKind kind = plot.GetChartType();
                // For single-series cone, cylinder, pyramid and column kinds the ratio shrinks by
                // the same 67 percent, so 100 percent becomes 0.67.
                if (kind == TokenKind.Cone3D || kind == TokenKind.Cylinder3D || kind == TokenKind.Pyramid3D || kind == TokenKind.Column3D)
                    heightRatio *= 0.67f;
            }

            // These are the same two limits as in auto-scaling, but height is tied to width by
            // heightRatio instead of the aspect ratio of the bounds.
            double width = 0d;
            double altWidth = 0d;
            switch (octant)
            {
                case 0:
                case 3:
                case 4:
                case 7:
                case 8:
                    if (horizontal)
                    {
                        // Depth is height / unitDepth = width / (heightRatio × unitDepth), so the
                        // width plus that depth × rotationSine fills bounds.Width.
                        width = bounds.Width / (1d + rotationSine / unitDepth / heightRatio);
                        // Height × (1 + elevationSine / unitDepth) fills bounds.Height;
                        // multiplying by heightRatio turns that height into the matching width.
                        altWidth = bounds.Height * heightRatio / (1d + elevationSine / unitDepth);
                    }
                    else
                    {
                        width = bounds.Width / (1d + rotationSine / unitDepth);
                        // Width × heightRatio + width / unitDepth × elevationSine fills
                        // bounds.Height.
                        altWidth = bounds.Height / (heightRatio + elevationSine / unitDepth);
                    }
                    break;
                case 1:
                case 2:
                case 5:
                case 6:
                    width = bounds.Width / (1d / unitDepth + rotationSine);
                    // Here the drawn depth is the width itself, so width × heightRatio + width ×
                    // elevationSine fills bounds.Height.
                    altWidth = bounds.Height / (elevationSine + heightRatio);
                    break;
            }

            double height;
            double altHeight;
            // Each candidate width is turned into its height by the same ratio rule, so either
            // pair keeps the requested proportions.
            if (horizontal)
            {
                height = width / heightRatio;
                altHeight = altWidth / heightRatio;
            }
            else
            {
                height = width * heightRatio;
                altHeight = altWidth * heightRatio;
            }

            // As in auto-scaling, the pair with the smaller height is kept.
            if (height < altHeight)
            {
                plot.GetFrame().SetWidth((float)width);
                plot.GetFrame().SetHeight((float)height);
            }
            else
            {
                plot.GetFrame().SetWidth((float)altWidth);
                plot.GetFrame().SetHeight((float)altHeight);
            }
        }

        // Depth follows the width for vertical charts and the height for horizontal ones. In the
        // 365.2-wide example it is 365.2 / 7 ≈ 52.2.
        TextLine frame = plot.GetFrame();
        float depth;
        if (!horizontal)
            depth = (float)(plot.GetFrame().GetWidth() / unitDepth);
        else
            depth = (float)(plot.GetFrame().GetHeight() / unitDepth);
        frame.SetDepth(depth);
        // The frame is centered in the bounds. Bottom is the larger screen y, so with bounds Y 0,
        // height 300 and frame height 273.9 it lands at 300 − 13.05 = 286.95.
        plot.GetFrame().SetLeft(bounds.X + (bounds.Width - plot.GetFrame().GetWidth()) / 2f);
        plot.GetFrame().SetBottom(bounds.Y + bounds.Height - (bounds.Height - plot.GetFrame().GetHeight()) / 2f);
    }

    /// <summary>
    /// Stacked 3D kinds put all series into one depth row in ArrangeFrame.
    /// </summary>
    private static bool IsStackedKind(TokenKind kind)
    {
        switch (kind)
        {
            case TokenKind.BarStacked3D:
            case TokenKind.BarStacked100Percent3D:
            case TokenKind.ConeStacked:
            case TokenKind.ConeStacked100Percent:
            case TokenKind.ConeBarStacked:
            case TokenKind.ConeBarStacked100Percent:
            case TokenKind.CylinderStacked:
            case TokenKind.CylinderStacked100Percent:
            case TokenKind.CylinderBarStacked:
            case TokenKind.CylinderBarStacked100Percent:
            case TokenKind.PyramidStacked:
            case TokenKind.PyramidStacked100Percent:
            case TokenKind.PyramidBarStacked:
            case TokenKind.PyramidBarStacked100Percent:
            case TokenKind.ColumnStacked3D:
            case TokenKind.ColumnStacked100Percent3D:
                return true;
            default:
                return false;
        }
    }

    private static bool IsEdgeAlignedKind(TokenKind kind)
    {
        switch (kind)
        {
            case TokenKind.Area3D:
            case TokenKind.Area3DStacked:
            case TokenKind.Area3DStacked100Percent:
            case TokenKind.Line3D:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Corners 0 to 3 form the floor, projected around the frame center, and corners 4 to 7 sit
    /// straight above them by the frame height (4 over 0, 5 over 1, and so on). Fills are painted
    /// first, then gridlines, then outlines, so the lines stay on top of the faces.
    /// </summary>
    internal static void DrawShape(Canvas ctx, PlotContext plot, bool horizontal)
    {
        if (IsSurfaceKind(plot))
            return;
        // A hidden layout draws nothing at all.
        if (plot.GetLayout().IsHidden())
            return;

        float centerX = plot.GetFrame().GetCenterX();
        float centerY = plot.GetFrame().GetCenterY();
        PointF center = new PointF(centerX, centerY);
        // This is the same folding and octant as in ArrangeFrame, so the drawn slant matches the
        // room that was reserved for it.
        int rotation = plot.GetRotation() % 90;
        if (rotation >= 45)
            rotation = 90 - rotation;

        int octant = plot.GetRotation() / 45;
        float width;
        float depth;
        // Sectors 1, 2, 5 and 6 lay the depth along x and put the width on the slant, matching the
        // swapped formulas in ArrangeFrame.
        switch (octant)
        {
            case 0:
            case 3:
            case 4:
            case 7:
            case 8:
                width = plot.GetFrame().GetWidth();
                depth = plot.GetFrame().GetDepth();
                break;
            default:
                width = plot.GetFrame().GetDepth();
                depth = plot.GetFrame().GetWidth();
                break;
        }

        // The depth edge projects to slantX across and slantY up. A depth of 52.2 at rotation 20
        // and elevation 30 gives about 17.9 and 26.1.
        float slantX = depth * (float)Math.Sin(rotation * Math.PI / 180d);
        float slantY = depth * (float)Math.Sin(plot.GetElevation() * Math.PI / 180d);
        PointF[] points = new PointF[8];
        // Each sector centers the floor's total span, width plus slantX, on center.X and its rise
        // slantY on center.Y. The sectors differ in which corner is leftmost and which way the
        // slant runs, while consecutive indices stay adjacent corners. In octant 0, with center
        // (200, 150), width 365.2 and the slants above, the x values are 8.45, 373.65, 391.55 and
        // 26.35, and the y values are 163.05 at the front and 136.95 at the back.
        switch (octant)
        {
            case 0:
            case 8:
                points[0].X = center.X - (width + slantX) / 2f;
                points[1].X = points[0].X + width;
                points[2].X = points[1].X + slantX;
                points[3].X = points[0].X + slantX;
                points[0].Y = center.Y + slantY / 2f;
                points[1].Y = points[0].Y;
                points[2].Y = points[1].Y - slantY;
                points[3].Y = points[2].Y;
                break;
            case 1:
                points[0].X = center.X - (width + slantX) / 2f;
                points[1].X = points[0].X + slantX;
                points[2].X = points[1].X + width;
                points[3].X = points[0].X + width;
                points[0].Y = center.Y - slantY / 2f;
                points[1].Y = points[0].Y + slantY;
                points[2].Y = points[1].Y;
                points[3].Y = points[0].Y;
                break;
            case 2:
                points[1].X = center.X - (width + slantX) / 2f;
                points[0].X = points[1].X + slantX;
                points[2].X = points[1].X + width;
                points[3].X = points[0].X + width;
                points[0].Y = center.Y - slantY / 2f;
                points[1].Y = points[0].Y + slantY;
                points[2].Y = points[1].Y;
                points[3].Y = points[0].Y;
                break;
            case 3:
                points[1].X = center.X - (width + slantX) / 2f;
                points[0].X = points[1].X + width;
                points[2].X = points[1].X + slantX;
                points[3].X = points[2].X + width;
                points[0].Y = center.Y - slantY / 2f;
                points[1].Y = points[0].Y;
                points[2].Y = points[1].Y + slantY;
                points[3].Y = points[2].Y;
                break;
            case 4:
                points[0].X = center.X + (width + slantX) / 2f;
                points[1].X = points[0].X - width;
                points[2].X = points[1].X - slantX;
                points[3].X = points[2].X + width;
                points[0].Y = center.Y - slantY / 2f;
                points[1].Y = points[0].Y;
                points[2].Y = points[1].Y + slantY;
                points[3].Y = points[2].Y;
                break;
            case 5:
                points[0].X = center.X + (width + slantX) / 2f;
                points[1].X = points[0].X - slantX;
                points[2].X = points[1].X - width;
                points[3].X = points[0].X - width;
                points[0].Y = center.Y + slantY / 2f;
                points[1].Y = points[0].Y - slantY;
                points[2].Y = points[1].Y;
                points[3].Y = points[0].Y;
                break;
            case 6:
                points[1].X = center.X + (width + slantX) / 2f;
                points[0].X = points[1].X - slantX;
                points[2].X = points[1].X - width;
                points[3].X = points[0].X - width;
                points[0].Y = center.Y + slantY / 2f;
                points[1].Y = points[0].Y - slantY;
                points[2].Y = points[1].Y;
                points[3].Y = points[0].Y;
                break;
            case 7:
                points[1].X = center.X + (width + slantX) / 2f;
                points[0].X = points[1].X - width;
                points[2].X = points[1].X - slantX;
                points[3].X = points[2].X - width;
                points[0].Y = center.Y + slantY / 2f;
                points[1].Y = points[0].Y;
                points[2].Y = points[1].Y - slantY;
                points[3].Y = points[2].Y;
                break;
        }

        // Screen y grows downward, so subtracting the frame height raises corners 4 to 7 above the
        // floor corners.
        points[4].X = points[0].X;
        points[5].X = points[1].X;
        points[6].X = points[2].X;
        points[7].X = points[3].X;
        points[4].Y = points[0].Y - plot.GetFrame().GetHeight();
        points[5].Y = points[1].Y - plot.GetFrame().GetHeight();
        points[6].Y = points[2].Y - plot.GetFrame().GetHeight();
        points[7].Y = points[3].Y - plot.GetFrame().GetHeight();
        // guide holds six corners for DrawGridlines. The first two set the axis direction and
        // length, and each gridline runs from the first point through the third to the fifth, all
        // shifted by the same offset.
        PointF[] guide;

        if (horizontal)
        {
            // Horizontal charts fill the face 0-3-7-4 with the plot format fill only at an
            // elevation of zero or above.
            if (plot.GetElevation() >= 0)
            {
                using (Brush sideBrush = BrushFactory.CreateBrush(plot.GetFormat().GetFill(), GetBounds(new PointF[] { points[0], points[3], points[7], points[4] })))
                {
                    ctx.FillPolygon(sideBrush, new PointF[] { points[0], points[3], points[7], points[4] });
                }
            }

            // The floor 0-1-2-3 and the back face 2-3-7-6 take the frame fill. Each brush is
            // created for the bounding box of its own polygon.
            using (Brush frontBrush = BrushFactory.CreateBrush(plot.GetFrame().GetFill(), GetBounds(new PointF[] { points[0], points[1], points[2], points[3] })))
            {
                ctx.FillPolygon(frontBrush, new PointF[] { points[0], points[1], points[2], points[3] });
            }
            using (Brush topBrush = BrushFactory.CreateBrush(plot.GetFrame().GetFill(), GetBounds(new PointF[] { points[2], points[3], points[7], points[6] })))
            {
                ctx.FillPolygon(topBrush, new PointF[] { points[2], points[3], points[7], points[6] });
            }

            // Reversing an axis swaps the start and end of its direction, so the lines are counted
            // from the opposite edge and drawn along the opposite corners.
            if (plot.GetValueAxis().IsReversed())
                guide = new PointF[] { points[1], points[0], points[2], points[3], points[6], points[7] };
            else
                guide = new PointF[] { points[0], points[1], points[3], points[2], points[7], points[6] };
            // Value gridlines step along edge 0 to 1 and run from the front edge across the floor
            // to the back, then up the back face.
            DrawGridlines(ctx, plot.GetValueAxis(), guide);

            // Category gridlines step up edge 0 to 4 and run across face 0-3-7-4, then across the
            // back face.
            if (plot.GetCategoryAxis().IsReversed())
                guide = new PointF[] { points[4], points[0], points[7], points[3], points[6], points[2] };
            else
                guide = new PointF[] { points[0], points[4], points[3], points[7], points[2], points[6] };
            DrawGridlines(ctx, plot.GetCategoryAxis(), guide);
            // The base outline goes after the gridlines so it is not overdrawn by them.
            DrawBaseOutline(ctx, plot, points, horizontal);

            // The frame border strokes the floor outline and the edges 2-6, 6-7 and 7-3 of the
            // back face.
            using (Pen edgePen = LineStyles.CreateStylePen(plot.GetFrame().GetBorder()))
            {
                ctx.DrawLine(edgePen, points[0], points[1]);
                ctx.DrawLine(edgePen, points[1], points[2]);
                ctx.DrawLine(edgePen, points[2], points[3]);
                ctx.DrawLine(edgePen, points[0], points[3]);
                ctx.DrawLine(edgePen, points[2], points[6]);
                ctx.DrawLine(edgePen, points[6], points[7]);
                ctx.DrawLine(edgePen, points[7], points[3]);
            }
        }
        else
        {
            // Vertical charts fill the floor with the plot format fill only when elevation is
            // above zero.
            if (plot.GetElevation() > 0)
            {
                using (Brush floorBrush = BrushFactory.CreateBrush(plot.GetFormat().GetFill(), GetBounds(new PointF[] { points[0], points[1], points[2], points[3] })))
                {
                    ctx.FillPolygon(floorBrush, new PointF[] { points[0], points[1], points[2], points[3] });
                }
            }

            using (Pen edgePen = LineStyles.CreateStylePen(plot.GetFrame().GetBorder()))
            {
                // Each group of sectors fills two walls with the frame fill: 0-3-7-4 and 2-3-7-6
                // for sectors 0, 1 and 8; 0-3-7-4 and 0-1-5-4 for 2 and 3; 0-1-5-4 and 1-2-6-5 for
                // 4 and 5; 1-2-6-5 and 2-3-7-6 for 6 and 7. Then it draws value, category and
                // series gridlines and the outline.
                switch (octant)
                {
                    case 0:
                    case 1:
                    case 8:
                        // These GraphicsPath objects are disposed once their bounds are read.
                        GraphicsPath leftPath = new GraphicsPath();
                        leftPath.AddPolygon(new PointF[] { points[0], points[3], points[7], points[4] });
                        // Here the brush bounds come from DimensionReader.GetPathBounds on a path
                        // of the same polygon; the other sectors use GetBounds.
                        using (Brush leftBrush = BrushFactory.CreateBrush(plot.GetFrame().GetFill(), DimensionReader.GetPathBounds(leftPath)))
                        {
                            ctx.FillPolygon(leftBrush, new PointF[] { points[0], points[3], points[7], points[4] });
                        }
                        leftPath.Dispose();
                        GraphicsPath backPath = new GraphicsPath();
                        backPath.AddPolygon(new PointF[] { points[2], points[3], points[7], points[6] });
                        using (Brush backBrush = BrushFactory.CreateBrush(plot.GetFrame().GetFill(), DimensionReader.GetPathBounds(backPath)))
                        {
                            ctx.FillPolygon(backBrush, new PointF[] { points[2], points[3], points[7], points[6] });
                        }
                        backPath.Dispose();

                        // Value gridlines step up edge 0 to 4 and run from corner 0 via corner 3
                        // to corner 2, across the left wall and then the back wall.
                        if (plot.GetValueAxis().IsReversed())
                            guide = new PointF[] { points[4], points[0], points[7], points[3], points[6], points[2] };
                        else
                            guide = new PointF[] { points[0], points[4], points[3], points[7], points[2], points[6] };
                        DrawGridlines(ctx, plot.GetValueAxis(), guide);

                        // Category gridlines step along edge 0 to 1 and run from corner 0 via
                        // corner 3 to corner 7, across the floor and up the back wall.
                        if (plot.GetCategoryAxis().IsReversed())
                            guide = new PointF[] { points[1], points[0], points[2], points[3], points[6], points[7] };
                        else
                            guide = new PointF[] { points[0], points[1], points[3], points[2], points[7], points[6] };
                        DrawGridlines(ctx, plot.GetCategoryAxis(), guide);

                        // Series gridlines step along edge 1 to 2, the depth direction, and run
                        // from corner 1 via corner 0 to corner 4, across the floor and up the left
                        // wall.
                        if (plot.GetSeriesAxis().IsReversed())
                            guide = new PointF[] { points[2], points[1], points[3], points[0], points[7], points[4] };
                        else
                            guide = new PointF[] { points[1], points[2], points[0], points[3], points[4], points[7] };
                        DrawGridlines(ctx, plot.GetSeriesAxis(), guide);
                        DrawBaseOutline(ctx, plot, points, horizontal);
                        // The frame border strokes the upright edges 0-4, 3-7 and 2-6, then the
                        // floor and top edges that bound the two filled walls.
                        ctx.DrawLine(edgePen, points[0], points[4]);
                        ctx.DrawLine(edgePen, points[3], points[7]);
                        ctx.DrawLine(edgePen, points[2], points[6]);
                        ctx.DrawLine(edgePen, points[0], points[3]);
                        ctx.DrawLine(edgePen, points[3], points[2]);
                        ctx.DrawLine(edgePen, points[7], points[4]);
                        ctx.DrawLine(edgePen, points[7], points[6]);
                        break;
                    case 2:
                    case 3:
                        using (Brush leftBrush = BrushFactory.CreateBrush(plot.GetFrame().GetFill(), GetBounds(new PointF[] { points[0], points[3], points[7], points[4] })))
                        {
                            ctx.FillPolygon(leftBrush, new PointF[] { points[0], points[3], points[7], points[4] });
                        }
                        using (Brush frontBrush = BrushFactory.CreateBrush(plot.GetFrame().GetFill(), GetBounds(new PointF[] { points[0], points[1], points[5], points[4] })))
                        {
                            ctx.FillPolygon(frontBrush, new PointF[] { points[0], points[1], points[5], points[4] });
                        }

                        if (plot.GetValueAxis().IsReversed())
                            guide = new PointF[] { points[5], points[1], points[4], points[0], points[7], points[3] };
                        else
                            guide = new PointF[] { points[1], points[5], points[0], points[4], points[3], points[7] };
                        // For sectors 2 and 3, value gridlines step up edge 1 to 5 and run from
                        // corner 1 via corner 0 to corner 3, across face 0-1-5-4 and the wall
                        // 0-3-7-4.
                        DrawGridlines(ctx, plot.GetValueAxis(), guide);

                        if (plot.GetCategoryAxis().IsReversed())
                            guide = new PointF[] { points[2], points[3], points[1], points[0], points[5], points[4] };
                        else
                            guide = new PointF[] { points[3], points[2], points[0], points[1], points[4], points[5] };
                        // Category gridlines step along edge 3 to 2 and run from corner 3 via
                        // corner 0 to corner 4, across the floor and up face 0-1-5-4.
                        DrawGridlines(ctx, plot.GetCategoryAxis(), guide);

                        if (plot.GetSeriesAxis().IsReversed())
                            guide = new PointF[] { points[2], points[1], points[3], points[0], points[7], points[4] };
                        else
                            guide = new PointF[] { points[1], points[2], points[0], points[3], points[4], points[7] };
                        DrawGridlines(ctx, plot.GetSeriesAxis(), guide);
                        DrawBaseOutline(ctx, plot, points, horizontal);
                        // The strokes outline the two filled walls, 0-3-7-4 and 0-1-5-4, sharing
                        // the upright edge 0-4.
                        ctx.DrawLine(edgePen, points[0], points[4]);
                        ctx.DrawLine(edgePen, points[3], points[7]);
                        ctx.DrawLine(edgePen, points[1], points[5]);
                        ctx.DrawLine(edgePen, points[0], points[3]);
                        ctx.DrawLine(edgePen, points[0], points[1]);
                        ctx.DrawLine(edgePen, points[7], points[4]);
                        ctx.DrawLine(edgePen, points[4], points[5]);
                        break;
                    case 4:
                    case 5:
                        using (Brush frontBrush = BrushFactory.CreateBrush(plot.GetFrame().GetFill(), GetBounds(new PointF[] { points[0], points[1], points[5], points[4] })))
                        {
                            ctx.FillPolygon(frontBrush, new PointF[] { points[0], points[1], points[5], points[4] });
                        }
                        using (Brush rightBrush = BrushFactory.CreateBrush(plot.GetFrame().GetFill(), GetBounds(new PointF[] { points[1], points[2], points[6], points[5] })))
                        {
                            ctx.FillPolygon(rightBrush, new PointF[] { points[1], points[2], points[6], points[5] });
                        }

                        if (plot.GetValueAxis().IsReversed())
                            guide = new PointF[] { points[4], points[0], points[5], points[1], points[6], points[2] };
                        else
                            guide = new PointF[] { points[0], points[4], points[1], points[5], points[2], points[6] };
                        // For sectors 4 and 5, value gridlines step up edge 0 to 4 and run from
                        // corner 0 via corner 1 to corner 2, across faces 0-1-5-4 and 1-2-6-5.
                        DrawGridlines(ctx, plot.GetValueAxis(), guide);

                        if (plot.GetCategoryAxis().IsReversed())
                            guide = new PointF[] { points[2], points[3], points[1], points[0], points[5], points[4] };
                        else
                            guide = new PointF[] { points[3], points[2], points[0], points[1], points[4], points[5] };
                        DrawGridlines(ctx, plot.GetCategoryAxis(), guide);

                        if (plot.GetSeriesAxis().IsReversed())
                            guide = new PointF[] { points[0], points[3], points[1], points[2], points[5], points[6] };
                        else
                            guide = new PointF[] { points[3], points[0], points[2], points[1], points[6], points[5] };
                        // Series gridlines step along edge 3 to 0 and run from corner 3 via corner
                        // 2 to corner 6, across the floor and up face 1-2-6-5.
                        DrawGridlines(ctx, plot.GetSeriesAxis(), guide);
                        DrawBaseOutline(ctx, plot, points, horizontal);
                        ctx.DrawLine(edgePen, points[0], points[4]);
                        ctx.DrawLine(edgePen, points[1], points[5]);
                        ctx.DrawLine(edgePen, points[2], points[6]);
                        ctx.DrawLine(edgePen, points[0], points[1]);
                        ctx.DrawLine(edgePen, points[1], points[2]);
                        ctx.DrawLine(edgePen, points[4], points[5]);
                        ctx.DrawLine(edgePen, points[5], points[6]);
                        break;
                    case 6:
                    case 7:
                        using (Brush rightBrush = BrushFactory.CreateBrush(plot.GetFrame().GetFill(), GetBounds(new PointF[] { points[1], points[2], points[6], points[5] })))
                        {
                            ctx.FillPolygon(rightBrush, new PointF[] { points[1], points[2], points[6], points[5] });
                        }
                        using (Brush backBrush = BrushFactory.CreateBrush(plot.GetFrame().GetFill(), GetBounds(new PointF[] { points[2], points[3], points[7], points[6] })))
                        {
                            ctx.FillPolygon(backBrush, new PointF[] { points[2], points[3], points[7], points[6] });
                        }

                        if (plot.GetValueAxis().IsReversed())
                            guide = new PointF[] { points[7], points[3], points[6], points[2], points[5], points[1] };
                        else
                            guide = new PointF[] { points[3], points[7], points[2], points[6], points[1], points[5] };
                        // For sectors 6 and 7, value gridlines step up edge 3 to 7 and run from
                        // corner 3 via corner 2 to corner 1, across the back face and face
                        // 1-2-6-5.
                        DrawGridlines(ctx, plot.GetValueAxis(), guide);

                        if (plot.GetCategoryAxis().IsReversed())
                            guide = new PointF[] { points[1], points[0], points[2], points[3], points[6], points[7] };
                        else
                            guide = new PointF[] { points[0], points[1], points[3], points[2], points[7], points[6] };
                        DrawGridlines(ctx, plot.GetCategoryAxis(), guide);

                        if (plot.GetSeriesAxis().IsReversed())
                            guide = new PointF[] { points[0], points[3], points[1], points[2], points[5], points[6] };
                        else
                            guide = new PointF[] { points[3], points[0], points[2], points[1], points[6], points[5] };
                        DrawGridlines(ctx, plot.GetSeriesAxis(), guide);
                        DrawBaseOutline(ctx, plot, points, horizontal);
                        // The strokes outline the filled faces 1-2-6-5 and 2-3-7-6, sharing the
                        // upright edge 2-6.
                        ctx.DrawLine(edgePen, points[3], points[7]);
                        ctx.DrawLine(edgePen, points[1], points[5]);
                        ctx.DrawLine(edgePen, points[2], points[6]);
                        ctx.DrawLine(edgePen, points[2], points[3]);
                        ctx.DrawLine(edgePen, points[1], points[2]);
                        ctx.DrawLine(edgePen, points[6], points[7]);
                        ctx.DrawLine(edgePen, points[5], points[6]);
                        break;
                }
            }
        }

        // After the box, the category axis line is drawn at the height where the value axis
        // crosses it. An offset of zero adds nothing.
        int offset = GetAxisOffset(plot.GetValueAxis(), horizontal);
        if (offset == 0)
            return;
        // For vertical charts the line joins corners 2 and 3 raised by the offset. For horizontal
        // charts it is a vertical line at corner 2 shifted right by the offset, as tall as the
        // frame.
        PointF[] corners = OutlineBuilder.GetCorners(plot);
        if (!horizontal)
            LineStyles.DrawSegment(ctx, corners[2].X, corners[2].Y - offset, corners[3].X, corners[3].Y - offset, plot.GetCategoryAxis().GetLineStyle());
        else
            LineStyles.DrawSegment(ctx, corners[2].X + offset, corners[2].Y, corners[2].X + offset, corners[2].Y - plot.GetFrame().GetHeight(), plot.GetCategoryAxis().GetLineStyle());
    }

    /// <summary>
    /// The pen is created before the elevation test, and the using block also disposes it on the
    /// early return. Nothing is drawn unless elevation is above zero; horizontal charts outline
    /// face 0-3-7-4, and vertical charts outline the floor.
    /// </summary>
    private static void DrawBaseOutline(Canvas ctx, PlotContext plot, PointF[] points, bool horizontal)
    {
        using (Pen pen = LineStyles.CreateStylePen(plot.GetFormat().GetBorder()))
        {
            if (plot.GetElevation() <= 0)
                return;
            if (horizontal)
            {
                ctx.DrawLine(pen, points[0], points[3]);
                ctx.DrawLine(pen, points[3], points[7]);
                ctx.DrawLine(pen, points[7], points[4]);
                ctx.DrawLine(pen, points[4], points[0]);
            }
            else
            {
                ctx.DrawLine(pen, points[0], points[1]);
                ctx.DrawLine(pen, points[1], points[2]);
                ctx.DrawLine(pen, points[2], points[3]);
                ctx.DrawLine(pen, points[3], points[0]);
            }
        }
    }

    /// <summary>
    /// Places gridlines by linear interpolation along guide[0] to guide[1], with the axis range
    /// spread over that edge. Logarithmic axes first pass maximum, minimum and both units through
    /// MathUtil.Log, so positions are stepped in that space.
    /// </summary>
    private static void DrawGridlines(Canvas ctx, AxisScale axis, PointF[] guide)
    {
        PlotContext plot = axis.GetPlot();
        ValueScale scale = axis.GetScale();
        double maximum = axis.IsLogarithmic() ? MathUtil.Log(axis.GetMaximum()) : axis.GetMaximum();
        double minimum = axis.IsLogarithmic() ? MathUtil.Log(axis.GetMinimum()) : axis.GetMinimum();
        double majorUnit = axis.IsLogarithmic() ? MathUtil.Log(axis.GetMajorUnit()) : axis.GetMajorUnit();
        double minorUnit = axis.IsLogarithmic() ? MathUtil.Log(axis.GetMinorUnit()) : axis.GetMinorUnit();
        // For an axis whose kind value is 0 and whose orientation is time, positions are counted
        // in base units through Interpolator instead of by subtracting raw values.
        bool dateSteps = (int)axis.GetAxisKind() == 0 && axis.GetOrientation() == Orientation.Time;

        double span;
        if (dateSteps)
            span = Interpolator.CountUnits(scale, (int)maximum, (int)minimum, plot.GetBaseUnit()) + 1;
        else
            span = maximum - minimum;
        // Worked example: minimum 0, maximum 100, guide[0] at (100, 300) and guide[1] at (100,
        // 100) give a span of 100, stepX 0 and stepY −2 per unit.
        double stepX = (guide[1].X - guide[0].X) / span;
        double stepY = (guide[1].Y - guide[0].Y) / span;

        // The unit must be above zero so the loop advances. A zero, negative or NaN unit skips the
        // major lines.
        if (axis.GetMajorGridlines().IsVisible() && majorUnit > 0d)
        {
            double position;
            // The first line sits one major unit above the minimum, so none is drawn at the
            // minimum. With a unit of 20 the example draws offsets 20, 40, 60, 80 and 100 at y
            // 260, 220, 180, 140 and 100; the last one lies on the far edge because the test is
            // <=.
            if (dateSteps)
                position = Interpolator.AddUnits(scale, axis.GetMajorUnitScale(), (int)majorUnit, (int)minimum, plot.GetBaseUnit());
            else
                position = minimum + majorUnit;

            // These are working points whose coordinates are reassigned on each pass.
            PointF start = ImageUtilities.ClonePoint(guide[0]);
            PointF middle = ImageUtilities.ClonePoint(guide[2]);
            PointF end = ImageUtilities.ClonePoint(guide[4]);
            // Each line is two segments, start to middle and middle to end, so it bends at the
            // corner shared by the two faces it crosses.
            while (position <= maximum)
            {
                double offset;
                if (dateSteps)
                    offset = Interpolator.CountUnits(scale, (int)position, (int)minimum, plot.GetBaseUnit());
                else
                    offset = position - minimum;

                start.X = guide[0].X + (float)(stepX * offset);
                start.Y = guide[0].Y + (float)(stepY * offset);
                middle.X = guide[2].X + (float)(stepX * offset);
                middle.Y = guide[2].Y + (float)(stepY * offset);
                end.X = guide[4].X + (float)(stepX * offset);
                end.Y = guide[4].Y + (float)(stepY * offset);
                LineStyles.DrawLine(ctx, start, middle, axis.GetMajorGridlines());
                LineStyles.DrawLine(ctx, middle, end, axis.GetMajorGridlines());

                if (dateSteps)
                    position = Interpolator.AddUnits(scale, axis.GetMajorUnitScale(), (int)majorUnit, (int)position, plot.GetBaseUnit());
                else
                    position += majorUnit;
            }
        }

        // Minor gridlines follow the same stepping with the minor unit and minor gridline format,
        // and are drawn after the major ones.
        if (!axis.GetMinorGridlines().IsVisible())
            return;
        if (!(minorUnit > 0d))
            return;

        double minorPosition;
        if (dateSteps)
            minorPosition = Interpolator.AddUnits(scale, axis.GetMinorUnitScale(), (int)axis.GetMinorUnit(), (int)minimum, plot.GetBaseUnit());
        else
            minorPosition = minimum + minorUnit;

        PointF minorStart = ImageUtilities.ClonePoint(guide[0]);
        PointF minorMiddle = ImageUtilities.ClonePoint(guide[2]);
        PointF minorEnd = ImageUtilities.ClonePoint(guide[4]);
        // The same two-segment path is used as for major lines, offset by the minor position.
        while (minorPosition <= maximum)
        {
            double offset;
            if (dateSteps)
                offset = Interpolator.CountUnits(scale, (int)minorPosition, (int)minimum, plot.GetBaseUnit());
            else
                offset = minorPosition - minimum;

            minorStart.X = guide[0].X + (float)(stepX * offset);
            minorStart.Y = guide[0].Y + (float)(stepY * offset);
            minorMiddle.X = guide[2].X + (float)(stepX * offset);
            minorMiddle.Y = guide[2].Y + (float)(stepY * offset);
            minorEnd.X = guide[4].X + (float)(stepX * offset);
            minorEnd.Y = guide[4].Y + (float)(stepY * offset);
            LineStyles.DrawLine(ctx, minorStart, minorMiddle, axis.GetMinorGridlines());
            LineStyles.DrawLine(ctx, minorMiddle, minorEnd, axis.GetMinorGridlines());

            if (dateSteps)
                minorPosition = Interpolator.AddUnits(scale, axis.GetMinorUnitScale(), (int)axis.GetMinorUnit(), (int)minorPosition, plot.GetBaseUnit());
            else
                minorPosition += minorUnit;
        }
    }

    /// <summary>
    /// Turns the value axis crossing point into a pixel distance along the frame. The crossing is
    /// measured from the minimum, or from the maximum when the axis is reversed, taken as a
    /// fraction of the span, multiplied by the frame height (width when horizontal) and truncated.
    /// For example, a range of 0 to 100 crossing at 25 with height 200 gives 50, and gives 150 when
    /// reversed.
    /// </summary>
    private static int GetAxisOffset(AxisScale axis, bool horizontal)
    {
        PlotContext plot = axis.GetPlot();
        double crossing = axis.IsLogarithmic() ? MathUtil.Log(axis.GetCrossesAt()) : axis.GetCrossesAt();
        double maximum = axis.IsLogarithmic() ? MathUtil.Log(axis.GetMaximum()) : axis.GetMaximum();
        double minimum = axis.IsLogarithmic() ? MathUtil.Log(axis.GetMinimum()) : axis.GetMinimum();
        if (!axis.IsReversed())
            crossing -= minimum;
        else
            crossing = maximum - crossing;

        float length = plot.GetFrame().GetHeight();
        if (horizontal)
            length = plot.GetFrame().GetWidth();
        return (int)(crossing / (maximum - minimum) * length);
    }

    /// <summary>
    /// Surface kinds are excluded from both ArrangeFrame and DrawShape.
    /// </summary>
    private static bool IsSurfaceKind(PlotContext plot)
    {
        TokenKind kind = plot.GetChartType();
        return kind == TokenKind.Surface3D || kind == TokenKind.SurfaceWireframe3D;
    }

    /// <summary>
    /// Kinds listed here give each series its own depth row in ArrangeFrame, where unitDepth =
    /// slots / (series × depth ratio). For example, 6 slots and 3 series at 100% give 2.
    /// </summary>
    internal static bool IsRotatedKind(PlotContext plot)
    {
        switch (plot.GetChartType())
        {
            case TokenKind.Area3D:
            case TokenKind.Cone3D:
            case TokenKind.Cylinder3D:
            case TokenKind.Pyramid3D:
            case TokenKind.Line3D:
            case TokenKind.Column3D:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Builds the bounding box of a polygon for sizing a fill brush. Minima start at a large float
    /// and maxima at 0, so a maximum is never below 0. Values are truncated to int, so corners from
    /// (8.45, 136.95) to (391.55, 163.05) give a rectangle at (8, 136) of size 383 × 26.
    /// </summary>
    private static RectangleF GetBounds(PointF[] points)
    {
        float minY = 2.1474836E+09f;
        float maxY = 0f;
        float minX = 2.1474836E+09f;
        float maxX = 0f;
        for (int index = 0; index < points.Length; index++)
        {
            PointF point = points[index];
            if (point.X < minX)
                minX = point.X;
            if (point.X > maxX)
                maxX = point.X;
            if (point.Y < minY)
                minY = point.Y;
            if (point.Y > maxY)
                maxY = point.Y;
        }
        return new RectangleF((int)minX, (int)minY, (int)(maxX - minX), (int)(maxY - minY));
    }
}
