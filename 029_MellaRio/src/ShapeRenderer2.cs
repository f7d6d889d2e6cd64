/*
 * Sizes and draws the three-dimensional box behind a chart's plot, skipping Kind45 and Kind48.
 * RenderShape derives a scale from the category and series counts and the view's percentage
 * settings. It picks a width, height and depth that fit the bounds for the current 45-degree
 * viewing sector, and stores them with the box's left edge and bottom edge on the view's grid
 * style. PaintShapeOutline reads OffsetX, OffsetY, PageWidth and Margin back from that grid style,
 * so it depends on RenderShape having written them for the same view. It builds eight corners,
 * fills the visible faces, draws wall grid lines and dashed edges, and can add a crossing line.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal struct ShapeRenderer2
{
    /// <summary>
    /// Writes five values on the grid style. OffsetY acts as the box width and Margin as its
    /// height, because the last two steps centre a box of those sizes in bounds. PageWidth is the
    /// depth, Zoom is the left x and OffsetX is the bottom y. horizontal changes how spacing enters
    /// the formulas and which stored size the depth is derived from.
    /// </summary>
    internal static void RenderShape(ChartView view, Rectangle bounds, bool horizontal)
    {
        if (IsUnsupportedKind(view))
        {
            return;
        }
        // Both early returns happen before any write, so the grid style keeps whatever values it
        // already held.
        if (DrawingUtils.IsDegenerate(bounds))
        {
            return;
        }

        // Percent settings become ratios, so a ZoomWidth of 150 gives 1.5.
        double depthRatio = view.ZoomWidth() / 100d;
        double heightRatio = view.ZoomHeight() / 100d;
        double gapRatio = view.GetSeriesDepth() / 100d;
        int categoryCount = 0;
        int pointCount = view.GetDataSeries().MaxChildCount();
        int seriesCount = view.GetDataSeries().Count;
        // Stacked kinds put all series in one slot, so the series count used by the scale drops to
        // 1.
        bool stacked = IsStackedKind(view.GetChartType());
        if (stacked)
        {
            seriesCount = 1;
        }

        ChartLayout xAxis = view.GetXAxis();
        // On a non-time axis the count is the largest point count of any series. For clustered
        // kinds that are not between categories and not printing, it is one less. A result of 0 is
        // raised to 1, so 5 points give 4 and 1 point gives 1.
        if (xAxis.PrimaryScale() != Orientation2.Time)
        {
            if (!IsClusteredKind(view.GetChartType()) || xAxis.IsBetweenCategories() || view.IsPrinting())
            {
                categoryCount = pointCount;
            }
            else
            {
                categoryCount = pointCount - 1;
                if (categoryCount == 0)
                {
                    categoryCount = 1;
                }
            }
        }
        else
        {
            // On a time axis the count is the number of PrimaryUnit steps from BottomMargin to
            // LeftMargin. One is added in the same cases that take the full point count on a
            // non-time axis, and the other case is held at least 1.
            if (!IsClusteredKind(view.GetChartType()) || xAxis.IsBetweenCategories() || view.IsPrinting())
            {
                categoryCount = CellRenderer3.GetUnitDifference(xAxis.PrimaryUnit(), (int)xAxis.LeftMargin(), (int)xAxis.BottomMargin(), view.IsDirty()) + 1;
            }
            else
            {
                categoryCount = CellRenderer3.GetUnitDifference(xAxis.PrimaryUnit(), (int)xAxis.LeftMargin(), (int)xAxis.BottomMargin(), view.IsDirty());
                if (categoryCount == 0)
                {
                    categoryCount = 1;
                }
            }
        }

        // The scale is later divided into the stored width or height to give PageWidth. For the
        // general case, 4 categories, 2 series, a gap ratio of 1.5, a depth ratio of 1 and a
        // height ratio of 1.5 give 4 × 3.5 / (1 + 1.5) = 5.6.
        double scale;
        if (stacked)
        {
            scale = categoryCount / depthRatio;
        }
        else if (IsAngleKind(view))
        {
            scale = categoryCount / (seriesCount * depthRatio);
        }
        else
        {
            scale = categoryCount * (seriesCount + gapRatio) / (depthRatio + heightRatio * depthRatio);
        }

        // depth is the sine of the GetLegendWidth angle in degrees, taken as an absolute value
        // here. PaintShapeOutline uses the signed sine instead.
        double depth = Math.Abs(Math.Sin(view.GetLegendWidth() * Math.PI / 180d));
        // ShadowSize is folded into 0 to 45 degrees within its 90-degree turn, so 120 gives 30 and
        // 70 gives 90 − 70 = 20.
        int angle = view.ShadowSize() % 90;
        if (angle >= 45)
        {
            angle = 90 - angle;
        }
        double slope = Math.Sin(angle * Math.PI / 180d);
        // The 45-degree sector picks the formulas, so a ShadowSize of 120 gives sector 2. A sector
        // outside 0 to 8 matches no case, which leaves the candidate sizes at 0.
        int quadrant = view.ShadowSize() / 45;

        if (!view.ShowGuides())
        {
            // Without guides, PageSpacing / 100 scales the front face. A single series of a
            // reduced-depth kind uses 0.67 of it.
            double spacing = view.PageSpacing() / 100d;
            if (view.GetDataSeries().Count == 1 && IsReducedDepthKind(view.GetChartType()))
            {
                spacing *= 0.67f;
            }

            double frontWidth = 0d;
            double frontHeight = 0d;
            // Sectors 0, 3, 4, 7 and 8 divide the width by 1 plus the slope-over-scale term.
            // Sectors 1, 2, 5 and 6 divide by 1/scale + slope and ignore horizontal. For example,
            // vertical in sector 0 with width 300, slope 0.5 and scale 5 gives 300 / 1.1 ≈ 272.7.
            switch (quadrant)
            {
                case 0:
                case 3:
                case 4:
                case 7:
                case 8:
                    if (horizontal)
                    {
                        // Horizontally, the slope term is also divided by spacing, and the height
                        // is multiplied by spacing instead of having spacing added to its divisor.
                        frontWidth = bounds.Width / (1d + slope / scale / spacing);
                        frontHeight = bounds.Height * spacing / (1d + depth / scale);
                    }
                    else
                    {
                        frontWidth = bounds.Width / (1d + slope / scale);
                        frontHeight = bounds.Height / (spacing + depth / scale);
                    }
                    break;
                case 1:
                case 2:
                case 5:
                case 6:
                    frontWidth = bounds.Width / (1d / scale + slope);
                    frontHeight = bounds.Height / (depth + spacing);
                    break;
            }

            double scaledWidth;
            double scaledHeight;
            if (horizontal)
            {
                // Horizontal divides by spacing and vertical multiplies. With spacing 0.5, a front
                // width of 272.7 becomes 545.4 horizontally or 136.35 vertically.
                scaledWidth = frontWidth / spacing;
                scaledHeight = frontHeight / spacing;
            }
            else
            {
                scaledWidth = frontWidth * spacing;
                scaledHeight = frontHeight * spacing;
            }

            // The smaller candidate wins, so the box fits in both directions. OffsetY takes the
            // unscaled front value and Margin takes the scaled value of that same candidate.
            if (scaledWidth < scaledHeight)
            {
                view.GetGridStyle().SetOffsetY((float)frontWidth);
                view.GetGridStyle().SetMargin((float)scaledWidth);
            }
            else
            {
                view.GetGridStyle().SetOffsetY((float)frontHeight);
                view.GetGridStyle().SetMargin((float)scaledHeight);
            }
        }
        else
        {
            // With guides, the reduced-depth factor is applied only to Margin, after the choice
            // below, and never to OffsetY.
            float factor = 1f;
            if (view.GetDataSeries().Count == 1 && IsReducedDepthKind(view.GetChartType()))
            {
                factor = 0.67f;
            }

            double boxWidth = 0d;
            double boxHeight = 0d;
            switch (quadrant)
            {
                case 0:
                case 3:
                case 4:
                case 7:
                case 8:
                    if (horizontal)
                    {
                        // Here the bounds' aspect enters the divisor directly. Horizontal mixes
                        // the height into the width term, and vertical mixes the width into the
                        // height term.
                        boxWidth = bounds.Width * bounds.Width / (bounds.Height * slope / scale + bounds.Width);
                        boxHeight = bounds.Width / (1d + depth / scale);
                    }
                    else
                    {
                        boxWidth = bounds.Width / (1d + slope / scale);
                        boxHeight = bounds.Height * bounds.Width / (bounds.Width * depth / scale + bounds.Height);
                    }
                    break;
                case 1:
                case 2:
                case 5:
                case 6:
                    boxWidth = bounds.Width / (1d / scale + slope);
                    boxHeight = bounds.Height * bounds.Width / (bounds.Width * depth + bounds.Height);
                    break;
            }

            // Candidates are compared after mapping to the bounds' height-to-width ratio. Bounds
            // of 400 × 200 turn a boxWidth of 300 into 150.
            double widthExtent = boxWidth * bounds.Height / bounds.Width;
            double heightExtent = boxHeight * bounds.Height / bounds.Width;
            if (widthExtent < heightExtent)
            {
                view.GetGridStyle().SetOffsetY((float)boxWidth);
                view.GetGridStyle().SetMargin((float)widthExtent);
            }
            else
            {
                view.GetGridStyle().SetOffsetY((float)boxHeight);
                view.GetGridStyle().SetMargin((float)heightExtent);
            }
            // Because this comes after the choice, it shrinks only the stored height, so 150
            // becomes 100.5 for one series of a reduced-depth kind.
            view.GetGridStyle().SetMargin(view.GetGridStyle().Margin() * factor);
        }

        // PageWidth is OffsetY divided by the scale for vertical, or Margin divided by the scale
        // for horizontal. With OffsetY 200 and scale 5 it is 40.
        ViewRenderer renderer = view.GetGridStyle();
        float pageWidth;
        if (!horizontal)
        {
            pageWidth = (float)(view.GetGridStyle().OffsetY() / scale);
        }
        else
        {
            pageWidth = (float)(view.GetGridStyle().Margin() / scale);
        }
        renderer.SetPageWidth(pageWidth);
        // Centres the box in bounds: Zoom gets the left x and OffsetX gets the bottom y. For
        // example, Y 10, height 200 and Margin 120 give 10 + 200 − 40 = 170.
        view.GetGridStyle().SetZoom(bounds.X + (bounds.Width - view.GetGridStyle().OffsetY()) / 2f);
        view.GetGridStyle().SetOffsetX(bounds.Y + bounds.Height - (bounds.Height - view.GetGridStyle().Margin()) / 2f);
    }

    /// <summary>
    /// These kinds trigger the 0.67 factor in RenderShape when the view has exactly one series.
    /// </summary>
    private static bool IsReducedDepthKind(PatternKind2 kind)
    {
        return kind == PatternKind2.Kind17 || kind == PatternKind2.Kind27 || kind == PatternKind2.Kind34 || kind == PatternKind2.Kind56;
    }

    /// <summary>
    /// For these kinds RenderShape treats all series as one and divides the category count by the
    /// depth ratio alone.
    /// </summary>
    private static bool IsStackedKind(PatternKind2 kind)
    {
        switch (kind)
        {
            case PatternKind2.Kind10:
            case PatternKind2.Kind11:
            case PatternKind2.Kind19:
            case PatternKind2.Kind20:
            case PatternKind2.Kind22:
            case PatternKind2.Kind23:
            case PatternKind2.Kind25:
            case PatternKind2.Kind26:
            case PatternKind2.Kind29:
            case PatternKind2.Kind30:
            case PatternKind2.Kind32:
            case PatternKind2.Kind33:
            case PatternKind2.Kind51:
            case PatternKind2.Kind52:
            case PatternKind2.Kind54:
            case PatternKind2.Kind55:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// For these kinds RenderShape drops one category when the axis is not between categories and
    /// the view is not printing.
    /// </summary>
    private static bool IsClusteredKind(PatternKind2 kind)
    {
        switch (kind)
        {
            case PatternKind2.Kind3:
            case PatternKind2.Kind4:
            case PatternKind2.Kind5:
            case PatternKind2.Kind43:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// CenterX and OffsetX give the centre of the base, and OffsetY, PageWidth and Margin give the
    /// sizes. Corners 0 to 3 form the base and corners 4 to 7 are those points raised by Margin.
    /// Faces are filled before grid lines and edges, so the lines stay on top.
    /// </summary>
    internal static void PaintShapeOutline(Canvas canvas, ChartView view, bool horizontal)
    {
        if (IsUnsupportedKind(view))
        {
            return;
        }
        if (view.GetPlotArea().HasValidBounds())
        {
            return;
        }

        float centerX = view.GetGridStyle().CenterX();
        float centerY = view.GetGridStyle().OffsetX();
        PointF center = new PointF(centerX, centerY);
        int angle = view.ShadowSize() % 90;
        if (angle >= 45)
        {
            angle = 90 - angle;
        }
        int quadrant = view.ShadowSize() / 45;

        // Sectors 0, 3, 4, 7 and 8 use OffsetY as the front edge and PageWidth as the receding
        // edge, and the other sectors swap them. This is the same sector split that RenderShape
        // uses.
        float width;
        float depth;
        switch (quadrant)
        {
            case 0:
            case 3:
            case 4:
            case 7:
            case 8:
                width = view.GetGridStyle().OffsetY();
                depth = view.GetGridStyle().PageWidth();
                break;
            default:
                width = view.GetGridStyle().PageWidth();
                depth = view.GetGridStyle().OffsetY();
                break;
        }

        // shiftY keeps the sign of the sine, so a negative GetLegendWidth angle moves corners 2
        // and 3 down instead of up in sector 0.
        float shiftX = depth * (float)Math.Sin(angle * Math.PI / 180d);
        float shiftY = depth * (float)Math.Sin(view.GetLegendWidth() * Math.PI / 180d);
        PointF[] corners = new PointF[8];
        // Each sector lays out a base parallelogram centred on center, spanning width + shiftX
        // across and shiftY down. Sector 0 with center (100, 170), width 80, shiftX 20 and shiftY
        // 10 gives x values 50, 130, 150, 70 and y values 175, 175, 165, 165. A sector outside 0
        // to 8 leaves the base corners at (0, 0).
        switch (quadrant)
        {
            case 0:
            case 8:
                corners[0].X = center.X - (width + shiftX) / 2f;
                corners[1].X = corners[0].X + width;
                corners[2].X = corners[1].X + shiftX;
                corners[3].X = corners[0].X + shiftX;
                corners[0].Y = center.Y + shiftY / 2f;
                corners[1].Y = corners[0].Y;
                corners[2].Y = corners[1].Y - shiftY;
                corners[3].Y = corners[2].Y;
                break;
            case 1:
                corners[0].X = center.X - (width + shiftX) / 2f;
                corners[1].X = corners[0].X + shiftX;
                corners[2].X = corners[1].X + width;
                corners[3].X = corners[0].X + width;
                corners[0].Y = center.Y - shiftY / 2f;
                corners[1].Y = corners[0].Y + shiftY;
                corners[2].Y = corners[1].Y;
                corners[3].Y = corners[0].Y;
                break;
            case 2:
                corners[1].X = center.X - (width + shiftX) / 2f;
                corners[0].X = corners[1].X + shiftX;
                corners[2].X = corners[1].X + width;
                corners[3].X = corners[0].X + width;
                corners[0].Y = center.Y - shiftY / 2f;
                corners[1].Y = corners[0].Y + shiftY;
                corners[2].Y = corners[1].Y;
                corners[3].Y = corners[0].Y;
                break;
            case 3:
                corners[1].X = center.X - (width + shiftX) / 2f;
                corners[0].X = corners[1].X + width;
                corners[2].X = corners[1].X + shiftX;
                corners[3].X = corners[2].X + width;
                corners[0].Y = center.Y - shiftY / 2f;
                corners[1].Y = corners[0].Y;
                corners[2].Y = corners[1].Y + shiftY;
                corners[3].Y = corners[2].Y;
                break;
            case 4:
                corners[0].X = center.X + (width + shiftX) / 2f;
                corners[1].X = corners[0].X - width;
                corners[2].X = corners[1].X - shiftX;
                corners[3].X = corners[2].X + width;
                corners[0].Y = center.Y - shiftY / 2f;
                corners[1].Y = corners[0].Y;
                corners[2].Y = corners[1].Y + shiftY;
                corners[3].Y = corners[2].Y;
                break;
            case 5:
                corners[0].X = center.X + (width + shiftX) / 2f;
                corners[1].X = corners[0].X - shiftX;
                corners[2].X = corners[1].X - width;
                corners[3].X = corners[0].X - width;
                corners[0].Y = center.Y + shiftY / 2f;
                corners[1].Y = corners[0].Y - shiftY;
                corners[2].Y = corners[1].Y;
                corners[3].Y = corners[0].Y;
                break;
            case 6:
                corners[1].X = center.X + (width + shiftX) / 2f;
                corners[0].X = corners[1].X - shiftX;
                corners[2].X = corners[1].X - width;
                corners[3].X = corners[0].X - width;
                corners[0].Y = center.Y + shiftY / 2f;
                corners[1].Y = corners[0].Y - shiftY;
                corners[2].Y = corners[1].Y;
                corners[3].Y = corners[0].Y;
                break;
            case 7:
                corners[1].X = center.X + (width + shiftX) / 2f;
                corners[0].X = corners[1].X - width;
                corners[2].X = corners[1].X - shiftX;
                corners[3].X = corners[2].X - width;
                corners[0].Y = center.Y + shiftY / 2f;
                corners[1].Y = corners[0].Y;
                corners[2].Y = corners[1].Y - shiftY;
                corners[3].Y = corners[2].Y;
                break;
        }

        // Screen y grows downward, so subtracting Margin places corners 4 to 7 above corners 0 to
        // 3.
        for (int k = 0; k < 4; k++)
        {
            corners[k + 4].X = corners[k].X;
            corners[k + 4].Y = corners[k].Y - view.GetGridStyle().Margin();
        }

        // The horizontal layout fills face 0-3-7-4 with the legend style when the angle is zero or
        // more. It then fills the base and wall 2-3-7-6 with the BackBuffer style.
        if (horizontal)
        {
            if (view.GetLegendWidth() >= 0)
            {
                FillFace(canvas, view.GetLegendStyle().GetSecondaryPen(), SelectPoints(corners, 0, 3, 7, 4));
            }
            FillFace(canvas, view.GetGridStyle().BackBuffer(), SelectPoints(corners, 0, 1, 2, 3));
            FillFace(canvas, view.GetGridStyle().BackBuffer(), SelectPoints(corners, 2, 3, 7, 6));
            // In each six-point set, the first two points give the edge along which values
            // advance, and lines run through points 0, 2 and 4 of the set. FitToPage swaps each
            // pair, so stepping starts from the opposite end.
            DrawWallGridLines(canvas, view.GetTitleBox(), view.GetTitleBox().FitToPage()
                ? SelectPoints(corners, 1, 0, 2, 3, 6, 7)
                : SelectPoints(corners, 0, 1, 3, 2, 7, 6));
            DrawWallGridLines(canvas, view.GetXAxis(), view.GetXAxis().FitToPage()
                ? SelectPoints(corners, 4, 0, 7, 3, 6, 2)
                : SelectPoints(corners, 0, 4, 3, 7, 2, 6));
            DrawFrontOutline(canvas, view, corners, horizontal);
            // Dashed edges come last: the four base edges and the three remaining edges of wall
            // 2-3-7-6.
            using (Pen pen = LineStyleRenderer.CreateDashedPen(view.GetGridStyle().Renderer()))
            {
                canvas.DrawLine(pen, corners[0], corners[1]);
                canvas.DrawLine(pen, corners[1], corners[2]);
                canvas.DrawLine(pen, corners[2], corners[3]);
                canvas.DrawLine(pen, corners[0], corners[3]);
                canvas.DrawLine(pen, corners[2], corners[6]);
                canvas.DrawLine(pen, corners[6], corners[7]);
                canvas.DrawLine(pen, corners[7], corners[3]);
            }
        }
        else
        {
            // The vertical layout fills the base with the legend style only for a strictly
            // positive angle, whereas the horizontal layout also fills at zero.
            if (view.GetLegendWidth() > 0)
            {
                FillFace(canvas, view.GetLegendStyle().GetSecondaryPen(), SelectPoints(corners, 0, 1, 2, 3));
            }
            using (Pen pen = LineStyleRenderer.CreateDashedPen(view.GetGridStyle().Renderer()))
            {
                // Each sector pair fills two walls that share one upright edge: 3-7 for sectors 0,
                // 1 and 8, 0-4 for 2 and 3, 1-5 for 4 and 5, and 2-6 for 6 and 7. It then grids
                // three axes and draws dashed uprights plus the base and top edges of those walls.
                // Sectors 0, 1 and 8 size the brush from path bounds, and the others use
                // GetBounds.
                switch (quadrant)
                {
                    case 0:
                    case 1:
                    case 8:
                        FillFaceByPath(canvas, view.GetGridStyle().BackBuffer(), SelectPoints(corners, 0, 3, 7, 4));
                        FillFaceByPath(canvas, view.GetGridStyle().BackBuffer(), SelectPoints(corners, 2, 3, 7, 6));
                        DrawWallGridLines(canvas, view.GetTitleBox(), view.GetTitleBox().FitToPage()
                            ? SelectPoints(corners, 4, 0, 7, 3, 6, 2)
                            : SelectPoints(corners, 0, 4, 3, 7, 2, 6));
                        DrawWallGridLines(canvas, view.GetXAxis(), view.GetXAxis().FitToPage()
                            ? SelectPoints(corners, 1, 0, 2, 3, 6, 7)
                            : SelectPoints(corners, 0, 1, 3, 2, 7, 6));
                        DrawWallGridLines(canvas, view.GetDataLabels(), view.GetDataLabels().FitToPage()
                            ? SelectPoints(corners, 2, 1, 3, 0, 7, 4)
                            : SelectPoints(corners, 1, 2, 0, 3, 4, 7));
                        DrawFrontOutline(canvas, view, corners, horizontal);
                        canvas.DrawLine(pen, corners[0], corners[4]);
                        canvas.DrawLine(pen, corners[3], corners[7]);
                        canvas.DrawLine(pen, corners[2], corners[6]);
                        canvas.DrawLine(pen, corners[0], corners[3]);
                        canvas.DrawLine(pen, corners[3], corners[2]);
                        canvas.DrawLine(pen, corners[7], corners[4]);
                        canvas.DrawLine(pen, corners[7], corners[6]);
                        break;
                    case 2:
                    case 3:
                        FillFace(canvas, view.GetGridStyle().BackBuffer(), SelectPoints(corners, 0, 3, 7, 4));
                        FillFace(canvas, view.GetGridStyle().BackBuffer(), SelectPoints(corners, 0, 1, 5, 4));
                        DrawWallGridLines(canvas, view.GetTitleBox(), view.GetTitleBox().FitToPage()
                            ? SelectPoints(corners, 5, 1, 4, 0, 7, 3)
                            : SelectPoints(corners, 1, 5, 0, 4, 3, 7));
                        DrawWallGridLines(canvas, view.GetXAxis(), view.GetXAxis().FitToPage()
                            ? SelectPoints(corners, 2, 3, 1, 0, 5, 4)
                            : SelectPoints(corners, 3, 2, 0, 1, 4, 5));
                        DrawWallGridLines(canvas, view.GetDataLabels(), view.GetDataLabels().FitToPage()
                            ? SelectPoints(corners, 2, 1, 3, 0, 7, 4)
                            : SelectPoints(corners, 1, 2, 0, 3, 4, 7));
                        DrawFrontOutline(canvas, view, corners, horizontal);
                        canvas.DrawLine(pen, corners[0], corners[4]);
                        canvas.DrawLine(pen, corners[3], corners[7]);
                        canvas.DrawLine(pen, corners[1], corners[5]);
                        canvas.DrawLine(pen, corners[0], corners[3]);
                        canvas.DrawLine(pen, corners[0], corners[1]);
                        canvas.DrawLine(pen, corners[7], corners[4]);
                        canvas.DrawLine(pen, corners[4], corners[5]);
                        break;
                    case 4:
                    case 5:
                        FillFace(canvas, view.GetGridStyle().BackBuffer(), SelectPoints(corners, 0, 1, 5, 4));
                        FillFace(canvas, view.GetGridStyle().BackBuffer(), SelectPoints(corners, 1, 2, 6, 5));
                        DrawWallGridLines(canvas, view.GetTitleBox(), view.GetTitleBox().FitToPage()
                            ? SelectPoints(corners, 4, 0, 5, 1, 6, 2)
                            : SelectPoints(corners, 0, 4, 1, 5, 2, 6));
                        DrawWallGridLines(canvas, view.GetXAxis(), view.GetXAxis().FitToPage()
                            ? SelectPoints(corners, 2, 3, 1, 0, 5, 4)
                            : SelectPoints(corners, 3, 2, 0, 1, 4, 5));
                        DrawWallGridLines(canvas, view.GetDataLabels(), view.GetDataLabels().FitToPage()
                            ? SelectPoints(corners, 0, 3, 1, 2, 5, 6)
                            : SelectPoints(corners, 3, 0, 2, 1, 6, 5));
                        DrawFrontOutline(canvas, view, corners, horizontal);
                        canvas.DrawLine(pen, corners[0], corners[4]);
                        canvas.DrawLine(pen, corners[1], corners[5]);
                        canvas.DrawLine(pen, corners[2], corners[6]);
                        canvas.DrawLine(pen, corners[0], corners[1]);
                        canvas.DrawLine(pen, corners[1], corners[2]);
                        canvas.DrawLine(pen, corners[4], corners[5]);
                        canvas.DrawLine(pen, corners[5], corners[6]);
                        break;
                    case 6:
                    case 7:
                        FillFace(canvas, view.GetGridStyle().BackBuffer(), SelectPoints(corners, 1, 2, 6, 5));
                        FillFace(canvas, view.GetGridStyle().BackBuffer(), SelectPoints(corners, 2, 3, 7, 6));
                        DrawWallGridLines(canvas, view.GetTitleBox(), view.GetTitleBox().FitToPage()
                            ? SelectPoints(corners, 7, 3, 6, 2, 5, 1)
                            : SelectPoints(corners, 3, 7, 2, 6, 1, 5));
                        DrawWallGridLines(canvas, view.GetXAxis(), view.GetXAxis().FitToPage()
                            ? SelectPoints(corners, 1, 0, 2, 3, 6, 7)
                            : SelectPoints(corners, 0, 1, 3, 2, 7, 6));
                        DrawWallGridLines(canvas, view.GetDataLabels(), view.GetDataLabels().FitToPage()
                            ? SelectPoints(corners, 0, 3, 1, 2, 5, 6)
                            : SelectPoints(corners, 3, 0, 2, 1, 6, 5));
                        DrawFrontOutline(canvas, view, corners, horizontal);
                        canvas.DrawLine(pen, corners[3], corners[7]);
                        canvas.DrawLine(pen, corners[1], corners[5]);
                        canvas.DrawLine(pen, corners[2], corners[6]);
                        canvas.DrawLine(pen, corners[2], corners[3]);
                        canvas.DrawLine(pen, corners[1], corners[2]);
                        canvas.DrawLine(pen, corners[6], corners[7]);
                        canvas.DrawLine(pen, corners[5], corners[6]);
                        break;
                }
            }
        }

        // When GetAxisOffset returns 0, nothing is drawn. That happens when the ZoomLevel value
        // sits at the measured end of the range or when the range is empty.
        int offset = GetAxisOffset(view.GetTitleBox(), horizontal);
        if (offset == 0)
        {
            return;
        }
        PointF[] rotated = ChartLabelLayout.GetRotatedCorners(view);
        // Vertical draws a line along rotated corners 2 to 3, raised by the offset. Horizontal
        // draws an upright of height Margin at rotated[2].X plus the offset. Both use the x axis
        // PrimaryAxis style.
        if (!horizontal)
        {
            LineStyleRenderer.DrawLineCoords(canvas, rotated[2].X, rotated[2].Y - offset, rotated[3].X, rotated[3].Y - offset, view.GetXAxis().PrimaryAxis());
        }
        else
        {
            LineStyleRenderer.DrawLineCoords(canvas, rotated[2].X + offset, rotated[2].Y, rotated[2].X + offset, rotated[2].Y - view.GetGridStyle().Margin(), view.GetXAxis().PrimaryAxis());
        }
    }

    /// <summary>
    /// Builds a new array of the chosen corners in the given order. Order matters because
    /// DrawWallGridLines reads positions 0, 1, 2 and 4 by role.
    /// </summary>
    private static PointF[] SelectPoints(PointF[] corners, params int[] indices)
    {
        PointF[] result = new PointF[indices.Length];
        for (int k = 0; k < indices.Length; k++)
        {
            result[k] = corners[indices[k]];
        }
        return result;
    }

    /// <summary>
    /// The brush is sized to the integer bounding box of the face from GetBounds and disposed after
    /// the single fill.
    /// </summary>
    private static void FillFace(Canvas canvas, TileStyle style, PointF[] face)
    {
        using (Brush brush = BrushFactory3.CreateBrush(style, GetBounds(face)))
        {
            canvas.FillPolygon(brush, face);
        }
    }

    /// <summary>
    /// Fills the same way as FillFace, but the brush rectangle comes from
    /// GraphicsUtilities.GetPathBounds on a polygon path.
    /// </summary>
    private static void FillFaceByPath(Canvas canvas, TileStyle style, PointF[] face)
    {
        using (GraphicsPath path = new GraphicsPath())
        {
            path.AddPolygon(face);
            using (Brush brush = BrushFactory3.CreateBrush(style, GraphicsUtilities.GetPathBounds(path)))
            {
                canvas.FillPolygon(brush, face);
            }
        }
    }

    /// <summary>
    /// Outlines the face that received the legend fill: base 0-1-2-3 when vertical, face 0-3-7-4
    /// when horizontal. The pen is created before the angle test, so the early return still
    /// disposes it. At an angle of exactly 0 the horizontal fill happens without this outline.
    /// </summary>
    private static void DrawFrontOutline(Canvas canvas, ChartView view, PointF[] corners, bool horizontal)
    {
        using (Pen pen = LineStyleRenderer.CreateDashedPen(view.GetLegendStyle().GetPrimaryPen()))
        {
            if (view.GetLegendWidth() <= 0)
            {
                return;
            }
            if (!horizontal)
            {
                canvas.DrawLine(pen, corners[0], corners[1]);
                canvas.DrawLine(pen, corners[1], corners[2]);
                canvas.DrawLine(pen, corners[2], corners[3]);
                canvas.DrawLine(pen, corners[3], corners[0]);
            }
            else
            {
                canvas.DrawLine(pen, corners[0], corners[3]);
                canvas.DrawLine(pen, corners[3], corners[7]);
                canvas.DrawLine(pen, corners[7], corners[4]);
                canvas.DrawLine(pen, corners[4], corners[0]);
            }
        }
    }

    /// <summary>
    /// Only Connection() 0 together with a time primary scale counts here. Such axes measure
    /// positions in PrimaryUnit steps through CellRenderer3 instead of plain subtraction.
    /// </summary>
    private static bool IsCategoryAxis(ChartLayout axis)
    {
        return axis.Connection() == 0 && axis.PrimaryScale() == Orientation2.Time;
    }

    /// <summary>
    /// When IsUpdating is set, the range and both steps pass through DrawingUtils.Log10Value, so
    /// all stepping happens in that mapped space.
    /// </summary>
    private static void DrawWallGridLines(Canvas canvas, ChartLayout axis, PointF[] points)
    {
        ChartView view = axis.Model();
        ValueRange unit = axis.PrimaryUnit();
        double maximum = axis.IsUpdating() ? DrawingUtils.Log10Value(axis.LeftMargin()) : axis.LeftMargin();
        double minimum = axis.IsUpdating() ? DrawingUtils.Log10Value(axis.BottomMargin()) : axis.BottomMargin();
        double majorStep = axis.IsUpdating() ? DrawingUtils.Log10Value(axis.TopMargin()) : axis.TopMargin();
        double minorStep = axis.IsUpdating() ? DrawingUtils.Log10Value(axis.RightMargin()) : axis.RightMargin();

        // span is the number of units covered by the points[0] to points[1] edge, and one more on
        // a category axis. A minimum of 0 and a maximum of 100 give span 100, so on an edge 200 px
        // long each unit moves 2 px.
        double span;
        if (IsCategoryAxis(axis))
        {
            span = CellRenderer3.GetUnitDifference(unit, (int)maximum, (int)minimum, view.IsDirty()) + 1;
        }
        else
        {
            span = maximum - minimum;
        }
        double stepX = (points[1].X - points[0].X) / span;
        double stepY = (points[1].Y - points[0].Y) / span;

        // Major lines start one step past the minimum, so none is drawn at the minimum itself.
        // They continue while the value is at or below the maximum: min 0, max 100 and step 20
        // draw at 20, 40, 60, 80 and 100.
        if (axis.SecondaryAxis().IsVisible() && majorStep > 0d)
        {
            double value;
            if (IsCategoryAxis(axis))
            {
                value = CellRenderer3.AddUnits(axis.PrimaryUnit(), axis.PaperSize(), (int)majorStep, (int)minimum, view.IsDirty());
            }
            else
            {
                value = minimum + majorStep;
            }
            // Every pass recomputes all three points from the original points plus offset times
            // step, so float rounding does not build up along the axis.
            PointF start = ImageFormatHelper.ClonePoint(points[0]);
            PointF middle = ImageFormatHelper.ClonePoint(points[2]);
            PointF end = ImageFormatHelper.ClonePoint(points[4]);
            // On a category axis, AddUnits advances by majorStep PrimaryUnit steps using
            // PaperSize, and the offset is counted back from the minimum in units.
            while (value <= maximum)
            {
                double offset;
                if (IsCategoryAxis(axis))
                {
                    offset = CellRenderer3.GetUnitDifference(unit, (int)value, (int)minimum, view.IsDirty());
                }
                else
                {
                    offset = value - minimum;
                }
                start.X = points[0].X + (float)(stepX * offset);
                start.Y = points[0].Y + (float)(stepY * offset);
                middle.X = points[2].X + (float)(stepX * offset);
                middle.Y = points[2].Y + (float)(stepY * offset);
                end.X = points[4].X + (float)(stepX * offset);
                end.Y = points[4].Y + (float)(stepY * offset);
                LineStyleRenderer.DrawLineBetween(canvas, start, middle, axis.SecondaryAxis());
                LineStyleRenderer.DrawLineBetween(canvas, middle, end, axis.SecondaryAxis());
                if (IsCategoryAxis(axis))
                {
                    value = CellRenderer3.AddUnits(axis.PrimaryUnit(), axis.PaperSize(), (int)majorStep, (int)value, view.IsDirty());
                }
                else
                {
                    value += majorStep;
                }
            }
        }

        // Minor lines follow the same scheme using RightMargin as the step. Off category axes the
        // step is mapped the same way as the maximum used by the loop test.
        if (axis.TertiaryAxis().IsVisible() && minorStep > 0d)
        {
            double value;
            if (IsCategoryAxis(axis))
            {
                // On a category axis, both the first value and each advance use PaperSource and
                // the raw RightMargin, where major lines use PaperSize.
                value = CellRenderer3.AddUnits(axis.PrimaryUnit(), axis.PaperSource(), (int)axis.RightMargin(), (int)minimum, view.IsDirty());
            }
            else
            {
                value = minimum + minorStep;
            }
            PointF start = ImageFormatHelper.ClonePoint(points[0]);
            PointF middle = ImageFormatHelper.ClonePoint(points[2]);
            PointF end = ImageFormatHelper.ClonePoint(points[4]);
            while (value <= maximum)
            {
                double offset;
                if (IsCategoryAxis(axis))
                {
                    offset = CellRenderer3.GetUnitDifference(unit, (int)value, (int)minimum, view.IsDirty());
                }
                else
                {
                    offset = value - minimum;
                }
                start.X = points[0].X + (float)(stepX * offset);
                start.Y = points[0].Y + (float)(stepY * offset);
                middle.X = points[2].X + (float)(stepX * offset);
                middle.Y = points[2].Y + (float)(stepY * offset);
                end.X = points[4].X + (float)(stepX * offset);
                end.Y = points[4].Y + (float)(stepY * offset);
                LineStyleRenderer.DrawLineBetween(canvas, start, middle, axis.TertiaryAxis());
                LineStyleRenderer.DrawLineBetween(canvas, middle, end, axis.TertiaryAxis());
                if (IsCategoryAxis(axis))
                {
                    value = CellRenderer3.AddUnits(axis.PrimaryUnit(), axis.PaperSource(), (int)axis.RightMargin(), (int)value, view.IsDirty());
                }
                else
                {
                    value += minorStep;
                }
            }
        }
    }

    /// <summary>
    /// Converts the ZoomLevel value into a pixel distance, measured from the minimum or, with
    /// FitToPage, from the maximum, over Margin (vertical) or OffsetY (horizontal). Min 0, max 100,
    /// ZoomLevel 25 and length 200 give 50, or 150 with FitToPage. The cast truncates toward zero.
    /// </summary>
    private static int GetAxisOffset(ChartLayout axis, bool horizontal)
    {
        ChartView view = axis.Model();
        double crossValue = axis.IsUpdating() ? DrawingUtils.Log10Value(axis.ZoomLevel()) : axis.ZoomLevel();
        double maximum = axis.IsUpdating() ? DrawingUtils.Log10Value(axis.LeftMargin()) : axis.LeftMargin();
        double minimum = axis.IsUpdating() ? DrawingUtils.Log10Value(axis.BottomMargin()) : axis.BottomMargin();
        if (!axis.FitToPage())
        {
            crossValue -= minimum;
        }
        else
        {
            crossValue = maximum - crossValue;
        }
        float length = view.GetGridStyle().Margin();
        if (horizontal)
        {
            length = view.GetGridStyle().OffsetY();
        }
        return maximum == minimum ? 0 : (int)(crossValue / (maximum - minimum) * length);
    }

    private static bool IsUnsupportedKind(ChartView view)
    {
        PatternKind2 kind = view.GetChartType();
        return kind == PatternKind2.Kind45 || kind == PatternKind2.Kind48;
    }

    /// <summary>
    /// The ordering test relies on the enum's numeric order. Above Kind27 only Kind34, Kind43 and
    /// Kind56 match, and otherwise only Kind3, Kind17 and Kind27. RenderShape divides categories
    /// for these kinds by series count times depth ratio.
    /// </summary>
    internal static bool IsAngleKind(ChartView view)
    {
        PatternKind2 kind = view.GetChartType();
        if (kind > PatternKind2.Kind27)
        {
            return kind == PatternKind2.Kind34 || kind == PatternKind2.Kind43 || kind == PatternKind2.Kind56;
        }
        return kind == PatternKind2.Kind3 || kind == PatternKind2.Kind17 || kind == PatternKind2.Kind27;
    }

    /// <summary>
    /// Returns the integer-truncated bounding box used for brush sizing. Points (10.7, 5.2) and
    /// (30.4, 20.9) give x 10, y 5, width 19 and height 15.
    /// </summary>
    private static RectangleF GetBounds(PointF[] points)
    {
        float minY = int.MaxValue;
        float maxY = 0f;
        float minX = int.MaxValue;
        float maxX = 0f;
        for (int k = 0; k < points.Length; k++)
        {
            PointF point = points[k];
            if (point.X < minX)
            {
                minX = point.X;
            }
            if (point.X > maxX)
            {
                maxX = point.X;
            }
            if (point.Y < minY)
            {
                minY = point.Y;
            }
            if (point.Y > maxY)
            {
                maxY = point.Y;
            }
        }
        return new RectangleF((int)minX, (int)minY, (int)(maxX - minX), (int)(maxY - minY));
    }
}
