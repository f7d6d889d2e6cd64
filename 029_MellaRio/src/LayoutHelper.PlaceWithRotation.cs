using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct LayoutHelper
{
#if MELLARIO_SHEETPREVIEW_ENGINE
    // Out of the build with the SheetPreview chart-preview engine (MellaRio.csproj group "SheetPreview chart-preview engine"):
    // every member here works on SheetPreview or its axes (PlaceWithRotation, DrawPolygonSet, IsBlankRegion and their private
    // helpers) and only LabelLayout.25.cs, in the engine, calls them. The struct itself stays: CellRecordWriter4*.cs, PrintLayout.cs
    // and LayoutPlanner call other LayoutHelper members (zoz, MeasureText, GetPaperSize, ArrangeShape, ...) that no file declares.
    internal static void PlaceWithRotation(SheetPreview preview, Rectangle bounds, bool vertical)
    {
        if (IsTopViewMode(preview))
            return;

        double contentRatio = preview.ContentWidth() / 100d;
        double headerRatio = preview.HeaderWidth() / 100d;
        double frozenRatio = preview.FrozenRow() / 100d;
        int categoryCount;
        int pointCount = preview.GetRowCollection().GetPointCount();
        int seriesCount = preview.GetRowCollection().Count;
        // Stacked kinds draw all series in one depth slot, so depth is sized for a single series.
        if (IsStackedKind(preview.ViewMode()))
            seriesCount = 1;

        if (preview.GetRowHeaderBar().GetOrientation() != Orientation.TimeScale)
        {
            if (!UsesTickCategories(preview.ViewMode()) || preview.GetRowHeaderBar().IsBetweenCategories() || preview.IsReady())
            {
                categoryCount = pointCount;
            }
            else
            {
                // Tick-based kinds place points on tick marks, so N points span N - 1 intervals.
                // The count is kept at least 1 so unitSize never becomes zero.
                categoryCount = pointCount - 1;
                if (categoryCount == 0)
                    categoryCount = 1;
            }
        }
        else if (!UsesTickCategories(preview.ViewMode()) || preview.GetRowHeaderBar().IsBetweenCategories() || preview.IsReady())
        {
            // Time-scale axes count date intervals between minimum and maximum. The +1 mirrors the
            // point count of the category branch.
            categoryCount = NumberFormatter5.CountIntervals(preview.GetRowHeaderBar().GetScale(), (int)preview.GetRowHeaderBar().GetMaximum(), (int)preview.GetRowHeaderBar().GetMinimum(), preview.ShowHeaders()) + 1;
        }
        else
        {
            categoryCount = NumberFormatter5.CountIntervals(preview.GetRowHeaderBar().GetScale(), (int)preview.GetRowHeaderBar().GetMaximum(), (int)preview.GetRowHeaderBar().GetMinimum(), preview.ShowHeaders());
            // Kept at least 1 for the same reason as the category branch: unitSize must stay
            // nonzero.
            if (categoryCount == 0)
                categoryCount = 1;
        }

        double unitSize;
        // unitSize is the ratio of the front extent to the depth extent. For example, 4
        // categories, 1 series and contentRatio 1.5 give 4 / 1.5 ≈ 2.67. A zero category count
        // would make it zero, and it is later used as a divisor.
        if (IsBlankRegion(preview))
            unitSize = categoryCount / (seriesCount * contentRatio);
        else
            unitSize = categoryCount * (seriesCount + frozenRatio) / (contentRatio + headerRatio * contentRatio);

        double elevationSin = Math.Abs(Math.Sin(preview.GridSpacing() * Math.PI / 180d));
        // Fold the rotation into 0..44 degrees, so the sine measures the distance from the nearest
        // multiple of 90. For example, ScrollStep 70 gives 70 % 90 = 70, folded to 20, and sin 20°
        // ≈ 0.342.
        int angle = preview.ScrollStep() % 90;
        if (angle >= 45)
            angle = 90 - angle;
        double rotationSin = Math.Sin(angle * Math.PI / 180d);
        // Each 45-degree sector picks a corner layout. ScrollStep 100 gives quadrant 2. Quadrant 8
        // only occurs for steps 360..404 and is handled like quadrant 0.
        int quadrant = preview.ScrollStep() / 45;

        TokenKind viewMode = preview.ViewMode();
        // Full-depth kinds with a single series, and clustered kinds, get a shallower box. The
        // factors 0.67 and 0.65 are applied to the depth ratio here and to the height in the
        // auto-fit branch.
        bool fullDepthKind = viewMode == TokenKind.Column3D || viewMode == TokenKind.Cylinder3D || viewMode == TokenKind.Cone3D || viewMode == TokenKind.Pyramid3D;
        bool clusteredKind = viewMode == TokenKind.Column3DClustered || viewMode == TokenKind.Bar3DClustered || viewMode == TokenKind.Area3DClustered;

        if (!preview.AutoFit())
        {
            double depthRatio = preview.RowSpacing() / 100d;
            if (preview.GetRowCollection().Count == 1 && fullDepthKind)
                depthRatio *= 0.67f;
            if (clusteredKind)
                depthRatio *= 0.65f;

            double width = 0d;
            double height = 0d;
            switch (quadrant)
            {
                case 0:
                case 3:
                case 4:
                case 7:
                case 8:
                    if (vertical)
                    {
                        // The projected width is the front edge plus the side edge times the
                        // rotation sine. The side edge is width / unitSize / depthRatio, so
                        // dividing bounds.Width by that sum makes the projection fill the bounds.
                        width = bounds.Width / (1d + rotationSin / unitSize / depthRatio);
                        height = bounds.Height * depthRatio / (1d + elevationSin / unitSize);
                    }
                    else
                    {
                        width = bounds.Width / (1d + rotationSin / unitSize);
                        height = bounds.Height / (depthRatio + elevationSin / unitSize);
                    }
                    break;
                case 1:
                case 2:
                case 5:
                case 6:
                    // In these sectors the depth faces the viewer, so the roles of 1 and
                    // 1/unitSize swap compared with the sectors above.
                    width = bounds.Width / (1d / unitSize + rotationSin);
                    height = bounds.Height / (elevationSin + depthRatio);
                    break;
            }

            double scaledWidth;
            double scaledHeight;
            if (vertical)
            {
                scaledWidth = width / depthRatio;
                scaledHeight = height / depthRatio;
            }
            else
            {
                scaledWidth = width * depthRatio;
                scaledHeight = height * depthRatio;
            }

            // The smaller candidate is chosen so that both projected dimensions fit inside the
            // bounds.
            if (scaledWidth < scaledHeight)
            {
                preview.GetHeaderStyles().SetWidth((float)width);
                preview.GetHeaderStyles().SetHeight((float)scaledWidth);
            }
            else
            {
                preview.GetHeaderStyles().SetWidth((float)height);
                preview.GetHeaderStyles().SetHeight((float)scaledHeight);
            }
        }
        else
        {
            float heightFactor = 1f;
            if (preview.GetRowCollection().Count == 1 && fullDepthKind)
                heightFactor = 0.67f;
            if (clusteredKind)
                heightFactor = 0.65f;

            double fitWidth = 0d;
            double fitHeight;
            double altWidth = 0d;
            double altHeight;
            switch (quadrant)
            {
                case 0:
                case 3:
                case 4:
                case 7:
                case 8:
                    if (vertical)
                    {
                        // In auto-fit mode each candidate keeps the aspect ratio of bounds, and
                        // the smaller resulting height is chosen below.
                        fitWidth = bounds.Width * bounds.Width / (bounds.Height * rotationSin / unitSize + bounds.Width);
                        altWidth = bounds.Width / (1d + elevationSin / unitSize);
                    }
                    else
                    {
                        fitWidth = bounds.Width / (1d + rotationSin / unitSize);
                        altWidth = bounds.Height * bounds.Width / (bounds.Width * elevationSin / unitSize + bounds.Height);
                    }
                    break;
                case 1:
                case 2:
                case 5:
                case 6:
                    fitWidth = bounds.Width / (1d / unitSize + rotationSin);
                    altWidth = bounds.Height * bounds.Width / (bounds.Width * elevationSin + bounds.Height);
                    break;
            }

            // Heights are derived from widths using the bounds aspect ratio. For example, bounds
            // 400x300 and fitWidth 200 give fitHeight 150.
            fitHeight = fitWidth * bounds.Height / bounds.Width;
            altHeight = altWidth * bounds.Height / bounds.Width;
            if (fitHeight < altHeight)
            {
                preview.GetHeaderStyles().SetWidth((float)fitWidth);
                preview.GetHeaderStyles().SetHeight((float)fitHeight);
            }
            else
            {
                preview.GetHeaderStyles().SetWidth((float)altWidth);
                preview.GetHeaderStyles().SetHeight((float)altHeight);
            }

            // The shallow-kind factor is applied only after choosing the candidate, so it shrinks
            // the height without changing the width.
            preview.GetHeaderStyles().SetHeight(preview.GetHeaderStyles().GetHeight() * heightFactor);
        }

        BoundsInfo box = preview.GetHeaderStyles();
        float depth;
        // Depth follows from the chosen size through unitSize. For example, width 300 with
        // unitSize 3 gives depth 100.
        if (!vertical)
            depth = (float)(preview.GetHeaderStyles().GetWidth() / unitSize);
        else
            depth = (float)(preview.GetHeaderStyles().GetHeight() / unitSize);
        box.SetDepth(depth);
        // Centers the box horizontally within bounds.
        preview.GetHeaderStyles().SetX(bounds.X + (bounds.Width - preview.GetHeaderStyles().GetWidth()) / 2f);
        // Y is the bottom edge of the box, not its top. The corners are built from this base, and
        // the top face is obtained by subtracting the height.
        preview.GetHeaderStyles().SetY(bounds.Bottom - (bounds.Height - preview.GetHeaderStyles().GetHeight()) / 2f);
    }

    private static bool IsStackedKind(TokenKind kind)
    {
        switch (kind)
        {
            case TokenKind.Column3DStacked:
            case TokenKind.Column3DPercentStacked:
            case TokenKind.CylinderStacked:
            case TokenKind.CylinderPercentStacked:
            case TokenKind.CylinderBarStacked:
            case TokenKind.CylinderBarPercentStacked:
            case TokenKind.ConeStacked:
            case TokenKind.ConePercentStacked:
            case TokenKind.ConeBarStacked:
            case TokenKind.ConeBarPercentStacked:
            case TokenKind.PyramidStacked:
            case TokenKind.PyramidPercentStacked:
            case TokenKind.PyramidBarStacked:
            case TokenKind.PyramidBarPercentStacked:
            case TokenKind.Bar3DStacked:
            case TokenKind.Bar3DPercentStacked:
                return true;
        }
        return false;
    }

    private static bool UsesTickCategories(TokenKind kind)
    {
        switch (kind)
        {
            case TokenKind.Column3DClustered:
            case TokenKind.Bar3DClustered:
            case TokenKind.Area3DClustered:
            case TokenKind.Line3D:
                return true;
        }
        return false;
    }

    internal static void DrawPolygonSet(Canvas context, SheetPreview preview, bool vertical)
    {
        if (IsTopViewMode(preview))
            return;
        if (preview.GetOverlayView().IsHidden())
            return;

        float centerX = preview.GetHeaderStyles().GetX();
        float centerY = preview.GetHeaderStyles().GetY();
        PointF center = new PointF(centerX, centerY);
        // Uses the same folding and sector rules as PlaceWithRotation, so the drawn box matches
        // the size computed there.
        int angle = preview.ScrollStep() % 90;
        if (angle >= 45)
            angle = 90 - angle;
        int quadrant = preview.ScrollStep() / 45;

        float front;
        float side;
        // In quadrants 0, 3, 4, 7 and 8 the width faces the viewer. Otherwise the depth does.
        switch (quadrant)
        {
            case 0:
            case 3:
            case 4:
            case 7:
            case 8:
                front = preview.GetHeaderStyles().GetWidth();
                side = preview.GetHeaderStyles().GetDepth();
                break;
            default:
                front = preview.GetHeaderStyles().GetDepth();
                side = preview.GetHeaderStyles().GetWidth();
                break;
        }

        // The side edge projects to a horizontal offset of side * sin(rotation) and a vertical
        // rise of side * sin(elevation).
        float offset = side * (float)Math.Sin(angle * Math.PI / 180d);
        float rise = side * (float)Math.Sin(preview.GridSpacing() * Math.PI / 180d);
        // Corners 0..3 form the base quadrilateral and 4..7 form the top face. Each sector orders
        // the base corners differently, so the face polygons below depend on that order.
        PointF[] corners = new PointF[8];
        switch (quadrant)
        {
            case 0:
            case 8:
                // The base is centered on the box position. Its total projected width is front +
                // offset.
                corners[0].X = center.X - (front + offset) / 2f;
                corners[1].X = corners[0].X + front;
                corners[2].X = corners[1].X + offset;
                corners[3].X = corners[0].X + offset;
                corners[0].Y = center.Y + rise / 2f;
                corners[1].Y = corners[0].Y;
                corners[2].Y = corners[1].Y - rise;
                corners[3].Y = corners[2].Y;
                break;
            case 1:
                corners[0].X = center.X - (front + offset) / 2f;
                corners[1].X = corners[0].X + offset;
                corners[2].X = corners[1].X + front;
                corners[3].X = corners[0].X + front;
                corners[0].Y = center.Y - rise / 2f;
                corners[1].Y = corners[0].Y + rise;
                corners[2].Y = corners[1].Y;
                corners[3].Y = corners[0].Y;
                break;
            case 2:
                corners[1].X = center.X - (front + offset) / 2f;
                corners[0].X = corners[1].X + offset;
                corners[2].X = corners[1].X + front;
                corners[3].X = corners[0].X + front;
                corners[0].Y = center.Y - rise / 2f;
                corners[1].Y = corners[0].Y + rise;
                corners[2].Y = corners[1].Y;
                corners[3].Y = corners[0].Y;
                break;
            case 3:
                corners[1].X = center.X - (front + offset) / 2f;
                corners[0].X = corners[1].X + front;
                corners[2].X = corners[1].X + offset;
                corners[3].X = corners[2].X + front;
                corners[0].Y = center.Y - rise / 2f;
                corners[1].Y = corners[0].Y;
                corners[2].Y = corners[1].Y + rise;
                corners[3].Y = corners[2].Y;
                break;
            case 4:
                corners[0].X = center.X + (front + offset) / 2f;
                corners[1].X = corners[0].X - front;
                corners[2].X = corners[1].X - offset;
                corners[3].X = corners[2].X + front;
                corners[0].Y = center.Y - rise / 2f;
                corners[1].Y = corners[0].Y;
                corners[2].Y = corners[1].Y + rise;
                corners[3].Y = corners[2].Y;
                break;
            case 5:
                corners[0].X = center.X + (front + offset) / 2f;
                corners[1].X = corners[0].X - offset;
                corners[2].X = corners[1].X - front;
                corners[3].X = corners[0].X - front;
                corners[0].Y = center.Y + rise / 2f;
                corners[1].Y = corners[0].Y - rise;
                corners[2].Y = corners[1].Y;
                corners[3].Y = corners[0].Y;
                break;
            case 6:
                corners[1].X = center.X + (front + offset) / 2f;
                corners[0].X = corners[1].X - offset;
                corners[2].X = corners[1].X - front;
                corners[3].X = corners[0].X - front;
                corners[0].Y = center.Y + rise / 2f;
                corners[1].Y = corners[0].Y - rise;
                corners[2].Y = corners[1].Y;
                corners[3].Y = corners[0].Y;
                break;
            case 7:
                corners[1].X = center.X + (front + offset) / 2f;
                corners[0].X = corners[1].X - front;
                corners[2].X = corners[1].X - offset;
                corners[3].X = corners[2].X - front;
                corners[0].Y = center.Y + rise / 2f;
                corners[1].Y = corners[0].Y;
                corners[2].Y = corners[1].Y - rise;
                corners[3].Y = corners[2].Y;
                break;
        }

        // Each top corner sits directly above its base corner. Screen Y grows downward, so "above"
        // means subtracting the height.
        for (int index = 0; index < 4; index++)
        {
            corners[index + 4].X = corners[index].X;
            corners[index + 4].Y = corners[index].Y - (float)preview.GetHeaderStyles().GetHeight();
        }

        float alpha = 0.7f;
        if (!vertical)
        {
            GraphicsPath frontPath;
            GraphicsPath sidePath;
            // The floor is filled only when the elevation is positive; a view from below would
            // hide it. The vertical layout instead uses >= 0.
            if (preview.GridSpacing() > 0)
            {
                GraphicsPath floor = CreatePolygon(corners[0], corners[1], corners[2], corners[3]);
                preview.GetScrollView().GetFillLayer().AddFill(floor, alpha);
            }

            switch (quadrant)
            {
                case 0:
                case 1:
                case 8:
                    sidePath = CreatePolygon(corners[0], corners[3], corners[7], corners[4]);
                    preview.GetBorderStyles().GetFills().AddFill(sidePath, alpha);
                    frontPath = CreatePolygon(corners[2], corners[3], corners[7], corners[6]);
                    preview.GetPageStyles().GetFills().AddFill(frontPath);
                    // SelectCorners passes the axis start and end first, then two pairs whose
                    // members 0, 2 and 4 are the tick line anchors. A reversed axis swaps each
                    // pair so ticks run from the other end.
                    DrawTickMarks(context, preview.GetHorizontalScroll(), preview.GetHorizontalScroll().IsReversed() ? SelectCorners(corners, 4, 0, 7, 3, 6, 2) : SelectCorners(corners, 0, 4, 3, 7, 2, 6));
                    DrawTickMarks(context, preview.GetRowHeaderBar(), preview.GetRowHeaderBar().IsReversed() ? SelectCorners(corners, 1, 0, 2, 3, 6, 7) : SelectCorners(corners, 0, 1, 3, 2, 7, 6));
                    // The depth axis ticks run along the side edge between base corners 1 and 2.
                    DrawTickMarks(context, preview.GetCornerBar(), preview.GetCornerBar().IsReversed() ? SelectCorners(corners, 2, 1, 3, 0, 7, 4) : SelectCorners(corners, 1, 2, 0, 3, 4, 7));
                    DrawOutline(context, preview, corners, vertical);
                    preview.GetPageStyles().GetOutlines().AddPath(frontPath);
                    preview.GetBorderStyles().GetOutlines().AddPath(sidePath);
                    break;
                case 2:
                case 3:
                    sidePath = CreatePolygon(corners[0], corners[3], corners[7], corners[4]);
                    preview.GetBorderStyles().GetFills().AddFill(sidePath, alpha);
                    frontPath = CreatePolygon(corners[0], corners[1], corners[5], corners[4]);
                    preview.GetPageStyles().GetFills().AddFill(frontPath);
                    DrawTickMarks(context, preview.GetHorizontalScroll(), preview.GetHorizontalScroll().IsReversed() ? SelectCorners(corners, 5, 1, 4, 0, 7, 3) : SelectCorners(corners, 1, 5, 0, 4, 3, 7));
                    DrawTickMarks(context, preview.GetRowHeaderBar(), preview.GetRowHeaderBar().IsReversed() ? SelectCorners(corners, 2, 3, 1, 0, 5, 4) : SelectCorners(corners, 3, 2, 0, 1, 4, 5));
                    DrawTickMarks(context, preview.GetCornerBar(), preview.GetCornerBar().IsReversed() ? SelectCorners(corners, 2, 1, 3, 0, 7, 4) : SelectCorners(corners, 1, 2, 0, 3, 4, 7));
                    DrawOutline(context, preview, corners, vertical);
                    preview.GetPageStyles().GetOutlines().AddPath(frontPath);
                    preview.GetBorderStyles().GetOutlines().AddPath(sidePath);
                    break;
                case 4:
                case 5:
                    frontPath = CreatePolygon(corners[0], corners[1], corners[5], corners[4]);
                    preview.GetPageStyles().GetFills().AddFill(frontPath);
                    sidePath = CreatePolygon(corners[1], corners[2], corners[6], corners[5]);
                    preview.GetBorderStyles().GetFills().AddFill(sidePath, alpha);
                    DrawTickMarks(context, preview.GetHorizontalScroll(), preview.GetHorizontalScroll().IsReversed() ? SelectCorners(corners, 4, 0, 5, 1, 6, 2) : SelectCorners(corners, 0, 4, 1, 5, 2, 6));
                    DrawTickMarks(context, preview.GetRowHeaderBar(), preview.GetRowHeaderBar().IsReversed() ? SelectCorners(corners, 2, 3, 1, 0, 5, 4) : SelectCorners(corners, 3, 2, 0, 1, 4, 5));
                    DrawTickMarks(context, preview.GetCornerBar(), preview.GetCornerBar().IsReversed() ? SelectCorners(corners, 0, 3, 1, 2, 5, 6) : SelectCorners(corners, 3, 0, 2, 1, 6, 5));
                    DrawOutline(context, preview, corners, vertical);
                    preview.GetPageStyles().GetOutlines().AddPath(frontPath);
                    preview.GetBorderStyles().GetOutlines().AddPath(sidePath);
                    break;
                case 6:
                case 7:
                    sidePath = CreatePolygon(corners[1], corners[2], corners[6], corners[5]);
                    preview.GetBorderStyles().GetFills().AddFill(sidePath, alpha);
                    frontPath = CreatePolygon(corners[2], corners[3], corners[7], corners[6]);
                    preview.GetPageStyles().GetFills().AddFill(frontPath);
                    DrawTickMarks(context, preview.GetHorizontalScroll(), preview.GetHorizontalScroll().IsReversed() ? SelectCorners(corners, 7, 3, 6, 2, 5, 1) : SelectCorners(corners, 3, 7, 2, 6, 1, 5));
                    DrawTickMarks(context, preview.GetRowHeaderBar(), preview.GetRowHeaderBar().IsReversed() ? SelectCorners(corners, 1, 0, 2, 3, 6, 7) : SelectCorners(corners, 0, 1, 3, 2, 7, 6));
                    DrawTickMarks(context, preview.GetCornerBar(), preview.GetCornerBar().IsReversed() ? SelectCorners(corners, 0, 3, 1, 2, 5, 6) : SelectCorners(corners, 3, 0, 2, 1, 6, 5));
                    DrawOutline(context, preview, corners, vertical);
                    preview.GetPageStyles().GetOutlines().AddPath(frontPath);
                    preview.GetBorderStyles().GetOutlines().AddPath(sidePath);
                    break;
            }
        }
        else
        {
            if (preview.GridSpacing() >= 0)
            {
                // In the vertical layout the floor is the face through corners 0, 3, 7 and 4,
                // because width and height swap roles.
                GraphicsPath floor = CreatePolygon(corners[0], corners[3], corners[7], corners[4]);
                preview.GetScrollView().GetFillLayer().AddFill(floor, alpha);
            }

            GraphicsPath backPath = CreatePolygon(corners[0], corners[1], corners[2], corners[3]);
            preview.GetBorderStyles().GetFills().AddFill(backPath, alpha);
            GraphicsPath sidePath = CreatePolygon(corners[2], corners[3], corners[7], corners[6]);
            preview.GetPageStyles().GetFills().AddFill(sidePath);
            DrawTickMarks(context, preview.GetHorizontalScroll(), preview.GetHorizontalScroll().IsReversed() ? SelectCorners(corners, 1, 0, 2, 3, 6, 7) : SelectCorners(corners, 0, 1, 3, 2, 7, 6));
            DrawTickMarks(context, preview.GetRowHeaderBar(), preview.GetRowHeaderBar().IsReversed() ? SelectCorners(corners, 4, 0, 7, 3, 6, 2) : SelectCorners(corners, 0, 4, 3, 7, 2, 6));
            DrawOutline(context, preview, corners, vertical);
            preview.GetPageStyles().GetOutlines().AddPath(sidePath);
            preview.GetBorderStyles().GetOutlines().AddPath(backPath);
        }

        // A zero offset means the axis crosses at its origin edge, where the outline already lies,
        // so no extra line is drawn.
        int crossOffset = GetCrossOffset(preview.GetHorizontalScroll(), vertical);
        if (crossOffset == 0)
            return;

        PointF[] labelCorners = LabelLayout.GetLabelCorners(preview);
        if (!vertical)
        {
            // The crossing line is drawn parallel to the label edge, raised by the offset. In the
            // vertical layout it is shifted right and spans the full box height instead.
            preview.GetRowHeaderBar().GetAxisLine().AddLine(labelCorners[2].X, labelCorners[2].Y - crossOffset, labelCorners[3].X, labelCorners[3].Y - crossOffset);
        }
        else
        {
            preview.GetRowHeaderBar().GetAxisLine().AddLine(labelCorners[2].X + crossOffset, labelCorners[2].Y, labelCorners[2].X + crossOffset, labelCorners[2].Y - preview.GetHeaderStyles().GetHeight());
        }
    }

    private static GraphicsPath CreatePolygon(PointF first, PointF second, PointF third, PointF fourth)
    {
        GraphicsPath path = new GraphicsPath();
        path.AddPolygon(new PointF[] { first, second, third, fourth });
        return path;
    }

    private static PointF[] SelectCorners(PointF[] corners, params int[] order)
    {
        PointF[] selected = new PointF[order.Length];
        for (int index = 0; index < order.Length; index++)
        {
            selected[index] = corners[order[index]];
        }
        return selected;
    }

    private static int GetCrossOffset(AxisRange axis, bool vertical)
    {
        SheetPreview owner = axis.GetOwner();
        // Log axes are measured in log space, so the crossing point, maximum and minimum must all
        // be converted consistently.
        double crossValue = axis.IsLogarithmic() ? axis.ToLogValue(axis.GetCrossesAt()) : axis.GetCrossesAt();
        double maximum = axis.IsLogarithmic() ? axis.ToLogValue(axis.GetMaximum()) : axis.GetMaximum();
        double minimum = axis.IsLogarithmic() ? axis.ToLogValue(axis.GetMinimum()) : axis.GetMinimum();
        // On a reversed axis the distance is measured from the maximum.
        if (axis.IsReversed())
            crossValue = maximum - crossValue;
        else
            crossValue -= minimum;

        float length = owner.GetHeaderStyles().GetHeight();
        if (vertical)
            length = owner.GetHeaderStyles().GetWidth();
        // This is a linear map onto the box edge. For example, minimum 0, maximum 100, crosses-at
        // 25 and height 200 give 50. The result is truncated to int.
        return (int)(crossValue / (maximum - minimum) * length);
    }

    private static void DrawOutline(Canvas context, SheetPreview preview, PointF[] corners, bool vertical)
    {
        // The outline is drawn only for a positive elevation, matching the floor condition in the
        // horizontal layout.
        if (preview.GridSpacing() <= 0)
            return;

        GraphicsPath path = new GraphicsPath();
        if (!vertical)
        {
            path.AddLine(corners[0], corners[1]);
            path.AddLine(corners[1], corners[2]);
            path.AddLine(corners[2], corners[3]);
            path.AddLine(corners[3], corners[0]);
        }
        else
        {
            path.AddLine(corners[0], corners[3]);
            path.AddLine(corners[3], corners[7]);
            path.AddLine(corners[7], corners[4]);
            path.AddLine(corners[4], corners[0]);
        }
        preview.GetScrollView().GetOutlineLayer().AddPath(path);
    }

    private static bool IsTimeAxis(AxisRange axis)
    {
        // Date axes are stepped by calendar intervals only when the base-unit mode is 0 and the
        // orientation is TimeScale. Other axes use plain arithmetic.
        return (int)axis.GetBaseUnitMode() == 0 && axis.GetOrientation() == Orientation.TimeScale;
    }

    private static void DrawTickMarks(Canvas context, AxisRange axis, PointF[] corners)
    {
        SheetPreview owner = axis.GetOwner();
        ValueScale scale = axis.GetScale();
        double maximum = axis.IsLogarithmic() ? axis.ToLogValue(axis.GetMaximum()) : axis.GetMaximum();
        double minimum = axis.IsLogarithmic() ? axis.ToLogValue(axis.GetMinimum()) : axis.GetMinimum();
        double majorUnit = axis.IsLogarithmic() ? axis.ToLogValue(axis.GetMajorUnit()) : axis.GetMajorUnit();
        double minorUnit = axis.IsLogarithmic() ? axis.ToLogValue(axis.GetMinorUnit()) : axis.GetMinorUnit();

        double span;
        // For a time axis the span counts interval slots plus one, matching the categoryCount rule
        // in PlaceWithRotation.
        if (!IsTimeAxis(axis))
            span = maximum - minimum;
        else
            span = NumberFormatter5.CountIntervals(scale, (int)maximum, (int)minimum, owner.ShowHeaders()) + 1;

        // This is the screen displacement per axis unit along the edge from corners[0] to
        // corners[1].
        double stepX = (corners[1].X - corners[0].X) / span;
        double stepY = (corners[1].Y - corners[0].Y) / span;

        // The positive-unit check keeps the while loop from running forever, since the value would
        // never advance.
        if (axis.GetMajorTicks().IsVisible() && majorUnit > 0d)
        {
            double value;
            if (!IsTimeAxis(axis))
                value = minimum;
            else
                value = NumberFormatter5.AddInterval(axis.GetScale(), axis.GetMajorUnitType(), (int)majorUnit, (int)minimum, owner.ShowHeaders());

            PointF first = ImageUtilities.ClonePoint(corners[0]);
            PointF second = ImageUtilities.ClonePoint(corners[2]);
            PointF third = ImageUtilities.ClonePoint(corners[4]);
            // The loop is inclusive, so a tick lands on the maximum when it falls exactly on a
            // step.
            while (value <= maximum)
            {
                double distance;
                if (!IsTimeAxis(axis))
                    distance = value - minimum;
                else
                    distance = NumberFormatter5.CountIntervals(scale, (int)value, (int)minimum, owner.ShowHeaders());

                first.X = corners[0].X + (float)(stepX * distance);
                first.Y = corners[0].Y + (float)(stepY * distance);
                second.X = corners[2].X + (float)(stepX * distance);
                second.Y = corners[2].Y + (float)(stepY * distance);
                third.X = corners[4].X + (float)(stepX * distance);
                third.Y = corners[4].Y + (float)(stepY * distance);
                // Each tick is two segments, anchor 0 to 2 and 2 to 4, wrapping around the box
                // edge.
                axis.GetMajorTicks().AddLine(first, second);
                axis.GetMajorTicks().AddLine(second, third);

                if (!IsTimeAxis(axis))
                    value += majorUnit;
                else
                    value = NumberFormatter5.AddInterval(axis.GetScale(), axis.GetMajorUnitType(), (int)majorUnit, (int)value, owner.ShowHeaders());
            }
        }

        if (!axis.GetMinorTicks().IsVisible() || !(minorUnit > 0d))
            return;

        double minorValue;
        // Minor ticks start one unit past the minimum, because the minimum position coincides with
        // the axis edge itself.
        if (!IsTimeAxis(axis))
            minorValue = minimum + minorUnit;
        else
            minorValue = NumberFormatter5.AddInterval(axis.GetScale(), axis.GetMinorUnitType(), (int)minorUnit, (int)minimum, owner.ShowHeaders());

        PointF minorFirst = ImageUtilities.ClonePoint(corners[0]);
        PointF minorSecond = ImageUtilities.ClonePoint(corners[2]);
        PointF minorThird = ImageUtilities.ClonePoint(corners[4]);
        while (minorValue <= maximum)
        {
            double distance;
            if (!IsTimeAxis(axis))
                distance = minorValue - minimum;
            else
                distance = NumberFormatter5.CountIntervals(scale, (int)minorValue, (int)minimum, owner.ShowHeaders());

            minorFirst.X = corners[0].X + (float)(stepX * distance);
            minorFirst.Y = corners[0].Y + (float)(stepY * distance);
            minorSecond.X = corners[2].X + (float)(stepX * distance);
            minorSecond.Y = corners[2].Y + (float)(stepY * distance);
            minorThird.X = corners[4].X + (float)(stepX * distance);
            minorThird.Y = corners[4].Y + (float)(stepY * distance);
            axis.GetMinorTicks().AddLine(minorFirst, minorSecond);
            axis.GetMinorTicks().AddLine(minorSecond, minorThird);

            if (!IsTimeAxis(axis))
                minorValue += minorUnit;
            else
                minorValue = NumberFormatter5.AddInterval(axis.GetScale(), axis.GetMinorUnitType(), (int)minorUnit, (int)minorValue, owner.ShowHeaders());
        }
    }

    private static bool IsTopViewMode(SheetPreview preview)
    {
        TokenKind kind = preview.ViewMode();
        return kind == TokenKind.SurfaceTopView || kind == TokenKind.SurfaceTopViewWireframe;
    }

    internal static bool IsBlankRegion(SheetPreview preview)
    {
        switch (preview.ViewMode())
        {
            case TokenKind.Column3DClustered:
            case TokenKind.Column3D:
            case TokenKind.Cylinder3D:
            case TokenKind.Cone3D:
            case TokenKind.Line3D:
            case TokenKind.Pyramid3D:
                return true;
        }
        return false;
    }

    private static Rectangle GetBounds(PointF[] points)
    {
        // Minimums start high and maximums start at zero, so the first point sets both.
        float top = 2.1474836E+09f;
        float bottom = 0f;
        float left = 2.1474836E+09f;
        float right = 0f;
        for (int index = 0; index < points.Length; index++)
        {
            PointF point = points[index];
            if (point.X < left)
                left = point.X;
            if (point.X > right)
                right = point.X;
            if (point.Y < top)
                top = point.Y;
            if (point.Y > bottom)
                bottom = point.Y;
        }
        // Edges are truncated to int. The width and height are differences of float extremes
        // truncated after subtraction.
        return new Rectangle((int)left, (int)top, (int)(right - left), (int)(bottom - top));
    }
#endif
}
