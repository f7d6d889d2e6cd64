/*
 * Lays out horizontal bars for one chart series and then places their data labels.
 * CollectCellLayouts takes the series' axis group and picks a category axis, a value axis and a
 * count of bar series. It splits the plot area into category slots and builds one rectangle per
 * drawable point. It also feeds error-bar anchors and styles each point's node. Each result is an
 * object[4] of series index, point index, rectangle and a direction flag. RenderCells reads that
 * list back and calls PlaceLabel for each entry to position and draw the point's label.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayoutHelper {

    internal static ArrayList CollectCellLayouts(Canvas canvas, PagePreview preview, ChartSeries2 series, Rectangle area, float origin, double crossValue, int categoryCount) {
        AxisKind axisGroup = series.Visibility();
        PatternKind2 barType = PatternKind2.Bar;
        SegmentCollection segments = preview.PageListHost();
        _ = segments.Count;

        LogarithmicAxis categoryAxis;
        LogarithmicAxis valueAxis;
        int barSeriesCount;
        if (axisGroup == AxisKind.Primary) {
            categoryAxis = preview.HorizontalBar();
            valueAxis = preview.RulerTopHost();
            barSeriesCount = segments.CountByKeyAndMarker(AxisKind.Primary, PatternKind2.Bar);
        }
        else {
            categoryAxis = preview.VerticalBar();
            valueAxis = preview.RulerLeftHost();
            barSeriesCount = segments.CountByKeyAndMarker(AxisKind.Secondary, PatternKind2.Bar);
        }

        // A vertical category axis is not handled here and goes to BuildLayout instead.
        if (categoryAxis.Orientation() == Orientation2.Vertical) {
            return BuildLayout(canvas, preview, series, area, origin, crossValue);
        }

        //get params of the value axis
        double maximum = valueAxis.IsAutoScaled() ? valueAxis.ToLog(valueAxis.LeftMargin()) : valueAxis.LeftMargin();
        double minimum = valueAxis.IsAutoScaled() ? valueAxis.ToLog(valueAxis.BottomMargin()) : valueAxis.BottomMargin();
        crossValue = valueAxis.IsAutoScaled() ? valueAxis.ToLog(crossValue) : crossValue;

        float overlap = series.Overlap() / 100f;
        float gapWidth = series.GapWidth() / 100f;
        ArrayList result = new ArrayList();

        int slotCount;
        // Between-category axes and printing give each category a full slot. On-mark axes use one
        // fewer, e.g. 5 categories give 4 slots; a single category would give 0, so it is clamped
        // to 1 to avoid dividing by zero.
        if (categoryAxis.IsBetweenCategories() || preview.IsPrinting()) {
            slotCount = categoryCount;
        }
        else {
            slotCount = categoryCount - 1;
            if (slotCount == 0) {
                slotCount = 1;
            }
        }

        double slotHeight = (double)area.Height / (double)slotCount;
        int seriesPosition = segments.IndexOfFiltered(series, axisGroup, new PatternKind2[] { barType });
        if (seriesPosition == -1) {
            return new ArrayList();
        }

        int seriesIndex = series.SeriesIndex();
        SampleCollection2 points = series.Points();
        for (int pointIndex = 0; pointIndex < points.Count; pointIndex++) {
            LayoutNode point = points.GetSample(pointIndex);
            // The slot is shared by all bar series, minus their overlaps, plus one gap. Example:
            // slotHeight 60, 2 series, overlap 0, gap 100% gives 60 / (2 + 1) = 20. Series 1 at
            // point 0 then starts at 0 + 10 + 20 = 30.
            float barHeight = (float)slotHeight / (barSeriesCount - overlap * (barSeriesCount - 1) + gapWidth);
            float overlapHeight = barHeight * overlap;
            float gapHeight = barHeight * gapWidth;
            float seriesOffset = seriesPosition * (barHeight - overlapHeight);
            float barTop = (float)slotHeight * pointIndex + gapHeight / 2f + seriesOffset;

            //if category axis not between mark, move back half of the slot
            if (!categoryAxis.IsBetweenCategories() && !preview.IsPrinting()) {
                barTop -= (float)(slotHeight / 2d);
            }

            // FitToPage measures from the top of the area; otherwise the position is mirrored so
            // point 0 sits at the bottom.
            if (categoryAxis.FitToPage()) {
                barTop = area.Y + barTop;
            }
            else {
                barTop = area.Y + area.Height - barTop - barHeight;
            }

            // Skipping happens after the position is computed, so later points keep their own
            // slots.
            if (point == null || point.GetIsExpanded()) {
                continue;
            }

            double pointValue = point.GetWidthValue();
            // The sign carries direction: crossValue 0, value 25, range 100 and width 400 give
            // -100. The sign is normalised only after the error-bar anchor uses it.
            float barWidth = (float)(crossValue - pointValue) / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * area.Width;
            bool isZero = false;
            if (barWidth == 0f) {
                isZero = true;
            }

            ChartSeries4 errorBars = series.FillFormat();
            PointF errorPoint = new PointF(origin, barTop + barHeight / 2f);
            double plusValue = 0d;
            double minusValue = 0d;
            float plusWidth = 0f;
            float minusWidth = 0f;
            if (errorBars != null) {
                switch (errorBars.Bounds()) {
                    case StepKind2.Custom:
                        // Custom bars take per-point plus values from Items() and minus values
                        // from Values(), with 0 where a list is shorter than the point index.
                        plusValue = errorBars.Items().Count > pointIndex ? errorBars.ConvertToDouble(errorBars.Items()[pointIndex]) : 0d;
                        minusValue = errorBars.Values().Count > pointIndex ? errorBars.ConvertToDouble(errorBars.Values()[pointIndex]) : 0d;
                        break;
                    case StepKind2.Fixed:
                        plusValue = errorBars.Weight();
                        minusValue = plusValue;
                        break;
                    case StepKind2.Percentage:
                        // Example: Weight 10 and value -40 give 4 on each side.
                        plusValue = errorBars.Weight() * Math.Abs(pointValue) / 100d;
                        minusValue = plusValue;
                        break;
                }
                plusWidth = (float)plusValue / (float)(maximum - minimum) * area.Width;
                minusWidth = (float)minusValue / (float)(maximum - minimum) * area.Width;
                // The signed barWidth moves the anchor from origin to the bar's far end. In the
                // example above it lands at origin + 100, or origin - 100 under FitToPage.
                if (valueAxis.FitToPage()) {
                    errorPoint.X += barWidth;
                }
                else {
                    errorPoint.X -= barWidth;
                }
                errorBars.AddPoint(errorPoint, plusWidth, minusWidth);
            }

            float barLeft = origin;
            // Without FitToPage, a negative width draws rightward from origin and a positive one
            // leftward. FitToPage reverses this.
            if (!valueAxis.FitToPage()) {
                if (barWidth < 0f) {
                    barWidth = -barWidth;
                }
                else {
                    barLeft -= barWidth;
                }
            }
            else if (barWidth < 0f) {
                barWidth = -barWidth;
                barLeft -= barWidth;
            }

            // The extra pixel of width is kept through clipping. The right edge is only trimmed
            // once it passes area.Right + 1.
            RectangleF cellRect = new RectangleF(barLeft, barTop, barWidth + 1f, barHeight);
            if (cellRect.X < area.X) {
                cellRect.Width -= area.X - cellRect.X;
                cellRect.X = area.X;
            }
            if (cellRect.Right > area.Right + 1) {
                cellRect.Width -= cellRect.Right - area.Right;
            }
            // Bars lying wholly above or below the area are dropped before vertical clipping.
            if (!(cellRect.Bottom >= area.Y) || !(cellRect.Y <= area.Bottom)) {
                continue;
            }
            if (cellRect.Y < area.Y) {
                cellRect.Height -= area.Y - cellRect.Y;
                cellRect.Y = area.Y;
            }
            if (cellRect.Bottom > area.Bottom) {
                cellRect.Height -= cellRect.Bottom - area.Bottom;
            }
            // A bar survives only if roughly a third of its height remains. For barHeight 20 the
            // clipped height must be at least 5.33.
            if (!(cellRect.Height + 1f >= (barHeight - 1f) / 3f)) {
                continue;
            }

            // Zero-width bars keep their slot and label entry but get no bounds, fill or outline.
            if (!isZero) {
                FitCellBounds(canvas, point, cellRect, origin, valueAxis);
            }

            object[] cellItem = new object[4];
            bool extendsRight;
            // The flag tells PlaceLabel which side is the bar's end. A zero value falls back to
            // the axis orientation.
            if (cellRect.X < origin) {
                extendsRight = false;
            }
            else if (pointValue == 0d) {
                extendsRight = !valueAxis.FitToPage();
            }
            else {
                extendsRight = true;
            }
            cellItem[0] = seriesIndex;
            cellItem[1] = pointIndex;
            cellItem[2] = cellRect;
            cellItem[3] = extendsRight;
            result.Add(cellItem);
        }
        return result;
    }

    /// <summary>
    /// Sets the node's bounds only when it has a fill or a visible line. It applies the default
    /// style and fills the area, then shrinks the rectangle by half the line width before outlining
    /// it. RectangleF is a value type, so the shrink stays local to this call.
    /// </summary>
    private static void FitCellBounds(Canvas canvas, LayoutNode node, RectangleF bounds, float origin, LogarithmicAxis axis) {
        if (node.GetChildLayoutField().FillType != 0 || node.GetMainController().HasVisibleLine()) {
            node.SetBounds(new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height));
        }
        BarChartLayout.ApplyDefaultStyle(node);
        if (node.GetChildLayoutField().FillType != 0) {
            node.GetChildLayoutField().FillArea(bounds);
        }
        bounds.Width -= node.GetMainController().ComputeWidth() / 2f;
        bounds.Height -= node.GetMainController().ComputeWidth() / 2f;
        node.GetMainController().DrawRectangle(bounds);
    }

    #region ComDatatables
    internal static void RenderCells(Canvas canvas, PagePreview preview, Rectangle area, ArrayList cellItems) {
        if (RenderHelpers.HasPositiveSize(area)) {
            return;
        }
        SegmentCollection curActiveSheet = preview.PageListHost();
        for (int i = 0; i < cellItems.Count; i++) {
            object[] tmpItem = (object[])cellItems[i];
            int iRow = (int)tmpItem[0];
            int iCol = (int)tmpItem[1];
            RectangleF curCellRect = (RectangleF)tmpItem[2];
            bool curDBL = (bool)tmpItem[3];
            // Item slot 0 holds the series index, so it selects the series and its axis group.
            ChartSeries2 curWorkSheet = curActiveSheet.SegmentAt(iRow);
            AxisKind curCTR = curWorkSheet.Visibility();
            LogarithmicAxis curValueAxis;
            // Primary-group series pass HorizontalBar and others VerticalBar, the same accessors
            // CollectCellLayouts uses for the category axis.
            if (curCTR != AxisKind.Primary) {
                curValueAxis = preview.VerticalBar();
            }
            else {
                curValueAxis = preview.HorizontalBar();
            }
            PlaceLabel(canvas, curValueAxis, curActiveSheet, iRow, iCol, curCellRect, curDBL, area.Width);
        }
    }

    /// <summary>
    /// Measures the point's label and centres it vertically in the cell. It resolves the anchor,
    /// picks a left edge from the anchor and direction, nudges that edge by Padding, then stores
    /// rounded bounds and draws the text.
    /// </summary>
    private static void PlaceLabel(Canvas canvas, LogarithmicAxis axis, SegmentCollection segments, int seriesIndex, int pointIndex, RectangleF cellRect, bool extendsRight, int width) {
        segments.SegmentAt(seriesIndex);
        DataLabelRenderer curDataTable = segments.SegmentAt(seriesIndex).Points().GetSample(pointIndex).GetFooterElement();
        SizeF curCellSize = CellTextRenderer.MeasureContent(canvas, axis, segments, seriesIndex, pointIndex, width);
        float curCellLeft = 0f;
        // Example: a cell at Y 100 with height 20 and a text height 12 puts the label top at 104.
        float curCellTop = cellRect.Y + (cellRect.Height - curCellSize.Height) / 2f;
        LabelPosition curDueTo = curDataTable.GetAnchor();
        if (curDueTo == LabelPosition.Automatic) {
            // An Automatic anchor is replaced by the category derived from the series' NextToken
            // value.
            curDueTo = CellTextRenderer.GetDataCategory(segments.SegmentAt(seriesIndex).NextToken());
        }

        LabelPosition curTextAlignmentType = curDueTo;
        switch (curTextAlignmentType) {
            case LabelPosition.Center:
                // Example: cell X 100, width 80, text width 30 gives a left edge of 125.
                curCellLeft = cellRect.X + cellRect.Width / 2f - curCellSize.Width / 2f;
                break;
            case LabelPosition.InsideBase:
                if (extendsRight) {
                    curCellLeft = cellRect.X + 5;
                }
                else {
                    curCellLeft = cellRect.X + cellRect.Width - curCellSize.Width;
                }
                break;
            case LabelPosition.InsideEnd:
                if (extendsRight) {
                    curCellLeft = cellRect.X + cellRect.Width - curCellSize.Width - 1;
                }
                else {
                    curCellLeft = cellRect.X + 6;
                }
                break;
            // Any other anchor puts the label outside the bar's end: 5 pixels past the right edge,
            // or flush against the left edge for leftward bars.
            default:
                if (extendsRight) {
                    curCellLeft = cellRect.X + cellRect.Width + 5;
                }
                else {
                    curCellLeft = cellRect.X - curCellSize.Width;
                }
                break;
        }

        //keep the label inside the cell
        if (!extendsRight) {
            if (curCellLeft + CellTextRenderer.Padding + curCellSize.Width > cellRect.Right) {
                curCellLeft -= curCellLeft + CellTextRenderer.Padding + curCellSize.Width - cellRect.Right;
            }
        }
        else if (curCellLeft - CellTextRenderer.Padding < cellRect.X) {
            curCellLeft += cellRect.X - (curCellLeft - CellTextRenderer.Padding);
        }

        // Position is rounded and size is rounded up, so the stored box is never smaller than the
        // measured text.
        curDataTable.Source().OriginalBounds = new Rectangle(RenderHelpers.RoundToInt(curCellLeft), RenderHelpers.RoundToInt(curCellTop), RenderHelpers.CeilingToInt(curCellSize.Width), RenderHelpers.CeilingToInt(curCellSize.Height));
        curDataTable.Source().ForwardOffset = extendsRight;
        // Drawing uses Bounds after UpdateBounds rather than OriginalBounds, so these three steps
        // must run in this order.
        curDataTable.Source().UpdateBounds();
        CellTextRenderer.DrawContentInRectangle(canvas, axis, segments, seriesIndex, pointIndex, curDataTable.Source().Bounds);
    }
    #endregion
}
